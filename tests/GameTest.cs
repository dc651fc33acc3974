using System;
using System.IO;
using System.Linq;
using UnityEngine;
using WhiteHoleExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example with saved values of its own.
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "whitehole-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("WHITEHOLE_PREFS", prefs);
        UnityEngine.Random.InitState(7);
    }

    // Starts the program, with saved values given as key=value pairs.
    protected void Start(params string[] saved)
    {
        if (saved.Length > 0)
            File.WriteAllText(prefs, System.Text.Json.JsonSerializer.Serialize(saved.Select(s => s.Split('=')).ToDictionary(s => s[0], s => s[1])));
        Runtime.output = null;
        Player.Start();
    }

    protected static void Do(params string[] commands) { foreach (var c in commands) Player.Do(c); }

    protected static bool Logged(string text) => Runtime.log.Any(l => l.Contains(text));

    // Runs frames until the condition holds; false when the time runs out first.
    protected static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++) { if (condition()) return true; Runtime.Step(); }
        return condition();
    }

    protected static void OpenGame()
    {
        Do("tap UI_Lobby.B_GameStart", "wait 0.2", "tap UI_Select.B_START", "wait 0.2");
    }

    public void Dispose()
    {
        var errors = Runtime.errors.ToList();
        File.Delete(prefs);
        Assert.Empty(errors);
    }
}
