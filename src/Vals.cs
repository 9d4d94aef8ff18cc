/*
 * Holds tuning data: serializable helper types for ranges, sprite sets, ad gift packs and sound
 * clips, plus Vals, which exposes inspector-set values through a lazily loaded singleton.
 * Vals.Inst loads the "LevelRes/Vals" prefab from Resources on first use and returns the Vals
 * component on that asset without instantiating it, throwing if the prefab is absent.
 */
using System;
using CommonCode;
using UnityEngine;

[Serializable]
public class ValMinMax
{
    public ValMinMax(float min, float max)
    {
        _min = min; _max = max;
    }

    public float RandVal { get { return UnityEngine.Random.Range(_min, _max); } }
    /// <summary>
    /// Integer Random.Range excludes its maximum, so the +1 makes _max inclusive after truncation:
    /// min 1.7 and max 3.2 give Range(1, 4), returning 1, 2 or 3.
    /// </summary>
    public int RandValI { get { return UnityEngine.Random.Range((int)_min, (int)_max + 1); } }
    /// <summary>
    /// Dis goes negative when _min exceeds _max, as with _mapImgScale (2, 0) giving -2.
    /// </summary>
    public float Dis { get { return _max - _min; } }

    public float _min;
    public float _max = 1;
}

[Serializable]
public class BatSprCfg
{
    public M_ItemColor _color;
    public Sprite _sprBase;
    public Sprite[] _sprList;
}

[Serializable]
public class AdsGiftPack
{
    public int _level;
    public bool _hammer;
    public bool _hand;
    public bool _rocket;
    public bool _mirror;
    public bool _hat;
    public bool _gold;
    public bool _unlimitedlife;

    public System.Collections.Generic.List<int> getGiftList()
    {
        var giftList = new System.Collections.Generic.List<int>();
        // Each enabled flag adds a fixed gift id from 0 to 6, in flag order.
        if (_hammer)
            giftList.Add(0);
        if (_hand)
            giftList.Add(1);
        if (_rocket)
            giftList.Add(2);
        if (_mirror)
            giftList.Add(3);
        if (_hat)
            giftList.Add(4);
        if (_gold)
            giftList.Add(5);
        if (_unlimitedlife)
            giftList.Add(6);

        // Only a selection of two or three gifts is kept; any other count is replaced by three
        // distinct random ids, made by deleting random entries from 0..6 until three remain, so
        // they stay in ascending order. A pack with one flag set, for example, yields a random
        // trio.
        if (giftList.Count < 2 || giftList.Count > 3)
        {
            giftList = new System.Collections.Generic.List<int>(new int[] { 0, 1, 2, 3, 4,5,6 });
            var getNum = 3;
            while (giftList.Count > getNum)
            {
                var index = UnityEngine.Random.Range(0, giftList.Count);
                giftList.RemoveAt(index);
            }
        }
        return giftList;
    }
}

[Serializable]
public class SndCfg
{
    public RefAudioClip _btnClick;
    public RefAudioClip _levelEnd;
    public RefAudioClip _sndHammer;
    public RefAudioClip _sndMagicRod;
    public RefAudioClip _sndAlien;

    public RefAudioClip _sndThrowGold;
    public RefAudioClip _sndFlyGold;
    public RefAudioClip _sndStarGet;

    public RefAudioClip _Voice_Haha;
    public RefAudioClip _Voice_CollectJungle;
    public RefAudioClip _Voice_OpenGift;
    public RefAudioClip _GetItemReward;

    public RefAudioClip _candyShow;
    public RefAudioClip _candySwitch;
    public RefAudioClip _uiLevelEnd;
    public RefAudioClip _uiPopupEnd;
    public RefAudioClip _uiPopupShow;
}

public class Vals : MonoBehaviour
{
    private static Vals _inst;
    public static Vals Inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject vPfb = Resources.Load<GameObject>("LevelRes/Vals");
                if (vPfb == null)
                    throw new UnityException("no Vals pfb");
                _inst = vPfb.GetComponent<Vals>();
            }

            return _inst;
        }
    }

    // gen
    public bool _clearSave;
    public int _totalLevelCount;
    /// <summary>
    /// Static fields are not serialized by Unity, so these counters start at 0 each run and are not
    /// stored on the prefab.
    /// </summary>
    public static int _playTimes;

    public static int _menuClickTimes;
    // map vals
    public AnimationCurve _defCurve;

    public AnimationCurve _mapImgCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
    public ValMinMax _mapImgScale = new ValMinMax(2f, 0);
    public ValMinMax _mapImgScaleRange = new ValMinMax(0, 2800f);

    public float _mapCloudDis = 400f;
    public float _mapCloudRandX = 1024;
    public float _mapCloudPosCurve = 6;

    public ValMinMax _mapCloudBackRange = new ValMinMax(512, 1024);
    public AnimationCurve _mapCloudFadeCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
    public float _mapCloudRandImgRate = 0.5f;

    public RefGameObject _lockClouds;

    public float _initStepOffect = 1024f;
    [SerializeField]
    private BatSprCfg[] _batSprCfg;
    [SerializeField]
    private RefGameObject _map_1;

    public float _mapScrollSpeed = 1f;
    public float _maxEndLightlingTime = 1f;
    public int _adVideoMax = 5; // 广告预加载数量

    public BatSprCfg getBatSprCfg(M_ItemColor color)
    {
        BatSprCfg[] sprList = _batSprCfg;
        BatSprCfg cfg = null;
        // Returns the first config whose _color matches and throws UnityException when none does.
        for (int i = 0; i < sprList.Length; i++)
        {
            if (color == sprList[i]._color)
            {
                cfg = sprList[i];
                break;
            }
        }
        if (cfg == null)
            throw new UnityException("no spr cfg : " + color);

        return cfg;
    }

    public float _adsVideoAwardDelay;
    public float _changeSceneAniScale;

    public int _giftStartLevel;
    public int _giftGoldLevel;
    public int _spOfferLevel;

    public Sprite[] _bookSpr;

    public AdsGiftPack[] _adsGiftPacks;

    public Color[] _floatScoreColors;

    public SndCfg _sndList;

    public Rect _adIconRect;
    
    
}
