/*
 * Builds small scenes with Scene.Load and checks single world scripts in them. It covers LOD
 * switching, FadeOut timing, CameraFogClipCalc, RandomObject, SpawnInCircle, waterBob,
 * OrientToSurface and TData.RemoveTrees. Private serialized fields are written by name with Set
 * before the scene runs. Host.RunFrames takes a count of frames, while Frames is given fractional
 * values where timing matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldEffectsTests : Scene
{
    [Fact]
    public void LodShowsTheLevelForTheCameraDistance()
    {
        GameObject near = null, far = null, camera = null;
        Load(() =>
        {
            camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var tree = new GameObject("Tree");
            near = new GameObject("Near"); near.transform.parent = tree.transform; near.AddComponent<MeshRenderer>();
            far = new GameObject("Far"); far.transform.parent = tree.transform; far.AddComponent<MeshRenderer>();
            var lod = tree.AddComponent<LOD>();
            // The tree is at the origin. With the camera at distance 5 the test expects Near
            // (minDistance 10) to show. At distance 30, which lies between 10 and 50, it expects
            // Far.
            lod.lods = new[] { Level(near, 10), Level(far, 50) };
            camera.transform.position = new Vector3(0, 0, 5);
        });
        Frames(6);
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);

        camera.transform.position = new Vector3(0, 0, 30);
        Frames(1);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
    }

    [Fact]
    public void LodWithoutSetActiveTogglesTheRenderersOnly()
    {
        GameObject near = null, far = null;
        Load(() =>
        {
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var tree = new GameObject("Tree");
            near = new GameObject("Near"); near.transform.parent = tree.transform; near.AddComponent<MeshRenderer>();
            far = new GameObject("Far"); far.transform.parent = tree.transform; far.AddComponent<MeshRenderer>();
            // With SetGameObjectActive false both children stay active. Only their renderers are
            // switched, and the camera at distance 0 picks Near.
            tree.AddComponent<LOD>().lods = new[] { Level(near, 10, false), Level(far, 50, false) };
        });
        Frames(6);
        Assert.True(near.activeSelf && far.activeSelf);
        Assert.True(near.renderer.enabled);
        Assert.False(far.renderer.enabled);
    }

    static LOD.LODObject Level(GameObject go, float distance, bool setActive = true)
    {
        var level = new LOD.LODObject { minDistance = distance, SetGameObjectActive = setActive };
        // lodObject is private, so it is written by name through Set.
        Set(level, "lodObject", go);
        return level;
    }

    [Fact]
    public void FadeOutFadesInThenOutAndDestroys()
    {
        GameObject go = null;
        Renderer renderer = null;
        Load(() =>
        {
            go = new GameObject("Flash");
            renderer = go.AddComponent<MeshRenderer>();
            renderer.material.color = Color.red;
            var fade = go.AddComponent<FadeOut>();
            fade.FadeRenderer = renderer;
            fade.renderers = new Renderer[0];
            fade.startColor = Color.black;
            fade.endColor = Color.clear;
            fade.fadeInTime = 1;
            fade.fadeOutTime = 1;
            fade.autoDestroy = true;
        });
        // Fade-in lasts 1, so halfway through it the red channel is expected to be midway between
        // its ends.
        Frames(0.5f);
        Assert.InRange(renderer.material.color.r, 0.4f, 0.6f);
        Frames(1);
        // One more unit falls halfway into the one-unit fade-out towards Color.clear, so alpha
        // should be near 0.5.
        Assert.InRange(renderer.material.color.a, 0.4f, 0.6f);
        // Unity's bool conversion of an object is false once it is destroyed, so this checks the
        // object still exists.
        Assert.True(go);
        Frames(0.6f);
        // After 2.1 in total, both fades (1 + 1) are over and autoDestroy must have removed the
        // object.
        Assert.False(go);
    }

    [Fact]
    public void FogSetsTheClipPlanesOfTheCameraPair()
    {
        Camera near = null, far = null;
        // Fog settings are global RenderSettings and must be set before the script first runs.
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogDensity = 0.01f;
        Load(() =>
        {
            var rig = new GameObject("Rig");
            near = new GameObject("Near").AddComponent<Camera>();
            far = new GameObject("Far").AddComponent<Camera>();
            near.farClipPlane = 5000;
            var calc = rig.AddComponent<CameraFogClipCalc>();
            Set(calc, "_nearCamera", near);
            Set(calc, "_farCamera", far);
        });
        Host.RunFrames(1);
        // The near camera's 5000 gets replaced. The far camera is expected to start 4 units before
        // the near camera ends, so the two overlap.
        Assert.Equal(1081.977f, near.farClipPlane, 2);
        Assert.Equal(1077.977f, far.nearClipPlane, 2);
    }

    [Fact]
    public void FogClipWithoutBothCamerasLogsOnceAndStops()
    {
        CameraFogClipCalc calc = null;
        Load(() =>
        {
            var near = new GameObject("Near").AddComponent<Camera>();
            // Only the near camera is given, so the script has no far camera to work with.
            calc = near.gameObject.AddComponent<CameraFogClipCalc>();
            Set(calc, "_nearCamera", near);
        });
        Host.RunFrames(3);
        // After three frames the script must have disabled itself and written its message exactly
        // once, not once per frame.
        Assert.False(calc.enabled);
        Assert.Single(Host.Log, l => l.Contains("Camera Fog Clip calc disabled"));
    }

    [Fact]
    public void RandomObjectKeepsOneChild()
    {
        GameObject parent = null;
        Load(() =>
        {
            parent = new GameObject("Variants");
            for (int i = 0; i < 4; i++) new GameObject("V" + i).transform.parent = parent.transform;
            parent.AddComponent<RandomObject>();
        });
        // Checked right after Load with no extra frames: exactly one of the four children is left
        // active.
        Assert.Single(parent.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void SpawnInCirclePlacesChildrenOnTheDisc()
    {
        GameObject parent = null;
        Load(() =>
        {
            parent = new GameObject("Flowers");
            for (int i = 0; i < 20; i++) new GameObject("F" + i).transform.parent = parent.transform;
            parent.AddComponent<SpawnInCircle>().Radius = 3;
        });
        var spots = parent.transform.Cast<Transform>().Select(t => t.localPosition).ToList();
        // Every child must lie flat (y = 0) within radius 3. The 0.0001 allows for float rounding.
        Assert.All(spots, p => { Assert.Equal(0, p.y); Assert.True(p.magnitude <= 3.0001f); });
        // At least two different spots must occur, so the children are not all stacked in one
        // place.
        Assert.True(spots.Distinct().Count() > 1);
    }

    [Fact]
    public void WaterBobLiftsOnlyBelowItsFloatHeight()
    {
        Rigidbody low = null, high = null;
        Load(() =>
        {
            low = Buoy(new Vector3(0, 1, 0));
            high = Buoy(new Vector3(5, 3, 0));
        });
        Host.RunFrames(1);
        Assert.True(low.velocity.y > 0);
        // With floatHeight 2, the buoy at y = 1 is below it and gets lifted. The one at y = 3 is
        // above it and keeps a zero vertical speed.
        Assert.Equal(0, high.velocity.y);
    }

    [Fact]
    public void OrientToSurfaceKeepsTheObjectsYaw()
    {
        GameObject rock = null;
        Load(() =>
        {
            new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            rock = new GameObject("Rock");
            rock.transform.position = new Vector3(0, 1, 0);
            rock.transform.rotation = Quaternion.Euler(0, 90, 0);
            // Mask 1 selects Unity's Default layer, which the ground's collider is on.
            Set(rock.AddComponent<OrientToSurface>(), "_layerMask", (LayerMask)1);
        });
        // Aligning to the flat ground must leave the 90° yaw within 0.1°.
        Assert.InRange(rock.transform.eulerAngles.y, 89.9f, 90.1f);
    }

    [Fact]
    public void RemoveTreesTakesOnlyTheGivenType()
    {
        var data = new TData();
        data.AddTree(new MyTreeInstance { prototypeIndex = 0 });
        data.AddTree(new MyTreeInstance { prototypeIndex = 1 });
        data.RemoveTrees(Vector3.zero, 1, 1);
        // Two trees are added with prototype indices 0 and 1. After the call only the prototype-0
        // tree must remain.
        Assert.Equal(0, data.treeInstances.Single().prototypeIndex);
    }

    static Rigidbody Buoy(Vector3 at)
    {
        // A Rigidbody with a waterBob whose float height is 2, placed at the given point.
        var go = new GameObject("Buoy");
        go.transform.position = at;
        var body = go.AddComponent<Rigidbody>();
        var bob = go.AddComponent<waterBob>();
        bob.floatHeight = 2;
        return body;
    }
}
