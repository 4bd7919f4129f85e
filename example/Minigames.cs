// What the minigames' scene files would hold: the fruit belt, checkers, the maze (Pony Muncher) and the
// sliding-tile puzzle, each built from the game's own components with the objects, tags and fields they look up.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void Minigames()
    {
        Host.RegisterScene("FruitBelt", FruitBelt);
        Host.RegisterScene("Checkers", Checkers);
        Host.RegisterScene("PonyMuncher", PonyMuncher);
        Host.RegisterScene("SlidingPuzzle", SlidingPuzzle);
        Host.RegisterPrefab("Minigames/Fruit", Fruit);
        Host.RegisterPrefab("Minigames/Crown", () => { var crown = new GameObject("Crown"); crown.AddComponent<MeshRenderer>(); crown.AddComponent<colorCrown>().col = new Color(1, 0.84f, 0); return crown; });
        Host.RegisterPrefab("Minigames/Puff", () => new GameObject("Puff", typeof(ParticleSystem), typeof(destroyParticleSystem)));
        Host.RegisterPrefab("Minigames/Dot", () => { var dot = Ball("Dot", "dot", Vector3.zero, 1, 0.1f); dot.layer = 2; return dot; });
    }

    /// <summary>An object at this place with a sphere collider of this radius in the world.</summary>
    static GameObject Ball(string name, string tag, Vector3 position, float scale, float radius)
    {
        var ball = new GameObject(name) { tag = tag };
        ball.transform.position = position;
        ball.transform.localScale = Vector3.one * scale;
        ball.AddComponent<SphereCollider>().radius = radius / scale;
        return ball;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var box = new GameObject(name);
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    /// <summary>A main camera looking straight down on the board.</summary>
    static GameObject TopCamera(float height)
    {
        var camera = Camera("Main Camera");
        camera.transform.position = new Vector3(0, height, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        return camera;
    }

    static GameObject Fruit()
    {
        var fruit = Ball("Fruit", "Fruit", Vector3.zero, 1, 0.2f);
        fruit.AddComponent<MeshRenderer>();
        fruit.AddComponent<Rigidbody>();
        fruit.AddComponent<fruitMove>();
        return fruit;
    }

    /// <summary>Fruit rides the belt from x 2 towards its end; the arrow keys knock the selected one to the buckets at z -0.9.</summary>
    static void FruitBelt()
    {
        // Its top at y 0.6, which a fruit spawned at y 0.76 touches.
        var belt = Box("Belt", new Vector3(0.25f, 0.5f, 0), new Vector3(4.5f, 0.2f, 0.6f));
        belt.AddComponent<MeshFilter>();
        belt.AddComponent<AnimateBelt>();
        belt.AddComponent<ApplyBeltForce>();
        belt.AddComponent<spawnFruit>().fruit = Prefabs.Get("Minigames/Fruit").transform;
        var gui = belt.AddComponent<GUIController>();
        gui.comboGUI = Array.ConvertAll(new int[7], i => Art("combo"));
        gui.defaultMaterial = new Material(Shader.Find("Diffuse"));
        gui.selectedMaterial = new Material(Shader.Find("Self-Illumin/Diffuse"));
        gui.pauseStyle = new GUIStyle();
        belt.Child("Bottom Belt").AddComponent<MeshFilter>().gameObject.AddComponent<bottomBeltAnimate>();
        belt.Child("Roller").AddComponent<rotateBeltRoller>();
        var buckets = new[] { "redBucket", "blueBucket", "greenBucket" };
        for (int i = 0; i < 3; i++)
            Box(buckets[i], new Vector3(i - 1.8f, 0.4f, -0.9f), new Vector3(0.6f, 0.6f, 0.6f)).AddComponent<bucketHandler>().GUICon = belt.transform;
        var end = Box("Belt End", new Vector3(-2.1f, 0.8f, 0), new Vector3(0.2f, 0.6f, 0.6f));
        end.tag = "Finish";
        end.GetComponent<Collider>().isTrigger = true;
        end.AddComponent<dropFruit>().GUICon = belt.transform;
        end.AddComponent<addLostCount>().GUICon = belt.transform;
    }

    /// <summary>The board's squares 1.25 wide around the origin, red on the three rows at -z, black on the three at +z.</summary>
    static void Checkers()
    {
        TopCamera(12).AddComponent<logicCon>().selectedLight = new GameObject("Selected Light", typeof(Light)).transform;
        Box("Board", new Vector3(0, -0.1f, 0), new Vector3(10, 0.2f, 10));
        for (int row = 0; row < 8; row++)
            for (int col = row % 2; col < 8 && (row < 3 || row > 4); col += 2)
            {
                var side = row < 3 ? "red" : "black";
                var piece = Box(side + " piece", new Vector3(col * 1.25f - 4.375f, 0.2f, row * 1.25f - 4.375f), new Vector3(1, 0.4f, 1));
                piece.tag = side;
                piece.AddComponent<Rigidbody>().isKinematic = true;
                piece.AddComponent<MeshRenderer>();
                var logic = piece.AddComponent<gamePieceLogic>();
                logic.col = row < 3 ? Color.red : Color.black;
                logic.crown = Prefabs.Get("Minigames/Crown").transform;
                logic.deathParticles = Prefabs.Get("Minigames/Puff").transform;
            }
    }

    /// <summary>The maze, a row a line from z 3 down, x from -4: walls, the power dots, the player, the enemy's house and its door.
    /// The dots fill the free cells; the tunnel at z 0 wraps at x ±5, beyond the outer walls.</summary>
    static readonly string[] Maze =
    {
        "#########",
        "#.......#",
        "#.##-##.#",
        "..##E##..",
        "#.#####.#",
        "#.o.P.o.#",
        "#########",
    };

    static void PonyMuncher()
    {
        var camera = TopCamera(10);
        var dots = new GameObject("Dots") { tag = "dot" };
        camera.AddComponent<PM_GameLogic>().Set("pacDot", Prefabs.Get("Minigames/Dot").transform).Set("pacDotParent", dots.transform).Set("outsideBoundary", 4f);
        camera.AddComponent<PM_DrawGUI>().Set("rows", Maze.Length).Set("textStyle", new GUIStyle()).Set("endTextStyle", new GUIStyle()).Set("buttonStyle", new GUIStyle());
        var clips = new[] { "eatFruit", "eatParasprite", "eatDot", "eatBigDot", "death" };
        camera.AddComponent<SoundFXManager>().Set("sounds", Array.ConvertAll(clips, c => new AudioClip { name = c }));
        var walls = new GameObject("Walls") { tag = "wall" };
        var powerDots = new GameObject("Power Dots") { tag = "superDot" };
        for (int row = 0; row < Maze.Length; row++)
            for (int col = 0; col < Maze[row].Length; col++)
            {
                var at = new Vector3(col - 4, 0.5f, 3 - row);
                switch (Maze[row][col])
                {
                    case '#': Box("Wall", at, Vector3.one).transform.SetParent(walls.transform); break;
                    case '-':
                        // Open while the enemy is at home or on its way out, shut to the player otherwise; it
                        // looks for the enemy on the default layer, so it stands on another.
                        var door = Box("Door", at, Vector3.one);
                        door.layer = 1;
                        door.transform.SetParent(walls.transform);
                        door.AddComponent<PM_CloseEnemySpawn>().Set("trans", door.transform).Set("points", new[] { at + Vector3.back, at, at + Vector3.forward }).Set("layerMask", (LayerMask)1);
                        break;
                    case 'o': Ball("Power Dot", "superDot", at, 1, 0.2f).transform.SetParent(powerDots.transform); break;
                    case 'P':
                        var pony = Ball("Pony", "MinigamePlayer", at, 0.1f, 0.4f);
                        pony.AddComponent<Rigidbody>();
                        pony.AddComponent<PM_PlayerMovement>().Set("dotParent", dots.transform).Set("outsideBoundary", 5f);
                        break;
                    case 'E':
                        var enemy = Ball("Parasprite", "Enemy", at, 0.1f, 0.5f);
                        enemy.AddComponent<MeshRenderer>();
                        enemy.AddComponent<PM_EnemyMovement>().Set("normalSpeed", 3f).Set("outsideBoundary", 5f);
                        enemy.AddComponent<PM_EnemyLogic>().ohnotex = Art("ohno");
                        break;
                }
            }
    }

    /// <summary>Tiles 2.1 apart around the origin, picture part i at x 2.1 - 2.1 (i % 3), z 2.1 - 2.1 (i / 3); part 2 is the gap.</summary>
    static void SlidingPuzzle()
    {
        var pics = Array.ConvertAll(new[] { "Fluttershy", "Rainbow Dash", "Twilight Sparkle", "Rarity", "Pinkie Pie", "Applejack" }, n => (Texture2D)Art(n));
        var picture = new Material(Shader.Find("Diffuse")) { mainTexture = pics[0] };
        var planes = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            if (i == 2) continue;
            var tile = Box("Tile " + i, new Vector3(2.1f - 2.1f * (i % 3), 0.6f, 2.1f - 2.1f * (i / 3)), new Vector3(2, 1, 2));
            tile.AddComponent<Rigidbody>().isKinematic = true;
            var plane = tile.Child("Picture");
            plane.AddComponent<MeshFilter>();
            plane.AddComponent<MeshRenderer>().sharedMaterial = picture;
            planes[i] = plane.transform;
        }
        var controller = TopCamera(10).AddComponent<Controller>();
        controller.cubePlanes = planes;
        controller.pics = pics;
    }
}
