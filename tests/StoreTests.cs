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
        Miss();
        var shown = Type("click Skip\nclick NoAds\nclick Restore");
        Assert.Contains("Purchase failed: noads, PaymentDeclined", shown);
        Assert.Contains("Restore failed: no purchase found", shown);
        Assert.Equal(0, Gm.noads);
        Assert.Equal(0, PlayerPrefs.GetInt("noads"));
    }

    [Fact]
    public void APaidNoAdsIsSavedRefreshesTheScreenStopsInterstitialsAndDoublesPickups()
    {
        StandInStore.Pays = true;
        Play(3, 1, ("weakGamesCounter", 5));
        Miss();
        Type("click Skip");
        var levelText = GameObject.Find("GameOverScreen/LevelText").GetComponent<Text>();
        levelText.text = "";
        Type("click NoAds");
        Assert.Equal("LEVEL 3", levelText.text);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        Gm.SetGameMode(2);
        Type("click Restart\nwait 1.6");
        for (int i = 0; i < 7; i++)
            CutBeforeLine(0.5f);
        Assert.Equal(2, Psm.diamonds);
        log.GetStringBuilder().Clear();
        Miss();
        Type("click Skip");
        Assert.DoesNotContain("[ads] interstitial shown", log.ToString());
    }

    [Fact]
    public void RestoringFromAPayingStoreTurnsAdsOff()
    {
        StandInStore.Pays = true;
        Play(3);
        Miss();
        Type("click Skip\nclick Restore");
        Assert.Equal(1, Gm.noads);
    }
}
