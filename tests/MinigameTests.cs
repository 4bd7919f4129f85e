using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The fruit belt, the checkers piece and the sliding tiles, each in a scene of its own parts.</summary>
public class MinigameTests : Scene
{
    static GameObject Ball(string name, Vector3 at)
    {
        var ball = new GameObject(name);
        ball.AddComponent<SphereCollider>().radius = 0.1f;
        ball.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.transform.position = at;
        return ball;
    }

    [Fact]
    public void TheArrowKeyKnocksTheSelectedFruitAndADropEndsTheCombo()
    {
        GUIController belt = null;
        fruitMove fruit = null;
        Load(() =>
        {
            var controller = new GameObject("Belt");
            controller.AddComponent<MeshFilter>();
            controller.AddComponent<AnimateBelt>();
            controller.AddComponent<ApplyBeltForce>();
            controller.AddComponent<spawnFruit>().timerMax = 1000;
            belt = controller.AddComponent<GUIController>();
            belt.defaultMaterial = belt.selectedMaterial = new Material(Shader.Find("Diffuse"));
            fruit = Ball("Apple", new Vector3(-0.45f, 0.8f, 0.5f)).AddComponent<fruitMove>();
            // The drop area of the first bucket: whatever lands there ends the combo.
            var floor = new GameObject("Drop").AddComponent<BoxCollider>();
            floor.isTrigger = true;
            floor.transform.position = new Vector3(-1.8f, 0.8f, -0.9f);
            floor.gameObject.AddComponent<dropFruit>().GUICon = controller.transform;
        });
        Host.RunFrames(2);
        Assert.Same(fruit.transform, belt.selected);
        belt.combo = 3;
        Host.Key(KeyCode.LeftArrow);
        Host.RunFrames(20);
        Assert.True(Vector3.Distance(new Vector3(-1.8f, 0.8f, -0.9f), fruit.transform.position) < 0.01f);
        Assert.Equal(0, belt.combo);
        Host.Key(KeyCode.Escape);
        Host.RunFrames(2);
        Assert.Contains("Game Paused - Press Escape To Resume", Host.ScreenText);
    }

    [Fact]
    public void SpawnedFruitsKeepTheirOwnColours()
    {
        GUIController belt = null;
        Load(() =>
        {
            var controller = new GameObject("Belt");
            controller.AddComponent<MeshFilter>();
            controller.AddComponent<AnimateBelt>();
            controller.AddComponent<ApplyBeltForce>();
            belt = controller.AddComponent<GUIController>();
            belt.useRed = true;
            belt.defaultMaterial = belt.selectedMaterial = new Material(Shader.Find("Diffuse"));
            var spawner = controller.AddComponent<spawnFruit>();
            // The fruit that is copied stands under the selection ray, so it has the selection's material.
            var fruit = Ball("Apple", new Vector3(-0.45f, 0.8f, 0.5f));
            fruit.AddComponent<fruitMove>();
            spawner.fruit = fruit.transform;
        });
        Host.RunFrames(2);
        belt.useRed = false;
        belt.useBlue = true;
        Frames(1.1f);
        var colours = Object.FindObjectsOfType<fruitMove>().Where(f => f.name == "Apple(Clone)").Select(f => f.renderer.material.color);
        Assert.Equal(new[] { Color.red, Color.blue }, colours);
    }

    [Fact]
    public void AClickedTileSlidesIntoTheGap()
    {
        Transform tile = null;
        Load(() =>
        {
            var cam = new GameObject("Main Camera").AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 10, 0);
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            var controller = cam.gameObject.AddComponent<Controller>();
            controller.cubePlanes = new Transform[9];
            // Two tiles side by side; the cell in front of the first (+z) is the gap.
            foreach (var at in new[] { new Vector3(0, 0.6f, 0), new Vector3(2.1f, 0.6f, 0) })
            {
                var parent = new GameObject("Tile");
                parent.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
                parent.AddComponent<Rigidbody>().isKinematic = true;
                parent.transform.position = at;
                if (tile == null) tile = parent.transform;
            }
        });
        Host.RunFrames(1);
        Host.MousePosition(Camera.main.WorldToScreenPoint(tile.position));
        Host.Key(KeyCode.Mouse0);
        Frames(0.5f);
        Assert.Equal(new Vector3(0, 0.6f, 2.1f), tile.position);
    }

    [Fact]
    public void ACheckersPieceSlidesAndIsCrownedOnTheLastRow()
    {
        GameObject piece = null;
        Load(() =>
        {
            piece = Ball("Piece", Vector3.zero);
            piece.tag = "red";
            var logic = piece.AddComponent<gamePieceLogic>();
            logic.crown = new GameObject("Crown").transform;
        });
        piece.SendMessage("move", new Vector3(0, 0, 4.375f));
        Host.RunFrames(20);
        Assert.Equal(new Vector3(0, 0, 4.375f), piece.transform.position);
        Assert.True(piece.GetComponent<gamePieceLogic>().king);
        Assert.NotNull(piece.transform.Find("Crown(Clone)"));
    }
}
