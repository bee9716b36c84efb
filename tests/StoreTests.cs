/*
 * Checks buying and restoring the no-ads item, with StandInStore.Pays deciding whether the store
 * succeeds. A failed purchase or restore reports the failure and leaves noads at 0 in memory and
 * in PlayerPrefs; a paid one saves it.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : Harness
{
    [Fact]
    public void TheUnpaidStoreLeavesAdsOnAndSaysThePurchaseFailed()
    {
        Play(3);
        EndRound();
        var shown = Type("click NoAds\nclick Restore");
        Assert.Contains("Purchase failed: noads, PaymentDeclined", shown);
        Assert.Contains("Restore failed: no purchase found", shown);
        Assert.Equal(0, Gm.noads);
        Assert.Equal(0, PlayerPrefs.GetInt("noads"));
    }

    [Fact]
    public void APaidNoAdsIsSavedRefreshesTheScreenAndDoublesPickups()
    {
        StandInStore.Pays = true;
        Play(3, 1, ("weakGamesCounter", 5));
        EndRound();
        var levelText = GameObject.Find("GameOverScreen/LevelText").GetComponent<Text>();
        // Clearing the level text first shows that the purchase rewrites the game over screen.
        levelText.text = "";
        Type("click NoAds");
        Assert.Equal("LEVEL 3", levelText.text);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        Gm.SetGameMode(2);
        Type("click Restart\nwait 1.6");
        // Seven perfects reach the first pickup, which now pays 2 diamonds instead of 1.
        for (int i = 0; i < 7; i++)
            CutBeforeLine(0.5f);
        Assert.Equal(2, Psm.diamonds);
    }

    [Fact]
    public void RestoringFromAPayingStoreTurnsAdsOff()
    {
        StandInStore.Pays = true;
        Play(3);
        EndRound();
        Type("click Restore");
        Assert.Equal(1, Gm.noads);
    }
}
