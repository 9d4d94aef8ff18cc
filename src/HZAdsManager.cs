/*
 * Wraps the Heyzap ad SDK in static calls for consent, start-up, the mediation test suite, an
 * interstitial shown on returning to the map, and rewarded videos. Each rewarded method sets the
 * display listener on HZIncentivizedAd, and that listener grants gold, a heart or a caller's
 * reward when it sees the completed state.
 */
using UnityEngine;
using Heyzap;

public class HZAdsManager : MonoBehaviour {

    public static void SetUserConsent(bool b = true) {
        HeyzapAds.SetGdprConsent(b);
    }
    public static void Initialize() {
        //生产模式
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
    }
    public static void OpenTest() {
        //打开测试界面
        HeyzapAds.ShowMediationTestSuite();
    } 
    //返回地图游戏插屏广告
    public static void BackMapInterstitalAds() {
        // The interstitial shows only above level 10 on odd levels: level 11 shows it, but levels
        // 10 and 12 do not.
        if(M_GameData.getLastLevel() > 10 && M_GameData.getLastLevel()% 2 != 0) {
            HZInterstitialAd.Show();
        }
    }

    //钻石界面广告
    public static void PurchaseCoinCanvasAds() {
        // The reward is granted only for the completed state; any other state the listener
        // receives grants nothing.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string tag) {
            if (adState.Equals("incentivized_result_complete")) {
                M_GameData.SetPlayerGold(M_GameData.GetPlayerGold() + 50);
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
        // A fetch is requested first, but Show runs only if IsAvailable reports an ad ready at
        // this moment; otherwise nothing is shown on this call.
        HZIncentivizedAd.Fetch();
        if (HZIncentivizedAd.IsAvailable()) {
            HZIncentivizedAd.Show();
        } 
    }
    //桃子界面广告
    public static void PurchaseHealthCanvasAds() {
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string tag) {
            if (adState.Equals("incentivized_result_complete")) {
                M_GameData.setHeart(M_GameData.getHeart() + 1);
                M_GameData.SetAdsCountDownTime();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
        HZIncentivizedAd.Fetch();
        if (HZIncentivizedAd.IsAvailable()) {
            HZIncentivizedAd.Show();
        }
    }
    //步数不足广告
    public static void BuyFiveMoveAds(System.Action callBack) {
        HZIncentivizedAd.AdDisplayListener listener1 = delegate (string adState, string tag) {
            if (adState.Equals("incentivized_result_complete")) {
                callBack();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener1);
    }
}
