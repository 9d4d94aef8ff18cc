/*
 * Builds and runs a vertically scrolling level map: Start lays out one button per level on
 * randomly placed background clouds, then Update switches the background and curtain graphics as
 * the view scrolls. After a level is won, Start chains the optional popup, the task flow and
 * TaskPopupShowEnd into OpenNextLevel, which moves a Spine joker and then StepToNextLevel, which
 * moves the step marker, lifts lock clouds and opens gifts. The flags isGoingNextLevel,
 * _isJokerAni, _inDraging and isMapLocked are shared by these coroutines and the tap and drag
 * handlers. They block input while an animation runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using CommonCode;
using Spine.Unity;

/// <summary>
/// Scene singleton; _inst is set in Awake, so the static accessors below work only after Awake has
/// run.
/// </summary>
public class MapsManager : MonoBehaviour {

    [SerializeField]
    private Transform _glbScaleTrans;
    [SerializeField]
    private Transform _viewRootTrans;
    [SerializeField]
    private ScrollRect _scrollRect;

	public GameObject m_PopupCanvas;
	public GameObject m_Popup_Fabulous;
    public GameObject _packInMap;
    public GameObject Task_Icon;
    public GameObject Step;
    public GameObject SpecialOffer;
    private GameObject m_loadingImg;

	private bool isTurnNext = false;
	private int mapIndex=1;
	private int preLevelInMap=1;
    private GameObject m_CollegePickUI;
    private bool isWaitToUnlockMap = false;
  
    private bool isPopupOpened = false;
    private GameObject ScreenShot;

    /// <summary>
    /// Fixed star, image and text colours, stored as 0–255 bytes or as 0–1 floats with 0.7 alpha.
    /// </summary>
    private Color m_PositiveColor_star = new Color32(0xff, 0xff, 0xff, 0xff);
    private Color m_NegativeCilor_star = new Color32(0x37, 0x25, 0xbf, 0x7a);
    private Color m_PositiveColor_image = new Color32(0xb5, 0x10, 0xd3, 0xff);
    private Color m_PositiveColor_text = new Color32(0xc0, 0xff, 0x00, 0xff);
    private Color m_NegativeColor_image = new Color(0x15 / 255f, 0x99 / 255f, 0xb5 / 255f, 0.7f);
    private Color m_NegativeColor_text = new Color(0x81 / 255f, 0xcc / 255f, 0xb8 / 255f, 0.7f);

    /// <summary>
    /// Step marker position and the wait value used around level stepping.
    /// </summary>
    private float waitToTurnNext = 5.0f;
    private Vector3 stepPos = new Vector3(-137, 112);

    /// <summary>
    /// Parallel lists: entry i of m_PackGameObjects belongs to entry i of m_PackAdsID, so both must
    /// be added to and removed from together.
    /// </summary>
    private ArrayList m_PackGameObjects = new ArrayList();
    private ArrayList m_PackAdsID = new ArrayList();

    private List<Map_BgCloud> bgCloudList = new List<Map_BgCloud>();

    [SerializeField]
    private int _randSeed = 66;
    [SerializeField]
    private float _styleChangeDis = 256;

    /// <summary>
    /// Scroll distance over which one map style fades into the next; half of it is added to each
    /// split line when the fades are built.
    /// </summary>
    public static float rChangeDis {
        get {
            return _inst._styleChangeDis;
        }
    }

    public static Transform rCloudsRoot {
        get {
            return _inst._cloudsRootTrans;
        }
    }

    [SerializeField]
    private Transform _cloudsRootTrans;

    /// <summary>
    /// Lock clouds in the order they were created, from bottom to top; StepToNextLevel always
    /// consumes the front entry.
    /// </summary>
    private List<GameObject> _lockClouds = new List<GameObject>(16);
    [SerializeField]
    private GameObject _btnLevelPfb;

    [SerializeField]
    private Map_GiftJoker _giftJoker;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation _giftBoxAnim;

    [SerializeField]
    private Transform _cloudEnd;
	
    [SerializeField]
    private GameObject _giftFlyGold;
    [SerializeField]
    private AnimationCurve _TaskIconIn;
    [SerializeField]
    private AnimationCurve _giftFlyGoldCurve;
    [SerializeField]
    private Vector3 _giftFlyGoldOffset;

    [SerializeField]
    private MapStyle[] _mapStyles;

	[SerializeField]
	private Graphic[] _bgList;
	[SerializeField]
	private Graphic[] _curtainList;
	/// <summary>
	/// _fadeList holds one fade per 30-level segment; _runFadeList and _activeGraphicList are
	/// rebuilt every frame in Update from the current scroll position.
	/// </summary>
	private List<MapStyle_Fade> _fadeList = new List<MapStyle_Fade>(16);
	private List<MapStyle_Fade> _runFadeList = new List<MapStyle_Fade>(2);
	private HashSet<Graphic> _activeGraphicList = new HashSet<Graphic>();

    [SerializeField]
    private GameObject Go_Task;

    [SerializeField]
    private GameObject DailyBonus;

    [SerializeField]
    private Sprite CloudEnd_CN;

    public Transform m_Cloud_Panel;
    public Transform m_Cloud_Pool;

    private RectTransform _viewRectTrans;
    private float Scroll_Y;
    private AdsGiftPack resGift;
    private bool isMapLocked;
    private GameObject m_packGo;
    private float scrollY;

    [SerializeField]
    private Image m_HeadImg;

    /// <summary>
    /// Levels per map segment: each segment has its own map style, sorting order, split line and
    /// lock cloud.
    /// </summary>
    static readonly int _cloudSegLen = 30;
    /// <summary>
    /// Index of the first hidden level button; set from the total here, then recomputed in
    /// initBtnLevels.
    /// </summary>
    int lastShowBtnIndex;

	public static MapsManager _inst;

    // Use this for initialization
    void Awake()
    {
		// Set before anything else, because the static properties and other code read MapsManager
		// through _inst.
		_inst = this;

		lastShowBtnIndex = Vals.Inst._totalLevelCount;
        // Puts the joker two sorting steps above the highest cloud order; with 150 levels it gets
        // (5+1)*2+2 = 14, and the clouds get 12, 10, … down from orderLen.
        _giftJoker.GetComponent<MeshRenderer>().sortingOrder = ((Vals.Inst._totalLevelCount / _cloudSegLen + 1) << 1) + 2;
        _giftJoker.gameObject.SetActive(false);

        var m_tPlayData = Glb<Aux_UnityAndroid>.Inst;

        Vals._menuClickTimes = 0;
        if (M_GameData.CheckFreeTurnReward())
        {
            Instantiate(DailyBonus, Vector2.zero, Quaternion.identity);
        }
        if (M_Functions.isAdsSelfShow)
        {
            M_Functions.isAdsSelfShow = false;
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PlayGameAfterAdsSelf);

        }
		// Clears the hard-level flag after a short delay instead of immediately, so it is still
		// set during the rest of this frame.
		this.delayCall(() => {
            M_Functions.isHardLevel = false;
        }, 0.01f);
    }

	/// <summary>
	/// Order matters: initBtnLevels must fill _btnLevelTransList before the task icon and
	/// checkAndShowJoker index into it.
	/// </summary>
	void Start () {

        if (M_Functions.m_GameLanguage == 0)
        {
            _cloudEnd.GetComponent<Image>().sprite = CloudEnd_CN;
            _cloudEnd.GetComponent<Image>().SetNativeSize();
        }

        if (Vals.Inst._clearSave)
        {
            PlayerPrefs.DeleteAll();
        }
        var m_tPlayData = Glb<Aux_UnityAndroid>.Inst;
        m_tPlayData.hideAdNative();
        UIMovement.GetInstance();
        M_GameData.CheckPreitem();
        mapIndex = M_GameData.getMapIndex();
        ArrayList m_levelInMap = M_GameData.ReadMapLevels((M_FightMaps)mapIndex);
        initBtnLevels();
        preLevelInMap = M_GameData.getPreLevelInMap(mapIndex);
        var m_canvas = (GameObject)Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity);
        m_canvas.GetComponent<LoadingManager>().endLoading();
        ScreenShot = transform.Find("Scaler").Find("ScreenShot").gameObject;
        // When no new level is being opened the joker is placed at once; otherwise OpenNextLevel
        // positions it later through TaskPopupShowEnd.
        if (!M_GameData.getIsOpenNewLevel())
        {
            checkAndShowJoker(M_GameData.getLastLevel());
        }
        if (M_GameData.IsTaskIconShow)
        {
            Task_Icon.SetActive(true);
            Task_Icon.transform.localScale = Vector2.one; ;
            // The task icon sits above the fifth level button and is parented to that button's
            // cloud, so it scrolls with the map.
            Task_Icon.transform.SetParent(_btnLevelTransList[4].parent.parent);
            Task_Icon.transform.position = _btnLevelTransList[4].position + new Vector3(0,50);
            Task_Icon.transform.DOPunchRotation(new Vector3(0, 0, 6), 2, 2, 1).SetLoops(-1);
            
        }
        if (M_GameData.IsTaskOpen)
        {
            m_taskManager = Instantiate(Go_Task).GetComponent<TaskManager>();
            m_taskManager.InitCallBacks(TaskPopupShowEnd, null);
            // If the task popup has not been shown today, the auto next-level popup is cancelled
            // so that the task popup can appear first.
            if (!M_GameData.IfHasShowTaskToday)
            {
                M_GameData.setTurnNextLevel(false);
            }
        }
        isTurnNext = M_GameData.getTurnNextLevel();
        // Either the popup is shown or FabulousClose runs at once, so the task, joker and step
        // chain still starts.
        if (M_GameData.GetIsReadyToShowFabulous())
        {
            Instantiate(m_Popup_Fabulous, Vector2.zero, Quaternion.identity);
        }
        else{
            FabulousClose();
        }
        InitHeadImg();
	}

    /// <summary>
    /// Called when the daily bonus popup closes; shows the task popup one second later if it has
    /// not been shown today.
    /// </summary>
    public void DailyBonusClose()
    {
        if (!M_GameData.IfHasShowTaskToday && m_taskManager!=null)
        {

            this.delayCall(() =>
            {
                m_taskManager.FirstShowToday();
            }, 1.0f);
        }
    }

	/// <summary>
	/// Shows task progress when there are pending request changes; this uses m_taskManager, which
	/// only exists when IsTaskOpen was set in Start. Otherwise it goes straight to TaskShowEnd.
	/// </summary>
	public void FabulousClose()
	{
		if(SG_TaskManager.GetInstance().ListRequestChange.Count>0){
            m_taskManager.TaskProcessShow();
            
		}else{
			TaskShowEnd();
		}
	}
	/// <summary>
	/// With a completed task the first-show popup opens after 0.55 s; otherwise the chain continues
	/// to TaskPopupShowEnd.
	/// </summary>
	public void TaskShowEnd(bool hasTaskComplete = false){
        if (hasTaskComplete)
        {
            this.delayCall(()=> {
                m_taskManager.FirstShowToday();
            },0.55f);
        }
        else
        {
            TaskPopupShowEnd();
        }
	}
    /// <summary>
    /// End point of the popup chain; the level-step animation starts only when a new level has just
    /// been opened.
    /// </summary>
    public void TaskPopupShowEnd(){
        if (M_GameData.getIsOpenNewLevel())
        {
            StartCoroutine(OpenNextLevel());
        }
    }

    List<Transform> _btnLevelTransList;
    /// <summary>
    /// Lays out every level button, the clouds that carry them, the lock clouds, the per-segment
    /// fades, the step marker, the scroll height and the initial scroll position.
    /// </summary>
    void initBtnLevels()
	{
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragStart += onScrollDragStart;
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragEnd += onScrollDragEnd;
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).drag += onScrollDrag;

        // A fixed seed makes cloud choice, side and extra-cloud placement the same on every run,
        // so buttons keep their positions between scene loads.
        UnityEngine.Random.InitState(8);
		int levelCount = Vals.Inst._totalLevelCount - 1;

		//已经走到页面 的 最终 通关关卡
		int stayLevel = M_GameData.getLastLevel()-1;
		
        if(stayLevel > levelCount){
			stayLevel = levelCount;
		}

		int gotoLevel = stayLevel;

		if(M_GameData.getIsOpenNewLevel()){
			stayLevel -= 1;
		}

        bgCloudList = new List<Map_BgCloud>(Vals.Inst._totalLevelCount / 3);
        GameObject preBgCloudPfb = null;
        Map_BgCloud curBgCloud = null;
        // slotCap is the highest level index the current cloud can hold, and cloudSlotStart is the
        // level index of its first attach point.
        int slotCap = -1;
        int cloudSlotStart = -1;
        float cloudStartY = 0;

        // Sorting-order base: two orders per segment plus two, so segment 0 gets the highest order
        // and each later segment is two lower.
        int orderLen = ((Vals.Inst._totalLevelCount / _cloudSegLen + 1) << 1);
        bool exDir = UnityEngine.Random.Range(0, 2) == 1;
        List<float> splitLinesY = new List<float>(16);
        // Returns the attach point for a level index and creates a new cloud whenever the index
        // passes slotCap. It must be called with consecutive indexes from 0, because the attach
        // point is taken as index minus cloudSlotStart.
        Func<int, Transform> putCloudSlot = (index) => {
			if(index > slotCap){

                // The map style changes every 30 levels and cycles through _mapStyles; index 65
                // uses style 2 % length.
                var mapStyleIndex = (index / _cloudSegLen) % _mapStyles.Length;
				var ms = _mapStyles[mapStyleIndex];

				// A segment boundary is handled only when a new cloud starts exactly on a multiple
				// of 30, and only within 30 levels of the last level; with lastLevel 12, index 30
				// qualifies (18 < 30) and index 60 does not.
				if(index > 0 && index % _cloudSegLen == 0 && index - M_GameData.getLastLevel() < 30){
                    var splitY = cloudStartY + Vals.Inst._mapCloudDis - 120;

                    // Lock clouds are created only for boundaries the player has not passed, but a
                    // split line is recorded for every handled boundary.
                    if(index > stayLevel)
                    {
                        var lockCloud = Instantiate(Vals.Inst._lockClouds.loaded);
                        var lockCloudTrans = lockCloud.transform;
                        lockCloudTrans.SetParent(_cloudsRootTrans);
                        lockCloudTrans.localPosition = new Vector3(0, splitY);
                        lockCloud.name = string.Format("lock_{0}", _lockClouds.Count);


                        //set the skin
                        var cloudIndex = (index / _cloudSegLen) + 1;
                        string platformName = "BBT";
                        switch (cloudIndex)
                        {
                            case 2:
                                platformName = "GZ";
                                break;
                            case 3:
                                platformName = "Macaron";
                                break;
                            case 4:
                                platformName = "dog";
                                break;
                            case 5:
                                platformName = "BG";
                                break;
                            case 6:
                                platformName = "ZD";
                                break;
                            case 7:
                                platformName = "ND";
                                break;
                            case 8:
                                platformName = "BK";
                                break;
                            case 9:
                                platformName = "FC";
                                break;
                            case 10:
                                platformName = "DG";
                                break;
                            case 11:
                                platformName = "BG";
                                break;
                            case 12:
                                platformName = "CD";
                                break;
                            case 13:
                                platformName = "BBT";
                                break;
                            case 14:
                                platformName = "box";
                                break;
                            case 15:
                                platformName = "Macaron";
                                break;
                            default:
                                break;
                        }
                        var _lockSkin = lockCloud.GetComponentInChildren<SkeletonAnimation>();
                        _lockSkin.skeleton.SetSkin(platformName);


                        _lockClouds.Add(lockCloud);
                    }
                    splitLinesY.Add(splitY - 256);

                }



				// Removes the previously used prefab from this style's choices, so two clouds in a
				// row do not use the same prefab when the style has others.
				var bgCloudPfbList = new List<GameObject>(ms._bgCloudPfbs);
                bgCloudPfbList.Remove(preBgCloudPfb);

                var bgCloudPfb = Common_Expand.randGet(bgCloudPfbList);
                preBgCloudPfb = bgCloudPfb;
				var bgCloud = Instantiate(bgCloudPfb);

                var bgCloudTrans = bgCloud.transform;

                bgCloudTrans.SetParent(_cloudsRootTrans);
                // Each newer, higher cloud becomes the first child, so it is drawn behind the
                // clouds created before it.
                bgCloudTrans.SetAsFirstSibling();
                
                curBgCloud = bgCloud.GetComponent<Map_BgCloud>();

                // Adds this cloud's attach-point count; starting from -1, a first cloud with 3
                // points holds indexes 0–2.
                slotCap += curBgCloud.getAttachPtCount();
                cloudSlotStart = index;

                // Clouds stack upward by _mapCloudDis; horizontally each one is offset by between
                // half and all of _mapCloudRandX, to a random side.
                var cloudY = cloudStartY + Vals.Inst._mapCloudDis;
                cloudStartY = cloudY;

                var randSign = UnityEngine.Random.Range(0, 2) == 1 ? 1.0f : -1.0f;
                bgCloudTrans.localPosition = new Vector3(randSign * UnityEngine.Random.Range(Vals.Inst._mapCloudRandX * 0.5f, Vals.Inst._mapCloudRandX), cloudY);

                curBgCloud.SetStartPos();

				// With orderLen 12, a cloud in segment 0 gets order 12 and one in segment 4 gets
				// order 4.
				var order = orderLen - (index / _cloudSegLen) * 2;
                curBgCloud.initMapStyle(ms, order);
                bgCloudList.Add(curBgCloud);

                if (ms._exCloudPfbs.Length > 0)
                {
                    var exCloudPfb = Common_Expand.randGet(ms._exCloudPfbs);
                    var exCloud = Instantiate(exCloudPfb);
                    var exCloudTrans = exCloud.transform;
                    exCloudTrans.SetParent(bgCloudTrans);
                    exCloudTrans.SetAsFirstSibling();
                    exCloudTrans.localPosition = new Vector3(exDir ? ms._exOffsetX.RandVal : -ms._exOffsetX.RandVal, 0, 0);
                    // Extra clouds alternate sides from one cloud to the next.
                    exDir = !exDir;
                }
			}
			var level = index;
			var pastCloudIndex = (level - cloudSlotStart);

			return curBgCloud.getAttachPt(pastCloudIndex);
        };

        Transform gotoSlot = null;
		Transform lastZLockSlotRoot = null;

		// Segment that holds the reached level.
		int gotoIndexInCloud = gotoLevel / _cloudSegLen;

        _btnLevelTransList = new List<Transform>(Vals.Inst._totalLevelCount);
		for(int i = 0; i < Vals.Inst._totalLevelCount; ++i){
			var levelBtn = Instantiate(_btnLevelPfb);
			var transform = levelBtn.transform;
			_btnLevelTransList.Add(transform);

			var slotRoot = putCloudSlot(i);

			transform.SetParent(slotRoot);
			(transform as RectTransform).anchoredPosition = Vector2.zero;

			// Remembers the cloud holding the last button of the reached level's segment (i =
			// 30g+29); it bounds the scroll height below. gotoSlot is the fallback when no such
			// button exists.
			if(lastZLockSlotRoot == null && ((i + 1) / _cloudSegLen) > gotoIndexInCloud){
				lastZLockSlotRoot = slotRoot.parent;
			}
			else if(i == gotoLevel){
				gotoSlot = slotRoot.parent;
            }

            Map_BtnLevel scpLevelBtn = levelBtn.GetComponent<Map_BtnLevel>();
            scpLevelBtn.rwIndex = i;
            scpLevelBtn.rwOnCloud = curBgCloud;
			Common_Expand.onGui(levelBtn).click += onBtnLevel;
			Common_Expand.onGui(levelBtn).drag += onBtnLevelDrag;
			Common_Expand.onGui(levelBtn).dragStart += onBtnLevelDragStart;
			Common_Expand.onGui(levelBtn).dragEnd += onBtnLevelDragEnd;

            // First hidden button: the start of the segment after the reached one. lastLevel 12
            // with a new level gives (12-1-1)/30*30+30 = 30, so buttons 30 and up stay hidden
            // until StepToNextLevel shows them.
            lastShowBtnIndex = ((M_GameData.getLastLevel() - 1 - M_Functions.BoolToInt(M_GameData.getIsOpenNewLevel())) / _cloudSegLen ) * _cloudSegLen + _cloudSegLen;
            if (i >= lastShowBtnIndex)
            {
                levelBtn.gameObject.SetActive(false);
            }
		}

        int fadeOffset = 0;
        int fadeImgIndex = 0;

        // Builds one fade per segment, choosing background and curtain graphics by the same
        // cycling index as the map styles, so _bgList and _curtainList need at least
        // _mapStyles.Length entries.
        for(int i = 0; i < Vals.Inst._totalLevelCount; i += _cloudSegLen){
			var nextBg = _bgList[fadeOffset];
			var nextCurtain = _curtainList[fadeOffset];

            // Each fade runs from the previous fade's border (the first one from -1000) up to its
            // split line plus half the change distance. With a split at 2000 and 256 it ends at
            // 2128; segments past the recorded split lines never end.
            float fadeFromDis = -1000;
            float fadeToDis = rChangeDis * 0.5f;

            if(fadeImgIndex < splitLinesY.Count){
                fadeToDis += splitLinesY[fadeImgIndex];
            }else{
                fadeToDis = float.MaxValue;
            }

            if(_fadeList.Count > 0){
                fadeFromDis = _fadeList[_fadeList.Count - 1].rBorder;
            }

            var fade = new MapStyle_Fade(nextBg, nextCurtain, fadeFromDis, fadeToDis);
            _fadeList.Add(fade);

            fadeOffset++;
			if(fadeOffset == _mapStyles.Length){
                fadeOffset = 0;
            }
            ++fadeImgIndex;
        }

        Transform _stay = _btnLevelTransList[stayLevel];

        var step = Step.transform;
        // Once every level is cleared the marker sits on the last button; otherwise on the stay
        // button, drawn above its siblings.
        if(M_GameData.getLastLevel() > Vals.Inst._totalLevelCount){
            step.SetParent(_btnLevelTransList[Vals.Inst._totalLevelCount - 1]);
            step.localPosition = Vector3.zero;
        }else{
            step.SetParent(_stay);
            step.localPosition = Vector3.zero;
            Step.transform.SetAsLastSibling();
        }

        float _minMapBlockHeight = 2800;
        float _mapBlockHeight = 4000;

        // The scroll content reaches either the cloud of the current segment's last button plus a
        // margin, or the top of the last cloud plus 1792, whichever is lower.
        float cloudShift = (curBgCloud.transform.localPosition.y + curBgCloud.getHeightHalf()) + 1792;
        if (lastZLockSlotRoot != null) {
            _mapBlockHeight = lastZLockSlotRoot.localPosition.y + lastZLockSlotRoot.GetComponent<Map_BgCloud>().getHeightHalf() + 1945.6f;
            _mapBlockHeight = Mathf.Min(_mapBlockHeight, cloudShift);
        }else{
            _mapBlockHeight = gotoSlot.localPosition.y + gotoSlot.GetComponent<Map_BgCloud>().getHeightHalf() + 1945.6f;
            _mapBlockHeight = Mathf.Min(_mapBlockHeight, cloudShift);
        }

        // Aspect correction: 0 for a 1080x1920 portrait screen; for 1080x2340,
        // (2340/1080/1920*1080-1)*1000 ≈ 218.75 is added. The result is then kept at 2800 or more.
        _mapBlockHeight += (Screen.height * 1.0f / Screen.width / 1920.0f * 1080.0f - 1.0f) * 1000.0f;
        if (_mapBlockHeight < _minMapBlockHeight)
        {
            _mapBlockHeight = _minMapBlockHeight;
        }

		_viewRootTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, _mapBlockHeight+30);
        // The end cloud is attached to the topmost cloud, so it marks the top of the map.
        _cloudEnd.SetParent(curBgCloud.transform);
        _cloudEnd.localPosition = new Vector3(0, 640);
        _cloudEnd.localScale = new Vector3(1.2f, 1.2f, 1);
        _cloudEnd.SetAsFirstSibling();

        // Scrolls so that the stay button's cloud is in view. The offset is clamped to [1400,
        // height-1400], which is never empty because the height is at least 2800.
        float viewOffY = _stay.parent.localPosition.y + _stay.parent.parent.localPosition.y + Vals.Inst._initStepOffect;
        viewOffY = Mathf.Max(1400, viewOffY);
        viewOffY = Mathf.Min(viewOffY, _mapBlockHeight - 1400);
		_viewRootTrans.localPosition = new Vector2(0, -viewOffY);

		// Cloud images get their own fixed seed; afterwards the generator is reseeded from the
		// clock so that later random calls differ between runs.
		UnityEngine.Random.InitState(_randSeed);
        foreach (var cloud in bgCloudList)
        {
            cloud.initRandImg();
        }
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
	}

	/// <summary>
	/// Scroll offset of the content, updated every frame in Update.
	/// </summary>
	public float getScrollY()
	{
		return Scroll_Y;
	}

	/// <summary>
	/// Sets the scale at once, then tweens it to the target.
	/// </summary>
	public void glbScaleAni(float from, float to, float time)
	{
		_glbScaleTrans.localScale = new Vector3(from, from, 1.0f);
		_glbScaleTrans.DOScale(to, time);
	}

    /// <summary>
    /// Creates the special offer popup with its Scaler child hidden.
    /// </summary>
    GameObject openSpecailOffer()
    {
		var so  = GameObject.Instantiate(SpecialOffer, Vector2.zero, Quaternion.identity);
        so.transform.Find("Scaler").gameObject.SetActive(false);
        return so;
    }
    GameObject openPackInMap()
    {
        var packInMap = GameObject.Instantiate(_packInMap, Vector2.zero, Quaternion.identity);
        packInMap.GetComponent<PopupPackInMap>().InitPack();

        return packInMap;
    }
    /// <summary>
    /// Runs after a level is won: it blocks scrolling, places or moves the joker, then starts
    /// StepToNextLevel, which turns scrolling back on.
    /// </summary>
    IEnumerator OpenNextLevel()
    {
        isGoingNextLevel = true;
		_scrollRect.vertical = false;
        var newLevel = M_GameData.getLastLevel();

        // When the new level is a gift level, the joker appears there directly. Levels 2 and
        // gift+1 are left for the jump animation in coGiftJoker; all other levels go through
        // checkAndShowJoker.
        if (newLevel == Vals.Inst._giftStartLevel && M_GameData.getIsOpenNewLevel())
        { 
            showJoker(Vals.Inst._giftStartLevel, true);
        }else if(newLevel == Vals.Inst._giftGoldLevel && M_GameData.getIsOpenNewLevel())
        {
            showJoker(Vals.Inst._giftGoldLevel, true);
        }else if (newLevel == Vals.Inst._spOfferLevel && M_GameData.getIsOpenNewLevel())
        {
            showJoker(Vals.Inst._spOfferLevel, true);
        }
        else if(newLevel!=2&&newLevel!=Vals.Inst._giftStartLevel + 1 && newLevel != Vals.Inst._giftGoldLevel + 1)
        {
            checkAndShowJoker(newLevel);
        }

        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(0.4f);
        if(newLevel == 2 || newLevel == Vals.Inst._giftStartLevel + 1 || newLevel == Vals.Inst._giftGoldLevel + 1)
        {
            yield return coGiftJoker(newLevel);
        }
        StartCoroutine(StepToNextLevel(newLevel));
    }

    bool _isJokerAni = false;
    /// <summary>
    /// Makes the joker hop from the just-reached button to the next gift level. For newLevel 2 and
    /// gift level 6 the buttons at indexes 1–5 are collected; the start and end are removed, the
    /// joker hops to indexes 2 and 4, then lands on 5.
    /// </summary>
    IEnumerator coGiftJoker(int newLevel)
    {
        int endLevel = -1;

        if(newLevel == 2)
        {
            endLevel = Vals.Inst._giftStartLevel;
        }else if(newLevel == Vals.Inst._giftStartLevel + 1)
        {
            endLevel = Vals.Inst._giftGoldLevel;
        }else if(newLevel == Vals.Inst._giftGoldLevel + 1) {
            endLevel = Vals.Inst._spOfferLevel;
        }

        // While this is true, taps and drags on the map are ignored.
        _isJokerAni = true;

        yield return new WaitForSeconds(0.2f);

        _giftJoker.gameObject.SetActive(true);
        

        var jokerStartPos = _btnLevelTransList[newLevel - 1].position;
        _giftJoker.rTrans.position = jokerStartPos;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded);
        _giftJoker.rState.SetAnimation(0, "RC", false);
        _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0);

        var dur = Common_Expand.getDuration(_giftJoker.rState, "RC");
        // Waits until the entry animation has finished, plus one second.
        yield return new WaitForSeconds(dur + 1.0f);

        var btnTransList = new List<Transform>();
        for (int i = newLevel-1; i < endLevel; i++)
        {
            btnTransList.Add(_btnLevelTransList[i]);
        }
                       
        btnTransList.RemoveAt(0);
        var theLastStand = _btnLevelTransList[endLevel - 1];
        var theLastCloud = theLastStand.GetComponent<Map_BtnLevel>().rwOnCloud;
        btnTransList.Remove(theLastStand);

        dur = Common_Expand.getDuration(_giftJoker.rState, "T");

        var targetScale = 1.0f;

        // Hops on every second button, taking each cloud's scale and colour so the joker matches
        // the cloud it lands on.
        for (int i = 0; i < btnTransList.Count; i+=2)
        {
            var jumpCloud = btnTransList[i].GetComponent<Map_BtnLevel>().rwOnCloud;
            targetScale = jumpCloud.transform.localScale.x;
            _giftJoker.rState.SetAnimation(0, "T", false);
            yield return _giftJoker.coJumpToPos(btnTransList[i].position, dur, targetScale, jumpCloud.rCurColor);
            // On the last hop after level 2, the task icon scales in at that button.
            if (M_GameData.getLastLevel() == 2 && i+2>= btnTransList.Count)
            {
                Task_Icon.SetActive(true);
                Task_Icon.transform.localScale = Vector2.zero;
                Task_Icon.transform.DOScale(0.5f, 0.6f).SetEase(_TaskIconIn);
                Task_Icon.transform.SetParent(btnTransList[i].parent.parent);
                Task_Icon.transform.position = btnTransList[i].position + new Vector3(0, 50);
                Task_Icon.transform.DOPunchRotation(new Vector3(0, 0, 6), 2, 2, 1).SetLoops(-1);
            }
        }

        targetScale = theLastCloud.transform.localScale.x;
        _giftJoker.rState.SetAnimation(0, "T", false);
        // Lands 40 units above the target button, then is parented to its cloud with z cleared, so
        // it scrolls with the map.
        yield return _giftJoker.coJumpToPos(theLastStand.position + Vector3.up * 40.0f, dur, targetScale, theLastCloud.rCurColor);

        _giftJoker.rTrans.SetParent(theLastCloud.transform);
        Vector3 ft_joker_Pos = _giftJoker.GetComponent<RectTransform>().anchoredPosition;
        ft_joker_Pos.z = 0;
        _giftJoker.GetComponent<RectTransform>().anchoredPosition = ft_joker_Pos;
        _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0);

        _giftJoker.wLastStand = theLastCloud;

        _isJokerAni = false;
    }

    /// <summary>
    /// Places the joker 40 units above a level's button, parented to that button's cloud, scaled by
    /// the inverse of the smallest map image scale; new arrivals play at 0.9 speed.
    /// </summary>
    void showJoker(int standLevel, bool isNew = false)
    {
        _giftJoker.gameObject.SetActive(true);
        var nextTrans = _btnLevelTransList[standLevel - 1];
        Vector3 targetPos = nextTrans.position;
        targetPos.z = 0;

        var nextCloud = nextTrans.GetComponent<Map_BtnLevel>().rwOnCloud;

        _giftJoker.rTrans.position = targetPos;

        _giftJoker.rTrans.SetParent(nextCloud.transform);
        Vector3 ft_joker_Pos = _giftJoker.GetComponent<RectTransform>().anchoredPosition;
        ft_joker_Pos.z = 0;
        ft_joker_Pos.y += 40;
        _giftJoker.GetComponent<RectTransform>().anchoredPosition = ft_joker_Pos;
        _giftJoker.rTrans.localScale = Vector3.one / Vals.Inst._mapImgScale._min;
        _giftJoker.rState.SetAnimation(0, "RC", false);
        _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0);

        if (isNew)
        {
            _giftJoker.rState.TimeScale = 0.9f;
        }
        _giftJoker.wLastStand = nextCloud;
    }

    /// <summary>
    /// A level strictly between two gift levels makes the joker wait at the next one. Level 1, a
    /// gift level itself, or any level from the special offer level on destroys the joker.
    /// </summary>
    void checkAndShowJoker(int newLevel)
    {
        if (newLevel>1 && newLevel<Vals.Inst._giftStartLevel)
        {
            showJoker(Vals.Inst._giftStartLevel);
            return;
        }else if(newLevel>Vals.Inst._giftStartLevel && newLevel < Vals.Inst._giftGoldLevel)
        {
            showJoker(Vals.Inst._giftGoldLevel);
            return;
        }else if (newLevel > Vals.Inst._giftGoldLevel && newLevel < Vals.Inst._spOfferLevel)
        {
            showJoker(Vals.Inst._spOfferLevel);
            return;
        }

        Destroy(_giftJoker.gameObject);

    }

	private TaskManager m_taskManager;
    public bool isGoingNextLevel;
    public  bool isTaskOpen ;


    /// <summary>
    /// Moves the step marker to the new level, handles segment unlocks, the level-5 task unlock and
    /// gift opening, and turns scrolling back on at the end unless the map is locked.
    /// </summary>
    IEnumerator StepToNextLevel(int newLevel)
    {

        // Past the last level there is nothing to step to; only the flags and scrolling are reset.
        if (newLevel > Vals.Inst._totalLevelCount) {
            Step.transform.localPosition = Vector3.zero;
            isGoingNextLevel = false;
            M_GameData.setIsOpenNewLevel(false);
            if (!isMapLocked)
            {
                _scrollRect.vertical = true;
            }
            yield break;
        }

        // The first level of a segment opens the next lock: the oldest lock cloud plays out, and
        // after 1.8 s the following 30 buttons (as many as exist) are shown.
        if (newLevel % _cloudSegLen == 1)
        {
            var lockObj = _lockClouds[0];
            lockObj.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "TC", false);
            lockObj.GetComponent<Map_LockCloud>().CloudOut();

            yield return new WaitForSeconds(1.8f);
            _lockClouds.RemoveAt(0);
            //显示按钮
            var reachedLevelIndex = (M_GameData.getLastLevel() - 1 - M_Functions.BoolToInt(M_GameData.getIsOpenNewLevel()));

            var maxShowBtnIndex = (reachedLevelIndex / _cloudSegLen + 1) * _cloudSegLen;
            for (int i = 0; i < _cloudSegLen; i++)
            {
                if (maxShowBtnIndex + i < _btnLevelTransList.Count)
                {
                    _btnLevelTransList[maxShowBtnIndex + i].gameObject.SetActive(true);
                }
                
            }
        }

        bool isStepMove = false;

        // The marker is animated only when the new level is more than one past the level stored
        // for this map. It starts on the previous button and is parented to the new one when the
        // tween completes.
        if (newLevel - preLevelInMap > 1)
        {
            var _prevstay = _btnLevelTransList[newLevel - 2].position;
            Step.transform.position = _prevstay;

            float animTime = 1.3f;
            if (M_GameData.getIsOpenNewLevel())
            {
                animTime = 2;
            }

            Step.transform.DOMove(_btnLevelTransList[newLevel - 1].position, animTime, false).
                SetEase(Ease.OutExpo).OnComplete(() => {
                    Step.transform.SetParent(_btnLevelTransList[newLevel - 1]);
                });
            isStepMove = true;
        }
        yield return new WaitForSeconds(0.25f);
        // The open-new flag is cleared only here, after the unlock code above has used it.
        M_GameData.setIsOpenNewLevel(false);
        // Reaching level 5 with tasks on clears pending task changes, unlocks the task at the icon
        // and skips the final step wait, because this branch already waited 1.75 s.
        if (M_GameData.getLastLevel() == 5 && M_GameData.IsTaskOpen)
		{
            isTurnNext = false;
            SG_TaskManager.GetInstance().TaskData_DataChange = new int[0];
            SG_TaskManager.GetInstance().ListRequestChange = new List<SG_Task_Request>();
            m_taskManager = Instantiate(Go_Task).GetComponent<TaskManager>();
            m_taskManager.InitCallBacks(TaskPopupShowEnd, null);

            m_taskManager.UnlockTask(Task_Icon.transform);
            M_GameData.IfHasShowTaskToday = true;
			yield return new WaitForSeconds(1.75f);
            isStepMove = false;
        }
        if ((newLevel == Vals.Inst._giftStartLevel || newLevel == Vals.Inst._giftGoldLevel || newLevel== Vals.Inst._spOfferLevel))
        {
            // Opens the gift only once: the level must be higher than the stored GiftLevel.
            if(newLevel > M_GameData.GiftLevel)
            {
                Vector3 jokerPos = _giftJoker.rTrans.position;

                bool goOn = false;

                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_OpenGift.loaded);
                var ent = _giftJoker.rState.SetAnimation(0, "SL_CF", false);
                // Any Spine event from the opening animation lets the coroutine continue; when the
                // animation completes, the joker plays "TC".
                ent.Event += (s, e) => {
                    goOn = true;
                };
                ent.Complete += (s) =>
                {
                    _giftJoker.rState.SetAnimation(0, "TC", false);
                };
                while (goOn == false)
                {
                    yield return null;
                }

                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded);
                _giftBoxAnim.gameObject.SetActive(true);

                // The box's event handler opens the pack popup and its complete handler destroys
                // the box after "TC". The loop waits until both are gone, which relies on Unity's
                // null test for destroyed objects.
                _giftBoxAnim.state.Complete += State_Complete;
                _giftBoxAnim.state.Event += State_Event;
                _giftBoxAnim.state.AddAnimation(0, "XH", true, 0);

                while (_giftBoxAnim != null || m_packGo != null) {
                    yield return null;
                }
            }
        }
        // The next-level popup opens automatically only when requested and no task UI is open; the
        // request is cleared so it happens once.
        if(isTurnNext && !isTaskOpen)
        {
            OpenNextLevelPopup(newLevel);
            M_GameData.setTurnNextLevel(false);
            isTurnNext = false;
        }

		isGoingNextLevel = false;
        if (isStepMove) {
            yield return new WaitForSeconds(1.75f);
 
        }

        if (!isMapLocked)
        {
            _scrollRect.vertical = true;
        }
    }

    /// <summary>
    /// Any event from the gift box animation opens the in-map pack popup and keeps it in m_packGo,
    /// which StepToNextLevel waits on.
    /// </summary>
    void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
       m_packGo = openPackInMap();
    }

    /// <summary>
    /// The entry's string form is its animation name in the Spine runtime, so the box is destroyed
    /// when "TC" completes.
    /// </summary>
    void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == "TC")
        {
            Destroy(_giftBoxAnim.gameObject);
        }
    }

    public void OpenNextLevelPopup(int level) {
        GameObject popup_canvas = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        popup_canvas.GetComponent<PopupManager>().InitLevel(level);

    }

    /// <summary>
    /// Spawns coins that fly from startPos to the gold icon. Each coin adds goldAdd when it lands,
    /// so the total is count*goldAdd; Buy_Gold550 gives 22*25 = 550, and types without a case use
    /// 20*5 = 100.
    /// </summary>
    IEnumerator coGiftGoldFly(Vector3 startPos, GoldFlyType m_type, Action callBackFun = null)
    {
        
        Vector3 oriScale = _giftFlyGold.transform.localScale;

        int count = 20;
        int goldAdd = 5;
        var OffsetGold = 0;
        bool isOffset = false;
        bool isStandPos = false;
        switch (m_type)
        {
            case GoldFlyType.GoldPack:
                count = M_Functions.RandomInt(10) + 15;
                goldAdd = 2;
                Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_GoldPack, count * goldAdd - OffsetGold);
                break;
            case GoldFlyType.Ads_Gold:
                count = 25;
                goldAdd = 2;
                isStandPos = true;
                break;
            case GoldFlyType.Redeem_Gold88:
                count = 22;
                goldAdd = 4;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                break;
			case GoldFlyType.Buy_Gold550:
				count = 22;
                goldAdd = 25;
                isStandPos = true;
                break;
			case GoldFlyType.Buy_Gold1200:
				count = 24;
				goldAdd = 50;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack150:
                count = 25;
                goldAdd = 6;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack650:
                count = 26;
                goldAdd = 25;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_SpecialOffer:
                count = 20;
                goldAdd = 30;
                isOffset = true;
                // For the special offer the first coin to land adds 29 instead of 30, so 20 coins
                // give 599.
                OffsetGold = -1;
                isStandPos = true;
                break;

        }
        for (int i = 0; i < count; i++)
        {
            // Flight time is 0.6–1.2 s, then shortened by a fifth for the types that set
            // isStandPos.
            var time = 0.8f + UnityEngine.Random.Range(-0.2f, 0.4f);
            if (isStandPos)
            {
                time *= 0.8f;
            }
            Vector3 finalPos = HeadInMap.Instance._goldImgTrans.position;
            var flyGold = Instantiate(_giftFlyGold, startPos, Quaternion.identity);
            Vector3[] flyPath = new Vector3[4];
            flyPath[0] = flyGold.transform.position;
            flyPath[3] = finalPos;
            Vector2 randDir = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
            randDir.Normalize();
            if (isStandPos)
            {
                // The path starts with a random outward burst, then a point halfway toward the
                // icon rotated by up to 15°, and Catmull-Rom connects the four points.
                flyPath[1] = flyPath[0] + (Vector3)randDir * UnityEngine.Random.Range(100.0f, 600.0f);
            }else
            {
                flyPath[1] = flyPath[0] + (Vector3)randDir * UnityEngine.Random.Range(64.0f, 384.0f);
            }
            flyPath[2] = flyPath[1] + (flyPath[3] - flyPath[1]).rotateZ(UnityEngine.Random.Range(-15.0f, 15.0f)) * 0.5f;
            var tween = flyGold.transform.DOPath(flyPath, time, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(_giftFlyGoldCurve);
            // Each coin grows to 1.6 times a random factor over two thirds of the flight, then
            // shrinks back to its prefab scale in the last third.
            flyGold.transform.DOScale(1.6f * UnityEngine.Random.Range(0.8f, 1.5f), time * 0.6666f).SetEase(Ease.OutCirc);
            flyGold.transform.DOScale(oriScale, time * 0.3333f).SetEase(Ease.InCirc).SetDelay(time * 0.6666f);
            if (isStandPos)
            {
                // From() makes these coins fade in from transparent.
                flyGold.GetComponent<SpriteRenderer>().DOFade(0.0f, time * 0.8f).SetEase(Ease.InExpo).From();
            }

            flyGold.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-45.0f, 45.0f));

            var lr = UnityEngine.Random.Range(0, 2) == 1 ? 1.0f : -1.0f;
            Vector3 randRot = Vector3.zero;
            randRot.z = UnityEngine.Random.Range(0.0f, 90.0f) * lr;
            flyGold.transform.DORotate(randRot, time, RotateMode.LocalAxisAdd);
            tween.OnComplete(() =>
            {
                Destroy(flyGold.gameObject);
                HeadInMap.Instance._goldImgTrans.GetComponent<CommonCode.Tween>().replay();
                // isOffset is captured by every coin's callback, so only the first coin to land
                // gets the offset.
                if (isOffset)
                {
                    M_GameData.AddPlayerGold(goldAdd + OffsetGold);
                    isOffset = false;
                }else{
                    M_GameData.AddPlayerGold(goldAdd);
                }

				HeadInMap.Instance.refreshGold();
				if (callBackFun != null) {
					// An exception from the callback is caught, so the sound below still plays and
					// later coins still land.
					try {
						callBackFun();
					} catch {
					}
				}
                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded);
            });
            // Coins are spawned a few milliseconds apart, so they leave as a stream.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.005f));
        }
		HeadInMap.Instance.refreshGold();
    }

    /// <summary>
    /// Called when a popup closes: it resumes stepping if a step was in progress and, when a reward
    /// was claimed, closes every pack tied to that ad ID.
    /// </summary>
    public void TryStepToNextLevel(bool isClaimed, M_VungleAds m_adsID)
    {
        isPopupOpened = false;
        if (isGoingNextLevel)
        {
            StartCoroutine(StepToNextLevel(M_GameData.getLastLevel()));
        }
        if (isClaimed)
        {
            for (int i = 0, j = m_PackAdsID.Count; i < j; i++)
            {
                if ((M_VungleAds)m_PackAdsID[i] == m_adsID)
                {
                    ((GameObject)m_PackGameObjects[i]).transform.Find("Pack").GetComponent<PackInMap>().ClosePack();
                    m_PackGameObjects.RemoveAt(i);
                    m_PackAdsID.RemoveAt(i);
                }
            }
        }
	}

	/// <summary>
	/// Each frame: reads the scroll offset, lets clouds update their active state, keeps only the
	/// graphics of fades that cover the offset active, then advances those fades.
	/// </summary>
	void Update () {

		// setup _viewRectTrans
		if(_viewRectTrans == null){
			_viewRectTrans = _viewRootTrans as RectTransform;
		}

		// Content moves down as the user scrolls up, so the sign is flipped to get a growing
		// offset.
		Scroll_Y = -_viewRectTrans.anchoredPosition.y;

		for(int i = 0, len = bgCloudList.Count; i < len; ++i)
		{
			bgCloudList[i].CheckActive();
        }

		_runFadeList.Clear();
		_activeGraphicList.Clear();

		scrollY = getScrollY();
		int fadeCount = _fadeList.Count;
		for(int i = 0; i < fadeCount; ++i){

			var fade = _fadeList[i];
			if(fade.isActive(scrollY)){
				_runFadeList.Add(fade);
				_activeGraphicList.Add(fade.rBg);
				_activeGraphicList.Add(fade.rCurtain);
			}
		}

		// _bgList and _curtainList are walked with one index, so the curtain list must be at least
		// as long. SetActive is called only when the state changes.
		for(int i = 0; i < _bgList.Length; ++i){
			if(_activeGraphicList.Contains(_bgList[i])){
				if(!_bgList[i].gameObject.activeSelf){
					_bgList[i].gameObject.SetActive(true);
				}
			}else if(_bgList[i].gameObject.activeSelf){
				_bgList[i].gameObject.SetActive(false);
			}

			if(_activeGraphicList.Contains(_curtainList[i])){
				if(!_curtainList[i].gameObject.activeSelf){
					_curtainList[i].gameObject.SetActive(true);
				}
			}else if(_curtainList[i].gameObject.activeSelf){
				_curtainList[i].gameObject.SetActive(false);
			}
		}

		fadeCount = _runFadeList.Count;
		for(int i = 0; i < fadeCount; ++i){
			
			var fade = _runFadeList[i];
			fade.update(scrollY);
		}
	}
		
	/// <summary>
	/// Routes clicks on the object to OnButtonClick.
	/// </summary>
	private void addListener(GameObject m_obj) {
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}

	private void OnButtonClick( GameObject go )
	{
        // Taps are ignored during the level-step animation and while isMapLocked is set.
        if (isGoingNextLevel && M_GameData.getLastLevel() <= preLevelInMap + Vals.Inst._totalLevelCount)
        {
            return;
        }
        if (isMapLocked)
        {
            return;
        }
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == ScreenShot)
        {
            // The screenshot button starts level 1 in screenshot mode by loading the scene at
            // build index 2.
            M_Functions.IsScreenshotMod = true;
            M_GameData.setMapLevel(1);
            Application.LoadLevel(2);
        }
    }

    /// <summary>
    /// Retries once per second until a player picture is available; there is no retry limit.
    /// </summary>
    void InitHeadImg()
    {
        var newImg = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        if(newImg != null)
        {
			Debug.Log("<<<<<<<<< 有facebook图片资源：" + newImg);
			m_HeadImg.sprite = newImg;
            
        }else{
            this.delayCall(()=>
            {
                InitHeadImg();
            }, 1.0f);
        }

    }
    /// <summary>
    /// Updates the shared first head image and the displayed one, then removes the loading image if
    /// one exists.
    /// </summary>
    void changeHeadImg(Sprite NewImg)
    {
        if(MapSource.Instance != null)
        {
			MapSource.Instance.HeadImgs[0] = NewImg;

        }
        m_HeadImg.sprite = NewImg;
        if (m_loadingImg != null)
        {
            Destroy(m_loadingImg);
        }
    }

    #region scroll and drag

    bool _inDraging = false;
    /// <summary>
    /// Taps are ignored while dragging, so releasing a drag over a button does not open a level,
    /// and also during step and joker animations. Buttons past the reached level do nothing: with
    /// lastLevel 12 only indexes 0–11 open.
    /// </summary>
    public void onBtnLevel(GameObject sender, UnityEngine.EventSystems.PointerEventData evtData)
    {
        if (_inDraging || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        var btnLevel = sender.GetComponent<Map_BtnLevel>();
        if(btnLevel.rwIndex > M_GameData.getLastLevel() - 1)
        {
            return;
        }
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        M_GameData.isModGrow = false; 
        M_GameData.isChallengeMod = false;
        // Button indexes are zero-based, so the popup is given index+1, with grow and challenge
        // modes turned off.
        OpenNextLevelPopup(btnLevel.rwIndex+1);

    }

    /// <summary>
    /// Drags that begin on a level button are passed on to the scroll view, so the map still
    /// scrolls from a button.
    /// </summary>
    void onBtnLevelDrag(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni)
			return;

		onScrollDrag(sender, eventData);
	}

	void onBtnLevelDragStart(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni)
			return;
		
		onScrollDragStart(sender, eventData);
	}

	void onBtnLevelDragEnd(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni)
			return;

		onScrollDragEnd(sender, eventData);
	}

    int _skipFrame = 1;
    /// <summary>
    /// Positions are multiplied by _mapScrollSpeed to speed up scrolling. The first drag event
    /// after a start is dropped; drag events without a start are ignored.
    /// </summary>
    void onScrollDrag(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging)
			return;

        eventData.position *= Vals.Inst._mapScrollSpeed;
        if(_skipFrame > 0)
        {
            _skipFrame--;
            return;
        }
        _scrollRect.OnDrag(eventData);
	}

	void onScrollDragStart(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni)
			return;
        _skipFrame = 1;
        // Both press and current positions are scaled, so the ScrollRect sees the same scale at
        // the start as during the drag.
        eventData.pressPosition *= Vals.Inst._mapScrollSpeed;
        eventData.position *= Vals.Inst._mapScrollSpeed;

        _scrollRect.OnBeginDrag(eventData);
		_inDraging = true;
	}

	void onScrollDragEnd(GameObject sender, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging)
			return;
		
        eventData.position *= Vals.Inst._mapScrollSpeed;
        _scrollRect.OnEndDrag(eventData);
		_inDraging = false;
	}

	#endregion

	/// <summary>
	/// Public entry point that runs the coin flight as a coroutine on this object.
	/// </summary>
	public void AddFlyGold(Vector2 startPos, GoldFlyType m_type ,Action callBackFun = null)
	{
		StartCoroutine(coGiftGoldFly(startPos, m_type, callBackFun));
	}
		
	#region Task

	/// <summary>
	/// Setting isTaskOpen stops StepToNextLevel from opening the next-level popup automatically.
	/// </summary>
	void UITaskShow()
	{
		isTaskOpen = true;
	}

	#endregion

    /// <summary>
    /// Returns early while Common_Expand.isTimeLock reports the key locked. Otherwise it plays "TC"
    /// on the box, which fires the box events and then its destruction in State_Complete.
    /// </summary>
    public void ClickToOpenGift()
    {
        if (Common_Expand.isTimeLock("isClickToOpenGift", 1))
        {
            return;
        }
        _giftBoxAnim.state.SetAnimation(0, "TC", false);
    }
}
