using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps local copies of the server's data files: a url's path is kept under DRIVE_DATA_LOCATION
/// (".../data/Items.xml" into "DRIVE_DATA_LOCATION/data/Items.xml").
/// </summary>
public static class WebDataLoader
{
    /// <summary>The local data root, one per server.</summary>
    public static string DRIVE_DATA_LOCATION = string.Empty;

    /// <summary>
    /// Downloads url unless the local copy is as new as the server's, then calls onDone once,
    /// whether or not the download worked.
    /// </summary>
    public static void Update(string url, Action onDone)
    {
        MonoBehaviours.StartCoroutine(Download, url, onDone, DRIVE_DATA_LOCATION);
    }

    static IEnumerator Download(object[] args)
    {
        string url = (string)args[0];
        Action onDone = (Action)args[1];
        string path = Path.Combine((string)args[2], Uri.UnescapeDataString(new Uri(url).AbsolutePath.TrimStart('/')));

        var headers = new Dictionary<string, string>();
        if (File.Exists(path))
            headers["If-Modified-Since"] = Rfc822DateTime.ToString(File.GetLastWriteTimeUtc(path));
        var www = new WWW(url, null, headers);
        yield return www;

        try
        {
            if (string.IsNullOrEmpty(www.error))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, www.bytes);
            }
            else if (!www.error.StartsWith("304"))
            {
                Debug.LogWarning("Couldn't download " + url + ": " + www.error);
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Couldn't save " + url + ": " + ex.Message);
        }
        onDone();
    }
}
