/*
 * Checks start-up: the splash plays its logo sound and fades in a loading background, then the
 * main menu loads at about 3.5 seconds, shows the saved blade, and opens the game at level 1 when
 * Play is pressed.
 */
using UnityEngine;
using Xunit;

public class StartTests : Harness
{
    [Fact]
    public void SplashFadesWithItsSoundThenLoadsTheMainMenuAtAbout3Point5Seconds()
    {
        Program.Start();
        Assert.Contains("scene: Splash", Type("wait 3.4\nshow"));
        var logo = GameObject.Find("Logo");
        Assert.Equal("diamondSfx", logo.GetComponent<AudioSource>().lastPlayed.name);
        // The loading background is more than half opaque by 3.4 seconds.
        Assert.True(logo.GetComponent<SplashLogoAnimation>().loadingBg.color.a > 0.5f);
        Assert.Contains("scene: MainMenu", Type("wait 0.3\nshow"));
    }

    [Fact]
    public void MainMenuShowsTheActiveBladeAndPlayOpensTheGame()
    {
        PlayerPrefs.SetString("ActiveKnife", "3");
        Program.Start();
        var shown = Type("wait 4\nshow\nclick Play\nwait 2\nshow");
        Assert.Contains("blade: Blade3", shown);
        Assert.Contains("scene: Game", shown);
        Assert.Contains("GameplayScreen/ScoreText: 0", shown);
        Assert.Contains("LevelBar/CurrentLevel: 1", shown);
    }
}
