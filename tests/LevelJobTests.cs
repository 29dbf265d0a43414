/*
 * Plays whole levels and checks the result on the CarParkGameRule, the saved user and level data,
 * the UI and Time.timeScale. World.Play starts a level. World.PlayUntil and World.RunUntil take a
 * condition and a limit. Engine.Step runs one frame.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// Jobs 1-5 and 11: a level, as the game scene's CarParkGameRule plays it.
public class LevelJobTests
{
    [Fact]
    public void PlayingLevelOneToTheGoalWinsWithStarsMoneyAndTheNextLevel()
    {
        CarParkGameRule rule = World.Play(1);
        Assert.Equal(100f, rule.time, 0);
        // RunUntil with a condition that is never true just lets its limit pass, so the win
        // sequence can finish.
        Assert.True(World.PlayUntil(rule, () => rule.uiCtrl.winPanel.activeSelf));
        World.RunUntil(() => false, 3);

        Assert.True(rule.hasWin);
        Assert.Equal(300f, rule.levelMissionInfo.trashClearedWeightValue);
        Assert.Equal(3, Main.Sington().GetNowLevelData(1).nowStars);
        Assert.True(Main.Sington().GetNowLevelData(2).isunlcok);
        // Pay is 60 for each star plus twice the time left, truncated. For example, 3 stars with
        // 80.4 left gives 180 + (int)160.8 = 340.
        Assert.Equal(3 * 60 + (int)(rule.time * 2), Main.Sington().GetUserData().money);
        Assert.Equal("x3", rule.uiCtrl.starsText.text);
        Assert.True(GameObject.Find("winOverButton").GetComponent<UITween>().isShown);
        // A finished win leaves the game paused.
        Assert.Equal(0, Time.timeScale);

        // Level 20 is the last one with data, since level 21 gives null in RuleTests. Posting
        // MissionComplete there without driving still shows the win buttons and pays.
        rule = World.Play(20);
        NotificationCenter.DefaultCenter.PostNotification(rule, "MissionComplete");
        World.RunUntil(() => false, 5);
        Assert.True(GameObject.Find("winOverButton").GetComponent<UITween>().isShown);
        Assert.True(Main.Sington().GetUserData().money > 0);
    }

    [Fact]
    public void TimeOutFailsAndPausesTheGame()
    {
        CarParkGameRule rule = World.Play(2);
        // The clock, set just above zero, runs out in one frame. The fail text appears at once,
        // but the fail panel appears only after about a second.
        rule.time = 0.01f;
        Engine.Step();
        Assert.True(rule.isFail);
        Assert.Equal("Time Out!", rule.uiCtrl.infoText.text);
        Assert.False(rule.uiCtrl.failPanel.activeSelf);
        World.RunUntil(() => false, 1.1f);
        Assert.True(rule.uiCtrl.failPanel.activeSelf);
        Assert.Equal(GameState.pause, rule.gameState);
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData("CarDead", "Time Out!")]
    [InlineData("CarDead2", "Game Over!")]
    public void TheCarsDeathEndsTheLevelAsATimeOut(string death, string info)
    {
        CarParkGameRule rule = World.Play(2);
        // Both deaths go to the rule's object as messages. Each sets the clock to 0, and they
        // differ only in the info text.
        rule.gameObject.SendMessage(death);
        World.RunUntil(() => false, 1.1f);
        Assert.Equal(0f, rule.time);
        Assert.Equal(info, rule.uiCtrl.infoText.text);
        Assert.True(rule.uiCtrl.failPanel.activeSelf);
    }

    [Fact]
    public void EndlessModePlaysRandomLevelsAndPaysEachMission()
    {
        // With endless mode on, the level is drawn from 4 to 19.
        CarParkGameRule rule = World.Play(1, true);
        TrashcanCreator firstLevel = rule.levelTrashcanCreator;
        Assert.InRange(rule.level, 4, 19);
        // Each mission pays 1500 and replaces the level. The old TrashcanCreator is destroyed, and
        // a new level from 4 to 19 starts with nothing cleared and fresh trashcans. No win or fail
        // is recorded.
        Assert.True(World.PlayUntil(rule, () => Main.Sington().GetUserData().money == 1500, 200));
        Assert.True(firstLevel == null);
        Assert.InRange(rule.level, 4, 19);
        Assert.Equal(0f, rule.levelMissionInfo.trashClearedWeightValue);
        Assert.True(rule.levelTrashcanCreator.showedTrashcanInfo.Count > 0);
        Assert.False(rule.hasWin || rule.isFail);
        Assert.True(World.PlayUntil(rule, () => Main.Sington().GetUserData().money == 3000, 200));
    }

    [Fact]
    public void ALevelInTheSceneOfTheOtherDayTimeReloadsTheRightScene()
    {
        World.Fresh();
        // Level 2 belongs to the night scene. Loading the day scene with level 2 saved switches to
        // night within a second, and one frame later the map shows night.
        Main.Sington().GetUserData().nowlevel = 2;
        Application.LoadLevel(SceneKeyName.day);
        Assert.True(World.RunUntil(() => Application.loadedLevelName == SceneKeyName.night, 1));
        Engine.Step();
        Assert.True(CarParkGameRule.single.uiCtrl.gameMap.nightMap.activeSelf);
        Assert.False(CarParkGameRule.single.uiCtrl.gameMap.dayMap.activeSelf);
    }

    [Fact]
    public void LevelOneDrivesTheTruckBackByItselfThenGivesControlAndItsTip()
    {
        CarParkGameRule rule = World.Play(1);
        // Level one starts by backing the truck automatically while the player has no control.
        // Once TipLevel1 appears, control returns and the truck stands within 1 unit of
        // TargetbackwardPoint.
        Assert.True(World.RunUntil(() => rule.userCarPositionAi != null && rule.userCarPositionAi.inActionState, 5));
        Assert.False(rule.userCar.canControl);
        Assert.True(World.RunUntil(() => GameObject.Find("TipLevel1") != null, 30));
        Assert.True(rule.userCar.canControl);
        Vector3 target = rule.levelTrashcanCreator.transform.FindChild("TargetbackwardPoint").position;
        Assert.True(Vector3.Distance(rule.userCar.transform.position, target) < 1f);
    }

    [Theory]
    [InlineData(2, "TipLevel2_2")]
    [InlineData(3, "TipLevel3")]
    public void LevelsTwoAndThreeShowTheirTips(int level, string tip)
    {
        World.Play(level);
        Assert.True(World.RunUntil(() => GameObject.Find(tip) != null, 5));
        // Only level one shows TipLevel1.
        Assert.Null(GameObject.Find("TipLevel1"));
    }

    /// <summary>
    /// Runs a menu action, lets 0.1 pass for the loading step and returns the scene loaded by then.
    /// </summary>
    static string SceneAfter(Action click)
    {
        click();
        World.RunUntil(() => false, 0.1f);
        return Application.loadedLevelName;
    }

    [Fact]
    public void PauseStopsTheGameAndTheMenusLoadTheirScenesThroughLoading()
    {
        CarParkGameRule rule = World.Play(1);
        rule.ShowPause();
        Assert.Equal(0, Time.timeScale);
        Assert.True(rule.uiCtrl.pausePanel.activeSelf);
        float time = rule.time;
        World.RunUntil(() => false, 1);
        Assert.Equal(time, rule.time);
        rule.HidePause();
        Assert.Equal(1, Time.timeScale);
        Assert.False(rule.uiCtrl.pausePanel.activeSelf);

        // ChangeMusic moves the only playlist controller one clip forward.
        int clip = MasterAudio.OnlyPlaylistController.clipIndex;
        rule.ChangeMusic();
        Assert.Equal(clip + 1, MasterAudio.OnlyPlaylistController.clipIndex);

        // Reset reloads the day scene with a new rule. Next level from level 1 goes to the garage
        // and saves level 2. From level 20 it goes to the cover and keeps 20.
        Assert.Equal(SceneKeyName.day, SceneAfter(rule.OnReset));
        Assert.NotSame(rule, CarParkGameRule.single);
        rule = CarParkGameRule.single;
        Assert.Equal(SceneKeyName.garage, SceneAfter(rule.OnNextLevel));
        Assert.Equal(2, Main.Sington().GetUserData().nowlevel);

        rule = World.Play(20);
        Assert.Equal(SceneKeyName.cover, SceneAfter(rule.OnNextLevel));
        Assert.Equal(20, Main.Sington().GetUserData().nowlevel);
        Assert.Equal(SceneKeyName.levelSelect, SceneAfter(rule.OnLevelSelect));
        rule.ShowPause();
        // Leaving for the menu from the pause restores time scale 1.
        Assert.Equal(SceneKeyName.cover, SceneAfter(rule.OnMenu));
        Assert.Equal(1, Time.timeScale);
    }
}
