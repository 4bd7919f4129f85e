using System.Collections.Generic;

/// <summary>Online in the world, with the server stand-in's log kept, to see what reached the server.</summary>
public abstract class Listening : World
{
    readonly List<string> heard = new List<string>();

    protected void Join(string name, string user = "demo")
    {
        Online(name, null, user);
        server.Log = line => { lock (heard) heard.Add(line); };
    }

    protected bool Heard(string text)
    {
        lock (heard) return heard.Exists(line => line.Contains(text));
    }

    /// <summary>How many lines of the server's log hold all these texts.</summary>
    protected int Times(params string[] texts)
    {
        lock (heard) return heard.FindAll(line => System.Array.TrueForAll(texts, line.Contains)).Count;
    }
}
