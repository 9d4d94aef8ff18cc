/*
 * Routes ad requests to `Glb<Quick_Android>.Inst` using type strings ("Inter", "Stimulate",
 * "Banner", "Open"), and also answers readiness queries from the same object. The Load methods and
 * the video Show method only log. The single instance is looked up by name through `M_GameData` on
 * first use and then cached. A cooldown section stores a timestamp per `AdsID` in `PlayerPrefs`. A
 * later check compares the minutes elapsed since then against a threshold chosen per ID.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first `GetInstance` call, which fills it and returns the cached value
    /// after that.
    /// </summary>
    private static AdsManager instance = null;

    public static AdsManager GetInstance()
    {
        if(instance == null)
        {
            instance = (AdsManager)M_GameData.getInstance("AdsManager");
        }
        return instance;
    }


    public void Initialize()
    {
        Debug.Log("Initialize Ads");
        Glb<Quick_Android>.Inst.LoadAds();

    }
    public void LoadInterstitalAds()
    {
        Debug.Log("Load Interstitial Ads");
    }
    public void ShowInterstitialAds()
    {
        Debug.Log("Show Interstitial Ads");
        Glb<Quick_Android>.Inst.ShowAd("Inter");
    }
    public void LoadVideoAds()
    {
        Debug.Log("Load Video Ads");
    }
    public void ShowVideoAds()
    {
        Debug.Log("Show Video Ads");
    }
    public void LoadRewardAds()
    {
        Debug.Log("Load Reward Ads");

    }
    /// <summary>
    /// The ad is requested first and the reward callback is handed over after it, both on the same
    /// `Glb&lt;Quick_Android&gt;.Inst` object.
    /// </summary>
    public void ShowRewardAds(System.Action RewardFunc, System.Action FailFunc = null)
    {
        Debug.Log("Show Rewared Ads");
        Glb<Quick_Android>.Inst.ShowAd("Stimulate");
        Glb<Quick_Android>.Inst.SetStimulateFunc(RewardFunc);
    }
    public void LoadBannerAds()
    {
        Debug.Log("Load Banner");
    }
    public void ShowBannerAds()
    {
        Debug.Log("Show Banner");
         Glb<Quick_Android>.Inst.ShowAd("Banner");
    }
    public void HideBannerAds()
    {
        Debug.Log("Hide Banner");
        Glb<Quick_Android>.Inst.CloseAd("Banner");
    }
    /// <summary>
    /// The caller's names ("Interstitial", "Reward") differ from the strings passed to `ShowAd`
    /// ("Inter", "Stimulate"). "Video" always reports ready, and any unknown type reports false.
    /// </summary>
    public bool HasAds(string type)
    {
        Debug.Log("HasAds :" + type);
        switch (type)
        {
            case "Interstitial":
                Debug.Log("Glb<Quick_Android>.Inst.InterReady :" + Glb<Quick_Android>.Inst.InterReady);
                return Glb<Quick_Android>.Inst.InterReady;
            case "Video":
                return true;
            case "Reward":
                Debug.Log("Glb<Quick_Android>.Inst.StimulateReady :" + Glb<Quick_Android>.Inst.StimulateReady);
                return Glb<Quick_Android>.Inst.StimulateReady;
            case "Banner":
                return Glb<Quick_Android>.Inst.BannerReady;
            default:
                return false;
        }
    }
    /// <summary>
    /// Only the pause transition (`pauseStatus` true) requests the "Open" ad; resuming does
    /// nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Glb<Quick_Android>.Inst.ShowAd("Open");
        }
        else
        {

        }
    }
    #region CD 系统
    /// <summary>
    /// The key is "adsID" plus the enum name, so `ads1` is stored under "adsIDads1". The value is
    /// the local time, as `DateTime.ToBinary` written as a decimal string.
    /// </summary>
    public void SetAdsCD(AdsID adsID)
    {
        string adsString = "adsID" + adsID.ToString();
        Debug.Log("adsString is " + adsString);
        PlayerPrefs.SetString(adsString, System.DateTime.Now.ToBinary().ToString());
    }

    /// <summary>
    /// Returns true when no timestamp was ever stored (the "none" default). Otherwise it returns
    /// true only when the elapsed minutes are strictly greater than the ID's cooldown. Example:
    /// `ads3` stamped at 12:00 gives false at 12:15 (15 &gt; 20 fails) and true at 12:21. IDs not
    /// listed get 0 minutes, so any positive elapsed time passes.
    /// </summary>
    public bool CheckFinishAdsCD(AdsID adsID)
    {
        string adsString = "adsID" + adsID.ToString();
        string getCD = PlayerPrefs.GetString(adsString, "none");
        if (getCD.Equals("none"))
        {
            return true;
        }
        else
        {
            // `Convert.ToInt64` throws if the stored string is not a number, so the key must only
            // ever be written by `SetAdsCD`.
            long waitCD = System.Convert.ToInt64(getCD);
            System.DateTime oldTime = System.DateTime.FromBinary(waitCD);
            System.DateTime nowTime = System.DateTime.Now;
            System.TimeSpan difference = nowTime.Subtract(oldTime);
            int minuteCD = 0;
            switch (adsID)
            {
                case AdsID.ads1:
                    minuteCD = 10;
                    break;
                case AdsID.ads2:
                    minuteCD = 10;
                    break;
                case AdsID.ads3:
                    minuteCD = 20;
                    break;
                default:
                    minuteCD = 0;
                    break;
            }
            if (difference.TotalMinutes > minuteCD)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    #endregion
}
