/*
 * Awake sets an instance as the Console output, so every string passed to Console.Write or
 * Console.WriteLine also goes to Unity's Debug.Log, and UTF-8 is reported as the encoding.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;

[StartupHook("Awake")]
internal class ConsoleHook : TextWriter
{
    private static void Awake()
    {
        Console.SetOut(new ConsoleHook());
    }

    public override void Write(string value)
    {
        base.Write(value);
        Debug.Log(value);
    }
    public override void WriteLine(string value)
    {
        base.WriteLine(value);
        Debug.Log(value);
    }

    public override Encoding Encoding
    {
        get { return System.Text.Encoding.UTF8; }
    }
}
