/*
 * Connects the game to an Android Java SDK for Google Play purchases and records each purchase
 * with GameAnalytics. Instance lazily creates a hidden, persistent GameObject carrying the agent.
 * InitSDK sends the license key and the consumable SKU list, after which IapBuy sends a SKU chosen
 * by index. Java reports back through JavaCall with a '|'-separated string of a tag and a payload,
 * which fires and clears the stored callback or parses the purchase JSON. Off Android, or when
 * Config.HasAndroidConnect is false, calls to Java are skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class SG_SDKAgent : MonoBehaviour
{
    /// <summary>
    /// Purchase record filled from Java's JSON. Price and adjustEventToken come from the SKU table
    /// in IapPurchasedInfo, and currency and cartType keep their defaults.
    /// </summary>
    public class PurchasedInfo
    {
        public int price = 0;
        public string currency = "USD";
        public string itemType = string.Empty;
        public string productID = string.Empty;
        public string cartType = "cart";
        public string receipt = string.Empty;
        public string token = string.Empty;
        public string developerPayload = string.Empty;
        public string signature = string.Empty;
        public string adjustEventToken = string.Empty;
    }



    #region 单例实现  
    private const string UNITY_OBJECT_NAME = "SG_SDKManager";

    private static SG_SDKAgent _instance = null;
    public static SG_SDKAgent Instance
    {
        get
        {
            // The first access builds the object. HideAndDontSave keeps it out of the hierarchy
            // and scene saves, and DontDestroyOnLoad keeps it alive across scene loads.
            if (_instance == null)
            {
                GameObject obj = new GameObject(UNITY_OBJECT_NAME);
                obj.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<SG_SDKAgent>();
            }
            return _instance;
        }
    }
    #endregion

    #region 沟通Android sdk  
    private AndroidJavaObject Android
    {
        get
        {
            // Config.HasAndroidConnect gates every Java access; when it is false, nothing reaches
            // Java.
            if (!Config.HasAndroidConnect)
                return null;

            // The current Activity is fetched once and cached in _androidObj. On other platforms
            // ac stays null, so every access returns null.
            if (_androidObj == null)
            {
                AndroidJavaClass ac = null;
                if (Application.platform == RuntimePlatform.Android)
                    ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                if (ac == null)
                    return null;

                _androidObj = ac.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _androidObj;
        }
    }

    /// <summary>
    /// Returns default(T), meaning null, 0 or false, when there is no Java object, so a skipped
    /// call looks the same as a Java call that returned the default.
    /// </summary>
    public T call<T>(string funcName, params object[] args)
    {
        if (Android == null) 
            return default(T);

        return Android.Call<T>(funcName, args);
    }
    public void call(string funcName, params object[] args)
    {
        if (Android == null) 
            return ;
        Android.Call(funcName, args);
    }

    //和java流程：　java——>CSSendPluginObjectInfoToCS(String pluginObject, String strInfo)——>CS.JavaCall(通用的回调)--> send void--->java call
    void JavaCall(string rawStr)
    {
        Debug.Log("unity接收到Java信息：" + rawStr);
        // Splitting "Purchase|[...]" gives the tag "Purchase" at index 0 and the JSON at index 1.
        // Only arrInfo[1] is read as the payload.
        string[] arrInfo = rawStr.Split(CallBack_Tag);
        if (arrInfo.Length > 0)
        {
            switch (arrInfo[0])
            {
                case SG_SDKConfig.CALLBACK_IAP_PURCHASED:
                    // The callback is cleared after it fires so a repeated message cannot call it
                    // again. The JSON is parsed even when no callback is set.
                    if (Iap_CallBack_OK != null)
                    {
                        Iap_CallBack_OK();
                        Iap_CallBack_OK = null;
                    }
                    if (arrInfo.Length > 1)
                        IapPurchasedInfo(arrInfo[1]);
                    break;
                case SG_SDKConfig.CALLBACK_IAP_CANCELED:
                    if (Iap_CallBack_Cancel != null)
                    {
                        Iap_CallBack_Cancel();
                        Iap_CallBack_Cancel = null;
                    }
                    break;
                // Subscription and restore messages are only logged and fire no callback and send
                // no analytics.
                case SG_SDKConfig.CALLBACK_IAP_SUBS:
                    Debug.Log("unity 接收到VIP订阅回调：" + arrInfo[1]);
                    break;
                case SG_SDKConfig.CALLBACK_IAP_RESTORE:
                    Debug.Log("unity 接收到一次性商品回调：" + arrInfo[1]);
                    break;
                default:
                    Debug.LogError("unity 接收到一个未分类回调：" + arrInfo[0]);
                    break;
            }
        }
    }

    private const char CallBack_Tag = '|';
    #endregion 沟通结束
    #region 接受Java的callback的参数  

    /// <summary>
    /// Expects a JSON array of objects, each with itemType, productID, signature, receipt,
    /// developerPayload and token. Each item is sent to GameAnalytics as a Google Play business
    /// event.
    /// </summary>
    public void IapPurchasedInfo(string jsonStr)
    {
        Debug.Log("内购成功产品信息：" + jsonStr);
        JsonData allBuyInfo = JsonMapper.ToObject(jsonStr);
        List<PurchasedInfo> listInfo = new List<PurchasedInfo>();
        foreach (JsonData perBuyInfo in allBuyInfo)
        {
            PurchasedInfo info = new PurchasedInfo();
            info.itemType = perBuyInfo["itemType"].ToString();
            info.productID = perBuyInfo["productID"].ToString();
            info.signature = perBuyInfo["signature"].ToString();
            info.receipt = perBuyInfo["receipt"].ToString();
            info.developerPayload = perBuyInfo["developerPayload"].ToString();
            info.token = perBuyInfo["token"].ToString();
            // Price and event token are looked up by SKU; for example, windpop004 gives 299. An
            // unlisted product keeps price 0 and an empty token.
            switch (info.productID)
            {
                case "windpop001":
                    info.price = 99;
                    info.adjustEventToken = "5576vq";
                    break;
                case "windpop002":
                    info.price = 499;
                    info.adjustEventToken = "rr5lkd";
                    break;
                case "windpop003":
                    info.price = 999;
                    info.adjustEventToken = "oyir05";
                    break;
                case "windpop004":
                    info.price = 299;
                    info.adjustEventToken = "kycprr";
                    break;
                case "windpop005":
                    info.price = 499;
                    info.adjustEventToken = "tuyek7";
                    break;
            }
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(info.currency, info.price, info.itemType, info.productID, info.cartType, info.receipt, info.signature);
            listInfo.Add(info);
        }

        // An empty array is still treated as a completed purchase and is only logged.
        if (listInfo.Count < 1)
            Debug.Log("奇怪，这次购买成功没有具体商品信息，可能是补发没有发放的内购商品？");
    }
    #endregion

    #region AdCallBack  

    private System.Action Ads_InterFinish = null;
    private System.Action Ads_VideoFinish = null;
    private System.Action Ads_VideoShow = null;
    private System.Action Ads_VideoCancel = null;
    #endregion

    #region FBCallBack  
    private System.Action FB_CallBack_Login = null;
    private System.Action FB_CallBack_Logout = null;

    #endregion

    #region IAP CallBack  
    /// <summary>
    /// IapBuy overwrites this pair on every purchase, so only the latest purchase's callbacks can
    /// fire.
    /// </summary>
    private System.Action Iap_CallBack_Cancel = null;//内购回调取消或失败
    private System.Action Iap_CallBack_OK = null;//内购回调成功

    #endregion


    #region adjustEvent  
    public const string AdjustEvent_Test = "8m6t90";
    public const string AdjustEvent_PassLevel5 = "maf45p";
    public const string AdjustEvent_PassLevel30 = "4pw5vv";
    public const string AdjustEvent_FirstVideoAdsShow = "i5qq1e";
    #endregion

    /// <summary>
    /// Cache filled by the Android property on its first successful lookup.
    /// </summary>
    private AndroidJavaObject _androidObj = null;

    #region api  

    private bool isInit = false;
    public void InitSDK()
    {
        Debug.Log("enter initialization");
        // isInit turns repeat calls into no-ops, even when the first call ran off Android.
        // GameAnalytics is initialized before the Android check, so it starts on every platform.
        if (isInit)
            return;
        isInit = true;
        GameAnalyticsSDK.GameAnalytics.Initialize();
        if (Android == null) return;
        Debug.Log("初始化SG_SDK！");
        // The order is fixed: first the key, then the consumable SKU list under its type name,
        // then the SDK init.
        call(SG_SDKJavaMethod.IAP_SetIAP_PublicKey, SG_SDKConfig.IAP_PublicKey);
        call(SG_SDKJavaMethod.IAP_AddIapItems, SG_SDKConfig.IAP_TYPE_CONSUME, SG_SDKConfig.IAP_SKU_consumes);

        call(SG_SDKJavaMethod.SDK_InitSDK);
    }

    /// <summary>  
    /// 内购  
    /// </summary>  
    /// <param name="index">产品序号</param>  
    public void IapBuy(int index , Action funcOk = null, Action funcCancel = null)
    {
        Iap_CallBack_OK = funcOk;
        Iap_CallBack_Cancel = funcCancel;
        // The index selects from IAP_SKU_consumes, so 0 gives windpop001 and the valid range is 0
        // to 4. Off Android the callbacks are stored but never fired.
        call(SG_SDKJavaMethod.IAP_IapBuy, SG_SDKConfig.IAP_SKU_consumes[index]);
    }
    #endregion
}
