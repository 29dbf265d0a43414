// Plain stand-ins for the services the game calls: the ads and billing SDK (billing always answers
// unpaid: BuySucceeded is never called), Google Analytics and the rate-me prompt. Nothing leaves this machine.
using System;
using UnityEngine;

public class SDKComponent : MonoBehaviour
{
    public virtual void BuySucceeded()
    {
    }
}

public class SDKManager
{
    public enum InterstitialAdsType { InterstitialHouseAd }

    static SDKManager instance;
    public bool adsClosed;

    public static SDKManager Instance()
    {
        if (instance == null)
        {
            instance = new SDKManager();
        }
        return instance;
    }

    public void ShowInterstitialAds(InterstitialAdsType type)
    {
        if (!adsClosed)
        {
            Debug.Log("[ads] " + type);
        }
    }

    public void CloseAdMobeInterstitialAllTheTime()
    {
        adsClosed = true;
    }

    public void BillItem(SDKComponent buyer, string key)
    {
        Debug.Log("[billing] " + key + ": not paid");
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("[analytics] " + category + " " + action + " " + label + " " + value);
    }
}

public class RatemeLevelHandler
{
    static RatemeLevelHandler instance = new RatemeLevelHandler();

    public static RatemeLevelHandler GetInstance()
    {
        return instance;
    }

    public void CompleteLevel(string level, Action callBack)
    {
        Debug.Log("[rate me] level " + level);
        callBack();
    }
}
