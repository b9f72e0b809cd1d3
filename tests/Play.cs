using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on a PlayerPrefs file of its own, and types commands at it.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    protected Game game;

    protected Play() { game = new Game(prefs); }

    public void Dispose() { File.Delete(prefs); }

    protected string Do(params string[] lines) { return string.Concat(lines.Select(game.Do)); }

    /// <summary>Loads a scene by build index, as a script would, and runs the frame that loads it.</summary>
    protected string Scene(int index)
    {
        Application.LoadLevel(index);
        return Do("wait 0.02");
    }

    protected GameObject Find(string name) { return game.Find(name); }

    protected T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    protected string Tap(float x, float y) { return Do(FormattableString.Invariant($"down {x} {y}"), FormattableString.Invariant($"up {x} {y}")); }

    protected static void Near(float expected, float actual, float tolerance = 0.02f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }
}
