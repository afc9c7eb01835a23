using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host example with its own saved progress file, driven by the player's typed commands.
/// </summary>
public sealed class Game
{
    readonly StringWriter _output = new StringWriter();

    public Game(string scene = null, string playerPrefsPath = null)
    {
        PlayerPrefsPath = playerPrefsPath ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Host = new Host(PlayerPrefsPath, _output);
        if (scene != null)
            Run("load " + scene);
    }

    /// <summary>The custom battle with every level unlocked, so every unit may be placed.</summary>
    public static Game CustomBattle()
    {
        var game = new Game();
        GodMode.UnlockAllLevels();
        game.Run("load CustomBattle");
        return game;
    }

    public Host Host { get; private set; }
    public string PlayerPrefsPath { get; private set; }

    /// <summary>Runs the commands and returns what the host printed.</summary>
    public string Run(params string[] commands)
    {
        var start = _output.GetStringBuilder().Length;
        foreach (var command in commands)
            Host.Execute(command);
        return _output.ToString().Substring(start);
    }

    public string Show()
    {
        return Run("show");
    }

    public static T Find<T>(string name = null)
    {
        return EnginePlayer.SceneObjects.Where(x => name == null || x.name == name).SelectMany(x => x.GetComponents<T>()).First();
    }

    public static UnitMark[] Units(int side)
    {
        return UnityEngine.Object.FindObjectsOfType<UnitMark>().Where(x => x.Side == side).ToArray();
    }

    /// <summary>Picks the unit's entry and taps it into place; returns the unit placed there, if any.</summary>
    public UnitMark Place(UnitTypeEnum type, float x, float z)
    {
        var before = UnityEngine.Object.FindObjectsOfType<UnitMark>();
        Run("click " + type, string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", x, z), "wait 0.1");
        return UnityEngine.Object.FindObjectsOfType<UnitMark>().Except(before).FirstOrDefault();
    }
}
