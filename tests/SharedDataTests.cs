/*
 * Exercises shared game data without a server. It covers StaticData loaded from the build's
 * default data folder, a PonyData written to a NetOutgoingMessage and read back, CommandProcessor
 * argument parsing, the model lookup by race and gender, the emotion fallback chain and EGUI's
 * outlined text. Tests that need engine objects call Load first, even with an empty builder, so
 * that a scene is running.
 */
using System.IO;
using Lidgren.Network;
using LoE.Data;
using LoE.Shared;
using UnityEngine;
using Xunit;

public class SharedDataTests : Scene
{
    static void LoadShippedData()
    {
        StaticData.Load(Path.Combine(Application.dataPath, "default", "data"));
    }

    [Fact]
    public void StaticDataLoadsTheShippedData()
    {
        LoadShippedData();
        Assert.Equal("apple", StaticData.CutieMarks[1].Filepath);
        Item hat = StaticData.Items[20];
        Assert.IsType<ItemEquipment>(hat);
        // Item 20 maps to slot 31, the first hat slot in the look tests, while item 1 maps to 0.
        Assert.Equal(31, Item.ConvertWearablePositionToSlot(hat.WearableSlots));
        Assert.Equal(0, Item.ConvertWearablePositionToSlot(StaticData.Items[1].WearableSlots));
        // Skill 2 has no level 2 entry, so GetLevel returns null, while GetLevelOrDefault still
        // returns a level whose TargetDistance is 10.
        Assert.Null(StaticData.Skills[2].GetLevel(2));
        Assert.Equal(10f, StaticData.Skills[2].GetLevelOrDefault(2).TargetDistance);
        Assert.Equal(100f, StaticData.Stats[Stats.HealthCurrent].Max);
        Assert.Equal(3, StaticData.Recipes[1].Ingredients[0].Amount);
    }

    [Fact]
    public void PonyDataCrossesAMessage()
    {
        LoadShippedData();
        var sent = new PonyData
        {
            name = "Star Dust",
            race = CharacterType.Pegasus,
            gender = Gender.Stallion,
            Mane = 3,
            bodyColor = new Color(1f, 0.5f, 0f, 1f),
            BodySize = 1.1f,
            CutieMarks = new[] { StaticData.CutieMarks[2], null, StaticData.CutieMarks[1] },
        };
        var message = new NetOutgoingMessage();
        sent.OnSerialize(message);

        var got = new PonyData();
        // The incoming message wraps the outgoing one, so OnDeserialize must read fields in the
        // order OnSerialize wrote them.
        got.OnDeserialize(new NetIncomingMessage(message));
        Assert.Equal("Star Dust", got.name);
        Assert.Equal(CharacterType.Pegasus, got.race);
        Assert.Equal(Gender.Stallion, got.gender);
        Assert.Equal(3, got.Mane);
        // Channels 1, 0.5 and 0 come back as the bytes 255, 128 and 0, since 0.5 × 255 = 127.5
        // rounds up, so the colour is compared as a Color32.
        Assert.Equal(new Color32(255, 128, 0, 255), got.bodyColor);
        Assert.Equal(1.1f, got.BodySize);
        // The null middle mark comes back as a mark whose Filepath is empty, not as null.
        Assert.Equal(new[] { "star", "", "apple" }, System.Array.ConvertAll(got.CutieMarks, m => m.Filepath));
    }

    [Fact]
    public void CommandArgumentsAreReadInOrderAndAFailedReadKeepsItsPlace()
    {
        var cmd = new CommandProcessor(new[] { "/tele", "@home", "Star", "Dust" });
        // Length counts the arguments after the command word: three here.
        Assert.Equal(3, cmd.Length);
        float x;
        string place, name;
        // "@home" isn't a number, so the float read fails and the position stays on that argument
        // for the next read.
        Assert.False(cmd.Process(out x));
        // With '@' the read accepts an argument that starts with that character and returns it
        // without the prefix.
        Assert.True(cmd.Process(out place, '@'));
        Assert.Equal("home", place);
        // With 0 the read returns "Star Dust", the two remaining words joined by a space; the read
        // with 1 that follows then fails.
        Assert.True(cmd.Process(out name, 0));
        Assert.Equal("Star Dust", name);
        Assert.False(cmd.Process(out name, 1));
    }

    [Fact]
    public void CharacterModelFollowsRaceAndGender()
    {
        Load(() => { });
        var mare = new PonyData { race = CharacterType.Earth, gender = Gender.Mare };
        // LegacyStallion still yields a Stallion model.
        var stallion = new PonyData { race = CharacterType.Unicorn, gender = Gender.LegacyStallion };
        var moose = new PonyData { race = CharacterType.Moose, gender = Gender.Stallion };
        Assert.StartsWith("Mare", CharacterPropertiesLookupTables.GetCharacterModel(mare).name);
        Assert.StartsWith("Stallion", CharacterPropertiesLookupTables.GetCharacterModel(stallion).name);
        Assert.StartsWith("Moose", CharacterPropertiesLookupTables.GetCharacterModel(moose).name);
    }

    [Fact]
    public void EmotionsFallBackTowardNeutral()
    {
        Assert.Equal(Emotions.smug, EmotionFallbackTree.GetFallbackEmotion(Emotions.flirty));
        Assert.Equal(Emotions.neutral, EmotionFallbackTree.GetFallbackEmotion(Emotions.happy));
        // neutral falls back to none, which ends the chain, and none's lookup string is "neutral".
        Assert.Equal(Emotions.none, EmotionFallbackTree.GetFallbackEmotion(Emotions.neutral));
        Assert.Equal("neutral", Emotions.none.LookupString());
    }

    class Outlined : MonoBehaviour
    {
        void OnGUI() { EGUI.DrawOutline(new Rect(0, 0, 100, 20), "Hello", GUI.skin.label, Color.black); }
    }

    [Fact]
    public void OutlinedTextIsDrawnFiveTimes()
    {
        Load(() => new GameObject("Label").AddComponent<Outlined>());
        Host.RunFrames(1);
        // In one frame the outline produces five screen lines containing Hello, one for each draw.
        Assert.Equal(5, System.Linq.Enumerable.Count(Host.Screen, line => line.Contains("Hello")));
    }
}
