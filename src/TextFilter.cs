using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum FilterType
{
    /// <summary>Words that hide a message when one of its words is one of them.</summary>
    Blocked,
    /// <summary>Words that hide a message wherever they appear, inside other words too.</summary>
    Strict,
    /// <summary>Words that never hide a message, though a strict word is inside them.</summary>
    Allowed,
}

/// <summary>A word list: one word a line in a file in the game's data folder.</summary>
public class Filter
{
    public readonly FilterType type;
    public readonly string[] words;

    public Filter(FilterType type, string fileName)
    {
        this.type = type;
        string path = Path.Combine(Application.dataPath, fileName);
        words = File.Exists(path)
            ? File.ReadAllLines(path).Select(w => w.Trim().ToLowerInvariant()).Where(w => w.Length > 0).ToArray()
            : new string[0];
        if (!File.Exists(path))
            Debug.LogWarning("Chat filter list " + fileName + " not found");
    }
}

/// <summary>Decides whether a chat message must be hidden.</summary>
public class TextFilter
{
    readonly bool debug;
    readonly HashSet<string> blocked, allowed;
    readonly string[] strict;

    public TextFilter(bool debug, params Filter[] filters)
    {
        this.debug = debug;
        blocked = new HashSet<string>(Words(filters, FilterType.Blocked));
        allowed = new HashSet<string>(Words(filters, FilterType.Allowed));
        strict = Words(filters, FilterType.Strict).ToArray();
    }

    static IEnumerable<string> Words(Filter[] filters, FilterType type)
    {
        return filters.Where(f => f.type == type).SelectMany(f => f.words);
    }

    /// <summary>True when a word of the text is blocked, or has a strict word in it and is not allowed.</summary>
    public bool Blocked(string text)
    {
        var words = new string(text.ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) ? c : ' ').ToArray())
            .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var word in words)
        {
            if (allowed.Contains(word))
                continue;
            if (blocked.Contains(word) || strict.Any(s => word.Contains(s)))
            {
                if (debug)
                    Debug.Log("Chat filter hid a message for \"" + word + "\"");
                return true;
            }
        }
        return false;
    }
}
