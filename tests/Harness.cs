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

    protected static PlaySceneManager Psm => PlaySceneManager.instance;
    protected static KnifeControl Blade => PlaySceneManager.instance.s_kc;
    protected static GameManager Gm => GameManager.instance;

    /// <summary>Loads a scene and runs its first frame.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Saved values as a player would have them, then the Game scene until input is allowed.</summary>
    protected void Play(int level, int gameMode = 1, params (string key, int value)[] saved)
    {
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("gameMode", gameMode);
        foreach (var (key, value) in saved)
            PlayerPrefs.SetInt(key, value);
        Load("Game");
        Engine.Run(1.6f);
    }

    /// <summary>
    /// A tap, then the blade swung into the candy with the blade at x: the cut that the engine's
    /// trigger hands to KnifeControl. The camera and the swing stay stopped after it.
    /// </summary>
    protected void CutAt(float x)
    {
        var swing = Blade.transform.parent.GetComponent<TrailSinMovement>();
        Camera.main.GetComponent<CameraMovement>().StopCamera();
        swing.allowMovement = false;
        swing.transform.eulerAngles = new Vector3(3, 0, 0);
        Camera.main.transform.position = new Vector3(x + 30, 20, -30);
        Engine.Tap();
        Engine.Step();
        swing.transform.eulerAngles = new Vector3(0, 0, 0);
        Engine.Step();
    }

    /// <summary>A cut at the given distance before the end of the remaining width.</summary>
    protected void CutBeforeLine(float distance) => CutAt(Blade.previousCutPos + Blade.widthLeft - distance);

    protected void Miss() => CutAt(Blade.previousCutPos + Blade.widthLeft + 1);

    /// <summary>A miss on level 3 or later, with the rewind offer skipped: the game over screen.</summary>
    protected void EndRound()
    {
        Miss();
        Type("click Skip");
    }

    /// <summary>Typed commands, one a line, as the start reads them; returns all that was printed.</summary>
    protected string Type(string commands)
    {
        foreach (var line in commands.Split('\n'))
            Program.Run(line, log);
        Assert.True(Engine.Errors == 0, log.ToString());
        return log.ToString();
    }
}
