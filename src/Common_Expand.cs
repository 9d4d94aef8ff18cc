/*
 * Extension helpers used across the game: vector rotation, lookups with defaults on XML nodes,
 * dictionaries and object arrays, random picks, cached enum positions, UI tweaks and delayed calls
 * through DOTween or coroutines. Several helpers keep static dictionaries that last for the whole
 * run: per-key timestamps for isTimeLock and timeStart/timeEnd, per-GameObject user data, and
 * cached enum layouts. User-data entries stay until gc() removes those whose GameObject has been
 * destroyed. GuiEvt turns EventSystem callbacks into C# events, and onGui attaches or reuses it so
 * callers can subscribe.
 */
using DG.Tweening;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AnimationState = UnityEngine.AnimationState;


public static class Common_Expand
{

    // 向量旋转
    public static Vector2 rotate(this Vector2 v, float a)
    {
        // Takes a in degrees and applies the standard 2D rotation matrix, so positive angles turn
        // counterclockwise; rotating (1,0) by 90 gives about (0,1), with a tiny float residue from
        // cos(90°).
        a *= Mathf.Deg2Rad;
        double cos = Math.Cos(a);
        double sin = Math.Sin(a);
        double x1 = v.x * cos - v.y * sin;
        double y1 = v.x * sin + v.y * cos;

        return new Vector2((float)x1, (float)y1);
    }

    public static Vector3 rotateZ(this Vector3 v, float a)
    {
        // Same rotation as rotate, applied to x and y only; z passes through unchanged, so the
        // point turns around the Z axis.
        a *= Mathf.Deg2Rad;
        double cos = Math.Cos(a);
        double sin = Math.Sin(a);
        double x1 = v.x * cos - v.y * sin;
        double y1 = v.x * sin + v.y * cos;

        return new Vector3((float)x1, (float)y1, v.z);
    }

    public static float getVal(this XMLNode node, string key, float defVal)
    {
        string str = node.GetValue(key);
        float val;
        // A missing key or unparsable text makes TryParse fail, which yields defVal; parsing
        // follows the current culture's number format.
        bool isSucc = float.TryParse(str, out val);
        if (isSucc == false)
            return defVal;
        else
            return val;
    }

    public static int getVal(this XMLNode node, string key, int defVal)
    {
        string str = node.GetValue(key);
        int val;
        // Anything int.TryParse rejects, including decimals such as "2.5", returns defVal.
        bool isSucc = int.TryParse(str, out val);
        if (isSucc == false)
            return defVal;
        else
            return val;
    }

    public static string getVal(this XMLNode node, string key)
    {
        return node.GetValue(key);
    }

    public static float getDuration(this Spine.AnimationState state, string aniName)
    {
        // Looks the name up in the skeleton data rather than the running tracks, so the animation
        // need not be playing; an unknown name throws instead of returning 0.
        var ani = state.Data.skeletonData.FindAnimation(aniName);
        if (ani == null)
            throw new ArgumentException("Animation not found: " + aniName);

        return ani.duration;
    }

    // 随机获得列表中的项
    public static T randGet<T>(this T[] list)
    {
        // An empty array yields default(T), which callers cannot tell from a stored default;
        // integer Random.Range excludes its upper bound, so the index stays within 0..Length-1.
        if (list.Length == 0)
            return default(T);

        int index = UnityEngine.Random.Range(0, list.Length);
        return list[index];
    }

    public static T randGet<T>(this List<T> list)
    {
        if (list.Count == 0)
            return default(T);

        int index = UnityEngine.Random.Range(0, list.Count);
        return list[index];
    }

    public static T getVal<T>(this IDictionary<string, T> dict, string key, T defVal)
    {
        T val;
        if (dict.TryGetValue(key, out val))
            return val;
        else
            return defVal;
    }

    public static T getVal<T>(this object[] list, int index, T defVal)
    {
        // Negative or past-the-end indexes return defVal without touching the array.
        if (index < 0 || index > list.Length - 1)
            return defVal;

        var obj = list[index];
        try
        {
            // Primitive and string values are converted to defVal's runtime type, so a stored "3"
            // with defVal 0 becomes 3, while objects and null are cast straight to T. A failed
            // conversion or cast, such as "abc" to int or null to a value type, lands in the catch
            // and returns defVal.
            switch (Convert.GetTypeCode(obj))
            {
                default:
                    return (T)Convert.ChangeType(obj, defVal.GetType());

                case TypeCode.Empty:
                case TypeCode.Object:
                    return (T)obj;
            }
        }
        catch
        {
            return defVal;
        }
    }


    // 检测元素Val是否在列表中
    public static bool contains<T>(this T[] list, T val)
    {
        for (int i = 0; i < list.Length; i++)
        {
            // Equals is called on val, so val must be non-null for reference types; matching uses
            // val's own Equals.
            if (val.Equals(list[i]) == true)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Per-key realtimeSinceStartup of the last call that passed isTimeLock; entries are never
    /// removed.
    /// </summary>
    static Dictionary<string, float> _timeLockList = new Dictionary<string, float>(32);
    public static bool isTimeLock(this string key, float lockTime = 1f)
    {
        float lastTime;
        // An unseen key gets a timestamp an hour in the past so its first check passes.
        if (_timeLockList.TryGetValue(key, out lastTime) == false)
            lastTime = -3600;

        float nowTime = Time.realtimeSinceStartup;
        float dt = nowTime - lastTime;
        // A locked call does not refresh the stamp, so the window runs from the last passing call:
        // with lockTime 1, calls at 10.0, 10.5 and 11.2 return false, true, false.
        if (dt < lockTime)
            return true;

        _timeLockList[key] = Time.realtimeSinceStartup;
        return false;
    }

    public static void ResetTimeLock(this string key)
    {
        // Only restarts the window for keys already seen; an unknown key stays unlocked.
        if (_timeLockList.ContainsKey(key))
        {
            _timeLockList[key] = Time.realtimeSinceStartup;
        }
    }

    // 控制台输出
    public static void logConsole(this object obj, Color color = default(Color), bool cls = false)
    {
        DebugConsole.log(obj, color, cls);
    }

    public static void delayCall(this MonoBehaviour obj, Action func, float delayTime)
    {
        if (func == null || obj == null)
            return;

        // A zero delay runs func synchronously before returning.
        if (delayTime == 0)
        {
            func();
            return;
        }

        var timer = 0;
        // Tweens a throwaway int from 0 to 1 purely as a timer, so the delay is driven by DOTween
        // rather than a coroutine on obj.
        DOTween
            .To(()=> timer, x => timer = x, 1, delayTime)
            .OnComplete(() =>
            {
                // Unity's overloaded null check is true once obj is destroyed, which skips func
                // after the owner is gone.
                if (obj == null)
                {
                    return;
                }
                func();
            });
    }

    static IEnumerator coDelayCall(Action func, float delayTime)
    {
        // Waits delayTime seconds of scaled time, then runs func.
        yield return new WaitForSeconds(delayTime);
        func();
    }

    /// <summary>
    /// An int argument picks this frame-based overload and a float one the time-based one, so
    /// delayCall(f, 2) waits two frames while delayCall(f, 2f) waits two seconds. The coroutine
    /// runs on obj, so it stops if obj is destroyed or deactivated.
    /// </summary>
    public static void delayCall(this MonoBehaviour obj, Action func, int frameNum = 1)
    {
        if (func == null)
            return;

        obj.StartCoroutine(coDelayCallFrame(func, frameNum));
    }

    static IEnumerator coDelayCallFrame(Action func, int frameNum)
    {
        // Zero or negative counts become one frame; each yield return null resumes next frame, so
        // frameNum 3 runs func three frames later.
        if (frameNum <= 0)
            frameNum = 1;
        for (int i = 0; i < frameNum; i++)
        {
            yield return null;
        }
        func();
    }

    // G A R B A G E   C O L L E C T

    static Dictionary<GameObject, object> _userDataDict = new Dictionary<GameObject, object>(128);
    // gc 
    public static void gc()
    {
        // Iterates a copy because removing from _userDataDict during enumeration would throw;
        // destroyed GameObjects compare equal to null through Unity's operator, so their entries
        // are dropped here.
        Dictionary<GameObject, object> bak = new Dictionary<GameObject, object>(_userDataDict);
        foreach (var pair in bak)
        {
            if (pair.Key == null)
            {
                _userDataDict.Remove(pair.Key);
            }
        }

    }

    public static T getUserdata<T>(this GameObject obj, T defVal)
    {
        object val;
        // Without an entry for obj, defVal is returned; stored values convert as in getVal<T> on
        // object arrays, and failures also return defVal.
        if (_userDataDict.TryGetValue(obj, out val) == false)
            return defVal;

        try
        {
            switch (Convert.GetTypeCode(val))
            {
                default:
                    return (T)Convert.ChangeType(val, defVal.GetType());

                case TypeCode.Empty:
                case TypeCode.Object:
                    return (T)val;
            }
        }
        catch
        {
            return defVal;
        }
    }

    /// <summary>
    /// Returns the stored object unconverted.
    /// </summary>
    public static object getUserdata(this GameObject obj, object defVal)
    {
        object val;
        if (_userDataDict.TryGetValue(obj, out val) == false)
            return defVal;

        return val;
    }

    public static void setUserdata(this GameObject obj, object val)
    {
        // Overwrites any earlier value; the entry keeps obj referenced until gc() runs after obj
        // is destroyed.
        _userDataDict[obj] = val;
    }

    // UI set color
    public static void setAlpha(this Graphic graphic, float a)
    {
        // Graphic.color is a struct property, so the copy is edited and written back.
        Color c = graphic.color;
        c.a = a;
        graphic.color = c;
    }

    // array init
    public static void init<T>(this T[] list, T val)
    {
        // Every slot gets the same val; for reference types all slots share one instance.
        for (int i = 0; i < list.Length; i++)
            list[i] = val;
    }


    // destroy gameobject
    public static void destroy(this GameObject obj)
    {
        GameObject.Destroy(obj);
    }

    // set gui text
    public static void setLabel(this GameObject obj, string key, string val)
    {
        // key is a child name or slash-separated path; a missing child or one without Text leaves
        // everything unchanged.
        Transform tr = obj.transform.Find(key);
        if (tr == null)
            return ;

        Text text = tr.GetComponent<Text>();
        if (text == null)
            return ;

        text.text = val;
    }

    // color
    public static void parseWithoutA(this Color newColor, ref Color targetColor)
    {
        // Near-black input (every channel under 0.005) counts as no color and leaves targetColor
        // untouched; otherwise RGB is copied and alpha kept, so (1,0.5,0,0.2) into (0,0,0,0.8)
        // gives (1,0.5,0,0.8).
        if (newColor.r < 0.005f && newColor.g < 0.005f && newColor.b < 0.005f)
            return;

        targetColor.r = newColor.r;
        targetColor.g = newColor.g;
        targetColor.b = newColor.b;
    }

    public static Color getScoreColor(this GameObject itemObj)
    {
        var item = itemObj.GetComponent<ItemManager>();
        if (item == null)
            return Vals.Inst._floatScoreColors[0];

        var color = item.m_Color;
        // The enum's integer value picks the slot: 7 becomes 4, anything above 6 becomes 0, and an
        // index past the end of _floatScoreColors also falls back to 0, so value 5 with a
        // four-entry array gives slot 0.
        int color_index = (int)color;
        if (color_index == 7) color_index = 4;
        if (color_index > 6)
            color_index = 0;

        if (color_index > Vals.Inst._floatScoreColors.Length - 1)
            return Vals.Inst._floatScoreColors[0];

        return Vals.Inst._floatScoreColors[color_index];
    }

    // Enum 长度
    static Dictionary<Type, Dictionary<int, int>> _enumInfoBuf = new Dictionary<Type, Dictionary<int, int>>(32);

    /// <summary>
    /// Builds once per enum type a map from each member's integer value to its position in
    /// Enum.GetValues order, which sorts by value, so {A=1,B=5,C=9} maps 1→0, 5→1, 9→2; aliases
    /// sharing a value collapse into one key.
    /// </summary>
    static Dictionary<int, int> getEnumInfo(Type eType)
    {
        Dictionary<int, int> data;
        if(_enumInfoBuf.TryGetValue(eType, out data) == false)
        {
            Array arr = Enum.GetValues(eType);
            data = new Dictionary<int, int>(arr.Length);
            for (int i = 0; i < arr.Length; i++)
            {
                data[(int)arr.GetValue(i)] = i;
            }
            _enumInfoBuf[eType] = data;
        }

        return data;
    }


    /// <summary>
    /// 枚举类型的长度
    /// </summary>
    /// <param name="e">枚举值</param>
    /// <returns>int</returns>
    public static int enumCount(this Enum e)
    {
        Type eType = e.GetType();
        var einfo = getEnumInfo(eType);
        // Counts distinct values, so aliases are counted once.
        return einfo.Count;
    }

    /// <summary>
    /// 获取枚举变量的 [从0开始] 的索引
    /// </summary>
    /// <param name="e">枚举值</param>
    /// <returns>int</returns>
    public static int enumIndex(this Enum e)
    {
        Type eType = e.GetType();
        var einfo = getEnumInfo(eType);
        if (einfo.Count < 1)
            return -1;

        // A value that is not a declared member, such as 3 in an enum declaring only 1, 5 and 9,
        // is missing from the map and throws KeyNotFoundException.
        return einfo[Convert.ToInt32(e)];
    }

    // TIMER

    // 计算 2 次计时器间的运行时间
    static Dictionary<string, float> _dTimeList = new Dictionary<string, float>(16);
    public static void timeStart(this string key)
    {
        // realtimeSinceStartup ignores Time.timeScale; starting the same key again overwrites the
        // earlier start.
        _dTimeList[key] = Time.realtimeSinceStartup;
    }

    public static float timeEnd(this string key)
    {
        float startTime;
        // A key never started leaves startTime at 0, so the result is the time since app start;
        // the entry is kept, so repeated timeEnd calls measure from the same start.
        _dTimeList.TryGetValue(key, out startTime);

        float sub = Time.realtimeSinceStartup - startTime;
        logConsole(sub);
        return sub;
    }

    public static void setChildrenActive(this GameObject obj, bool b)
    {
        Transform tr = obj.transform;
        for (int i = 0, c = tr.childCount; i < c; i++)
        {
            Transform child = tr.GetChild(i);
            // Only direct children are touched, and SetActive is skipped where the state already
            // matches.
            if (child.gameObject.activeSelf != b)
                child.gameObject.SetActive(b);
        }
    }

    public static void SetFont(this Text text)
    {
        // When M_Functions.m_GameLanguage is 0 the text is also nudged up by a tenth of its font
        // size, so a size-40 label moves 4 units; the shift adds to the current position, so a
        // second call moves it again.
        text.font = LanguageManager.GetInstance().GetGameFont();
        if (text.GetComponent<RectTransform>() != null && M_Functions.m_GameLanguage == 0)
        {
            text.GetComponent<RectTransform>().anchoredPosition += Vector2.up * text.fontSize * .1f;
        }
    }
    public static void SetFont(this MonoBehaviour obj)
    {
        // Includes obj's own Text and active descendants, since GetComponentsInChildren skips
        // inactive objects by default.
        var textes = obj.GetComponentsInChildren<Text>();
        for (int i = 0, c = textes.Length; i < c; i++)
        {
            textes[i].font = LanguageManager.GetInstance().GetGameFont();
            if (textes[i].GetComponent<RectTransform>() != null && M_Functions.m_GameLanguage == 0)
            {
                textes[i].GetComponent<RectTransform>().anchoredPosition += Vector2.up * textes[i].fontSize * .1f;
            }
        }
    }

    // level hard
    public static Dictionary<int,bool> HardTags = new Dictionary<int, bool>();

    public static bool isHardLevel(this int level)
    {
        // Returns false for every level.
        return false;
    }

    public static GuiEvt onGui(this GameObject obj)
    {
        // Reuses an existing GuiEvt so repeated calls add handlers to one component.
        GuiEvt evt = obj.GetComponent<GuiEvt>();
        if(evt == null)
            evt = obj.AddComponent<GuiEvt>();

        return evt;
    }


}

/// <summary>
/// Each override forwards its EventSystem callback to the matching C# event with this gameObject as
/// sender, doing nothing when no handler is attached; base methods are not called, so entries in
/// EventTrigger's own trigger list do not run.
/// </summary>
public class GuiEvt : EventTrigger
{

    public event Action<GameObject, PointerEventData> dragStart;
    public event Action<GameObject, PointerEventData> drag;
    public event Action<GameObject, PointerEventData> drop;
    public event Action<GameObject, PointerEventData> dragEnd;
    public event Action<GameObject, PointerEventData> click;
    public event Action<GameObject, PointerEventData> clickDown;
    public event Action<GameObject, PointerEventData> enter;
    public event Action<GameObject, PointerEventData> exit;
    public event Action<GameObject, PointerEventData> clickUp;
    public event Action<GameObject, PointerEventData> scroll;
    public event Action<GameObject, BaseEventData> select;
    public event Action<GameObject, BaseEventData> updateSelected;


    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (dragStart != null)
            dragStart(gameObject, eventData);

    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (drag != null)
            drag(gameObject, eventData);
    }
    public override void OnDrop(PointerEventData eventData)
    {
        if (drop != null)
            drop(gameObject, eventData);
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (dragEnd != null)
            dragEnd(gameObject, eventData);
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (click != null)
            click(gameObject, eventData);
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (clickDown != null)
            clickDown(gameObject, eventData);
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (enter != null)
            enter(gameObject, eventData);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (exit != null)
            exit(gameObject, eventData);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (clickUp != null)
            clickUp(gameObject, eventData);
    }
    public override void OnScroll(PointerEventData eventData)
    {
        if (scroll != null)
            scroll(gameObject, eventData);
    }
    public override void OnSelect(BaseEventData eventData)
    {
        if (select != null)
            select(gameObject, eventData);
    }
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (updateSelected != null)
            updateSelected(gameObject, eventData);
    }
}
