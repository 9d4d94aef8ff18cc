/*
 * Debug button handlers that exercise in-app purchases, video and interstitial ads and a native
 * message through Glb<Aux_UnityAndroid>.Inst, logging each callback to DebugConsole. The purchase
 * and video handlers use isTimeLock to ignore repeat presses within one second.
 */
using System.Collections;
using UnityEngine;
using System;
using DG.Tweening;

public class TestBtn : MonoBehaviour
{

    static int _id = -1;
    public void test()
    {
        if ("iap".isTimeLock(1f))
            return ;

        System.Action ok_func = () =>
        {
            DebugConsole.log("iap ok");
        };
        System.Action cancel_func = () =>
        {
            DebugConsole.log("iap cancel");
        };

        // Each press advances _id through 0 to 6 and wraps; slots 3 and 4 have no case, so those
        // presses request an empty id, and the first press buys product_coin1.
        _id++;
        if (_id > 6)
            _id = 0;

        string id = string.Empty;
        switch (_id)
        {
            case 0: id = Aux_UnityAndroid.product_coin1; break;
            case 1: id = Aux_UnityAndroid.product_coin2; break;
            case 2: id = Aux_UnityAndroid.product_coin3; break;
            case 5: id = Aux_UnityAndroid.product_package1; break;
            case 6: id = Aux_UnityAndroid.product_noads; break;
        }

        ("buy " + id).logConsole();
        Glb<Aux_UnityAndroid>.Inst.iapBuy(id, ok_func, cancel_func);

        StartCoroutine(coTest());
    }

    static System.Action oz;
    static System.Action pa;
    static System.Action pb;
    static System.Action pc;
    static System.Action pd;

    IEnumerator coTest()
    {
        // DateTime ticks are 100-nanosecond units; WaitForSeconds uses scaled time, so the logged
        // wall-clock seconds differ from 3.6 when Time.timeScale is not 1.
        var oldTime = DateTime.Now.Ticks;

        yield return new WaitForSeconds(3.6f);

        var nowTime = DateTime.Now.Ticks;
        var pastTime = nowTime - oldTime;
        var dt = new TimeSpan(pastTime);
        Debug.Log(dt.TotalSeconds);
    }

    public void adVideo()
    {
        if ("adVideo".isTimeLock(1f))
            return;


        // Skips showing when hasAdVideo(true) returns false.
        if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true) == false)
            return;

        System.Action okFunc = () =>
        {
            DebugConsole.log("ad shown");
        };
        System.Action endFunc = () =>
        {
            DebugConsole.log("ad end");
        };
        System.Action cancelFunc = () =>
        {
            DebugConsole.log("ad cancel");
        };

        Glb<Aux_UnityAndroid>.Inst.showAdVideo(okFunc, endFunc, cancelFunc);
    }

    public void adInter()
    {
        bool isShown = Glb<Aux_UnityAndroid>.Inst.showAdInter("main");
        if (isShown == false)
            DebugConsole.log("no inter ad");
    }

    public void xx()
    {
        // Logs whether the "onUnityMsg" call returned true.
        bool isSucc = Glb<Aux_UnityAndroid>.Inst.call<bool>("onUnityMsg", "unity test msg");
        if (isSucc)
            DebugConsole.log("Unity send msg ok");
        else
            DebugConsole.log("Unity send msg failed");
    }

}
