using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IniParser;
using IniParser.Model;
using UnityEngine;

/// <summary>
/// The game's settings file, an INI document beside the game's data folder. It is loaded after the
/// AddDictionaryData hooks (int.MaxValue) have registered their sections and before the
/// LoadSettings hooks read them.
/// </summary>
[StartupHook("Load", Priority = int.MaxValue - 1)]
public static class Settings
{
    public const string FILE_NAME = "settings.ini";

    public static IniData data = new IniData();

    /// <summary>
    /// Section name to the callback that adds its default keys, run at load when the file lacks
    /// the section. Registrations are used up by the load, so each start registers afresh.
    /// </summary>
    public static Dictionary<string, Action> newDataDictionary = new Dictionary<string, Action>();

    static string FilePath
    {
        get { return Path.Combine(Directory.GetParent(Application.dataPath).FullName, FILE_NAME); }
    }

    static void Load()
    {
        try
        {
            data = File.Exists(FilePath) ? new FileIniDataParser().ReadFile(FilePath) : new IniData();
        }
        catch (Exception ex)
        {
            Debug.LogError("Malformed settings file, using defaults: " + ex.Message);
            data = new IniData();
        }
        foreach (var section in newDataDictionary)
        {
            if (!data.Sections.ContainsSection(section.Key))
            {
                data.Sections.AddSection(section.Key);
                section.Value();
            }
        }
        newDataDictionary.Clear();
    }

    public static void SaveChangesToDisk()
    {
        new FileIniDataParser().WriteFile(FilePath, data);
    }

    /// <summary>A key outside any section, or else the first section that has it; null when absent.</summary>
    public static string GetValue(string key)
    {
        if (data.Global.ContainsKey(key))
            return data.Global[key];
        var section = data.Sections.FirstOrDefault(s => s.Keys.ContainsKey(key));
        return section == null ? null : section.Keys[key];
    }

    public static IEnumerable<KeyValuePair<string, string>> GetValues(string section)
    {
        if (!data.Sections.ContainsSection(section))
            return Enumerable.Empty<KeyValuePair<string, string>>();
        return data.Sections.GetSectionData(section).Keys.Select(k => new KeyValuePair<string, string>(k.KeyName, k.Value)).ToList();
    }
}
