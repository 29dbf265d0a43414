/*
 * Plays level 4 or 11 through World.Play to test the trash truck: trashcan waves, random trash
 * points, the lock on the truck during its actions, emptying at the factory, capacity tips and
 * camera views. GameHost.DriveTo puts the truck on a can or a park area. WaitForControl is the
 * shared pause after each action before results are read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 6-10: the trashcans, the truck's actions, its capacity tips and the camera views.
public class TruckJobTests
{
    /// <summary>
    /// Always runs 1.1 s first, because control may still be free before an action has begun. It
    /// then allows up to 5 s for canControl to return and inActionState to clear, and fails the
    /// test otherwise.
    /// </summary>
    static void WaitForControl(CarParkGameRule rule)
    {
        World.RunUntil(() => false, 1.1f);
        Assert.True(World.RunUntil(() => rule.userCar.canControl && !rule.trashmasterAnimator.trashmaster.inActionState, 5));
    }

    /// <summary>
    /// Sums targetTranscan.trashWeight over the list; an empty list gives 0.
    /// </summary>
    static float Weight(List<TrashcanConnectInfo> cans)
    {
        float weight = 0;
        cans.ForEach(can => weight += can.targetTranscan.trashWeight);
        return weight;
    }

    [Fact]
    public void TrashcansComeInWavesAndTheNextShowsWhenTheShownTrashRunsLow()
    {
        CarParkGameRule rule = World.Play(4);
        TrashcanCreator creator = rule.levelTrashcanCreator;
        // Level 4 holds 600 in all, 200 of it shown and active in wave 0, the rest hidden.
        Assert.Equal(600f, Weight(creator.showedTrashcanInfo) + Weight(creator.unShowedTrashcanInfoList));
        Assert.Equal(200f, Weight(creator.showedTrashcanInfo));
        Assert.All(creator.showedTrashcanInfo, can => Assert.True(can.gameObject.activeSelf && can.createdWaveCountIndex == 0));
        Assert.All(creator.unShowedTrashcanInfoList, can => Assert.False(can.gameObject.activeSelf));
        Assert.True(GameObject.Find("FactoryParkArea").transform.position.z == -10);
        Assert.False(creator.transform.FindChild("ParkArea").gameObject.activeSelf);

        WaitForControl(rule);
        // Copied, since showedTrashcanInfo takes the next wave while this loop runs.
        List<TrashcanConnectInfo> firstWave = new List<TrashcanConnectInfo>(creator.showedTrashcanInfo);
        foreach (TrashcanConnectInfo can in firstWave)
        {
            Assert.Equal(0, creator.currentShowWaveIndex);
            GameHost.DriveTo(rule, can);
            WaitForControl(rule);
            Assert.False(can.gameObject.activeSelf);
        }
        // Clearing every can of wave 0 moves to wave 1, with 400 shown and 200 in the truck.
        Assert.Equal(1, creator.currentShowWaveIndex);
        Assert.Equal(400f, Weight(creator.showedTrashcanInfo));
        Assert.Equal(200f, rule.levelMissionInfo.trashmasterCurrentTrashWeightValue);
    }

    [Fact]
    public void RandomPointLevelsAndTheEditorHelpersPlaceTheirPoints()
    {
        CarParkGameRule rule = World.Play(11);
        TrashcanCreator creator = rule.levelTrashcanCreator;
        // 24 TrashMakerPoint children exist beyond the level map's trashPointList.
        Assert.Equal(24, creator.GetComponentsInChildren<TrashMakerPoint>().Length - creator.currentLevelMap.trashPointList.Count);
        Assert.Equal(1300f, creator.trashCurrentExitWeight);

        // Editor helpers called directly: CarStartPoint ends at x 10, and the factory areas reduce
        // to one area at (10, 0, -10).
        creator.GetCarStartPoint();
        Assert.Equal(10f, creator.transform.FindChild("CarStartPoint").position.x);
        creator.GetTrashFactoryParkAreas();
        Assert.Equal(new Vector3(10, 0, -10).ToString(), creator.trashFactoryTargetParkArea[0].transform.position.ToString());
        creator.GetChildTrashFactoryTargetParkArea();
        Assert.Single(creator.trashFactoryTargetParkArea);
    }

    [Fact]
    public void TheTruckIsLockedWhileItActsAndBacksIntoTheFactoryToEmptyItself()
    {
        CarParkGameRule rule = World.Play(4);
        TrashmasterCarAnimator truck = rule.trashmasterAnimator;
        // At level start the truck opens its cap clamp with the car locked: after one frame a
        // pushed velocity is zeroed and the position is unchanged.
        Assert.True(World.RunUntil(() => truck.trashmaster.inOpeningCapClampState, 2));
        Assert.False(rule.userCar.canControl);
        Vector3 place = rule.userCar.transform.position;
        rule.userCar.Rigidbody.velocity = new Vector3(0, 0, 10);
        Engine.Step();
        Assert.Equal(place.ToString(), rule.userCar.transform.position.ToString());
        Assert.Equal(0, rule.userCar.Rigidbody.velocity.magnitude);
        WaitForControl(rule);

        // 200 is set directly so emptying has a known load. The factory area starts the clear
        // state with ClearView and wheels turning backwards, backing to z -13 and clearing all
        // 200. The truck then returns to z -10 with wheel speed 0.
        rule.levelMissionInfo.trashmasterCurrentTrashWeightValue = 200;
        ParkArea area = GameObject.Find("FactoryParkArea").GetComponent<ParkArea>();
        GameHost.DriveTo(rule, area);
        Engine.Step();
        Assert.True(truck.trashmaster.inClearTrashState);
        Assert.Same(truck.GetComponent<SpecialCameraView>().SetSpecialView("ClearView", true).targetTransform, rule.cameraTransform.parent);
        Assert.True(truck.wheelRotationAdjustList[0].rotationAdjustSpeed < 0);
        Assert.True(World.RunUntil(() => rule.levelMissionInfo.trashClearedWeightValue == 200, 3));
        Assert.Equal(-13f, rule.userCar.transform.position.z, 1);
        Assert.Equal(0f, rule.levelMissionInfo.trashmasterCurrentTrashWeightValue);
        Assert.True(World.RunUntil(() => truck.trashmaster.inOpeningCapClampState, 3));
        Assert.Equal(-10f, rule.userCar.transform.position.z, 1);
        Assert.Equal(0, truck.wheelRotationAdjustList[0].rotationAdjustSpeed);
    }

    [Fact]
    public void CapacityTipsTellWhenToEmptyTheTruck()
    {
        CarParkGameRule rule = World.Play(4);
        MenuTipInfo tips = rule.trashmasterCapacityTips;
        MissionInfo mission = rule.levelMissionInfo;
        WaitForControl(rule);
        TrashcanConnectInfo can = rule.levelTrashcanCreator.showedTrashcanInfo[0];

        // At 1000 the truck takes nothing: the can stays active, the weight stays 1000, and the
        // full tip shows.
        mission.trashmasterCurrentTrashWeightValue = 1000;
        GameHost.DriveTo(rule, can);
        WaitForControl(rule);
        Assert.True(can.gameObject.activeSelf);
        Assert.Equal(1000f, mission.trashmasterCurrentTrashWeightValue);
        Assert.Equal("The truck is full:\nempty it at the factory.", tips.infoTextMesh.text);

        // At 700 the tip changes within 3 s to ask for clearing and is still tweening.
        mission.trashmasterCurrentTrashWeightValue = 700;
        GameHost.DriveTo(rule, can);
        WaitForControl(rule);
        Assert.True(World.RunUntil(() => tips.infoTextMesh.text == "Time to clear the trash!", 3));
        Assert.True(tips.IsTweening());

        // At 100, emptying at the factory shows the empty tip, which then tweens out and hides its
        // text.
        mission.trashmasterCurrentTrashWeightValue = 100;
        GameHost.DriveTo(rule, GameObject.Find("FactoryParkArea").GetComponent<ParkArea>());
        Assert.True(World.RunUntil(() => tips.infoTextMesh.text == "The truck is empty.", 5));
        Assert.True(World.RunUntil(() => !tips.IsTweening() && !tips.infoTextMesh.gameObject.activeSelf, 5));
    }

    [Fact]
    public void TheCameraCyclesItsViewsAndTakesTheTrucksViewsForActions()
    {
        CarParkGameRule rule = World.Play(4);
        WaitForControl(rule);
        SpecialCameraView views = rule.trashmasterSpecialCameraView;
        Assert.Equal("Camera1", rule.followCamera.cameraName);
        Assert.Same(rule.cameraNormalParent, rule.cameraTransform.parent);

        // Each call steps through cameraList: Camera1, Camera2, the truck's CollectView special
        // view, then back to Camera1 on the normal parent.
        rule.CameraNextChange();
        Assert.Equal("Camera2", rule.followCamera.cameraName);
        rule.CameraNextChange();
        Assert.Same(views.SetSpecialView("CollectView", true).targetTransform, rule.cameraTransform.parent);
        rule.CameraNextChange();
        Assert.Equal("Camera1", rule.followCamera.cameraName);
        Assert.Same(rule.cameraNormalParent, rule.cameraTransform.parent);

        // An entry naming no view is skipped, so asking for index 1 lands on Camera2 with
        // nowCameraIndex 2.
        rule.cameraList = new string[] { "Camera1", "NoSuchView", "Camera2" };
        rule.SetCameraView(1);
        Assert.Equal("Camera2", rule.followCamera.cameraName);
        Assert.Equal(2, rule.nowCameraIndex);

        Engine.Step();
        // After one frame the follow camera sits 20 units behind the car along its forward
        // direction and 12 above it.
        Vector3 behind = rule.userCar.transform.position - rule.userCar.transform.forward * 20;
        Assert.Equal(behind.x, rule.followCamera.transform.position.x, 1);
        Assert.Equal(rule.userCar.transform.position.y + 12, rule.followCamera.transform.position.y, 1);
    }
}
