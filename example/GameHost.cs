// The host: plays the engine's part for the game's scripts, as Unity would with the game's scenes
// and prefabs (registers the prefabs and scene builders, runs frames), and the player's part
// (drives the truck to the trashcans and the factory; physics would send OnTriggerEnter there).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

public static class GameHost
{
    /// <summary>
    /// One UITween is made per name in BuildGameScene, each with its tweenName set to that name and
    /// a hide position of y = -1000.
    /// </summary>
    public static readonly string[] uiTweenNames = { "BestStar1", "BestStar2", "BestStar3", "Star1", "Star2", "Star3", "winOver", "winOverButton", "ToBuyNewCar", "FreeHideAnim", "OpenBusDoor", "Shake" };

    /// <summary>
    /// Makes an empty object on the ground plane (y = 0). The parent is set before the position, so
    /// x and z are world coordinates, not offsets from the parent. For example, Point("Factory",
    /// map.transform, 0, -20) ends at world (0, 0, -20) wherever the map is. A null parent leaves
    /// the object at the top level.
    /// </summary>
    public static Transform Point(string name, Transform parent = null, float x = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, 0, z);
        return go.transform;
    }

    /// <summary>
    /// Places the object as Point does, then attaches a new T to it and returns the component, so
    /// the caller gets both the object (through .gameObject) and the component.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component, new()
    {
        return Point(name, parent, x, z).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Names the object after the last path segment and registers its game object under the full
    /// path. For example, "Prefabs/TrashPoint" gives an object named "TrashPoint". A path without
    /// '/' gives LastIndexOf -1, so the whole path becomes the name.
    /// </summary>
    static T Prefab<T>(string path) where T : Component, new()
    {
        T component = Add<T>(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Add(path, component.gameObject);
        return component;
    }

    /// <summary>
    /// Starts from Engine.Reset(), then registers in dependency order. The shared prefabs come
    /// first, because the level builders and the trashcan loader keep references to them. The
    /// twenty level objects follow, then one truck and one container prefab per car key, the tip
    /// objects and the fade canvas. The scene builders are added last.
    /// </summary>
    public static void Setup()
    {
        Engine.Reset();
        TrashMakerPoint pointPrefab = Prefab<TrashMakerPoint>("Prefabs/TrashPoint");
        ParkArea parkAreaPrefab = Prefab<ParkArea>("Prefabs/FactoryParkArea");
        Transform carStartPrefab = Point("CarStartPoint");
        // The car start point is a bare Transform with no component to add, so it is registered by
        // hand rather than through Prefab.
        Resources.Add("Prefabs/CarStartPoint", carStartPrefab.gameObject);
        TrashcanLoader loaderPrefab = Prefab<TrashcanLoader>("Prefabs/TrashcanLoader");
        // Three trashcan prefabs, "Prefabs/Trashcan100", "Trashcan200" and "Trashcan300", are made
        // with w = 1, 2, 3. Each carries a TrashcanControl whose weight matches its name (w *
        // 100), and each joins the loader's prefab list in that order.
        for (int w = 1; w <= 3; w++)
        {
            TrashcanConnectInfo can = Prefab<TrashcanConnectInfo>("Prefabs/Trashcan" + w * 100);
            can.targetTranscan = can.gameObject.AddComponent<TrashcanControl>();
            can.targetTranscan.trashWeight = w * 100;
            loaderPrefab.trashcanConnectInfoPrefabList.Add(can);
        }
        // One range per trashcan prefab, in list order: 0 to 0.5, 0.5 to 0.8 and 0.8 to 1.
        // Together they cover 0 to 1, with widths 0.5, 0.3 and 0.2.
        loaderPrefab.probabilityVactor = new List<Vector2> { new Vector2(0, 0.5f), new Vector2(0.5f, 0.8f), new Vector2(0.8f, 1) };

        // Builds twenty level objects, "Level1" to "Level20", each a TrashcanCreator holding one
        // LevelMap. Odd levels get a map named "DayMap" and even levels "NightMap": for example,
        // level 3 is DayMap and level 4 is NightMap.
        for (int level = 1; level <= 20; level++)
        {
            TrashcanCreator creator = Add<TrashcanCreator>("Level" + level);
            creator.trashcanLoader = loaderPrefab;
            LevelMap map = Add<LevelMap>(level % 2 == 1 ? "DayMap" : "NightMap", creator.transform);
            map.trashfactoryTransform = Point("Factory", map.transform, 0, -20);
            map.trashPointPrefab = pointPrefab;
            map.trashFactoryParkAreaPrefab = parkAreaPrefab;
            map.carStartPointPrefab = carStartPrefab;
            map.carStartPointList.Add(Point("StartSpot", map.transform, 10, 0));
            map.trashFactoryParkAreaList.Add(Add<ParkArea>("FactorySpot", map.transform, 10, -10));
            // Thirty trash points form a 6-by-5 grid with 15 units between points. Column i % 6
            // gives x from -37.5 to 37.5, and row i / 6 gives z from 20 to 80. For example, i = 7
            // is column 1, row 1, at (-22.5, 0, 35), and i = 29 is at (37.5, 0, 80).
            for (int i = 0; i < 30; i++)
            {
                map.trashPointList.Add(Add<TrashMakerPoint>("Point" + i, map.transform, (i % 6) * 15 - 37.5f, 20 + (i / 6) * 15));
            }
            creator.currentLevelMap = map;
            creator.trashFactoryTargetParkArea.Add(Add<ParkArea>("ParkArea", creator.transform, 0, -10));
            // These two named children are kept by no field here, so any code that uses them has
            // to find them by name. The backward point sits at world z = -8.
            Point("CarStartPoint", creator.transform);
            Point("TargetbackwardPoint", creator.transform, 0, -8);
            Resources.Add("Level/Level" + level, creator.gameObject);
        }

        // Each key of the GDE "Car" schema gets a truck registered as "Bus/<key>", plus a
        // TrashmasterBehaviourControl prefab at "Bus/<key of the car's current_master>".
        List<string> cars = Main.Sington().GetKeysBySchema("Car");
        foreach (string key in cars)
        {
            // The car count is passed in so the truck's clamp frame gets one height entry per car.
            Resources.Add("Bus/" + key, BuildTruck(key, cars.Count));
            GDECarData carData;
            Main.Sington().GetGameDate().TryGetCustom<string, object, GDECarData>(key, out carData);
            Prefab<TrashmasterBehaviourControl>("Bus/" + carData.current_master.Key);
        }
        // Tip objects are empty game objects registered under their bare name, with no folder
        // prefix.
        foreach (string tip in new string[] { "TipLevel1", "TipLevel2", "TipLevel2_2", "TipLevel3", "TipLevel3_2" })
        {
            Resources.Add(tip, new GameObject(tip));
        }
        FadeEffect fade = Prefab<FadeEffect>("FadeCanvas");
        fade.fader = fade.gameObject.AddComponent<Image>();

        // The loading scene builds only a Loading object. Day and night share one builder, so what
        // this host builds for the two scenes is the same.
        Engine.AddScene("Loading", () => Add<Loading>("Loading"));
        Engine.AddScene(SceneKeyName.day, BuildGameScene);
        Engine.AddScene(SceneKeyName.night, BuildGameScene);
    }

    /// <summary>
    /// Assembles one truck at the origin. The root holds the controller, a rigidbody, the collider
    /// that DriveTo hands to OnTriggerEnter, and an AI driver aimed at the truck itself. Under the
    /// root are a chassis with a container position, the animator with its clamp-frame heights and
    /// the two action camera views, and four wheels with wheel colliders.
    /// </summary>
    static GameObject BuildTruck(string key, int carCount)
    {
        RCCCarControllerV2 car = Add<RCCCarControllerV2>(key);
        car.gameObject.AddComponent<Rigidbody>();
        car.gameObject.AddComponent<Collider>();
        VehiclePositionAiControl ai = car.gameObject.AddComponent<VehiclePositionAiControl>();
        ai.carTarget = car;
        ai.anchorPosition = car.transform;
        ai.steerInputMoveSpeed = 2;
        ai.pointCondition = new AiPointCondition { backwardEnable = true, brakeDistacne = 1.5f, speedDownDistacne = 4, stopMaxDistance = 0.6f, stopMaxSpeed = 0.5f };
        Point("ContainerPosition", Point("Chassis", car.transform));

        TrashmasterCarAnimator animator = Add<TrashmasterCarAnimator>("Animator", car.transform);
        animator.clampFrameTransform = Point("ClampFrame", animator.transform);
        // Clamp-frame heights rise by 0.2 per car index: with three cars the list is y = 1, 1.2
        // and 1.4.
        for (int i = 0; i < carCount; i++)
        {
            animator.carClampFrameHeightAdjust.Add(new Vector3(0, 1 + i * 0.2f, 0));
        }
        SpecialCameraView views = animator.gameObject.AddComponent<SpecialCameraView>();
        // These view names are the same names BuildGameScene gives the rule for the collect and
        // clear action cameras.
        foreach (string view in new string[] { "CollectView", "ClearView" })
        {
            views.specialViewList.Add(new SpecialView { name = view, targetTransform = Point(view, car.transform) });
        }
        // Wheel x is i % 2 * 2 - 1 (-1 or 1) and z is i / 2 * 4 - 2 (-2 or 2), so i = 0 to 3 give
        // (-1, -2), (1, -2), (-1, 2) and (1, 2). These are world coordinates, and the truck root
        // sits at the origin.
        for (int i = 0; i < 4; i++)
        {
            WheelRotationAdjust wheel = Add<WheelRotationAdjust>("Wheel" + i, car.transform, i % 2 * 2 - 1, i / 2 * 4 - 2);
            wheel.CorrespondingCollider = wheel.gameObject.AddComponent<WheelCollider>();
        }
        return car.gameObject;
    }

    /// <summary>
    /// Builds one game scene: the UI with its texts, panels, tweens and popups, the camera rig, the
    /// capacity tip, and a CarParkGameRule wired to all of them.
    /// </summary>
    static void BuildGameScene()
    {
        CarParkUICtrl ui = Add<CarParkUICtrl>("UI");
        ui.gameMap = Add<GameMap>("GameMap", ui.transform);
        ui.gameMap.dayMap = new GameObject("DayMapImage");
        ui.gameMap.nightMap = new GameObject("NightMapImage");
        // Eight Text objects are handed out in a fixed order. texts[1] becomes infoText, which
        // Program prints when a level is lost.
        Text[] texts = new Text[8];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = Add<Text>("Text" + i, ui.transform);
        }
        ui.bestTime = texts[0];
        ui.infoText = texts[1];
        ui.starMoneyText = texts[2];
        ui.timeMoneyText = texts[3];
        ui.starsText = texts[4];
        ui.starPriceText = texts[5];
        ui.timeLeftText = texts[6];
        ui.bonusText = texts[7];
        ui.failPanel = new GameObject("FailPanel");
        ui.winPanel = new GameObject("WinPanel");
        ui.pausePanel = new GameObject("PausePanel");
        // All three panels must start inactive, because Program's frame loop stops as soon as the
        // win or fail panel is active.
        ui.failPanel.SetActive(false);
        ui.winPanel.SetActive(false);
        ui.pausePanel.SetActive(false);
        foreach (string name in uiTweenNames)
        {
            UITween tween = Add<UITween>(name, ui.transform);
            tween.tweenName = name;
            tween.hidePosition = new Vector3(0, -1000, 0);
        }
        Add<FreeModHit>("FreeModHit", ui.transform).hitText = Add<Text>("HitText", ui.transform);
        Add<UITextAddAnimation>("AddMoney", ui.transform).addText = Add<Text>("AddMoneyText", ui.transform);
        Add<GoogleAnalyticsV4>("Analytics");

        SmoothFollow follow = Add<SmoothFollow>("CameraRig");
        // Camera1 keeps the defaults of SmoothFollowData, and Camera2 sets distance 20 and height
        // 12. cameraName picks Camera1 as the starting view.
        follow.cameraDataList.Add(new SmoothFollowData { name = "Camera1" });
        follow.cameraDataList.Add(new SmoothFollowData { name = "Camera2", distance = 20, height = 12 });
        follow.cameraName = "Camera1";

        MenuTipInfo tips = Add<MenuTipInfo>("CapacityTips");
        tips.infoTextMesh = Add<TextMesh>("TipText", tips.transform);

        CarParkGameRule rule = Add<CarParkGameRule>("GameRule");
        rule.levelMissionInfo = Add<MissionInfo>("MissionInfo");
        rule.uiCtrl = ui;
        rule.followCamera = follow;
        rule.cameraNormalParent = follow.transform;
        rule.cameraTransform = Point("Camera", follow.transform);
        // The camera list mixes the rig's two views with the truck's own "CollectView" special
        // view.
        rule.cameraList = new string[] { "Camera1", "Camera2", "CollectView" };
        rule.firstCameraViewName = "Camera1";
        rule.collectTrashActionCameraViewName = "CollectView";
        rule.clearTrashActionCameraViewName = "ClearView";
        rule.connectTrashcanActionCameraviewName = "Camera2";
        rule.trashmasterCapacityTips = tips;
        // Loads the loader prefab that Setup registered under this path, so the rule sees the same
        // trashcan prefab list and ranges.
        rule.trashcanLoader = ((GameObject)Resources.Load("Prefabs/TrashcanLoader")).GetComponent<TrashcanLoader>();
        rule.timeToClearTrashStrList.Add("Time to clear the trash!");
        rule.notEnoughSpaceToColloceNextTrashcanStrList.Add("The truck is full:");
        rule.notEnoughSpaceToColloceNextTrashcanStrList.Add("empty it at the factory.");
        rule.emptyTrashmasterCurrentTrashWeightList.Add("The truck is empty.");
    }

    // The game scene of the level, loaded as the game does (through the loading scene).
    public static CarParkGameRule Play(int level, bool freeMode)
    {
        // Mode and level must be set before loading, because Loading.LoadGameLevel reads nowlevel
        // to choose the day or the night scene.
        ModeInfo.GetSington().isFreeMode = freeMode;
        Main.Sington().GetUserData().nowlevel = level;
        Loading.LoadGameLevel();
        // A short engine run lets the loading scene and then the game scene build. The rule
        // returned is whatever CarParkGameRule.single holds after that run.
        Engine.Run(0.1f);
        return CarParkGameRule.single;
    }

    /// <summary>
    /// Moves the truck onto the place's position and rotation, then sends OnTriggerEnter to the
    /// place's game object with the truck root's collider. ParkArea and TrashcanConnectInfo both go
    /// from that collider up to its root to look for a TrashmasterCarAnimator.
    /// </summary>
    public static void DriveTo(CarParkGameRule rule, Component place)
    {
        Transform car = rule.userCar.transform;
        car.position = place.transform.position;
        car.rotation = place.transform.rotation;
        place.gameObject.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
    }

    // The player: to the next trashcan that fits, else to the factory; returns what was reached.
    public static Component PlayerStep(CarParkGameRule rule)
    {
        // Makes no move while the truck is in an action, cannot be controlled, or the level has
        // been won or failed. A null return means nothing was reached this frame.
        if (rule.trashmasterAnimator.trashmaster.inActionState || !rule.userCar.canControl || rule.hasWin || rule.isFail)
        {
            return null;
        }
        MissionInfo mission = rule.levelMissionInfo;
        // Takes the first shown trashcan, in list order, that is not null and whose object is
        // active.
        TrashcanConnectInfo can = rule.levelTrashcanCreator.showedTrashcanInfo.Find(c => c != null && c.gameObject.activeSelf);
        Component place = null;
        // Goes to that can only if its weight fits. For example, with 800 aboard, capacity 1000
        // and a 300 can, 1100 > 1000, so the truck heads to the factory instead. With nothing
        // aboard and no can that fits, it stays put.
        if (can != null && mission.trashmasterCurrentTrashWeightValue + can.targetTranscan.trashWeight <= mission.trashmasterFullCapacityValue)
        {
            place = can;
        }
        else if (mission.trashmasterCurrentTrashWeightValue > 0)
        {
            // Finds the factory park area by the object name "FactoryParkArea".
            place = GameObject.Find("FactoryParkArea").GetComponent<ParkArea>();
        }
        if (place != null)
        {
            DriveTo(rule, place);
        }
        return place;
    }
}
