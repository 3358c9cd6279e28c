using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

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

static class Battle
{
    /// <summary>The game with its waves held back and one building placed below the astronaut, by hotkey.</summary>
    public static Host With(string hotkey)
    {
        var host = new Host(1);
        Game.Get<WaveSpawner>("GameMaster").enabled = false;
        return host.Do("mouse 400 360", "press " + hotkey, "press Mouse0", "wait 0.1");
    }

    public static Tower Turret => GameObject.FindGameObjectsWithTag("Turret")[0].GetComponent<Tower>();

    /// <summary>An enemy of a wave, standing still where it is put.</summary>
    public static Enemy Spawn(int wave, Vector3 at)
    {
        GameObject prefab = Game.Get<WaveSpawner>("GameMaster").waves[wave].enemy;
        Enemy enemy = Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<Enemy>();
        enemy.startSpeed = 0;
        WaveSpawner.EnemiesAlive++;
        return enemy;
    }
}
