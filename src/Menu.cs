/*
 * Draws and drives an immediate-mode menu that serves both as the title screen and as the in-game
 * pause menu, chosen by isMainMenu. OnGUI lays out a panel and calls whichever screen method
 * currentMenu holds, and each screen moves to another by reassigning that delegate. The screens
 * cover login and server choice, key rebinding, and video, audio and GUI settings. Rebinding is a
 * two-step state kept in isWaitingForInput and inputCheckKey: ControlList arms it and InputGrab
 * writes the captured input back through CompleteKeyDetect. AddData is a static step that loads
 * textures from disk into CutieMarkManager's shared collection.
 */
using Athena;
using LoE.Shared;
using Steganography;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[StartupHook("AddData", Priority = -1)]
public partial class Menu : MonoBehaviour 
{
    #region Statics

    /// <summary>
    /// Static and public, so it is shared by every Menu instance, but nothing in this class reads
    /// or writes it.
    /// </summary>
    public static string errorMessage = String.Empty;
    /// <summary>
    /// PlayerPrefs keys. UNAMEPREF also serves as the fallback value when Awake reads a saved
    /// username that does not exist.
    /// </summary>
    public const string UNAMEPREF = "username";
    public const string PWORDPREF = "password";
    public const string SAVEPWORD = "savePassword";
    public const string REGISTER_URL = "http://forum.game-community.example/index.php?action=register";
    private const string JOIN_TEAM_URL = "http://forum.game-community.example/index.php?topic=9805.msg749595#msg749595";
    private static Menu instance;
    /// <summary>
    /// Not real keys: a checkbox control stores one of these two values in its button field to
    /// record its on or off state, as read by FormatControlText and toggled by InputGrab.
    /// </summary>
    private const KeyCode CheckboxOn = (KeyCode)1;
    private const KeyCode CheckboxOff = (KeyCode)2;
    #endregion

    public GUISkin skin;
    /// <summary>
    /// The screen drawn on every OnGUI pass. Navigation works only by reassigning this to another
    /// screen method such as Login, Settings or Video.
    /// </summary>
    private GUIMethod currentMenu;
    /// <summary>
    /// OnGUI draws nothing while this is false. The in-game menu sets it false when it closes, and
    /// ServerSelection sets it false after a server is chosen.
    /// </summary>
    public bool isOpen;
    /// <summary>
    /// Selects the title-screen layout and buttons. When false, the header, the scroll frame and
    /// the in-game button set are used.
    /// </summary>
    public bool isMainMenu;
    [NonSerialized]
    public string username = String.Empty;
    [NonSerialized]
    public string pword = String.Empty;
    public Texture scroll;
    public Texture scrollBottom;
    /// <summary>
    /// One-pixel half-transparent white texture built in Awake and stretched behind the
    /// title-screen panel.
    /// </summary>
    Texture2D transparentBg;

    public Texture menuheader;
    private string currentLabel = String.Empty;
    /// <summary>
    /// Taglines for the title screen. Start picks one using the weights at the same index in
    /// weights, so the two arrays must stay the same length.
    /// </summary>
    private string[] labels = new string[]
    {
        "Pre-Alpha version:\nNot representative of final release.",
    };

    private int[] weights = new int[]
    {
        1,
    };

    /// <summary>
    /// Shared by RootMenu and ControlList, so a scroll offset in one screen carries over to the
    /// other.
    /// </summary>
    Vector2 scrollPos = Vector2.zero;
    Vector2 errorPos = Vector2.zero;

    [NonSerialized]
    public bool savePassword = false;

    /// <summary>
    /// Menu group number whose CInput entries ControlList shows. Controls sets it to 0, 2, 3 or 4.
    /// </summary>
    private int currentControlListGroup = 0;
    /// <summary>
    /// True between clicking a binding in ControlList and the moment InputGrab captures input or
    /// Escape cancels. inputCheckKey holds the CInput.inputs key being rebound.
    /// </summary>
    private bool isWaitingForInput = false;
    private string inputCheckKey = String.Empty;

    /// <summary>
    /// Index into VideoSettings.allResolutions for the resolution button in Video. It is applied
    /// only when Apply is pressed.
    /// </summary>
    private int currentResIndex = 0;
    private bool isCheckingSettings = false;
    /// <summary>
    /// Time.time deadline after which an unconfirmed video change is reverted.
    /// </summary>
    private float checkTimeout;
    private Vector2 videoScroll;

    public Menu() { }

    public event Action FinishedLogin;
    public event Action FailedLogin;

    #region Statics
    public static Menu Instance
    {
        get { return instance; }
    }
    #endregion

    public void Start()
    {
        // Finds the resolution that matches the current screen size. If none matches, FindIndex
        // gives -1 and the index falls back to the first entry, so Video can always index the
        // array safely as long as it is not empty.
        currentResIndex = VideoSettings.allResolutions.ToList().FindIndex((r) => { return r.height == Screen.height && r.width == Screen.width; });
        if (currentResIndex == -1)
            currentResIndex = 0;
        currentLabel = ExtRandom<String>.WeightedChoice(labels, weights);
    }

    public void Awake()
    {
        // A newer Menu replaces the static instance, and the previous one is destroyed first, so
        // Instance refers to the latest Menu that woke.
        if (instance)
            Destroy(instance);
        instance = this;
        currentMenu = RootMenu;

        transparentBg = new Texture2D(1, 1);
        transparentBg.SetPixel(0, 0, new Color(1, 1, 1, 0.5f));
        transparentBg.Apply();

        // The username is restored only when saving was enabled. Otherwise the field keeps its
        // empty default. The password is never read back here.
        savePassword = PlayerPrefs.GetInt(SAVEPWORD, 0) == 1;
        if (savePassword)
            username = PlayerPrefs.GetString(UNAMEPREF, UNAMEPREF);

        // Only the title screen raises the frame cap to 160. The in-game menu leaves the existing
        // rate unchanged.
        if (isMainMenu)
            Application.targetFrameRate = 160;
    }

    /// <summary>
    /// Loads every file in default/cutiemarks under the data path into a 256x256 ARGB32 texture
    /// with mipmaps, compresses it, and registers it in CutieMarkManager.cutieMarks under its file
    /// name, marked as already loaded.
    /// </summary>
    public static void AddData()
    {
        // Reads the instance and discards the value, so whatever that getter does runs before
        // cutieMarks is filled.
        var _ = CutieMarkManager.instance;
        string[] cutieMarks = Directory.GetFiles(Path.Combine(Application.dataPath, "default/cutiemarks"));
        foreach (string cutieMark in cutieMarks)
        {
            string file_name = Path.GetFileName(cutieMark);
            try
            {
                // Only an IOException is caught, so a file that fails with any other exception
                // type stops the rest of the loop.
                var bytes = File.ReadAllBytes(cutieMark);
                var tex = new Texture2D(256, 256, TextureFormat.ARGB32, true);
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.LoadImage(bytes);
                tex.Compress(false);
                // Uploads the texture without recomputing mipmaps and frees its CPU-side copy, so
                // its pixels can no longer be read from script after this call.
                tex.Apply(false, true);
                var img_loader = new CutieMarkManager.CutieMarkImageLoads();
                img_loader.cutieMark = tex;
                img_loader.isLoaded = true;
                // Keyed by file name with its extension, so each file adds exactly one entry.
                CutieMarkManager.cutieMarks.Add(file_name, img_loader);
            }
            catch (IOException)
            {
                Debug.Log("Couldn't preload local cutiemark " + file_name);
            }
        }
    }

    /// <summary>
    /// Always resets to the root screen, so reopening the menu never resumes a submenu.
    /// </summary>
    public void Open()
    {
        isOpen = true;
        currentMenu = RootMenu;
    }

    void RootMenu()
    {
        if (!isMainMenu)
        {
            Rect area = new Rect(0, 0, 300f, 98);
            float width = area.width;
            // Keeps the header's aspect ratio at a fixed width of 300. For example, a 600x196
            // header gives 300/600*196 = 98, and the layout is then pushed down by that height.
            float height = width / menuheader.width * menuheader.height;
            GUI.DrawTexture(new Rect(area.x, area.y, width, height), menuheader, ScaleMode.ScaleToFit);
            GUI.Label(new Rect(area.x, area.y, area.width, height), "Legends of Equestria");
            GUILayout.Space(height);

        }

        scrollPos = GUILayout.BeginScrollView(scrollPos, GUI.skin.FindStyle("scrollview"));
        if (isMainMenu)
        {
            if (GUILayout.Button("Login"))
                currentMenu = Login;
            // The local login button exists only in debug builds.
            if (Debug.isDebugBuild && GUILayout.Button("Local Login"))
                DoQuickLogin();
            if (GUILayout.Button("Settings"))
                currentMenu = Settings;
            if (GUILayout.Button("Private Server"))
                Register();
            // Shows a two-button dialog. Only the first button calls Apply, and the second does
            // nothing.
            if (GUILayout.Button("Apply to LoE!"))
                MessageBox.TwoButton("Legends of Equestria is hiring!", "Legends of Equestria is currently looking to hire more <i><b>developers</b></i> (not testers.) If you would like to apply to become a developer, please click \"More Information\" to open your internet browser and view the instructions.", "More Information", "No Thanks", delegate()
                {
                    Apply();
                }, delegate() { });
            if (GUILayout.Button("Exit"))
                Application.Quit();
            GUILayout.Label(currentLabel);
        }
        else
        {
            if (GUILayout.Button("Settings"))
                currentMenu = Settings;
            // Both the button and Escape close the menu and call CInput.QuickEnable. Escape is
            // tested only when the button was not clicked in this pass.
            if (GUILayout.Button("Back to game"))
            {
                isOpen = false;
                CInput.QuickEnable();
            }
            else if (!isMainMenu && EscapePressed())
            {
                isOpen = false;
                CInput.QuickEnable();
            }
            if (GUILayout.Button("Log Out"))
            {
                ReturnToMenu();
            }
        }
        GUILayout.EndScrollView();


    }

    public void Apply() { Application.OpenURL(JOIN_TEAM_URL); }
    public void Register() { Application.OpenURL("http://github.com/zalvirel/LoE-PrivateServer/"); }

    /// <summary>
    /// Returns true only for a KeyDown of Escape, and consumes that event so no later control in
    /// the same GUI pass also reacts to it.
    /// </summary>
    bool EscapePressed()
    {
        bool escapeIsBeingUsedForSomethingElse = (Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyDown);
        if (escapeIsBeingUsedForSomethingElse)
            Event.current.Use();

        return escapeIsBeingUsedForSomethingElse;
    }

    void OnGUI()
    {
        if (!isOpen)
            return;
        GUI.skin = skin;

        if (isMainMenu)
        {
            // The title panel sits at 94% of the screen width from the left and a third of the way
            // down. It is at least 200 wide and at most 520 tall. At 1920x1080 it is 288 wide at
            // x=1516.8, y=356.4, with height min(520, 723.6) = 520.
            Rect panelRect = new Rect(Screen.width * 0.94f - System.Math.Max(200f, Screen.width*0.15f), Screen.height * 0.33f, System.Math.Max(200f, Screen.width*0.15f), System.Math.Min(520f, Screen.height*0.66999996f));

            GUI.DrawTexture(panelRect, transparentBg, ScaleMode.StretchToFill);
            // Insets the layout area by 5 on each side so content does not touch the edge of the
            // backdrop.
            GUILayout.BeginArea(new Rect(panelRect.x + 5, panelRect.y + 5, panelRect.width - 10, panelRect.height - 10));
            currentMenu();
            GUILayout.EndArea();
        }
        else
        {
            // Integer division centres the 800x600 scroll texture. At 1920x1080 it starts at (560,
            // 240), the 300x520 layout area starts at (810, 215), and the bottom strip is drawn at
            // y = 240 + 525 = 765 on top of the contents.
            GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), scroll, ScaleMode.ScaleToFit);

            GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, (Screen.height - 450) / 2 - 50, 300, 520));
            currentMenu();
            GUILayout.EndArea();
            GUI.DrawTexture(new Rect((Screen.width - 749) / 2, (Screen.height - 600) / 2 + 525, 749, 134), scrollBottom, ScaleMode.ScaleToFit);

        }
    }

    /// <summary>
    /// Only posts a farewell chat line and asks NetworkMenu to disconnect. The menu's own state is
    /// not changed here.
    /// </summary>
    public void ReturnToMenu()
    {
        ChatBox.Instance.AddMessage("See you next time!", string.Empty, ChatType.System);
        NetworkMenu.Instance.Disconnect();
    }

    /// <summary>
    /// Shown after a failed login. It displays TwilightSparkle.Status, not the Message set by
    /// WebFinishedLogin.
    /// </summary>
    void ErrorMessage()
    {
        errorPos = GUILayout.BeginScrollView(errorPos);
        GUILayout.Label(TwilightSparkle.Status);
        if (GUILayout.Button("Close"))
            currentMenu = RootMenu;
        GUILayout.EndScrollView();
    }

    public bool NotSavePassword
    {
        get { return !savePassword; }
    }

    void Login()
    {
        GUILayout.Label("Username");
        username = GUILayout.TextField(username);
        GUILayout.Label("Password");
        // Once saving is on, the password field is hidden and the toggle reads "Password saved".
        // Unticking it brings the field back on the next pass.
        if (savePassword)
            savePassword = GUILayout.Toggle(savePassword, "Password saved");
        else
        {
            pword = GUILayout.PasswordField(pword, '*');
            savePassword = GUILayout.Toggle(savePassword, "Save Password");
        }
        if (GUILayout.Button("Log in"))
            DoLogin();
        if (GUILayout.Button("Back"))
        {
            currentMenu = RootMenu;
            // Leaving the login screen without saving wipes the stored credentials through
            // ClearUnameAndPword.
            if (!savePassword)
                ClearUnameAndPword();
        }
    }

    /// <summary>
    /// Does nothing while savePassword is true. Otherwise it overwrites the stored username,
    /// password and save flag in PlayerPrefs.
    /// </summary>
    public void ClearUnameAndPword()
    {
        if (savePassword)
            return;

        PlayerPrefs.SetString(UNAMEPREF, String.Empty);
        PlayerPrefs.SetString(PWORDPREF, "novalid");
        PlayerPrefs.SetInt(SAVEPWORD, 0);
    }


    /// <summary>
    /// Skips the web login: it builds a LoginData with an empty session key and a game access value
    /// of 4, stores it as the last login data, and connects directly to localhost port 14000 while
    /// showing the LoggingIn status screen.
    /// </summary>
    public void DoQuickLogin()
    {
        int gAccess = 4; 
        TwilightSparkle.logdata = new LoginData();
        TwilightSparkle.logdata.sessionkey = String.Empty;
        TwilightSparkle.logdata.gameAccess = new MicrosoftWindowsDefender<int> (ref gAccess, 1.0f);
        TwilightSparkle.lastLoginData = TwilightSparkle.logdata;
        TwilightSparkle.ChoseServer(new ServerInfo() { Location = "localhost", Port = 14000 }, TwilightSparkle.logdata);
        currentMenu = LoggingIn;
    }

    public string Message { get; private set; }

    /// <summary>
    /// Handles the result of a web login. Success logs the server list and moves to
    /// ServerSelection, while failure moves to ErrorMessage. Either way it stores data.message in
    /// Message and raises FinishedLogin or FailedLogin if anyone has subscribed.
    /// </summary>
    void WebFinishedLogin(LoginData data)
    {
        if (data.authenticated)
        {
            Debug.Log("authenticated. session key " + data.sessionkey);
            foreach (ServerInfo info in data.serverList)
                Debug.Log(info.Name + " (" + info.Location + ": " + info.Port + ")");
            currentMenu = ServerSelection;
            Message = data.message;
            if (FinishedLogin != null)
                FinishedLogin();
        }
        else
        {
            currentMenu = ErrorMessage;

            Debug.Log("authentication failed: " + data.message);
            Message = data.message;
            if (FailedLogin != null)
                FailedLogin();
        }
    }


    void ServerSelection()
    {
        string status;
        // The download status shows until the game data is there; the servers are listed either
        // way, since choosing one is what starts the download.
        if (!TwilightSparkle.DownloadingDataStatus(out status))
            GUILayout.Label("Downloading game files\n\n" + status);
		{
            GUILayout.Label("Server listing");
			// ChoseServer refills this list, so the loop runs over a copy.
			foreach (ServerInfo info in TwilightSparkle.GameServerListing.ToList())
			{
				ServerInfo info2 = info; // for closure's sake.
				if (GUILayout.Button(info2.Name))
					if (TwilightSparkle.ChoseServer(info2, TwilightSparkle.lastLoginData))
						isOpen = false;
			}
        }
    }

    /// <summary>
    /// Status screen used while a direct connection is in progress. It redraws
    /// TwilightSparkle.Status on each GUI pass.
    /// </summary>
    void LoggingIn()
    {
        GUILayout.Label("Logging in:");
        GUILayout.Label(TwilightSparkle.Status);
    }

    void Settings()
    {
        GUILayout.Label("Settings");
        GUILayout.Space(10);
        if (GUILayout.Button("GUI"))
            currentMenu = Gui;
        if (GUILayout.Button("Controls"))
            currentMenu = Controls;
        if (GUILayout.Button("Video"))
            currentMenu = Video;
        if (GUILayout.Button("Audio"))
            currentMenu = Audio;
        if (GUILayout.Button("Back") || EscapePressed())
            currentMenu = RootMenu;
    }

    void Gui()
    {
        GUILayout.Label("Graphical User Interface");
        GUILayout.Space(10);
        GUILayout.Label("Chatbox Transparency");
        // The slider changes the setting live, but it is saved only when leaving through Back or
        // Escape.
        GuiSettings.settings.ChatOpacity = GUILayout.HorizontalSlider(GuiSettings.settings.ChatOpacity, 0, 1);
        if (GUILayout.Button("Back") || EscapePressed())
        {
            GuiSettings.SaveSettings();
            currentMenu = Settings;
        }
    }

    void Controls()
    {
        GUILayout.Label("Controls");
        GUILayout.Space(10);
        if (GUILayout.Button("Movement"))
        {
            currentMenu = ControlList;
            // Group numbers are passed to ControlList, which keeps only CInput entries whose
            // menuGroup matches. Group 1 is never offered here.
            currentControlListGroup = 0;
        }
        if (GUILayout.Button("Interaction"))
        {
            currentMenu = ControlList;
            currentControlListGroup = 4;
        }
        if (GUILayout.Button("Hotkeys"))
        {
            currentMenu = ControlList;
            currentControlListGroup = 2;
        }
        if (GUILayout.Button("GUI"))
        {
            currentMenu = ControlList;
            currentControlListGroup = 3;
        }
        if (GUILayout.Button("Back") || EscapePressed())
            currentMenu = Settings;
    }

    void ControlList()
    {
        string groupLabel = String.Empty;
        switch (currentControlListGroup)
        {
            case 0:
                groupLabel = "Movement";
                break;
            case 2:
                groupLabel = "Hotkeys";
                break;
            case 3:
                groupLabel = "GUI";
                break;
            case 4:
                groupLabel = "Interaction";
                break;
            default:
                groupLabel = String.Empty;
                break;
        }
        GUILayout.Label(groupLabel);
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUI.skin.FindStyle("scrollview"));

        // A deferred LINQ query over CInput.inputs, so each foreach below filters the dictionary
        // again.
        var controlsToDraw = from i in CInput.inputs where i.Value.menuGroup == currentControlListGroup select i;

        if (!isWaitingForInput)
        {
            foreach (var inputControl in controlsToDraw)
            {
                // Clicking a binding button arms capture for that control's key. The click event
                // is consumed so no other control in this pass also takes it.
                if (DrawControlObject(inputControl.Value))
                {
                    isWaitingForInput = true;
                    inputCheckKey = inputControl.Key;
                    Event.current.Use();
                }
            }
        }
        else
        {
            // While capturing, the control being rebound shows a placeholder button. InputGrab
            // then runs on every GUI pass until it captures something or Escape cancels.
            foreach (var inputControl in controlsToDraw)
            {
                if (inputControl.Key == inputCheckKey)
                    GUILayout.Button("waiting for input");
                else
                    DrawControlObject(inputControl.Value);
            }
            InputGrab();
        }
        if (GUILayout.Button("Back") || EscapePressed())
        {
            currentMenu = Controls;
        }

        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Later checks overwrite earlier ones, so the last enabled input type wins. For example, a
    /// control with both useButton and useCheckbox shows "On" or "Off" rather than the key name.
    /// </summary>
    string FormatControlText(InputControl control)
    {
        string text = String.Empty;
        if (control.useButton && control.button != KeyCode.None)
        {
            text = control.button.ToString();
        }
        if (control.useMouseButton && (int)(control.mouseButton) != (int)MouseButton.None)
        {
            text = control.mouseButton.ToString();
        }
        if (control.useMouseAxis)
        {
            text = control.mouseAxis.ToString();
        }
        if (control.useJoyAxis)
        {
            text = control.joyAxis.ToString();
        }
        if (control.useCheckbox)
        {
            text = control.button == CheckboxOn ? "On" : "Off";
        }
        return text;
    }

    /// <summary>
    /// Draws a row with the description on the left and the current binding on the right, and
    /// returns whether that binding button was clicked in this pass.
    /// </summary>
    bool DrawControlObject(InputControl control)
    {
        GUILayout.BeginHorizontal();

        GUILayout.Label(control.description);

        GUILayout.FlexibleSpace();

        bool clicked = GUILayout.Button(FormatControlText(control));

        GUILayout.EndHorizontal();
        return clicked;
    }

    void InputGrab()
    {
        // Decides whether the two Windows-only joystick axes are polled further down.
        bool isWindows = false;
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                isWindows = true;
                break;
            default:
                isWindows = false;
                break;
        }

        InputControl currentInputControl = CInput.inputs[inputCheckKey];

        // Escape cancels capture without changing the binding. The KeyDown branch below excludes
        // Escape, so Escape can never be bound that way.
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
        {
            isWaitingForInput = false;
            Event.current.Use();
        }
        //KEYBOARD
        if (currentInputControl.useButton)
        {
            if (Event.current.type == EventType.KeyDown && Event.current.keyCode != KeyCode.Escape)
            {
                // Delete clears every binding type, leaving the control unbound.
                if (Event.current.keyCode == KeyCode.Delete)
                {
                    currentInputControl.button = KeyCode.None;
                    currentInputControl.mouseButton = MouseButton.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                    currentInputControl.joyAxis = JoyAxes.None;
                    CompleteKeyDetect();
                }
                else
                {
                    currentInputControl.button = Event.current.keyCode;
                    CompleteKeyDetect();
                    currentInputControl.mouseButton = MouseButton.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                    currentInputControl.joyAxis = JoyAxes.None;
                }
            }
            // Shift keys are polled directly rather than through a KeyDown event.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                currentInputControl.button = KeyCode.LeftShift;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.mouseAxis = MouseAxes.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            else if (Input.GetKey(KeyCode.RightShift))
            {
                currentInputControl.button = KeyCode.RightShift;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.mouseAxis = MouseAxes.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            // Polls every KeyCode value from 350 through 408 with Input.GetKey. Each match
            // overwrites the binding, so the highest held code wins in one pass.
            for (int i = 350; i < 409; ++i)
            {
                if (Input.GetKey((KeyCode)i))
                {
                    currentInputControl.button = (KeyCode)i;
                    CompleteKeyDetect();
                    currentInputControl.mouseButton = MouseButton.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                    currentInputControl.joyAxis = JoyAxes.None;
                }
            }
        } //end useButton

        //MOUSE
        //Mouse Buttons
        if (currentInputControl.useMouseButton)
        {
            // Mouse buttons 0 to 5 are polled. As with keys, every match overwrites the previous
            // one and calls CompleteKeyDetect again.
            for (int i = 0; i < 6; ++i)
            {
                if (Input.GetMouseButton(i))
                {
                    currentInputControl.mouseButton = (MouseButton)i;
                    CompleteKeyDetect();
                    currentInputControl.button = KeyCode.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                    currentInputControl.joyAxis = JoyAxes.None;
                }
            }
        }
        //Mouse Axis
        if (currentInputControl.useMouseAxis)
        {
            // Move axes must read exactly 1, and the scroll axes below must read exactly 3, for a
            // direction to be captured.
            if (Input.GetAxis("MouseUp") == 1)
            {
                currentInputControl.mouseAxis = MouseAxes.Up;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            if (Input.GetAxis("MouseDown") == 1)
            {
                currentInputControl.mouseAxis = MouseAxes.Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            if (Input.GetAxis("MouseLeft") == 1)
            {
                currentInputControl.mouseAxis = MouseAxes.Left;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            if (Input.GetAxis("MouseRight") == 1)
            {
                currentInputControl.mouseAxis = MouseAxes.Right;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            if (Input.GetAxis("MouseScrollUp") == 3)
            {
                currentInputControl.mouseAxis = MouseAxes.ScrollUp;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
            if (Input.GetAxis("MouseScrollDown") == 3)
            {
                currentInputControl.mouseAxis = MouseAxes.ScrollDown;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.joyAxis = JoyAxes.None;
            }
        }
        //JOY
        if (currentInputControl.useJoyAxis)
        {
            //Joy Axis
            if (Input.GetAxis("JoystickUp") > 0.5)
            {
                currentInputControl.joyAxis = JoyAxes.Up;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("JoystickDown") > 0.5)
            {
                currentInputControl.joyAxis = JoyAxes.Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("JoystickLeft") > 0.5)
            {
                currentInputControl.joyAxis = JoyAxes.Left;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("JoystickRight") > 0.5)
            {
                currentInputControl.joyAxis = JoyAxes.Right;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            //Z = 3rd Axis


            if (Input.GetAxis("Joystick_3a") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.ZUp;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("Joystick_3b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.ZDown;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }

            if (Input.GetAxis("Joystick_4a") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Four_Up;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("Joystick_4b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Four_Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }

            if (Input.GetAxis("Joystick_5b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Five_Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            // Axes 6a and 5a are read only on Windows. Axis 6b and the rest are read on every
            // platform.
            if (isWindows)
            {
                if (Input.GetAxis("Joystick_6a") > 0.8)
                {
                    currentInputControl.joyAxis = JoyAxes.Six_Up;
                    CompleteKeyDetect();
                    currentInputControl.mouseButton = MouseButton.None;
                    currentInputControl.button = KeyCode.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                }
                if (Input.GetAxis("Joystick_5a") > 0.8)
                {
                    currentInputControl.joyAxis = JoyAxes.Five_Up;
                    CompleteKeyDetect();
                    currentInputControl.mouseButton = MouseButton.None;
                    currentInputControl.button = KeyCode.None;
                    currentInputControl.mouseAxis = MouseAxes.None;
                }
            }
            if (Input.GetAxis("Joystick_6b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Six_Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("Joystick_7a") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Seven_Up;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }

            if (Input.GetAxis("Joystick_7b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Seven_Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }

            if (Input.GetAxis("Joystick_8a") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Eight_Up;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
            if (Input.GetAxis("Joystick_8b") > 0.8)
            {
                currentInputControl.joyAxis = JoyAxes.Eight_Down;
                CompleteKeyDetect();
                currentInputControl.mouseButton = MouseButton.None;
                currentInputControl.button = KeyCode.None;
                currentInputControl.mouseAxis = MouseAxes.None;
            }
        }

        if (currentInputControl.useCheckbox)
        {
            // A checkbox needs no input: on the next Layout event it flips between CheckboxOn and
            // CheckboxOff, and the result is saved at once.
            if (Event.current.type == EventType.Layout)
            {
                if (currentInputControl.button == CheckboxOn)
                    currentInputControl.button = CheckboxOff;
                else
                    currentInputControl.button = CheckboxOn;
                CompleteKeyDetect();
            }
        }
    }

    /// <summary>
    /// Saves the control under inputCheckKey, logs the new button's integer code in debug builds,
    /// consumes the current event and ends capture. InputGrab may call this several times in one
    /// pass, and each later call saves the newer value.
    /// </summary>
    void CompleteKeyDetect()
    {
        CInput.SavePreference(inputCheckKey);
        if (Debug.isDebugBuild)
            Debug.Log(((int)CInput.inputs[inputCheckKey].button) + " was pressed");
        Event.current.Use();

        isWaitingForInput = false;
    }

    void Video()
    {
        GUILayout.Label("Video Settings");
        GUILayout.Space(10);
        // After Apply, only the confirmation is drawn. Choosing No, or letting the 10-second
        // deadline pass, reloads and reapplies the saved settings. Yes saves the applied ones.
        if (isCheckingSettings)
        {
            if (checkTimeout < Time.time)
                RevertVideoSettings();
            GUILayout.Label("Keep settings?");
            if (GUILayout.Button("Yes"))
            {
                VideoSettings.SaveSettings();
                isCheckingSettings = false;
            }
            GUILayout.Space(10);
            if (GUILayout.Button("No"))
            {
                RevertVideoSettings();
            }
            return;
        }

        videoScroll = GUILayout.BeginScrollView(videoScroll);

        GUILayout.Label("Resolution");
        Resolution res = VideoSettings.allResolutions[currentResIndex];
        // Each click moves to the next resolution and wraps to the first entry after the last one.
        if (GUILayout.Button(res.width + " x " + res.height))
        {
            currentResIndex++;
            if (currentResIndex >= VideoSettings.allResolutions.Length)
                currentResIndex = 0;
        }

        VideoSettings.settings.fullscreen = GUILayout.Toggle(VideoSettings.settings.fullscreen, "Fullscreen");

        GUILayout.Label("Texture Quality (0 is best)");
        // The slider runs from 3 down to 0, so moving it right lowers the limit toward the best
        // texture quality.
        VideoSettings.settings.masterTextureLimit = (int)GUILayout.HorizontalSlider(VideoSettings.settings.masterTextureLimit, 3, 0);
        GUILayout.Label(VideoSettings.settings.masterTextureLimit.ToString());
        GUILayout.Space(EGUI.SmallHeightSpacer);
        GUILayout.Label("Pixel Lights");
        VideoSettings.settings.pixelLightCount = (int)GUILayout.HorizontalSlider(VideoSettings.settings.pixelLightCount, 0, 4);
        GUILayout.Label("Antialiasing");

        // Snaps the slider to 0, 2, 4 or 8. For example, 1.5 truncates to 1 and becomes 2, while
        // 5.9 truncates to 5 and becomes 4.
        int currentClosestAaVal = (int)GUILayout.HorizontalSlider(VideoSettings.settings.antiAliasing, 0, 8);
        if (currentClosestAaVal < 1)
            currentClosestAaVal = 0;
        else if (currentClosestAaVal < 3)
            currentClosestAaVal = 2;
        else if (currentClosestAaVal < 6)
            currentClosestAaVal = 4;
        else
            currentClosestAaVal = 8;
        VideoSettings.settings.antiAliasing = currentClosestAaVal;
        GUILayout.Label(VideoSettings.settings.antiAliasing.ToString());

        GUILayout.Label("Anisotropic Filtering");
        GUILayout.Label(VideoSettings.settings.anisotropicFiltering.ToString());
        // The slider value from 0 to 2 is truncated and cast straight to the AnisotropicFiltering
        // enum.
        int currentAFVal = (int)GUILayout.HorizontalSlider((int)VideoSettings.settings.anisotropicFiltering, 0, 2);
        VideoSettings.settings.anisotropicFiltering = (AnisotropicFiltering)currentAFVal;

        GUILayout.Label("Vsync");
        VideoSettings.settings.vSyncCount = (int)GUILayout.HorizontalSlider(VideoSettings.settings.vSyncCount, 0, 2);

        if (GUILayout.Button("Apply"))
        {
            // The chosen resolution is copied into the settings only here, and confirmation opens
            // with a deadline 10 seconds after Time.time.
            VideoSettings.settings.resolution = VideoSettings.allResolutions[currentResIndex];
            VideoSettings.ApplyVideoSettings();
            isCheckingSettings = true;
            checkTimeout = Time.time + 10;
        }

        GUILayout.Space(20);

        GUILayout.FlexibleSpace();

        GUILayout.EndScrollView();
        if (GUILayout.Button("Back") || EscapePressed())
            currentMenu = Settings;
    }

    /// <summary>
    /// Reloads and reapplies the stored video settings, then resyncs the resolution index to the
    /// actual screen size, falling back to 0 as Start does.
    /// </summary>
    void RevertVideoSettings()
    {
        VideoSettings.LoadVideoSettings();
        VideoSettings.ApplyVideoSettings();
        currentResIndex = VideoSettings.allResolutions.ToList().FindIndex((r) => { return r.height == Screen.height && r.width == Screen.width; });
        if (currentResIndex == -1)
            currentResIndex = 0;
        isCheckingSettings = false;
    }

    void Audio()
    {
        GUILayout.Label("Music Settings");
        GUILayout.Space(10);
        GUILayout.Label("Music Volume");
        // Music volume is capped at 0.5 while master volume goes up to 1. Both are saved only when
        // leaving through Back or Escape.
        AudioSettings.settings.Music = GUILayout.HorizontalSlider(AudioSettings.settings.Music, 0, 0.5f);
        GUILayout.Label("Master Volume");
        AudioSettings.settings.Master = GUILayout.HorizontalSlider(AudioSettings.settings.Master, 0, 1);
        if (GUILayout.Button("Back") || EscapePressed())
        {
            AudioSettings.SaveSettings();
            currentMenu = Settings;
        }
    }
}
