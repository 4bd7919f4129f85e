using LoE.Data;

using PNet;

using UnityEngine;
/// <summary>
/// a networked object that marks where the default spawn point of the scene is
/// spawn point is where the player is spawned when entering a new level
/// </summary>
[AddComponentMenu("PNet/Scene Spawn Point")]
public class SceneSpawnPoint : NetworkedSceneObject
{
    /// <summary>
    /// this object does not store any string information
    /// </summary>
    /// <returns></returns>
    protected override string SerializeObjectData()
    {
        // There is no per-object setting to send, so the serialized data is always empty.
        return string.Empty;
    }

}
