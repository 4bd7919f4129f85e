using LoE.Data;
using PNet;
using UnityEngine;

/// <summary>
/// marks a trigger as a networked object for switching levels
/// </summary>
[AddComponentMenu("PNet/Scene Switch Trigger")]
public class SceneSwitchTrigger : NetworkedSceneObject
{
    [SerializeField]
    private string _levelName = string.Empty;

    /// <summary>
    /// what level is this objects supposed to switch to?
    /// </summary>
    public string LevelName
    { get { return _levelName; } }

    [SerializeField]
    private bool _switchOnCollide = true;

    float startTime;
    void Start()
    {
        startTime = Time.time;
        // The menu title is the target level's name from the map data.
        string TitleName = (string)MapData.GetMapData(_levelName)[MapData.Keys.Name];

        var behaviour = GetComponent<RightInteractBehaviour>();
        if (behaviour != null)
        {
            behaviour.AddMenuOption(new InteractActionReturn { Title = TitleName, OnClick = TriggerUse });
        }
    }

    /// <summary>
    /// returns the level name as string data for network serialization
    /// </summary>
    /// <returns></returns>
    protected override string SerializeObjectData()
    {
        return _levelName;
    }

    void OnTriggerEnter(Collider other)
    {

        if (!enabled) return;
        if (!_switchOnCollide) return;

        // Collisions within one second of Start are ignored, for example when the player begins
        // inside the trigger.
        if (Time.time - startTime < 1f) return;

        // Only the local player's collider switches levels.
        if (other.gameObject == Player.local.gameObject)
        {
            TriggerUse();
        }
    }

    /// <summary>
    /// launches an rpc to switch to the level this gamme object refers to
    /// </summary>
    public void TriggerUse()
    {
        if (!enabled) return;

        Debug.Log("attempting to switch to scene " + _levelName);

        // Single-player debug runs load the level locally. The RPC below is still sent in every
        // case.
        if (TwilightSparkle.Status == null && Debug.isDebugBuild)
        {
            Application.LoadLevel(_levelName);
        }

        RPC(1);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "door.png");
    }
}
