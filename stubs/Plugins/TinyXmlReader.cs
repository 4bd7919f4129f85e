// Replacement of the TinyXmlReader script (third-party, see README): a forward-only reader over XML
// text, one tag per Read, with the text that follows an opening tag as its content.
using System.Net;

public class TinyXmlReader
{
    readonly string xml;
    int pos;
    string pendingClose;

    public string tagName;
    public bool isOpeningTag;
    public string content;

    public TinyXmlReader(string xml) { this.xml = xml ?? string.Empty; }

    /// <summary>Moves to the next tag; false at the end of the text.</summary>
    public bool Read()
    {
        if (pendingClose != null)
        {
            tagName = pendingClose; isOpeningTag = false; content = string.Empty; pendingClose = null;
            return true;
        }
        while (true)
        {
            int start = xml.IndexOf('<', pos);
            if (start < 0) return false;
            if (string.CompareOrdinal(xml, start, "<!--", 0, 4) == 0)
            {
                int endComment = xml.IndexOf("-->", start);
                pos = endComment < 0 ? xml.Length : endComment + 3;
                continue;
            }
            int end = xml.IndexOf('>', start);
            if (end < 0) return false;
            pos = end + 1;
            string tag = xml.Substring(start + 1, end - start - 1).Trim();
            if (tag.StartsWith("?") || tag.StartsWith("!")) continue;
            isOpeningTag = !tag.StartsWith("/");
            bool selfClosing = tag.EndsWith("/");
            tag = tag.Trim('/').Trim();
            int space = tag.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            tagName = space < 0 ? tag : tag.Substring(0, space);
            content = string.Empty;
            if (selfClosing) pendingClose = tagName;
            else if (isOpeningTag)
            {
                int next = xml.IndexOf('<', pos);
                content = WebUtility.HtmlDecode((next < 0 ? xml.Substring(pos) : xml.Substring(pos, next - pos)).Trim());
            }
            return true;
        }
    }

    /// <summary>Moves to the next tag inside the element; false at its closing tag or the end.</summary>
    public bool Read(string closingTag)
    {
        return Read() && !(!isOpeningTag && tagName == closingTag);
    }
}
