using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The chat window's settings and place, kept in the settings file from one run to the next.</summary>
public class ChatWindowTests : World
{
    [Fact]
    public void AMinimizedChatAndItsOpacityComeBackNextRun()
    {
        string assets = Host.DataPath;
        // The settings file sits beside the data folder: here, copies of both in this test's own folder.
        Host.DataPath = Path.Combine(Host.PersistentDataPath, "Assets");
        Directory.CreateDirectory(Host.DataPath);
        foreach (var entry in Directory.GetFileSystemEntries(assets))
            File.CreateSymbolicLink(Path.Combine(Host.DataPath, Path.GetFileName(entry)), entry);
        File.Copy(Path.Combine(assets, "..", "settings.ini"), Path.Combine(Host.PersistentDataPath, "settings.ini"));
        try
        {
            SinglePlayer();
            var chat = GameObject.Find("Chat").GetComponent<dfPanel>();
            GuiSettings.settings.ChatOpacity = .5f;
            Assert.Equal(.5f, chat.Opacity);
            chat.RelativePosition = new Vector3(30, 40);
            Frames(1.5f);
            Host.Click("Minimize");
            Host.RunFrames(2);

            // A fresh process starts from the defaults.
            GuiSettings.settings = new GuiSetting();
            Host.Reset();
            SinglePlayer();
            chat = GameObject.Find("Chat").GetComponent<dfPanel>();
            Assert.Equal(.5f, chat.Opacity);
            Assert.Equal(new Vector3(30, 40), chat.RelativePosition);
            Assert.True(GameObject.Find("Maximize").GetComponent<dfButton>().IsVisible);
            Assert.False(GameObject.Find("Minimize").GetComponent<dfButton>().IsVisible);
        }
        finally
        {
            GuiSettings.settings = new GuiSetting();
            Host.DataPath = assets;
        }
    }
}
