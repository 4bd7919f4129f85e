/*
 * Loads both name lists on the first call and keeps them, then joins one random entry from each
 * with a space.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>Random "First Last" names from the shipped lists Resources/Names/First and Resources/Names/Last.</summary>
public static class NamesList
{
    static string[] first, last;

    static string[] Load(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        // Trimming strips a trailing carriage return from each line, and blank lines are dropped,
        // so an empty name is never drawn.
        return asset.text.Split('\n').Select(n => n.Trim()).Where(n => n.Length > 0).ToArray();
    }

    public static string RandomName(System.Random random)
    {
        if (first == null)
        {
            first = Load("Names/First");
            last = Load("Names/Last");
        }
        return first[random.Next(first.Length)] + " " + last[random.Next(last.Length)];
    }
}
