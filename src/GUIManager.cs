/*
 * Runs the in-game HUD: it builds the immediate-mode HUD windows and loads extra GUI prefabs. Each
 * frame it updates the windows and draws them unless the menu is open; Escape opens the menu. The
 * component's enabled flag is the whole-GUI switch, because OnEnable and OnDisable show or hide
 * every registered GUI object, behaviour and the minimap. Server announcements sit in a static
 * list, count down in Update and are drawn centred with a shadow.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LoE.Data;
using LoE.Shared;
using UnityEngine;
using PNetU;

public class GUIManager : MonoBehaviour
{
    #region Public Members

    public GUISkin chatboxSkin;
    public GUISkin hotbarSkin;
    public GUISkin healthbarSkin;
    public GUISkin dialogSkin;
    public GUISkin equipmentSkin;
    public GUISkin contextMenuSkin;
    public GUISkin pbtEditorSkin;

    #endregion Public Members

    /// <summary>
    /// Set by Awake; a newer manager destroys the previous component and takes its place.
    /// </summary>
    private static GUIManager instance = null;

    /// <summary>
    /// HUD windows created in Awake; the hide helpers and OnGUI work over this list only.
    /// </summary>
    private List<HUDWindow> hudObjects = new List<HUDWindow>();

    [SerializeField]
    private MonoBehaviour[] secondaryGUIs;

    [SerializeField]
    private GameObject[] gameObjectsGUIs;

    private string[] GameObjectsToLoadFromResources = new string[] { "GUI/MinimapContainer" };
    private List<GameObject> GUIGameObjects = new List<GameObject>();

    private Vector2 scrollPos = Vector2.zero;

    public void Hide(params HUDWindow[] windows)
    {
        foreach (var w in windows)
            w.Hidden = true;
    }

    /// <summary>
    /// Windows not passed in are hidden, but the ones passed in keep their current state and are
    /// not unhidden.
    /// </summary>
    public void HideAllExcept(params HUDWindow[] windows)
    {
        foreach (var w in hudObjects)
        {
            if (!windows.Contains(w))
                w.Hidden = true;
        }
    }

    public void UnHideAll()
    {
        foreach (var w in hudObjects)
            w.Hidden = false;
    }

    public static GUIManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Windows receive their skins and are registered before their own Awake runs. Each resource
    /// prefab is instantiated under this object so it can be toggled with the GUI.
    /// </summary>
    public void Awake()
    {
        if (instance)
            Destroy(instance);

        instance = this;

        var dBox = new DialogBox();
        var shopBox = new ShopBox();
        var notificationBox = new NotificationBox();
        var equipBox = new EquipmentBox();
        var interactMenu = new InteractMenu();

        NavEditor.IsShowing = false;
        PBTEditor.Instance.Hide();
		
        dBox.skin = dialogSkin;
        equipBox.skin = equipmentSkin;
        interactMenu.skin = contextMenuSkin;

        hudObjects.Add(dBox);
        hudObjects.Add(shopBox);
        hudObjects.Add(interactMenu);
        hudObjects.Add(equipBox);
        hudObjects.Add(notificationBox);

        hudObjects.ForEach(item => item.Awake());

        foreach (string resourcePath in GameObjectsToLoadFromResources)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
            go.transform.parent = transform;
            GUIGameObjects.Add(go);
        }
    }

    /// <summary>
    /// The toggle key flips enabled, which runs EnableGUI or DisableGUI. Setting enabled to false
    /// afterwards starts with the GUI hidden, and the serialized styles are copied into the static
    /// fields that the drawing code reads.
    /// </summary>
    public void Start()
    {
        KeyCallback.Instance.RegisterToKey("ToggleGUI", KeyEvent.Up, () =>
        {
            enabled = !enabled;
        });

        hudObjects.ForEach(item => item.Start());
        
        enabled = false;
        _announceBackStyle = announceBackStyle;
        _announceStyle = announceStyle;
    }

    public void Update()
    {
        hudObjects.ForEach(item => item.Update());
        NavEditor.Instance.Update();

        // The index steps back after a removal so the item shifted into that slot is not skipped.
        // Update only runs while enabled, so timers pause while the GUI is off.
        for (int i = 0; i < GUIManager.announcements.Count; i++)
        {
            GUIManager.announcements[i].time -= Time.deltaTime;
            if (GUIManager.announcements[i].time <= 0)
                GUIManager.announcements.RemoveAt(i--);
        }

    }

    /// <summary>
    /// Empty or destroyed array entries are skipped by the null checks; EnableGUI mirrors this step
    /// for step.
    /// </summary>
    public void DisableGUI()
    {
        foreach (GameObject go in GUIGameObjects)
            if (go)
                go.SetActive(false);

        foreach (MonoBehaviour mono in secondaryGUIs)
            if (mono)
                mono.enabled = false;

        foreach (GameObject go in gameObjectsGUIs)
            if (go)
                go.SetActive(false);

        enabled = false;
        MinimapCamera.Instance.HideMinimap();
    }

    public void EnableGUI()
    {
        foreach (GameObject go in GUIGameObjects)
            if (go)
                go.SetActive(true);

        foreach (MonoBehaviour mono in secondaryGUIs)
            if (mono)
                mono.enabled = true;

        foreach (GameObject go in gameObjectsGUIs)
            if (go)
                go.SetActive(true);

        enabled = true;
        MinimapCamera.Instance.ShowMinimap();
    }

    /// <summary>
    /// Ties the enabled flag to showing the whole GUI; the enabled assignment inside DisableGUI and
    /// EnableGUI sets the value it already holds.
    /// </summary>
    void OnDisable()
    {
        DisableGUI();
    }

    void OnEnable()
    {
        EnableGUI();
    }

    void OnGUI()
    {
        // The hot control is recorded only on Repaint, so LastHotControl exposes the value from
        // the last painted frame.
        if (Event.current.type == EventType.Repaint)
            LastHotControl = GUIUtility.hotControl;
        GUI.depth = 16384;

        if (!Menu.Instance.isOpen)
        {
            foreach (HUDWindow item in hudObjects)
                if (!item.Hidden)
                    item.OnDraw();

            NavEditor.Instance.DrawGUI();
            PBTEditor.Instance.DrawGUI();
        }
        // Escape opens the menu only while it is closed, and the key event is consumed so no other
        // GUI code handles it.
        if (!Menu.Instance.isOpen && EscapePressed())
        {
            Menu.Instance.Open();
            CInput.DisableAll();
        }

        DrawServerAnnouncements();
    }

    bool EscapePressed()
    {
        var escKeyPressed = Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyDown;
        if (escKeyPressed)
            Event.current.Use();
        return escKeyPressed;
    }

    public static int LastHotControl
    {
        get;
        private set;
    }

    /// <summary>
    /// Newest first, because Announce inserts at index 0; times are seconds counted down by Update.
    /// </summary>
    private static List<Announcement> announcements = new List<Announcement>();

    private class Announcement
    {
        public string message;
        public float time;
    }

    private class AnnouncementNotification : Notification
    {
        public AnnouncementNotification(Announcement a)
        {
            Title = "Announcement";
            Message = a.message;
            Icon = Resources.Load("img/notif/icons/announcement") as Texture2D;
            PopupTime = a.time;
        }
    }

    /// <summary>
    /// The same Announcement object goes to the notification, which copies its message and time
    /// when it is constructed.
    /// </summary>
    public static void Announce(string message, float time)
    {
        var announcment = new Announcement { message = message, time = time };
        announcements.Insert(0, announcment);
        NotificationQueue.Add(new AnnouncementNotification(announcment));
    }

    [SerializeField]
    private GUIStyle announceBackStyle;

    [SerializeField]
    private GUIStyle announceStyle;

    private static GUIStyle _announceBackStyle;
    private static GUIStyle _announceStyle;

    private void DrawServerAnnouncements()
    {
        // Font size follows the screen height, e.g. 1080 pixels gives 54.
        if (_announceBackStyle != null)
            _announceBackStyle.fontSize = Screen.height / 20;
        if (_announceStyle != null)
            _announceStyle.fontSize = Screen.height / 20;

        // Shadow offset, 2.7 pixels at a 1080 height: the back style is drawn first, then the
        // front label shifted up and left by this amount.
        float offset = (Screen.height / 400f);

        for (int i = 0; i < announcements.Count; i++)
        {
            // Layout reserves a rect up to 60% of the screen wide for each message; the rect is
            // then centred horizontally and pushed down by 15% of the height.
            var rect = GUILayoutUtility.GetRect(new GUIContent(announcements[i].message), _announceStyle, GUILayout.Width(Screen.width * 0.6f));
            rect.x += Screen.width / 2 - rect.width / 2;
            rect.y += Screen.height * 0.15f;
            GUI.Label(rect, announcements[i].message, _announceBackStyle);
            rect.x -= offset;
            rect.y -= offset;
            GUI.Label(rect, announcements[i].message, _announceStyle);
        }
    }
}
