/*
 * Exercises small helper components in the test host: billboards, a message box, the animator
 * speed feed, mesh combining, random drift, a drop-down box and a colour chooser. Each test builds
 * its objects inside Load, then steps frames with Host and checks transforms, screen text or
 * component state. The GUI tests drive OnGUI through the nested MonoBehaviours defined here.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Jobs that come in with the UEx and third-party-script replacements.</summary>
public class HelperJobs : Scene
{
    /// <summary>
    /// Components that look up the main camera find this one by its MainCamera tag; the transform
    /// is returned so tests can read and move it.
    /// </summary>
    static Transform MainCamera(Vector3 position)
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = position;
        return cam.transform;
    }

    [Fact]
    public void BillboardsTurnToTheCamera()
    {
        Billboard upright = null;
        CameraFacingBillboard facing = null;
        Transform cam = null;
        Load(() =>
        {
            cam = MainCamera(new Vector3(10f, 4f, 3f));
            upright = new GameObject("Tree").AddComponent<Billboard>();
            upright.onlyUpdateY = true;
            facing = new GameObject("Sprite").AddComponent<CameraFacingBillboard>();
            facing.followCameraUp = false;
            facing.transform.position = new Vector3(0f, 0f, 5f);
        });
        Func<Transform, Vector3> toCam = t => (cam.position - t.position).normalized;
        // The direction to the camera with its height removed is what a yaw-only billboard can
        // face; it is computed once because neither the tree nor the camera moves during the wait.
        var flat = toCam(upright.transform); flat.y = 0f;
        // The turn may take several frames, so the test waits, within the given bound, for the
        // facing to match to a dot product of 0.999, then checks that the forward stays level.
        Assert.True(Host.RunUntil(() => Vector3.Dot(upright.transform.forward, flat.normalized) > 0.999f, 400));
        Assert.Equal(0f, upright.transform.forward.y, 3);
        Host.RunFrames(20);
        // The sprite sits off the camera's line, so after 20 frames it must have turned fully, to
        // within a dot product of 0.99.
        Assert.True(Vector3.Dot(facing.transform.forward, toCam(facing.transform)) > 0.99f);
        // A camera that needs both a turn and a tilt is faced within one frame.
        cam.position = new Vector3(-6f, -3f, 9f);
        Host.RunFrames(1);
        Assert.True(Vector3.Dot(facing.transform.forward, toCam(facing.transform)) > 0.999f);
    }

    [Fact]
    public void MessageBoxShowsUntilItsButtonIsPressed()
    {
        Load(() => { });
        bool pressed = false;
        // The callback only sets pressed; the message text must be on screen one frame after the
        // call and gone after the click.
        MessageBox.OneButton("Sorry", "The server is full.", "Okay", () => pressed = true);
        Host.RunFrames(1);
        Assert.Contains("The server is full.", Host.ScreenText);
        Host.Click("Okay");
        Host.RunFrames(2);
        Assert.True(pressed);
        Assert.DoesNotContain("The server is full.", Host.ScreenText);
    }

    [Fact]
    public void AnimatorGetsTheLocalSpeedOfTheMovingCharacter()
    {
        Animator anim = null;
        Load(() =>
        {
            // The pony is yawed 90 degrees, so moving along world +x is forward along its local z:
            // SpeedZ should carry the whole speed and SpeedX stay near zero.
            var pony = new GameObject("Pony", typeof(Animator), typeof(AlignmentTracker), typeof(AnimatorPositionController));
            pony.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            anim = pony.GetComponent<Animator>();
        });
        for (int i = 0; i < 60; i++)
        {
            // Each frame moves the pony 0.1 units, so its speed is 0.1 divided by the frame time,
            // checked to one decimal place.
            anim.transform.position += Vector3.right * 0.1f;
            Host.RunFrames(1);
        }
        Assert.Equal(0.1f / Time.deltaTime, anim.GetFloat(AnimatorPositionController.SpeedZ), 1);
        Assert.Equal(0f, anim.GetFloat(AnimatorPositionController.SpeedX), 2);
    }

    [Fact]
    public void CombineChildrenJoinsTheChildMeshes()
    {
        GameObject root = null;
        var material = new Material((Shader)null);
        Load(() =>
        {
            root = new GameObject("Fence");
            for (int i = 0; i < 2; i++)
            {
                var part = new GameObject("Post" + i, typeof(MeshFilter), typeof(MeshRenderer));
                part.transform.parent = root.transform;
                part.transform.localPosition = new Vector3(i * 2f, 0f, 0f);
                // Each post is one triangle of three vertices, and the second post sits 2 units
                // along x, so after combining the triangle indices run 0 to 5 and vertex 4, the
                // second post's up vertex, is (2, 1, 0).
                part.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
                part.GetComponent<MeshRenderer>().sharedMaterials = new[] { material };
            }
            root.AddComponent<CombineChildren>();
        });
        Host.RunFrames(1);
        var mesh = root.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
        Assert.Equal(new Vector3(2f, 1f, 0f), mesh.vertices[4]);
        // Once the meshes are joined the child renderers are off, and the root's renderer takes
        // the shared material.
        Assert.False(root.transform.GetChild(0).renderer.enabled);
        Assert.Same(material, root.renderer.sharedMaterial);
    }

    [Fact]
    public void SmoothRandomMovementDriftsWithinItsRange()
    {
        SmoothRandomMovement drift = null;
        Load(() =>
        {
            drift = new GameObject("Cloud").AddComponent<SmoothRandomMovement>();
            drift.transform.localPosition = new Vector3(5f, 20f, 5f);
            // With a zero y range the cloud must never leave its height, while x and z may stray
            // up to 2 units from the start point.
            drift.range = new Vector3(2f, 0f, 2f);
        });
        var seen = new System.Collections.Generic.HashSet<Vector3>();
        for (int i = 0; i < 100; i++)
        {
            Host.RunFrames(1);
            var offset = drift.transform.localPosition - new Vector3(5f, 20f, 5f);
            Assert.True(Mathf.Abs(offset.x) <= 2f && offset.y == 0f && Mathf.Abs(offset.z) <= 2f);
            seen.Add(offset);
        }
        // More than 50 distinct offsets over 100 frames shows the position keeps changing instead
        // of settling.
        Assert.True(seen.Count > 50);
    }

    class Picker : MonoBehaviour
    {
        /// <summary>
        /// Item 0 starts selected, so the closed box shows Apple and hides the others; changes
        /// counts each selectionChanged call.
        /// </summary>
        public DropDownBox<string> box = new DropDownBox<string>(new[] { "Apple", "Pear", "Plum" }, 0);
        public int changes;
        void Awake() { box.selectionChanged = () => changes++; }
        void OnGUI() { box.OnGUI(GUI.skin.button, GUI.skin.box, GUI.skin.button); }
    }

    [Fact]
    public void DropDownBoxPicksAnItemFromItsList()
    {
        Picker picker = null;
        Load(() => picker = new GameObject("Form").AddComponent<Picker>());
        Host.RunFrames(1);
        Assert.DoesNotContain("Plum", Host.ScreenText);
        Host.Click("Apple");
        Host.RunFrames(2);
        Assert.Contains("Plum", Host.ScreenText);
        Host.Click("Plum");
        Host.RunFrames(2);
        Assert.Equal("Plum", picker.box.Selected);
        // Opening the list and picking Plum raises selectionChanged once, and the list closes
        // again, so Pear no longer shows.
        Assert.Equal(1, picker.changes);
        Assert.DoesNotContain("Pear", Host.ScreenText);
        // An empty item list gives a null selection, checked without any GUI.
        Assert.Null(new DropDownBox<string>(new string[0], 0).Selected);
    }

    class Chooser : MonoBehaviour
    {
        public ColorChooser chooser = new ColorChooser("Body Color", null);
        void OnGUI() { chooser.OnGUI(); }
    }

    [Fact]
    public void ColorChooserKeepsAColourSetWithoutACall()
    {
        Chooser form = null;
        Load(() => form = new GameObject("Form").AddComponent<Chooser>());
        Host.RunFrames(1);
        int calls = 0;
        // The callback is attached after the first frame; setting the colour without a call and
        // then two passes of OnGUI must leave the colour red and the counter at zero.
        form.chooser.colorChanged = () => calls++;
        form.chooser.SetColorNoCall(Color.red);
        Host.RunFrames(2);
        Assert.Equal(Color.red, form.chooser.color);
        Assert.Equal(0, calls);
    }
}
