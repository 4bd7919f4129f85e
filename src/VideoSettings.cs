/*
 * Keeps one VideoSetting in memory and moves it between the settings file's VIDEO section and
 * Unity's Screen and QualitySettings. At start the int.MaxValue hook registers AddVideoKeys.
 * Settings.Load runs it only when the file has no VIDEO section, seeding the section with the
 * screen's state from when this class was first used. The later LoadSettings hook parses the
 * section back and applies it.
 */
using System;
using UnityEngine;

/// <summary>
/// The video options of the settings menu, kept in the settings file's VIDEO section and applied
/// to the screen and quality settings at start.
/// </summary>
[StartupHook("AddDictionaryData", Priority = int.MaxValue)]
[StartupHook("LoadSettings")]
public static class VideoSettings
{
    public const string VIDEO_SECTION = "VIDEO";

    public class VideoSetting
    {
        public bool fullscreen;
        public int masterTextureLimit;
        public int pixelLightCount;
        public int antiAliasing;
        public AnisotropicFiltering anisotropicFiltering;
        public int vSyncCount;
        public Resolution resolution;
    }

    /// <summary>
    /// Read from the live screen and quality state the first time the class is used, which at start
    /// is the AddDictionaryData hook, so these are the values a new file gets.
    /// </summary>
    public static VideoSetting settings = Current();

    public static Resolution[] allResolutions
    {
        get { return Screen.resolutions; }
    }

    /// <summary>What the screen and quality settings are now.</summary>
    static VideoSetting Current()
    {
        // Uses the window's pixel size, so a 1280 by 720 window becomes width 1280 and height 720.
        return new VideoSetting
        {
            fullscreen = Screen.fullScreen,
            masterTextureLimit = QualitySettings.masterTextureLimit,
            pixelLightCount = QualitySettings.pixelLightCount,
            antiAliasing = QualitySettings.antiAliasing,
            anisotropicFiltering = QualitySettings.anisotropicFiltering,
            vSyncCount = QualitySettings.vSyncCount,
            resolution = new Resolution { width = Screen.width, height = Screen.height },
        };
    }

    public static void AddDictionaryData()
    {
        // Dictionary.Add throws on a second registration of the same section, so this must run
        // once per start, before Settings.Load clears the dictionary.
        Settings.newDataDictionary.Add(VIDEO_SECTION, AddVideoKeys);
    }

    public static void LoadSettings()
    {
        // Loading comes first; applying first would push the startup values instead of the saved
        // ones.
        LoadVideoSettings();
        ApplyVideoSettings();
    }

    public static void ApplyVideoSettings()
    {
        Screen.SetResolution(settings.resolution.width, settings.resolution.height, settings.fullscreen);
        QualitySettings.masterTextureLimit = settings.masterTextureLimit;
        QualitySettings.pixelLightCount = settings.pixelLightCount;
        QualitySettings.antiAliasing = settings.antiAliasing;
        QualitySettings.anisotropicFiltering = settings.anisotropicFiltering;
        QualitySettings.vSyncCount = settings.vSyncCount;
    }

    public static void SaveSettings()
    {
        AddVideoKeys();
        var s = Settings.data[VIDEO_SECTION];
        s["fullscreen"] = settings.fullscreen.ToString();
        s["texturelimit"] = settings.masterTextureLimit.ToString();
        s["pixellights"] = settings.pixelLightCount.ToString();
        s["antialiasing"] = settings.antiAliasing.ToString();
        // The enum is saved by name, such as "Enable", which Enum.Parse in LoadVideoSettings reads
        // back.
        s["anisotropic"] = settings.anisotropicFiltering.ToString();
        s["vsync"] = settings.vSyncCount.ToString();
        s["width"] = settings.resolution.width.ToString();
        s["height"] = settings.resolution.height.ToString();
        // Rewrites every section of the settings file, not only VIDEO.
        Settings.SaveChangesToDisk();
    }

    /// <summary>Reads the saved values back; a missing or malformed one resets the section to the current ones.</summary>
    public static void LoadVideoSettings()
    {
        var s = Settings.data[VIDEO_SECTION];
        try
        {
            // Built as one object, so a single bad key discards all of it: a width of "abc" makes
            // int.Parse throw, and the catch replaces settings.
            settings = new VideoSetting
            {
                fullscreen = bool.Parse(s["fullscreen"]),
                masterTextureLimit = int.Parse(s["texturelimit"]),
                pixelLightCount = int.Parse(s["pixellights"]),
                antiAliasing = int.Parse(s["antialiasing"]),
                anisotropicFiltering = (AnisotropicFiltering)Enum.Parse(typeof(AnisotropicFiltering), s["anisotropic"]),
                vSyncCount = int.Parse(s["vsync"]),
                resolution = new Resolution { width = int.Parse(s["width"]), height = int.Parse(s["height"]) },
            };
        }
        catch (Exception)
        {
            Debug.LogError("Malformed video settings. Resetting");
            // The section is rebuilt from the screen's present state, so the ApplyVideoSettings
            // that follows in LoadSettings leaves the screen unchanged.
            settings = Current();
            // Removing the section first drops any stray keys, and AddVideoKeys then fills the
            // empty section with all eight keys.
            Settings.data.Sections.RemoveSection(VIDEO_SECTION);
            Settings.data.Sections.AddSection(VIDEO_SECTION);
            AddVideoKeys();
        }
    }

    /// <summary>
    /// These key names must match those in LoadVideoSettings and SaveSettings; renaming one in only
    /// one place sends every load into the reset.
    /// </summary>
    static void AddVideoKeys()
    {
        var s = Settings.data[VIDEO_SECTION];
        s.AddKey("fullscreen", settings.fullscreen.ToString());
        s.AddKey("texturelimit", settings.masterTextureLimit.ToString());
        s.AddKey("pixellights", settings.pixelLightCount.ToString());
        s.AddKey("antialiasing", settings.antiAliasing.ToString());
        s.AddKey("anisotropic", settings.anisotropicFiltering.ToString());
        s.AddKey("vsync", settings.vSyncCount.ToString());
        s.AddKey("width", settings.resolution.width.ToString());
        s.AddKey("height", settings.resolution.height.ToString());
    }
}
