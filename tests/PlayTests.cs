/*
 * Plays whole rounds from scripted input and checks scoring, blade width, rewinds, pickups and
 * skin rewards. Each test starts a level with Play, feeds cuts through CutBeforeLine, CutAt or
 * Miss, or typed commands through Type, and then reads the state back from game objects and
 * PlayerPrefs. Expected widths and scores carry over from one cut to the next, so changing the
 * order of cuts changes the expected numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : Harness
{
    [Fact]
    public void Level1IsPlayedFromTheStartToLevelComplete()
    {
        Program.Start();
        // The four-second wait covers the splash, which reaches the main menu at about 3.5
        // seconds.
        Type("wait 4\nclick Play\nwait 2.6");
        foreach (var star in UIParticles.instance.particles)
            Assert.InRange(star.GetComponent<RectTransform>().anchoredPosition.x, -150f, 150f);
        var shown = Type("show\ntap\nwait 2.75\ntap\nwait 4\nshow");
        Assert.Contains("TutorialText: TAP WHEN THE BLADE IS GREEN", shown);
        Assert.Contains("blade: Blade1 green", shown);
        Assert.Contains("UnlockText: YOU UNLOCKED LEVEL 2", shown);
        // The two taps end level 1 with 200 points, unlock level 2 and pay 10 diamonds.
        Assert.Equal(200, Psm.gameplayScore);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(10, PlayerPrefs.GetInt("Diamonds"));
        Assert.Contains("LevelBar/CurrentLevel: 2", Type("click NextLevel\nwait 1\nshow"));
    }

    [Fact]
    public void TutorialStopsTheCameraAtX59UntilATap()
    {
        Play(1);
        var camera = Camera.main.transform;
        Engine.Run(1.5f);
        Assert.True(Psm.tutorialPanel.activeSelf);
        float stoppedAt = camera.position.x;
        Assert.InRange(stoppedAt, 59f, 59.1f);
        var tapHand = Psm.tutorialPanel.transform.Find("TapHand").GetComponent<UnityEngine.UI.Image>();
        // Takes five samples 0.25 seconds apart; the hand must switch between exactly two sprites
        // at least twice, so it keeps animating rather than changing once.
        var sprites = Enumerable.Range(0, 5).Select(_ => { var name = tapHand.sprite.name; Engine.Run(0.25f); return name; }).ToList();
        Assert.Equal(2, sprites.Distinct().Count());
        Assert.True(sprites.Zip(sprites.Skip(1)).Count(pair => pair.First != pair.Second) >= 2);
        Engine.Run(1.75f);
        // The camera stays put for the extra 1.75 seconds, and no point is scored before the tap.
        Assert.Equal(stoppedAt, camera.position.x);
        Assert.Equal(0, Psm.currScore);
        Type("tap\nwait 0.5");
        Assert.False(Psm.tutorialPanel.activeSelf);
        Assert.True(camera.position.x > stoppedAt);
        Assert.Equal(1, Psm.currScore);
    }

    [Fact]
    public void AMissOnLevel2RewindsByItselfToTheLastCutWithTheFullWidth()
    {
        Play(2);
        CutBeforeLine(0.5f);
        CutBeforeLine(2f);
        float lastCut = Blade.previousCutPos;
        Miss();
        Assert.True(Psm.inRewind);
        // Just over a second later the rewind ends by itself, with the width back at 10 and both
        // earlier points kept.
        Engine.Run(1.05f);
        Assert.False(Psm.inRewind);
        Assert.Equal(10f, Blade.widthLeft);
        Assert.InRange(Blade.transform.position.x, lastCut, lastCut + 0.2f);
        Assert.Equal(2, Psm.currScore);
        Assert.False(Psm.gameOver);
    }

    [Fact]
    public void OnlyCutsUpTo1Point3BeforeTheLineArePerfect()
    {
        Play(3, 2);
        // A cut 1.2 before the line is perfect: it scores 100 and the full width of 10 stays.
        CutBeforeLine(1.2f);
        Assert.Equal(100, Psm.gameplayScore);
        Assert.Equal(10f, Blade.widthLeft);
        // At 1.5 before the line the cut is not perfect: the width drops to 10 - 1.5 = 8.5 and the
        // score rises by 85 to 185.
        CutBeforeLine(1.5f);
        Assert.Equal(185, Psm.gameplayScore);
        Assert.Equal(8.5f, Blade.widthLeft, 3);
        var platform = Blade.currentPlatform.transform;
        // The cut platform's left edge sits at previousCutPos and its scale equals the width left,
        // so its right edge lies at most 1.3 past the max cut line.
        Assert.Equal(Blade.previousCutPos, platform.position.x - platform.localScale.x / 2f, 3);
        Assert.Equal(Blade.widthLeft, platform.localScale.x, 3);
        Assert.InRange(Blade.previousCutPos + Blade.widthLeft - Blade.s_sp.maxCutLine.transform.position.x, 0f, 1.3f);
        Engine.Run(0.2f);
        Assert.Equal(1f, Psm.goodText.GetComponent<UnityEngine.UI.Text>().color.a);
    }

    [Fact]
    public void AShortCutLeavesAtLeast1Point5OfWidth()
    {
        Play(3, 2);
        // A cut only 0.5 past the last cut leaves 1.5 of width, not 0.5, and scores 5.
        CutAt(Blade.previousCutPos + 0.5f);
        Assert.Equal(1.5f, Blade.widthLeft);
        Assert.Equal(5, Psm.gameplayScore);
    }

    [Fact]
    public void FivePerfectsInARowSizeUpBy7PercentUpTo10()
    {
        Play(3, 2);
        // The cut 3 before the line leaves 7, and the next four perfects keep that width; the
        // fifth perfect in a row adds 7%, giving 7 × 1.07 = 7.49.
        CutBeforeLine(3f);
        for (int i = 0; i < 4; i++)
            CutBeforeLine(0.5f);
        Assert.Equal(7f, Blade.widthLeft, 3);
        Assert.Equal("perfectSfx4", Camera.main.GetComponent<AudioSource>().lastPlayed.name);
        Assert.True(Blade.transform.parent.Find("Trails/3").gameObject.activeSelf);
        CutBeforeLine(0.5f);
        Assert.Equal(7.49f, Blade.widthLeft, 3);
        Assert.Equal(1, Gm.sizeUpCount);
        // Perfects continue until the width reaches 10; one more must neither push it past 10 nor
        // count another size-up.
        for (int i = 0; i < 30 && Blade.widthLeft < 10f; i++)
            CutBeforeLine(0.5f);
        int sizeUps = Gm.sizeUpCount;
        CutBeforeLine(0.5f);
        Assert.Equal(10f, Blade.widthLeft);
        Assert.Equal(sizeUps, Gm.sizeUpCount);
    }

    [Fact]
    public void DiamondPickupsEvery7thPlatformPayOnlyOnAPerfectCut()
    {
        Play(3, 2);
        // Six perfects bring the 7th platform's pickup into view. A non-perfect cut there pays
        // nothing, and seven more perfects reach the next pickup, which pays one.
        for (int i = 0; i < 6; i++)
            CutBeforeLine(0.5f);
        Assert.True(Psm.diamondPickup.activeSelf);
        CutBeforeLine(2f);
        Assert.Equal(0, Psm.diamonds);
        for (int i = 0; i < 7; i++)
            CutBeforeLine(0.5f);
        Assert.Equal(1, Psm.diamonds);
    }

    [Fact]
    public void PerfectStreaksOf10And25GiveSkins6And14()
    {
        Play(3, 2);
        for (int i = 0; i < 10; i++)
            CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("6"));
        Assert.False(Gm.PlayerOwnsKnife("14"));
        for (int i = 0; i < 15; i++)
            CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("14"));
        Assert.Equal(25, Gm.bestPerfectsInARow);
    }
}

public class PlaySkinTests : Harness
{
    [Fact]
    public void SizeUps300And600AndRoundScores4800And9600GiveSkins()
    {
        // Starting at 299 means the size-up after five perfects reaches 300, giving skin 12;
        // resetting to 599 lets five more reach 600.
        Play(3, 2, ("sizeUpCount", 299));
        CutBeforeLine(3f);
        for (int i = 0; i < 5; i++)
            CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("12"));
        Gm.sizeUpCount = 599;
        for (int i = 0; i < 5; i++)
            CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("18"));
        Assert.False(Gm.PlayerOwnsKnife("2"));
        // Setting the score just below 4800 and 9600 lets a single perfect cut cross each
        // threshold.
        Psm.gameplayScore = 4750;
        CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("2"));
        Assert.False(Gm.PlayerOwnsKnife("10"));
        Psm.gameplayScore = 9550;
        CutBeforeLine(0.5f);
        Assert.True(Gm.PlayerOwnsKnife("10"));
    }
}
