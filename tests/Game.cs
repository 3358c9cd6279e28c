using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Drives the host's scenes with its commands, and reads what they show.</summary>
static class Game
{
    public static Host Do(this Host host, params string[] commands)
    {
        foreach (string command in commands) host.Command(command);
        return host;
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static string Text(string name) => Get<Text>(name).text;

    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>What the game printed while the commands ran.</summary>
    public static string Log(Host host, params string[] commands)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { host.Do(commands); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
