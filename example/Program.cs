// The host of the engine stand-in: it plays the part of the Unity player. It registers the scenes and
// prefabs (Scenes.cs), starts the program, then takes the player's input, a line at a time:
//   click <caption or control name> | type <text> | type <field>=<text> | key <KeyCode> | wait <frames> | quit
// and after each line prints what the screen shows and what the game logged.
// Options: --debug (a development build), --level <scene> (start in that scene, as the editor's play button).
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    const int FramesPerLine = 5;

    static int Main(string[] args)
    {
        Host.IsDebugBuild = args.Contains("--debug");
        Host.RealTime = true;
        Scenes.Register();
        Host.Out.WriteLine("--- start");
        int level = Array.IndexOf(args, "--level");
        Host.Start(level >= 0 && level + 1 < args.Length ? args[level + 1] : null);
        Host.RunFrames(FramesPerLine);
        Show();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1);
            int frames = FramesPerLine;
            switch (verb)
            {
                case "click": Host.Click(rest); break;
                case "type":
                    int eq = rest.IndexOf('=');
                    if (eq > 0) Host.Type(rest.Substring(eq + 1), rest.Substring(0, eq).Trim());
                    else Host.Type(rest);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(rest, true, out key)) Host.Key(key);
                    else Host.Out.WriteLine("no such key: " + rest);
                    break;
                case "wait": int.TryParse(rest, out frames); break;
                case "quit": return 0;
                default: Host.Out.WriteLine("input: click <caption> | type <text> | type <field>=<text> | key <KeyCode> | wait <frames> | quit"); continue;
            }
            Host.Out.WriteLine("--- " + line);
            Host.RunFrames(frames);
            Show();
        }
        return 0;
    }

    /// <summary>Prints the screen of the last frame (the log was echoed as it was written).</summary>
    static void Show()
    {
        Host.Out.WriteLine("[screen: " + Application.loadedLevelName + ", frame " + Time.frameCount + "]");
        foreach (var l in Host.Screen) Host.Out.WriteLine("  " + l);
    }
}
