/*
 * Maps the short indices stored in character data to asset names for hoof styles, eye shapes,
 * manes, tails and items, and gives reverse lookups from name back to index. It also picks the
 * model prefab used for temporary character entities. Forward lookups with an unknown index fall
 * back to the first value the table enumerates, except items, which fall back to an empty string.
 * Reverse lookups with an unknown name return 0.
 */
using System.Collections.Generic;
using System.Linq;
using LoE.Shared;
using UnityEngine;

public static class CharacterPropertiesLookupTables
{
    static readonly Dictionary<short, string> hoofStyles = new Dictionary<short, string>
	{
		{0, string.Empty}
	};

    static readonly Dictionary<short, string> eyeShapes = new Dictionary<short, string>
	{
		{0, "_round"},
		{1, "_rara"}
	};

    /// <summary>
    /// Keys are not contiguous: the mane table has no key 2, and the tail table has neither 1 nor
    /// 6. Those indices take the fallback path in GetMane and GetTail.
    /// </summary>
    static readonly Dictionary<short, string> maneLookup = new Dictionary<short, string>
	{
		{0, "mane002"},
		{1, "cherilee"},
		{3, "mane001"},
		{4, "mane003"},
		{5, "mane004"},
		{6, "pinkie_mane"},
		{7, "cotton_candy_mane"},
		{8, "rara"},
		{9, "messy_pigs"},
		{10, "astral_mane"},
        {11, "spud"},
        {12, "flan"},
        { 13, "vogue" },
        { 14, "modern_curl" },
        { 15, "wanda" }
	};

    static readonly Dictionary<short, string> tailLookup = new Dictionary<short, string>
	{
		{0, "tail002"},
		{2, "pinkie_tail"},
		{3, "tail001"},
		{4, "tail003"},
		{5, "tail004"},
		{7, "cotton_candy_tail"},
		{8, "rara"},
		{9, "messy_pigs"},
		{10, "astral_tail"},
        {11, "spud"},
        {12, "flan"},
        { 13, "vogue" },
        { 14, "modern_curl" },
        { 15, "wanda" }
    };

    static readonly Dictionary<int, string> itemLookup = new Dictionary<int, string>
	{
		{0, string.Empty}
	};

	public static string GetHoofStyle(short index)
	{
		// An index missing from the table, such as 5 here, returns the first enumerated value
		// rather than throwing.
		return hoofStyles.ContainsKey(index) ? hoofStyles[index] : hoofStyles.Values.First();
	}

	public static short GetHoofIndex(string toFind)
	{
		// When no entry matches, FirstOrDefault yields a default KeyValuePair whose Key is 0, so
		// an unknown name cannot be told apart from a real index of 0.
		return hoofStyles.FirstOrDefault(i => i.Value == toFind).Key;
	}

	public static string GetEyeShape(short index)
	{
		return eyeShapes.ContainsKey(index) ? eyeShapes[index] : eyeShapes.Values.First();
	}

    /// <summary>
    /// Exposes the live value collection of the table, not a copy, for callers that enumerate the
    /// available names.
    /// </summary>
    public static Dictionary<short, string>.ValueCollection EyeShapes
	{
		get
		{
			return eyeShapes.Values;
		}
	}

    public static short GetEyeIndex(string toFind)
    {
        return eyeShapes.FirstOrDefault(i => i.Value == toFind).Key;
    }

    public static string GetMane(short index)
    {
        // For example, GetMane(2) finds no key and returns the first enumerated value instead.
        return maneLookup.ContainsKey(index) ? maneLookup[index] : maneLookup.Values.First();
    }

    public static Dictionary<short, string>.ValueCollection Manes
    {
        get
        {
            return maneLookup.Values;
        }
    }

    public static short GetManeIndex(string toFind)
    {
        return maneLookup.FirstOrDefault(i => i.Value == toFind).Key;
    }

    public static string GetTail(short index)
	{
		return tailLookup.ContainsKey(index) ? tailLookup[index] : tailLookup.Values.First();
	}

    public static Dictionary<short, string>.ValueCollection Tails
    {
        get
        {
            return tailLookup.Values;
        }
    }
    
    public static short GetTailIndex(string toFind)
	{
		return tailLookup.FirstOrDefault(i => i.Value == toFind).Key;
	}

	public static string GetItem(int index)
	{
		string item;
		// Unlike the other tables, a missing item index gives string.Empty rather than the first
		// entry.
		return itemLookup.TryGetValue(index, out item) ? item : string.Empty;
	}
    //This is used *only for creating temporary character entities for use in the InGameMenu, loadout, and creation screens. For CharacterManager, see this file's sibling, "CharacterEntityUpdateLookupTables".
	public static Object GetCharacterModel(PonyData ponyData)
	{
        string asset;
		// Moose characters use the single "Moose" base name whatever their gender.
		if (ponyData.race == CharacterType.Moose) {
            asset = "Moose";
		} else {
			// Both stallion variants share the "Stallion" model; any other gender value gets
			// "Mare".
			switch (ponyData.gender) {
			case Gender.Stallion:
			case Gender.LegacyStallion:
				asset = "Stallion";
				break;
			default:
				asset = "Mare";
				break;
			}
		}
        // First tries the base name plus the eye-shape suffix; for example, a mare with Eye 1
        // loads "Mare_rara". If that load returns null, the ?? retries the plain base name "Mare".
        return Resources.Load(asset + GetEyeShape(ponyData.Eye), typeof(GameObject)) ??
               Resources.Load(asset, typeof(GameObject));
    }

}
