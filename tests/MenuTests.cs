/*
 * Drives the main menu's skins panel with typed commands after setting the saved diamonds and
 * total score. The tests then check the printed UI lines, the saved values and GameManager's
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void SkinsPanelShowsEachRowAndBuysAPricedSkinThatTheGameThenUses()
    {
        PlayerPrefs.SetInt("Diamonds", 60);
        PlayerPrefs.SetInt("totalScore", 10000);
        Load("MainMenu");
        var shown = Type("click Skins\nshow");
        Assert.Contains("Skin1/ActionText: [active]", shown);
        Assert.Contains("Skin3/PriceText: 50", shown);
        Assert.Contains("Skin2/MissionText: SCORE 4800 POINTS IN ONE GAME", shown);
        Assert.Contains("Skin2/MissionProgress: BEST 0", shown);
        Assert.Contains("Skin4/MissionProgress: 25%", shown);
        Type("click Skin3");
        PlayerPrefs.Reload();
        // The 60 saved diamonds less Skin3's price of 50 leaves 10.
        Assert.Equal(10, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal("3", PlayerPrefs.GetString("ActiveKnife"));
        Assert.True(Gm.PlayerOwnsKnife("3"));
        Assert.Contains("blade: Blade3 green", Type("click Play\nwait 2.7\nshow"));
    }

    [Fact]
    public void TooFewDiamondsFlashTheAdButtonAndOwnedSkinsAreSelectedFree()
    {
        PlayerPrefs.SetInt("Diamonds", 60);
        PlayerPrefs.SetString("AvailableKnifes", "5");
        Load("MainMenu");
        // Skin7 costs more than the 60 diamonds, so the tap buys nothing and only tints the ad
        // button.
        Type("click Skins\nclick Skin7\nwait 0.15");
        Assert.False(Gm.PlayerOwnsKnife("7"));
        Assert.True(GameObject.Find("AdForDiamondsButton").GetComponent<Image>().color.g < 1f);
        // Skin2 is a mission skin, so tapping it neither buys it nor spends diamonds, while Skin5,
        // already listed in AvailableKnifes, becomes active for free.
        Type("click Skin2\nclick Skin5");
        Assert.Equal("5", Gm.activeKnife);
        Assert.Equal(60, Gm.diamonds);
        Assert.False(Gm.PlayerOwnsKnife("2"));
    }

    [Fact]
    public void TheAdForDiamondsPays20()
    {
        Load("MainMenu");
        // The harness deletes all saved values, so the balance starts at 0 and one ad makes it 20.
        Assert.Contains("Canvas/DiamondsText: 20", Type("click Skins\nclick AdForDiamondsButton\nwait 0.1\nshow"));
        Assert.Equal(20, PlayerPrefs.GetInt("Diamonds"));
    }
}
