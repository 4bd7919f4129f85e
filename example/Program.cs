// The host of the engine stand-in: it plays the part of the Unity player. It registers the scenes and
// prefabs (Scenes.cs), starts the program, then takes the player's input, a line at a time:
//   click <caption or control name> | type <text> | type <field>=<text> | key <KeyCode> | hold <KeyCode> <frames>
//   | point <x> <y> <z> | look <object name> | wait <frames> | quit
// and after each line prints what the screen shows and what the game logged.
// Options: --debug (a development build), --level <scene> (start in that scene, as the editor's play button).
using System;
using System.Globalization;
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
            KeyCode? release = null;
            switch (verb)
            {
                case "click": Host.Click(rest); break;
                case "type":
                    // The part before the first "=" names a field (or slider) only where the screen shows one of that name.
                    int eq = rest.IndexOf('=');
                    if (eq > 0 && ShowsField(rest.Substring(0, eq).Trim())) Host.Type(rest.Substring(eq + 1), rest.Substring(0, eq).Trim());
                    else Host.Type(rest);
                    break;
                case "key":
                case "hold":
                    var parts = rest.Split(' ');
                    KeyCode key;
                    if (!Enum.TryParse(parts[0], true, out key)) Host.Out.WriteLine("no such key: " + parts[0]);
                    else if (verb == "key") Host.Key(key);
                    // Down for the line's frames, up in the next frame that runs.
                    else if (parts.Length > 1 && int.TryParse(parts[1], out frames)) { Host.KeyDown(key); release = key; }
                    break;
                case "point":
                    float[] xyz = rest.Split(' ').Select(v => { float f; return float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN; }).ToArray();
                    if (xyz.Length != 3 || xyz.Any(float.IsNaN)) Host.Out.WriteLine("point <x> <y> <z>");
                    else if (Camera.main == null) Host.Out.WriteLine("no main camera");
                    else Host.MousePosition(Camera.main.WorldToScreenPoint(new Vector3(xyz[0], xyz[1], xyz[2])));
                    break;
                case "look": frames = 0; break;
                case "wait": int.TryParse(rest, out frames); break;
                case "quit": return 0;
                default: Host.Out.WriteLine("input: click <caption> | type <text> | type <field>=<text> | key <KeyCode> | hold <KeyCode> <frames> | point <x> <y> <z> | look <object name> | wait <frames> | quit"); continue;
            }
            Host.Out.WriteLine("--- " + line);
            if (verb == "look") Look(rest);
            Host.RunFrames(frames);
            if (release.HasValue) Host.KeyUp(release.Value);
            Show();
        }
        return 0;
    }

    /// <summary>Whether the last screen shows a text field or slider of this name: an IMGUI one by any line of its label, or a df textbox.</summary>
    static bool ShowsField(string name)
    {
        return Host.ShowsControl(name) || Host.Screen.Any(l => l.StartsWith("df textbox " + name + ":", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Prints what the objects of this name show in the world.</summary>
    static void Look(string name)
    {
        var found = Host.FindAll(name).ToList();
        if (found.Count == 0) Host.Out.WriteLine("no object named " + name);
        foreach (var go in found)
        {
            var t = go.transform;
            var line = name + ": " + (go.activeInHierarchy ? "active" : "inactive") + ", position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale;
            var renderer = go.GetComponent<Renderer>();
            if (renderer != null) line += "; renderer " + (renderer.enabled ? "on" : "off") + (renderer.sharedMaterial != null ? ", colour " + renderer.sharedMaterial.color : "");
            var light = go.GetComponent<Light>();
            if (light != null) line += "; light intensity " + light.intensity.ToString(CultureInfo.InvariantCulture);
            var camera = go.GetComponent<Camera>();
            if (camera != null) line += "; camera " + (camera.enabled ? "on" : "off") + ", clip planes " + camera.nearClipPlane.ToString(CultureInfo.InvariantCulture) + " to " + camera.farClipPlane.ToString(CultureInfo.InvariantCulture);
            var audio = go.GetComponent<AudioSource>();
            if (audio != null) line += "; audio " + (audio.clip != null ? audio.clip.name : "no clip") + (audio.isPlaying ? ", playing" : ", not playing");
            Host.Out.WriteLine(line);
        }
    }

    /// <summary>Prints the screen of the last frame (the log was echoed as it was written).</summary>
    static void Show()
    {
        Host.Out.WriteLine("[screen: " + Application.loadedLevelName + ", frame " + Time.frameCount + "]");
        foreach (var l in Host.Screen) Host.Out.WriteLine("  " + l);
    }
}
