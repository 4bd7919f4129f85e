using System;
using System.Globalization;

/// <summary>Dates as HTTP headers write them (RFC 822, in GMT).</summary>
public static class Rfc822DateTime
{
    public static string ToString(DateTime time)
    {
        if (time.Kind == DateTimeKind.Local)
            time = time.ToUniversalTime();
        return time.ToString("r", CultureInfo.InvariantCulture);
    }
}
