/*
 * Tests of the character creator, reached by going online, entering the server and clicking New
 * Pony. The tests drive it through Host clicks and typing, then read back the text lines of
 * Host.Screen. Helpers read a field's text, import a PonyCode through the paste dialog, and look
 * among the CharacterAppendageSpawner previews for a part or a model name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The character creator against the server stand-in: a new pony's selectors, its PonyCode, a random name.</summary>
public class CharacterCreatorTests : World
{
    /// <summary>
    /// This is the paste dialog's full prompt; Host.Type uses it to name the box that takes the
    /// code.
    /// </summary>
    const string PasteBox = "Paste your PonyCode into the text box below.\n\nNOTE: This will overwrite your current pony. Make sure you've saved first!";

    public CharacterCreatorTests()
    {
        StartOnline();
        EnterServer();
        Host.Click("New Pony");
        Host.RunFrames(3);
    }

    static string Field(string name)
    {
        // First throws when no such line is shown; otherwise the rest of the line is returned, so
        // "field: Name = Sky" gives "Sky".
        var line = Host.Screen.First(l => l.StartsWith("field: " + name + " = "));
        return line.Substring(("field: " + name + " = ").Length);
    }

    /// <summary>Pastes a PonyCode into the Import box and confirms it.</summary>
    static void Import(string code)
    {
        Host.Click("Import");
        Host.RunFrames(2);
        Host.Type(code, PasteBox);
        Host.RunFrames(1);
        Host.Click("Ok");
        Host.RunFrames(2);
    }

    static bool PreviewHas(string part)
    {
        // This is true when any preview spawner has a descendant whose name begins with the part,
        // such as "Wings" or "Horn".
        return Object.FindObjectsOfType<CharacterAppendageSpawner>().Any(s => s.GetComponentsInChildren<Transform>().Any(t => t.name.StartsWith(part)));
    }

    [Fact]
    public void PickingPegasusGivesThePreviewWings()
    {
        Host.Click("earthIcon");
        Wait(() => !PreviewHas("Wings"));
        Host.Click("pegasusIcon");
        Wait(() => PreviewHas("Wings"));
        // The selected race icon is listed with an asterisk before its name.
        Assert.Contains("button: [*pegasusIcon]", Host.Screen);
    }

    [Fact]
    public void TypedSizesScaleThePreviewAndItsHorn()
    {
        Host.Click("unicornIcon");
        Wait(() => PreviewHas("Horn"));
        Host.Type("1.1", "Size");
        Host.Type("1.2", "Horn/Wing size");
        Host.RunFrames(3);
        Assert.Contains("slider: Size = 1.1", Host.Screen);
        var preview = Object.FindObjectsOfType<CharacterAppendageSpawner>().Single();
        // The body scale must match the typed size to a thousandth, while the horn at 291 is
        // allowed 0.006.
        Assert.Equal(1.1f, preview.transform.localScale.x, 0.001f);
        var horn = Object.FindObjectsOfType<Transform>().First(t => t.name == "Horn(Clone)");
        Assert.Equal(1.2f, horn.localScale.x, 0.006f);
    }

    [Fact]
    public void AnExportedPonyCodeImportsBack()
    {
        // "Sky Sun": 7 letters, so the code's last byte has 7 bits of padding.
        Host.Type("Sky", "Name");
        Host.Type("Sun", "field1");
        Host.RunFrames(2);
        Host.Click("Export");
        Host.RunFrames(2);
        string code = Field("Please select and copy the following PonyCode");
        Host.Click("Ok");
        // The Name button gives a random name, so the field is expected to differ from "Sky"
        // before the import puts both names back.
        Host.Click("Name");
        Host.RunFrames(2);
        Assert.NotEqual("Sky", Field("Name"));

        Import(code);
        Assert.Equal("Sky", Field("Name"));
        Assert.Equal("Sun", Field("field1"));
    }

    [Fact]
    public void ABrokenPonyCodeIsRefused()
    {
        Import("not a code!");
        // The creator puts an empty box over the error, which the player closes first.
        Host.Click("OK");
        Wait(() => Host.Screen.Any(l => l.Contains("Invalid PonyCode!")));
    }

    [Fact]
    public void CheckNameShowsTheServersAnswer()
    {
        Host.Type("Star", "Name");
        Host.Type("Dust", "field1");
        Host.RunFrames(2);
        Host.Click("Check Name");
        Wait(() => Host.Screen.Any(l => l.Contains("The name Star Dust is free.")));
    }

    [Fact]
    public void RandomNameFillsBothNameFields()
    {
        Host.Click("Name");
        Host.RunFrames(2);
        Assert.NotEmpty(Field("Name"));
        Assert.NotEmpty(Field("field1"));
    }

    /// <summary>
    /// Unlike PreviewHas, this matches the spawner object's own name, which tells Mare from
    /// Stallion models.
    /// </summary>
    static bool PreviewIs(string model) { return Object.FindObjectsOfType<CharacterAppendageSpawner>().Any(s => s.name.StartsWith(model)); }

    [Fact]
    public void TheGenderSpinnerStepsWithoutWrappingAndRebuildsThePreview()
    {
        Wait(() => Shows("label: Gender"));
        // Three left steps are expected to stop on Mare; one right step then gives Stallion, and
        // two more give LegacyStallion.
        for (int i = 0; i < 3; i++) { Host.Click("leftArrow"); Host.RunFrames(2); }
        Assert.Contains("label: Mare", Host.Screen);
        Wait(() => PreviewIs("Mare"));
        Host.Click("rightArrow");
        Wait(() => PreviewIs("Stallion"));
        for (int i = 0; i < 2; i++) { Host.Click("rightArrow"); Host.RunFrames(2); }
        Assert.Contains("label: LegacyStallion", Host.Screen);
    }
}
