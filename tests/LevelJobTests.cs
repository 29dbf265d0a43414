using UnityEngine;
using Xunit;

// Jobs 1-5: playing a level through CarParkGameRule, as the game scene starts it.
public class LevelJobTests
{
    [Fact]
    public void PlayingLevelOneToTheGoalWinsWithStarsMoneyAndTheNextLevel()
    {
        CarParkGameRule rule = World.Play(1);
        Assert.Equal(100f, rule.time, 0);
        Assert.True(World.PlayUntil(rule, () => rule.uiCtrl.winPanel.activeSelf));
        World.RunUntil(() => false, 3);

        Assert.True(rule.hasWin);
        Assert.Equal(300f, rule.levelMissionInfo.trashClearedWeightValue);
        Assert.Equal(3, Main.Sington().GetNowLevelData(1).nowStars);
        Assert.True(Main.Sington().GetNowLevelData(2).isunlcok);
        Assert.Equal(3 * 60 + (int)(rule.time * 2), Main.Sington().GetUserData().money);
        Assert.Equal("x3", rule.uiCtrl.starsText.text);
        Assert.True(GameObject.Find("winOverButton").GetComponent<UITween>().isShown);
        Assert.Equal(0, Time.timeScale);
    }
}
