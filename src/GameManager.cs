/*
 * Sets up single-player sessions and switches scene objects between the main menu and the game. In
 * single-player mode, Start spawns the player prefab and fills in the network and static data a
 * server would otherwise supply, reaching private members through reflection. OnSpawning and
 * OnLeaving flip the two serialized object sets, and a level load empties the player registries.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using LoE.Data;
using PNet;
using LoE.Shared;
using PNetU;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    #region Public Members

    [SerializeField]
    private GameObject[] onlyActiveInMainMenu;

    [SerializeField]
    private MonoBehaviour[] onlyActiveInGame;

    public static GameManager instance;

    #endregion Public Members

    private void Start()
    {
        instance = this;

        if (TwilightSparkle.IsSinglePlayer)
        {
            Debug.LogWarning("Running in debug mode, and network status is null. Attempting 'Singleplayer' mode.");

            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");

            // Prefers a Respawn-tagged object carrying a SceneSpawnPoint, then any Respawn object,
            // and falls back to the world origin.
            GameObject spawnPointHack = spawnPoints.FirstOrDefault(spawnPoint => spawnPoint.GetComponent<SceneSpawnPoint>() != null);
            if (spawnPointHack == null && spawnPoints.Length > 0)
                spawnPointHack = spawnPoints[0];

            Vector3 spawnPos = Vector3.zero;
            if (spawnPointHack != null)
                spawnPos = spawnPointHack.transform.position;

            GameObject pony = (GameObject)Instantiate(Resources.Load("PlayerBase"), spawnPos, Quaternion.identity);

            var netView = pony.GetComponent<PNetU.NetworkView>();
            var netChar = pony.GetComponent<NetworkCharacterController>();

            // IsMine is written through reflection so the spawned view counts as locally owned,
            // and synchronisation is switched off.
            typeof(PNetU.NetworkView).GetProperty("IsMine").SetValue(netView, true, null);
            netView.StateSynchronization = NetworkStateSynchronization.Off;

            // Replaces the private static cutie mark table with a single entry keyed 0.
            var charDictionary = new Dictionary<int, CutieMark> { { 0, new CutieMark(0, string.Empty, string.Empty, string.Empty) } };

            typeof(StaticData).GetField("cutieMarks", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, charDictionary);

            var data = new PonyData()
            {
                name = "LOCAL",
                BodySize = 1,
                race = CharacterType.Alicorn,
                bodyColor = new Color32(255, 255, 255, 255),
                hairColor0 = new Color32(64, 98, 128, 255),
                eyeColor = new Color32(0, 128, 255, 255)
            };

            netChar.ponyData = data;

            var netCharType = typeof(NetworkCharacterController);
            // The two private setup steps run in this order, after ponyData has been assigned.
            netCharType.GetMethod("ApplyNetworkCharacter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(netChar, null);
            netCharType.GetMethod("FinishedCreating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(netChar, null);

            CInput.ApplicationLoad();
            DayNightController.LevelLoaded(Application.loadedLevel);
            DayNightController.Instance.SetSceneTime(12f);
        }
    }

    /// <summary>
    /// Mirror of OnSpawning: game behaviours are disabled and menu objects shown, skipping null
    /// entries.
    /// </summary>
    public void OnLeaving()
    {
        foreach (var mono in onlyActiveInGame)
            if (mono != null)
                mono.enabled = false;

        foreach (var go in onlyActiveInMainMenu)
            if (go != null)
                go.SetActive(true);
    }

    public void OnSpawning()
    {
        foreach (var go in onlyActiveInMainMenu)
            if (go != null)
                go.SetActive(false);

        foreach (var mono in onlyActiveInGame)
            if (mono != null)
                mono.enabled = true;
    }

    /// <summary>
    /// Player registries are emptied on every level load.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        Player.ByName.Clear();
        Player.Players.Clear();
        Player.NPCs.Clear();
    }
}
