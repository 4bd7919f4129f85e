using UnityEngine;
using Xunit;

/// <summary>The checkers minigame: a board seen from above, pieces picked and moved with the mouse.</summary>
public class CheckersTests : Scene
{
    static GameObject Piece(string side, float x, float z)
    {
        var piece = new GameObject(side + " piece") { tag = side };
        piece.transform.position = new Vector3(x, 0.2f, z);
        piece.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 1);
        piece.AddComponent<Rigidbody>().isKinematic = true;
        piece.AddComponent<MeshRenderer>();
        var logic = piece.AddComponent<gamePieceLogic>();
        logic.deathParticles = new GameObject("Puff").transform;
        logic.crown = new GameObject("Crown").transform;
        return piece;
    }

    static void ClickAt(float x, float z)
    {
        Host.MousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)));
        Host.Key(KeyCode.Mouse0);
        Host.RunFrames(2);
    }

    [Fact]
    public void RedJumpsTheLastBlackPieceAndWins()
    {
        GameObject black = null;
        Load(() =>
        {
            var board = new GameObject("Board").AddComponent<BoxCollider>();
            board.size = new Vector3(10, 0.2f, 10);
            board.transform.position = new Vector3(0, -0.1f, 0);
            var camera = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 12, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.AddComponent<logicCon>().selectedLight = new GameObject("Light").transform;
            Piece("red", -0.625f, -0.625f);
            Piece("red", -3.125f, -3.125f);
            black = Piece("black", 1.875f, 1.875f);
        });
        Host.RunFrames(1);
        Assert.Contains("label: Red's Turn", Host.Screen);
        ClickAt(-3.125f, -3.125f);
        ClickAt(-1.875f, -1.875f);
        Frames(0.5f);
        Assert.Contains("label: Black's Turn", Host.Screen);
        ClickAt(1.875f, 1.875f);
        ClickAt(0.625f, 0.625f);
        Frames(0.5f);
        ClickAt(-0.625f, -0.625f);
        ClickAt(1.875f, 1.875f);
        Frames(0.5f);
        Assert.False(black);
        Assert.Contains("label: Red Wins!", Host.Screen);
    }
}
