/*
 * Bridges iOS in-app purchases through native functions linked into the app binary. Buy stores one
 * success and one failure callback and passes a product ID to the native side. The private
 * receivers take string messages and fire the stored callback or collect product info strings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour
{
    /// <summary>
    /// "__Internal" binds each extern to a function statically linked into the iOS player, so these
    /// calls resolve only in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void TestMsg();
    [DllImport("__Internal")]
    private static extern void TestSendString(string s);
    [DllImport("__Internal")]
    private static extern void TestGetString();
    [DllImport("__Internal")]
    private static extern void InitIAPManager();
    [DllImport("__Internal")]
    private static extern bool IsProductAvailable();
    [DllImport("__Internal")]
    private static extern void RequstProductInfo(string s);
    [DllImport("__Internal")]
    private static extern void BuyProduct(string s);

    public List<string> productInfo = new List<string>();
    /// <summary>
    /// Buy indexes this array directly, so the valid indexes are 0 to 4.
    /// </summary>
    string[] IOSProductIDList = new string[] { "flfqzaxc.nortevex.com" , "flfqzaxc30.nortevex.com" , "flfqzaxc50.nortevex.com" , "flfqzaxc68.nortevex.com" , "flfqzacx88.nortevex.com"};

    Action callBackSuccess;
    Action callBackFail;

    //Msg from Xcode
    void IOSToU(string s) {
        // Requires a Text component on this same GameObject.
        GetComponent<Text>().text = "Msg from Xcode is " + s;
    }

    void ShowProductList(string s) {
        // Entries only accumulate; nothing in this class clears the list.
        productInfo.Add(s);
    }

    
    void ProvideContent(string s) {
        if (callBackSuccess != null) {
            callBackSuccess();
        }

    }

    void FailedPurchase() {
        if(callBackFail != null) {
            callBackFail();
        }
    }

    void Start() {
    }

    public void Buy(int index , Action funcSuccess = null , Action funcFail = null) {
        // Only one callback pair is kept, so a second Buy before the first reports back replaces
        // the first's callbacks.
        callBackSuccess = funcSuccess;
        callBackFail = funcFail;
        BuyProduct(IOSProductIDList[index]);
    }
}
