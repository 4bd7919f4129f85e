/*
 * Extension helpers for command arguments and strings. The two Process overloads resolve the first
 * command argument to a Player through CommandHandler.lookUpName and Player.ByName. The string
 * helpers build on each other: Between uses the separator Split, and ReplaceAllCaps uses the
 * substring Count to know how many matches to replace.
 */
using System.Linq;

public static class CommandProcessorExtension
{
    public static bool Process(this LoE.Shared.CommandProcessor cmd, out Player player)
    {
        player = null;
        // When there are no arguments or the first argument is empty, the method fails without a
        // lookup and leaves player null.
        if (cmd.Length == 0 || cmd.args[0] == string.Empty)
        {
            return false;
        }
        return Player.ByName.TryGetValue(CommandHandler.lookUpName(cmd.args[0]), out player);
    }
    public static bool Process(this LoE.Shared.CommandProcessor cmd, out Player player, out string text)
    {
        player = null;
        // text holds the raw first argument whatever the lookup result, and is empty when there
        // are no arguments.
        text = cmd.Length == 0 ? string.Empty : cmd.args[0];
        if (text == string.Empty)
        {
            return false;
        }
        return Player.ByName.TryGetValue(CommandHandler.lookUpName(cmd.args[0]), out player);
    }
    public static string[] Split(this string str, string sep)
    {
        return str.Split(new string[] { sep }, System.StringSplitOptions.None);
    }

    public static string Between(this string str, string prefix, string suffix, int offset = 0)
    {
        string[] prefixSplit = str.Split(prefix);
        if (prefixSplit.Length < 2 + offset)
        {
            return string.Empty;
        }
        // Returns the piece after the (offset+1)th prefix, up to the next suffix. For "a[x]b[y]"
        // with "[", "]" and offset 1 the result is "y". It is empty if either delimiter is
        // missing.
        string[] suffixSplit = prefixSplit[1 + offset].Split(suffix);
        if (suffixSplit.Length < 2)
        {
            return string.Empty;
        }
        return str.Split(prefix)[1 + offset].Split(suffix)[0];
    }
    public static int Count(this string str, char chr)
    {
        return str.Count(c => c == chr);
    }
    public static int Count(this string str, string text)
    {
        if (text.Length == 1)
        {
            return str.Count(text[0]);
        }
        // Each match shrinks the string by one character, so the length difference is the match
        // count: "abcabc" with "bc" becomes "acac", and 6 - 4 = 2.
        return (str.Length - str.Replace(text, text.Substring(1)).Length);
    }
    public static string ReplaceAllCaps(this string str, string from, string to)
    {
        from = from.ToLower();
        string lowered = str.ToLower();
        int count = lowered.Count(from);
        int offset = 0;
        // lowered keeps the lower-cased text with replaced matches cut out, so index plus the
        // inserted lengths in offset gives the position in str. For "Foo bar FOO" with "foo" to
        // "x", matches are replaced at 0, then at 5 + 1 = 6, giving "x bar x".
        for (int i = 0; i < count; i++)
        {
            int index = lowered.IndexOf(from);
            lowered = lowered.Remove(index, from.Length);
            str = str.Remove(index + offset, from.Length).Insert(index + offset, to);
            offset += to.Length;
        }
        return str;
    }
}
