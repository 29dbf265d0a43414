/*
 * Tests the game's scene scripts, one behaviour per test. Each test resets shared state through
 * World.Fresh or World.Play, adds components with GameHost, advances time with Engine.Step or
 * World.RunUntil, then asserts on transforms, flags and texts. RunUntil(() => false, t) never
 * succeeds early, so it simply runs the frames worth t seconds. Tests share static state such as
 * Main.Sington user data, MasterAudio playlists and FadeEffect.single, which is why each test
 * resets first and World.cs turns off parallel test runs.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// Receiver for the fade test; calls counts how many times the fade's message arrived, so the test
/// can wait for exactly one delivery.
/// </summary>
public class FadeProbe : MonoBehaviour
{
    public int calls;

    /// <summary>
    /// Named by the string "AtBlack" that the fade test passes to FadeEffect.DoFade, so the method
    /// name and that string must stay in step.
    /// </summary>
    void AtBlack()
    {
        calls++;
    }
}

// Jobs 12-24: the game's other scripts, each as the engine calls it.
public class SceneJobTests
{
    /// <summary>
    /// Builds the player rig the hero tests need: a CharacterController on an object named Hero,
    /// with an Animator and a HeroPlayer on the same object. Callers later read that Animator's
    /// parameters and set that HeroPlayer's groundTransform.
    /// </summary>
    static CharacterController Hero()
    {
        CharacterController hero = GameHost.Add<CharacterController>("Hero");
        hero.gameObject.AddComponent<Animator>();
        hero.gameObject.AddComponent<HeroPlayer>();
        return hero;
    }

    [Fact]
    public void TheHeroRidesACarAndGetsOffWhereItsTriggerIs()
    {
        CarParkGameRule rule = World.Play(1);
        CharacterController hero = Hero();
        rule.player = hero.gameObject;
        RideTriger trigger = GameHost.Add<RideTriger>("RideTrigger", null, 5, 5);
        trigger.car = rule.userCar.gameObject;
        // One frame runs before the trigger message so the new components have been through a
        // frame.
        Engine.Step();

        // Passes the hero's CharacterController as the collider, as a physics trigger would. The
        // hero is then hidden and the camera follows the car with Camera2.
        trigger.gameObject.SendMessage("OnTriggerEnter", hero);
        Assert.False(hero.gameObject.activeSelf);
        Assert.Same(rule.userCar.transform, rule.followCamera.target);
        Assert.Equal("Camera2", rule.followCamera.cameraName);

        trigger.UnRideCar();
        Assert.True(hero.gameObject.activeSelf);
        Assert.Same(hero.transform, rule.followCamera.target);
        // Positions are compared as strings, so they need only match to Vector3.ToString's
        // rounding, not exactly.
        Assert.Equal(trigger.transform.position.ToString(), hero.transform.position.ToString());
        Assert.Equal("Camera1", rule.followCamera.cameraName);
    }

    [Fact]
    public void BusPassengersBoardOneByOneThenTheDriverGoesOn()
    {
        CarParkGameRule rule = World.Play(1);
        rule.userCar.canControl = false;
        Transform busStop = GameHost.Point("BusStop");
        BusParkMission mission = GameHost.Add<BusParkMission>("Mission", busStop);
        mission.list = new List<DancePeople>();
        // Seven passengers spaced one unit apart along x. After the first frame only 3 or 4 of
        // them are left in the list.
        for (int i = 0; i < 7; i++)
        {
            mission.list.Add(GameHost.Add<DancePeople>("Passenger" + i, null, i, 0));
        }
        BusRoadInfo road = GameHost.Add<BusRoadInfo>("Road");
        // Door, then Seat: the road's two points, handed to the mission with the road object in
        // the ParkOK message.
        road.list = new Transform[] { GameHost.Point("Door", null, 0, 5), GameHost.Point("Seat", null, 0, 8) };
        Engine.Step();
        Assert.InRange(mission.list.Count, 3, 4);

        // The OpenBusDoor tween shows at once. After 1.5 s the first passenger is inactive and the
        // second still active; within 10 s the bus stop is gone, control returns and the door
        // tween hides.
        mission.gameObject.SendMessage("ParkOK", road.gameObject);
        Assert.True(GameObject.Find("OpenBusDoor").GetComponent<UITween>().isShown);
        World.RunUntil(() => false, 1.5f);
        Assert.False(mission.list[0].gameObject.activeSelf);
        Assert.True(mission.list[1].gameObject.activeSelf);
        // A destroyed Unity object compares equal to null, which is how the removal of the bus
        // stop is detected.
        Assert.True(World.RunUntil(() => busStop == null, 10));
        Assert.True(rule.userCar.canControl);
        Assert.False(GameObject.Find("OpenBusDoor").GetComponent<UITween>().isShown);
    }

    [Fact]
    public void BuyingCoinsAsksBillingWhichAnswersUnpaid()
    {
        World.Fresh();
        BuyCashButton button = GameHost.Add<BuyCashButton>("BuyCash");
        button.AddCoin = 1500;
        button.tempAddCoin = 150000;
        button.price = 0.99f;
        button.removeAd = true;
        button.addText = GameHost.Add<Text>("Add");
        button.tempAddCoinText = GameHost.Add<Text>("TempAdd");
        button.priceText = GameHost.Add<Text>("Price");

        // ClickBuy leaves money at 0 here; money changes only once BuySucceeded is called.
        button.ClickBuy();
        Assert.Equal(0, Main.Sington().GetUserData().money);
        button.FillInfo();
        // FillInfo formats with thousands separators and a dollar price: 1500 becomes "1,500",
        // 150000 becomes "150,000", and 0.99 becomes "$0.99".
        Assert.Equal("1,500", button.addText.text);
        Assert.Equal("150,000", button.tempAddCoinText.text);
        Assert.Equal("$0.99", button.priceText.text);
        button.BuySucceeded();
        // BuySucceeded adds AddCoin (1500) to money, not tempAddCoin, and with removeAd set the
        // SDK reports its ads closed.
        Assert.Equal(1500, Main.Sington().GetUserData().money);
        Assert.True(SDKManager.Instance().adsClosed);
    }

    [Fact]
    public void BackgroundMusicStartsItsPlaylistUnlessItAlreadyPlays()
    {
        World.Fresh();
        // Every playlist is stopped first so the first BGMStayCtrl finds nothing playing and
        // starts the Cover playlist.
        MasterAudio.StopAllPlaylists();
        GameHost.Add<BGMStayCtrl>("Music");
        World.RunUntil(() => false, 0.2f);
        Assert.Equal(PlaylistController.PlaylistStates.Playing, MasterAudio.OnlyPlaylistController.PlaylistState);
        Assert.Equal("Cover", MasterAudio.OnlyPlaylistController.PlaylistName);

        // clipIndex 5 serves as a marker: a second controller for the same playlist must leave it
        // at 5, which shows the list was not restarted.
        MasterAudio.OnlyPlaylistController.clipIndex = 5;
        GameHost.Add<BGMStayCtrl>("SameMusic");
        World.RunUntil(() => false, 0.2f);
        Assert.Equal(5, MasterAudio.OnlyPlaylistController.clipIndex);

        // A different MusicName makes the controller switch the playlist to Garage.
        GameHost.Add<BGMStayCtrl>("GarageMusic").MusicName = "Garage";
        World.RunUntil(() => false, 0.2f);
        Assert.Equal("Garage", MasterAudio.OnlyPlaylistController.PlaylistName);
    }

    [Fact]
    public void TheFadeSendsItsMessageAtBlackAndChangesScenesBehindIt()
    {
        World.Fresh();
        // Cover is the recorded current scene, the one BackLastScene later returns to.
        Application.loadedLevelName = "Cover";
        FadeProbe probe = GameHost.Add<FadeProbe>("Probe");
        // Within 1 s the probe is called once with the fader fully opaque. Within 2 more seconds
        // FadeEffect.single is gone and the fader's alpha is back to 0.
        FadeEffect.DoFade(0.5f, probe.gameObject, "AtBlack", 0.2f);
        // Kept in a local because later asserts run after FadeEffect.single has become null.
        Image fader = FadeEffect.single.fader;
        Assert.True(World.RunUntil(() => probe.calls == 1, 1));
        Assert.Equal(1f, fader.color.a, 2);
        Assert.True(World.RunUntil(() => FadeEffect.single == null, 2));
        Assert.Equal(0f, fader.color.a, 2);

        FadeEffect.DoChangeScene("Garage");
        Assert.True(World.RunUntil(() => Application.loadedLevelName == "Garage", 1));
        Assert.True(FadeEffect.single != null);
        Assert.True(World.RunUntil(() => FadeEffect.single == null, 2));
        FadeEffect.BackLastScene();
        Assert.True(World.RunUntil(() => Application.loadedLevelName == "Cover", 1));
        // Changing scenes destroyed the probe's object, so the Unity null check on probe succeeds.
        Assert.True(probe == null);
        Assert.True(World.RunUntil(() => FadeEffect.single == null, 2));
        // The one-argument DoFade has no receiver and still has to finish and clear single.
        FadeEffect.DoFade(0.5f);
        Assert.True(World.RunUntil(() => FadeEffect.single == null, 2));
    }

    [Fact]
    public void TheHeroWalksTurnsJumpsPunchesAndIsHit()
    {
        World.Fresh();
        CharacterController hero = Hero();
        // The point Hero 1, at x 3 and z 10, stands in for the other fighter: the punch closes in
        // on it and the hit pushes the hero away from it.
        Transform other = GameHost.Point("Hero 1", null, 3, 10);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        World.RunUntil(() => false, 1);
        // One second of full forward input moves the hero 5 to 7 units along z; half a second of
        // full right input then turns it to 45-55 degrees of yaw.
        Assert.InRange(hero.transform.position.z, 5, 7);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        World.RunUntil(() => false, 0.5f);
        Assert.InRange(hero.transform.eulerAngles.y, 45, 55);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);

        Transform platform = GameHost.Point("Platform");
        // The jump starts on this platform. Moving the platform 50 units along x after take-off
        // shows the hero does not ride along: it lands still below x 5.
        hero.GetComponent<HeroPlayer>().groundTransform = platform;
        CrossPlatformInputManager.SetButtonDown("Jump");
        World.RunUntil(() => false, 0.1f);
        Assert.True(hero.transform.position.y > 0.2f);
        platform.position = new Vector3(50, 0, 0);
        Assert.True(World.RunUntil(() => hero.isGrounded, 2));
        World.RunUntil(() => false, 0.1f);
        Assert.True(hero.transform.position.x < 5);

        Engine.PressKey(KeyCode.Q);
        World.RunUntil(() => false, 0.6f);
        // Within 0.6 s of Q the hero stands about 0.8 units from Hero 1, to one decimal place, and
        // the Animator's Punch parameter is true.
        Assert.Equal(0.8f, Vector3.Distance(hero.transform.position, other.position), 1);
        Assert.True((bool)hero.GetComponent<Animator>().parameters["Punch"]);

        Vector3 before = hero.transform.position;
        // Punched with "Small" pushes the hero farther from Hero 1 and sets a Hited parameter on
        // the Animator.
        hero.gameObject.SendMessage("Punched", "Small");
        World.RunUntil(() => false, 0.3f);
        Assert.True(Vector3.Distance(before, other.position) < Vector3.Distance(hero.transform.position, other.position));
        Assert.True(hero.GetComponent<Animator>().parameters.ContainsKey("Hited"));
    }

    [Fact]
    public void TheWheelColliderCarAcceleratesBrakesSteersAndKeepsUnderItsTopSpeed()
    {
        World.Fresh();
        VehicleControl car = GameHost.Add<VehicleControl>("Car");
        Rigidbody body = car.gameObject.AddComponent<Rigidbody>();
        // Four wheel colliders with matching meshes under the car; wheels 0 and 1 steer and wheels
        // 2 and 3 are driven.
        car.allWheels = new WheelCollider[4];
        car.wheelObjects = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            car.allWheels[i] = GameHost.Add<WheelCollider>("Wheel" + i, car.transform);
            car.wheelObjects[i] = GameHost.Point("WheelMesh" + i, car.transform).gameObject;
        }
        car.steeringWheels = new WheelCollider[] { car.allWheels[0], car.allWheels[1] };
        car.capstanWheels = new WheelCollider[] { car.allWheels[2], car.allWheels[3] };
        car.motorTorque = 100;
        car.brakeTorque = 50;
        car.normalBrakeTorque = 1;
        car.maxSteeringAngle = 30;
        car.maxSpeed = 10;
        Engine.Step();

        // Accelerator -1 times motorTorque 100 gives -100 on the driven wheels. Braking puts
        // brakeTorque 50 on the wheels, and steering input 1 gives maxSteeringAngle 30 on the
        // collider, the mesh and the WheelColliderInfo.
        car.OnAcceleratorDown(-1);
        car.OnBrakeDown();
        car.SteeringAngle(1);
        // 30 is three times maxSpeed 10; after 1.1 s the speed has been held back to 10.
        body.velocity = new Vector3(0, 0, 30);
        World.RunUntil(() => false, 1.1f);
        Assert.Equal(-100f, car.capstanWheels[1].motorTorque);
        Assert.Equal(50f, car.allWheels[3].brakeTorque);
        Assert.Equal(30f, car.steeringWheels[0].steerAngle);
        Assert.Equal(30f, car.wheelObjects[0].transform.localRotation.eulerAngles.y, 1);
        Assert.Equal(30f, car.allWheels[0].GetComponent<WheelColliderInfo>().steerAngle);
        Assert.Equal(10f, body.velocity.magnitude, 2);

        // After release and one frame, motor torque is 0 and brake torque falls to
        // normalBrakeTorque 1.
        car.OnAcceleratorUp();
        car.OnBrakeUp();
        Engine.Step();
        Assert.Equal(0f, car.capstanWheels[0].motorTorque);
        Assert.Equal(1f, car.allWheels[0].brakeTorque);

        // Garage is registered as an empty scene. ResetVehicle while Garage is loaded leaves the
        // car destroyed by the next frame, as the Unity null check shows.
        Engine.AddScene("Garage", () => { });
        Application.loadedLevelName = "Garage";
        car.ResetVehicle();
        Engine.Step();
        Assert.True(car == null);
    }

    [Fact]
    public void TheAiDrivesToAPointAndAlongAPath()
    {
        World.Fresh();
        RCCCarControllerV2 car = GameHost.Add<RCCCarControllerV2>("Car");
        car.gameObject.AddComponent<Rigidbody>();
        VehiclePositionAiControl ai = car.gameObject.AddComponent<VehiclePositionAiControl>();
        ai.carTarget = car;
        ai.anchorPosition = car.transform;
        ai.steerInputMoveSpeed = 2;
        // Braking at 10 units, slowing at 15, and arriving within 1.5, the same distance checked
        // after arrival.
        ai.pointCondition = new AiPointCondition { brakeDistacne = 10, speedDownDistacne = 15, stopMaxDistance = 1.5f };
        Transform target = GameHost.Point("Target", null, 4, 30);
        bool arrived = false;
        // Starting the move hands the car to the AI (controlByOther). On arrival the callback
        // fires, control returns to the car and the AI component is disabled.
        ai.BeginMoveTargetPosition(target, ai.pointCondition, () => arrived = true);
        Assert.True(car.controlByOther);
        Assert.True(World.RunUntil(() => arrived, 30));
        Assert.True(Vector3.Distance(car.transform.position, target.position) <= 1.5f);
        Assert.True(car.canControl && !car.controlByOther && !ai.enabled);

        VehiclePositionAiPathControl path = car.gameObject.AddComponent<VehiclePositionAiPathControl>();
        path.aiControl = ai;
        path.middlePointCondition = ai.pointCondition;
        path.finalPointCondition = ai.pointCondition;
        // Three waypoints, taken in order. When the callback fires, currentPointIndex is 3, one
        // past the last, and the car is within 1.5 of P3.
        path.pathPoint = new List<Transform> { GameHost.Point("P1", null, 8, 45), GameHost.Point("P2", null, 14, 60), GameHost.Point("P3", null, 16, 75) };
        bool done = false;
        path.BeginAiPathControl(() => done = true);
        Assert.True(World.RunUntil(() => done, 60));
        Assert.Equal(3, path.currentPointIndex);
        Assert.True(Vector3.Distance(car.transform.position, path.pathPoint[2].position) <= 1.5f);
    }

    [Fact]
    public void BackLightsLightUpWhenBrakingOrTurningTheirWay()
    {
        World.Fresh();
        SpriteRenderer light = GameHost.Add<SpriteRenderer>("RightLight");
        // Starts red and transparent. The right light fades in for a right turn, fades out for a
        // left turn, and fades in again for Jump, with red kept at 1.
        light.color = new Color(1, 0, 0, 0);
        light.gameObject.AddComponent<BackLight>().isRight = true;
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        World.RunUntil(() => false, 1);
        Assert.True(light.color.a > 0.9f);
        CrossPlatformInputManager.SetAxis("Horizontal", -1);
        World.RunUntil(() => false, 1);
        Assert.True(light.color.a < 0.1f);
        CrossPlatformInputManager.SetButtonDown("Jump");
        World.RunUntil(() => false, 1);
        Assert.True(light.color.a > 0.9f);
        Assert.Equal(1f, light.color.r);
    }

    /// <summary>
    /// (-600, 400) is nearer Rubbish_Ctiy at (-700, 500), and (250, -250) is nearer Rubbish_Country
    /// at (300, -200). After one frame the park's x is the spot tied to that bin.
    /// </summary>
    [Theory]
    [InlineData(-600, 400, -758.76f)]
    [InlineData(250, -250, 292.47f)]
    public void TheCarParkMovesToTheSpotOfTheNearerRubbishBin(float x, float z, float spotX)
    {
        World.Fresh();
        GameHost.Point("Rubbish_Ctiy", null, -700, 500);
        GameHost.Point("Rubbish_Country", null, 300, -200);
        AutoReviseCarPark park = GameHost.Add<AutoReviseCarPark>("CarPark", null, x, z);
        Engine.Step();
        Assert.Equal(spotX, park.transform.position.x, 2);
    }

    [Fact]
    public void TheCameraRotatesAndTheCubeMovesForward()
    {
        World.Fresh();
        CameraRotate spinner = GameHost.Add<CameraRotate>("Spinner");
        MoveCube cube = GameHost.Add<MoveCube>("Cube");
        cube.transform.rotation = Quaternion.Euler(0, 90, 0);
        World.RunUntil(() => false, 1);
        // One second turns the spinner 10 degrees about y. The cube, yawed 90 degrees, moves 0.1
        // along world x, so it moves along its own forward.
        Assert.Equal(10f, spinner.transform.eulerAngles.y, 1);
        Assert.Equal(0.1f, cube.transform.position.x, 2);
    }

    [Fact]
    public void BatchSceneCombinesAtStartAndItsClearRemovesEvolvePrefabs()
    {
        World.Fresh();
        BatchScene batch = GameHost.Add<BatchScene>("Batch");
        // EvolvePrefab sits on a child and on the batch object itself; GetComponentsInChildren
        // includes the object's own components, so ClearPre must remove both.
        GameHost.Add<PrefabEvolution.EvolvePrefab>("Building", batch.transform);
        batch.gameObject.AddComponent<PrefabEvolution.EvolvePrefab>();
        Engine.Step();
        batch.gameObject.SendMessage("ClearPre");
        Assert.Empty(batch.GetComponentsInChildren<PrefabEvolution.EvolvePrefab>());
    }

    [Fact]
    public void TheBuyCarButtonShakes()
    {
        World.Fresh();
        UITween shake = GameHost.Add<UITween>("ShakeTween");
        shake.tweenName = "Shake";
        shake.showPosition = new Vector3(0, 5, 0);
        BuYcarShakeButton button = GameHost.Add<BuYcarShakeButton>("BuyCar");
        Engine.Step();
        // After Shake and 0.5 s the tween is shown at y 5, its showPosition.
        button.Shake();
        World.RunUntil(() => false, 0.5f);
        Assert.True(shake.isShown);
        Assert.Equal(5f, shake.transform.position.y, 2);
    }
}
