/*
 * Loads emote definitions from the "emotes" text asset with TinyXmlReader and keeps them in a
 * static table keyed by CharacterAnimation. Loading happens in the static constructor, which runs
 * before the first use of any static member. Calling the empty LoadEmoteData therefore forces the
 * load. SetEmoteData swaps in a whole new table, and the lookups read whichever table is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoE.Data;
using LoE.Shared;

public class EmoteData
{
    public CharacterAnimation animation;
    public string Description;
    public string Icon;
    public bool IsSticky;
    public string ECommandId;
    public List<string> AlternateCommands;
    /// <summary>
    /// The field starts as an empty table and is replaced at the end of the static constructor,
    /// through SetEmoteData.
    /// </summary>
    private static Dictionary<CharacterAnimation, EmoteData> emoteData = new Dictionary<CharacterAnimation, EmoteData>();
    public LoE.Data.Race Race;

    static EmoteData()
    {
        var reader = new TinyXmlReader(UEx.Resources.Load<UnityEngine.TextAsset>("emotes").text);
        // A local table with the same name is filled first and installed only after parsing
        // finishes.
        var emoteData = new Dictionary<CharacterAnimation, EmoteData>();

        while (reader.Read())
        {
            if (reader.tagName == "EmoteData")
            {
                if (reader.isOpeningTag)
                {
                    var newEmoteData = new EmoteData();
                    newEmoteData.AlternateCommands = new List<string>();

                    // The tag-named Read overload walks the tags nested inside the current
                    // EmoteData element, and each child tag sets one field.
                    while (reader.Read("EmoteData"))
                    {
                        if (reader.isOpeningTag)
                        {
                            // Enum.Parse throws on a name the enum lacks. Inside a static
                            // constructor, that makes the type unusable
                            // (TypeInitializationException).
                            if (reader.tagName == "Animation")
                                newEmoteData.animation = (CharacterAnimation)Enum.Parse(typeof(CharacterAnimation), reader.content);
                            else if (reader.tagName == "Description")
                                newEmoteData.Description = reader.content;
                            else if (reader.tagName == "Icon")
                                newEmoteData.Icon = reader.content;
                            else if (reader.tagName == "IsSticky")
                                bool.TryParse(reader.content, out newEmoteData.IsSticky);
                            else if (reader.tagName == "ECommandId")
                                newEmoteData.ECommandId = reader.content;
                            else if (reader.tagName == "AlternateCommands")
                                while (reader.Read("AlternateCommands"))
                                {
                                    // Each alternate command is stored as a slash command; for
                                    // example, the content "wave" becomes "/wave".
                                    if (reader.isOpeningTag && reader.tagName == "string")
                                        newEmoteData.AlternateCommands.Add("/" + reader.content);
                                }
                            else if (reader.tagName == "Race")
                                newEmoteData.Race = (LoE.Data.Race)Enum.Parse(typeof(LoE.Data.Race), reader.content);
                        }
                    }
                    // A later element with the same Animation overwrites an earlier one. An
                    // element with no Animation tag is stored under the enum's default value.
                    emoteData[newEmoteData.animation] = newEmoteData;
                }
            }
        }
        SetEmoteData(emoteData);
    }

    /// <summary>
    /// The body is empty; calling this only guarantees that the static constructor has already run.
    /// </summary>
    public static void LoadEmoteData()
    {
    }

    public static void SetEmoteData(Dictionary<CharacterAnimation, EmoteData> emoteData)
    {
        EmoteData.emoteData = emoteData;
    }

    public static Dictionary<string, EmoteData> GetAllDataViaEID()
    {
        // Builds a new dictionary on each call. ToDictionary throws if two emotes share an
        // ECommandId, or if any ECommandId is null.
        return emoteData.Values.ToDictionary(k => k.ECommandId);
    }

    public static EmoteData GetEmote(CharacterAnimation emote)
    {
        EmoteData data;
        // Returns null for an animation that has no definition.
        return emoteData.TryGetValue(emote, out data) ? data : null;
    }
}
