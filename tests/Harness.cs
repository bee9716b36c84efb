using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a new engine, empty saved values and the host's scenes.</summary>
public abstract class Harness
{
    protected readonly StringWriter log = new StringWriter();

    protected Harness()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests.prefs"));
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        Engine.Output = log;
        Engine.FrameTime = 1f / 60f;
        StandInStore.Pays = false;
        AdNetwork.NoFill = false;
        UnityEngine.Random.InitState(0);
        Scenes.Register();
    }

    /// <summary>Loads a scene and runs its first frame.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Typed commands, one a line, as the start reads them; returns all that was printed.</summary>
    protected string Type(string commands)
    {
        foreach (var line in commands.Split('\n'))
            Program.Run(line, log);
        Assert.Equal(0, Engine.Errors);
        return log.ToString();
    }
}
