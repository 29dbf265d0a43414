/*
 * Checks single rules the level tests rely on, mostly by setting a value directly and posting a
 * notification instead of driving. Covered are stars and pay, the clock, tips, the weighted choice
 * of trashcans, the condition for the next wave, map queries, the truck's backing, the saved data,
 * coin text and delivery of notifications. Tests that need clean saved data call World.Fresh
 * first.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: stars and money, the clock, tips, trashcan choice, waves, the map, data.
public class RuleTests
{
    /// <summary>
    /// Sets the time left and posts MissionComplete, so stars and pay depend only on timeLeft. It
    /// waits up to 3 for the win panel and 2 more for the win sequence.
    /// </summary>
    static CarParkGameRule WinLevelOne(float timeLeft)
    {
        CarParkGameRule rule = GameHost.Play(1, false);
        rule.time = timeLeft;
        NotificationCenter.DefaultCenter.PostNotification(rule, "MissionComplete");
        Assert.True(World.RunUntil(() => rule.uiCtrl.winPanel.activeSelf, 3));
        World.RunUntil(() => false, 2);
        return rule;
    }

    [Theory]
    [InlineData(50f, 2)]
    [InlineData(10f, 0)]
    public void StarsComeByTimeLeftAndOnlyNewStarsPay(float timeLeft, int stars)
    {
        World.Fresh();
        CarParkGameRule rule = WinLevelOne(timeLeft);
        Assert.Equal(stars, Main.Sington().GetNowLevelData(1).nowStars);
        Assert.Equal(stars > 1, GameObject.Find("Star2").GetComponent<UITween>().isShown);
        Assert.False(GameObject.Find("Star3").GetComponent<UITween>().isShown);
        // With 50 left: 2 stars and 120 + 100 = 220. With 10 left: no stars and 20.
        Assert.Equal(stars * 60 + (int)(timeLeft * 2), Main.Sington().GetUserData().money);
        Assert.Equal("x" + (int)timeLeft, rule.uiCtrl.timeLeftText.text);

        // A second win with 70 left gives 3 stars, but only stars not held before pay 60 each.
        // From 2 stars that is 60 + 140 = 200. From 0 stars it is 180 + 140 = 320.
        Main.Sington().GetUserData().money = 0;
        WinLevelOne(70);
        Assert.Equal(3, Main.Sington().GetNowLevelData(1).nowStars);
        Assert.Equal((3 - stars) * 60 + 140, Main.Sington().GetUserData().money);
    }

    [Fact]
    public void AWinTellsOfACarToBuyAndOfEndlessModeUnlocked()
    {
        World.Fresh();
        // Under this setup, 5000 money and level one won with three stars along with levels 2 to
        // 11, the win shows the buy-car button and the endless-mode text.
        Main.Sington().GetUserData().money = 5000;
        for (int level = 2; level <= 11; level++)
        {
            Main.Sington().GetNowLevelData(level).nowStars = 3;
        }
        WinLevelOne(70);
        Assert.True(GameObject.Find("ToBuyNewCar").GetComponent<UITween>().isShown);
        Assert.Equal("ENDLESS MODE  has been unlocked !!!", GameObject.Find("HitText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheClockCountsDownTheBestTimeAndStopsWhileTheTruckActs()
    {
        CarParkGameRule rule = World.Play(1);
        Assert.Equal("01:00", rule.uiCtrl.bestTime.text);
        // While the truck's clamp opens the cap, the clock holds still for the half unit waited.
        Assert.True(World.RunUntil(() => rule.trashmasterAnimator.trashmaster.inOpeningCapClampState, 2));
        float time = rule.time;
        World.RunUntil(() => false, 0.5f);
        Assert.Equal(time, rule.time);

        // With 59 left, best time moves on to 00:40 and only the first best star shows.
        rule.time = 59;
        Engine.Step();
        Assert.True(GameObject.Find("BestStar1").GetComponent<UITween>().isShown);
        Assert.False(GameObject.Find("BestStar2").GetComponent<UITween>().isShown);
        Assert.Equal("00:40", rule.uiCtrl.bestTime.text);
    }

    [Fact]
    public void LevelThreeShowsItsOwnTipForAFullTruckAndNoTextTips()
    {
        CarParkGameRule rule = World.Play(3);
        // A full truck on level three, with both notifications posted, shows TipLevel3_2 and
        // leaves the capacity text empty.
        rule.levelMissionInfo.trashmasterCurrentTrashWeightValue = 1000;
        NotificationCenter.DefaultCenter.PostNotification(rule, "NotEnoughSpaceToColloceNextTrashcan");
        NotificationCenter.DefaultCenter.PostNotification(rule, "TimeToClearTrash");
        World.RunUntil(() => false, 1.5f);
        Assert.NotNull(GameObject.Find("TipLevel3_2"));
        Assert.Equal("", rule.trashmasterCapacityTips.infoTextMesh.text);
    }

    /// <summary>
    /// Instantiate copies the prefab's serialized lists, so a test that reorders or clears them
    /// leaves the prefab as it was.
    /// </summary>
    static TrashcanLoader Loader()
    {
        World.Fresh();
        return Object.Instantiate(((GameObject)Resources.Load("Prefabs/TrashcanLoader")).GetComponent<TrashcanLoader>());
    }

    [Fact]
    public void TrashcansAreChosenByTheProbabilityTableWithinTheWeightLeft()
    {
        TrashcanLoader loader = Loader();
        // Nothing fits under 100, the lightest weight. Index weight/100 counts the 100, 200 and
        // 300 trashcans over 4000 draws, which land near 50, 30 and 20 percent. With 199 left,
        // only the 100 one fits.
        Assert.Null(loader.GetRandomTrashcanPrefab(50));
        int[] counts = new int[4];
        for (int i = 0; i < 4000; i++)
        {
            counts[(int)loader.GetRandomTrashcanPrefab(1000).targetTranscan.trashWeight / 100]++;
            Assert.Equal(100f, loader.GetRandomTrashcanPrefab(199).targetTranscan.trashWeight);
        }
        Assert.InRange(counts[1], 1800, 2200);
        Assert.InRange(counts[2], 1000, 1400);
        Assert.InRange(counts[3], 600, 1000);
    }

    [Fact]
    public void TheTrashcanListIsSortedForItsMaximumAndMinimumWeight()
    {
        TrashcanLoader loader = Loader();
        // Both lists are reversed, yet asking for the maximum returns 300 and leaves them
        // ascending. The list then starts at 100, and the first probability's x is 0.
        loader.trashcanConnectInfoPrefabList.Reverse();
        loader.probabilityVactor.Reverse();
        Assert.Equal(300f, loader.GetMaximunTrashWeight());
        Assert.Equal(100f, loader.trashcanConnectInfoPrefabList[0].targetTranscan.trashWeight);
        Assert.Equal(0f, loader.probabilityVactor[0].x);
        Assert.Equal(100f, loader.GetMinimumTrashWeight());
        // An empty list gives a maximum of float.MaxValue, a minimum of 0 and no trashcan.
        loader.trashcanConnectInfoPrefabList.Clear();
        Assert.Equal(float.MaxValue, loader.GetMaximunTrashWeight());
        Assert.Equal(0f, loader.GetMinimumTrashWeight());
        Assert.Null(loader.GetRandomTrashcanPrefab(1000));
    }

    [Fact]
    public void TheNextWaveIsDueOnlyWhenTheTrashLeftShownIsUnderTheCondition()
    {
        CarParkGameRule rule = World.Play(4);
        TrashcanCreator creator = rule.levelTrashcanCreator;
        // With 300 shown, 200 cleared leaves 100 and no wave is due. 201 cleared leaves 99 and a
        // wave is due, so on level 4 the line lies between 100 and 99 left.
        creator.trashCurrentShowWeight = 300;
        creator.trashCurrentClearWeight = 200;
        Assert.False(creator.CheckIfNeedCreateNextTrashCollection());
        creator.trashCurrentClearWeight = 201;
        Assert.True(creator.CheckIfNeedCreateNextTrashCollection());
    }

    [Fact]
    public void TheMapOffersPointsNearTheFactoryAndDistinctRandomPlaces()
    {
        CarParkGameRule rule = World.Play(4);
        LevelMap map = rule.levelTrashcanCreator.currentLevelMap;
        // The destroyed point is skipped, and three others lie within 50 of the factory.
        Object.Destroy(map.trashPointList[2].gameObject);
        List<TrashMakerPoint> near = map.GetAvailableTrashMakerPointList(50, map.trashPointList, map.trashfactoryTransform);
        Assert.Equal(3, near.Count);
        Assert.All(near, p => Assert.True(Vector3.Distance(p.transform.position, map.trashfactoryTransform.position) <= 50));

        // Asking for 5 areas when only 2 exist returns both, each once.
        map.trashFactoryParkAreaList.Add(GameHost.Add<ParkArea>("OtherSpot", map.transform));
        List<ParkArea> areas = map.RandomTrashFactoryParkArea(5);
        Assert.Equal(2, areas.Count);
        Assert.NotSame(areas[0], areas[1]);
        map.carStartPointList.Clear();
        Assert.Null(map.RandomCarStartPoint());
    }

    [Fact]
    public void TheTruckBacksToATargetWithItsWheelsTurningThenCallsBack()
    {
        CarParkGameRule rule = World.Play(4);
        // The target is at (6, -8), turned 90 degrees. After one frame the first wheel turns.
        // Within 1.2 the callback runs with the car on the target, compared by Vector3.ToString's
        // rounding, and facing 90 within 1.
        Transform target = GameHost.Point("Target", null, 6, -8);
        target.rotation = Quaternion.Euler(0, 90, 0);
        bool done = false;
        rule.trashmasterAnimator.CarBackwardAnimation(() => done = true, target, 1);
        Engine.Step();
        Assert.True(rule.trashmasterAnimator.wheelRotationAdjustList[0].rotationAdjustSpeed > 0);
        Assert.True(World.RunUntil(() => done, 1.2f));
        Assert.Equal(target.position.ToString(), rule.userCar.transform.position.ToString());
        Assert.Equal(90f, rule.userCar.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void TheGameDataKeepsLevelsCarsAndNumbers()
    {
        World.Fresh();
        // Level data ends at 20. After Fresh, NowStarNumber sums 2 + 1 = 3, so the other levels
        // hold no stars.
        Assert.Null(Main.Sington().GetNowLevelData(21));
        Main.Sington().GetNowLevelData(5).nowStars = 2;
        Main.Sington().GetNowLevelData(6).nowStars = 1;
        Assert.Equal(2, Main.Sington().GetNowLevelData(5).nowStars);
        Assert.Equal(3, ModeInfo.GetSington().NowStarNumber());
        Main.Sington().GetUserData().nowcar = "TrashTruck2";
        // TrashTruck2 is car index 1, and its record names Trashmaster2 as its master.
        Assert.Equal(1, Main.Sington().GetUserCarIndex());
        GDECarData car;
        Assert.True(Main.Sington().GetGameDate().TryGetCustom<string, object, GDECarData>("TrashTruck2", out car));
        Assert.Equal("Trashmaster2", car.current_master.Key);
        // For 1234567 a comma goes before i=1, where 6 digits are left, and before i=4, where 3
        // are left. For 100, 3 digits are left only at i=0, which is excluded.
        Assert.Equal("1,234,567", Coins.ToSeparatedNumber("1234567", 3, ","));
        Assert.Equal("100", Coins.ToSeparatedNumber("100", 3, ","));
        // Restores the car the other tests expect.
        Main.Sington().GetUserData().nowcar = "TrashTruck1";
    }

    [Fact]
    public void AnObserverIsToldOnceAndNotAfterItIsDestroyed()
    {
        World.Fresh();
        FadeProbe probe = GameHost.Add<FadeProbe>("Probe");
        // The second add is ignored, so one post makes one call. After Destroy, the probe is no
        // longer told.
        NotificationCenter.DefaultCenter.AddObserver(probe, "AtBlack");
        NotificationCenter.DefaultCenter.AddObserver(probe, "AtBlack");
        NotificationCenter.DefaultCenter.PostNotification(probe, "AtBlack");
        Assert.Equal(1, probe.calls);
        Object.Destroy(probe.gameObject);
        NotificationCenter.DefaultCenter.PostNotification(null, "AtBlack");
        Assert.Equal(1, probe.calls);
    }
}
