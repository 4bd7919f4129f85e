/*
 * Runs a sliding-tile puzzle on a 3×3 grid whose cells sit 2.1 units apart on x and z. Start cuts
 * one picture into ninths across the planes, and setPicture swaps that picture on all of them. A
 * click or the shuffle timer calls moveTile, which records a slide into the first free
 * neighbouring cell, and Update animates it. The shared progress field gates everything: while it
 * is nonzero a slide is running, and no click or shuffle step starts another.
 */
using UnityEngine;

public class Controller : MonoBehaviour {
    RaycastHit hit = new RaycastHit();
    /// <summary>
    /// Zero when idle; otherwise the running slide's interpolation fraction, and the slide ends
    /// once it passes 1.
    /// </summary>
    float progress = 0;
    Vector3 destination, originalPos;
    /// <summary>
    /// Tile slid most recently; shuffle steps skip it, so consecutive steps never pick the same
    /// tile.
    /// </summary>
    Transform toMove;
    public Transform[] cubePlanes;
    public Texture2D[] pics;
    /// <summary>
    /// Index into pics of the picture now shown; it selects which next-picture button OnGUI draws.
    /// </summary>
    int index = 0;

    /// <summary>
    /// Seconds of shuffling left; positive while randomizing and clamped back to 0 afterwards.
    /// </summary>
    float timer = 0;

    void Start() {
        for (int i = 0; i < cubePlanes.Length; i++) {
            if (cubePlanes[i] != null) {
                // Each plane gets an 11×11 grid of UVs spanning one third of the texture per axis:
                // u = (i%3)/3 + (j%11)/30 and v = floor(i/3)/3 + (j/11)/30, where j/11 is integer
                // division. For plane 4 and j = 12, u = v = 1/3 + 1/30. The array length must
                // match the mesh's vertex count.
                Vector2[] points = new Vector2[121];
                for (int j = 0; j < 121; j++) {
                    points[j] = new Vector2((i % 3) * (1.0f / 3.0f) + (j % 11) * (1.0f / 30.0f), (Mathf.Floor(i / 3f)) * (1.0f / 3.0f) + Mathf.Ceil(j / 11) * (1.0f / 30.0f));
                }
                cubePlanes[i].GetComponent<MeshFilter>().mesh.uv = points;
            }
        }
    }

    void Update() {
        if (timer > 0) {
            while (progress == 0) {
                // The int overload of Random.Range excludes its upper bound, so this draws 0 to 8.
                // If moveTile finds no free cell, progress stays 0 and the loop draws again.
                int randomIndex = Mathf.RoundToInt(Random.Range(0, 9));
                if (cubePlanes[randomIndex] != null && cubePlanes[randomIndex].parent != toMove) {
                    moveTile(cubePlanes[randomIndex].parent);
                }
            }
            timer -= Time.deltaTime;
        }
        // Clamping to exactly 0 lets the timer == 0 check in OnGUI show the Randomize button
        // again.
        if (timer < 0) timer = 0;

        // Clicks count only while no slide is running; a hit pushes the tile's body down at the
        // hit point, then tries to slide it.
        if (progress == 0 && Input.GetMouseButtonDown(0) && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform != null) {
            hit.rigidbody.AddForceAtPosition(Vector3.down * 10, hit.point);
            moveTile(hit.transform);
        }

        if (progress != 0) {
            // Progress grows by 5 per second, so a slide lasts about 0.2 s, and the second
            // increment halves that while shuffling. Lerp clamps its fraction, so a frame that
            // overshoots 1 still lands exactly on destination before progress resets.
            progress += Time.deltaTime * 5;
            if (timer > 0) {
                progress += Time.deltaTime * 5;
            }
            toMove.position = Vector3.Lerp(originalPos, destination, progress);
            if (progress > 1) progress = 0;
        }
    }

    void OnGUI() {
        switch (index) {
            case 0:
                // The buttons advance through pictures 0 to 5 and back to 0, so pics needs at
                // least six textures.
                if (GUI.Button(new Rect(10, 10, 164, 24), "Change to Rainbow Dash"))
                    setPicture(1);
                break;
            case 1:
                if (GUI.Button(new Rect(10, 10, 172, 24), "Change to Twilight Sparkle"))
                    setPicture(2);
                break;
            case 2:
                if (GUI.Button(new Rect(10, 10, 112, 24), "Change to Rarity"))
                    setPicture(3);
                break;
            case 3:
                if (GUI.Button(new Rect(10, 10, 140, 24), "Change to Pinkie Pie"))
                    setPicture(4);
                break;
            case 4:
                if (GUI.Button(new Rect(10, 10, 138, 24), "Change to Applejack"))
                    setPicture(5);
                break;
            case 5:
                if (GUI.Button(new Rect(10, 10, 136, 24), "Change to Fluttershy"))
                    setPicture(0);
                break;

        }
        if (timer == 0 && GUI.Button(new Rect(10, 46, 108, 24), "Randomize Tiles"))
            timer = 5;
        // While shuffling, a status button fills the same slot; its click result is ignored.
        if (timer > 0)
            GUI.Button(new Rect(10, 46, 96, 24), "Randomizing...");
        // Moves each listed tile back to a fixed grid cell and cancels any shuffle or slide in
        // progress.
        if (GUI.Button(new Rect(10, 82, 64, 24), "Reset")) {
            cubePlanes[0].parent.position = new Vector3(2.1f, 0.6f, 2.1f);
            cubePlanes[1].parent.position = new Vector3(0.0f, 0.6f, 2.1f);
            cubePlanes[3].parent.position = new Vector3(2.1f, 0.6f, 0f);
            cubePlanes[4].parent.position = new Vector3(0f, 0.6f, 0f);
            cubePlanes[5].parent.position = new Vector3(-2.1f, 0.6f, 0f);
            cubePlanes[6].parent.position = new Vector3(2.1f, 0.6f, -2.1f);
            cubePlanes[7].parent.position = new Vector3(0.0f, 0.6f, -2.1f);
            cubePlanes[8].parent.position = new Vector3(-2.1f, 0.6f, -2.1f);
            timer = 0;
            progress = 0;
        }
        if (GUI.Button(new Rect(10, 118, 64, 24), "Quit :(")) {
            Application.Quit();
        }
    }

    void setPicture(int picIndex) {
        // index changes only when at least one plane is non-null.
        foreach (Transform t in cubePlanes) {
            if (t != null) {
                t.renderer.material.mainTexture = pics[picIndex];
                index = picIndex;
            }
        }
    }

    void moveTile(Transform cube) {
        // Directions are tried in the order +z, +x, −z, −x. The first one wins where the tile is
        // not already in the outer row on that side and a 2-unit ray finds no neighbour. Example:
        // a tile at z 0 with nothing at z 2.1 goes to z 2.1. Setting progress to deltaTime rather
        // than 0 marks the slide as running; if no direction is free, nothing changes.
        if (cube.position.z < 1 && !Physics.Raycast(cube.position, Vector3.forward, 2)) {
            progress = Time.deltaTime;
            toMove = cube;
            originalPos = cube.position;
            destination = cube.position + (Vector3.forward * 2.1f);
        } else if (cube.position.x < 1 && !Physics.Raycast(cube.position, Vector3.right, 2)) {
            progress = Time.deltaTime;
            toMove = cube;
            originalPos = cube.position;
            destination = cube.position + (Vector3.right * 2.1f);
        } else if (cube.position.z > -1 && !Physics.Raycast(cube.position, -Vector3.forward, 2)) {
            progress = Time.deltaTime;
            toMove = cube;
            originalPos = cube.position;
            destination = cube.position - (Vector3.forward * 2.1f);
        } else if (cube.position.x > -1 && !Physics.Raycast(cube.position, -Vector3.right, 2)) {
            progress = Time.deltaTime;
            toMove = cube;
            originalPos = cube.position;
            destination = cube.position - (Vector3.right * 2.1f);
        }
    }
}
