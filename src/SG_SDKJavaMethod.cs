/*
 * Java method names that SG_SDKAgent.call invokes on the current Activity by name.
 */
using UnityEngine;

public class SG_SDKJavaMethod
{
	public static string IAP_SetIAP_PublicKey = "SetIAP_PublicKey";
	public static string IAP_AddIapItems = "AddIapItems";
	public static string IAP_IapBuy = "IapBuy";
	public static string SDK_InitSDK = "InitSDK";
}
