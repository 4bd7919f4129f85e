/*
 * Renders the shared ChatBox message list into a rich-text label, filtered by the selected channel
 * tab. It sends typed input to CommandHandler when it starts with "/", and otherwise to ChatBox as
 * a message on the current channel. Awake subscribes to ChatBox.Instance.MessageAdded and the
 * controls' events, and every new message or tab click rebuilds the whole markup through
 * BuildChatText. BuildChatText records scroll state and raises flags that LateUpdate consumes a
 * frame later to keep or follow the scroll position. Position, size, opacity and minimized state
 * are read from GuiSettings in Start and written back, with bounds saved after a one-second delay
 * counted in Update.
 */
using System;
using System.Text;
using LoE.Shared;
using UnityEngine;

public class DfChatBox : MonoBehaviour
{
    /// <summary>
    /// Each filter is a flag mask tested in BuildChatText with a bitwise AND. Every channel tab
    /// still shows Whisper, System and Zone, and the Global tab shows all seven listed flags.
    /// </summary>
    private const ChatType generalFilter = ChatType.Global | ChatType.Local | ChatType.Herd | ChatType.Whisper | ChatType.Party | ChatType.System | ChatType.Zone;
    private const ChatType localFilter = ChatType.Local | ChatType.Whisper | ChatType.System | ChatType.Zone;
    private const ChatType partyFilter = ChatType.Party | ChatType.Whisper | ChatType.System | ChatType.Zone;
    private const ChatType guildFilter = ChatType.Herd | ChatType.Whisper | ChatType.System | ChatType.Zone;
    private const ChatType whisperFilter = ChatType.Whisper | ChatType.System | ChatType.Zone;

    /// <summary>
    /// Sprite names that AppendImage puts before each line: sysicon for System lines, modicon for
    /// senders with accessLevel 3 or more, and normalicon otherwise.
    /// </summary>
    private const string modIcon = "modicon";

    private const string sysIcon = "sysicon";

    private const string normalIcon = "normalicon";

    private dfPanel panel;

    /// <summary>
    /// Set in Awake to the most recently awakened chat box.
    /// </summary>
    public static DfChatBox instance;


    [SerializeField] 
    private dfButton _minimizeButton;

    [SerializeField] 
    private dfButton _maximizeButton;

    [SerializeField]
    private dfRichTextLabel _chatText;

    [SerializeField] 
    private dfButton _whisper;

    [SerializeField]
    private dfButton _global;

    [SerializeField]
    private dfButton _local;

    [SerializeField]
    private dfButton _herd;

    [SerializeField]
    private dfButton _party;

    [SerializeField]
    private dfTextbox _input;

    [SerializeField]
    private dfButton _sendbutton;

    [SerializeField]
    private dfScrollbar _scrollbar;

    [SerializeField]
    private dfControl[] _otherControls;

    /// <summary>
    /// Set when an empty submit moves focus to the send button, and cleared at the end of every
    /// Update. A Return or Slash press seen in that same Update therefore does not put focus
    /// straight back on the input.
    /// </summary>
    private bool _deFocusedThisFrame;

    /// <summary>
    /// Seconds left before chat bounds are saved. Position and size changes reset it to 1, and
    /// Update saves once it drops below zero.
    /// </summary>
    private float saveTimer;

    private Color systemColor = new Color(1f, 0.3f, 0.3f);

    private Color generalColor = new Color(1f, 1f, 1f);

    private Color localColor = new Color(0.7f, 0.7f, 0.7f);

    private Color partyColor = new Color(1f, 0.7f, 0.7f);

    private Color guildColor = new Color(0.5f, 1f, 0.5f);

    private Color whisperColor = new Color(0.7f, 0.1f, 0.7f);

    private Color timeColor = new Color(0.5f, 0.5f, 0.7f);

    private Color transColor = Color.white;

    /// <summary>
    /// _chatFilter decides which messages BuildChatText renders. _currentChat is the channel that
    /// outgoing messages use and the tab that Update highlights.
    /// </summary>
    private ChatType _chatFilter = generalFilter;

    private ChatType _currentChat = ChatType.Global;

    private Vector2 iconVec = new Vector2(18f, 18f);

    private void Awake()
    {
        // Subscribed here and released in OnDestroy; each new message rebuilds the entire chat
        // markup.
        ChatBox.Instance.MessageAdded += OnChatMessageAdded;
        _minimizeButton.Click += (control, @event) => { Minimize(); };
        _maximizeButton.Click += (control, @event) => { Maximize(); };
        _chatText.LinkClicked += ChatTextOnLinkClicked;
        _global.Click += GlobalOnClick;
        _local.Click += LocalOnClick;
        _herd.Click += HerdOnClick;
        _party.Click += PartyOnClick;
        _whisper.Click += WhisperOnClick;
        _input.GotFocus += InputOnGotFocus;
        _input.LostFocus += InputOnLostFocus;
        _input.TextSubmitted += InputOnTextSubmitted;
        _sendbutton.Click += SendbuttonOnClick;
        panel = GetComponent<dfPanel>();
        instance = this;
        // Renders messages already in ChatBox.ChatStrings, so the label is filled before any new
        // message arrives.
        BuildChatText();
    }

    private void Start()
    {
        SetOpacity(GuiSettings.settings.ChatOpacity);
        // Each saved bound is used only when it is above zero; a zero or negative value keeps the
        // panel's current value.
        panel.RelativePosition = new Vector3(GuiSettings.settings.ChatBounds.x > 0 ? GuiSettings.settings.ChatBounds.x : panel.RelativePosition.x, GuiSettings.settings.ChatBounds.y > 0 ? GuiSettings.settings.ChatBounds.y : panel.RelativePosition.y);
        panel.Size = new Vector3(GuiSettings.settings.ChatBounds.width > 0 ? GuiSettings.settings.ChatBounds.width : panel.Size.x, GuiSettings.settings.ChatBounds.height > 0 ? GuiSettings.settings.ChatBounds.height : panel.Size.y);
        if (GuiSettings.settings.ChatMinimized)
        {
            Minimize();
        }
        // Subscribing only after the saved bounds are applied keeps those assignments from
        // starting the save timer.
        panel.PositionChanged += PositionChanged;
        panel.SizeChanged += SizeChanged;
        Debug.Log("Added Events");
    }

    public void SetOpacity(float opacity)
    {
        panel.Opacity = opacity;
    }

    private void PositionChanged(dfControl control, Vector2 pos)
    {
        GuiSettings.settings.ChatBounds.x = pos.x;
        GuiSettings.settings.ChatBounds.y = pos.y;
        saveTimer = 1f;
    }

    private void SizeChanged(dfControl control, Vector2 size)
    {
        GuiSettings.settings.ChatBounds.width = size.x;
        // Height is stored only while the minimize button is visible, that is, while the chat is
        // maximized. The minimized state therefore never overwrites the saved height.
        if (_minimizeButton.IsVisible)
        {
            GuiSettings.settings.ChatBounds.height = panel.Size.y;
        }
        saveTimer = 1f;
    }

    private void InputOnLostFocus(dfControl control, dfFocusEventArgs args)
    {
        CInput.QuickEnable();
    }

    private void InputOnGotFocus(dfControl control, dfFocusEventArgs args)
    {
        // CInput game input is turned off while the text box has focus and turned back on by
        // InputOnLostFocus.
        CInput.DisableAll();
    }

    private void SendbuttonOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Sends the text box contents through the same path as submitting with Enter.
        InputOnTextSubmitted(control, _input.Text);
    }

    private void InputOnTextSubmitted(dfControl control, string value)
    {
        // Tags are removed before the emptiness test, so input made only of markup counts as
        // empty.
        string msg = ChatBox.StripHtmlTags(value);
        if (msg.Length <= 0)
        {
            // An empty submit moves focus away from the input and leaves its text unchanged; see
            // _deFocusedThisFrame.
            _sendbutton.Focus();
            _deFocusedThisFrame = true;
            return;
        }
        if (msg.StartsWith("/"))
        {
            // Lines starting with "/" go to CommandHandler, and a non-empty result is shown
            // locally as a System message with no sender name.
            string result = CommandHandler.Execute(msg);
            if (result.Length > 0)
            {
                ChatBox.Instance.AddMessage(result, string.Empty, ChatType.System);
            }
        }
        else
        {
            // Plain text is sent on the channel of the selected tab, for example Party after
            // PartyOnClick.
            ChatBox.Instance.SendMessage(_currentChat, msg);
        }
        // Cleared after both commands and sent messages, but not after an empty submit, which
        // returned earlier.
        _input.Text = string.Empty;
    }


    private void WhisperOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Each tab handler sets both the display filter and the outgoing channel, then rebuilds
        // the text from the full message list.
        _chatFilter = whisperFilter;
        _currentChat = ChatType.Whisper;
        BuildChatText();
    }

    private void PartyOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        _chatFilter = partyFilter;
        _currentChat = ChatType.Party;
        BuildChatText();
    }

    private void HerdOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        _chatFilter = guildFilter;
        _currentChat = ChatType.Herd;
        BuildChatText();
    }

    private void LocalOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        _chatFilter = localFilter;
        _currentChat = ChatType.Local;
        BuildChatText();
    }

    private void GlobalOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        _chatFilter = generalFilter;
        _currentChat = ChatType.Global;
        BuildChatText();
    }

    private void OnDestroy()
    {
        // Detaching from the ChatBox singleton stops it calling BuildChatText on this component
        // after it is destroyed.
        ChatBox.Instance.MessageAdded -= OnChatMessageAdded;
        _chatText.LinkClicked -= ChatTextOnLinkClicked;
        _global.Click -= GlobalOnClick;
        _local.Click -= LocalOnClick;
        _herd.Click -= HerdOnClick;
        _party.Click -= PartyOnClick;
    }

    private void ChatTextOnLinkClicked(dfRichTextLabel sender, dfMarkupTagAnchor tag)
    {
        string url = tag.HRef;
        Debug.Log("Player clicked on " + tag.HRef);
        if (url.ToLowerInvariant().StartsWith("http:"))
        {
        }
        else if (url.ToLowerInvariant().StartsWith("pclick:"))
        {
        }
    }

    private void OnChatMessageAdded(ChatMessage chatMessage)
    {
        // The message argument is ignored; the whole list is re-rendered with the current filter.
        BuildChatText();
    }

    /// <summary>
    /// lastScroll and oldMax hold the scrollbar value and maximum recorded around the text
    /// replacement, and LateUpdate compares them with the later maximum.
    /// </summary>
    private float oldMax;
    private float lastScroll;

    /// <summary>
    /// skipFrame makes LateUpdate wait one frame after a rebuild; updateValue then asks it to
    /// restore the scroll position once.
    /// </summary>
    private bool updateValue;
    private bool skipFrame;


    public void BuildChatText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Every stored message is walked on each rebuild, so the cost grows with the length of
        // ChatStrings.
        foreach (ChatMessage current in ChatBox.Instance.ChatStrings)
        {
            if ((_chatFilter & current.chatType) == ChatType.None)
                continue;
            Color color = Color.white;
            // Each line starts with a break, so the rendered text opens with an empty line.
            stringBuilder.Append("<br />");
            switch (current.chatType)
            {
                case ChatType.System:
                    color = systemColor;
                    AppendImage(stringBuilder, sysIcon, iconVec);
                    // The sender name is cleared on the stored message itself, so System lines
                    // never show a name or ": " separator on this or any later rebuild.
                    current.name = string.Empty;
                    break;
                case ChatType.Global:
                    color = generalColor;
                    break;
                case ChatType.Local:
                    color = localColor;
                    break;
                case ChatType.Party:
                    color = partyColor;
                    break;
                case ChatType.Herd:
                    color = guildColor;
                    break;
                case ChatType.Whisper:
                    color = whisperColor;
                    break;
                // Unlisted types such as Zone land here. The stored message is switched to System,
                // so this pass skips the user icon and later rebuilds take the System case above.
                default:
                    Debug.LogWarning("Chat type " + current.chatType + "not defined yet. Switching it to system.");
                    current.chatType = ChatType.System;
                    break;
            }

            if (current.chatType != ChatType.System)
            {
                // accessLevel 3 and above gets the moderator icon; for example, 2 shows normalicon
                // and 3 shows modicon.
                if (current.accessLevel >= 3)
                {
                    AppendImage(stringBuilder, modIcon, iconVec);
                }
                else
                {
                    AppendImage(stringBuilder, normalIcon, iconVec);
                }
            }
            // The anchor href is "CharacterId;name" and wraps both the timestamp and the sender
            // name, so both form the link that raises LinkClicked.
            stringBuilder.Append("<a href=\"").Append(current.CharacterId).Append(";").Append(ChatBox.StripHtmlTags(current.name)).Append("\">");
            stringBuilder.Append("<font color=\"").Append(ChatBox.ColorToHex(timeColor)).Append("\">[").Append(current.Time.ToShortTimeString()).Append("]</font>");
            string senderName = ChatBox.StripHtmlTags(current.name);
            // System text keeps its markup so it renders formatted, while player text has its tags
            // stripped.
            string body = current.chatType == ChatType.System ? current.text : ChatBox.StripHtmlTags(current.text);
            // Example: a Local message from "Ann" yields the normalicon image, then [time] in
            // timeColor, then a bold "Ann: " in localColor, then the text. An empty name omits the
            // ": ".
            stringBuilder.Append("<font color=\"").Append(ChatBox.ColorToHex(color)).Append("\"><b>").Append(senderName).Append((senderName == string.Empty) ? string.Empty : ": ").Append("</b>").Append("</a>").Append(body).Append("</font>");
        }
        // The scroll value is read before the text changes and the maximum right after the
        // assignment; LateUpdate uses both a frame later.
        lastScroll = _scrollbar.Value;
        _chatText.Text = stringBuilder.ToString();
        oldMax = _scrollbar.MaxValue;
        updateValue = true;
        skipFrame = true;
    }

    public StringBuilder AppendImage(StringBuilder builder, string spriteName, Vector2 size)
    {
        // Returns the builder for chaining. Height takes size.x and width takes size.y, which both
        // come to 18 for the square iconVec.
        return builder.Append("<img src=\"").Append(spriteName).Append("\" height=\"").Append(size.x).Append("\" width=\"").Append(size.y).Append("\" />");
    }

    public void Minimize()
    {
        // Only the controls in _otherControls and the two buttons change visibility; the panel
        // itself stays shown.
        foreach (dfControl control in _otherControls)
        {
            control.Hide();
        }
        _maximizeButton.Show();
        _minimizeButton.Hide();
        GuiSettings.settings.ChatMinimized = true;
        // The minimized flag is saved immediately rather than through saveTimer.
        GuiSettings.SaveSettings();
    }

    public void Maximize()
    {
        foreach (dfControl control in _otherControls)
        {
            control.Show();
        }
        _minimizeButton.Show();
        _maximizeButton.Hide();
        GuiSettings.settings.ChatMinimized = false;
        GuiSettings.SaveSettings();
    }

    private void Update()
    {
        // Return or Slash focuses the input unless it already has focus or an empty submit just
        // left it this frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Slash))
        {
            if (!_input.HasFocus && !_deFocusedThisFrame)
            {
                _input.Focus();
            }
        }
        _deFocusedThisFrame = false;
        // The active channel's tab button is set to the Focus state every frame.
        switch (_currentChat)
        {
            case ChatType.Global:
                _global.State = dfButton.ButtonState.Focus;
                break;
            case ChatType.Whisper:
                _whisper.State = dfButton.ButtonState.Focus;
                break;
            case ChatType.Herd:
                _herd.State = dfButton.ButtonState.Focus;
                break;
            case ChatType.Local:
                _local.State = dfButton.ButtonState.Focus;
                break;
            case ChatType.Party:
                _party.State = dfButton.ButtonState.Focus;
                break;
        }

        // Example: with saveTimer at 1 and about 60 frames per second, it goes below zero after
        // roughly 60 frames with no further moves or resizes. The next Update then saves once and
        // resets it to 0.
        if (saveTimer > 0)
        {
            saveTimer -= Time.deltaTime;
        }
        else if (saveTimer < 0)
        {
            saveTimer = 0;
            // Bounds are re-read from the panel at save time instead of relying on the values
            // stored by the change handlers.
            GuiSettings.settings.ChatBounds.x = panel.RelativePosition.x;
            GuiSettings.settings.ChatBounds.y = panel.RelativePosition.y;
            GuiSettings.settings.ChatBounds.width = panel.Size.x;
            if (_minimizeButton.IsVisible)
            {
                GuiSettings.settings.ChatBounds.height = panel.Size.y;
            }
            GuiSettings.SaveSettings();
        }
    }

    private void LateUpdate()
    {
        // The first LateUpdate after a rebuild only clears skipFrame, so the comparison below runs
        // a full frame after the text was replaced.
        if (skipFrame)
        {
            skipFrame = false;
        }
        else  if (updateValue)
        {
            // max simplifies to oldMax - lastScroll, so the test asks whether the view sat at the
            // bottom before the rebuild. With oldMax 500, ScrollSize 100 and lastScroll 400 it is
            // at the bottom, so a new MaxValue of 520 moves the value to 420. With lastScroll 200
            // the value stays at 200.
            float times = (lastScroll + (_scrollbar.MaxValue - oldMax));
            float max = _scrollbar.MaxValue -  times;
            _scrollbar.Value = max == _scrollbar.ScrollSize ? _scrollbar.MaxValue - _scrollbar.ScrollSize : lastScroll;
            updateValue = false;
        }
    }
}
