/*
 * Reaches the Android activity through Unity's Java bridge, sending it calls by method name such
 * as Login and LogOut, and keeps ad readiness flags that callback methods update. Each callback
 * receives an ad name and switches on five fixed names. A rewarded callback stored by
 * SetStimulateFunc runs at most once, after a successful Stimulate show.
 */
using UnityEngine;
using System;

public class Quick_Android : MonoBehaviour
{
    private AndroidJavaObject _androidObj = null;
    /// <summary>
    /// The first read on Android fetches UnityPlayer.currentActivity and caches it. On any other
    /// platform every read returns null, and because nothing is cached, the platform check repeats
    /// on each read.
    /// </summary>
    private AndroidJavaObject Android
    {
        get
        {
            if (_androidObj == null)
            {
                AndroidJavaClass cls_UnityPlayer = null;
                if (Application.platform == RuntimePlatform.Android)
                {
                    cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                }

                if (cls_UnityPlayer == null)
                    return null;
                _androidObj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _androidObj;
        }
    }

    /// <summary>
    /// InterReady starts true while the other flags start false, so an interstitial counts as ready
    /// before any load callback arrives.
    /// </summary>
    public bool InterReady = true;
    /// <summary>
    /// ShowSuccess runs this at most once and then clears it. ShowFail, and any Inter show, clear
    /// it without running it.
    /// </summary>
    private Action ShowStimulateSuccess;
    public bool BannerReady = false;
    public bool StimulateReady = false;
    public bool OpenReady = false;
    /// <summary>
    /// A name that matches none of these five strings, even one that differs only in case, leaves
    /// every flag unchanged.
    /// </summary>
    private const string adNewsFeedList = "NewsFeedList";
    private const string adInter = "Inter";
    private const string adBanner = "Banner";
    private const string adStimulate = "Stimulate";
    private const string adOpen = "Open";

    /// <summary>
    /// Off Android the property is null and the call is dropped without notice. The args array is
    /// passed on as the Java method's arguments, so it must fit that method's parameters.
    /// </summary>
    public void call(string funcName, params object[] args)
    {
        if (Android == null)
            return;
        Android.Call(funcName, args);
    }
    public void Login()
    {
        call("Login");
    }
    public void LogOut()
    {
        call("LogOut");
    }

    public void LoadAds()
    {
    }
    public void LoadAd(string adName)
    {
    }
    public void ShowAd(string adName)
    {
    }
    public void CloseAd(string adName)
    {
    }
    private bool isPicked = false;
    public bool IsPicked { get { return isPicked; } set { isPicked = value; } }

    /// <summary>
    /// Replaces any earlier action. A show clears it, so it has to be set again before each
    /// rewarded show.
    /// </summary>
    public void SetStimulateFunc(Action action)
    {
        ShowStimulateSuccess = action;
    }

    /// <summary>
    /// Only Inter, Banner and Stimulate have flags; a load success sets the matching flag true, and
    /// LoadFail sets the same flag false.
    /// </summary>
    public void LoadSuccess(string adName)
    {
        Debug.Log("LoadSuccess:\t" + adName);
        switch (adName)
        {
            case adNewsFeedList:
                break;
            case adInter:
                InterReady = true;
                break;
            case adBanner:
                BannerReady = true;
                break;
            case adStimulate:
                StimulateReady = true;
                break;
            case adOpen:
                break;
        }
    }

    public void LoadFail(string adName)
    {
        Debug.Log("LoadFail:\t" + adName);
        switch (adName)
        {
            case adNewsFeedList:
                break;
            case adInter:
                InterReady = false;
                break;
            case adBanner:
                BannerReady = false;
                break;
            case adStimulate:
                StimulateReady = false;
                break;
            case adOpen:
                break;
        }
    }

    /// <summary>
    /// If an action was stored and then an Inter show succeeds, the action is dropped without
    /// running.
    /// </summary>
    public void ShowSuccess(string adName)
    {
        switch (adName)
        {
            case adNewsFeedList:
                break;
            case adInter:
                ShowStimulateSuccess = null;
                InterReady = false;
                break;
            case adBanner:
                break;
            case adStimulate:
                StimulateReady = false;
                if (ShowStimulateSuccess != null)
                {
                    ShowStimulateSuccess();
                    ShowStimulateSuccess = null;
                }
                break;
            case adOpen:
                break;
        }
    }

    public void ShowFail(string adName)
    {
        switch (adName)
        {
            case adNewsFeedList:
                break;
            case adInter:
                ShowStimulateSuccess = null;
                InterReady = false;
                break;
            case adBanner:
                break;
            case adStimulate:
                ShowStimulateSuccess = null;
                StimulateReady = false;
                break;
            case adOpen:
                break;
        }
    }

    public void Close(string adName)
    {
        switch (adName)
        {
            case adNewsFeedList:
                break;
            case adInter:
                break;
            case adBanner:
                break;
            case adStimulate:
                break;
            case adOpen:
                break;
        }
    }
}
