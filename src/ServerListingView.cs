/*
 * Rebuilds the server list from servers.txt in the folder above the game's data path each time the
 * panel is shown. OnControlShown enables the component, and the next Update rebuilds the list once
 * and disables it again. A missing file or an empty list produces a single disabled placeholder
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Handles displaying the server listing
/// </summary>
public class ServerListingView : MonoBehaviour
{
    private dfScrollPanel _scrollPanel;

    [SerializeField]
    private GameObject _serverEntry;

    [SerializeField]
    private dfLabel _downloadStatusLabel;

    public void Awake()
    {
        _scrollPanel = GetComponent<dfScrollPanel>();
    }

    private void Update()
    {
        // Runs once per enable, because PopulateServerList sets enabled to false.
        PopulateServerList();
    }

    /// <summary>
    /// Fired when the GUI control has changed visibility
    /// </summary>
    /// <param name="control">Calling control</param>
    /// <param name="value">Current visibility status</param>
    public void OnControlShown(dfControl control, bool value)
    {
        // Fires for hiding as well as showing; the value is ignored, so a rebuild happens either
        // way.
        enabled = true;
    }

    /// <summary>
    /// Load server listing from servers.txt
    /// </summary>
    public void PopulateServerList()
    {
        // Old entries are cleared first so repeated rebuilds do not duplicate them.
        foreach (var child in transform)
            Destroy(((Transform)child).gameObject);
        
        _downloadStatusLabel.Hide();
        enabled = false;


        var servers = new List<ServerInfo>();

        try
        {
            string dataPath = Directory.GetParent(Application.dataPath).FullName;
            foreach (var serverLine in File.ReadAllLines(Path.Combine(dataPath, "servers.txt")))
            {
                // Expects "name;location;port". Lines without exactly three fields, or whose port
                // is not a number from 0 to 65535 (such as "70000"), are skipped.
                var address = serverLine.Split(';');

                if (address.Length != 3)
                    continue;

                ushort portNumber;
                if (!ushort.TryParse(address[2], out portNumber))
                    continue;

                var info = new ServerInfo();
                // Only the name is trimmed; the location keeps any surrounding spaces.
                info.Name = address[0].Trim();
                info.Location = address[1];
                info.Port = portNumber;
                servers.Add(info);
            }

            if (servers.Count > 0)
            {
                foreach (var serverInfo in servers)
                {
                    var listing = _scrollPanel.AddPrefab(_serverEntry);
                    listing.GetComponentInChildren<ServerListingButton>().ServerInfo = serverInfo;
                    listing.transform.parent = _scrollPanel.transform;
                }
            }
            else
            {
                var listing = _scrollPanel.AddPrefab(_serverEntry);
                var serverInfo = new ServerInfo();
                serverInfo.Name = "No servers in servers.txt";
                listing.GetComponentInChildren<ServerListingButton>().ServerInfo = serverInfo;
                listing.transform.parent = _scrollPanel.transform;
                listing.Disable();
            }
        }
        catch (FileNotFoundException)
        {
            // Only a missing file is handled here; other I/O errors propagate out of the method.
            var listing = _scrollPanel.AddPrefab(_serverEntry);
            var serverInfo = new ServerInfo();
            serverInfo.Name = "Couldn't find servers.txt!";
            listing.GetComponentInChildren<ServerListingButton>().ServerInfo = serverInfo;
            listing.transform.parent = _scrollPanel.transform;
            listing.Disable();
        }

    }
}
