/*
 * Checks the ads around level 3, where a miss offers a rewind, by driving the Game scene through
 * the Harness helpers. Each test then reads PlaySceneManager, GameManager, saved values and the
 * printed log, where the ad network's results show up as lines.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : Harness
{
    [Fact]
    public void OnLevel3AMissOffersARewindThatTheAdPaysForOnce()
    {
        Play(3);
        CutBeforeLine(0.5f);
        Miss();
        Assert.Contains("LevelProgressText: YOU COMPLETED 16.67%", Type("show"));
        Type("click Rewind\nwait 0.1");
        Assert.Contains("[ads] rewarded shown", log.ToString());
        // After the rewarded ad the rewind is over and the blade's remaining width is back to 10,
        // so the second miss in the same round ends it with no second offer.
        Assert.False(Psm.inRewind);
        Assert.Equal(10f, Blade.widthLeft);
        Assert.Equal(1, Psm.rewindCount);
        Miss();
        Assert.True(Psm.gameOver);
    }

    [Fact]
    public void SkippingTheRewindOrWaiting5SecondsEndsTheRound()
    {
        Play(3);
        EndRound();
        Assert.True(Psm.gameOver);
        Play(3);
        Miss();
        // The unanswered offer must time out between 4.9 and 5.1 seconds after the miss.
        Engine.Run(4.9f);
        Assert.False(Psm.gameOver);
        Engine.Run(0.2f);
        Assert.True(Psm.gameOver);
    }

    [Fact]
    public void WithoutALoadedAdAMissEndsTheRound()
    {
        AdNetwork.NoFill = true;
        Play(3);
        Miss();
        Assert.True(Psm.gameOver);
        Assert.Contains("Ad failed to load: No fill", log.ToString());
    }

    [Fact]
    public void OnTheGameOverScreenAdsPay20DiamondsAndUnlockAMission()
    {
        Play(3, 1, ("Diamonds", 5));
        // A time 20 minutes ahead keeps the size-up mission locked, so only the ad's unlock can
        // make it available at the assert below.
        PlayerPrefs.SetString("missionSizeUpAvailableTime", System.DateTime.Now.AddMinutes(20).ToString("yyyy-MM-dd HH:mm:ss"));
        Gm.missionSizeUpAvailableTime = PlayerPrefs.GetString("missionSizeUpAvailableTime");
        EndRound();
        Type("click AdForDiamonds\nwait 0.1");
        Assert.Equal(25, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal("25", Psm.gameOverDiamondsText.text);
        Type("click Missions\nclick SizeUpMission/UnlockButton\nwait 0.1");
        Assert.True(Gm.SizeUpMissionAvailable());
        Assert.Contains("SizeUpMission/MissionText: GET 1 SIZE UPS IN A SINGLE GAME", Type("show"));
    }

    [Fact]
    public void ShortGamesShowTheInterstitialOnlyEveryThirdTime()
    {
        for (int round = 1; round <= 3; round++)
        {
            // Seeds the saved counter with the previous round's in-memory value, or 0 before any
            // Game scene exists. The third short round shows the ad and resets the counter to 0.
            Play(3, 1, ("weakGamesCounter", Gm ? Gm.weakGamesCounter : 0));
            EndRound();
            Assert.Equal(round == 3, log.ToString().Contains("[ads] interstitial shown"));
        }
        Assert.Equal(0, PlayerPrefs.GetInt("weakGamesCounter"));
    }

    [Fact]
    public void NoInterstitialAfterARewindOrWithNoAds()
    {
        // With the counter at 2 this short round would be the third, so the rewind is what keeps
        // the interstitial away.
        Play(3, 1, ("weakGamesCounter", 2));
        Miss();
        Type("click Rewind\nwait 0.1");
        Miss();
        Assert.True(Psm.gameOver);
        Assert.DoesNotContain("[ads] interstitial shown", log.ToString());
        Gm.SetNoAds(1);
        Play(3);
        EndRound();
        Assert.DoesNotContain("[ads] interstitial shown", log.ToString());
    }
}
