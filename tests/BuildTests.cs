/*
 * Checks GameManager's needed-score table after loading Game, for example level 9 needs 14 and
 * level 15 needs 20.
 */
using System.Linq;
using Xunit;

public class BuildTests : Harness
{
    [Fact]
    public void LevelScoreTableIsHandTunedToLevel8ThenLevelPlus5()
    {
        Load("Game");
        var levels = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 15 };
        Assert.Equal(new[] { 1, 1, 3, 4, 6, 8, 10, 11, 12, 14, 20 }, levels.Select(GameManager.instance.GetNeededScoreForLevel));
    }
}
