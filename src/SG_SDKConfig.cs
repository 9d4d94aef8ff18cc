/*
 * Holds values shared with the Java side: SKU type names, the callback tags JavaCall matches
 * against the first '|' field, the Play license key, and a SKU array for each type.
 */
using UnityEngine;

/// <summary>
/// 设置
/// 谷歌商品说明：https://developer.android.com/google/play/billing/billing_about_products.html#product-types
/// </summary>
public class SG_SDKConfig : MonoBehaviour
{
    #region 系统内购参数设置  
    /// <summary>
    /// Of the three type names, only IAP_TYPE_CONSUME is sent by InitSDK; the no-consume and
    /// subscribe arrays are empty.
    /// </summary>
    public const string IAP_TYPE_CONSUME = "SKU_consumes";//一次性购买，可以用于消耗。该类型的产品可能装满游戏任务的补给箱，用一次后就没了。
    public const string IAP_TYPE_NOCONSUME = "SKU_noconsumes";//一次性购买，不可用于消耗。该类产品可能将游戏解锁到完整版，或者删除广告。
    public const string IAP_TYPE_SUBSCRIBE = "SKU_subscribes";//订阅。该类产品可能是VIP月票。
    public const string CALLBACK_IAP_SUBS = "Subs";
    public const string CALLBACK_IAP_CANCELED = "Canceled";
    public const string CALLBACK_IAP_RESTORE = "Restore";
    public const string CALLBACK_IAP_PURCHASED = "Purchase";

    public static string IAP_PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    /// <summary>
    /// The order matters because IapBuy's index maps into this array, and IapPurchasedInfo prices
    /// each entry.
    /// </summary>
    public static string[] IAP_SKU_consumes = new string[]{ "windpop001", "windpop002",
                                                                    "windpop003", "windpop004", "windpop005"};
    public static string[] IAP_SKU_noconsumes = new string[] { };
    public static string[] IAP_SKU_subscribes = new string[] { };


    #endregion

}
