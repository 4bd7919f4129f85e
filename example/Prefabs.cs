// What Unity's prefab files would hold: the player, the character models and the UI pieces that the
// code instantiates, built from the game's own components.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("GUI/ServerEntry", ServerEntry);
        Host.RegisterPrefab("GUI/MinimapContainer", Minimap);
        Host.RegisterPrefab("GUI/HotbarTile", HotbarTile);
        Host.RegisterPrefab("GUI/Inventory/DfInventorySlot", InventorySlot);
        Host.RegisterPrefab("Cinema Camera", CinemaCamera);
        Host.RegisterPrefab("Sprites/Moon", () => { var orb = new GameObject("Moon"); Mesh<MeshRenderer>(orb, 1); return orb; });
        Host.RegisterPrefab("Sprites/star cloud", StarCloud);
        Host.RegisterPrefab("Skills/heal", () => new GameObject("Heal").AddComponent<PerformSkillAtTarget>().gameObject);
        Host.RegisterPrefab("Skills/spark", () => new GameObject("Spark").AddComponent<AnimateToSkillTarget>().Set("_curve", AnimationCurve.Linear(0, 0, 1, 1)).gameObject);
        foreach (var worn in new[] { "Apparel/Scarf", "Apparel/Sunglasses", "Hats/TopHat" })
            Host.RegisterPrefab(worn, () => new GameObject(worn.Substring(worn.IndexOf('/') + 1)));
        Host.RegisterPrefab("NPCs/Shopkeeper", () => { var npc = Spawned("Shopkeeper", false); npc.AddComponent<ShopBehaviour>().NetView = npc.GetComponent<PNetU.NetworkView>(); return npc; });
        Host.RegisterPrefab("Items/Apple", () => Spawned("Apple", true).AddComponent<PickupableItem>().gameObject);
        Host.RegisterPrefab("Drops/Bag", () => Spawned("Bag", false).AddComponent("ItemDrop").gameObject);
        foreach (var mane in CharacterPropertiesLookupTables.Manes)
            Host.RegisterPrefab("Manes/" + mane, () => Hair(mane));
        foreach (var tail in CharacterPropertiesLookupTables.Tails)
            Host.RegisterPrefab("Tails/" + tail, () => Hair(tail));
        Host.RegisterPrefab("Effects/Splash", () => new GameObject("Splash", typeof(ParticleSystem)));
        foreach (var model in new[] { "Mare", "Stallion", "Moose" })
        {
            Host.RegisterPrefab(model, () => Model(model));
            foreach (var eye in CharacterPropertiesLookupTables.EyeShapes)
                Host.RegisterPrefab(model + CharacterPropertiesLookupTables.GetEyeShape(CharacterPropertiesLookupTables.GetEyeIndex(eye)), () => Model(model));
        }
    }

    public static GameObject Get(string path) { return (GameObject)Resources.Load(path); }

    static GameObject Minimap()
    {
        var container = new GameObject("MinimapContainer");
        container.Child("Minimap Camera").AddComponent<Camera>();
        var minimap = container.AddComponent<MinimapCamera>();
        minimap.skin = new GUISkin { name = "minimap", customStyles = new[] { new GUIStyle { name = "plusbutton" }, new GUIStyle { name = "minusbutton" } } };
        minimap.MinimapTexture = container.Child("Map").transform;
        minimap.MaskObject = container.Child("Mask").transform;
        Mesh<MeshRenderer>(minimap.MinimapTexture.gameObject, 1);
        minimap.Set("minimapBack", Mesh<MeshRenderer>(container.Child("Back"), 1));
        minimap.PlayerMarker = container.Child("Player Marker").transform;
        minimap.Compass = container.Child("Compass").transform;
        minimap.TimeCircle = container.Child("Time Circle").transform;
        return container;
    }

    /// <summary>The star cloud: its tint material fades in with the night.</summary>
    static GameObject StarCloud()
    {
        var cloud = new GameObject("star cloud");
        var tint = new Material(Shader.Find("Particles/Additive")) { name = "star cloud" };
        tint.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
        cloud.AddComponent<MeshRenderer>().sharedMaterial = tint;
        cloud.AddComponent<StarCloudDayNight>().Set("_visibility", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.25f, 0), new Keyframe(0.75f, 0), new Keyframe(1, 1)));
        return cloud;
    }

    /// <summary>An object the server makes in the world: its view, a collider (a trigger to touch) and its right-click menu.</summary>
    static GameObject Spawned(string name, bool trigger)
    {
        var go = new GameObject(name);
        go.AddComponent<PNetU.NetworkView>();
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        go.AddComponent<RightInteractBehaviour>();
        return go;
    }

    static GameObject CinemaCamera()
    {
        var camera = new GameObject("Cinema Camera", typeof(Camera));
        camera.AddComponent("CinemaCamera");
        return camera;
    }

    static GameObject HotbarTile()
    {
        var tile = new GameObject("Hotbar Tile");
        tile.AddComponent<dfPanel>();
        tile.AddComponent<DfHotbarTile>()
            .Set("_fillSprite", tile.Child("Fill").AddComponent<dfSprite>())
            .Set("_iconSprite", tile.Child("Icon").AddComponent<dfSprite>());
        return tile;
    }

    /// <summary>An item slot of the inventory and trade panes: a left (use) and a right (menu) interaction.</summary>
    static GameObject InventorySlot()
    {
        var slot = new GameObject("Inventory Slot");
        slot.AddComponent<dfPanel>().Size = new Vector2(40, 40);
        slot.AddComponent<RightInteractBehaviour>().Set("Left", true).Set("Right", false);
        slot.AddComponent<RightInteractBehaviour>();
        slot.Child("FgSprite").AddComponent<dfSprite>();
        slot.Child("lblAmount").AddComponent<dfLabel>();
        slot.AddComponent<InventorySlotButtonBehaviour>();
        return slot;
    }

    static GameObject ServerEntry()
    {
        var entry = new GameObject("Server Entry");
        entry.AddComponent<dfButton>();
        entry.AddComponent<ServerListingButton>();
        return entry;
    }

    /// <summary>A mesh with the given number of material slots.</summary>
    static T Mesh<T>(GameObject go, int materials) where T : Renderer
    {
        var renderer = go.AddComponent<T>();
        var slots = new Material[materials];
        for (int i = 0; i < materials; i++) slots[i] = new Material(Shader.Find("Diffuse"));
        renderer.sharedMaterials = slots;
        return renderer;
    }

    static GameObject Hair(string name)
    {
        var hair = new GameObject(name);
        hair.AddComponent<HairColorer>().Set("hairRenderer", Mesh<SkinnedMeshRenderer>(hair, 2));
        return hair;
    }

    /// <summary>An appendage whose AppendageResizer scales its own transform by the pony's horn and wing size.</summary>
    static GameObject Resized(GameObject appendage)
    {
        var type = typeof(AppendageResizer).GetNestedType("Appendage", System.Reflection.BindingFlags.NonPublic);
        var own = System.Array.CreateInstance(type, 1);
        own.SetValue(System.Activator.CreateInstance(type).Set("_transform", appendage.transform), 0);
        appendage.AddComponent<AppendageResizer>().Set("_appendages", own);
        return appendage;
    }

    static GameObject Model(string name)
    {
        var model = new GameObject(name);
        var body = Mesh<SkinnedMeshRenderer>(model, 4);
        model.AddComponent<CharacterAppendageSpawner>()
            .Set("maneMount", model.Child("MOUNT_HEAD").transform)
            .Set("tailMount", model.Child("MOUNT_TAIL").transform)
            .Set("_hornPrefab", Resized(Hair("Horn")))
            .Set("_wingsPrefab", Resized(Hair("Wings")));
        model.AddComponent<BodyColorer>().Set("hairRenderer", body);
        model.AddComponent<CutieMarkLoader>().Set("cutieMarkRenderer", body).Set("materialIndex", 3);
        model.AddComponent<LegAnimator>();
        return model;
    }

    public static GameObject PlayerBase()
    {
        var pony = new GameObject("PlayerBase") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        pony.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        pony.AddComponent<PNetU.NetworkView>();
        pony.AddComponent<NetworkCharacterController>();
        pony.AddComponent<Movement>();
        pony.AddComponent<SwimBehavior>();
        pony.AddComponent<CollisionSupport>();
        pony.AddComponent<PegasusFlying>();
        pony.AddComponent<Combat>().Set("_animationOnDeath", "Death");
        pony.AddComponent<InventoryBehaviour>();
        pony.AddComponent<SkillBehaviour>();
        var animation = pony.AddComponent<Animation>();
        foreach (var clip in new[] { "locomotion", "flyingLocomotion", "swimLocomotion", "frankie_CuteDance", "frankie_lay", "frankie_sit2_sit" })
            animation.AddClip(new AnimationClip { name = clip, wrapMode = WrapMode.Loop }, clip);
        foreach (var clip in new[] { "frankie_sit2_stand", "frankie_layStand", "frankie_facehoof", "ground pound" })
            animation.AddClip(new AnimationClip { name = clip, wrapMode = WrapMode.Once }, clip);
        pony.AddComponent<AlignmentTracker>();
        pony.AddComponent<LegAnimator>();
        var locomotion = pony.AddComponent<LocomotionAnimationBehaviour>();
        locomotion.ani = animation;
        pony.AddComponent<AnimationSynchronizer>().AnimationBehaviour = locomotion;
        pony.AddComponent<PositionRotationSynchronization>();
        pony.AddComponent<Targetable>();
        pony.AddComponent<SoundSurfacePlayer>().Set("emitter", pony.AddComponent<AudioSource>()).Set("defaultSounds", new[] { new AudioClip { name = "hoofstep" } })
            .Set("surfaceInteractions", new SoundSurfacePlayer.SurfaceType[0]).Set("physicsMaterialMap", new SoundSurfacePlayer.PhysicsMaterialType[0]);
        pony.AddComponent<StepParticle>().Set("_defaultParticles", new GameObject("Dust", typeof(ParticleSystem), typeof(destroyParticleSystem)))
            .Set("_surfaceInteractions", new StepParticle.SurfaceType[0]).Set("physicsMaterialMap", new SoundSurfacePlayer.PhysicsMaterialType[0]);
        var cameraTarget = pony.Child("CameraTarget");
        cameraTarget.transform.localPosition = new Vector3(0, 1.5f, 0);
        var camera = pony.Child("PonyCamera");
        camera.tag = "MainCamera";
        var mainCamera = pony.AddComponent<MainCamera>();
        mainCamera.target = cameraTarget.transform;
        mainCamera.ignoreLayers = 1 << pony.layer;
        mainCamera.PonyCamera = camera.AddComponent<Camera>();
        var bubble = pony.Child("Speech Bubble");
        bubble.AddComponent<TextMesh>();
        pony.AddComponent<OverHeadTextHandler>()
            .Set("speechBubbleObject", bubble)
            .Set("speechBubbleRenderer", bubble.AddComponent<MeshRenderer>());
        return pony;
    }
}
