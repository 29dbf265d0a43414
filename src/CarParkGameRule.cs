/*
 * Runs one driving level of a trash-truck game, from setup to the win or fail screen. In normal
 * mode the level comes from the user's current level; in endless mode it is picked at random and
 * replaced after each completed mission. Start spawns the chosen truck and its container at the
 * level's start point and subscribes this component to named NotificationCenter messages, each
 * handled by the method of the same name. Update runs the countdown and turns a timeout into the
 * fail screen. Mission completion leads to star and money rewards. The camera cycles through
 * cameraList and is re-parented under a truck-mounted anchor when the truck's SpecialCameraView
 * knows the view name.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using GameDataEditor;

/// <summary>
/// Scene-level controller; the static single field exposes the live instance once Awake has run.
/// </summary>
public class CarParkGameRule : MonoBehaviour
{

    /// <summary>
    /// Set to pause by ShowFail and by MissionComplete in normal mode; Update does not decrease the
    /// timer while paused.
    /// </summary>
    public GameState gameState = GameState.running;
    public MissionInfo levelMissionInfo = null;
    public SmoothFollow followCamera = null;
    public Transform cameraNormalParent = null;
    public Transform cameraTransform = null;

    public GameObject player;
    public RCCCarControllerV2 userCar = null;
    public VehiclePositionAiControl userCarPositionAi = null;

    public TrashmasterCarAnimator trashmasterAnimator = null;

    public SpecialCameraView trashmasterSpecialCameraView = null;
    public SpecialView currentSpecialView = null;

    public string clearTrashActionCameraViewName = string.Empty;
    public string collectTrashActionCameraViewName = string.Empty;
    public string connectTrashcanActionCameraviewName = string.Empty;
    public string firstCameraViewName = string.Empty;

    public string[] cameraList;

    /// <summary>
    /// Assigned in Awake, so other components can only rely on it from their own Start onward.
    /// </summary>
    public static CarParkGameRule single = null;

    /// <summary>
    /// Seconds left in normal mode, set from level data. When EditorLevel is set it starts at 1 and
    /// counts up. Endless mode sets 999999.
    /// </summary>
    public float time = 100f;
    public float hp = 3f;
    public int level = 1;

    /// <summary>
    /// Star time thresholds, read from the current level's data in DetactTime.
    /// </summary>
    float s1Time, s2Time, s3Time;

    /// <summary>
    /// Cached from ModeInfo in Start; it gates the timeout check and the level-specific tips.
    /// </summary>
    private bool isFreeMod = false;

    public CarParkUICtrl uiCtrl = null;

    /// <summary>
    /// Index into cameraList. SetCameraView wraps it modulo the list length, so it can be increased
    /// freely.
    /// </summary>
    public int nowCameraIndex;

    public bool loadExcelData = false;
    /// <summary>
    /// Latches the first failure, so the timeout branch in Update fires only once.
    /// </summary>
    public bool isFail = false;

    int nowLevelIndex = 0;

    public GameObject finalPoint;

    /// <summary>
    /// When set, OrdinaryLoad keeps the creator already assigned to levelTrashcanCreator instead of
    /// loading a Level prefab, and the timer counts up.
    /// </summary>
    public bool EditorLevel = false;
    /// <summary>
    /// Lines joined with newlines by StringArrayMeessage to form the tip text.
    /// </summary>
    public List<string> timeToClearTrashStrList = new List<string>();
    public float timeToclearTrashStrDelay = 1;
    public List<string> notEnoughSpaceToColloceNextTrashcanStrList = new List<string>();

    public float notEnoughSpaceStrDelay;
    public List<string> emptyTrashmasterCurrentTrashWeightList = new List<string>();

    public float emptyTrashmasterStrDelay = 1;
    public TrashcanLoader trashcanLoader;

    public MenuTipInfo trashmasterCapacityTips;

    public TrashmasterBehaviourControl trashmaster;
    /// <summary>
    /// Makes CheckFirstLevelAnimation run its body at most once per scene.
    /// </summary>
    public bool hasCheckFirstCarBackward = false;
    public GameDataEditor.GDECarData nowCarData;

    public TrashcanCreator levelTrashcanCreator = null;
    public float firstCarBackwardDuration = 3;
    public bool hasWin = false;

    /// <summary>
    /// Endless-mode money earned this session; it grows by 1500 per mission and is shown by the add
    /// animation.
    /// </summary>
    private int FreeRewardMoney = 0;

    /// <summary>
    /// Rebuilt on each read, e.g. a list of "Full" and "Go empty" gives "Full\nGo empty".
    /// </summary>
    public string timeToClearTrashStr
    {
        get { return StringArrayMeessage(timeToClearTrashStrList, true); }
    }

    public string notEnoughSpaceToColloceNextTrashcanStr
    {
        get { return StringArrayMeessage(notEnoughSpaceToColloceNextTrashcanStrList, true); }
    }

    public string emptyTrashmasterCurrentTrashWeight
    {
        get { return StringArrayMeessage(emptyTrashmasterCurrentTrashWeightList, true); }
    }

    /// <summary>
    /// Cleared at the end of Start, so later RandomCreateLevel calls in endless mode retarget the
    /// camera to the truck that already exists.
    /// </summary>
    private bool isFirstInGame = true;

    void Awake()
    {
        // In normal mode this checks that the level's day/night setting matches the scene name. On
        // a mismatch it starts a reload and logs an error, and the rest of Awake still runs.
        if (!ModeInfo.GetSington().IsInFreeMode())
        {
            levelTrashcanCreator = TrashcanCreator.LoadLevelTrashcanCreator(Main.Sington().GetUserData().nowlevel);

            if ((levelTrashcanCreator.GetIsDayTime() == true && Application.loadedLevelName.Contains("Night")) || (levelTrashcanCreator.GetIsDayTime() == false && Application.loadedLevelName.Contains("Day")))
            {
                Loading.LoadGameLevel();
                Debug.LogError("Error Level Data");
            }
            uiCtrl.gameMap.ToggleDayTimeMap(levelTrashcanCreator.GetIsDayTime());
            level = Main.Sington().GetUserData().nowlevel;
        }
        // Set in both modes, after the level checks.
        single = this;
    }

    void Start()
    {
        // The interstitial ad call is wrapped so an SDK exception cannot stop the scene setup that
        // follows.
        try
        {
            Debug.Log("插入广告");
            SDKManager.Instance().ShowInterstitialAds(SDKManager.InterstitialAdsType.InterstitialHouseAd);
        }
        catch
        {
            Debug.Log("插入广告 Error");
        }

        // Each name must match a public or private method on this class that takes a Notification,
        // because NotificationCenter calls the handler by that name.
        NotificationCenter.DefaultCenter.AddObserver(this, "ParkComplete");
        NotificationCenter.DefaultCenter.AddObserver(this, "BusPeopleGoInOver");
        NotificationCenter.DefaultCenter.AddObserver(this, "MissionComplete");
        NotificationCenter.DefaultCenter.AddObserver(this, "HitSomeThing");
        NotificationCenter.DefaultCenter.AddObserver(this, "RideCar");
        NotificationCenter.DefaultCenter.AddObserver(this, "UnRideCar");
        NotificationCenter.DefaultCenter.AddObserver(this, "ClearTrash");
        NotificationCenter.DefaultCenter.AddObserver(this, "CheckTrashmasterRemainCapacity");
        NotificationCenter.DefaultCenter.AddObserver(this, "TimeToClearTrash");
        NotificationCenter.DefaultCenter.AddObserver(this, "NotEnoughSpaceToColloceNextTrashcan");
        NotificationCenter.DefaultCenter.AddObserver(this, "TrashmasterEmptyWarning");
        NotificationCenter.DefaultCenter.AddObserver(this, "TriggerDeathHole");
        NotificationCenter.DefaultCenter.AddObserver(this, "CheckFirstLevelAnimation");
        NotificationCenter.DefaultCenter.AddObserver(this, "RecivedTrashmaster");
        // Music starts 0.1 s later through Invoke.
        Invoke("PlayMusic", 0.1f);

        isFreeMod = ModeInfo.GetSington().IsInFreeMode();

        // The level must be loaded first, because the car section below reads CarStartPoint from
        // levelTrashcanCreator.
        if (ModeInfo.GetSington().IsInFreeMode())
        {
            FreeModLoad();
        }
        else
        {
            OrdinaryLoad();
        }




        #region 车辆相关

        Transform carStart = levelTrashcanCreator.transform.FindChild("CarStartPoint");
        GameObject carStartPoint = carStart.gameObject;

        Vector3 carStartPosition = carStartPoint.transform.position;
        // The truck spawns half a unit above the marker.
        carStartPosition.y += 0.5f;
        // The prefab path is "Bus/" plus the current car key from user data.
        GameObject tempCar = (GameObject)GameObject.Instantiate(Resources.Load("Bus/" + Main.Sington().GetUserData().nowcar), carStartPosition, carStartPoint.transform.rotation);

        // The car's data record names the container prefab through current_master. The container
        // is attached to Chassis/ContainerPosition with a zero local pose.
        Main.Sington().GetGameDate().TryGetCustom<string, object, GDECarData>(Main.Sington().GetUserData().nowcar, out nowCarData);
        GameObject tempMaster = (GameObject)GameObject.Instantiate(Resources.Load("Bus/" + nowCarData.current_master.Key));
        tempMaster.transform.parent = tempCar.transform.FindChild("Chassis/ContainerPosition");
        tempMaster.transform.localPosition = Vector3.zero;
        tempMaster.transform.localRotation = Quaternion.identity;

        // Init runs before gameRule is assigned, so Init cannot reach this controller through that
        // field.
        trashmasterAnimator = tempCar.GetComponentInChildren<TrashmasterCarAnimator>();
        trashmasterAnimator.Init();
        trashmasterAnimator.gameRule = this;

        trashmasterSpecialCameraView = tempCar.GetComponentInChildren<SpecialCameraView>();

        userCar = tempCar.GetComponent<RCCCarControllerV2>();

        // UpdateCamera(true) snaps the camera to the new target right away.
        followCamera.target = tempCar.transform;
        followCamera.UpdateCamera(true);

        // The marker is removed once the truck is placed.
        GameObject.Destroy(carStartPoint);

        #endregion

        finalPoint = GameObject.FindGameObjectWithTag("FinalPoint");

        isFirstInGame = false;

    }

    /// <summary>
    /// Coroutine started only from OrdinaryLoad. Each loop yields one frame at a time until the
    /// countdown reaches a threshold, then plays a star tween and shows the next threshold. For
    /// example, with time 100 and s3Time 60, the first wait lasts 40 seconds of unpaused countdown.
    /// </summary>
    IEnumerator DetactTime()
    {
        s1Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g1st;
        s2Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g2st;
        s3Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g3st;
        uiCtrl.bestTime.text = uiCtrl.GetTimeString(s3Time);

        while (time > s3Time)
            yield return null;

        UITween.ShowTween("BestStar1");

        uiCtrl.bestTime.text = uiCtrl.GetTimeString(s2Time);
        while (time > s2Time)
            yield return null;

        UITween.ShowTween("BestStar2");


        uiCtrl.bestTime.text = uiCtrl.GetTimeString(s1Time);
        while (time > s1Time)
            yield return null;

        UITween.ShowTween("BestStar3");

        uiCtrl.bestTime.text = uiCtrl.GetTimeString(s1Time);
    }

    /// <summary>
    /// Sets up endless mode: a huge timer, a zeroed session reward and a random level. The Update
    /// timeout check is already skipped by isFreeMod.
    /// </summary>
    void FreeModLoad()
    {
        UITween.SetTweenTarget("FreeHideAnim");
        time = 999999;
        FreeRewardMoney = 0;

        RandomCreateLevel();


        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent(
             "PlayLevel",
             "EndlessMode",
             "money",
             0
           );
        }
    }

    /// <summary>
    /// The sender of this notification is stored as the trashmaster whose mission info
    /// RandomCreateLevel resets.
    /// </summary>
    public void RecivedTrashmaster(NotificationCenter.Notification note)
    {
        trashmaster = (TrashmasterBehaviourControl)note.sender;
    }

    /// <summary>
    /// Replaces the current level in endless mode. The old creator's trashcans are cleared before
    /// its GameObject is destroyed, then a new Level prefab is loaded and the mission state is
    /// reset.
    /// </summary>
    private void RandomCreateLevel()
    {
        if (levelTrashcanCreator)
        {
            levelTrashcanCreator.ClearShowTrashcan();
            GameObject.Destroy(levelTrashcanCreator.gameObject);
        }


        // The integer overload excludes the maximum, so this picks a level from 4 to 19 inclusive.
        nowLevelIndex = UnityEngine.Random.Range(4, 20);

        Debug.Log("载入第+ [" + nowLevelIndex + "] 关");
        level = nowLevelIndex;

        levelTrashcanCreator = ((GameObject)GameObject.Instantiate(Resources.Load("Level/Level" + nowLevelIndex))).GetComponent<TrashcanCreator>();

        if (trashmasterAnimator)
        {
            trashmasterAnimator.Init();
        }

        // The trashmaster is known only after RecivedTrashmaster has run, so its reset is skipped
        // until then.
        if (trashmaster)
        {
            trashmaster.currentMissionInfo.Init();
            Debug.Log("重置目标垃圾信息");
        }
        levelMissionInfo.Init();
        // LevelInit runs after the mission info resets.
        levelTrashcanCreator.LevelInit();

        // On later rounds the truck stays where it is, so the new level's start marker is hidden
        // rather than used, and the camera is pointed back at the existing truck.
        if (!isFirstInGame)
        {
            Transform carStart = levelTrashcanCreator.transform.FindChild("CarStartPoint");
            GameObject carStartPoint = carStart.gameObject;
            carStartPoint.SetActive(false);

            trashmasterAnimator.Init();

            followCamera.target = userCar.transform;
            followCamera.UpdateCamera(true);
        }
    }

    /// <summary>
    /// Loads a normal level and its time limit from level data, then starts the star-threshold
    /// coroutine.
    /// </summary>
    void OrdinaryLoad()
    {
        if (!EditorLevel)
        {
            level = Main.Sington().GetUserData().nowlevel;
            levelTrashcanCreator = ((GameObject)GameObject.Instantiate(Resources.Load("Level/Level" + level))).GetComponent<TrashcanCreator>();

            time = Main.Sington().GetNowLevelData(level).Time;
        }
        else
        {
            // In editor mode there is no limit; Update counts time up from here.
            time = 1;
        }
        UITween.SetTweenHide("FreeHideAnim");
        levelTrashcanCreator.LevelInit();

        levelMissionInfo.Init();

        // On level 2 the tip shown one second in depends on whether the truck is already at full
        // capacity.
        if (Main.Sington().GetUserData().nowlevel == 2)
        {
            if (levelMissionInfo.trashmasterCurrentTrashWeightValue >= levelMissionInfo.trashmasterFullCapacityValue)
            {
                Debug.Log("ZZZZZZ:" + levelMissionInfo.trashmasterCurrentTrashWeightValue);
                Debug.Log("DDDDDD:" + levelMissionInfo.trashmasterFullCapacityValue);
                Invoke("ShowTipLevel2", 1);
            }
            else
            {
                Invoke("ShowTipLevel2_2", 1);
            }
        }
        StartCoroutine(DetactTime());

        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent(
              "PlayLevel",
              "Level" + level,
              "money",
              0
            );
        }
    }

    /// <summary>
    /// Handles the one-shot intro. On level 1 the position AI drives the truck back to
    /// TargetbackwardPoint, and FinishFirstLevelAnimation runs when it arrives. On level 3 a tip
    /// appears after 0.5 s. Endless mode skips both.
    /// </summary>
    public void CheckFirstLevelAnimation(NotificationCenter.Notification note)
    {

        if (hasCheckFirstCarBackward) return;
        hasCheckFirstCarBackward = true;
        if (level == 1 && !isFreeMod)
        {
            Transform targetTransform = levelTrashcanCreator.transform.FindChild("TargetbackwardPoint");
            GameObject targetBackwardPointObject = targetTransform.gameObject;

            if (targetBackwardPointObject != null)
            {

                userCarPositionAi = userCar.gameObject.GetComponent<VehiclePositionAiControl>();
                userCarPositionAi.BeginMoveTargetPosition(targetBackwardPointObject.transform, userCarPositionAi.pointCondition, FinishFirstLevelAnimation);
            }
        }
        else if (Main.Sington().GetUserData().nowlevel == 3 && !isFreeMod)
        {
            Invoke("ShowTipLevel3", 0.5f);
        }
    }

    /// <summary>
    /// Callback from the position AI; it gives control back to the player and shows the first tip.
    /// </summary>
    public void FinishFirstLevelAnimation()
    {
        userCar.canControl = true;

        ShowTipLevel1();
    }

    /// <summary>
    /// Each ShowTip method instantiates a prefab of the same name from Resources.
    /// </summary>
    void ShowTipLevel1()
    {
        UnityEngine.Object o = Resources.Load("TipLevel1");
        Instantiate(o);
    }

    void ShowTipLevel2()
    {
        UnityEngine.Object o = Resources.Load("TipLevel2");
        Instantiate(o);
    }
    void ShowTipLevel2_2()
    {
        UnityEngine.Object o = Resources.Load("TipLevel2_2");
        Instantiate(o);
    }
    void ShowTipLevel3()
    {
        UnityEngine.Object o = Resources.Load("TipLevel3");
        Instantiate(o);
    }
    void ShowTipLevel3_2()
    {
        UnityEngine.Object o = Resources.Load("TipLevel3_2");
        Instantiate(o);
    }

    void PlayMusic()
    {
        MasterAudio.StartPlaylist("InGame");
        MasterAudio.TriggerRandomPlaylistClip();
    }

    /// <summary>
    /// The countdown stops while the trashmaster is acting, clearing or collecting trash, and while
    /// gameState is pause.
    /// </summary>
    void Update()
    {
        if (!EditorLevel)
        {
            //如果集中垃圾桶，或清空垃圾桶，停止倒计时
            if (time > 0 && !(trashmasterAnimator.trashmaster.inActionState ||
                                trashmasterAnimator.trashmaster.inClearTrashState ||
                                trashmasterAnimator.trashmaster.inCollectingTrashState))
            {
                if (gameState != GameState.pause)
                    time -= Time.deltaTime;
            }
        }
        else
        {
            time += Time.deltaTime;
        }


        // The isFail latch and clamping time to 0 keep this branch to a single run. The fail
        // screen is delayed one second, and the final argument makes the delay run on unscaled
        // time.
        if (!isFreeMod && time <= 0 && !isFail)
        {
            time = 0;
            isFail = true;
            uiCtrl.ShowInfo("Time Out!");
            DG.Tweening.DOVirtual.DelayedCall(1, ShowFail, true);

            MasterAudio.PlaySound("TimeOut");
        }
    }

    /// <summary>
    /// Freezes the project's TimeManager scale, marks the game paused and opens the fail UI.
    /// </summary>
    void ShowFail()
    {
        TimeManager.scale = 0;
        gameState = GameState.pause;
        uiCtrl.OpenFail();
    }

    /// <summary>
    /// Locks control while parked; BusPeopleGoInOver later gives control back and restores the
    /// camera at nowCameraIndex.
    /// </summary>
    void ParkComplete(NotificationCenter.Notification note)
    {
        followCamera.ChangeCameraByName("Camera2");
        userCar.canControl = false;
    }

    public void TriggerDeathHole(NotificationCenter.Notification note)
    {
    }

    void BusPeopleGoInOver(NotificationCenter.Notification note)
    {
        userCar.canControl = true;
        followCamera.ChangeCameraByName(cameraList[nowCameraIndex]);
    }

    /// <summary>
    /// In normal mode the game freezes, the music stops and the win UI opens after a 2 s unscaled
    /// delay. In endless mode the next random level is loaded instead.
    /// </summary>
    void MissionComplete(NotificationCenter.Notification note)
    {
        SDKManager.Instance().ShowInterstitialAds(SDKManager.InterstitialAdsType.InterstitialHouseAd);
        if (ModeInfo.GetSington().IsInFreeMode() == false)
        {
            hasWin = true;
            TimeManager.scale = 0;
            gameState = GameState.pause;

            MasterAudio.StopAllPlaylists();

            MasterAudio.PlaySound("LevelComplete", 1f);
            DG.Tweening.DOVirtual.DelayedCall(2, ShowWinUI, true);
        }
        else
        {
            FreeLevelComplete();
        }

    }

    /// <summary>
    /// Credits 1500 to the user and to the session total. After three missions the total passed to
    /// the animation is 4500. Then the trash points are tidied and a new level is loaded.
    /// </summary>
    void FreeLevelComplete()
    {
        FreeRewardMoney += 1500;
        Main.Sington().GetUserData().money += 1500;
        UITextAddAnimation.PlayAddAnim(FreeRewardMoney);
        FreeModHit.ShowHit("mission complete  +1500!", 2);
        MasterAudio.PlaySound("Buy");

        levelTrashcanCreator.ClearNullAvailableTrashPoint();
        RandomCreateLevel();

    }

    /// <summary>
    /// Same failure path as a timeout but with a "Game Over!" message. Setting isFail keeps Update
    /// from triggering a second failure.
    /// </summary>
    public void CarDead2()
    {
        time = 0;
        isFail = true;
        uiCtrl.ShowInfo("Game Over!");
        DG.Tweening.DOVirtual.DelayedCall(1, ShowFail, true);

        MasterAudio.PlaySound("TimeOut");
    }

    public void CarDead()
    {
        time = 0;
        isFail = true;
        uiCtrl.ShowInfo("Time Out!");
        DG.Tweening.DOVirtual.DelayedCall(1, ShowFail, true);

        MasterAudio.PlaySound("TimeOut");
    }

    /// <summary>
    /// The notification's "RideCar" entry holds the RideTriger. Here its car becomes the camera
    /// target; on unriding, the player is placed at the trigger's own position.
    /// </summary>
    void RideCar(NotificationCenter.Notification note)
    {
        player.SetActive(false);
        followCamera.target = ((RideTriger)note.data["RideCar"]).car.transform;
        followCamera.ChangeCameraByName("Camera2");
    }

    void UnRideCar(NotificationCenter.Notification note)
    {
        player.SetActive(true);
        followCamera.target = player.transform;
        player.transform.position = ((RideTriger)note.data["RideCar"]).transform.position;
        followCamera.ChangeCameraByName("Camera1");
    }


    /// <summary>
    /// Awards stars by comparing the remaining time with the three level thresholds. Each earned
    /// star adds 0.3 s before the info menu appears, so two stars give a 1.6 s delay.
    /// </summary>
    void ShowWinUI()
    {
        hasWin = true;
        uiCtrl.OpenWin();
        UITween.SetTweenHide("winOver");
        UITween.SetTweenHide("winOverButton");
        UITween.SetTweenHide("Star1");
        UITween.SetTweenHide("Star2");
        UITween.SetTweenHide("Star3");
        int star = 0;
        float delayShow = 1f;
        if (time > Main.Sington().GetNowLevelData(level).g1st)
        {
            delayShow += 0.3f;
            UITween.ShowTween("Star1");
            star++;
        }
        if (time > Main.Sington().GetNowLevelData(level).g2st)
        {
            UITween.ShowTween("Star2");
            delayShow += 0.3f;
            star++;
        }
        if (time > Main.Sington().GetNowLevelData(level).g3st)
        {
            UITween.ShowTween("Star3");
            delayShow += 0.3f;
            star++;
        }

        int newStarGetMoney = 0;
        int newStarAmount = 0;

        // Only stars beyond the best stored for this level pay out. For example, with 1 stored
        // star, 3 earned and 100 per star, the player gets 2 new stars and 200 money, and the
        // stored best becomes 3.
        if (star > Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars)
        {

            newStarAmount = star - Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars;
            newStarGetMoney = (star - Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars) * Main.Sington().GetNowLevelData(level).money;
            Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars = star;
        }

        // Unlocks the following level when data for it exists.
        if (Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel + 1) != null)
        {
            Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel + 1).isunlcok = true;
        }
        // The shown bonus truncates time and ratio separately, while the credited bonus below
        // truncates their product. With time 45.7 and ratio 2, it shows 90 and credits 91.
        uiCtrl.SetWinInfo(newStarGetMoney, (int)time * (int)Main.Sington().GetNowLevelData(level).bounsRatio, "x" + newStarAmount, "x" + Main.Sington().GetNowLevelData(level).money, "x" + (int)time, "x" + ((int)Main.Sington().GetNowLevelData(level).bounsRatio).ToString());
        Main.Sington().GetUserData().money += newStarGetMoney + (int)(time * Main.Sington().GetNowLevelData(level).bounsRatio);

        DG.Tweening.DOVirtual.DelayedCall(delayShow, ShowWinInfoMenu, true);


        List<string> carList = Main.Sington().GetKeysBySchema("Car");

        // Stops at the first locked car the player can now afford, so the buy prompt is scheduled
        // at most once.
        for (int i = 0; i < carList.Count; i++)
        {

            GDECarData carData;
            GDEDataManager.DataDictionary.TryGetCustom<string, object, GDECarData>(carList[i], out carData);
            if (!carData.isunlcok && Main.Sington().GetUserData().money >= carData.money)
            {
                DG.Tweening.DOVirtual.DelayedCall(delayShow, () =>
                {
                    UITween.ShowTween("ToBuyNewCar");
                }, true);
                break;
            }
        }

        // Announces endless mode once the star total reaches the unlock number, but only while the
        // PlayerPrefs entered flag is still 0.
        if (ModeInfo.GetSington().NowStarNumber() >= Main.Sington().GetUserData().unlockStarsNumber
            && PlayerPrefs.GetInt(ModeInfo.GetSington().HaveEnteredFreeMode) == 0)
        {
            FreeModHit.ShowHit("ENDLESS MODE  has been unlocked !!!", 2);
        }
    }

    /// <summary>
    /// Shows the win panel, then after 0.5 s reports the level to the rating handler. The buttons
    /// appear only in that handler's callback.
    /// </summary>
    public void ShowWinInfoMenu()
    {
        Debug.Log("ShowWinInfoMenu");
        UITween.ShowTween("winOver");

        DG.Tweening.DOVirtual.DelayedCall(0.5f, () =>
        {
            RatemeLevelHandler.GetInstance().CompleteLevel(this.level + "", () =>
            {
                UITween.ShowTween("winOverButton");
            });
        }, true);
    }
    void HitSomeThing(NotificationCenter.Notification note)
    {
    }

    /// <summary>
    /// UI entry for switching views; it is ignored while the player has no control.
    /// </summary>
    public void CameraNextChange()
    {
        if (userCar.canControl == false)
        {
            return;
        }
        NextCameraView(1);
    }

    /// <summary>
    /// Collect and clear actions switch to their named special views when the truck offers them.
    /// The default flag value re-applies the current list view through a step of 0 and snaps the
    /// camera.
    /// </summary>
    public void ToggleActionCameraView(ActionFlags actionViewFlag)
    {
        switch (actionViewFlag)
        {
            case ActionFlags.CollectTrashAction:
                if (CheckSpecialViewName(collectTrashActionCameraViewName))
                {
                    followCamera.ChangeCameraByName(collectTrashActionCameraViewName);
                }
                break;
            case ActionFlags.ClearTrashAction:
                if (CheckSpecialViewName(clearTrashActionCameraViewName))
                {
                    followCamera.ChangeCameraByName(clearTrashActionCameraViewName);
                }
                break;
            default:
                if (actionViewFlag == default(ActionFlags))
                {
                    NextCameraView(0);
                    followCamera.UpdateCamera(true);
                }
                break;
        }
    }

    /// <summary>
    /// While an action view is showing, only a step of 0 is accepted. A step of 0 on the trash-can
    /// connection view becomes 1, which moves the camera past it.
    /// </summary>
    public void NextCameraView(int nextStep = 1)
    {
        if (followCamera.cameraName == collectTrashActionCameraViewName ||
                followCamera.cameraName == clearTrashActionCameraViewName)
        {
            if (nextStep != 0)
            {
                return;
            }
        }
        if (cameraList[nowCameraIndex] == connectTrashcanActionCameraviewName && nextStep == 0)
        {
            nextStep = 1;
        }

        nowCameraIndex += nextStep;
        SetCameraView(nowCameraIndex);
    }

    /// <summary>
    /// Wraps the index, so with 4 views, index 5 selects view 1. A non-special view that
    /// ChangeCameraByName rejects is skipped by moving on to the next one.
    /// </summary>
    public void SetCameraView(int targetCameraView)
    {
        nowCameraIndex = targetCameraView;
        nowCameraIndex %= cameraList.Length;

        if (CheckSpecialViewName(cameraList[nowCameraIndex]) == false)
        {
            if (followCamera.ChangeCameraByName(cameraList[nowCameraIndex]) == false)
            {
                NextCameraView(1);
            }
            else
            {
                if (followCamera.cameraName == firstCameraViewName ||
                    followCamera.cameraName == connectTrashcanActionCameraviewName)
                {
                    followCamera.UpdateCamera(true);
                }
            }
        }
    }

    /// <summary>
    /// Asks the truck for a special view with this name. If it exists, the camera is mounted on its
    /// anchor. If not, the camera returns to its normal parent, but only when a special view was
    /// active.
    /// </summary>
    bool CheckSpecialViewName(string targetViewName)
    {
        SpecialView tempSpecialView = trashmasterSpecialCameraView.SetSpecialView(targetViewName, true);

        if (tempSpecialView != null)
        {
            SetCameraParent(tempSpecialView);
            return true;
        }
        else
        {
            if (currentSpecialView != null)
            {
                SetCameraParent(null);
            }
            return false;
        }
    }

    /// <summary>
    /// Zeroes the local pose after re-parenting so the camera sits exactly on the anchor, and
    /// records the active special view.
    /// </summary>
    void SetCameraParent(SpecialView targetSpecialView)
    {
        if (targetSpecialView == null)
        {
            cameraTransform.parent = cameraNormalParent;
            cameraTransform.localPosition = Vector3.zero;
            cameraTransform.localRotation = Quaternion.identity;
        }
        else
        {
            cameraTransform.parent = targetSpecialView.targetTransform;
            cameraTransform.localPosition = Vector3.zero;
            cameraTransform.localRotation = Quaternion.identity;
        }
        currentSpecialView = targetSpecialView;
    }

    /// <summary>
    /// The sender is the ParkArea where the truck stopped, and its transform becomes the stop stage
    /// for the clear animation. When the clear-trash toggle reports false, clearing starts at once
    /// without waiting for a button press.
    /// </summary>
    public void ClearTrash(NotificationCenter.Notification note)
    {
        ParkArea targetArea = (ParkArea)note.sender;
        trashmasterAnimator.currentStopStageTransform = targetArea.transform;
        if (uiCtrl.ToggleClearTrashToggle(true) == false)
        {
            ClearTrashButtonClick();
        }
    }

    public void ClearTrashButtonClick()
    {
        HideClearTrashButton(null);
        trashmasterAnimator.ClearTrash();
    }

    /// <summary>
    /// Prompts a clear when the space left is less than the heaviest trash can. For example, a
    /// capacity of 100 with a load of 80 leaves 20, which is below a maximum of 25.
    /// </summary>
    public void CheckTrashmasterRemainCapacity(NotificationCenter.Notification note)
    {
        if (levelMissionInfo.trashmasterFullCapacityValue - levelMissionInfo.trashmasterCurrentTrashWeightValue < trashcanLoader.GetMaximunTrashWeight())
        {
            TimeToClearTrash(null);
        }
    }

    /// <summary>
    /// Only levels above 3 in normal mode show this text, after timeToclearTrashStrDelay.
    /// </summary>
    public void TimeToClearTrash(NotificationCenter.Notification note)
    {
        if(Main.Sington().GetUserData().nowlevel > 3 && !isFreeMod)
        DOVirtual.DelayedCall(timeToclearTrashStrDelay, () =>
        {
            trashmasterCapacityTips.ShowTip(timeToClearTrashStr);
        });
    }

    public bool GetNowCarFullCapacity()
    {

        return levelMissionInfo.trashmasterCurrentTrashWeightValue >= levelMissionInfo.trashmasterFullCapacityValue;
    }

    /// <summary>
    /// Acts only when the truck is full. Level 3 shows its tip prefab at once; higher levels show
    /// the text after a delay.
    /// </summary>
    public void NotEnoughSpaceToColloceNextTrashcan(NotificationCenter.Notification note)
    {
        if (levelMissionInfo.trashmasterCurrentTrashWeightValue >= levelMissionInfo.trashmasterFullCapacityValue)
        {
            if (Main.Sington().GetUserData().nowlevel == 3 && !isFreeMod)
            {
                ShowTipLevel3_2();
            }
            else if (Main.Sington().GetUserData().nowlevel > 3 && !isFreeMod)
            {
                DOVirtual.DelayedCall(notEnoughSpaceStrDelay, () =>
                {
                    trashmasterCapacityTips.ShowTip(notEnoughSpaceToColloceNextTrashcanStr);
                });
            }
        }
    }

    public void TrashmasterEmptyWarning(NotificationCenter.Notification note)
    {
        // Skips the tip only when this same text is already showing and still tweening, which
        // avoids restarting it.
        if (trashmasterCapacityTips.infoTextMesh.text != emptyTrashmasterCurrentTrashWeight || !trashmasterCapacityTips.IsTweening())
        {
            if (Main.Sington().GetUserData().nowlevel > 3 && !isFreeMod)
                DOVirtual.DelayedCall(emptyTrashmasterStrDelay, () =>
                {
                    trashmasterCapacityTips.ShowTip(emptyTrashmasterCurrentTrashWeight);
                });
        }
    }


    public void HideClearTrashButton(NotificationCenter.Notification note)
    {
        uiCtrl.ToggleClearTrashToggle(false);
    }


    #region From UI Calling

    /// <summary>
    /// Pausing is ignored while the truck is uncontrollable or after a win. Otherwise it shows an
    /// ad, freezes the TimeManager scale and opens the pause menu.
    /// </summary>
    public void ShowPause()
    {

        if (userCar.canControl == false || hasWin)
        {
            return;
        }
        SDKManager.Instance().ShowInterstitialAds(SDKManager.InterstitialAdsType.InterstitialHouseAd);
        TimeManager.scale = 0;
        uiCtrl.OpenPause();
    }

    public void HidePause()
    {
        TimeManager.scale = 1;
        uiCtrl.ClosePause();
    }

    public void ChangeMusic()
    {
        MasterAudio.TriggerNextPlaylistClip();
    }

    public void OnMenu()
    {
        TimeManager.scale = 1;
        Loading.LoadScene("Cover", "Loading");
    }

    public void OnLevelSelect()
    {
        TimeManager.scale = 1;
        Loading.LoadScene("LevelSelect", "Loading");
    }

    /// <summary>
    /// Each scene change first resets the TimeManager scale to 1 so the next scene does not start
    /// frozen. This one reloads the current scene.
    /// </summary>
    public void OnReset()
    {
        TimeManager.scale = 1;
        Loading.LoadScene(Application.loadedLevelName, "Loading");

    }

    /// <summary>
    /// Without data for the next level it returns to the cover scene. Otherwise it advances
    /// nowlevel and goes through the garage.
    /// </summary>
    public void OnNextLevel()
    {
        if (Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel + 1) == null)
        {
            Loading.LoadScene("Cover", "Loading");
            return;
        }
        Main.Sington().GetUserData().nowlevel++;
        OnGarage();
    }

    public void OnGarage()
    {
        Loading.LoadScene("Garage", "Loading");
    }
    #endregion

    /// <summary>
    /// An empty list gives an empty string. Newlines are placed only between entries, never after
    /// the last one.
    /// </summary>
    public string StringArrayMeessage(List<string> array, bool addNextLine)
    {
        string result = string.Empty;
        for (int i = 0; i < array.Count; i++)
        {
            result += array[i];
            if (i != array.Count - 1 && addNextLine == true)
            {
                result += "\n";
            }
        }
        return result;
    }
}
