/*
 * Keeps the chat panel's opacity, bounds and minimized flag in one shared GuiSetting object and
 * mirrors them to the "GUI" section of Settings.data. LoadSettings parses that section into the
 * object and then hooks opacity changes to the chat box. SaveSettings writes the object back into
 * the section and then flushes Settings to disk. If any key is missing or cannot be parsed during
 * loading, the section is replaced with one built from the in-memory values.
 */
using UnityEngine;
 
[StartupHook("AddDictionaryData", Priority = int.MaxValue)]
[StartupHook("LoadSettings")]
public static class GuiSettings
{
    public static void SaveSettings()
    {
        // The in-memory values must be copied into Settings.data before the disk write, otherwise
        // the file receives the previous contents of the section.
        ChangeGuiSettings();
        Settings.SaveChangesToDisk();
    }

    public static GuiSetting settings = new GuiSetting();
    public const string GUI_SECTION = "GUI";

    public static void AddDictionaryData()
    {
        Settings.newDataDictionary.Add(GUI_SECTION, AddGuiKeys);
    }

    public static void LoadSettings()
    {
        LoadGuiSettings();

        // The handler is attached after loading, so the opacity assigned during LoadGuiSettings
        // reaches only the constructor's empty handler and leaves the chat box untouched.
        settings.ChatOpacityChanged += ChatOpacityChanged;
    }

    private static void ChatOpacityChanged()
    {
        // The chat box may not exist yet; in that case the new opacity is only kept in settings.
        if (DfChatBox.instance != null)
        {
            DfChatBox.instance.SetOpacity(settings.ChatOpacity);
        }
    }
    
    public static void ChangeGuiSettings()
    {
        AddGuiKeys();
        
        Settings.data[GUI_SECTION]["chatalpha"] = settings.ChatOpacity.ToString();
        Settings.data[GUI_SECTION]["chatx"] = settings.ChatBounds.x.ToString();
        Settings.data[GUI_SECTION]["chaty"] = settings.ChatBounds.y.ToString();
        Settings.data[GUI_SECTION]["chatw"] = settings.ChatBounds.width.ToString();
        Settings.data[GUI_SECTION]["chath"] = settings.ChatBounds.height.ToString();
        Settings.data[GUI_SECTION]["chatisminimized"] = settings.ChatMinimized.ToString();
    }

    public static void LoadGuiSettings()
    {
        try
        {
            settings.ChatOpacity = float.Parse(Settings.data[GUI_SECTION]["chatalpha"]);
            // ChatBounds is a Rect field rather than a property, so its members can be assigned in
            // place here; turning it into a property would break these assignments.
            settings.ChatBounds.x = int.Parse(Settings.data[GUI_SECTION]["chatx"]);
            settings.ChatBounds.y = int.Parse(Settings.data[GUI_SECTION]["chaty"]);
            settings.ChatBounds.width = int.Parse(Settings.data[GUI_SECTION]["chatw"]);
            settings.ChatBounds.height = int.Parse(Settings.data[GUI_SECTION]["chath"]);
            settings.ChatMinimized = bool.Parse(Settings.data[GUI_SECTION]["chatisminimized"]);
        }
        catch (System.Exception)
        {
            Debug.LogError("Malformed gui settings. Resetting");
            // Fields parsed before the failing key keep their loaded values, so the rebuilt
            // section mixes those values with the GuiSetting defaults.
            Settings.data.Sections.RemoveSection(GUI_SECTION);
            Settings.data.Sections.AddSection(GUI_SECTION);
            AddGuiKeys();
        }

    }

    private static void AddGuiKeys()
    {
        Settings.data[GUI_SECTION].AddKey("chatalpha", settings.ChatOpacity.ToString());
        Settings.data[GUI_SECTION].AddKey("chatx", settings.ChatBounds.x.ToString());
        Settings.data[GUI_SECTION].AddKey("chaty", settings.ChatBounds.y.ToString());
        Settings.data[GUI_SECTION].AddKey("chatw", settings.ChatBounds.width.ToString());
        Settings.data[GUI_SECTION].AddKey("chath", settings.ChatBounds.height.ToString());
        Settings.data[GUI_SECTION].AddKey("chatisminimized", settings.ChatMinimized.ToString());
    }
}

 
public sealed class GuiSetting
{
    private float chatOpacity = 1f;

    public bool ChatMinimized = false;
    
    public float ChatOpacity
    {
        get { return chatOpacity; }
        set
        {
            // The change event fires on every assignment, even when the value stays the same.
            chatOpacity = value;
            ChatOpacityChanged();
        }
    }

    public Rect ChatBounds = new Rect();

    public System.Action ChatOpacityChanged;

    public GuiSetting()
    {
        // Starting with an empty handler lets the setter invoke the delegate without a null check.
        ChatOpacityChanged += () => { };
    }
}
