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
            AudioSettings.settings.Music = .9f;
            AudioListener.volume = 1f;

            Host.Reset();
            AudioSource music = null;
            Load(() =>
            {
                var go = new GameObject("Music");
                music = go.AddComponent<AudioSource>();
                go.AddComponent<MusicManager>();
            });
            Assert.Equal(.5f, music.volume);
            Assert.Equal(.25f, AudioListener.volume);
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
        int port = FreePort(), closedPort = FreePort(), requests = 0;
        var server = new HttpListener();
        server.Prefixes.Add("http://localhost:" + port + "/");
        server.Start();
        Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                var context = server.GetContext();
                requests++;
                if (context.Request.Headers["If-Modified-Since"] != null)
                    context.Response.StatusCode = 304;
                else
                    context.Response.OutputStream.Write(new byte[] { 60, 105, 47, 62 }, 0, 4);
                context.Response.Close();
            }
        });
        try
        {
            Load(() => { });
            WebDataLoader.DRIVE_DATA_LOCATION = Host.PersistentDataPath;
            int done = 0;
            WebDataLoader.Update("http://localhost:" + port + "/data/Items.xml", () => done++);
            WebDataLoader.Update("http://localhost:" + closedPort + "/data/Stats.xml", () => done++);
            Wait(() => done == 2);
            WebDataLoader.Update("http://localhost:" + port + "/data/Items.xml", () => done++);
            Wait(() => done == 3);
            Host.RunFrames(10);

            Assert.Equal(3, done);
            Assert.Equal(2, requests);
            Assert.Equal("<i/>", File.ReadAllText(Path.Combine(Host.PersistentDataPath, "data", "Items.xml")));
            Assert.False(File.Exists(Path.Combine(Host.PersistentDataPath, "data", "Stats.xml")));
        }
        finally
        {
            server.Close();
        }
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static void Wait(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            Host.RunFrames(1);
            Thread.Sleep(5);
        }
    }
}
