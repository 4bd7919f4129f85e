/*
 * Keeps the client's chat history and turns raw chat text into display markup. Incoming network
 * messages are checked by a word filter, have their '#' shortcuts expanded into rich-text tags,
 * are stored in a history capped at 50 and are announced through MessageAdded. Local and yell
 * messages also appear over the sender's head with the tags stripped. AddMessage stores text as
 * given, while SendMessage either echoes locally in single player or sends an RPC.
 */
using System.Linq;
using LoE.Data;
using LoE.Shared;
using PNet;
using PNetU;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatBox
{
    /// <summary>
    /// Shared instance: Instance creates it on first use, and any ChatBox whose Awake runs replaces
    /// it.
    /// </summary>
    private static ChatBox _instance;

    /// <summary>
    /// Oldest-first history; both add paths drop index 0 once 50 entries exist, so it never grows
    /// past 50.
    /// </summary>
    private List<LoE.Shared.ChatMessage> chatStrings = new List<LoE.Shared.ChatMessage>();

    /// <summary>
    /// Word filter built from three list files, with the debug flag passed through;
    /// OnReceiveMessage asks it whether a player's text is blocked.
    /// </summary>
    private TextFilter ChatFilter = new TextFilter(TwilightSparkle.IsDebug,
        new Filter(FilterType.Blocked, "ChatFilterBlocked.txt"),
        new Filter(FilterType.Strict, "ChatFilterStrict.txt"),
        new Filter(FilterType.Allowed, "ChatFilterAllowed.txt"));

    public event Action<LoE.Shared.ChatMessage> MessageAdded;

    public static ChatBox Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChatBox();
                _instance.Awake();
            }
            return _instance;
        }
    }

    public List<LoE.Shared.ChatMessage> ChatStrings
    {
        get
        {
            return chatStrings;
        }
    }

    public void Awake()
    {
        _instance = this;
    }

    #region Network Events

    /// <summary>
    /// Filtering runs on the raw text before shortcuts are expanded, so the '#b#i' marker added to
    /// filtered messages is itself turned into bold italic tags.
    /// </summary>
    public void OnReceiveMessage(LoE.Shared.ChatMessage message)
    {
        // Only accept normal chat messages, we dont filter out system / admin text
        if (message.CharacterId > -1 && ChatFilter.Blocked(message.text))
        {
            // Accounts with gameAccess 3 or more keep the original text with a marker appended;
            // everyone else sees only a placeholder.
            if (TwilightSparkle.logdata.gameAccess.Value >= 3)
                message.text += " #b#i(Message Filtered)#i#b";
            else
                message.text = "-Message Filtered-";
        }

        message.text = ApplyHtmlShortcuts(message.text);

        // The history is reached through Instance, so messages land in the shared list even when
        // this method runs on another ChatBox.
        if (Instance.chatStrings.Count >= 50)
            Instance.chatStrings.RemoveAt(0);
        Instance.chatStrings.Add(message);
        Player player;
        // Only Local or Yell messages whose sender name matches a known player get an overhead
        // bubble, and the bubble receives the text with markup tags removed.
        if ((message.chatType & (ChatType.Local | ChatType.Yell)) != 0 && Player.ByName.TryGetValue(message.name, out player))
            player.GetComponent<OverHeadTextHandler>().AddMessage(StripHtmlTags(message.text));

        if (MessageAdded != null)
            MessageAdded.Invoke(message);
    }

    #endregion

    /// <summary>
    /// Stores text verbatim: no filtering, no shortcut expansion and no overhead bubble. By default
    /// it is a nameless System message.
    /// </summary>
    public void AddMessage(string text, string name = "", ChatType type = ChatType.System)
    {
        var message = new LoE.Shared.ChatMessage();
        message.name = name;
        message.text = text;
        message.chatType = type;

        if (Instance.chatStrings.Count >= 50)
            Instance.chatStrings.RemoveAt(0);
        Instance.chatStrings.Add(message);

        if (MessageAdded != null)
            MessageAdded.Invoke(message);
    }

    /// <summary>
    /// In single player the text goes straight into the history under the name "Local". Otherwise
    /// only the RPC is sent, with the chat type packed into one byte, and nothing is added here.
    /// </summary>
    public void SendMessage(ChatType type, string text)
    {
        if (TwilightSparkle.IsSinglePlayer)
            AddMessage(text, "Local", type);
        else
            Net.RPC(PacketType.ChatMessage, new ByteSerializer((byte)type), new StringSerializer(text));
    }

    /// <summary>
    /// Builds an RGBA hex string with two uppercase digits per channel, e.g. (255, 128, 0, 255)
    /// gives "#FF8000FF".
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        return "#" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
    }

    /// <summary>
    /// Closing tags and bare bold and italic tags go first; opening tags that carry attributes are
    /// removed by the loops below.
    /// </summary>
    public static string StripHtmlTags(string message)
    {
        message = message.
            ReplaceAllCaps("<b>", string.Empty).
            ReplaceAllCaps("</b>", string.Empty).
            ReplaceAllCaps("<i>", string.Empty).
            ReplaceAllCaps("</i>", string.Empty).
            ReplaceAllCaps("</color>", string.Empty).
            ReplaceAllCaps("</size>", string.Empty);

        // Each pass strips the first remaining tag, as many passes as there were tags.
        for (int i = 0, n = message.Count("<font"); i < n; i++)
            message = message.ReplaceAllCaps("<font" + message.Between("<font", ">") + ">", string.Empty);

        // The pass count is fixed from the text as it stands before the loop: one pass per "<pre"
        // occurrence, and likewise for "<color".
        for (int i = 0, n = message.Count("<pre"); i < n; i++)
            message = message.ReplaceAllCaps("<pre" + message.Between("<pre", ">") + ">", string.Empty);

        for (int i = 0, n = message.Count("<color"); i < n; i++)
            message = message.ReplaceAllCaps("<color" + message.Between("<color", ">") + ">", string.Empty);

        return message;
    }

    /// <summary>
    /// #b and #i toggle bold and italics, #c followed by six hex digits starts a colour and #c
    /// alone closes it; any other '#' is kept; any tags still open are closed at the end.
    /// </summary>
    private string ApplyHtmlShortcuts(string message)
    {
        string htmlMessage = string.Empty;

        bool bold = false;
        bool italics = false;
        bool color = false;

        for (int i = 0; i < message.Length; i++)
        {
            char c = message[i];

            if (c == '#' && i + 1 < message.Length)
            {
                char n = message[i + 1];
                if (n == 'c')
                {
                    // Needs six characters after "#c". In "#cFF0000hi" at i = 0, 7 < 10 holds,
                    // FF0000 is valid, and i moves to 7, so the next pass reads 'h' at 8.
                    if (i + 7 < message.Length)
                    {
                        bool colorValid = true;
                        foreach (char hexDigit in message.Substring(i + 2, 6))
                        {
                            if ((hexDigit < 'a' || hexDigit > 'f') && (hexDigit < 'A' || hexDigit > 'F') && (hexDigit < '0' || hexDigit > '9'))
                            {
                                colorValid = false;
                                break;
                            }
                        }

                        // Any open colour is closed first, so a new valid code replaces the old
                        // colour instead of nesting inside it.
                        if (color)
                            htmlMessage += "</color>";
                        if (colorValid)
                        {
                            htmlMessage += "<color=#" + message.Substring(i + 2, 6) + ">";
                            color = true;
                            i += 7;
                        }
                        else if (color)
                        {
                            // An invalid code with a colour open works as a close: 'c' is skipped,
                            // and the closing tag was already written above.
                            i++;
                            color = false;
                        }
                        else
                            htmlMessage += "#";
                    }
                    else
                    {
                        // Too short for a code, so "#c" here only closes an open colour. Otherwise
                        // the '#' is kept and 'c' is copied on the next pass.
                        if (color)
                        {
                            htmlMessage += "</color>";
                            color = false;
                            i++;
                        }
                        else
                            htmlMessage += "#";
                    }
                }
                else if (n == 'b')
                {
                    if (!bold)
                    {
                        i++;
                        htmlMessage += "<b>";
                        bold = true;
                    }
                    else
                    {
                        i++;
                        htmlMessage += "</b>";
                        bold = false;
                    }
                }
                else if (n == 'i')
                {
                    if (!italics)
                    {
                        i++;
                        htmlMessage += "<i>";
                        italics = true;
                    }
                    else
                    {
                        i++;
                        htmlMessage += "</i>";
                        italics = false;
                    }
                }
                else
                    htmlMessage += c;
            }
            else
                htmlMessage += c;
        }

        // Tags still open at the end are closed in the order bold, italics, colour.
        if (bold)
            htmlMessage += "</b>";
        if (italics)
            htmlMessage += "</i>";
        if (color)
            htmlMessage += "</color>";

        return htmlMessage;
    }
}
