/*
 * Builds small df menu scenes in the test host and checks them through its screen dump: a first
 * menu whose button opens a hidden submenu, and a quit button. Each test loads its objects, runs
 * frames so the components start, then clicks and reads Host.Screen.
 */
using UnityEngine;
using Xunit;

/// <summary>The df menus: an item opens its submenu in place of its menu; the quit button quits.</summary>
public class DfMenuTests : Scene
{
    [Fact]
    public void MenuItemOpensItsSubMenu()
    {
        Load(() =>
        {
            var main = new GameObject("MainMenu", typeof(dfPanel));
            var item = new GameObject("btnOptions", typeof(dfButton));
            item.GetComponent<dfButton>().Text = "Options";
            item.transform.parent = main.transform;
            var options = new GameObject("OptionsMenu", typeof(dfPanel));
            // The options panel starts hidden, so before the click only the main menu's button is
            // in the screen dump.
            options.GetComponent<dfPanel>().Hide();
            var label = new GameObject("lblVolume", typeof(dfLabel));
            label.GetComponent<dfLabel>().Text = "Volume";
            label.transform.parent = options.transform;
            // The main menu is flagged as the first menu through its private field before any
            // frame runs.
            Set(main.AddComponent<DfMenu>(), "_isFirstMenu", true);
            item.AddComponent<DfMenuItem>().SubMenu = options.AddComponent<DfMenu>();
        });
        Host.RunFrames(1);
        Assert.Contains("df button: [Options]", Host.Screen);
        Assert.DoesNotContain("df label: Volume", Host.Screen);
        Host.Click("Options");
        Host.RunFrames(2);
        Assert.Contains("df label: Volume", Host.Screen);
        Assert.DoesNotContain("df button: [Options]", Host.Screen);
    }

    [Fact]
    public void QuitButtonQuits()
    {
        Load(() => new GameObject("btnQuit", typeof(dfButton), typeof(DemoQuitOnClick)));
        Host.Click("btnQuit");
        Host.RunFrames(2);
        Assert.True(Host.QuitRequested);
    }
}
