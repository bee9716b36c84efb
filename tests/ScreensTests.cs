/*
 * Checks the screens around a round: game over totals, missions, endless mode, settings, external
 * links, leaving to the menu and the low frame rate fallback. Most tests end a round with EndRound
 * and then drive the buttons with typed click, key and wait commands. Results are read from the
 * shown text and from PlayerPrefs, which carry values between rounds and across reloads.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ScreensTests : Harness
{
    [Fact]
    public void GameOverShowsTheRoundAndKeepsTopScoreTotalsAndDiamonds()
    {
        // Stored top score is 150, total 39900 and diamonds 3. Two perfect cuts make a 200-point
        // round, so the top score becomes 200, diamonds 3 + 2 = 5, and the total 40100.
        Play(3, 1, ("MaxScore", 150), ("totalScore", 39900), ("Diamonds", 3));
        CutBeforeLine(0.5f);
        CutBeforeLine(0.5f);
        Psm.diamonds = 2;
        EndRound();
        var shown = Type("show");
        Assert.Contains("GameOverScreen/ScoreText: 200", shown);
        Assert.Contains("GameOverScreen/TopScoreText: 200", shown);
        Assert.Contains("GameOverScreen/LevelProgressText: YOU COMPLETED 33.33%", shown);
        Assert.Contains("GameOverScreen/LevelText: LEVEL 3", shown);
        Assert.Contains("Diamonds/Text: 5", shown);
        Assert.True(Gm.PlayerOwnsKnife("4"));
        Assert.Equal(1, PlayerPrefs.GetInt("weakGamesCounter"));
        Type("click Restart\nwait 1.6");
        // A second round with no cuts keeps the top score at 200 and adds nothing to the total.
        EndRound();
        Assert.Contains("GameOverScreen/TopScoreText: 200", Type("show"));
        Assert.Equal(40100, PlayerPrefs.GetInt("totalScore"));
        Assert.Equal(200, PlayerPrefs.GetInt("MaxScore"));
    }

    [Fact]
    public void MissionsCompletedInPlayAreCollectedFor20DiamondsAndLockedFor30Minutes()
    {
        Play(3, 2);
        // A cut 3 before the line plus five perfects give 3 perfects, 1 size-up and 500 points,
        // which completes all three missions.
        CutBeforeLine(3f);
        for (int i = 0; i < 5; i++)
            CutBeforeLine(0.5f);
        Assert.Equal("Collected 500 points. Mission completed!", Psm.missionCompletedPanel.transform.Find("MissionCompletedText").GetComponent<UnityEngine.UI.Text>().text);
        EndRound();
        Engine.Run(1.1f);
        Assert.True(Psm.missionsButtonActionIndicator.activeSelf);
        var shown = Type("click Missions\nshow");
        Assert.Contains("PerfectMission/CompletedText: GET 3 PERFECTS COMPLETED", shown);
        Assert.Contains("SizeUpMission/CompletedText: GET 1 SIZE UPS COMPLETED", shown);
        Assert.Contains("ScoreMission/CompletedText: SCORE 500 POINTS COMPLETED", shown);
        // Collecting pays 20 diamonds, raises the perfect target from 3 to 4 and locks the
        // mission; one second later its timer reads 29:5x of 30 minutes.
        shown = Type("click PerfectMission/CollectButton\nwait 1\nshow");
        Assert.Contains("PerfectMission/TimeText: 29:5", shown);
        Assert.Contains("GotDiamondsPanel/Text: +20", shown);
        Assert.Equal(20, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal(4, PlayerPrefs.GetInt("missionPerfectTarget"));
        Assert.True(Psm.perfectMissionButton.transform.Find("Lock").gameObject.activeSelf);
        Assert.False(Gm.PerfectTargetMissionAvailable());
    }

    [Fact]
    public void EndlessModeUnlocksAtLevel15AndHasNoLevelBarOrLevelEnd()
    {
        // At level 14 the endless button leaves gameMode at 1. Only after level 15 does it unlock
        // endless mode, which hides the level bar and the finish line.
        Play(14);
        EndRound();
        Type("click Missions\nclick EndlessModeButton\nclick CloseMissions");
        Assert.Equal(1, Gm.gameMode);
        Gm.IncreaseLevel();
        Type("click Restart\nwait 1.6");
        EndRound();
        Type("click Missions\nclick EndlessModeButton\nclick CloseMissions\nclick Restart\nwait 1.6");
        Assert.Equal(1, PlayerPrefs.GetInt("endlessModeUnlocked"));
        Assert.False(Psm.levelBar.activeSelf);
        Assert.False(Psm.finishLine.activeSelf);
        EndRound();
        Assert.DoesNotContain("LevelProgressText", Type("show"));
        Type("click Missions\nclick UnlockLevelsButton");
        Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
    }

    [Fact]
    public void SoundAndVibrationSettingsAreSavedAndObeyed()
    {
        Play(3);
        EndRound();
        // Turning sound off shows the off sprite, mutes the game's AudioSource and silences later
        // button clicks.
        var shown = Type("click Settings\nclick SoundButton\nclick VibrationButton\nshow");
        Assert.Contains("SettingsPanel/SoundButton: [soundOffSprite]", shown);
        Assert.Contains("SettingsPanel/VibrationButton: [vibrationOffSprite]", shown);
        Assert.True(Gm.GetComponent<AudioSource>().mute);
        var effects = Camera.main.GetComponent<AudioSource>();
        effects.lastPlayed = null;
        Type("click Settings");
        Assert.Null(effects.lastPlayed);
        // Saving, reloading prefs and resetting the engine show that both settings survive a fresh
        // start.
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
        Engine.Reset();
        Play(3);
        Assert.False(Gm.soundOn);
        var swing = Blade.transform.parent.GetComponent<TrailSinMovement>();
        // Steps up to 300 frames so the tap comes while knifegreen is set.
        for (int frame = 0; frame < 300 && !swing.knifegreen; frame++)
            Engine.Step();
        Assert.True(swing.knifegreen);
        Assert.DoesNotContain("[haptic]", Type("tap"));
        Gm.vibrationOn = true;
        Blade.addedSpeed = false;
        Assert.Contains("[haptic] LightImpact", Type("tap"));
    }

    [Fact]
    public void PrivacyPolicyRateUsAndShare()
    {
        Play(3);
        EndRound();
        var shown = Type("click Privacy\nshow\nclick PrivacyLink\nclick Accept\nclick RateUs\nclick Share");
        Assert.Contains("PrivacyPolicyPanel/PrivacyText: PRIVACY POLICY", shown);
        Assert.Contains("[url] https://www.gamestudio.example/slicey", shown);
        // Rate Us and Share each open the store page, so its link appears twice; Split returns one
        // more piece than there are matches.
        Assert.Equal(2, shown.Split("[url] market://details?id=com.example.sliceit").Length - 1);
        Assert.Equal(1, PlayerPrefs.GetInt("privacyPolicyAccepted"));
        Assert.False(Psm.privacyPolicyPanel.activeSelf);
    }

    [Fact]
    public void MainMenuButtonTearsTheLevelDownThenOpensTheMenu()
    {
        Play(3);
        CutBeforeLine(0.5f);
        EndRound();
        // After 1.9 seconds the walls and every platform have physics and the fifth platform's cut
        // slice has fallen below 3.6. The scene then changes to the menu between 1 and 2 seconds
        // later.
        Type("click MainMenu\nwait 1.9");
        Assert.False(Walls.instance.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Blade.platforms.TrueForAll(p => p.GetComponent<Rigidbody>() != null));
        Assert.True(Blade.platforms[4].GetComponent<App.Base>().linkedCutSlice.transform.position.y < 3.6f);
        Assert.Contains("scene: Game", Type("wait 1\nshow"));
        Assert.Contains("scene: MainMenu", Type("wait 1\nshow"));
    }

    [Fact]
    public void EscapeEndsTheRoundAndOpensTheMainMenu()
    {
        Play(3);
        CutBeforeLine(0.5f);
        // Escape mid-round still banks its 100 points. After EndRound it adds the second round's
        // 100 only once, giving 200, and after level complete it changes neither totals nor
        // diamonds.
        Assert.Contains("scene: MainMenu", Type("key Escape\nwait 0.1\nshow"));
        Assert.Equal(100, PlayerPrefs.GetInt("totalScore"));
        Play(3);
        CutBeforeLine(0.5f);
        EndRound();
        Type("key Escape\nwait 0.1");
        Assert.Equal(200, PlayerPrefs.GetInt("totalScore"));
        Play(3);
        for (int i = 0; i < 10 && Gm.level == 3; i++)
            CutBeforeLine(0.5f);
        Assert.Contains("UnlockText: YOU UNLOCKED LEVEL 4", Type("show"));
        int totalScore = PlayerPrefs.GetInt("totalScore"), diamonds = PlayerPrefs.GetInt("Diamonds");
        Type("key Escape\nwait 0.1");
        Assert.Equal(totalScore, PlayerPrefs.GetInt("totalScore"));
        Assert.Equal(diamonds, PlayerPrefs.GetInt("Diamonds"));
    }

    [Fact]
    public void ALowFrameRateTurnsOffPostProcessingThenFadesTheFogForLaterGamesToo()
    {
        // At 20 frames per second, low-fps level 1 arrives within half a second and turns
        // post-processing off. Level 2 follows within three more seconds and hides the fog.
        Engine.FrameTime = 1f / 20f;
        Play(3);
        Engine.Run(0.5f);
        Assert.Equal(1, Gm.lowfps);
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().enabled);
        Assert.True(Psm.bgFog.gameObject.activeSelf);
        Engine.Run(3f);
        Assert.Equal(2, Gm.lowfps);
        Assert.True(Engine.Errors == 0, log.ToString());
        Assert.False(Psm.bgFog.gameObject.activeSelf);
        // Back at 60 fps, a freshly loaded Game scene keeps level 2, with post-processing off and
        // the fog hidden.
        Engine.FrameTime = 1f / 60f;
        Load("Game");
        Assert.Equal(2, Gm.lowfps);
        Assert.True(Engine.Errors == 0, log.ToString());
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().enabled);
        Engine.Run(1.1f);
        Assert.False(Psm.bgFog.gameObject.activeSelf);
    }
}
