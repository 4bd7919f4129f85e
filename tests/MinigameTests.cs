/*
 * Plays the minigame scenes through the host and checks their rules: the fruit belt's scoring,
 * combo and pause, spawned fruit colours, the sliding puzzle, a checkers jump and crowning, and
 * the muncher's dot scores. Play starts a registered scene by name, and other tests build bare
 * objects with Ball inside Load. Moves are made with keys or ClickAt on world points, and then
 * time runs with Frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The minigames: the fruit belt, checkers, the maze and the sliding tiles.</summary>
public class MinigameTests : Scene
{
    /// <summary>
    /// A gravity-free rigid sphere of radius 0.1 with its own material, used as a fruit or a
    /// checkers piece.
    /// </summary>
    static GameObject Ball(string name, Vector3 at)
    {
        var ball = new GameObject(name);
        ball.AddComponent<SphereCollider>().radius = 0.1f;
        ball.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.transform.position = at;
        return ball;
    }

    /// <summary>Starts in the minigame's scene, as its --level line does.</summary>
    static void Play(string level)
    {
        Scenes.Register();
        Host.Start(level);
        Host.RunFrames(1);
    }

    [Fact]
    public void AFruitKnockedIntoItsBucketScoresAndIntoAnotherEndsTheCombo()
    {
        Play("FruitBelt");
        var belt = Object.FindObjectOfType<GUIController>();
        Assert.True(Host.RunUntil(() => belt.selected, 600));
        var fruit = belt.selected;
        // The red fruit into the red bucket on the left.
        Host.Key(KeyCode.LeftArrow);
        Frames(0.5f);
        // A destroyed Unity object tests false, so this checks that the fruit is gone.
        Assert.False(fruit);
        Assert.Equal(1, belt.score);
        Assert.Equal(1, belt.combo);
        // The combo's second runs out at the clock's pace, not once per GUI pass.
        belt.comboTimer = 1;
        Host.RunFrames(10);
        Assert.InRange(belt.comboTimer, 0.79f, 0.81f);
        Assert.True(Host.RunUntil(() => belt.selected, 100));
        fruit = belt.selected;
        // A fruit sent to the other bucket leaves the score at 1 and resets the combo to 0.
        Host.Key(KeyCode.RightArrow);
        Frames(0.5f);
        Assert.False(fruit);
        Assert.Equal(1, belt.score);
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
            // With one material for both states, a fruit's colour can come only from the spawner's
            // colour choice.
            belt.defaultMaterial = belt.selectedMaterial = new Material(Shader.Find("Diffuse"));
            var spawner = controller.AddComponent<spawnFruit>();
            // The fruit that is copied stands under the selection ray, so it has the selection's material.
            var fruit = Ball("Apple", new Vector3(-0.45f, 0.8f, 0.5f));
            fruit.AddComponent<fruitMove>();
            spawner.fruit = fruit.transform;
        });
        Host.RunFrames(2);
        // The colour is switched after the first spawn. Once Frames(1.1f) has run, a second copy
        // has spawned blue while the first stays red, so the copies do not share one material.
        belt.useRed = false;
        belt.useBlue = true;
        Frames(1.1f);
        var colours = Object.FindObjectsOfType<fruitMove>().Where(f => f.name == "Apple(Clone)").Select(f => f.renderer.material.color);
        Assert.Equal(new[] { Color.red, Color.blue }, colours);
    }

    [Fact]
    public void AClickedTileSlidesIntoTheGap()
    {
        Play("SlidingPuzzle");
        var tile = GameObject.Find("Tile 1").transform;
        ClickAt(tile.position);
        Frames(0.5f);
        // Tile 1 must end at the gap's position.
        Assert.Equal(new Vector3(-2.1f, 0.6f, 2.1f), tile.position);
    }

    /// <summary>
    /// Squares are 1.25 wide and centred on the origin: column 0 sits at -4.375 and column 7 at 7 ×
    /// 1.25 − 4.375 = 4.375.
    /// </summary>
    static Vector3 Square(int column, int row) { return new Vector3(column * 1.25f - 4.375f, 0, row * 1.25f - 4.375f); }

    [Fact]
    public void RedJumpsABlackPiece()
    {
        Play("Checkers");
        Assert.Contains("label: Red's Turn", Host.Screen);
        ClickAt(Square(2, 2));
        ClickAt(Square(3, 3));
        Frames(0.5f);
        Assert.Contains("label: Black's Turn", Host.Screen);
        ClickAt(Square(5, 5));
        ClickAt(Square(4, 4));
        Frames(0.5f);
        // Red moved 2,2 to 3,3 and black 5,5 to 4,4; red now jumps from 3,3 over 4,4 to 5,5, which
        // leaves 11 black pieces and passes the turn to Black.
        ClickAt(Square(3, 3));
        ClickAt(Square(5, 5));
        Frames(0.5f);
        Assert.Equal(11, GameObject.FindGameObjectsWithTag("black").Length);
        Assert.Contains("label: Black's Turn", Host.Screen);
    }

    [Fact]
    public void TheMuncherScoresTenForADotAndAHundredForThePowerDot()
    {
        Play("PonyMuncher");
        Frames(0.2f);
        Assert.Equal(0, PM_GameControl.points);
        Host.KeyDown(KeyCode.RightArrow);
        // With right held, the first score is 10 for one dot, and the next change jumps to 110,
        // adding the power dot's hundred.
        Assert.True(Host.RunUntil(() => PM_GameControl.points > 0, 50));
        Assert.Equal(10, PM_GameControl.points);
        Assert.True(Host.RunUntil(() => PM_GameControl.points > 10, 50));
        Assert.Equal(110, PM_GameControl.points);
        Assert.Contains("label: Score: 110", Host.Screen);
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
        // The target z of 4.375 is row 7 in Square's layout, the last row. The piece must slide
        // there, become king and get a crown copy as a child.
        piece.SendMessage("move", new Vector3(0, 0, 4.375f));
        Host.RunFrames(20);
        Assert.Equal(new Vector3(0, 0, 4.375f), piece.transform.position);
        Assert.True(piece.GetComponent<gamePieceLogic>().king);
        Assert.NotNull(piece.transform.Find("Crown(Clone)"));
    }
}
