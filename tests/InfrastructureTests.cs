/*
 * Checks pieces that outlast one run or talk to the outside. Saved audio settings and key bindings
 * must read back after Host.Reset. It also covers the chat text filter, the menu cloud's path, web
 * data downloads with their cache, and web login replies. The network tests start a local
 * HttpListener on a free port that answers two requests and is closed in finally. Wait steps
 * frames until a condition holds or ten seconds pass. The data path and login address a test
 * changes are put back in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class InfrastructureTests : Scene
{
    [Fact]
    public void AudioSettingsSurviveASaveAndAFreshStart()
    {
        // The real data path is kept so finally can restore it for later tests.
        string assets = Host.DataPath;
        // The settings file sits beside the data folder: here, in this test's own folder.
        Host.DataPath = Path.Combine(Host.PersistentDataPath, "Assets");
        Directory.CreateDirectory(Path.Combine(Host.DataPath, "default", "cutiemarks"));
        try
        {
            Load(() => { });
            AudioSettings.settings.Music = .5f;
            AudioSettings.settings.Master = .25f;
            AudioSettings.SaveSettings();
            // Changed after saving and not saved again, so the fresh start must show the saved
            // 0.5, not 0.9; the listener is pushed to 1 so the reload has to set 0.25 itself.
            AudioSettings.settings.Music = .9f;
            AudioListener.volume = 1f;

            Host.Reset();
            AudioSource music = null;
            Action build = () =>
            {
                var go = new GameObject("Music");
                music = go.AddComponent<AudioSource>();
                go.AddComponent<MusicManager>();
            };
            Load(build);
            Assert.Equal(.5f, music.volume);
            Assert.Equal(.25f, AudioListener.volume);

            // A malformed value resets the section: the music plays at the volume written back, not at full.
            string ini = Path.Combine(Host.PersistentDataPath, "settings.ini");
            // Replaces the saved music value with text that cannot be read as a number.
            File.WriteAllText(ini, File.ReadAllText(ini).Replace("music = 0.5", "music = loud"));
            Host.Reset();
            Load(build);
            Assert.Equal(Settings.data[AudioSettings.AUDIO_SECTION]["music"], music.volume.ToString());
            Assert.NotEqual(1f, music.volume);
        }
        finally
        {
            Host.DataPath = assets;
        }
    }

    [Fact]
    public void ARebindingSavedInOneRunDrivesKeyCallbackInTheNext()
    {
        Load(() => { });
        // Only slot1 is rebound to F5 and saved; after Reset, Alpha1 must no longer fire the Up
        // callback and F5 must fire it once.
        CInput.inputs["slot1"].button = KeyCode.F5;
        CInput.SavePreference("slot1");

        Host.Reset();
        Load(() => { });
        int used = 0;
        KeyCallback.Instance.RegisterToKey("slot1", KeyEvent.Up, () => used++);
        Host.Key(KeyCode.Alpha1);
        Host.RunFrames(3);
        Assert.Equal(0, used);
        Host.Key(KeyCode.F5);
        Host.RunFrames(3);
        Assert.Equal(1, used);
    }

    [Fact]
    public void ChatFilterHidesBlockedAndStrictWordsButNotAllowedOnes()
    {
        var filter = new TextFilter(false,
            new Filter(FilterType.Blocked, "ChatFilterBlocked.txt"),
            new Filter(FilterType.Strict, "ChatFilterStrict.txt"),
            new Filter(FilterType.Allowed, "ChatFilterAllowed.txt"));
        Assert.True(filter.Blocked("what a SHITTY day"));
        Assert.True(filter.Blocked("you ass!"));
        Assert.False(filter.Blocked("a first class trip to Scunthorpe"));
    }

    [Fact]
    public void MenuCloudStartsMidScreenAndDriftsToAnEdge()
    {
        Transform cloud = null;
        Load(() =>
        {
            cloud = new GameObject("Cloud").transform;
            var movement = cloud.gameObject.AddComponent<MenuCloudMovement>();
            // The private bounds make x span -10..10 and y -5..5. The cloud starts near x = 0
            // within the y bounds; after Frames(5) it is 4.5 to 7.5 units to the side with y
            // unchanged, so it drifts only sideways.
            Set(movement, "topRight", new Vector2(10, 5));
            Set(movement, "bottomLeft", new Vector2(-10, -5));
        });
        Host.RunFrames(1);
        float y = cloud.localPosition.y;
        Assert.InRange(Math.Abs(cloud.localPosition.x), 0f, 0.5f);
        Assert.InRange(y, -5f, 5f);
        Frames(5);
        Assert.InRange(Math.Abs(cloud.localPosition.x), 4.5f, 7.5f);
        Assert.Equal(y, cloud.localPosition.y);
    }

    [Fact]
    public void DataDownloadsCallBackOncePerFileAndKeepTheCachedCopy()
    {
        // closedPort is found free but never listened on, so the Stats download fails; requests
        // counts hits on the served port.
        int port, closedPort = FreePort(), requests = 0;
        var server = Serve(out port, (i, context) =>
        {
            requests++;
            // A request with If-Modified-Since gets 304 and no body; any other request gets the
            // fixed body.
            if (context.Request.Headers["If-Modified-Since"] != null)
                context.Response.StatusCode = 304;
            else
                context.Response.OutputStream.Write(new byte[] { 60, 105, 47, 62 }, 0, 4);
        });
        try
        {
            Load(() => { });
            WebDataLoader.DRIVE_DATA_LOCATION = Host.PersistentDataPath;
            int done = 0;
            WebDataLoader.Update("http://localhost:" + port + "/data/Items.xml", () => done++);
            WebDataLoader.Update("http://localhost:" + closedPort + "/data/Stats.xml", () => done++);
            Wait(() => done == 2);
            // Every Update call must run its callback once, even the one that fails. The repeat
            // Items download is answered 304, so the server counts two requests and the file keeps
            // the first download's body.
            WebDataLoader.Update("http://localhost:" + port + "/data/Items.xml", () => done++);
            Wait(() => done == 3);
            // Ten more frames give any repeated callback a chance to raise done past 3.
            Host.RunFrames(10);

            Assert.Equal(3, done);
            Assert.Equal(2, requests);
            Assert.Equal("<i/>", File.ReadAllText(Path.Combine(Host.PersistentDataPath, "data", "Items.xml")));
            // The failed download leaves no file behind.
            Assert.False(File.Exists(Path.Combine(Host.PersistentDataPath, "data", "Stats.xml")));
        }
        finally
        {
            server.Close();
        }
    }

    [Fact]
    public void ALoginWithoutListedServersStillAnswers()
    {
        int port;
        var server = Serve(out port, (i, context) =>
        {
            // Request 0 gets a four-line reply with a session key, and request 1 only two lines.
            var reply = System.Text.Encoding.ASCII.GetBytes(i == 0 ? "authresponse:\ntrue\nkey\n1" : "authresponse:\ntrue");
            context.Response.OutputStream.Write(reply, 0, reply.Length);
        });
        // loginServerAddress is private and static, so it is swapped by reflection and restored in
        // finally.
        var address = typeof(TwilightSparkle).GetField("loginServerAddress", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        object old = address.GetValue(null);
        address.SetValue(null, "http://localhost:" + port + "/");
        try
        {
            Load(() => { });
            LoginData answer = null;
            TwilightSparkle.WebLogin("demo", "x", data => answer = data);
            Wait(() => answer != null);
            Assert.True(answer.authenticated);
            Assert.Equal("key", answer.sessionkey);

            // Too short to hold the session: a failure, still answered.
            answer = null;
            TwilightSparkle.WebLogin("demo", "x", data => answer = data);
            Wait(() => answer != null);
            Assert.NotNull(answer);
            Assert.False(answer.authenticated);
        }
        finally
        {
            address.SetValue(null, old);
            // A fresh process has no login status, which single-player needs.
            TwilightSparkle.Status = null;
            server.Close();
        }
    }

    /// <summary>A web server on a free port whose first two requests (0, 1) get this answer.</summary>
    static HttpListener Serve(out int port, Action<int, HttpListenerContext> answer)
    {
        port = FreePort();
        var server = new HttpListener();
        server.Prefixes.Add("http://localhost:" + port + "/");
        server.Start();
        // The loop runs on a pool thread. GetContext blocks until a request arrives, so the task
        // ends after the second request.
        Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                var context = server.GetContext();
                answer(i, context);
                // Closing the response sends it to the client.
                context.Response.Close();
            }
        });
        return server;
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port, which is read back and then released
        // for the caller.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static void Wait(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        // Steps one frame and sleeps 5 ms between checks, so background threads and frame-driven
        // callbacks both move on. After ten seconds it returns without failing, and the asserts
        // after it report the failure.
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            Host.RunFrames(1);
            Thread.Sleep(5);
        }
    }
}
