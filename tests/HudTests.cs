/*
 * Drives the single-player HUD through clicks and keys. F1 toggles the HUD, the info book opens on
 * its tabs and holds back game input while open, book pages turn in pairs with Next, and a notice
 * viewed from the list leaves the rest. A street lamp follows the game clock. Each class's
 * constructor starts single player, so every test begins in the loaded world.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The in-game HUD of the single-player pony: the interface key and the info book.</summary>
public class HudTests : World
{
    public HudTests() { SinglePlayer(); }

    [Fact]
    public void TheInterfaceKeyHidesAndShowsTheHud()
    {
        Host.RunFrames(2);
        Assert.Contains("label: Town", Host.Screen);
        Host.Key(KeyCode.F1);
        Host.RunFrames(2);
        Assert.DoesNotContain("label: Town", Host.Screen);
        Host.Key(KeyCode.F1);
        Host.RunFrames(2);
        Assert.Contains("label: Town", Host.Screen);
    }

    [Fact]
    public void TheBookOpensOnItsTabsAndHoldsGameInput()
    {
        Host.Click("Book");
        Host.RunFrames(2);
        Assert.Contains("button: [Send Friend Request]", Host.Screen);
        // W is held while the book is open; forward must stay unset until the book closes, and
        // then the same held key reads as forward.
        Host.KeyDown(KeyCode.W);
        Host.RunFrames(1);
        Assert.False(CInput.Held("forward"));
        Host.Click("Quests");
        Host.RunFrames(2);
        Assert.Contains("label: Journal Entries", Host.Screen);
        Host.Click("Book");
        Host.RunFrames(2);
        Assert.DoesNotContain("label: Journal Entries", Host.Screen);
        Assert.True(CInput.Held("forward"));
    }

    class Pages : InfoBook.BookSection
    {
        public readonly System.Collections.Generic.List<int> Drawn = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Records every page number asked for, so the test sees which pages are drawn.
        /// </summary>
        public override bool DrawPage(Rect pageArea, int pageNumber) { Drawn.Add(pageNumber); return true; }
    }

    [Fact]
    public void BookPagesTurnOnlyWithTheNextButton()
    {
        var pages = new Pages();
        // The book's private section list and current section are replaced, so it shows only these
        // recording pages.
        Set(InfoBook.Book.Instance, "_bookSections", new InfoBook.BookSection[] { pages });
        Set(InfoBook.Book.Instance, "_currentSection", pages);
        Host.Click("Book");
        Host.RunFrames(3);
        // Pages come in pairs: the first spread is 0 and 1. Distinct drops the repeats from
        // drawing every frame.
        Assert.Equal(new[] { 0, 1 }, pages.Drawn.Distinct());
        Host.Click("Next");
        Host.RunFrames(2);
        // Cleared after Next, so only the frame after the turn is checked, and it must draw 2 and
        // 3.
        pages.Drawn.Clear();
        Host.RunFrames(1);
        Assert.Equal(new[] { 2, 3 }, pages.Drawn.Distinct());
    }

    class Notice : Notification { }

    [Fact]
    public void ViewingANoticeInTheOpenListKeepsTheOthers()
    {
        int viewed = 0;
        // Of the two notices, viewing one must run only its callback and leave the other queued,
        // with no exception in the log.
        NotificationQueue.Add(new Notice { OnView = () => viewed++ }, new Notice { OnView = () => viewed++ });
        Host.Click("Notifications");
        Host.RunFrames(2);
        Host.Click("View");
        Host.RunFrames(2);
        Assert.Equal(1, viewed);
        Assert.Single(NotificationQueue.Queue);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }
}

/// <summary>World objects of the game level that follow the clock and the player.</summary>
public class TownTests : World
{
    public TownTests() { SinglePlayer(); }

    [Fact]
    public void StreetLampFadesOnAtNightAndOffByDay()
    {
        var lamp = GameObject.Find("Street Lamp").GetComponent<Light>();
        Say("/time 12");
        Frames(0.5f);
        Assert.Equal(0, lamp.intensity);
        Say("/time 22");
        Frames(1);
        // Right after the switch to night the intensity is between 0 and 2, a fade rather than a
        // jump; later it reaches 2.
        Assert.InRange(lamp.intensity, 0.01f, 1.99f);
        Frames(5);
        Assert.Equal(2, lamp.intensity, 3);
        Say("/time 12");
        // Just after the switch back to day the light is still partway, and after Frames(0.2f) it
        // is at zero.
        Assert.InRange(lamp.intensity, 0.01f, 1.99f);
        Frames(0.2f);
        Assert.Equal(0, lamp.intensity, 3);
    }
}
