/*
 * Keeps the game's audio volumes in an AUDIO section of the shared Settings data. At startup it
 * registers how to fill that section, then loads the saved values, applies master volume to the
 * AudioListener and music volume to the MusicManager, and reapplies them whenever those settings
 * change. SaveSettings copies the current values back into the data before writing it to disk.
 */
using UnityEngine;

[StartupHook("AddDictionaryData", Priority = int.MaxValue)]
[StartupHook("LoadSettings")]
public static class AudioSettings
{
    public const string AUDIO_SECTION = "AUDIO";
    /// <summary>
    /// These defaults stay in use until LoadSettings replaces them, and are written out when the
    /// section is malformed.
    /// </summary>
    public static AudioSetting settings = new AudioSetting() { Music = .14f, Effects = .14f, Master = 1 };

    public static void SaveSettings()
    {
        ChangeAudioSettings();
        Settings.SaveChangesToDisk();
    }

    public static void AddDictionaryData()
    {
        Settings.newDataDictionary.Add(AUDIO_SECTION, AddAudioKeys);
    }

    public static void LoadSettings()
    {
        // Handlers attach only to the newly loaded instance, and both run once so the loaded
        // volumes take effect at once.
        settings = LoadAudioSettings();
        settings.MasterChanged += MasterChange;
        settings.MusicChanged += MusicChange;
        MasterChange();
        MusicChange();
    }

    static void MasterChange()
    {
        AudioListener.volume = settings.Master;
    }

    static void MusicChange()
    {
        MusicManager.MusicVolume = settings.Music;
    }

    public static void ChangeAudioSettings()
    {
        AddAudioKeys();

        Settings.data[AUDIO_SECTION]["master"] = settings.Master.ToString();
        Settings.data[AUDIO_SECTION]["music"] = settings.Music.ToString();
        Settings.data[AUDIO_SECTION]["effects"] = settings.Effects.ToString();
    }

    public static AudioSetting LoadAudioSettings()
    {
        AudioSetting s = new AudioSetting();

        try
        {
            s.Master = float.Parse(Settings.data[AUDIO_SECTION]["master"]);
            s.Music = float.Parse(Settings.data[AUDIO_SECTION]["music"]);
            s.Effects = float.Parse(Settings.data[AUDIO_SECTION]["effects"]);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Malformed audio settings. Resetting. \"" + ex.Message + "\"");
            // Rebuilding the section drops any partly valid or extra keys before the current
            // values are written back.
            Settings.data.Sections.RemoveSection(AUDIO_SECTION);
            Settings.data.Sections.AddSection(AUDIO_SECTION);
            // The current settings (the defaults at startup) are written back and returned.
            AddAudioKeys();
            s = settings;
        }

        return s;
    }

    static void AddAudioKeys()
    {
        Settings.data[AUDIO_SECTION].AddKey("master", settings.Master.ToString());
        Settings.data[AUDIO_SECTION].AddKey("music", settings.Music.ToString());
        Settings.data[AUDIO_SECTION].AddKey("effects", settings.Effects.ToString());
    }
}
