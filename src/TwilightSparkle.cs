/*
 * Runs the client's login and server-selection flow through static state. WebLogin starts the
 * WebAuth coroutine, which fills the shared logdata either from settings alone or from a form POST
 * to the login server. It then hands logdata to the caller's callback and to WebFinishedLogin,
 * which stores the server list, lastLoginData and Status. ChoseServer narrows the list to one
 * server and starts the data update; FinishedDownloadingData or DownloadingDataStatus are then
 * polled until every static table exists. RemoveOldWebAuth posts a request that ends the last
 * login's session.
 */
using LoE.Data;
using PNet;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Linq;

/// <summary>
/// do the authentication and serverlist recieving and storing,
/// then give it to the game when it's needed
/// </summary>
public class TwilightSparkle
{
    private static string loginServerAddress = "localhost:1031";

    private static List<ServerInfo> gameServerListing;
    public static LoginData lastLoginData;

    private static string lastUsername = string.Empty;

    public static List<ServerInfo> GameServerListing { get { return gameServerListing; } }

    /// <summary>
    /// A missing or whitespace-only setting keeps the default address; otherwise the trimmed value
    /// is used.
    /// </summary>
    static TwilightSparkle()
    {
        var value = Settings.GetValue("LoginServer");
        if (value == null)
        {
            return;
        }

        value = value.Trim();
        if (!string.IsNullOrEmpty(value))
        {
            loginServerAddress = value;
        }
    }

    /// <summary>
    /// current status
    /// </summary>
    public static string Status { get; set; }

    /// <summary>
    /// is it single player mode?
    /// </summary>
    public static bool IsSinglePlayer
    {
        // Status stays null until a login or server choice sets it, so this is true only in a
        // debug build before any online step.
        get
        { return Status == null && IsDebug; }
    }

    public static bool IsDebug { get { return UnityEngine.Debug.isDebugBuild || IsInternal; } }

    public static bool IsInternal
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// pick a server that is in the list of servers
    /// </summary>
    /// <param name="server"></param>
    /// <returns></returns>
    public static bool ChoseServer(ServerInfo server, LoginData loginData)
    {
        // In a debug build a null server becomes a local entry. The chosen server then replaces
        // the whole list and is left as its only entry.
        if (server == null && UnityEngine.Debug.isDebugBuild)
        {
            server = new ServerInfo() { Name = "local", Location = "localhost", Port = 41111 };
        }

        loginData.serverList.Clear();
        loginData.serverList.Add(server);
        Status = "Downloading files";

        // Remembered for RemoveOldAuth, which posts it together with the session key.
        lastUsername = loginData.username;

        NetworkMenu.Instance.UpdateAllData(server.Location + ":1031");

        return true;
    }

    /// <summary>
    /// checks is the static data has been downloaded
    /// </summary>
    /// <returns>done?</returns>
    public static bool FinishedDownloadingData()
    {
        // Returns false at the first missing table; five StaticData tables and the item atlas must
        // all be non-null.
        if (LoE.Data.StaticData.CutieMarks == null) return false;
        if (LoE.Data.StaticData.Items == null) return false;
        if (LoE.Data.StaticData.Stats == null) return false;
        if (LoE.Data.StaticData.Recipes == null) return false;

        if (LoE.Data.StaticData.Skills == null) return false;

        if (InventoryBehaviour.ItemAtlas == null) return false;

        return true;
    }

    /// <summary>
    /// checks the status of the data downloading
    /// </summary>
    /// <param name="status">a string of the status of each data</param>
    /// <returns>is it done?</returns>
    public static bool DownloadingDataStatus(out string status)
    {
        StringBuilder sb = new StringBuilder();

        // Unlike FinishedDownloadingData, this checks every entry, so the text lists all six, one
        // per line, each ending in Downloading or Done.
        bool result = true;

        if (LoE.Data.StaticData.CutieMarks == null)
        { sb.Append("Cutiemarks .. Downloading\n"); result = false; }
        else
        { sb.Append("Cutiemarks .. Done\n"); }

        if (LoE.Data.StaticData.Items == null)
        { sb.Append("Items .. Downloading\n"); result = false; }
        else
        { sb.Append("Items .. Done\n"); }

        if (LoE.Data.StaticData.Stats == null)
        { sb.Append("Abilities .. Downloading\n"); result = false; }
        else
        { sb.Append("Abilities .. Done\n"); }

        if (LoE.Data.StaticData.Skills == null)
        { sb.Append("Skills .. Downloading\n"); result = false; }
        else
        { sb.Append("Skills .. Done\n"); }

        if (LoE.Data.StaticData.Recipes == null)
        { sb.Append("Recipes .. Downloading\n"); result = false; }
        else
        { sb.Append("Recipes .. Done\n"); }

        if (InventoryBehaviour.ItemAtlas == null)
        { sb.Append("Item Atlas .. Downloading\n"); result = false; }
        else
        { sb.Append("Item Atlas .. Done\n"); }

        status = sb.ToString();
        return result;
    }

    public static string SMFHashPassword(string uname, string password)
    {
        // Only the username is lowercased, not the password, so only the name part is
        // case-insensitive; the result is the SHA-1 of username + password.
        string user = uname.ToLower();

        string hashString = user + password;
        ASCIIEncoding ascii = new ASCIIEncoding();
        // ASCIIEncoding turns each non-ASCII character into '?', so such characters hash as
        // question marks.
        byte[] bytes = ascii.GetBytes(hashString);

        var sha = new SHA1Managed();

        StringBuilder sb = new StringBuilder(40);
        var hashbytes = sha.ComputeHash(bytes);

        foreach (var b in hashbytes)
        {
            // Each of the 20 hash bytes becomes two lowercase hex digits (0x0A becomes 0a), giving
            // a 40-character string.
            sb.Append(b.ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// asychronocally log in with PHP
    /// </summary>
    /// <param name="uname"></param>
    /// <param name="hashpass"></param>
    /// <param name="finishedAction"></param>
    public static void WebLogin(string uname, string hashpass, Action<LoginData> finishedAction)
    {
        Status = "logging in";

        // The combined delegate runs the caller's callback first and WebFinishedLogin second, so
        // the caller sees Status before it takes the result's message.
        finishedAction += WebFinishedLogin;

        MonoBehaviours.StartCoroutine( new BehaviourCoroutine(WebAuth), new object[] {uname, hashpass, finishedAction});
    }

    static void WebFinishedLogin(LoginData data)
    {
        gameServerListing = data.serverList;
        lastLoginData = data;

        Status = data.message;
    }

    static System.Collections.IEnumerator WebAuth(object[] args)
    {
        // The arguments arrive in the order WebLogin packs them: username, password hash,
        // callback.
        string uname = (string)args[0];
        string hashpass = (string)args[1];
        Action<LoginData> finishedAction = (Action<LoginData>)args[2];

        // Assigned to the static field because FillLoginDataWithConfigServers adds to it directly.
        logdata = new LoginData()
        {
            username = uname,
        };

        var skipLoginString = Settings.GetValue("SkipLogin");
        bool skipLogin;
        // Only a SkipLogin value that parses as true skips the web request. The callback then
        // gets, one frame later, an authenticated result with an empty session key and only the
        // configured servers.
        if(bool.TryParse(skipLoginString, out skipLogin) && skipLogin)
        {
            int gAccess = 4;
            logdata.gameAccess = new MicrosoftWindowsDefender<int>(ref gAccess, 1f);
            logdata.authenticated = true;
            logdata.sessionkey = string.Empty;

            FillLoginDataWithConfigServers();

            yield return null;
            finishedAction(logdata);
            
            yield break;
        }

        WWWForm loginForm = new WWWForm();
        loginForm.AddField("commfunction", "login");
        loginForm.AddField("username", uname);
        loginForm.AddField("passhash", hashpass);
        loginForm.AddField("version", "20140122");

        WWW www = new WWW(loginServerAddress, loginForm);
        Status = "POST";

        yield return www;

        // A request error ends the attempt with authenticated set to false and a message; one
        // exact error text gets a fixed explanation instead.
        if (www.error != null)
        {
            logdata.authenticated = false;
            if (www.error == "No game access.")
            {
                logdata.message = "The servers are closed and you are not allowed to log in. Please do not post on the forums or ask when the servers will be open next. We will let you know several weeks in advance on our website and forum when you will be able to log in.";
            }
            else
                logdata.message = "Couldn't log in: " + www.error;
            finishedAction(logdata);
            yield break;
        }

        // The reply is split on newlines, and its first line picks the branch by prefix.
        string[] response = www.text.Split(new char[] { '\n' });

        if (response[0].StartsWith("authresponse:"))
        {
            logdata.authenticated = bool.Parse(response[1]);
            if (!logdata.authenticated)
            {
                logdata.message = "couldn't log in";
                if (response.Length >= 3)
                {
                    logdata.message = "couldn't log in: " + response[2];
                }
                finishedAction(logdata);
                yield break;
            }
            else if (response.Length >= 4)
            {
                logdata.sessionkey = response[2];
                logdata.message = "OK";

                int gAccess = int.Parse(response[3]);
                logdata.gameAccess = new MicrosoftWindowsDefender<int>(ref gAccess, 1f);
                Debug.Log("Game Access: " + logdata.gameAccess.Value);

                for (int i = 4; i < response.Length; i++)
                {
                    var line = response[i].Split(';');
                    // A server line must be exactly name;location;port, such as A;host;41111;
                    // lines of any other shape are skipped.
                    if (line.Length == 3)
                    {
                        logdata.serverList.Add(new ServerInfo() { Name = line[0], Location = line[1], Port = ushort.Parse(line[2]) });
                    }
                }

                // The servers from the reply are shuffled first and the configured servers are
                // appended afterwards, so the configured ones come last.
                logdata.serverList = ExtRandom<ServerInfo>.Shuffle(logdata.serverList);

                FillLoginDataWithConfigServers();

                finishedAction(logdata);
                yield break;
            }
            else
            {
                // This branch and the ones below pass a fresh LoginData instead of logdata, so its
                // username is empty and authenticated is false.
                finishedAction(new LoginData { message = "couldn't parse server response: " + www.text });
                yield break;
            }
        }
        else if (response[0].StartsWith("versionresponse:"))
        {
            finishedAction(new LoginData { message = "you need to update the game" });
            yield break;
        }
        else if (response[0].StartsWith("failed:"))
        {
            finishedAction(new LoginData { message = www.text });
            yield break;
        }
        else
        {
            finishedAction(new LoginData { message = "couldn't parse server response: " + www.text });
            yield break;
        }
    }

    private static void FillLoginDataWithConfigServers()
    {
        // Each value in the SERVERS section has the form location:port, and its key becomes the
        // server name.
        var serversCat = Settings.GetValues("SERVERS");
        foreach (var kvp in serversCat)
        {
            var split = kvp.Value.Split(':');
            // host:41111 splits into two parts and is kept; a value with another colon, or a port
            // outside 0–65535, is skipped.
            if (split.Length != 2)
            {
                continue;
            }

            ushort port;
            if (!ushort.TryParse(split[1], out port))
            {
                continue;
            }

            logdata.serverList.Add(new ServerInfo()
            {
                Name = kvp.Key,
                Location = split[0],
                Port = port
            });
        }
    }

    public static void RemoveOldWebAuth()
    {
        // With no web login (single-player) there is no session to remove.
        if (lastLoginData == null)
            return;

        MonoBehaviours.StartCoroutine( new BehaviourCoroutine(RemoveOldAuth), new object[] { });
    }

    static System.Collections.IEnumerator RemoveOldAuth(object[] args)
    {
        // Uses the username recorded by ChoseServer and the session key from the last completed
        // login; the reply is not read.
        string uname = lastUsername;

        WWWForm loginForm = new WWWForm();
        loginForm.AddField("commfunction", "removesession");
        loginForm.AddField("username", uname);
        loginForm.AddField("session", lastLoginData.sessionkey);
        loginForm.AddField("version", "20140122");

        WWW www = new WWW(loginServerAddress, loginForm);
        Status = "Removing old session";

        yield return www;
    }

    /// <summary>
    /// Working result of the current WebAuth run. Each run replaces it, and
    /// FillLoginDataWithConfigServers writes to it.
    /// </summary>
    public static LoginData logdata;
}

/// <summary>
/// Outcome of one login attempt; it is passed to callbacks, and ChoseServer uses it to hold the
/// chosen server.
/// </summary>
public sealed class LoginData
{
    public bool authenticated;
    public MicrosoftWindowsDefender<int> gameAccess;
    public string username = string.Empty;
    public string sessionkey = string.Empty;
    public string message = string.Empty;
    public List<ServerInfo> serverList = new List<ServerInfo>();
}

public sealed class ServerInfo
{
    public string Name;
    public string Location;
    public ushort Port;
}
