/*
 * Runs a match-3 level's header HUD: an animated score counter with an arc-shaped progress bar and
 * three star markers, up to three collection conditions with own/need counts, the remaining-step
 * text, and a counter for the college skill collection. Start finds child UI objects by fixed
 * names under "Scaler/bgFrame" and the condition frame, registers itself on the LevelManager
 * singleton, and switches sprites, colors and count texts for hard levels. showScore sets a target
 * that Update counts toward over changeScoreTime, while tryLightStars lights stars once the
 * score's share of m_maxScore passes each position given to setStars. addOwnCount advances
 * conditions, raises LevelManager flags and ends the level once every slot is met; the skill
 * methods keep a have/need count per skill and swap saved counts when the active skill changes.
 * Condition world positions are pushed back to LevelManager every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System;
using System.Text;

using System.Collections;
using System.Collections.Generic;

public class UIHeadManager : MonoBehaviour {

    /// <summary>
    /// The bgFrame root found in Start; most later lookups go through it, so methods that use it
    /// must run after Start.
    /// </summary>
    Transform m_transform;

    LevelManager m_levelManager;

    [SerializeField]
    Text m_ScoreText;
    /// <summary>
    /// m_Scores is the number on screen and climbs a little each frame; newScores is the target
    /// last given to showScore.
    /// </summary>
    int m_Scores;
    int newScores;

    /// <summary>
    /// Star thresholds as fractions of m_maxScore, copied in setStars and read by tryLightStars at
    /// index lightStar, so three entries are needed.
    /// </summary>
    [HideInInspector]
    public float[] m_StartPos = new float[3];

    /// <summary>
    /// isChangeScore drives the count-up in Update; changeCount is the gap captured when showScore
    /// starts an increase, so the per-frame step stays fixed for that whole animation.
    /// </summary>
    bool isChangeScore = false;
    int changeCount;
    float changeScoreTime = 0.4f;  //增加积分时间
                                   
    public Sprite[] m_Stars; //星星精灵列表 0普通不亮 1普通亮 2高难不亮 3高难亮
    public Sprite[] m_SkillIcons;   //技能图标
    public GameObject[] m_StarGos;

    [HideInInspector]
    public Collections[] m_Collections = new Collections[3];

    /// <summary>
    /// Number of stars lit so far, which is also the index of the next threshold to test; setStars
    /// resets it to 0.
    /// </summary>
    [HideInInspector]
    public int lightStar;

    /// <summary>
    /// Need and own counts for condition slots 1 to 3. A slot never set up keeps both at 0, so it
    /// counts as met and gives a rate of 1.
    /// </summary>
    int needCount1, needCount2, needCount3;
    int ownCount3, ownCount1, ownCount2;

    /// <summary>
    /// Condition transforms registered by ResetCondition, each added once; its Count sets subCount
    /// in SetCollectionsPos.
    /// </summary>
    ArrayList m_activeConditions = new ArrayList();

    Image m_fullImage1, m_fullImage2, m_fullImage3;

    /// <summary>
    /// m_GrayFillAmount is the bar's current fill, m_NewFillAmount the fill it grows toward, and
    /// m_fillChange the total step captured in showScore so the fill grows at a steady rate.
    /// </summary>
    Image m_BarGray;
    float m_GrayFillAmount;
    float m_NewFillAmount;
    float m_fillChange;
    Text m_StepText;

    GameObject StepLight;
    public GameObject m_Hero;

    GameObject m_LoadingImage;

    private void Awake()
    {
        m_Collections = new Collections[3];
    }

    [HideInInspector]
    public Vector2 m_StepPos;

    Text m_Text_Score;
    GameObject m_ChallengeScore;

#region College Skill
    [HideInInspector]
    public Vector2 m_SkillCollectPos;
    GameObject m_CollegeSkillPart_N;

    GameObject m_CollegeSkillPart;
    Text[] m_needCountTexts = new Text[3];
    Text m_Text_SkillCollections_N;
    Text m_Text_SkillCollections;
    Image m_Image_SkillMan;
    Image m_Image_SkillType_N;
    Image m_Image_SkillCollections_N;
    Image m_Image_SkillType;
    Image m_Image_SkillCollections;
    GameObject m_skillColletion;

    /// <summary>
    /// m_skillCount is how many college skills the level has. m_skillCollectionHave is the live
    /// count for the active skill, and Have1 and Have2 store the other skill's count while it is
    /// inactive; isSkill1 tells which slot is live.
    /// </summary>
    int m_skillCount;
    int m_skillCollectionHave;
    /// <summary>
    /// Cost of the active skill; stays 12 until SetCollegeSkill replaces it with the skill's
    /// NeedCount.
    /// </summary>
    int m_skillCollectionNeeds = 12;
    int m_skillCollectionHave1;
    int m_skillCollectionHave2;

    bool isSkill1 = true;

    M_CollegeSkill m_ActiveSkill;

    Sprite m_Sprite_Skill;
    Sprite m_Sprite_Skill_N;

    string m_SkillHeadID;
    string m_SkillHeadID_N;

    private bool IsAdsPlayed = false;

    #endregion

    Transform m_Bubble;
    GameObject m_Bubble_Go;

    [SerializeField]
    SkeletonAnimation _jokerAni;
    [SerializeField]
    private HorizontalLayoutGroup m_collectionGroup;
    [SerializeField]
    private SkillManManager m_skillManager;
    [SerializeField]
    private Image skillShadowImage;
    [SerializeField]
    private Text Text_Rate;

    // 图片列表
    [SerializeField]
    private UIImg_Spr_Pairs[] _imagePairs;
    [SerializeField]
    private UIText_Color_Pairs[] _textPairs;
    /// <summary>
    /// Set in Start from the map level; adds 2 to the star sprite index so hard levels use the
    /// second sprite pair.
    /// </summary>
    bool isHardLevel = false;

    /// <summary>
    /// Denominator for both the bar fill and the star fractions; setMaxScore replaces it.
    /// </summary>
    private int m_maxScore = 3000;
    [SerializeField]
    private RectTransform _conditionFrame;
    [SerializeField]
    private RectTransform _bgFrame;
    [SerializeField]
    private RectTransform _bar;

    //各种颜色
    Color m_Color_NeedCount_Hard = new Color(253.0f / 255.0f, 251.0f / 255.0f, 208.0f / 255.0f);        //条件集集数文字高难度颜色   白
    Color m_Color_Bg_tag_Hard = new Color(209.0f / 255.0f, 15.0f / 255.0f, 88.0f / 255.0f);             //高难度特殊面板轮廓颜色	粉红
    Color m_Color_Moves_Hard = new Color(136.0f / 255.0f, 98.0f / 255.0f, 8.0f / 255.0f);               //高难度特殊面板剩余步数色	橙黄
    Color m_Color_Moves_Boss = new Color(138.0f / 255.0f, 31.0f / 255.0f, 79.0f / 255.0f);              //BOSS关特殊面板剩余步数色	粉红
    Color m_Color_Step_Hard = new Color(255.0f / 255.0f, 230.0f / 255.0f, 22.0f / 255.0f);              //高难度特殊面板剩余步数战利品色	嫩黄
    Color m_Color_Step_Boss = new Color(255.0f / 255.0f, 107.0f / 255.0f, 222.0f / 255.0f);             //BOSS关特殊面板剩余步数战利品色	嫩品
    Color m_Color_Head_Hard = new Color(168.0f / 255.0f, 102.0f / 255.0f, 54.0f / 255.0f);              //高难度剩余步数标签	橙黄
    Color m_Color_Head_Boss = new Color(168.0f / 255.0f, 34.0f / 255.0f, 94.0f / 255.0f);               //BOSS关剩余步数标签	粉红

    /// <summary>
    /// Two effect slots per condition, at index*2-2 and index*2-1, each cleared 0.5 s after its
    /// effect spawns; m_CollectTimes holds the last spawn time per condition.
    /// </summary>
    GameObject[] m_CollectEffects = new GameObject[6];
    float[] m_CollectTimes = new float[3];

    /// <summary>
    /// Starts at 4, above any count hideCondition can set, so the first hideCondition call always
    /// redoes the layout.
    /// </summary>
    int ConditionCount = 4;

    /// <summary>
    /// Child rects of the collection group, cached on the first frame of a padding slide.
    /// </summary>
    RectTransform[] m_rects;

    // Use this for initialization
    void Start() {
        // m_transform and m_levelManager must be set before initUIHead, which reads Step_Text from
        // one and the step count from the other.
        m_transform = transform.Find("Scaler").Find("bgFrame");
        m_levelManager = LevelManager.Instance;

        // Registers this HUD on the manager so other code can reach it through LevelManager.
        m_levelManager.m_UIHeadManager = this;

        initUIHead();

        m_fullImage1 = _conditionFrame.Find("Condition1").Find("Full").GetComponent<Image>();
        m_fullImage2 = _conditionFrame.Find("Condition2").Find("Full").GetComponent<Image>();
        m_fullImage3 = _conditionFrame.Find("Condition3").Find("Full").GetComponent<Image>();

        // The gray bar starts at whatever m_GrayFillAmount holds, which is 0 unless something set
        // it before Start.
        m_BarGray = m_transform.Find("ProgressBar").Find("Bar_Gray").GetComponent<Image>();
        m_BarGray.fillAmount = m_GrayFillAmount;

        m_Bubble = m_transform.Find("ProgressBar").Find("Bubble");
        m_Bubble_Go = this.m_Bubble.gameObject;

        // initialize college skill
        m_CollegeSkillPart = m_transform.Find("CollegeSkill").gameObject;
        m_Image_SkillMan = m_CollegeSkillPart.transform.Find("HeadImg").GetComponent<Image>();
        m_Text_SkillCollections = m_CollegeSkillPart.transform.Find("Collections").GetComponent<Text>();
        m_skillColletion = m_CollegeSkillPart.transform.Find("Image_Collection").gameObject;
        m_Image_SkillCollections = m_skillColletion.GetComponent<Image>();
        m_Image_SkillType = m_CollegeSkillPart.transform.Find("SkillType").Find("SkillType_Image").GetComponent<Image>();

        m_CollegeSkillPart_N = m_transform.Find("CollegeSkill_N").gameObject;
        m_Image_SkillCollections_N = m_CollegeSkillPart_N.transform.Find("Image_Collection").GetComponent<Image>();
        m_Image_SkillType_N = m_CollegeSkillPart_N.transform.Find("SkillType").Find("SkillType_Image").GetComponent<Image>();

        //initialize score
        m_ChallengeScore = m_transform.Find("ProgressBar").Find("Text_Score").gameObject;
        m_Text_Score = m_ChallengeScore.GetComponent<Text>();
        _jokerAni.gameObject.SetActive(false);

        // The normal NeedCount texts are cached first because the hard-level branch below hides
        // them and replaces the entries.
        for (int i = 0; i < 3; i++)
        {
            m_needCountTexts[i] = _conditionFrame.Find("Condition" + (i + 1)).Find("NeedCount").GetComponent<Text>();
        }

        // The assignment stores the hard-level result in the field and also chooses the branch.
        if (isHardLevel = Common_Expand.isHardLevel(M_GameData.getMapLevel()))
        {
            // update image pair spr
            for (int i = 0, num = _imagePairs.Length; i < num; i++)
            {
                // Image and text pairs switch to their variant 1 look for hard levels.
                _imagePairs[i].RefreshSpr(1, false);
            }
            for (int i = 0, num = _textPairs.Length; i < num; i++)
            {
                _textPairs[i].RefreshColor(1);
            }

            // update star
            for (int i = 0; i < 3; i++)
            {
                // Picks the unlit sprite of the hard pair for each star marker.
                m_StarGos[i].GetComponent<Image>().sprite = m_Stars[M_Functions.BoolToInt(isHardLevel) * 2];
                m_needCountTexts[i].gameObject.SetActive(false);
                // From here on, every count update writes to the NeedCount2 text, because the
                // array entry itself is replaced.
                m_needCountTexts[i] = _conditionFrame.Find("Condition" + (i + 1)).Find("NeedCount2").GetComponent<Text>();
                m_needCountTexts[i].gameObject.SetActive(true);
            }
            //enable animation
            m_Bubble.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "JDT_PP", true);
        }
    }

    // Update is called once per frame
    void Update() {
        // Ends of the bar's arc in degrees, as used by the bubble rotation below.
        int startDegree = -35;
        int endDegree = 90;

        if (isChangeScore)
        {
            // Score counts up linearly so the whole gap in changeCount is covered in
            // changeScoreTime seconds. For example, a gap of 400 over 0.4s at 60fps adds
            // (int)(400*0.0167/0.4) = 16 per frame. The int cast truncates, so at least 1 is added
            // each frame to keep a small gap moving.
            int addScore = Mathf.Max(1, (int)(changeCount * Time.deltaTime / changeScoreTime));
            m_Scores += addScore;
            // Overshoot is clamped to the target, and only then does the animation stop. A score
            // that lands exactly on newScores keeps isChangeScore true until the next frame
            // passes it.
            if (m_Scores > newScores)
            {
                isChangeScore = false;
                m_Scores = newScores;
            }

            m_ScoreText.text = m_Scores.ToString();
            // The fill only grows while the bar is below full, and it stops at m_NewFillAmount.
            // For example, going from 0.2 to 0.5 gives m_fillChange 0.3, which at 60 fps adds
            // about 0.0125 a frame. The fill only moves while the score is counting.
            if (m_GrayFillAmount < 1.0f)
            {
                float addFillAmount = m_fillChange * Time.deltaTime / changeScoreTime;
                m_GrayFillAmount += addFillAmount;
                if (m_GrayFillAmount > m_NewFillAmount)
                {
                    m_GrayFillAmount = m_NewFillAmount;
                }
                m_BarGray.fillAmount = m_GrayFillAmount;
                if (m_Bubble_Go.activeInHierarchy)
                {
                    // Maps fill 0..1 onto the bar's arc from -35 to 90 degrees. For example, fill
                    // 0.5 gives 0.5*125-35 = 27.5 degrees. These endpoints must match startDegree and
                    // endDegree in setStars so the bubble and the stars share one scale.
                    float degree = m_GrayFillAmount * (endDegree - startDegree) + startDegree;
                    Debug.Log("precent is " + m_GrayFillAmount + " and degree is " + degree);
                    m_Bubble.localRotation = Quaternion.Euler(0, 0, degree);
                }
            }
            else
            {
                // Once the bar is full, the next counting frame hides the bubble for good, since
                // nothing shown turns it back on.
                if (m_Bubble_Go.activeInHierarchy)
                    m_Bubble_Go.SetActive(false);
            }
        }

        // Runs every frame, whether or not the score is changing, so the layout slide in
        // _CollectionPosSpread keeps LevelManager's target positions current.
        updateCollectionPos();
    }

    Transform[] _conditionTrans;
    /// <summary>
    /// Looks up the three Condition transforms under the layout group once and caches them. Only
    /// active slots publish their world position, so a hidden slot leaves its last value in
    /// LevelManager.
    /// </summary>
    private void updateCollectionPos()
    {
        if (_conditionTrans == null)
        {
            _conditionTrans = new Transform[3];
            _conditionTrans[0] = m_collectionGroup.transform.Find("Condition1");
            _conditionTrans[1] = m_collectionGroup.transform.Find("Condition2");
            _conditionTrans[2] = m_collectionGroup.transform.Find("Condition3");
        }

        if (_conditionTrans[0].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos1 = _conditionTrans[0].position;
        }
        if (_conditionTrans[1].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos2 = _conditionTrans[1].position;
        }
        if (_conditionTrans[2].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos3 = _conditionTrans[2].position;
        }
    }

    /// <summary>
    /// Shows the current score and step count, and publishes Step_Text's world position as the
    /// level's step position.
    /// </summary>
    void initUIHead()
    {
        //Scores
        m_ScoreText.text = m_Scores.ToString();
        //Steps
        m_StepText = m_transform.Find("Step_Text").GetComponent<Text>();
        m_StepText.text = m_levelManager.getSteps().ToString();

        m_StepPos = m_transform.Find("Step_Text").position;
        m_levelManager.m_StepPos = this.m_StepPos;
    }

    /// <summary>
    /// Shows the challenge score text; it relies on m_ChallengeScore, which is set in Start.
    /// </summary>
    public void initChallengeMod(int Score)
    {
        m_ChallengeScore.SetActive(true);
        m_Text_Score.text = Score.ToString();
    }

    /// <summary>
    /// Copies three thresholds and rotates each star marker to absDegree*pos + startDegree +
    /// starShift. For example, a threshold of 0.5 gives 125*0.5 - 35 - 5 = 22.5 degrees, 5 degrees
    /// short of where the bubble sits at the same fill. Resetting lightStar makes stars be tested
    /// again from the first one.
    /// </summary>
    public void setStars(float[] starPos)
    {
        float startDegree = -35f;
        float endDegree = 90f;
        float absDegree = endDegree - startDegree;

        float starShift = -5f;

        lightStar = 0;

        for (int i = 0; i < 3; i++)
        {
            m_StartPos[i] = starPos[i];
            m_StarGos[i].transform.localRotation = Quaternion.Euler(0, 0, absDegree * m_StartPos[i] + startDegree + starShift);

            // In challenge mode only the first star marker stays visible.
            if (M_GameData.isChallengeMod && i > 0)
            {
                m_StarGos[i].SetActive(false);
            }
        }


    }

    /// <summary>
    /// Affects only later showScore calls; a fill already in progress keeps its captured step.
    /// </summary>
    public void setMaxScore(int count)
    {
        m_maxScore = count;

    }
    public void showScore(int count)
    {
        // Score updates are dropped while a victory popup instance exists.
        if (PopupManager_Victory._inst != null) return;

        newScores = count;
        // Only a rise starts the count-up. changeCount is taken from the score on screen, so a
        // call made mid-animation restarts with the remaining gap. A lower or equal score only
        // updates the target.
        if (newScores > m_Scores)
        {
            //increase scores
            isChangeScore = true;
            changeScoreTime = 0.4f;
            changeCount = newScores - m_Scores;
            if (m_GrayFillAmount < 1f)
            {
                // The fill target is the score's share of m_maxScore, capped at 1. For example,
                // 1500 of 3000 gives 0.5.
                if (newScores > m_maxScore)
                {
                    m_NewFillAmount = 1f;
                }
                else
                {
                    m_NewFillAmount = newScores * 1.0f / m_maxScore;
                }
                m_fillChange = m_NewFillAmount - m_GrayFillAmount;
            }


        }



        // Stars are tested against the target score, not the counting display, so a star can light
        // before the counter reaches it.
        tryLightStars(newScores);
        // try light star


    }
    /// <summary>
    /// Lights at most one star per call, then calls itself, so a single big jump lights several
    /// stars in order. For example, with max 3000, thresholds 0.3/0.6/0.9 and a score of 2000
    /// (0.667), stars 0 and 1 light and the test stops at 0.9. The lightStar &lt; 3 test guards the
    /// array index.
    /// </summary>
    void tryLightStars(int newScores)
    {
        if (lightStar < 3 && !(M_GameData.isChallengeMod && lightStar > 0) && newScores * 1f / m_maxScore >= m_StartPos[lightStar])
        {
            // start light a star
            print("点亮");
            // The sound name is the base name followed by the star number, 1 to 3.
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LightStar + (lightStar + 1));
            StartCoroutine(lightingAStar(lightStar));
            lightStar++;
            // Saves the star count as the map level's best only when it beats the stored value.
            if (lightStar > M_GameData.getLevelStar(M_GameData.getMapLevel()))
            {
                M_GameData.setLevelStar(M_GameData.getMapLevel(), lightStar);
            }

            // In challenge mode the recursion stops after the first star; the entry check blocks
            // later calls as well.
            if (M_GameData.isChallengeMod && lightStar > 0)
            {
                return;
            }

            tryLightStars(newScores);
        }
    }

    /// <summary>
    /// Spawns the shine effect as a child of the star marker, placed at the marker's first child,
    /// then swaps in the lit sprite after 0.1 s: index 1 on normal levels, 3 on hard ones.
    /// </summary>
    IEnumerator lightingAStar(int n)
    {
        GameObject m_starAnimation = ScoreManager.Instance.LightingAUIStar(Vector2.zero, m_StarGos[n].transform.localRotation);
        m_starAnimation.transform.parent = m_StarGos[n].transform;
        m_starAnimation.transform.localPosition = m_StarGos[n].transform.GetChild(0).transform.localPosition;
        m_starAnimation.GetComponent<EvaluateAnim>().setShiningStar();

        yield return new WaitForSeconds(0.1f);
        m_StarGos[n].GetComponent<Image>().sprite = m_Stars[1 + M_Functions.BoolToInt(isHardLevel) * 2];
    }

    public void changeStep(int step)
    {
        // Negative step counts are shown as 0.
        if (step < 0)
        {
            step = 0;
        }
        m_StepText.text = step.ToString();

        // Exactly five steps left, outside the harvest phase, plays the hint sound and the joker
        // animation, and tells the skill manager. The joker hides itself when its Spine track
        // completes.
        if (step == 5 && !M_GamePlay.Instance.isHarvest)
        {
            if (StepLight == null)
            {
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Hint5);
                _jokerAni.gameObject.SetActive(true);
                _jokerAni.state.SetAnimation(0, "5moves", false).Complete += delegate (Spine.TrackEntry t)
                {
                    _jokerAni.gameObject.SetActive(false);
                };

                m_skillManager.FinalFiveStep();
            }
        }
    }

    /// <summary>
    /// Sets up one condition slot. Any index other than 1 or 2 goes to slot 3, and index must be 1
    /// to 3 for m_needCountTexts. The need count and sprite are appended to LevelManager's lists on
    /// every call, while m_activeConditions skips a slot it already holds.
    /// </summary>
    public void ResetCondition(int index, Sprite m_collectItem, Vector2 m_scale, Quaternion m_rotation, int NeedsCount, int OwnsCount)
    {

        LevelManager.Instance.needCounts.Add(NeedsCount);
        LevelManager.Instance.collectItems.Add(m_collectItem);

        if (index == 1)
        {
            needCount1 = NeedsCount;
            ownCount1 = OwnsCount;

            m_fullImage1.enabled = false;
        }
        else if (index == 2)
        {
            needCount2 = NeedsCount;
            ownCount2 = OwnsCount;

            m_fullImage2.enabled = false;
        }
        else
        {
            needCount3 = NeedsCount;
            ownCount3 = OwnsCount;

            m_fullImage3.enabled = false;
        }

        if (!m_activeConditions.Contains(_conditionFrame.Find("Condition" + index)))
            m_activeConditions.Add(_conditionFrame.Find("Condition" + index));
        _conditionFrame.Find("Condition" + index).Find("NeedItem").GetComponent<Image>().sprite = m_collectItem;
        // SetNativeSize runs before the scale is set, so the given scale applies to the sprite's
        // own size.
        _conditionFrame.Find("Condition" + index).Find("NeedItem").GetComponent<Image>().SetNativeSize();
        _conditionFrame.Find("Condition" + index).Find("NeedItem").localScale = m_scale;
        _conditionFrame.Find("Condition" + index).Find("NeedItem").localRotation = m_rotation;

        m_needCountTexts[index - 1].text = OwnsCount + "/" + NeedsCount;
    }

    /// <summary>
    /// n is the first slot to hide, so n - 1 slots stay visible: 1 hides all, 2 keeps one, 3 keeps
    /// two, and any other value keeps all three with bar width 1000.
    /// </summary>
    public void hideCondition(int n)
    {
        RectTransform conditionFrame = _conditionFrame;
        float setBarWidth = 500;
        switch (n)
        {
            case 1:
                conditionFrame.Find("Condition" + (1)).gameObject.SetActive(false);
                conditionFrame.Find("Condition" + (2)).gameObject.SetActive(false);
                conditionFrame.Find("Condition" + (3)).gameObject.SetActive(false);
                break;
            case 2:
                conditionFrame.Find("Condition" + (2)).gameObject.SetActive(false);
                conditionFrame.Find("Condition" + (3)).gameObject.SetActive(false);
                setBarWidth = 500;
                break;
            case 3:
                conditionFrame.Find("Condition" + (3)).gameObject.SetActive(false);
                setBarWidth = 800;
                break;
            default:
                setBarWidth = 1000;
                break;
        }

        // The layout is redone only when the visible count drops. The frame width is
        // ConditionCount/3 * 750, so one slot gives 250 and two give 500.
        if (ConditionCount > n - 1)
        {
            ConditionCount = n - 1;

            float xPos = 150;
            if (ConditionCount == 1)
            {
                xPos = 200;
            }
            // SetNativeSize resets the bar to its sprite size first, so only the width is
            // overridden and the height comes from the sprite.
            _bar.gameObject.GetComponent<Image>().SetNativeSize();
            _bar.anchoredPosition = new Vector2(xPos, _bar.anchoredPosition.y);
            _bar.sizeDelta = new Vector2(setBarWidth, _bar.sizeDelta.y);
            _conditionFrame.sizeDelta = new Vector2(ConditionCount / 3f * 750, 250);
        }
    }

    /// <summary>
    /// Any index other than 1 or 3 updates slot 2. Reaching the need shows the full image, hides
    /// the count text and raises the matching LevelManager flag; the text is still rewritten while
    /// hidden.
    /// </summary>
    public void addOwnCount(int index, int n)
    {
        string text;
        if (index == 1)
        {
            ownCount1 += n;
            text = ownCount1 + "/" + needCount1;

            if (ownCount1 >= needCount1)
            {
                m_fullImage1.enabled = true;

                m_needCountTexts[index - 1].enabled = false;

                m_levelManager.isCollection1Full = true;
            }
        }
        else if (index == 3)
        {
            ownCount3 += n;
            text = ownCount3 + "/" + needCount3;

            if (ownCount3 >= needCount3)
            {
                m_fullImage3.enabled = true;
                m_needCountTexts[index - 1].enabled = false;

                m_levelManager.isCollection3Full = true;
            }
        }
        else
        {
            ownCount2 += n;
            text = ownCount2 + "/" + needCount2;

            if (ownCount2 >= needCount2)
            {
                m_fullImage2.enabled = true;
                m_needCountTexts[index - 1].enabled = false;

                m_levelManager.isCollection2Full = true;
            }
        }

        m_needCountTexts[index - 1].text = text;

        // Stops the item's Punch2 animation and replays it from the start, so quick repeated
        // pickups each restart the punch.
        Animation a = _conditionFrame.Find("Condition" + index).Find("NeedItem").GetComponent<Animation>();
        a.Stop();
        a.Play("Punch2");
        a["Punch2"].normalizedTime = 0.0f;
        a.wrapMode = WrapMode.Once;

        // Ends the level once all three slots are met. Unused slots hold 0/0 and pass this test.
        if (ownCount1 >= needCount1 && ownCount2 >= needCount2 && ownCount3 >= needCount3)
        {

            m_levelManager.EndLevel("Level Complete!", true);

        }

        // Allows at most one effect spawn per condition each 0.5 s, using whichever of its two
        // slots is free. For example, index 2 uses slots 2 and 3.
        float time = Time.time;
        if (time - m_CollectTimes[index - 1] > 0.5f)
        {
            if (m_CollectEffects[index * 2 - 2] == null)
            {
                m_CollectEffects[index * 2 - 2] = CreateEffect(index);
                m_CollectTimes[index - 1] = time;
                Common_Expand.delayCall(this, () =>
                {
                    m_CollectEffects[index * 2 - 2] = null;
                }, 0.5f);
            }
            else if (m_CollectEffects[index * 2 - 1] == null)
            {
                m_CollectEffects[index * 2 - 1] = CreateEffect(index);
                m_CollectTimes[index - 1] = time;
                Common_Expand.delayCall(this, () =>
                {
                    m_CollectEffects[index * 2 - 1] = null;
                }, 0.5f);
            }


        }
    }

    /// <summary>
    /// Returns counts, sprite and rotation for slots 1 to 3; any other n returns a new LevelTarget
    /// with no fields set.
    /// </summary>
    public M_Functions.LevelTarget GetLevelTarget(int n)
    {
        M_Functions.LevelTarget tagert = new M_Functions.LevelTarget();
        switch (n)
        {
            case 1:
                tagert.NeedCount = needCount1;
                tagert.OwnCount = ownCount1;
                tagert.m_TargetSprite = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").GetComponent<Image>().sprite;
                tagert.ImageRotation = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").localRotation;
                break;
            case 2:
                tagert.NeedCount = needCount2;
                tagert.OwnCount = ownCount2;
                tagert.m_TargetSprite = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").GetComponent<Image>().sprite;
                tagert.ImageRotation = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").localRotation;
                break;
            case 3:
                tagert.NeedCount = needCount3;
                tagert.OwnCount = ownCount3;
                tagert.m_TargetSprite = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").GetComponent<Image>().sprite;
                tagert.ImageRotation = _conditionFrame.Find("Condition" + (n)).Find("NeedItem").localRotation;
                break;
            default:
                break;
        }
        return tagert;
    }

    GameObject CreateEffect(int index)
    {
        // Spawns from the pool at the condition's world position, 30 units up, plus one integer
        // offset from -20 to 19 added to x, y and z alike. Sorting order 220 draws the effect
        // above the HUD.
        GameObject effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, _conditionFrame.Find("Condition" + index).position + Vector3.one * UnityEngine.Random.Range(-20, 20) + Vector3.up * 30, Quaternion.identity).gameObject;
        effect.GetComponent<MultyExPlosionEffect>().setAnimation("MB", false);
        effect.GetComponent<MeshRenderer>().sortingOrder = 220;
        return effect;
    }

    /// <summary>
    /// Picks the condition slot least far along, among slots with a nonzero need whose collection
    /// value in LevelManager casts to 1 through 7; returns 0 when none qualify.
    /// </summary>
    public int FindLeakCollection(bool isCheckComplete = false)
    {
        int target = 0;
        float tempPrecent = 1;
        if (needCount1 != 0 && (int)m_levelManager.m_Collections[0] > 0 && (int)m_levelManager.m_Collections[0] < 8)
        {
            // Unless isCheckComplete is set, slot 1 is taken whenever it qualifies, even if
            // complete. Slots 2 and 3 must beat the best ratio so far, which starts at 1, so a
            // completed slot 2 or 3 is never chosen. For example, ratios 0.5, 0.2 and 0.4 return
            // 2.
            if (!isCheckComplete || tempPrecent > ownCount1 * 1.0f / needCount1)
            {
                target = 1;
                tempPrecent = ownCount1 * 1.0f / needCount1;
            }
        }
        if (needCount2 != 0 && (int)m_levelManager.m_Collections[1] > 0 && (int)m_levelManager.m_Collections[1] < 8 && tempPrecent > ownCount2 * 1.0f / needCount2)
        {
            tempPrecent = ownCount2 * 1.0f / needCount2;
            target = 2;
        }
        if (needCount3 != 0 && (int)m_levelManager.m_Collections[2] > 0 && (int)m_levelManager.m_Collections[2] < 8 && tempPrecent > ownCount3 * 1.0f / needCount3)
        {
            target = 3;
        }

        return target;
    }

    /// <summary>
    /// True only when every slot is more than 60 % collected; unused slots count as 1.
    /// </summary>
    public bool isReadyToEasyMode()
    {
        bool isReady = false;
        if (CollectRate(1) > 0.6f && CollectRate(2) > 0.6f && CollectRate(3) > 0.6f)
        {
            isReady = true;
        }
        return isReady;
    }

    /// <summary>
    /// Own/need for slots 1 to 3. A zero need gives 1, an unknown n gives 0, and the result can
    /// pass 1 when more than needed is collected.
    /// </summary>
    public float CollectRate(int n)
    {
        float rate = 0.0f;
        switch (n)
        {
            case 1:
                rate = (needCount1 == 0) ? 1f : (ownCount1 * 1.0f / needCount1);
                break;
            case 2:
                rate = (needCount2 == 0) ? 1f : (ownCount2 * 1.0f / needCount2);
                break;
            case 3:
                rate = (needCount3 == 0) ? 1f : (ownCount3 * 1.0f / needCount3);
                break;
            default:
                break;

        }
        return rate;
    }

    public void SetCollegeSkillCount(int n)
    {
        m_skillCount = n;
    }

    /// <summary>
    /// The skill manager is always given the skill, but the HUD only updates when the level has at
    /// least one skill, and the second skill's icons only when it has more than one.
    /// </summary>
    public void SetCollegeSkill(M_CollegeSkill m_skill, M_CollegeSkill m_skill_N)
    {
        m_skillManager.InitSkill(m_skill);

        if (m_skillCount < 1)
            return;

        if (m_skillCount > 1)
        {
            this.m_Image_SkillType_N.sprite = this.m_SkillIcons[(int)m_skill_N.Index];
            this.m_Image_SkillType_N.SetNativeSize();

            int index0 = this.CheckCollegeCollectionIndex(m_skill_N.Collections);
            if (index0 != 0)
            {
                m_Image_SkillCollections_N.sprite = this.m_levelManager.m_Needs[index0];
                this.m_Image_SkillCollections_N.SetNativeSize();
            }

        }

        // The first call just records the active skill. A later call with a different skill flips
        // isSkill1 and swaps counts, so each skill keeps its own progress. For example, switching
        // away from a skill holding 5 stores 5 in Have1 and loads Have2; switching back restores
        // the 5.
        if (m_ActiveSkill == null)
        {
            m_ActiveSkill = m_skill;
        }
        switch (m_skill.Index)
        {
            // The bless skill sets the manager's bless mode; nothing here clears it.
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                m_levelManager.isModBless = true;
                break;
            default:
                break;
        }

        this.m_Image_SkillType.sprite = this.m_SkillIcons[(int)m_skill.Index];
        this.m_Image_SkillType.SetNativeSize();
        int index = this.CheckCollegeCollectionIndex(m_skill.Collections);
        if (index != 0)
        {
            m_Image_SkillCollections.sprite = this.m_levelManager.m_Needs[index];
            this.m_Image_SkillCollections.SetNativeSize();
        }
        // The new cost is set before the swap, and the loaded count is not capped to it.
        m_skillCollectionNeeds = m_skill.NeedCount;

        if (m_ActiveSkill != m_skill)
        {
            m_ActiveSkill = m_skill;
            isSkill1 = !isSkill1;
            if (isSkill1)
            {
                m_skillCollectionHave2 = m_skillCollectionHave;
                m_skillCollectionHave = m_skillCollectionHave1;

            }
            else
            {
                m_skillCollectionHave1 = m_skillCollectionHave;
                m_skillCollectionHave = m_skillCollectionHave2;
            }
        }
        RefreshCollections();
    }

    /// <summary>
    /// Maps a collection type to an index into LevelManager.m_Needs. Types not listed return 0,
    /// which callers treat as having no sprite to show.
    /// </summary>
    int CheckCollegeCollectionIndex(Collections m_C_Collection)
    {

        int CollectionIndex = 0;
        switch (m_C_Collection)
        {
            case Collections.Item_B:
                CollectionIndex = 2;
                break;
            case Collections.Item_G:
                CollectionIndex = 3;
                break;
            case Collections.Item_O:
                CollectionIndex = 4;
                break;
            case Collections.Item_R:
                CollectionIndex = 5;
                break;
            case Collections.Item_V:
                CollectionIndex = 6;
                break;
            case Collections.Item_Y:
                CollectionIndex = 7;
                break;
            case Collections.Specail_B:
                CollectionIndex = 8;
                break;
            case Collections.Specail_P:
                CollectionIndex = 9;
                break;
            case Collections.Book:
                CollectionIndex = 11;
                break;
            case Collections.Item_Bless:
                CollectionIndex = 12;
                break;
            default:
                break;
        }

        return CollectionIndex;

    }
    void RefreshCollections()
    {
        m_Text_SkillCollections.text = m_skillCollectionHave + "/" + m_skillCollectionNeeds;
    }
    /// <summary>
    /// Forwards the change to the skill manager too. The count is capped only at the top, so a
    /// negative n can lower it. The icon snaps to 0.55 scale and its tweens are killed, so an older
    /// tween cannot fight the new punch.
    /// </summary>
    public void AddCollegeCollection(int n)
    {
        m_skillManager.AddCollegeCollection(n);
        m_skillCollectionHave += n;
        if (m_skillCollectionHave > m_skillCollectionNeeds)
        {
            m_skillCollectionHave = m_skillCollectionNeeds;
        }
        RefreshCollections();

        m_skillColletion.transform.localScale = Vector2.one * 0.55f;
        m_skillColletion.transform.DOKill();
        PunchScale(m_skillColletion);
    }

    /// <summary>
    /// Adding the full cost and then capping leaves the count at exactly the cost.
    /// </summary>
    public void SetCollegeCollectionFull()
    {
        AddCollegeCollection(m_skillCollectionNeeds);
    }

    /// <summary>
    /// Spends exactly the cost. Because the count is capped at the cost, it drops to 0.
    /// </summary>
    public void LaunchSkill()
    {
        if (m_skillCollectionHave >= m_skillCollectionNeeds)
        {
            AddCollegeCollection(-m_skillCollectionNeeds);
            RefreshCollections();
        }

    }

    public bool isSkillReady()
    {
        if (m_skillCollectionNeeds > m_skillCollectionHave)
        {
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Tweens back to 0.8 over one second after a 0.01 s delay; the null check skips objects
    /// destroyed during that delay.
    /// </summary>
    void PunchScale(GameObject m_Go)
    {
        Common_Expand.delayCall(this, () =>
        {
            if (m_Go == null)
            {
                return;
            }
            m_Go.transform.DOScale(0.8f, 1.0f);
        }, 0.01f);

    }

    public void SetCollectionsPos(bool isMod_CollegeSkill)
    {
        Vector2 pos1;
        Vector2 pos2;
        Vector2 pos3;
        Vector2 pos4;
        Vector2 pos5;

        ArrayList m_ArrayList = new ArrayList();
        if (isMod_CollegeSkill)
        {
            pos1 = new Vector2(-260, 0f);
            pos2 = new Vector2(20, 0f);
            pos3 = new Vector2(300, 0f);
            pos4 = new Vector2(-150f, 0f);
            pos5 = new Vector2(190, 0f);
        }
        else
        {
            pos1 = new Vector2(-190, 0f);
            pos2 = new Vector2(160f, 0f);
            pos3 = new Vector2(510, 0f);
            pos4 = new Vector2(-90f, 0f);
            pos5 = new Vector2(300, 0f);
        }
        m_ArrayList.Add(pos1);
        m_ArrayList.Add(pos2);
        m_ArrayList.Add(pos3);
        m_ArrayList.Add(pos4);
        m_ArrayList.Add(pos5);

        int subCount = 0;
        switch (m_activeConditions.Count)
        {
            case 1:
                subCount = 1;
                break;
            case 2:
                subCount = 3;
                break;
            default:
                break;
        }

        // Publishes all three condition positions, hidden or not, unlike the per-frame update,
        // which skips inactive slots.
        m_levelManager.m_CollectionPos1 = m_collectionGroup.transform.Find("Condition1").position;
        m_levelManager.m_CollectionPos2 = m_collectionGroup.transform.Find("Condition2").position;
        m_levelManager.m_CollectionPos3 = m_collectionGroup.transform.Find("Condition3").position;
    }

    /// <summary>
    /// The string form of StopCoroutine stops a slide that was started by name, so only one slide
    /// moves the padding at a time.
    /// </summary>
    public void ChangeCollectionPos(bool IsSpread)
    {
        StopCoroutine("_CollectionPosSpread");
        StartCoroutine("_CollectionPosSpread", IsSpread);
    }

    /// <summary>
    /// Slides the layout group's right padding at 500 units a second: down to 150 when spreading,
    /// and after a 0.3 s wait up to 350 otherwise. For example, spreading from 350 takes 0.4 s.
    /// Only the spreading direction snaps an overshoot to the end value.
    /// </summary>
    private IEnumerator _CollectionPosSpread(bool IsSpread)
    {
        if (!IsSpread) yield return new WaitForSeconds(.3f);
        int finalRight = 150 + M_Functions.BoolToInt(!IsSpread) * 200;
        float nowRight = this.m_collectionGroup.padding.right;
        float temp = -(M_Functions.BoolToInt(IsSpread) * 2 - 1) * 200 / .4f;
        while (IsSpread ? nowRight > finalRight : nowRight < finalRight)
        {
            nowRight += temp * Time.deltaTime;
            if (IsSpread && nowRight < finalRight) nowRight = finalRight;
            this.m_collectionGroup.padding.right = (int)nowRight;
            if (m_rects == null)
            {
                m_rects = m_collectionGroup.GetComponentsInChildren<RectTransform>();
            }
            // Marks every cached child rect for rebuild so the layout group reflows with the new
            // padding each frame; children added after the first slide are not in the cache.
            for (int i = 0, num = m_rects.Length; i < num; i++)
                LayoutRebuilder.MarkLayoutForRebuild(m_rects[i]);
            yield return null;
        }
    }


    /// <summary>
    /// Fades the skill shadow in to 0.2 alpha over 0.2 s, but only if it is not already showing.
    /// </summary>
    public void StartLaunchSkill()
    {
        this.m_skillManager.StartLaunchSkill();

        if (!this.skillShadowImage.gameObject.activeInHierarchy)
        {
            this.skillShadowImage.gameObject.SetActive(true);
            this.skillShadowImage.DOFade(.2f, .2f);
        }
    }

    /// <summary>
    /// Fades the shadow out over 0.5 s and deactivates it when the fade completes.
    /// </summary>
    public void EndLaunchSkill()
    {
        this.m_skillManager.EndLaunchSkill();

        if (this.skillShadowImage.gameObject.activeInHierarchy)
        {
            this.skillShadowImage.DOFade(0f, .5f).OnComplete(() => { this.skillShadowImage.gameObject.SetActive(false); });
        }
    }

    public void RefreshRate()
    {
    }

    StringBuilder Text_DropRate = new StringBuilder();
}
