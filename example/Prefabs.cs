// What Unity's prefab files would hold: the player, the character models and the UI pieces that the
// code instantiates, built from the game's own components.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("GUI/ServerEntry", ServerEntry);
        foreach (var model in new[] { "Mare", "Stallion", "Moose" })
        {
            Host.RegisterPrefab(model, () => Model(model));
            foreach (var eye in CharacterPropertiesLookupTables.EyeShapes)
                Host.RegisterPrefab(model + CharacterPropertiesLookupTables.GetEyeShape(CharacterPropertiesLookupTables.GetEyeIndex(eye)), () => Model(model));
        }
    }

    public static GameObject Get(string path) { return (GameObject)Resources.Load(path); }

    static GameObject ServerEntry()
    {
        var entry = new GameObject("Server Entry");
        entry.AddComponent<dfButton>();
        entry.AddComponent<ServerListingButton>();
        return entry;
    }

    static GameObject Model(string name)
    {
        var model = new GameObject(name);
        model.AddComponent<SkinnedMeshRenderer>();
        model.AddComponent<CharacterAppendageSpawner>();
        model.AddComponent<BodyColorer>();
        model.AddComponent<CutieMarkLoader>();
        return model;
    }

    public static GameObject PlayerBase()
    {
        var pony = new GameObject("PlayerBase") { tag = "Player" };
        pony.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        pony.AddComponent<PNetU.NetworkView>();
        pony.AddComponent<NetworkCharacterController>();
        pony.AddComponent<Movement>();
        pony.AddComponent<SwimBehavior>();
        pony.AddComponent<CollisionSupport>();
        pony.AddComponent<PegasusFlying>();
        pony.AddComponent<Combat>();
        pony.AddComponent<InventoryBehaviour>();
        pony.AddComponent<SkillBehaviour>();
        pony.AddComponent<AnimationSynchronizer>();
        pony.AddComponent<PositionRotationSynchronization>();
        var cameraTarget = pony.Child("CameraTarget");
        cameraTarget.transform.localPosition = new Vector3(0, 1.5f, 0);
        pony.AddComponent<MainCamera>().target = cameraTarget.transform;
        var bubble = pony.Child("Speech Bubble");
        bubble.AddComponent<TextMesh>();
        pony.AddComponent<OverHeadTextHandler>()
            .Set("speechBubbleObject", bubble)
            .Set("speechBubbleRenderer", bubble.AddComponent<MeshRenderer>());
        return pony;
    }
}
