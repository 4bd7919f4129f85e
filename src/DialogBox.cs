/*
 * Runs a two-sided conversation window: each incoming message becomes an Actor that is matched by
 * display name to the left or right slot, and the slot that did not speak last is replaced by a
 * new speaker. Each actor gets either a 2D emotion texture or a disabled orthographic camera aimed
 * at its model, and OnHUD draws both panels with paged text, a bouncing next marker and an
 * optional choice picker. leftActor, rightActor, lastActor, dialogOptions and
 * displayOptionsAllowed are shared between the message handlers and the drawing code. Clicks go
 * back over Net.RPC, and ServerEndedDialog disposes the actors and re-enables input.
 */
using UnityEngine;
using System;
using PNetU;
using PNet;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using NetworkView = PNetU.NetworkView;

/// <summary>
/// Styles are resolved from the skin on the first dialog draw, so the layout code in Update and
/// OnHUD depends on that draw having happened.
/// </summary>
public class DialogBox : HUDWindow
{
    /// <summary>
    /// Height-to-width ratio of the avatar area (about 0.62); OnHUD and DrawActor use it and its
    /// inverse 825/512 to size avatars.
    /// </summary>
    public const float pixAspect = 512F/825F;
    /// <summary>
    /// Set in Awake; the last DialogBox to wake becomes the shared instance.
    /// </summary>
    public static DialogBox Instance;
    
    private Actor leftActor;
    private Actor rightActor;
    /// <summary>
    /// The current speaker; it always refers to leftActor, rightActor or null, and DrawActor greys
    /// out every actor that is not it.
    /// </summary>
    private Actor lastActor;

    private GUIStyle circleStyle;
    private GUIStyle overlayStyle;
    private GUIStyle avatarBaseStyle;
    private GUIStyle dialogBackground;
    private GUIStyle choiceBackground;
    private GUIStyle dialogStyle;
    public GUIStyle edgesStyle;
    public GUIStyle nameLabelStyle;
    public GUIStyle nextDialogButton;
    public GUIStyle choiceTabStyle;
    public GUIStyle choiceOverlayStyle;
    public GUIStyle nextArrowStyle;
    public GUIStyle prevArrowStyle;
    public GUIStyle brightNextBackStyle;
    public GUIStyle dullNextBackStyle;
    int choiceIndex = 0;
    /// <summary>
    /// An empty array, never null, means there are no choices; SetDialogMessage and
    /// ServerEndedDialog reset it to empty.
    /// </summary>
    private string[] dialogOptions = new string[0];
    private bool isInDialog;
    private bool focusWindowThisFrame;
    /// <summary>
    /// Cleared by DrawActor while the current speaker still has pages left, so choices only appear
    /// once its last page is shown.
    /// </summary>
    private bool displayOptionsAllowed = true;
    /// <summary>
    /// One GUIContent per option, all sharing a single empty instance, so the selection tabs show
    /// no text.
    /// </summary>
    private GUIContent[] choiceTabContents;

    /// <summary>
    /// Equality goes only by DisplayName, so two messages from the same speaker with different full
    /// names or emotions count as the same actor.
    /// </summary>
    public class Actor : IEquatable<Actor>
    {
        public string Name;
        public string DisplayName;
        public string Dialog;
        public Transform CameraTarget;
        public Transform Transform;
        public Camera Camera;
        Emotions _emotion;
        public NetworkView NetworkView;
        public Texture2D Texture;
        /// <summary>
        /// Character index in Dialog where the page on screen starts.
        /// </summary>
        public int DialogPosition;
        /// <summary>
        /// Character count of the page on screen; 0 means not yet measured, and DrawActor then
        /// measures it.
        /// </summary>
        public int DialogDisplayLength;

        public Actor(string npcName, string dialog, Emotions emotion, NetworkView npcNetView)
        {
            Name = npcName;
            // Takes the shortest prefix followed by an underscore, letters and another underscore,
            // so "Guard_blue_2" gives "Guard"; a name without that pattern is kept whole.
            var displayNameMatch = System.Text.RegularExpressions.Regex.Match(Name, @"[\s\S]+?(?=_[a-zA-Z]+_)");
            DisplayName = displayNameMatch.Success ? displayNameMatch.Value : Name;
            Dialog = dialog;
            _emotion = emotion;
            NetworkView = npcNetView;
        }

        public bool Equals(Actor other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static Equals used by the operators handles null on either side before reaching
            // this method.
            return string.Equals(DisplayName, other.DisplayName);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Actor);
        }

        /// <summary>
        /// Takes the new text and emotion from a freshly built actor for the same speaker, keeping
        /// this actor's camera and transform.
        /// </summary>
        public void Update(Actor actor)
        {
            Dialog = actor.Dialog;
            // Resetting both counters makes DrawActor re-measure the first page of the new text.
            DialogPosition = 0;
            DialogDisplayLength = 0;
            // Only a 2D avatar (Texture set) is swapped, and only when the emotion changed;
            // camera-based actors keep their camera.
            if (Texture != null && _emotion != actor._emotion)
            {
                UEx.Resources.UnloadAsset(Texture);
                Texture = Get2DAvatar(Name, actor._emotion);
            }
            _emotion = actor._emotion;
        }

        public Emotions Emotion
        {
            get { return _emotion; }
        }

        /// <summary>
        /// Undoes UpdateDialogAvatar: destroys the dialog camera, returns the model from layer 17
        /// to layer 8 and unloads the texture.
        /// </summary>
        public void Dispose()
        {
            if (Camera != null)
                GameObject.Destroy(Camera.gameObject);
            Name = string.Empty;
            DisplayName = string.Empty;
            Dialog = string.Empty;
            CameraTarget = null;
            Camera = null;
            _emotion = Emotions.none;
            NetworkView = null;
            if (Transform != null)
                Transform.ChangeLayersRecursively(8);
            Transform = null;
            UEx.Resources.UnloadAsset(Texture);
            Texture = null;
            DialogPosition = 0;
            DialogDisplayLength = 0;
        }
            
        public static bool operator ==(Actor left, Actor right)
        {
            // Resolves to object.Equals, which is true for two nulls, false for one null, and
            // otherwise calls Equals(Actor).
            return Equals(left, right);
        }
            
        public static bool operator !=(Actor left, Actor right)
        {
            return !Equals(left, right);
        }
    }

    public static Dictionary<string, Transform> NPCByName = new Dictionary<string, Transform>();

    /// <summary>
    /// Starts with a window 100 pixels smaller than the screen on each axis and centred; Update
    /// later recomputes this from the edges style.
    /// </summary>
    public override void Awake()
    {
        Instance = this;
        hudWindowName = string.Empty;
        hudHeight = Screen.height - 100;
        hudWidth = Screen.width - 100;
        // Height is capped at 1280, while width is left uncapped.
        hudHeight = Mathf.Clamp(hudHeight, 0, 1280);
        hudX = (Screen.width - hudWidth) / 2;
        hudY = (Screen.height - hudHeight) / 2;
        hudIsActive = false;
    }

    /// <summary>
    /// Tries "Dialog Avatars/&lt;name&gt;/&lt;emotion&gt;" and keeps stepping down the fallback
    /// tree until a texture loads; after failing at Emotions.none it logs an error and returns
    /// null.
    /// </summary>
    public static Texture2D Get2DAvatar(string ponyName, Emotions emotion)
    {
        // Lower-cases the name and strips spaces, tabs, line breaks and dots at both ends, so it
        // matches the folder names Use2DAvatar probes.
        string sanitizedPonyName = ponyName.ToLowerInvariant().Trim(' ', '\t', '\r', '\n', '.');
        var emotionToTry = emotion;
        Texture2D avatar = null;
        while (avatar == null)
        {
            avatar = UEx.Resources.Load<Texture2D>("Dialog Avatars/" + sanitizedPonyName + "/" + EmotionFallbackTree.LookupString(emotionToTry));
            if(avatar == null)
            {
                if(emotionToTry == Emotions.none)
                {
                    Debug.LogError("Could not find any fallbacks or neutral for pony <"+sanitizedPonyName+">. This should never happen, as it should have used 3d instead");
                    break;
                }
                emotionToTry = EmotionFallbackTree.GetFallbackEmotion(emotionToTry);
            }
        }
        return avatar;
    }

    /// <summary>
    /// Probes only the neutral texture; a null result is how UpdateDialogAvatar decides to use a 3D
    /// camera instead.
    /// </summary>
    public static bool Use2DAvatar(string ponyName, out Texture2D neutralAvatar)
    {
        string sanitizedPonyName = ponyName.ToLowerInvariant().Trim(' ', '\t', '\r', '\n', '.');
        string resourcePath = "Dialog Avatars/" + sanitizedPonyName + "/neutral";
        neutralAvatar = UEx.Resources.Load<Texture2D>(resourcePath);
        return neutralAvatar != null;
    }

    /// <summary>
    /// Input stays disabled from here until ServerEndedDialog re-enables it.
    /// </summary>
    public void BeginDialog()
    {
        isInDialog = true;
        CInput.DisableAll();
    }

    /// <summary>
    /// Finds the actor's scene transform, first from its network view and then from NPCByName by
    /// display name, then prepares its portrait.
    /// </summary>
    public static void UpdateDialogAvatar(ref Actor actor)        
    {
        Transform actorTrans;
        if (actor.NetworkView != null)
        {
            actorTrans = actor.NetworkView.transform;
            actor.Transform = actorTrans;
        }
        else if (NPCByName.TryGetValue(actor.DisplayName, out actorTrans))
        {
            actor.Transform = actorTrans;
        }
        else
        {
            Debug.LogWarning("Could not find npc " + actor.DisplayName);
        }

        // The out parameter writes the neutral texture straight into actor.Texture, so a non-null
        // result leaves a usable texture even before the emotion lookup below.
        if(!Use2DAvatar(actor.Name, out actor.Texture))
        {
            // Starts aiming at the model root and switches to the eye bone when an EyeSolver is
            // present.
            actor.CameraTarget = actor.Transform;
            // actor.Transform is null here when no network view or named NPC was found; the camera
            // is then built without a target.
            EyeSolver eyeSolver = actor.Transform != null ? actor.Transform.GetComponent<EyeSolver>() : null;
            if (eyeSolver)
            {
                actor.CameraTarget = eyeSolver.EyeLookBone;
            }
            GameObject go = new GameObject("Dialog Camera");
            actor.Camera = go.AddComponent<Camera>();
            Transform cameraTransform = go.transform;
            // Parenting the camera to the model makes the fixed local offset and angle follow the
            // model wherever it stands.
            cameraTransform.parent = actor.Transform;
            cameraTransform.localPosition = new Vector3(-0.4451916F, 0.8298562F, 0.5193537F);
            cameraTransform.localEulerAngles = new Vector3(0F, 131.1f, 0F);
            if (actor.Transform != null)
                actor.Transform.ChangeLayersRecursively(17);
            actor.Camera.orthographic = true;
            actor.Camera.cullingMask = (1 << 17);
            // Clearing nothing makes the model render over the GUI rectangle that DrawActor
            // assigns without wiping what is already drawn there.
            actor.Camera.clearFlags = CameraClearFlags.Nothing;
            actor.Camera.backgroundColor = XKCDColors.LightGrey;
            actor.Camera.orthographicSize = 0.49f;
            actor.Camera.farClipPlane = 1.5f;
            actor.Camera.nearClipPlane = 0.05f;
            actor.Camera.depth = 2;
            // Left disabled until DrawActor enables it and gives it a pixel rectangle.
            actor.Camera.enabled = false;
        } 
        else
        {
            actor.Texture = Get2DAvatar(actor.Name, actor.Emotion);
        } 
    }

    /// <summary>
    /// Replaces the choices and returns the selection to the first one.
    /// </summary>
    public void SetDialogOptions(string[] options)
    {
        dialogOptions = options;
        choiceIndex = 0;
        GUIContent cache = new GUIContent();
        choiceTabContents = new GUIContent[dialogOptions.Length];
        for (int i = 0; i < choiceTabContents.Length; i++)
        {
            choiceTabContents[i] = cache;
        }
    }

    /// <summary>
    /// Builds an actor for the message and assigns it to a slot; options are cleared, so choices
    /// have to be set again after each message.
    /// </summary>
    public void SetDialogMessage(string dialog, string npcName, Emotions emotion = Emotions.none, NetworkView npcNetView = null)
    {
        Actor actor = new Actor(npcName, dialog, emotion, npcNetView);
        dialogOptions = new string[0];
        focusWindowThisFrame = true;

        // A returning speaker keeps its slot and becomes the current speaker, with text and
        // emotion updated in place.
        if (leftActor == actor)
        {
            if (lastActor == leftActor)
            {
                leftActor.Update(actor);
            }
            else
            {
                leftActor.Update(actor);
                lastActor = leftActor;
            }
        }
        else if (rightActor == actor)
        {
            if (lastActor == rightActor)
            {
                rightActor.Update(actor);
            }
            else
            {
                rightActor.Update(actor);
                lastActor = rightActor;
            }
        }
        else
        {
            // The first speaker goes to the right; after that a new speaker replaces whichever
            // slot did not speak last. Example: A goes right, B goes left because A spoke last,
            // then C replaces A on the right because B spoke last.
            if (lastActor == null && rightActor == null)
            {
                rightActor = actor;
            }
            else if (lastActor == leftActor)
            {
                if (rightActor != null)
                    rightActor.Dispose();
                rightActor = actor;
            }
            else
            {
                if (leftActor != null)
                    leftActor.Dispose();
                leftActor = actor;
            }

            // Only new actors get a transform and avatar; updated actors keep the ones they
            // already have.
            UpdateDialogAvatar(ref actor);

            lastActor = actor;
        }
    }

    /// <summary>
    /// Disposing both actors destroys their cameras and restores their model layers before the
    /// references are dropped.
    /// </summary>
    public void ServerEndedDialog()
    {
        dialogOptions = new string[0];
        lastActor = null;
        if (leftActor != null)
            leftActor.Dispose();
        if (rightActor != null)
            rightActor.Dispose();
        leftActor = null;
        rightActor = null;
        CInput.QuickEnable();
        isInDialog = false;
    }

    /// <summary>
    /// Keeps Awake's geometry until edgesStyle is set, which CalculateGUIPositions does on the
    /// first dialog draw.
    /// </summary>
    public override void Update()
    {
        if (edgesStyle == null) return;

        hudHeight = Screen.height - edgesStyle.margin.vertical;
        hudHeight = Mathf.Clamp(hudHeight, 0, 1280);
        hudWidth = Screen.width - edgesStyle.margin.horizontal;
        hudX = (Screen.width - hudWidth) / 2;
        hudY = (Screen.height - hudHeight) / 2;
        // Splitting the dialog window in half vertically
        hudY = (int)(hudY * 0.5f);
    }

    /// <summary>
    /// Draws nothing outside a dialog; otherwise darkens the whole screen and draws the dialog
    /// window through the hudWindow callback.
    /// </summary>
    public override void OnDraw()
	{
		if (!isInDialog) return;
        
        GUI.skin = skin;

		// A new message sets this flag so the window takes focus once, not on every frame.
		if(focusWindowThisFrame) 
        {
			GUI.FocusWindow( hudId );
			focusWindowThisFrame = false;
		}
        
        // Show a dark overlay on everything behind the dialog window to help grab the player's attention.
        GUI.DrawTexture(new Rect(0f,0f, Screen.width, Screen.height), skin.GetStyle("darken").normal.background);
        
        GUI.Window( hudId, hudWindowRect, hudWindow, hudWindowName);
    }

    /// <summary>
    /// Resolves every style once by name through GUIStyle's implicit conversion from string, which
    /// looks it up in the current GUI.skin; circleStyle acts as the done flag.
    /// </summary>
    void CalculateGUIPositions()
    {
        if (circleStyle != null) return;

        circleStyle = "circle";
        overlayStyle = "windowoverlay";
        avatarBaseStyle = "basestyle";
        dialogBackground = "back1";
        choiceBackground = "back2";
        dialogStyle = "dialog";
        edgesStyle = "edges";
        nameLabelStyle = "namelabel";
        nextDialogButton = "nextButton";
        choiceTabStyle = "choiceTab";
        choiceOverlayStyle = "choiceOverlay";
        nextArrowStyle = "nextArrow";
        prevArrowStyle = "prevArrow";
        brightNextBackStyle = "brightNextBack";
        dullNextBackStyle = "dullNextBack";
    }
    
    /// <summary>
    /// Splits the window into an avatar band of height dialogPixHeight, text panels below it and an
    /// optional choice picker below those.
    /// </summary>
    protected override void OnHUD()
    {
        if (!isInDialog) return;

        CalculateGUIPositions();
        
        float subAreaSize = hudWidth / (2f);
        // With two actors each panel is half the width, otherwise the full width. Example:
        // hudWidth 1000 gives 500 × 0.62 ≈ 310 with two actors, or 620 clamped to 512 with one.
        float dialogPixHeight = leftActor == null || rightActor == null ? hudWidth * pixAspect : subAreaSize * pixAspect;
        dialogPixHeight = Mathf.Clamp(dialogPixHeight, 0, 512);
        // Keeps 266 pixels for text and choices. Example: hudHeight 700 with 512 gives 778 > 700,
        // so the band shrinks to 434; its width at that height (about 699) is not below 500, so
        // 434 stands.
        if (dialogPixHeight + 266 > hudHeight)
        {
            dialogPixHeight = hudHeight - 266;
            float x = dialogPixHeight * (825F / 512F);
            if (x < subAreaSize)
            {
                dialogPixHeight = x * pixAspect;
            }
        }
        // Text panel height is half of what remains, but no less than the overlay border and no
        // more than two thirds of what remains; for 700 and 310 that gives about 195.
        float dialogHeight = Mathf.Clamp((hudHeight - dialogPixHeight) / 2, overlayStyle.border.vertical, ((hudHeight - dialogPixHeight) / 1.5f));

        bool pressedNext = false;
        // Only the both-slots and right-only layouts are drawn; SetDialogMessage always fills the
        // right slot first.
        if (leftActor != null && rightActor != null)
        {
            pressedNext |= DrawActor(leftActor, new Rect(0, dialogPixHeight, subAreaSize, dialogHeight));
            pressedNext |= DrawActor(rightActor, new Rect(subAreaSize, dialogPixHeight, subAreaSize, dialogHeight));
        }
        else if (rightActor != null && leftActor == null)
        {
            pressedNext |= DrawActor(rightActor, new Rect(0, dialogPixHeight, hudWidth, dialogHeight));
        }
        GUI.color = Color.white;
        
        // DrawActor reports a click on a fully shown text, which the server receives as RPC 11;
        // options are allowed again afterwards.
        if (pressedNext)
        {
            Net.RPC(11);
            displayOptionsAllowed = true;
        }

        if (dialogOptions.Length > 0 && displayOptionsAllowed)
        {
            // Places the picker centred on the middle of the window. Example: subAreaSize 500
            // gives a width of clamp(250, 400, 520) = 400 starting at x 300.
            int optionsY = (int)(dialogPixHeight + dialogHeight + choiceOverlayStyle.margin.top);
            int optionsHeight = Mathf.Clamp(hudHeight - optionsY, 133, 200);
            float optionWidth = Mathf.Clamp(subAreaSize / 2f, 400, subAreaSize + 20);
            Rect optionsRect = new Rect(subAreaSize - optionWidth / 2, optionsY, optionWidth, optionsHeight);
            int supravertMargin = choiceOverlayStyle.margin.vertical;
            GUI.BeginGroup(optionsRect);
            if (dialogOptions.Length > 1)
            {
                // Height reserved under the choice background for the selection tabs.
                float tabBottomSpace = choiceTabStyle.fixedHeight - supravertMargin + choiceTabStyle.margin.vertical;
                Rect backgroundRect = new Rect(
                    choiceBackground.margin.left + choiceOverlayStyle.padding.left,
                    choiceBackground.margin.top + choiceOverlayStyle.padding.top,
                    optionsRect.width - choiceBackground.margin.horizontal - choiceOverlayStyle.padding.horizontal,
                    optionsRect.height - choiceBackground.margin.vertical - tabBottomSpace - choiceOverlayStyle.padding.vertical);
                GUI.DrawTexture(backgroundRect, choiceBackground.normal.background);

                GUIStyle scrollArrowBackground;
                Texture arrowTex;
                // The previous arrow looks bright only when it can move the selection; clicking it
                // at index 0 does nothing.
                if (choiceIndex > 0)
                {
                    scrollArrowBackground = brightNextBackStyle;
                    arrowTex = prevArrowStyle.onNormal.background;
                }
                else
                {
                    scrollArrowBackground = dullNextBackStyle;
                    arrowTex = prevArrowStyle.normal.background;
                }
                if (GUI.Button(new Rect(backgroundRect.x, backgroundRect.y, nextArrowStyle.fixedWidth, backgroundRect.height), arrowTex, scrollArrowBackground))
                {
                    if (choiceIndex > 0)
                        choiceIndex--;
                }
                if (choiceIndex < dialogOptions.Length - 1)
                {
                    scrollArrowBackground = brightNextBackStyle;
                    arrowTex = nextArrowStyle.onNormal.background;
                }
                else
                {
                    scrollArrowBackground = dullNextBackStyle;
                    arrowTex = nextArrowStyle.normal.background;
                }
                if (GUI.Button(new Rect(backgroundRect.xMax - nextArrowStyle.fixedWidth, backgroundRect.y, nextArrowStyle.fixedWidth, backgroundRect.height), arrowTex, scrollArrowBackground))
                {
                    if (choiceIndex < dialogOptions.Length - 1)
                        choiceIndex++;
                }
                Rect choiceWhackRect;
                if (dialogOptions.Length == 1)
                    choiceWhackRect = new Rect(backgroundRect.x, backgroundRect.y, backgroundRect.width, backgroundRect.height);
                else
                    choiceWhackRect = new Rect(backgroundRect.x + choiceBackground.padding.left, backgroundRect.y + choiceBackground.padding.top, backgroundRect.width - choiceBackground.padding.horizontal, backgroundRect.height - choiceBackground.padding.vertical);
                // FindFittingFontSize changes skin.button.fontSize while searching, so the
                // original size is saved and restored after drawing the button.
                int startSize = skin.button.fontSize;
                int size = FindFittingFontSize(choiceWhackRect, skin.button, dialogOptions[choiceIndex], 20, 1);
                skin.button.fontSize = size;
                if (GUI.Button(choiceWhackRect, dialogOptions[choiceIndex]))
                {
                    // Sends the chosen index as RPC 12, then resets the selection for the next set
                    // of choices.
                    Net.RPC(12, new IntSerializer(choiceIndex));
                    choiceIndex = 0;
                }
                skin.button.fontSize = startSize;
                GUI.Box(new Rect(
                    choiceOverlayStyle.margin.left,
                    0,
                    optionsRect.width - choiceOverlayStyle.margin.horizontal,
                    optionsRect.height - supravertMargin - choiceTabStyle.fixedHeight - choiceTabStyle.margin.vertical),
                            string.Empty, choiceOverlayStyle);
                
                // Draw tabs
                float tabsWidth = (choiceTabStyle.fixedWidth+choiceTabStyle.margin.horizontal) * dialogOptions.Length;
                // One tab per option in a single row centred in the group; clicking a tab replaces
                // choiceIndex directly.
                choiceIndex = GUI.SelectionGrid(new Rect(optionWidth / 2 - tabsWidth / 2, optionsHeight - choiceTabStyle.fixedHeight - choiceTabStyle.margin.bottom,
                                                                                tabsWidth, choiceTabStyle.fixedHeight),
                                                    choiceIndex, choiceTabContents, dialogOptions.Length, choiceTabStyle);
                
            }
            else 
            {
                // With one option there are no arrows or tabs, so the button fills the whole
                // background.
                Rect choiceWhackRect = new Rect(
                    choiceBackground.margin.left + choiceOverlayStyle.padding.left,
                    choiceBackground.margin.top + choiceOverlayStyle.padding.top,
                    optionsRect.width - choiceBackground.margin.horizontal - choiceOverlayStyle.padding.horizontal,
                    optionsRect.height - choiceBackground.margin.vertical - choiceOverlayStyle.padding.vertical);
                GUI.DrawTexture(choiceWhackRect, choiceBackground.normal.background);
                int startSize = skin.button.fontSize;
                int size = FindFittingFontSize(choiceWhackRect, skin.button, dialogOptions[choiceIndex], 20, 1);
                skin.button.fontSize = size;
                if (GUI.Button(choiceWhackRect, dialogOptions[choiceIndex]))
                {
                    Net.RPC(12, new IntSerializer(choiceIndex));
                    choiceIndex = 0;
                }
                skin.button.fontSize = startSize;
                GUI.Box(new Rect(
                    choiceOverlayStyle.margin.left,
                    0,
                    optionsRect.width - choiceOverlayStyle.margin.horizontal,
                    optionsRect.height - supravertMargin),
                            string.Empty, choiceOverlayStyle);
            }
            GUI.EndGroup();
        }
    }
    /// <summary>
    /// Draws one actor's portrait above its panel, then its paged text and name, and returns true
    /// only when the text was clicked while its last page was showing.
    /// </summary>
    public bool DrawActor(Actor actor, Rect dialogArea)
    {
        GUI.color = lastActor != actor ? Color.gray : Color.white;
        // Changes the shared skin's label colour, so whatever draws labels after this uses the
        // last actor's colour.
        GUI.skin.label.normal.textColor = lastActor != actor ? XKCDColors.ColorTranslator.FromHtml("#373C60") : Color.black;

        // The portrait fills the whole band above the panel, since the panel's top y equals the
        // band height.
        float avatarHeight = dialogArea.y;
		if (actor.Texture != null)
        {
            float avatarWidth = (float)actor.Texture.width / actor.Texture.height * avatarHeight;
            // Texture coordinates (1,0,-1,1) mirror the left actor horizontally so both portraits
            // face the middle.
            if (actor == leftActor)
                GUI.DrawTextureWithTexCoords(new Rect(dialogArea.x + (dialogArea.width - avatarWidth) / 2, dialogArea.y - avatarHeight, avatarWidth, avatarHeight), actor.Texture, new Rect(1, 0, -1, 1));
            else
                GUI.DrawTexture(new Rect(dialogArea.x + (dialogArea.width - avatarWidth) / 2, dialogArea.y - avatarHeight, avatarWidth, avatarHeight), actor.Texture, ScaleMode.ScaleToFit);

            float oldWidth = dialogArea.width;
            dialogArea.width = avatarWidth;
            // Narrows the text panel to the portrait's width, centred under it.
            dialogArea.x = (oldWidth - dialogArea.width) / 2 + dialogArea.x;
        }

        else if (actor.Camera)
        {
            float avatarWidth = (825F / 512F) * avatarHeight;
            actor.Camera.enabled = true;

            // Same 825:512 area as a 2D avatar, centred over the panel.
            Rect pixelRect = new Rect(dialogArea.x + (dialogArea.width - avatarWidth) / 2, dialogArea.y - avatarHeight, avatarWidth, avatarHeight);

            Vector2 guiPosition = GUIUtility.GUIToScreenPoint(new Vector2(pixelRect.xMin, pixelRect.yMax));
            // Camera pixel rectangles start at the bottom-left with y going up, so the GUI
            // bottom-left corner is converted to screen space and flipped against Screen.height.
            actor.Camera.pixelRect = new Rect(guiPosition.x, Screen.height - guiPosition.y, pixelRect.width, pixelRect.height);
            float oldWidth = dialogArea.width;
            dialogArea.width = avatarWidth;
            dialogArea.x = (oldWidth - dialogArea.width) / 2 + dialogArea.x;

        }
		
        Texture2D backgroundTex = dialogBackground.normal.background;
        // Texture coordinates larger than 1 tile the background at its native pixel size instead
        // of stretching it.
        GUI.DrawTextureWithTexCoords(dialogArea, backgroundTex, new Rect(0, 0, dialogArea.width / backgroundTex.width,
                                                                             dialogArea.height / backgroundTex.height));
        if (actor.DialogDisplayLength == 0)
        {
            CalculateDialogDisplay(dialogArea, ref actor);
        }
        // The whole panel is a button showing only the current page of text.
        bool clickedDialogText = GUI.Button(dialogArea, actor.Dialog.Substring(actor.DialogPosition, actor.DialogDisplayLength), overlayStyle);

        bool allVisible = actor.DialogPosition + actor.DialogDisplayLength >= actor.Dialog.Length;
        if (actor == lastActor)
        {
            // The next marker is shown while pages remain, or when there are no choices to move on
            // to.
            if (!allVisible || dialogOptions.Length == 0)
            {
                displayOptionsAllowed = false;
                GUI.Box(new Rect(dialogArea.xMax - overlayStyle.border.right - nextDialogButton.margin.right,
                                    dialogArea.yMax - overlayStyle.border.bottom - nextDialogButton.margin.bottom 
                                        - Mathf.Abs(Mathf.Sin(Time.time * 2) * (nextDialogButton.fixedHeight * 0.5f)), nextDialogButton.fixedWidth, nextDialogButton.fixedHeight),
                    string.Empty, nextDialogButton);

                // Clicking moves on to the next page and measures it at once, so the new page is
                // shown in the same frame.
                if(clickedDialogText && !allVisible) 
                {
                    actor.DialogPosition += actor.DialogDisplayLength;
                    CalculateDialogDisplay(dialogArea, ref actor);
                }
            }
            else 
            {
                displayOptionsAllowed = true;
            }
        }
		
		GUIContent name = new GUIContent(actor.DisplayName);
        Vector2 nameSize = nameLabelStyle.CalcSize(name);
        // The left actor's name sits at its panel's right edge and the right actor's at its left
        // edge, both centred on the panel's top border.
        float nameX = actor == leftActor ? dialogArea.xMax - nameSize.x - nameLabelStyle.margin.right : dialogArea.x + nameLabelStyle.margin.left;
        GUI.Label(new Rect(nameX, dialogArea.y - nameSize.y / 2, nameSize.x, nameSize.y), name, nameLabelStyle);
        return clickedDialogText && allVisible;
    }

    /// <summary>
    /// Measures how much of the rest of the dialog fits in the panel and stores that character
    /// count in DialogDisplayLength.
    /// </summary>
    private void CalculateDialogDisplay(Rect dialogArea, ref Actor actor) 
    {
        string remainingDialog = actor.Dialog.Substring(actor.DialogPosition);
        string[] words = remainingDialog.Split(' ');
        int min = 0;
        int max = words.Length;
        GUIContent textAreaContents = new GUIContent();
        float charHeight = overlayStyle.lineHeight;
        textAreaContents.text = remainingDialog;
        float curHeight = overlayStyle.CalcHeight(textAreaContents, dialogArea.width);
        // If everything left fits, the page runs to the end of the text.
        if (curHeight < dialogArea.height)
        {
            actor.DialogDisplayLength = actor.Dialog.Length - actor.DialogPosition;
            return;
        }
        // Binary search over word count for a prefix whose height is within one line of the panel
        // height. Since Split and Join use the same single space, the joined prefix matches the
        // original text, so its length is a correct character count.
        while (max >= min)
        {
            int searchIndex = min + (max - min) / 2;
            string textFits = string.Join(" ", words, 0, searchIndex);
            textAreaContents.text = textFits;
            curHeight = overlayStyle.CalcHeight(textAreaContents, dialogArea.width);
            if (curHeight + charHeight < dialogArea.height)
                min = searchIndex + 1;
            else if (curHeight > dialogArea.height)
                max = searchIndex - 1;
            else
            {
                actor.DialogDisplayLength = textFits.Length;
                break;
            }
        }
    }

    /// <summary>
    /// Binary search for the font size whose wrapped text height falls within one line of the area
    /// height; it leaves fontStyle.fontSize at the last size tried, so callers restore it.
    /// </summary>
    static int FindFittingFontSize(Rect textArea, GUIStyle fontStyle, string contents, int maxSize = 0, int minSize = 1)
    {
        int startingSize = fontStyle.fontSize;
        // A font size of 0 means the style's default, which is treated here as 12.
        if (startingSize == 0) startingSize = 12;
        if (maxSize <= 0) maxSize = startingSize;
        GUIContent textAreaContents = new GUIContent(contents);
        while (maxSize >= minSize)
        {
            // Example: between 1 and 20 it first tries 10, then moves up if the text is more than
            // a line short of the area, or down if it overflows.
            int searchIndex = minSize + (maxSize - minSize) / 2;
            fontStyle.fontSize = searchIndex;
            float textHeight = fontStyle.CalcHeight(textAreaContents, textArea.width);
            float lineHeight = fontStyle.lineHeight;
            if (textHeight + lineHeight < textArea.height)
                minSize = searchIndex + 1;
            else if (textHeight > textArea.height)
                maxSize = searchIndex - 1;
            else
            {
                return searchIndex;
            }
        }
        // If no size lands inside the one-line band, the starting size is returned.
        return startingSize;
    }

    private void DrawLeft3DAvatar()
    {
        
	}
}
