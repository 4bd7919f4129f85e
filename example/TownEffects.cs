// What the Town's scene file would hold of its small world effects: each of these scripts once, with only
// the fields it reads.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Placed makes every object in TownEffects, at (x, 0, z) on the ground plane; e.g.
    /// Placed("Sign Sprite", -20, 5) stands at (-20, 0, 5).
    /// </summary>
    static GameObject Placed(string name, float x, float z)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>
    /// Builds one LOD entry with minDistance set from distance and SetGameObjectActive on, then
    /// passes "lodObject" and a child of parent named name to Set.
    /// </summary>
    static LOD.LODObject Lod(GameObject parent, string name, float distance)
    {
        return new LOD.LODObject { minDistance = distance, SetGameObjectActive = true }.Set("lodObject", parent.Child(name));
    }

    /// <summary>
    /// The objects are laid out in groups: camera-facing and LOD objects at x -20, the fog cameras
    /// at the origin, rotating and random objects at x 20, and the remaining effects from z 20 on.
    /// </summary>
    static void TownEffects()
    {
        Placed("Billboard Tree", -20, 0).AddComponent("Billboard");
        Placed("Sign Sprite", -20, 5).AddComponent<CameraFacingBillboard>();
        var tree = Placed("LOD Tree", -20, 10);
        // The LOD Tree gets two entries in the order given: Near at distance 40, then Far at 1000.
        tree.AddComponent<LOD>().lods = new[] { Lod(tree, "Near", 40), Lod(tree, "Far", 1000) };

        var rig = Placed("Fog Cameras", 0, 0);
        rig.AddComponent<CameraFogClipCalc>().Set("_nearCamera", rig.Child("Near Camera").AddComponent<Camera>())
            .Set("_farCamera", rig.Child("Far Camera").AddComponent<Camera>());

        Placed("Windmill Sails", 20, 0).AddComponent<RotateObject>().Set("rotationAxis", Vector3.forward).Set("rotationSpeed", 30f);
        var chimes = Placed("Wind Chimes", 20, 5).AddComponent<RotateRandomly>();
        chimes.transforms = new[] { chimes.gameObject.Child("Chime 0").transform, chimes.gameObject.Child("Chime 1").transform };
        chimes.rotationAxis = Vector3.up;
        chimes.rotateSpeed = 45;
        var flowers = Placed("Flower Bed", 20, 10);
        // The Flower Bed's three children, Flowers 0 to 2, are made before RandomObject is added.
        for (int i = 0; i < 3; i++) flowers.Child("Flowers " + i);
        flowers.AddComponent<RandomObject>();

        var sparkle = Placed("Sparkle", 0, 20);
        var glow = sparkle.AddComponent<MeshRenderer>();
        glow.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
        // FadeOut is added by type name, so its fields are passed to Set by name; FadeRenderer is
        // the MeshRenderer made above.
        sparkle.AddComponent("FadeOut").Set("FadeRenderer", glow).Set("renderers", new Renderer[0]).Set("startColor", Color.clear)
            .Set("endColor", Color.clear).Set("fadeInTime", 2f).Set("fadeOutTime", 2f).Set("autoDestroy", true);
        var bells = Placed("Town Bells", 0, 30);
        // The bells' clip is set before DelayAudioPlay is added, with a 2 second delay and a clip
        // length of 5.
        bells.AddComponent<AudioSource>().clip = new AudioClip { name = "bells", length = 5 };
        bells.AddComponent<DelayAudioPlay>().Set("_delayTime", 2f);
        var smoke = Placed("Chimney Smoke", 10, 20);
        // emit is set to false before DelayedParticleEmit is added with start and end times of 1
        // and 6.
        smoke.AddComponent<ParticleEmitter>().emit = false;
        smoke.AddComponent("DelayedParticleEmit").Set("delayStartTime", 1f).Set("delayEndTime", 6f);

        var fence = Placed("Fence", -10, 20);
        var wood = new Material(Shader.Find("Diffuse"));
        // Three posts sit at local x 0, 1 and 2, all sharing the one wood material, before
        // CombineChildren is added.
        for (int i = 0; i < 3; i++)
        {
            var post = fence.Child("Post " + i);
            post.transform.localPosition = new Vector3(i, 0, 0);
            post.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            post.AddComponent<MeshRenderer>().sharedMaterial = wood;
        }
        fence.AddComponent<CombineChildren>();
        var boat = Placed("Boat", 30, 30);
        boat.AddComponent<Rigidbody>();
        boat.AddComponent<waterBob>().floatHeight = 1;
    }
}
