/*
 * Bridges the game to native code for ads, analytics events, in-app purchases, a social login and
 * gift codes. When Is4Ios is set, requests go to MetaUnity as numeric commands, availability
 * checks use IfHasAds, and JSON arguments are built with MetaUnity.JsonStr. Otherwise the call
 * overloads forward a method name and its arguments to the AndroidJavaObject from the Android
 * property. Request methods store Action callbacks in fields, and the matching handlers that take
 * a string (onIapOk, onAdVideoClosed and the like) run and clear them, so only one pending request
 * of each kind is tracked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Aux_UnityAndroid : MonoBehaviour
{
    #region Const Value
    /// <summary>
    /// Page names sent as the "page" value of ad requests; PAGE_GIFT selects a different iOS
    /// command in DoShowAdInter.
    /// </summary>
    public static readonly String PAGE_MAIN = "main";
    public static readonly String PAGE_HOME = "home";
    public static readonly String PAGE_PAUSE = "pause";
    public static readonly String PAGE_EXIT = "exit";
    public static readonly String PAGE_SWITCHIN = "switchin";
    public static readonly String PAGE_APPOUT = "appout";
    public static readonly String PAGE_SUCCESS = "success";
    public static readonly String PAGE_FAIL = "fail";
    public static readonly String PAGE_GIFT = "gift";

    public static readonly String product_coin1 = "com.mellevo.crazy.candy.bomb.coin100";
    public static readonly String product_coin2 = "com.mellevo.crazy.candy.bomb.coin550";
    public static readonly String product_coin3 = "com.mellevo.crazy.candy.bomb.coin1200";

    public static readonly String product_pack1 = "com.candy.bomb.crush.free.beginnerspack";
    public static readonly String product_pack2 = "com.candy.bomb.crush.free.sweetpack";
    public static readonly String product_pack3 = "com.candy.bomb.crush.free.giantpack";

    public static readonly String product_package1 = "com.mellevo.crazy.candy.bomb.package1";
    public static readonly String product_noads = "com.mellevo.crazy.candy.bomb.noads";


    public static readonly int BonusID_Gold_System = 1;
    public static readonly int BonusID_Gold_Daily = 2;
    public static readonly int BonusID_Gold_GoldPack = 3;
    public static readonly int BonusID_Gold_StarPack = 4;
    public static readonly int BonusID_Gold_WatchAds = 5;
    public static readonly int BonusID_Gold_MapGift = 6;



    public enum eProduct
    {
        coin1,
        coin2,
        coin3,

        pack1,
        pack2,
        pack3
    }


    /// <summary>
    /// On Android the numeric value (0, 1 or -1) is passed to umengLevel; on iOS the value selects
    /// which command is sent.
    /// </summary>
    public enum eUmengLevelState
    {
        Start = 0,
        Win = 1,
        Fail = -1
    }



    private AndroidJavaObject _androidObj;

    /// <summary>
    /// Holds only the three coin identifiers, not the pack, package or no-ads ones.
    /// </summary>
    public static readonly String[] productList = {product_coin1, product_coin2, product_coin3};

    #endregion

    /// <summary>
    /// Both call overloads read this property and treat null as having no native object to call.
    /// </summary>
    private AndroidJavaObject Android
    {
        get { return null; }
    }

    private void onMsg(String rawStr)
    {
        DebugConsole.log(rawStr);
    }

    /// <summary>
    /// With no native object this returns default(T), which is false for hasAdVideo and 0f for
    /// getAdIconKeepRatio.
    /// </summary>
    public T call<T>(String funcName, params System.Object[] args)
    {
        return Android == null ? default(T) : Android.Call<T>(funcName, args);
    }

    public void call(String funcName, params System.Object[] args)
    {
        if (Android == null)
            return;
        Android.Call(funcName, args);
    }

    #region Ads

    /// <summary>
    /// When true, every method that checks it takes the MetaUnity path instead of calling the
    /// Android object.
    /// </summary>
    public bool Is4Ios = false;

    /// <summary>
    /// On iOS the banner is shown only when bShow is set and an ad is available; in every other
    /// case the hide command is sent. isOnTop is used only on Android.
    /// </summary>
    public void showAdBanner(bool bShow, bool isOnTop = true)
    {
        if (Is4Ios)
        {

            if (bShow && MetaUnity.GetInstance().IfHasAds(5))
            {
                MetaUnity.GetInstance().invokeMeta(1);
            }
            else
            {
                MetaUnity.GetInstance().invokeMeta(2);
            }
            return;
        }

        call("showAdBanner", bShow, isOnTop);
    }

    public float getAdIconKeepRatio()
    {
        return call<float>("getAdIconKeepRatio");
    }

    /// <summary>
    /// Returns true for a hide on both platforms. On iOS a show returns whether an ad was
    /// available; on Android it returns the native result, and the size and position values, with
    /// their defaults of 0 and -1, are passed only on that path.
    /// </summary>
    public bool showAdIcon(bool bShow, int width = 0, int height = 0, int x = -1, int y = -1)
    {
        if (Is4Ios)
        {
            if (bShow)
            {
                if (MetaUnity.GetInstance().IfHasAds(4194306)){
                    MetaUnity.GetInstance().invokeMeta(4194307);
                    return true;
                }else{
                return false;
                } 
                
            }
            else
            {
                MetaUnity.GetInstance().invokeMeta(4194308);
                return true;
            }
        }
        if (bShow)
            return call<bool>("showAdIcon", width, height, x, y);
        call("hideAdIcon");
        return true;
    }

    public bool hasAdMore()
    {
        if (Is4Ios)
        {
            return MetaUnity.GetInstance().IfHasAds(5242881);
        }
        return call<bool>("hasAdMore");
    }

    public void showAdMore()
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(5242882,MetaUnity.JsonStr("page", PAGE_MAIN));
        }
        call("showAdMore");
    }

    public void showAdSelf()
    {
        call("showAdSelf");
    }

    /// <summary>
    /// funcEnd is stored before the busy check in DoShowAdInter, so it replaces the callback of an
    /// ad already showing; OnAdInterClosed runs it.
    /// </summary>
    public bool showAdInter(String pageTime = "main", Action funcEnd = null)
    {
        _adInterFuncEnd = funcEnd;
        return DoShowAdInter(pageTime);
    }

    public void OnAdInterShow()
    {
        PauseAudios();
    }

    /// <summary>
    /// Runs the stored callback once and clears it, so a second close event does nothing.
    /// </summary>
    public void OnAdInterClosed()
    { 
        ResumeAudios();

        if (_adInterFuncEnd != null)
            _adInterFuncEnd();
        _adInterFuncEnd = null;
    }

    private Action _adInterFuncEnd;

    /// <summary>
    /// Set by DoShowAdInter and checked there to refuse overlapping requests; in this class only
    /// onIapCancel clears it, and it is public so other code can clear it too.
    /// </summary>
    public bool isAdInterPlaying;

    /// <summary>
    /// Returns false without showing anything while isAdInterPlaying is set. On iOS the gift page
    /// uses one command and all other pages another, both carrying the page name.
    /// </summary>
    private bool DoShowAdInter(String pageTime = "main")
    {
        if (isAdInterPlaying)
            return false;
        isAdInterPlaying = true;
        if (Is4Ios)
        {         
            if (pageTime == PAGE_GIFT)
            {
                MetaUnity.GetInstance().invokeMeta(1048581, MetaUnity.JsonStr("page", pageTime));
            }
            else
            {
                MetaUnity.GetInstance().invokeMeta(1048578, MetaUnity.JsonStr("page", pageTime));
            }        
        }
        return call<bool>("showAdInter", pageTime);
    }

    public void cancelAdInterHome()
    {
        call("cancelAdInterHome");
    }

    /// <summary>
    /// Daily video quota kept in PlayerPrefs. Reading it on a new day of the year resets it: a
    /// stored day of 44 with today at 45 writes 45 and sets the count to Vals.Inst._adVideoMax. On
    /// the same day the saved count is returned. The setter writes without clamping.
    /// </summary>
    private int rwAdsVideoLeft
    {
        get
        {
            var tNow = DateTime.Now.DayOfYear;
            var tLastPlay = PlayerPrefs.GetInt("lastPlayDay", 0);
            if (tNow != tLastPlay)
            {
                PlayerPrefs.SetInt("lastPlayDay", tNow);
                PlayerPrefs.SetInt("rwAdsVideoLeft", Vals.Inst._adVideoMax);
            }
            return PlayerPrefs.GetInt("rwAdsVideoLeft", Vals.Inst._adVideoMax);
        }
        set { PlayerPrefs.SetInt("rwAdsVideoLeft", value); }
    }

    /// <summary>
    /// Always false in the CN version. With checkDay false the quota is skipped, and only ad
    /// availability decides.
    /// </summary>
    public bool hasAdVideo(bool checkDay = true)
    {
        if (M_Functions.IsVersion_CN)
            return false;
        if (checkDay && rwAdsVideoLeft < 1)
            return false;
        if (Is4Ios)
        {
            return MetaUnity.GetInstance().IfHasAds(2097153);
        }
        return call<bool>("hasAdVideo");
    }

    public bool hasAdIntertitial(String type)
    {
        if (M_Functions.IsVersion_CN)
            return false;
        if (Is4Ios)
        {
            return MetaUnity.GetInstance().IfHasAds(1048580);
        }
        return call<bool>("hasAdIntertitial", type);
    }

    private Action _adVideoFuncShowOk;
    private Action _adVideoFuncEnd;
    private Action _adVideoFuncCancel;


    /// <summary>
    /// Stores the three callbacks, replacing any earlier ones. The quota drops when the video is
    /// requested, not when it finishes: a quota of 1 becomes 0, and hasAdVideo then returns false
    /// until the next day.
    /// </summary>
    public void showAdVideo(Action funcShown = null, Action funcEnd = null, Action funcCancel = null)
    {
        _adVideoFuncShowOk = funcShown;
        _adVideoFuncEnd = funcEnd;
        _adVideoFuncCancel = funcCancel;
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(2097154, MetaUnity.JsonStr("page", PAGE_MAIN));
        }
        else
        {
            call("showAdVideo");
        }
        rwAdsVideoLeft--;
    }

    private void onAdVideoClick(String rawStr)
    {
    }

    /// <summary>
    /// Resumes audio, runs the end callback, and clears the shown and cancel callbacks.
    /// </summary>
    public void onAdVideoClosed(String rawStr)
    {
        ResumeAudios();

        if (_adVideoFuncEnd != null)
            _adVideoFuncEnd();
        _adVideoFuncShowOk = null;
        _adVideoFuncCancel = null;
    }

    private void onAdVideoLoadSucceeded(String rawStr)
    {
    }

    public void onAdVideoShown(String rawStr)
    {
        PauseAudios();

        if (_adVideoFuncShowOk != null)
            _adVideoFuncShowOk();
    }

    /// <summary>
    /// Runs the cancel callback for a video request that found no ad.
    /// </summary>
    private void onAdVideoNotFound(String rawStr)
    {
        if (_adVideoFuncCancel != null)
            _adVideoFuncCancel();
    }

    

    /// <summary>
    /// On iOS with an ad available it draws a centered square and ignores the arguments: on a
    /// 1080x1920 screen the width and height are 972, x is 54 and y is 960 - 540 = 420. On iOS with
    /// no ad, it falls through to the Android call.
    /// </summary>
    public void showAdNative(int width, int height, int x, int y)
    {
        Debug.Log("原生广告！");
         if(Is4Ios && MetaUnity.GetInstance().IfHasAds(3145729)){
           float changeY = (Screen.height*0.5f)-(Screen.width*0.5f);
            float changeX = Screen.width*0.05f;
            float changeW = Screen.width*0.9f;
            float changeH =  changeW;
            MetaUnity.GetInstance().invokeMeta(3145730, MetaUnity.JsonStr("x", changeX, "y", changeY, "width", changeW, "height", changeH, "page", PAGE_MAIN));
        }else{         
            call("showAdNative", width, height, x, y);
           }
    }

    /// <summary>
    /// The hide runs through delayCall with a delay argument of 0.2; on iOS it sends the hide
    /// command and returns.
    /// </summary>
    public void hideAdNative()
    {
        Common_Expand.delayCall(this, () =>
        {
            if(Is4Ios)
            {
                MetaUnity.GetInstance().invokeMeta(3145731);
                return;
            }  
            call("hideAdNative");
        }, 0.2f);
    }

    #endregion Ads

    #region callFromNative

    /// <summary>
    /// When ads are enabled, shows an interstitial for the switch-in page. It calls DoShowAdInter
    /// directly, so any stored _adInterFuncEnd is left in place.
    /// </summary>
    private void onScreenUnlock(string rawStr)
    {
        if (M_GameData.GetIsPlayAds())
        {
            DoShowAdInter(PAGE_SWITCHIN);
        }
    }
  

    #endregion

    public void removeAds()
    {
        cancelAdInterHome();
    }

    ///////////////////////////////////////////////////////////////
    ///友盟数据分析接口
    //关卡数据分析
    public void umengLevel(int level, eUmengLevelState state)
    {
        string curLeval = level.ToString();
        System.Text.StringBuilder builder = new System.Text.StringBuilder("Level_");
        for (int i = 4, len = curLeval.Length; i > len; --i)
        {
            builder.Append("0");
        }
        builder.Append(curLeval);
        curLeval = builder.ToString();

        if (Is4Ios)
        {
            curLeval = "Level_" + level;
            switch (state)
            {
                case eUmengLevelState.Win:
                    MetaUnity.GetInstance().invokeMeta(8388613, curLeval);
                    break;
                case eUmengLevelState.Start:
                    MetaUnity.GetInstance().invokeMeta(8388612, curLeval);
                    break;
                case eUmengLevelState.Fail:
                    MetaUnity.GetInstance().invokeMeta(8388614, curLeval);
                    break;
                default:
                    break;
            }
            return;

        }
        call("umengLevel", curLeval, (int)(state));


    }

    //谷歌Analytics数据上传
    public void GAEvent(String EventID, int Value)
    {
        call("GAEvent", EventID, Value);
    }

    public void GAEvent(String EventID)
    {
        call("GAEvent", EventID);
    }


    /// <summary>
    /// On iOS the product name goes in a JSON argument; on Android it is passed to umengPlayerPay.
    /// </summary>
    public void umengPay(String Product)
    {
        if (Is4Ios)
        {

            MetaUnity.GetInstance().invokeMeta(8388616, MetaUnity.JsonStr("productName", Product));
            return;
        }
        call("umengPlayerPay", Product);
    }

    /// <summary>
    /// Reports a gold grant by bonus ID and amount, with the same split between the two platforms.
    /// </summary>
    public void umengBonus_Gold(int ID, int Golds)
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(8388617, MetaUnity.JsonStr("ID", ID, "golds", Golds));
            return;
        }
        call("umengBonus_Gold", ID, Golds);
    }

    public void umengGoldCost(String Name, int Count, int Golds)
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(134217744, MetaUnity.JsonStr("name", Name, "count", Count, "costs", Golds));
            return;
        }
        call("umengGoldCost", Name, Count, Golds);
    }

    public void umengPlayerLevel(int playerLevel)
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(8388615, playerLevel.ToString());
            return;
        }
        call("umengPlayerLevel", playerLevel);
    }

    public void umengEvent_Count(String eventID)
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(8388611, eventID);
            return;
        }
        call("umengEvent_Count", eventID);
    }


    ///////////////////////////////////////////////////////////////
    ///IAP 相关接口
    private Action _iapFuncOk, _iapFuncCancel;

    /// <summary>
    /// Stores one pending pair of callbacks; a second purchase request before a result replaces
    /// them.
    /// </summary>
    public void iapBuy(String productId, Action funcOk = null, Action funcCancel = null)
    {
        _iapFuncOk = funcOk;
        _iapFuncCancel = funcCancel;
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(13631490, MetaUnity.JsonStr("productId", productId));
            return;
        }
        call("iapBuy", productId);
    }

    /// <summary>
    /// Runs the success callback and then clears both callbacks, so a repeated result does nothing.
    /// </summary>
    public void onIapOk(String rawStr)
    {
        DebugConsole.log("iap ok " + rawStr);
        if (_iapFuncOk != null)
            _iapFuncOk();
        _iapFuncOk = null;
        _iapFuncCancel = null;
    }

    /// <summary>
    /// After running and clearing the cancel callback, it clears isAdInterPlaying and, if ads are
    /// enabled, calls showAdInter with the main page and no callback, which replaces any stored
    /// _adInterFuncEnd.
    /// </summary>
    public void onIapCancel(String rawStr)
    {
        DebugConsole.log("iap cancel " + rawStr);
        if (_iapFuncCancel != null)
            _iapFuncCancel();
        _iapFuncOk = null;
        _iapFuncCancel = null;
        Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
        if (M_GameData.GetIsPlayAds())
        {
            showAdInter();
        }
    }

    public void appExit()
    {
        call("appExit");
    }

    public bool isIos()
    {
        return Is4Ios;
    }

    /// <summary>
    /// Only the iOS path sends a restore request; RestoreSuccess then turns ads off.
    /// </summary>
    public void Restore()
    {
        if (!Is4Ios) return; 
		MetaUnity.GetInstance().invokeMeta(13631489);
    }

    /// <summary>
    /// Turns ads off in the game data, cancels the pending home interstitial and hides the banner.
    /// </summary>
    public void RestoreSuccess()
    {
        M_GameData.SetIsPlayAds(false);
        cancelAdInterHome();
        showAdBanner(false);

        var objShop = GameObject.Find("Shop(Clone)");
        if (objShop != null)
        {
        }
    }

    TilteManager m_titleManager;
    /// <summary>
    /// Keeps the manager in m_titleManager before sending the login request.
    /// </summary>
    public void FBLogin(TilteManager manager)
    {
        m_titleManager = manager;
        if (Is4Ios)
        {

            MetaUnity.GetInstance().invokeMeta(9437186);
            return;
        }
        call("FBLogin");
    }

    public void FBLogOut(TilteManager manager)
    {
        m_titleManager = manager;
        if (Is4Ios)
        {

            MetaUnity.GetInstance().invokeMeta(9437187);
            return;
        }
        call("FBLogOut");
    }

    /// <summary>
    /// Sends the auto-login command only on iOS and only when a nonempty ID has been saved.
    /// </summary>
    public void FBAutoLogin()
    {
        if (Is4Ios && M_GameData.GetFBID() != string.Empty)
        {
            MetaUnity.GetInstance().invokeMeta(9437188);
        }
            
    }

    /// <summary>
    /// On iOS the answer comes only from whether the saved ID is nonempty.
    /// </summary>
    public bool isFBLoggedIn()
    {
        if (Is4Ios)
        {
            return !M_GameData.GetFBID().Equals(string.Empty);
        }
        return call<bool>("isFBLoggedIn");
    }

    public void SetPlayerFacebookID(string ID)
    {
        M_GameData.SetFBID(ID);
    }

    public Sprite m_HeadSprite;
    /// <summary>
    /// Returns the cached sprite if there is one. Otherwise, when an ID is saved, it starts a
    /// download and returns null this time; a later call gets the sprite once the download has set
    /// it. Each call made before then starts another download.
    /// </summary>
    public Sprite GetPlayerFacebookPic()
    {
        if (m_HeadSprite != null)
            return m_HeadSprite;
        if (M_GameData.GetFBID() != string.Empty)
            StartCoroutine(tryGetFBHeadSpriteFromWeb());

        return null;
    }

    IEnumerator tryGetLocalHeadSprite()
    {
        yield return null;
    }

    /// <summary>
    /// Requests a 165x165 picture for the saved ID and stops if no texture arrives. The sprite
    /// rectangle assumes the texture is exactly 165x165, and default(Vector2) puts the pivot at the
    /// bottom-left corner.
    /// </summary>
    IEnumerator tryGetFBHeadSpriteFromWeb()
    {
        int m_sizeW = 165;
        int m_sizeH = 165;
        WWW l_urlConnector = new WWW(@"https://graph.facebook.com/" + M_GameData.GetFBID() + @"/picture?width=" + m_sizeW + "&height=" + m_sizeH);
        yield return l_urlConnector;
        if (l_urlConnector.texture == null)
            yield break;
        Sprite m_headImg = Sprite.Create(l_urlConnector.texture, new Rect(0f, 0f, m_sizeW, m_sizeH), default(Vector2));
        m_HeadSprite = m_headImg;
    }

    public void RedeemGift(string code)
    {
        call("RedeemGift", code);
    }

    public ShopManager m_shop;
    /// <summary>
    /// Codes "1", "2", "3" and "5" grant 100, 550, 1200 and 88 gold, with a fly animation when the
    /// shop is open and a direct add otherwise; "2" also turns ads off. "4" grants 599 gold and
    /// 3600 of unlimited lives and closes the special offer whether or not the shop is open. Other
    /// codes do nothing.
    /// </summary>
    public void RedeemSuccess(string data)
    {
        Debug.Log("redeem gift:" + data + "?");

        switch (data.ToString())
        {
            case "1":
                if (M_Functions.isShopOpen)
                {
                    StartCoroutine(m_shop.coGiftGoldFly(Vector3.zero, GoldFlyType.Buy_Gold100, m_shop != null ? m_shop.refreshGold : () => { }));
                    Common_Expand.isTimeLock("lockCloseButton", 1);
                }
                else
                {
                    M_GameData.AddPlayerGold(100);
                }
                break;
            case "2":
                if (M_Functions.isShopOpen)
                {
                    StartCoroutine(m_shop.coGiftGoldFly(Vector3.zero, GoldFlyType.Buy_Gold550, m_shop != null ? m_shop.refreshGold : () => { }));
                    Common_Expand.isTimeLock("lockCloseButton", 1);
                }
                else
                {
                    M_GameData.AddPlayerGold(550);
                }
                M_GameData.SetIsPlayAds(false);
                Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                break;
            case "3":
                if (M_Functions.isShopOpen)
                {
                    StartCoroutine(m_shop.coGiftGoldFly(Vector3.zero, GoldFlyType.Buy_Gold1200, m_shop != null ? m_shop.refreshGold : () => { }));
                    Common_Expand.isTimeLock("lockCloseButton", 1);
                }
                else
                {
                    M_GameData.AddPlayerGold(1200);
                }
                break;
            case "4":
                M_GameData.rwHasCheapOffer = false;
                M_GameData.AddPlayerGold(599);
                M_GameData.SetUnlimitedLivesTimeStamp(3600);
                M_GameData.CloseSpecialOffer();
                break;
            case "5":
                if (M_Functions.isShopOpen)
                {
                    StartCoroutine(m_shop.coGiftGoldFly(Vector3.zero, GoldFlyType.Redeem_Gold88, m_shop != null ? m_shop.refreshGold : () => { }));
                }
                else
                {
                    M_GameData.AddPlayerGold(88);
                }
                break;
        }
    }

    public void RedeemFailed(string data)
    {

    }

    /// <summary>
    /// Forwarded to the native method named "setGroup".
    /// </summary>
    public void SetGroup(string GroupName)
    {
        call("setGroup", GroupName);
    }

    bool isAudioPause = false;

    public  void PauseAudios()
    {
    }

    public  void ResumeAudios()
    {
    }
}
