/*
 * Runs one puzzle level on a 9x9 board as a scene singleton. On Start, InitMap reads a text map
 * from Resources and turns its tagged lines into mode flags, step or time limits, star thresholds,
 * collection goals, spawn weights, guides, skills and three square layers. It also places clouds,
 * a sun and gold keys on ice cells. During play, other managers call in to count steps, add score,
 * record collected goals, drop hanging squares and fire the assistant skill, and this class hands
 * control back by writing m_gamePlay.m_gameState and waitTime. ItemRates holds the live spawn
 * weights, and OrigRates is the baseline that StartEasyMode scales and ResetRate restores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no guard, so when more than one LevelManager wakes, the last one to run
    /// Awake is the one other classes reach.
    /// </summary>
    public static LevelManager Instance = null;

    /// <summary>
    /// Star thresholds for one, two and three stars, replaced by the SSC map line. The third value
    /// is also the top of the score bar.
    /// </summary>
    [HideInInspector]
    public int StarScore1 = 2000;

    [HideInInspector]
    public int StarScore2 = 6000;

    [HideInInspector]
    public int StarScore3 = 8000;

    /// <summary>
    /// Second field of the PC map line; it keeps 5 when the line has one field or is absent.
    /// </summary>
    [HideInInspector]
    public int m_MagicBottleAddSteps = 5;

    [HideInInspector]
    public int PCTimes1 = 1;

    [HideInInspector]
    public int PCTimes2 = 1;

    public GameObject m_ScoreShow;

    public GameObject m_GoldKey;

    public GameObject m_PendingItem_Sun;

    public GameObject m_PendingItem_Cloud;

    public GameObject m_Hero_Harvest;

    public GameObject m_LevelTarget;

    public GameObject m_GuideCanvas;


    /// <summary>
    /// Guide entry currently on screen; replaced each time the next entry is taken from the front
    /// of m_GuideInfos.
    /// </summary>
    M_GuideInfo m_guideInfo = new M_GuideInfo();

    [SerializeField]
    Vector3 _heroPosOffset;

    [SerializeField]
    Transform skillLightPos;

    [SerializeField]
    Transform m_SkillBallFollower;

    /// <summary>
    /// Board-space rectangle that CheckGuidePos allows while a guide is up; rebuilt from each guide
    /// entry's window position and size.
    /// </summary>
    [HideInInspector]
    public Vector2 ActivePosMax_Guide = Vector2.zero;

    [HideInInspector]
    public Vector2 ActivePosMin_Guide = Vector2.zero;

    /// <summary>
    /// Queue of M_GuideInfo built from the GUIDE line; the front entry is shown and then removed,
    /// so Count is the number still to come.
    /// </summary>
    ArrayList m_GuideInfos = new ArrayList();

    /// <summary>
    /// The sun object made when pending mode is on; tryCollectGoldKeys asks it to check whether it
    /// is free.
    /// </summary>
    GameObject PendingItemInLevel;

    [HideInInspector]
    public bool isFirstLightning = true;

    [HideInInspector]
    public HeroManager m_heroManager;

    [HideInInspector]
    public UIHeadManager m_UIHeadManager;

    public GameObject[] m_Items;

    public Sprite[] m_Needs;

    [HideInInspector] public bool isMod_Collect;
    [HideInInspector] public bool isCollection1Full;
    [HideInInspector] public bool isCollection2Full;
    [HideInInspector] public bool isCollection3Full;
    [HideInInspector] public bool isModBoss;
    [HideInInspector] public bool isModKey;
    [HideInInspector] public bool isMod_SpecailCollect;
    [HideInInspector] public bool isMod_Scorched;
    [HideInInspector] public bool isMod_MagicGrass;
    [HideInInspector] public bool isMod_SantaGift;
    [HideInInspector] public bool isMod_BombBox;
    [HideInInspector] public bool isMod_Dragon;
    [HideInInspector] public bool isMod_CollegeSkill;
    [HideInInspector] public bool isMod_Hard;

    [HideInInspector] public bool isMod_Guide;
    [HideInInspector] public bool isMod_ItemMachine;
    [HideInInspector] public bool isSwapToStopGuide;
    [HideInInspector] public bool isGuiding;

    [HideInInspector] public bool isHideCondisions;

    [HideInInspector] public bool isModPending;
    [HideInInspector] public bool isPendOver;
    [HideInInspector] public bool isPendDropOver;

    [HideInInspector] public bool isModBless;

    [HideInInspector] public bool isCollegeSkillLaunching;

    [HideInInspector] public bool isMod_MagicBottle;
    [HideInInspector] public bool isLevelEnd;
    [HideInInspector] public bool isRevivedByAds;
    [HideInInspector] public bool isBossSkillLaunch;
    [HideInInspector] public bool isGameOver;
    [HideInInspector] public int GameMod;
    [HideInInspector] public int LimitType;
    [HideInInspector] public int ReviveTime;
    [HideInInspector] public int LevelStep;
    [HideInInspector] public int LevelTime;
    [HideInInspector] public int CollectCount;
    [HideInInspector] public int TopLine;
    [HideInInspector] public int BossBloods;
    [HideInInspector] public int BossSkillBlood;
    [HideInInspector] public int BossSkillInterval;
    [HideInInspector] public int BossSkillInterval_Current;
    [HideInInspector] public int BossBloodRest;
    [HideInInspector] public int MapCount;
    [HideInInspector] public int MapIndex;
    [HideInInspector] public int m_specailItemInGame;
    [HideInInspector] public int maxMagicBottles;
    [HideInInspector] public int m_MagicBottleInGame;
    [HideInInspector] public int m_TotleMagicBottle;
    [HideInInspector] public int PCIndex1;
    [HideInInspector] public int PCIndex2;
    public bool isNewTurn;
    [HideInInspector] public Vector2 m_HeroCollectPos;
    [HideInInspector] public Vector2 m_StepPos;
    [HideInInspector] public Vector2 m_CollectionPos1;
    [HideInInspector] public Vector2 m_CollectionPos2;
    [HideInInspector] public Vector2 m_CollectionPos3;
    [HideInInspector] public int m_scoreInLevel;
    int BlessCount;
    /// <summary>
    /// Square managers indexed [column, row]; RefreshPendingSpaceState and
    /// CollegeSkill_CleanScorchedPlace write layer states through it.
    /// </summary>
    public SquareManager[,] floorPool = new SquareManager[9, 9];
    private M_GamePlay m_gamePlay;
    [HideInInspector]
    public TextMesh m_bless;
    [HideInInspector]
    public Hero_HarvestManager m_Hero_HarvestManager;
    [HideInInspector]
    public int m_ChallengeScore;
    [HideInInspector]
    public int BombsInLevel;
    [HideInInspector]
    public int MaxBombs;

    [HideInInspector]
    public GuideCanvasManager m_guideCanvasManager;
    [HideInInspector]
    public int m_StepAdd;
    [HideInInspector]
    public int m_StepLeft_Win;
    [HideInInspector]
    public int m_CurrentSkill;
    [HideInInspector]
    public Collections m_CollegeCollection;
    [HideInInspector]
    public Vector2 m_CollegeCollectionPos;
    int m_skillCount;
    [HideInInspector]
    public bool isBossSheild;
    public Sprite[] m_FightMaps;

    [HideInInspector]
    public float DropRate_DeriveBox = 0;
    public GameObject[] m_Edges;
    /// <summary>
    /// Captured in Start with UtcNow so getUseTime can report the elapsed play time.
    /// </summary>
    private DateTime LevelStartTime;

    private bool _needCollectBookColor;

    private bool _needCollectBook;

    /// <summary>
    /// Key counts: the "1" counts are keys created later by PendingSpace when hanging squares drop,
    /// and the "2" counts are keys placed at load. A PEND line whose first value is not positive
    /// swaps the two sets.
    /// </summary>
    int Key_B1;
    int Key_B2;
    int Key_S1;
    int Key_S2;
    bool hasBigKey;
    bool hasSmallKey;

    [HideInInspector]
    public bool IsBossDead;
    bool isSkillStart;
    [HideInInspector]
    public bool NoMoreTarget;
    bool isPCing;
    bool isLastStep;
    /// <summary>
    /// Moves since the last collected goal item: UselessStep drives a single analytics report, and
    /// PassSteps drives the tool-use hint. AddCollection resets both.
    /// </summary>
    int UselessStep;
    int PassSteps;
    /// <summary>
    /// CheckToolUseGuide shows the hint once PassSteps goes above this count.
    /// </summary>
    int GuideStep = 4;
    /// <summary>
    /// Makes sure the idle-steps report goes out at most once between two collections.
    /// </summary>
    bool isReadyReportStepPass = true;

    /// <summary>
    /// Highest row that holds a normal square in each column, filled while matrix rows are parsed
    /// and raised again by expandSquare. PreLoadSpecialItem drops special items onto these rows.
    /// </summary>
    public int[] ColumnTopLine = new int[9];

    /// <summary>
    /// Baseline spawn weights per item index, read from the ITR line. The defaults sum to 100, and
    /// the first six are the weights RandomItemColor draws from. StartEasyMode derives ItemRates
    /// from these, and ResetRate copies them back.
    /// </summary>
    [HideInInspector]
    public int[] OrigRates = new int[] { 17, 17, 17, 17, 16, 16, 0, 0, 0 };

    /// <summary>
    /// Live spawn weights used by RandomItemIndex and RandomItemColor; they start equal to
    /// OrigRates and are changed by StartEasyMode and SetHarvestRate.
    /// </summary>
    [HideInInspector]
    public int[] ItemRates = new int[] { 17, 17, 17, 17, 16, 16, 0, 0, 0 };

    /// <summary>
    /// Goal type per slot, 0-based here while the UI numbers slots 1 to 3; PhaseCollections fills
    /// them and mirrors each one into m_UIHeadManager.m_Collections.
    /// </summary>
    [HideInInspector]
    public Collections[] m_Collections = new Collections[3];

    List<Vector2> m_ColorBombs = new List<Vector2>();

    /// <summary>
    /// Two-cell bombs read from the matrix are listed here at their lower-left cell.
    /// </summary>
    ArrayList m_bossBloods = new ArrayList();

    /// <summary>
    /// Holds 30 until an LMT line with limit type 0 sets the level's step count.
    /// </summary>
    int StepLeft = 30;

    int m_targetScore = 6000;

    [HideInInspector]
    public int BombStepInLevel = 5;

    M_CollegeSkill[] m_CollegeSkills = new M_CollegeSkill[2];

    /// <summary>
    /// Pixel size of one cell. Start replaces it with M_GamePlay's value, and every grid-to-world
    /// conversion here multiplies by it.
    /// </summary>
    float UnitScale = 160f;

    [HideInInspector]
    public List<int> needCounts = new List<int>();

    [HideInInspector]
    public List<Sprite> collectItems = new List<Sprite>();

    /// <summary>
    /// Fallback layers with every square set to 1. InitMap points map_Upper, map_Bottom and map_Top
    /// at these arrays rather than copying them.
    /// </summary>
    int[] initialUpperMap = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    int[] initialBottomMap = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    int[] initialTopMap = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    /// <summary>
    /// Square layers stored bottom row first, so a cell at column x and row y is at index y * 9 +
    /// x. A value of 100 or more marks a hanging square that PendingSpace later lowers by 100.
    /// </summary>
    [HideInInspector]
    public int[] map_Top = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    [HideInInspector]
    public int[] map_Upper = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    [HideInInspector]
    public int[] map_Bottom = new int[]
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    /// <summary>
    /// Board positions of hidden keys and the sun. CollegeSkill_StartFindKey picks from here first
    /// and uses m_KeyVisablePoses only when this list is empty.
    /// </summary>
    [HideInInspector]
    public ArrayList m_KeyPoses = new ArrayList();

    [HideInInspector]
    public ArrayList m_KeyVisablePoses = new ArrayList();

    ArrayList m_CleanIceTargets = new ArrayList();
    ArrayList m_CleanBlockTargets = new ArrayList();
    ArrayList m_CleanBookTargets = new ArrayList();
    /// <summary>
    /// Target lists for the clean skills are rebuilt by their get...Targets scans before each
    /// launch, and each chosen target is removed so one round never picks it twice.
    /// </summary>
    ArrayList m_CleanSantaGiftTargets = new ArrayList();
    ArrayList m_CleanLockTargets = new ArrayList();
    ArrayList m_CleanScorchedPlaceTargets = new ArrayList();
    ArrayList m_DragonEggTargets = new ArrayList();

    /// <summary>
    /// Queue of gift StoneManagers waiting to make an item. AddPositiveCreate_SantaGift refuses
    /// duplicates, and DoPositiveCreate_SantaGift takes them from the front one at a time.
    /// </summary>
    [HideInInspector]
    public ArrayList m_PCLists = new ArrayList();

    /// <summary>
    /// Registers the singleton and gives m_Collections and SpecialNeeds fresh three-slot arrays
    /// before any map parsing fills them.
    /// </summary>
    void Awake()
    {
        Instance = this;

        m_Collections = new Collections[3];
        SpecialNeeds = new int[3];
    }

    /// <summary>
    /// The order matters: InitMap has to run before the step counter and skill UI are set up,
    /// because it sets StepLeft and m_skillCount. m_UIHeadManager is used here and all through
    /// InitMap, so it has to be assigned before Start runs. StartEasyMode comes last because it
    /// reads the goals and rates that InitMap parsed.
    /// </summary>
    void Start()
    {
        LevelStartTime = DateTime.UtcNow;
        MapCount = M_GameData.getMapLevel();
        InitMap();
        m_UIHeadManager.changeStep(StepLeft);
        m_UIHeadManager.SetCollegeSkillCount(m_skillCount);
        // With at least one CS skill, slot 0 becomes the active skill and its colour becomes
        // m_CollegeCollection, which addChangeIndex later uses as a fallback weight index.
        if (m_skillCount > 0)
        {
            m_UIHeadManager.SetCollegeSkill(m_CollegeSkills[0], m_CollegeSkills[1]);
            m_CurrentSkill = 0;
            m_CollegeCollection = m_CollegeSkills[0].Collections;
            isMod_CollegeSkill = true;
        }

        m_UIHeadManager.SetCollectionsPos(isMod_CollegeSkill);
        m_gamePlay = M_GamePlay.Instance;
        UnitScale = m_gamePlay.UnitScale;
        MapIndex = M_Functions.GetMapIndexFromLevel(MapCount);

        //读取测试参数
        if (M_Functions.IsScreenshotMod)
        {
            Debug.Log("截图模式！");
            StartCoroutine(ScreenShot());
        }
        StartEasyMode();
    }

    /// <summary>
    /// Only waits four seconds; nothing follows the wait.
    /// </summary>
    IEnumerator ScreenShot()
    {
        yield return new WaitForSeconds(4);
    }

    /// <summary>
    /// Saves the next level number and reloads build scene 2, but only while MapCount is below the
    /// total level count, so on the last level nothing happens.
    /// </summary>
    void LoadNextLevel()
    {
        if (MapCount < Vals.Inst._totalLevelCount)
        {
            M_GameData.setMapLevel(MapCount + 1);
            Application.LoadLevel(2);
        }
    }

    /// <summary>
    /// Turns a goal type number into a goal name with a leading space for the level-target text.
    /// Types 1 to 7 all give the candy text, 8 and 9 the bear text, and any unlisted type gives the
    /// fixed fallback word.
    /// </summary>
    string getCollectionTypeStr(int collectType)
    {
        switch (collectType)
        {
            case 1:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 2:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 3:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 4:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 5:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 6:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 7:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);

            case 8:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Bears);

            case 9:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Bears);

            case 10:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_GingerMan);

            case 13:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Lollipops);

            case 14:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Bird);

            case 15:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Cookies);

            case 16:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Chocolates);

            case 36:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_CookieDog);

            case 37:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Pearl);

            case 38:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Macaron);

            case 39:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_CookieClown);

            case 44:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_IceCreamCandy);

            case 54:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Marshmallow_Color);

            case 61:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Chocolate_Color);

            case 67:
                return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);

            default:			//if not defined
                return " somthing";
        }

    }
    /// <summary>
    /// Comma-separated goal names built from the CIN lines; ShowLevelTarget runs only when this is
    /// non-empty.
    /// </summary>
    [HideInInspector]
    public string m_levelGoals = string.Empty;
    /// <summary>
    /// Builds the level from its text map. Each line is matched by its leading tag, and lines with
    /// no tag are matrix rows for whichever layer the last MATRIX_ header chose. The order of lines
    /// matters where one tag reads state left by another: BOSS needs GM 3 first, PEND swaps key
    /// counts that the CIN lines already added, and CIN2 and CIN3 are dropped once CIN1 hides the
    /// goals. Ice cells collected during parsing feed the sun and key placement and are then
    /// cleared.
    /// </summary>
    void InitMap()
    {
        // Sets the PlayerPrefs entry named from AdsID.ads4 back to 0 on every level load.
        PlayerPrefs.SetInt("adsString" + AdsID.ads4.ToString(), 0);
        //读取地图
        map_Upper = initialUpperMap;
        map_Bottom = initialBottomMap;
        map_Top = initialTopMap;

        string filename = string.Empty;

        // filename is empty, so the path is just the folder and the level number; for example,
        // level 12 loads "LevelRes/Maps/12".
        TextAsset mapAsset = Resources.Load("LevelRes/Maps/" + filename + MapCount.ToString()) as TextAsset;
        // A missing resource leaves mapAsset null, and this line then throws.
        string mapText = mapAsset.text;
        // Blank lines are dropped here, and any line under four characters is skipped just below,
        // which also covers matrix rows that short.
        string[] allLines = mapText.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        int n_Upper = 0;
        int n_Bottom = 0;
        int n_Top = 0;
        M_LevelMatrixType matrixType = M_LevelMatrixType.Mix;
        bool hasBottom = false;
        bool hasTop = false;
        foreach (var line in allLines)
        {
            if (line.Length < 4)
                continue;

            //游戏类型
            if (line.StartsWith("GM"))
            {
                string tempStr = line.Replace("GM", string.Empty).Trim();
                // GM 1 is a collect level, 2 a special collect level, 3 a boss level, and 4 a
                // collect level with keys. Other values set no flag.
                GameMod = int.Parse(tempStr);
                switch (GameMod)
                {
                    case 1:
                        isMod_Collect = true;
                        break;
                    case 2:
                        isMod_SpecailCollect = true;
                        break;
                    case 3:
                        isModBoss = true;
                        break;
                    case 4:
                        isMod_Collect = true;
                        isModKey = true;
                        break;
                    default:
                        break;
                }
                //开启背景音乐
                if (M_GameData.getIsMusicOpen())
                {
                    // The game music starts 2.25 seconds after the GM line is read, and only when
                    // music is switched on in the saved settings.
                    Common_Expand.delayCall(this, delegate ()
                    {
                        Glb<CommonCode.SndMgr>.Inst.changeBgm("game", true, true, false);
                        M_Functions.MusicLoopTime++;
                    }, 2.25f);
                }
            }
            //关卡限制
            else if (line.StartsWith("LMT"))
            {
                // Written as "type/value". For example, "LMT 0/30" gives a 30-step level with
                // StepLeft = 30, and any other type stores the value as LevelTime.
                string tempStr = line.Replace("LMT", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                LimitType = int.Parse(tempNumbers[0].Trim());
                if (LimitType == 0)
                {
                    LevelStep = int.Parse(tempNumbers[1].Trim());
                    StepLeft = LevelStep;
                }
                else
                {
                    LevelTime = int.Parse(tempNumbers[1].Trim());
                }

            }
            //关卡目标分
            else if (line.StartsWith("SSC"))
            {
                // Three slash-separated thresholds; the third becomes the maximum of the score
                // bar.
                string tempStr = line.Replace("SSC", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                StarScore1 = int.Parse(tempNumbers[0].Trim());
                StarScore2 = int.Parse(tempNumbers[1].Trim());
                StarScore3 = int.Parse(tempNumbers[2].Trim());
                m_UIHeadManager.setMaxScore(StarScore3);
                // Star marks are placed as fractions of the third threshold: 2000/6000/8000 gives
                // 0.25, 0.75 and 1.
                float[] starScore = { 1f * StarScore1 / StarScore3, 1f * StarScore2 / StarScore3, 1f };
                m_UIHeadManager.setStars(starScore);
            }
            //第一收集条件
            else if (line.StartsWith("CIN1"))
            {
                // Written as "type/count/count". PhaseCollections sets up the UI slot from the
                // same fields, and the type also adds a goal name to m_levelGoals.
                string tempStr = line.Replace("CIN1", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                PhaseCollections(tempNumbers, 1);

                int needCollectionIndex = Common_Expand.getVal(tempNumbers, 0, 0);
                // Type 7 is counted as type 4 here and again in PhaseCollections, so both give the
                // same goal name and slot type.
                if (needCollectionIndex == 7) needCollectionIndex = 4;

                if (needCollectionIndex != 0)
                {
                    string collectName = getCollectionTypeStr(needCollectionIndex);
                    if (collectName != string.Empty) m_levelGoals += collectName;
                }

                // Book goals (13) and coloured book goals (54) are flagged only in collect mode,
                // so the GM line has to come before the CIN lines for these flags to be set.
                if (isMod_Collect)
                {
                    if (needCollectionIndex == 13) _needCollectBook = true;
                    if (needCollectionIndex == 54) _needCollectBookColor = true;
                }
            }
            //第⼆收集条件
            else if (line.StartsWith("CIN2"))
            {
                // isHideCondisions is set when slot 1 is NoCollection, and from then on every CIN2
                // and CIN3 line is skipped.
                if (!isHideCondisions)
                {
                    string tempStr = line.Replace("CIN2", string.Empty).Trim();
                    string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                    PhaseCollections(tempNumbers, 2);
                    int needCollectionIndex = Common_Expand.getVal(tempNumbers, 0, 0);
                    if (needCollectionIndex == 7) needCollectionIndex = 4;

                    if (needCollectionIndex != 0)
                    {
                        string collectName = getCollectionTypeStr(needCollectionIndex);
                        // A name is added only after the first goal has produced one and only if
                        // it is not already in the text, so two candy goals show "Candies" once.
                        if (m_levelGoals.Length > 0 && !m_levelGoals.Contains(collectName))
                        {
                            m_levelGoals += ("," + collectName);
                        }
                    }

                    if (isMod_Collect)
                    {
                        if (needCollectionIndex == 13) _needCollectBook = true;
                        if (needCollectionIndex == 54) _needCollectBookColor = true;
                    }
                }
            }
            //第三收集条件
            else if (line.StartsWith("CIN3"))
            {
                if (!isHideCondisions)
                {
                    string tempStr = line.Replace("CIN3", string.Empty).Trim();
                    string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                    PhaseCollections(tempNumbers, 3);
                    int needCollectionIndex = Common_Expand.getVal(tempNumbers, 0, 0);
                    if (needCollectionIndex == 7) needCollectionIndex = 4;

                    if (needCollectionIndex != 0)
                    {
                        string collectName = getCollectionTypeStr(needCollectionIndex);
                        if (m_levelGoals.Length > 0 && !m_levelGoals.Contains(collectName))
                        {
                            m_levelGoals += ("," + collectName);
                        }
                    }

                    if (isMod_Collect)
                    {
                        if (needCollectionIndex == 13) _needCollectBook = true;
                        if (needCollectionIndex == 54) _needCollectBookColor = true;
                    }
                }
            }

            //Boss 模式
            else if (line.StartsWith("BOSS"))
            {
                // Read only when GM 3 appeared earlier. Field 0 is skipped, and fields 1 to 3 give
                // boss health, the health at which its skill triggers, and the skill interval. The
                // interval counter starts at 0.
                if (isModBoss)
                {
                    string tempStr = line.Replace("BOSS", string.Empty).Trim();
                    string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 1; i < tempNumbers.Length; i++)
                    {
                        switch (i)
                        {
                            case 1:
                                BossBloods = int.Parse(tempNumbers[i].Trim());
                                break;
                            case 2:
                                BossSkillBlood = int.Parse(tempNumbers[i].Trim());
                                break;
                            case 3:
                                BossSkillInterval = int.Parse(tempNumbers[i].Trim());
                                //只有达到此值时才会触发
                                BossSkillInterval_Current = 0;
                                break;
                            default:
                                break;
                        }
                    }

                }
            }
            //正聪明参数
            else if (line.StartsWith("PC"))
            {
                // In the loop, a zero first field stops parsing after field 0. The two checks
                // after the loop read field 0 again, and field 1 when it exists, so a PC line with
                // a zero first field still sets m_MagicBottleAddSteps from field 1.
                string tempStr = line.Replace("PC", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < tempNumbers.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (int.Parse(tempNumbers[0].Trim()) > 0)
                            {
                                isMod_MagicBottle = true;
                                maxMagicBottles = int.Parse(tempNumbers[0].Trim());
                            }
                            break;
                        case 1:
                            m_MagicBottleAddSteps = int.Parse(tempNumbers[1].Trim());
                            break;
                        case 2:
                            m_TotleMagicBottle = int.Parse(tempNumbers[2].Trim());
                            break;
                        default:
                            break;
                    }
                    if (!isMod_MagicBottle)
                        break;
                }

                if (int.Parse(tempNumbers[0].Trim()) > 0)
                {
                    isMod_MagicBottle = true;
                    maxMagicBottles = int.Parse(tempNumbers[0].Trim());
                }
                if (tempNumbers.Length > 1)
                {
                    m_MagicBottleAddSteps = int.Parse(tempNumbers[1].Trim());
                }
            }
            //天上掉东西
            else if (line.StartsWith("PEND"))
            {
                // A positive first value turns on pending mode. Any other value swaps the pending
                // and initial key counts from the CIN lines, so those keys are placed at load
                // instead of when squares drop.
                string tempStr = line.Replace("PEND", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                if (int.Parse(tempNumbers[0].Trim()) > 0)
                {
                    isModPending = true;
                }
                else
                {
                    //反转钥匙
                    int temp_key = Key_B1;
                    Key_B1 = Key_B2;
                    Key_B2 = temp_key;

                    temp_key = Key_S1;
                    Key_S1 = Key_S2;
                    Key_S2 = temp_key;
                }

                if (int.Parse(tempNumbers[0].Trim()) == 1)
                { //云块生成位置
                    // Cloud cells come in pairs starting at field 3: fields 3 and 4 give the first
                    // cell, fields 5 and 6 the next, and so on; fields 1 and 2 are not read.
                    for (int i = 4; i < tempNumbers.Length; i = i + 2)
                    {
                        Quaternion rotation = Quaternion.identity;
                        // A cell pair (4, 4) becomes (0.5, 0.5). The cloud is turned so that its
                        // down axis points along that vector, and it is placed at that vector
                        // times UnitScale, raised 20 pixels and shifted by GamePosOffset.
                        Vector2 m_pos = new Vector2(int.Parse(tempNumbers[i - 1].Trim()) - 3.5f, int.Parse(tempNumbers[i].Trim()) - 3.5f);
                        rotation = Quaternion.FromToRotation(new Vector3(0f, -1f, 0f), m_pos);
                        GameObject m_tempCloud = GameObject.Instantiate(m_PendingItem_Cloud, m_pos * UnitScale + new Vector2(0f, 20f) + M_Functions.GamePosOffset, rotation);
                        m_tempCloud.transform.SetParent(transform);
                        m_tempCloud.transform.localScale = Vector3.one;
                        m_tempCloud.GetComponent<PendItemManager>().setCloud();
                        m_CloudObjs.Add(m_tempCloud);
                    }
                }
            }
            //生成概率
            else if (line.StartsWith("ITR"))
            {
                // Up to nine slash-separated weights, one per item index. Any value past the ninth
                // is ignored.
                string tempStr = line.Replace("ITR", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < tempNumbers.Length && i < 9; i++)
                {
                    ItemRates[i] = int.Parse(tempNumbers[i].Trim());
                    // Weight at index 6 is moved into index 3, so index 6 always ends up 0. For
                    // example, 10 at index 6 and 17 at index 3 become 0 and 27.
                    if (i == 6 && ItemRates[i] > 0)
                    {
                        //暮光树木(可过河)
                        ItemRates[3] += ItemRates[i];
                        ItemRates[i] = 0;
                    }
                    if (i == 7 && ItemRates[i] > 0)
                    {
                        //赤龙概率
                        isMod_Dragon = true;
                    }
                    else if (i == 8 && ItemRates[i] > 0)
                    {
                        //水龙概率
                        isMod_Dragon = true;
                    }
                }
                // The parsed weights become the baseline that StartEasyMode scales from and
                // ResetRate restores. A clone is taken so that later changes to ItemRates leave
                // this baseline alone.
                OrigRates = (int[])ItemRates.Clone();
                m_UIHeadManager.RefreshRate();
            }
            else if (line.StartsWith("GOAL"))
            {
                continue;
            }
            //预加载道具
            else if (line.StartsWith("PREL"))
            {
                // Preset items in groups of four: type, colour, column, row. The column and row
                // are reserved in PreLoadUserdPoses so PreLoadSpecialItem will not drop onto them.
                // Fields left over after the last full group are ignored.
                string tempStr = line.Replace("PREL", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i + 3 < tempNumbers.Length; i = i + 4)
                {
                    int[] tempData = new int[4];
                    for (int j = 0; j < 4; j++)
                    {
                        tempData[j] = int.Parse(tempNumbers[i + j].Trim());
                    }
                    PreLoadUserdPoses.Add(new Vector2(int.Parse(tempNumbers[i + 2].Trim()), int.Parse(tempNumbers[i + 3].Trim())));
                    m_PreLoadItems.Add(tempData);
                }
            }
            else if (line.StartsWith("BOMB"))
            {
                // "1/steps/max" turns on bomb boxes: the second field is the countdown given to
                // each box, and the third is the cap.
                string tempStr = line.Replace("BOMB", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (int.Parse(tempNumbers[0].Trim()) == 1)
                {
                    isMod_BombBox = true;
                    MaxBombs = int.Parse(tempNumbers[2].Trim());
                    BombStepInLevel = int.Parse(tempNumbers[1].Trim());
                }
            }
            else if (line.StartsWith("CS"))
            {
                // Assistant skills in groups of four: skill index, an unread field, needed count,
                // and a skill parameter. Three skills also set the colour that fills their meter.
                // m_skillCount counts the groups read.
                string tempStr = line.Replace("CS", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0, length = tempNumbers.Length; i * 4 + 3 < length; i++)
                {
                    M_CollegeSkill temp = new M_CollegeSkill();
                    temp.Index = (M_CollegeSkillIndex)int.Parse(tempNumbers[i * 4].Trim());
                    switch (temp.Index)
                    {
                        case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                            temp.Collections = Collections.Item_G;
                            break;
                        case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                            temp.Collections = Collections.Item_Y;
                            break;
                        case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                            temp.Collections = Collections.Item_R;
                            break;
                        default:
                            break;
                    }
                    temp.NeedCount = int.Parse(tempNumbers[i * 4 + 2].Trim());
                    temp.PrivateParameter = int.Parse(tempNumbers[i * 4 + 3].Trim());
                    m_CollegeSkills[i] = temp;
                    m_skillCount++;
                }
            }
            else if (line.StartsWith("HARD"))
            {
                continue;
            }
            else if (line.StartsWith("GUIDE"))
            {
                // After a leading 1 flag, each guide uses twelve fields: hero position, text id,
                // window x and y, window size x and y (each plus 1), finger mode, finger start x
                // and y, finger stop x and y, and end mode.
                string tempStr = line.Replace("GUIDE", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                if (int.Parse(tempNumbers[0].Trim()) == 1)
                {
                    int infoLength = 12;
                    // With 25 fields, (25 - 1) / 12 gives 2 guides. Fields that do not make a full
                    // group are ignored.
                    int count = (tempNumbers.Length - 1) / infoLength;
                    for (int i = 0; i < count; i++)
                    {
                        isMod_Guide = true;
                        M_GuideInfo m_temp = new M_GuideInfo();
                        m_temp.HeroPos = int.Parse(tempNumbers[(1 + i * infoLength)].Trim());
                        m_temp.GuideText = LanguageManager.GetInstance().GetGameText(int.Parse(tempNumbers[(2 + i * infoLength)].Trim()));
                        m_temp.WindowPos = new Vector2(float.Parse(tempNumbers[(3 + i * infoLength)].Trim()), float.Parse(tempNumbers[(4 + i * infoLength)].Trim()));
                        m_temp.WindowScale = new Vector2(float.Parse(tempNumbers[(5 + i * infoLength)].Trim()), float.Parse(tempNumbers[(6 + i * infoLength)].Trim())) + Vector2.one;
                        m_temp.FingerMod = int.Parse(tempNumbers[(7 + i * infoLength)].Trim());
                        m_temp.FingerStartPos = new Vector2(float.Parse(tempNumbers[(8 + i * infoLength)].Trim()), float.Parse(tempNumbers[(9 + i * infoLength)].Trim()));
                        m_temp.FingerStopPos = new Vector2(float.Parse(tempNumbers[(10 + i * infoLength)].Trim()), float.Parse(tempNumbers[(11 + i * infoLength)].Trim()));
                        m_temp.EndMod = int.Parse(tempNumbers[(12 + i * infoLength)].Trim());
                        m_GuideInfos.Add(m_temp);
                    }

                    // A three-field line "1/hero/text" is a short guide whose text is used as
                    // written instead of being looked up by id.
                    if (count == 0 && tempNumbers.Length == 3)
                    {
                        isMod_Guide = true;
                        M_GuideInfo m_temp = new M_GuideInfo();
                        m_temp.HeroPos = int.Parse(tempNumbers[1].Trim());
                        m_temp.GuideText = tempNumbers[2].Trim();
                        m_GuideInfos.Add(m_temp);
                    }
                }
                // Guides are switched off in screenshot mode even when the map defines them.
                if (M_Functions.IsScreenshotMod)
                    isMod_Guide = false;
            }
            else if (line.StartsWith("DERIVE"))
            {
                //生成条件
                //掉落元件概率
                string tempStr = line.Replace("DERIVE", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                // First field is the drop chance for derive boxes. After it come pairs of item id
                // and weight, and entry 0 of DeriveItemRates keeps their running total.
                DropRate_DeriveBox = float.Parse(tempNumbers[0].Trim());
                DeriveItemRates.Add(new int[1]);
                for (int i = 0, length = tempNumbers.Length; i * 2 + 2 < length; i++)
                {
                    int itemIndex = int.Parse(tempNumbers[i * 2 + 1].Trim());
                    int rate = int.Parse(tempNumbers[i * 2 + 2].Trim());
                    DeriveItemRates.Add(new int[] { itemIndex, rate });
                    DeriveItemRates[0][0] += rate;
                }
                if (DeriveItemRates[0][0] == 0)
                {
                    // With no weights read, the drop chance is set to 0 so GetDeriveItemID is
                    // never asked to draw from an empty total.
                    Debug.LogError("没有读取到元件概率");
                    DropRate_DeriveBox = 0;
                }
            }
            else if (line.StartsWith("MOD_IM"))
            {
                // Item machines in groups of four: item index, step interval, column, row. A
                // machine cell is taken out of the ice list so that no key or sun is placed on it.
                isMod_ItemMachine = true;
                string tempStr = line.Replace("MOD_IM", string.Empty).Trim();
                string[] tempNumbers = tempStr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                Debug.Log(tempNumbers.Length);
                for (int i = 0, length = tempNumbers.Length; i * 4 + 3 < length; i++)
                {
                    ItemMachineInfo temp = new ItemMachineInfo();
                    temp.ItemIndex = int.Parse(tempNumbers[i * 4].Trim());
                    temp.Steps = int.Parse(tempNumbers[i * 4 + 1].Trim());
                    temp.PosX = int.Parse(tempNumbers[i * 4 + 2].Trim());
                    temp.PosY = int.Parse(tempNumbers[i * 4 + 3].Trim());
                    Level_ItemMachineIfos.Add(temp);
                    if (m_IcePoses.Contains(new Vector2(temp.PosX, temp.PosY)))
                    {
                        m_IcePoses.Remove(new Vector2(temp.PosX, temp.PosY));
                    }
                }
            }
            //推算元素位置
            else if (line.StartsWith("MATRIX_UP"))
            {
                // Headers switch which layer later rows fill. Rows read before any header go to
                // the upper layer, which is the default Mix case.
                matrixType = M_LevelMatrixType.Upper;
                continue;
            }
            else if (line.StartsWith("MATRIX_DOWN"))
            {
                matrixType = M_LevelMatrixType.Bottom;
                hasBottom = true;
                continue;
            }
            else if (line.StartsWith("MATRIX_TOP"))
            {
                matrixType = M_LevelMatrixType.Top;
                hasTop = true;
                continue;
            }
            else
            {
                //处理矩阵方法
                if (line.Length < 3)
                    continue;

                // Each row fills one board row from the top down: the first row of a section is
                // row 8, the next row 7, and so on. Each layer has its own row counter.
                switch (matrixType)
                {
                    case M_LevelMatrixType.Mix:
                        #region "case M_LevelMatrixType.Mix:"
                        string[] tempStrings_1 = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < tempStrings_1.Length; i++)
                        {
                            int temp = int.Parse(tempStrings_1[i].Trim());
                            // The index is (8 - rowsRead) * 9 + column. For example, the third row
                            // (rowsRead 2), column 4, goes to index 6 * 9 + 4 = 58.
                            map_Upper[(8 - n_Upper) * 9 + i] = temp;
                            switch ((M_SquareState)temp)
                            {
                                case M_SquareState.Normal:			//CH	普通
                                    // Keeps the highest row with a Normal value in each column.
                                    // Rows arrive top down, so the first Normal in a column sets
                                    // its top line.
                                    if (8 - n_Upper > ColumnTopLine[i])
                                    {
                                        ColumnTopLine[i] = 8 - n_Upper;
                                    }
                                    break;
                                // A bomb or macaroon takes a 2x2 block with the read cell at its
                                // lower-left corner. All four cells are reserved, and a preload
                                // entry of type, colour 0, column and row is queued.
                                case M_SquareState.ColorBomb:
                                    m_ColorBombs.Add(new Vector2(i, 8 - n_Upper));
                                    int[] tempData_1 = new int[4];
                                    tempData_1[0] = (int)M_ItemType.ColorBomb;
                                    tempData_1[2] = i;
                                    tempData_1[3] = 8 - n_Upper;
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper + 1));
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper + 1));
                                    m_PreLoadItems.Add(tempData_1);
                                    break;
                                case M_SquareState.Macaroon:
                                    int[] tempData_2 = new int[4];
                                    tempData_2[0] = (int)M_ItemType.Macaroon;
                                    tempData_2[2] = i;
                                    tempData_2[3] = 8 - n_Upper;
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper + 1));
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper + 1));
                                    m_PreLoadItems.Add(tempData_2);
                                    break;
                                default:
                                    break;
                            }
                        }
                        n_Upper++;
                        break;
                        #endregion
                    case M_LevelMatrixType.Upper:
                        #region "case M_LevelMatrixType.Upper:"
                        string[] tempStrings_U = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < tempStrings_U.Length; i++)
                        {
                            int temp = int.Parse(tempStrings_U[i].Trim());
                            map_Upper[(8 - n_Upper) * 9 + i] = temp;
                            switch ((M_SquareState)temp)
                            {
                                case M_SquareState.Normal:			//CH	普通
                                    if (8 - n_Upper > ColumnTopLine[i])
                                    {
                                        ColumnTopLine[i] = 8 - n_Upper;
                                    }
                                    break;
                                case M_SquareState.ColorBomb:
                                    m_ColorBombs.Add(new Vector2(i, 8 - n_Upper));
                                    int[] tempData_1 = new int[4];
                                    tempData_1[0] = (int)M_ItemType.ColorBomb;
                                    tempData_1[2] = i;
                                    tempData_1[3] = 8 - n_Upper;
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper + 1));
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper + 1));
                                    m_PreLoadItems.Add(tempData_1);
                                    break;
                                case M_SquareState.Macaroon:
                                    int[] tempData_2 = new int[4];
                                    tempData_2[0] = (int)M_ItemType.Macaroon;
                                    tempData_2[2] = i;
                                    tempData_2[3] = 8 - n_Upper;
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper));
                                    PreLoadUserdPoses.Add(new Vector2(i + 1, 8 - n_Upper + 1));
                                    PreLoadUserdPoses.Add(new Vector2(i, 8 - n_Upper + 1));
                                    m_PreLoadItems.Add(tempData_2);
                                    break;
                                default:
                                    break;
                            }
                        }

                        n_Upper++;
                        break;
                        #endregion
                    case M_LevelMatrixType.Bottom:
                        #region "case M_LevelMatrixType.Bottom:"
                        string[] tempStrings_2 = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < tempStrings_2.Length; i++)
                        {
                            int temp = int.Parse(tempStrings_2[i].Trim());
                            // Bottom-layer rows also collect every frozen cell of any level into
                            // m_IcePoses, which later feeds sun and key placement.
                            map_Bottom[(8 - n_Bottom) * 9 + i] = temp;
                            switch ((M_SquareState)temp)
                            {
                                case M_SquareState.Frozen1:
                                    m_IcePoses.Add(new Vector2(i, 8 - n_Bottom));
                                    break;
                                case M_SquareState.Frozen2:
                                    m_IcePoses.Add(new Vector2(i, 8 - n_Bottom));
                                    break;
                                case M_SquareState.Frozen3:
                                    m_IcePoses.Add(new Vector2(i, 8 - n_Bottom));
                                    break;
                                case M_SquareState.Frozen4:
                                    m_IcePoses.Add(new Vector2(i, 8 - n_Bottom));
                                    break;
                                default:
                                    break;
                            }
                        }
                        n_Bottom++;
                        break;
                        #endregion
                    case M_LevelMatrixType.Top:
                        #region "case M_LevelMatrixType.Top:"
                        string[] tempStrings_3 = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < tempStrings_3.Length; i++)
                        {
                            int temp = int.Parse(tempStrings_3[i].Trim());
                            // Top-layer rows only copy values; nothing else is derived from them
                            // here.
                            map_Top[(8 - n_Top) * 9 + i] = temp;
                        }
                        n_Top++;
                        break;
                        #endregion
                    default:
                        break;
                }
            }
        }
        // With no top section, map_Top becomes the same array as map_Upper, so a later write to
        // either is seen through both.
        if (!hasTop)
            map_Top = map_Upper;

        // With no bottom section, the bottom layer is the upper layer itself. Frozen cells are
        // then found by scanning it, where index i is column i % MaxColumn and row i / MaxColumn;
        // with nine columns, index 58 is (4, 6).
        if (!hasBottom)
        {
            map_Bottom = map_Upper;
            for (int i = 0, length = map_Bottom.Length; i < length; i++)
            {
                switch ((M_SquareState)map_Bottom[i])
                {
                    case M_SquareState.Frozen1:
                        //冰冻1层
                        m_IcePoses.Add(new Vector2(i % M_Functions.MaxColumn, i / M_Functions.MaxColumn));
                        break;
                    case M_SquareState.Frozen2:
                        //冰冻2层
                        m_IcePoses.Add(new Vector2(i % M_Functions.MaxColumn, i / M_Functions.MaxColumn));
                        break;
                    case M_SquareState.Frozen3:
                        //冰冻3层
                        m_IcePoses.Add(new Vector2(i % M_Functions.MaxColumn, i / M_Functions.MaxColumn));
                        break;
                    case M_SquareState.Frozen4:
                        //冰冻4层
                        m_IcePoses.Add(new Vector2(i % M_Functions.MaxColumn, i / M_Functions.MaxColumn));
                        break;
                    default:
                        break;
                }
            }
        }

        if (!isModBless && isMod_MagicBottle)
        { //祝福道具目标

        }

        //计算云块位置
        if (isModPending)
        {
            //生成太阳
            Vector2 m_sunPos = FindSunPos();
            // FindSunPos returns the lower-left cell of a free 2x2 ice block. Cell centres sit at
            // (x - 4) * UnitScale, so subtracting 3.5 puts the sun at the centre of the block.
            PendingItemInLevel = GameObject.Instantiate(m_PendingItem_Sun, new Vector2(m_sunPos.x - 3.5f, m_sunPos.y - 3.5f) * UnitScale + M_Functions.GamePosOffset, Quaternion.identity);
            PendingItemInLevel.transform.SetParent(transform);
            PendingItemInLevel.transform.localScale = Vector3.one;
            PendingItemInLevel.GetComponent<PendItemManager>().setItemPosition(m_sunPos);
            // The sun counts as a key position, so the find-key skill can point at it.
            m_KeyPoses.Add(m_sunPos);
        }

        //初始化悬空钥匙
        if (Key_B2 > 0)
        {
            // Keys for the initial count are placed now from the ice list, and the count is zeroed
            // so this load does not place them again.
            CreateKeys(false, false);
            Key_B2 = 0;
        }
        if (Key_S2 > 0)
        {
            CreateKeys(true, false);
            Key_S2 = 0;
        }
        // The ice list is emptied after placement. RefreshPendingSpaceState fills it again with
        // newly revealed frozen cells before PendingSpace places the pending keys.
        m_IcePoses.Clear();

        if (m_levelGoals != string.Empty)
        {
            StartCoroutine(ShowLevelTarget());
        }
    }

    /// <summary>
    /// Read-only views of the book-goal flags set while the CIN lines were parsed in collect mode.
    /// </summary>
    public bool rNeedColletBook { get { return _needCollectBook; } }
    public bool rNeedColletBookColor { get { return _needCollectBookColor; } }

    /// <summary>
    /// Shows the level target panel half a second after load. The active skill's index picks the
    /// hero skin on the panel.
    /// </summary>
    IEnumerator ShowLevelTarget()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject levelTarget = GameObject.Instantiate(m_LevelTarget);
        levelTarget.GetComponent<LevelTargetManager>().SetHeroSkin(m_CollegeSkills[m_CurrentSkill].Index);
    }

    /// <summary>
    /// Does nothing when the map defined no guides, so isGuiding stays false and CheckGuidePos lets
    /// every touch through.
    /// </summary>
    public void StartGuide()
    {
        if (m_GuideInfos.Count > 0)
        {
            isGuiding = true;
            StartCoroutine(_StartGuide());
        }
    }

    /// <summary>
    /// Shows the first queued guide after 0.6 seconds and then turns its window into the touch
    /// rectangle. The entry is removed only after this, so GuideOver sees how many are left.
    /// </summary>
    IEnumerator _StartGuide()
    {
        yield return new WaitForSeconds(0.6f);

        GameObject m_guide = GameObject.Instantiate(m_GuideCanvas, Vector2.zero, Quaternion.identity);
        m_guideCanvasManager = m_guide.GetComponent<GuideCanvasManager>();
        m_guideInfo = (M_GuideInfo)m_GuideInfos[0];
        m_guideCanvasManager.InitGuideCanvas(m_guideInfo, m_CollegeSkills[m_CurrentSkill].Index);

        // Screen aspect is capped at 0.62, so on a 1080x1920 screen (0.5625) the vertical factor
        // below is (1 / 0.5625) * 0.5625 = 1. On wider screens it stays at 0.5625 / 0.62, about
        // 0.907.
        float widthToHeight = 1f * Screen.width / Screen.height;
        if (widthToHeight > 0.62f) widthToHeight = 0.62f;
        float scale = 1f;
        // Windows placed below y = -1 are scaled by the MeunCanvas x scale, and that scale is
        // applied only to x.
        if (m_guideInfo.WindowPos.y < -1f)
        {
            scale = GameObject.Find("MeunCanvas").transform.localScale.x;
        }

        // Window coordinates are in cells with 4 at the board centre. After shifting by 4 and
        // scaling, the rectangle is the window size minus half a cell on each side. For example, a
        // window at (4, 4) with size (3, 3) gives -1.0 to 1.0 cells, times UnitScale.
        m_guideInfo.WindowPos -= Vector2.one * 4f;
        m_guideInfo.WindowPos.x *= scale;
        m_guideInfo.WindowPos.y *= (1f / widthToHeight) * (1080f / 1920f);
        ActivePosMin_Guide = (m_guideInfo.WindowPos - m_guideInfo.WindowScale / 2 + Vector2.one * 0.5f) * UnitScale;
        ActivePosMax_Guide = (m_guideInfo.WindowPos + m_guideInfo.WindowScale / 2 - Vector2.one * 0.5f) * UnitScale;
        m_GuideInfos.RemoveAt(0);
    }

    /// <summary>
    /// When this was the last guide, it is saved as seen for this level and touch limits are
    /// lifted. Otherwise the current canvas closes and _ExchangeGuide opens the next one.
    /// </summary>
    public void GuideOver()
    {
        if (m_GuideInfos.Count < 1)
        {
            isGuiding = false;
            M_GameData.SetGuide(M_Functions.GuideType_Level, MapCount);
            m_guideCanvasManager.EndGuide();
        }
        else
        {
            m_guideCanvasManager.EndGuide();
            StartCoroutine(_ExchangeGuide());
        }

    }

    /// <summary>
    /// Opens the next guide after 0.8 seconds. On map 18, when exactly one guide is left, it waits
    /// a further 3 seconds.
    /// </summary>
    IEnumerator _ExchangeGuide()
    {
        yield return new WaitForSeconds(0.8f);
        if (MapCount == 18 && m_GuideInfos.Count == 1)
        {
            yield return new WaitForSeconds(3f);
        }
        GameObject m_guide = GameObject.Instantiate(m_GuideCanvas, Vector2.zero, Quaternion.identity);
        m_guideCanvasManager = m_guide.GetComponent<GuideCanvasManager>();
        m_guideInfo = (M_GuideInfo)m_GuideInfos[0];
        m_GuideInfos.RemoveAt(0);
        m_guideCanvasManager.InitGuideCanvas(m_guideInfo, m_CollegeSkills[m_CurrentSkill].Index);

        // For the min corner, pos - size/2 - 3.5 is the same as _StartGuide's (pos - 4) - size/2 +
        // 0.5, and for max, pos + size/2 - 4.5 matches likewise. Here, though, no canvas scale or
        // aspect factor is applied.
        ActivePosMin_Guide = (m_guideInfo.WindowPos - m_guideInfo.WindowScale / 2 - Vector2.one * 3.5f) * UnitScale;
        ActivePosMax_Guide = (m_guideInfo.WindowPos + m_guideInfo.WindowScale / 2 - Vector2.one * 4.5f) * UnitScale;
    }

    /// <summary>
    /// Looks for a 2x2 block of ice cells and returns its lower-left cell. It tries a random ice
    /// cell as each corner of a block in turn: right-up, right-down, left-up, then left-down. For
    /// example, cell (3, 3) with ice at (2, 3), (3, 2) and (2, 2) returns (2, 2).
    /// </summary>
    Vector2 FindSunPos()
    {
        if (m_IcePoses.Count < 1)
        {
            return Vector2.zero;
        }
        // Candidate is drawn with M_Functions.RandomInt over the current ice list.
        int m_number = M_Functions.RandomInt(m_IcePoses.Count);
        Vector2 m_pos = (Vector2)m_IcePoses[m_number];
        if (m_IcePoses.Contains(m_pos + Vector2.right))
        {
            if (m_IcePoses.Contains(m_pos + Vector2.up) && m_IcePoses.Contains(m_pos + Vector2.up + Vector2.right))
            {//右上
                return m_pos;
            }
            else if (m_IcePoses.Contains(m_pos + Vector2.down) && m_IcePoses.Contains(m_pos + Vector2.down + Vector2.right))
            {//右下
                return m_pos + Vector2.down;
            }
        }
        if (m_IcePoses.Contains(m_pos + Vector2.left))
        {
            if (m_IcePoses.Contains(m_pos + Vector2.up) && m_IcePoses.Contains(m_pos + Vector2.up + Vector2.left))
            {//左上
                return m_pos + Vector2.left;
            }
            else if (m_IcePoses.Contains(m_pos + Vector2.down) && m_IcePoses.Contains(m_pos + Vector2.down + Vector2.left))
            { //左下
                return m_pos + Vector2.down + Vector2.left;
            }
        }
        // A cell that fits no block is dropped and the search repeats. The list shrinks on every
        // call, so the recursion ends with Vector2.zero when no block exists.
        m_IcePoses.RemoveAt(m_number);
        return FindSunPos();
    }

    /// <summary>
    /// Places the number of small or big keys for the chosen phase, pending or initial.
    /// </summary>
    void CreateKeys(bool isSmall, bool isPending)
    {
        int m_number = 0;
        if (isSmall)
        {
            if (isPending) { m_number = Key_S1; }
            else { m_number = Key_S2; }
        }
        else
        {
            if (isPending) { m_number = Key_B1; }
            else { m_number = Key_B2; }
        }
        // Both candidate slots point at the m_IcePoses list itself, so a removal through any one
        // of the three is seen through the others.
        m_possiblePoses[0] = m_IcePoses;
        m_possiblePoses[1] = m_IcePoses;
        for (int i = 0; i < m_number; i++)
        {
            CreateAKey(isSmall);
        }
    }

    /// <summary>
    /// Candidate cells per key size, index 0 for big and 1 for small, following
    /// M_Functions.BoolToInt.
    /// </summary>
    private ArrayList[] m_possiblePoses = new ArrayList[2];
    /// <summary>
    /// Places one key on ice at a random candidate cell. A small key spans two adjacent ice cells,
    /// and a big key spans a 3x2 block. If the cell cannot hold the key it is dropped as a
    /// candidate and the method tries again, giving up with a logged error once no candidates are
    /// left. The cells used are taken out of the ice list so later keys cannot overlap them.
    /// </summary>
    void CreateAKey(bool isSmall)
    {
        int m_index = M_Functions.BoolToInt(isSmall);
        if (m_possiblePoses[m_index].Count < 1)
        {
            Debug.LogError("没有找到能生成冰熊的位置！");
            return;
        }
        int m_number = M_Functions.RandomInt(m_possiblePoses[m_index].Count);
        Vector2 m_pos = (Vector2)m_possiblePoses[m_index][m_number];
        Vector2 m_BearPos = Vector2.zero;
        int m_orientation = M_Functions.RandomInt(4);

        if (isSmall)
        {
            Vector2 m_direction = Vector2.left;
            int a = m_orientation;
            // Direction steps start one past the random orientation and wrap around: 0 left, 1 up,
            // 2 right, 3 down. With orientation 1, the order tried is right, down, left, up.
            while (true)
            {
                a = (a + 1) % 4;
                switch (a)
                {
                    case 2:
                        m_direction = Vector2.right;
                        break;
                    case 3:
                        m_direction = Vector2.down;
                        break;
                    case 1:
                        m_direction = Vector2.up;
                        break;
                    default:
                        m_direction = Vector2.left;
                        break;
                }
                // The key sits halfway between the two cells. For example, cell (2, 5) with ice to
                // its right gives a key at (2.5, 5) with orientation 2.
                if (m_IcePoses.Contains(m_pos + m_direction))
                {
                    //左右找到可用的
                    m_BearPos = m_pos + m_direction * 0.5f;
                    m_orientation = a;
                    m_IcePoses.Remove(m_pos);
                    m_IcePoses.Remove(m_pos + m_direction);

                    RemoveIfContains(m_possiblePoses[0], m_pos);
                    RemoveIfContains(m_possiblePoses[0], m_pos + m_direction);
                    RemoveIfContains(m_possiblePoses[1], m_pos);
                    RemoveIfContains(m_possiblePoses[1], m_pos + m_direction);
                    break;
                }
                else if (a == m_orientation)
                {
                    // All four directions failed, so the cell is dropped from the candidates and a
                    // new random cell is tried.
                    RemoveIfContains(m_possiblePoses[0], m_pos);
                    RemoveIfContains(m_possiblePoses[1], m_pos);
                    CreateAKey(isSmall);
                    return;
                }
            }
        }
        else
        {
            int a = m_orientation;
            while (true)
            {
                a = (a + 1) % 4;
                bool findDirec = false;
                bool isUpDown = false;

                // An even starting orientation looks for a vertical run of three ice cells at this
                // column, shifted by i from -1 to 1, with a matching run in the column to the left
                // or right. An odd one looks for the same shape turned on its side.
                if (m_orientation % 2 == 0)
                {
                    for (int i = (0 - 1); i < 2; i++)
                    {
                        if (m_IcePoses.Contains((m_pos + new Vector2(0f, i - 1))) && m_IcePoses.Contains((m_pos + new Vector2(0, (i + 1)))) && m_IcePoses.Contains((m_pos + new Vector2(0, i))))
                        {
                            if (m_IcePoses.Contains((m_pos + new Vector2((0 - 1), (i - 1))))
                                && m_IcePoses.Contains((m_pos + new Vector2((0 - 1), (i + 1))))
                                && m_IcePoses.Contains((m_pos + new Vector2((0 - 1), i))))
                            {
                                // The key lies between the two columns. For example, from (4, 4)
                                // with i = 0 and a matching column on the left, it sits at (3.5,
                                // 4) and covers rows 3 to 5 of columns 3 and 4.
                                m_BearPos = (m_pos + new Vector2((0 - 1) * 0.5f, i));
                                findDirec = true;
                                break;
                            }
                            else if (m_IcePoses.Contains((m_pos + new Vector2(1, (i - 1))))
                                && m_IcePoses.Contains((m_pos + new Vector2(1, (i + 1))))
                                && m_IcePoses.Contains((m_pos + new Vector2(1, i))))
                            {
                                m_BearPos = (m_pos + new Vector2(1 * 0.5f, i));
                                findDirec = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = (0 - 1); i < 2; i++)
                    {
                        if (m_IcePoses.Contains(m_pos + new Vector2((0 + i - 1), 0)) && m_IcePoses.Contains((m_pos + new Vector2(0 + i + 1, 0))) && m_IcePoses.Contains((m_pos + new Vector2(0 + i, 0))))
                        {
                            if (m_IcePoses.Contains((m_pos + new Vector2(0 + i - 1, 0 - 1)))
                                && m_IcePoses.Contains((m_pos + new Vector2(0 + i + 1, 0 - 1)))
                                && m_IcePoses.Contains((m_pos + new Vector2(0 + i, 0 - 1))))
                            {
                                m_BearPos = (m_pos + new Vector2(i, (0 - 1) * 0.5f));
                                findDirec = true;
                                isUpDown = true;
                                break;
                            }
                            else if (m_IcePoses.Contains((m_pos + new Vector2((0 + i - 1), 1)))
                                && m_IcePoses.Contains((m_pos + new Vector2((0 + i + 1), 1)))
                                && m_IcePoses.Contains((m_pos + new Vector2(0 + i, 1))))
                            {
                                m_BearPos = (m_pos + new Vector2(i, 1 * 0.5f));
                                findDirec = true;
                                isUpDown = true;
                                break;
                            }
                        }
                    }
                }
                // A found key takes its six cells out of the ice list. Entries are removed by
                // value, so any offsets that name no listed cell are simply ignored.
                if (findDirec)
                {
                    m_orientation = a;
                    if (isUpDown)
                    {
                        for (int i = 0 - 1; i < 2; i++)
                        {
                            m_IcePoses.Remove(m_BearPos + new Vector2(i, -1 * 0.5f));
                            m_IcePoses.Remove(m_BearPos + new Vector2(i, 1 * 0.5f));
                            RemoveIfContains(m_possiblePoses[0], (m_BearPos + new Vector2(i, -1 * 0.5f)));
                            RemoveIfContains(m_possiblePoses[0], (m_BearPos + new Vector2(i, 1 * 0.5f)));
                            RemoveIfContains(m_possiblePoses[1], (m_BearPos + new Vector2(i, -1 * 0.5f)));
                            RemoveIfContains(m_possiblePoses[1], (m_BearPos + new Vector2(i, 1 * 0.5f)));
                        }
                    }
                    else
                    {
                        for (int i = (0 - 1); i < 2; i++)
                        {
                            m_IcePoses.Remove(m_BearPos + new Vector2(0.5f * -1, i));
                            m_IcePoses.Remove(m_BearPos + new Vector2(0.5f * 1, i));
                            RemoveIfContains(m_possiblePoses[0], (m_BearPos + new Vector2(-0.5f, i)));
                            RemoveIfContains(m_possiblePoses[0], (m_BearPos + new Vector2(-0.5f, i)));
                            RemoveIfContains(m_possiblePoses[1], (m_BearPos + new Vector2(0.5f, i)));
                            RemoveIfContains(m_possiblePoses[1], (m_BearPos + new Vector2(0.5f, i)));
                        }
                    }
                    break;
                }
                else if (a == m_orientation)
                {
                    // No 3x2 block fits around this cell, so it is dropped from the candidates and
                    // another is tried.
                    RemoveIfContains(m_possiblePoses[0], m_pos);
                    CreateAKey(isSmall);
                    return;
                }
            }
        }
        // Rotation is 90 * (orientation - 1) degrees: orientation 1 gives 0, 2 gives 90, 3 gives
        // 180, and 0 gives -90.
        CreateGoldKeys(isSmall, m_BearPos, 90 * (m_orientation - 1));
        m_KeyPoses.Add(m_BearPos);
    }

    /// <summary>
    /// Only the first equal entry is removed, because ArrayList.Remove removes one match.
    /// </summary>
    void RemoveIfContains(ArrayList list, Vector2 pos)
    {
        if (list.Contains(pos))
        {
            list.Remove(pos);
        }
    }

    /// <summary>
    /// Sets up one goal slot from a CIN line: field 0 is the type, and fields 1 and 2 are counts
    /// that are added together. index arrives 1-based, is shifted down when big and small keys
    /// share a slot, and is made 0-based before storing. For special goals, SpecialNeeds records
    /// how many still have to be spawned.
    /// </summary>
    void PhaseCollections(string[] CollectNumbers, int index)
    {
        // With both key kinds present they share one slot. The slot number moves down by one, and
        // slot 3 is hidden when the shift lands on 2.
        if (hasSmallKey && hasBigKey)
        {
            index = index - 1;
            if (index == 2)
            {
                m_UIHeadManager.hideCondition(index + 1);
            }
        }
        int m_collectionIndex = int.Parse(CollectNumbers[0].Trim());
        if (m_collectionIndex == 7) m_collectionIndex = 4;
        // "3/12/4" gives type 3 and a count of 16.
        CollectCount = int.Parse(CollectNumbers[1].Trim()) + int.Parse(CollectNumbers[2].Trim());
        switch ((Collections)m_collectionIndex)
        {
            // A NoCollection type hides the slot and returns before anything is stored, so
            // m_Collections keeps its previous value for that slot. When it is slot 1, the later
            // CIN2 and CIN3 lines are ignored.
            case Collections.NoCollection:
                m_UIHeadManager.hideCondition(index);
                if (index == 1)
                {
                    isHideCondisions = true;
                }
                return;
            case Collections.Key_B:
                // Field 1 counts pending keys and field 2 counts keys placed at load. The shown
                // total covers every key of both kinds read so far.
                Key_B1 += int.Parse(CollectNumbers[1].Trim());
                Key_B2 += int.Parse(CollectNumbers[2].Trim());
                CollectCount = Key_B1 + Key_B2 + Key_S1 + Key_S2;
                if (hasSmallKey)
                {
                    index--;
                    if (index == 2)
                    {
                        m_UIHeadManager.hideCondition(index + 1);
                    }
                }
                hasBigKey = true;
                isModKey = true;
                // Each goal type shows its own sprite from m_Needs with the total count and 0
                // collected; only the sprite index changes from case to case.
                m_UIHeadManager.ResetCondition(index, m_Needs[0], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Key_S:
                Key_S1 += int.Parse(CollectNumbers[1].Trim());
                Key_S2 += int.Parse(CollectNumbers[2].Trim());
                CollectCount = Key_B1 + Key_B2 + Key_S1 + Key_S2;
                if (hasBigKey)
                {
                    index--;
                    if (index == 2)
                    {
                        m_UIHeadManager.hideCondition(index + 1);
                    }
                }
                hasSmallKey = true;
                isModKey = true;
                m_UIHeadManager.ResetCondition(index, m_Needs[0], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_B:        //収集ブラック目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[2], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_G:        //収集グリーン目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[3], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_O:        //収集オレンジ目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[4], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_R:        //収集レッド目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[5], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_V:        //収集バイオレット目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[6], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_Y:        //収集イエロー目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[7], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;

            case Collections.Specail_B:        //収集特殊アクティブ1目標設定
                isMod_SpecailCollect = true;
                m_UIHeadManager.ResetCondition(index, m_Needs[10], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Specail_P:        //収集特殊アクティブ2目標設定
                isMod_SpecailCollect = true;
                m_UIHeadManager.ResetCondition(index, m_Needs[9], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Book:        //収集魔法書目標設定
                m_UIHeadManager.ResetCondition(index, m_Needs[11], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_Bless:        //収集祝福道具定設定
                m_UIHeadManager.ResetCondition(index, m_Needs[12], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Item_Dragon:        //収集龙目标设定
                m_UIHeadManager.ResetCondition(index, m_Needs[13], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Cookie:
                m_UIHeadManager.ResetCondition(index, m_Needs[14], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Donut:
                m_UIHeadManager.ResetCondition(index, m_Needs[15], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.CookieDog:
                isMod_SpecailCollect = true;
                m_UIHeadManager.ResetCondition(index, m_Needs[16], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.PearlShell:
                m_UIHeadManager.ResetCondition(index, m_Needs[17], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Macaroon:
                m_UIHeadManager.ResetCondition(index, m_Needs[20], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;

            case Collections.CookieClown:
                isMod_SpecailCollect = true;
                m_UIHeadManager.ResetCondition(index, m_Needs[18], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.IceCream:
                m_UIHeadManager.ResetCondition(index, m_Needs[19], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Book_G:
                m_UIHeadManager.ResetCondition(index, m_Needs[21], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Stone_G:
                m_UIHeadManager.ResetCondition(index, m_Needs[22], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            case Collections.Bottle_Item:
                m_UIHeadManager.ResetCondition(index, m_Needs[23], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;

            case Collections.ColorBomb:
                m_UIHeadManager.ResetCondition(index, m_Needs[24], Vector2.one, Quaternion.identity, CollectCount, 0);
                break;
            default:
                break;
        }
        // Turns the 1-based slot into a 0-based index. The type is stored here and in the header
        // UI's copy so both agree.
        index--;
        m_Collections[index] = (Collections)m_collectionIndex;
        m_UIHeadManager.m_Collections[index] = m_Collections[index];
        // Only these two special types track a spawn quota, which PreLoadSpecialItem spends.
        if (m_Collections[index] == Collections.Specail_P || m_Collections[index] == Collections.CookieClown)
        {
            SpecialNeeds[index] = CollectCount;
        }
    }

    /// <summary>
    /// Two chained tweens each run for 'time': the score popup appears after the first, and the
    /// total and header update after the second. Count arrives at 2 * time, and each call keeps its
    /// own count.
    /// </summary>
    public void addScore(int Count, Vector2 m_pos, float time, Color scoreColor)
    {
        float m_Timer = 0;
        DOTween.To(() => m_Timer, x => m_Timer = x, 1, time).OnComplete(delegate ()
        {
            GameObject tmpScroeShow = PoolMaster.GetInstance().SpawnItem(PoolType.Score_Show, m_pos, Quaternion.identity).gameObject;
            tmpScroeShow.GetComponent<ScoreShowManager>().setScore(Count, scoreColor);
            m_Timer = 0;
            DOTween.To(() => m_Timer, x => m_Timer = x, 1, time).OnComplete(delegate ()
            {
                m_scoreInLevel += Count;
                m_UIHeadManager.showScore(m_scoreInLevel);
            });
        });
    }

    //步骤数-1
    public void moveOnce()
    {
        // Each move costs one step and counts as an idle move until AddCollection clears the
        // counters.
        StepLeft--;
        PassSteps++;

        UselessStep++;

        // After more than five idle moves, the GAEvent for this level is sent once; AddCollection
        // allows it again.
        if (isReadyReportStepPass && UselessStep > 5)
        {
            isReadyReportStepPass = false;
            Glb<Aux_UnityAndroid>.Inst.GAEvent("UselessStep_Level_" + M_GameData.getMapLevel());
        }
        CheckToolUseGuide();
        m_UIHeadManager.changeStep(StepLeft);
        // At exactly five steps left, the last-step weight boost runs, unless harvest has begun or
        // the player has revived in any way.
        if (StepLeft == 5 && !m_gamePlay.isHarvest && ReviveTime == 0 && !isRevivedByAds)
            StartEasyMode();
    }

    /// <summary>
    /// Undoes moveOnce's counters for a move that is taken back; it does not reverse the analytics
    /// report or the boost.
    /// </summary>
    public void restoreOnce()
    {
        StepLeft++;
        PassSteps--;
        UselessStep--;
        m_UIHeadManager.changeStep(StepLeft);
    }

    public int getSteps()
    {
        return StepLeft;
    }


    public void Revive()
    {
        Revive(false);
    }

    public void AdsRevive()
    {
        Revive(true);
    }

    /// <summary>
    /// Restores the baseline weights first, so any easy-mode boost is undone, then adds five steps
    /// and resumes play. Ad revives and normal revives are counted apart, and either one blocks the
    /// five-step boost in moveOnce.
    /// </summary>
    void Revive(bool isAdsRevive)
    {
        ResetRate();
        isGameOver = false;
        // From 0 or fewer steps the count becomes 5; from 2 it becomes 7.
        StepLeft = StepLeft < 1 ? 5 : StepLeft + 5;
        m_StepAdd = m_StepAdd + 5;
        if (isAdsRevive)
            isRevivedByAds = true;
        else
            ReviveTime++;
        m_UIHeadManager.changeStep(StepLeft);
        m_gamePlay.m_gameState = M_GameState.playing;

        // In bomb mode, bombs lose their frog marker and bomb boxes get their power back, then the
        // board is set to refill.
        if (isMod_BombBox)
        {
            GameObject[] bombItems = GameObject.FindGameObjectsWithTag("Item_Bomb");
            for (int i = 0; i < bombItems.Length; i++)
            {
                bombItems[i].GetComponent<ItemManager>().CleanBombFrog();
            }
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_gamePlay.ItemPool[i, j] != null && m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
                    {
                        m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().resetPower();
                    }

                }
            }
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
        }
    }

    public void createEdgeAndShadow()
    {
    }

    /// <summary>
    /// The board's upper layer with a one-cell border of zeros: 11x11, where [i, j] holds column i
    /// - 1 and row 9 - j of the board.
    /// </summary>
    int[,] m_SquareEx = new int[11, 11];
    //扩展9x9矩阵
    public void expandSquare()
    {
        m_SquareEx = new int[11, 11];
        for (int i = 0; i < 11; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (i == 0 || j == 0 || i == 10 || j == 10)
                {
                    m_SquareEx[i, j] = 0;
                }
                else
                {
                    // For example, [1, 1] reads map_Upper[0 + 8 * 9], which is column 0, row 8.
                    // Values of 100 or more, the hanging squares, count as empty, and any other
                    // positive value counts as filled.
                    int temp = map_Upper[(i - 1) + (9 - j) * 9];
                    if (temp >= 100)
                    {
                        temp = 0;
                    }
                    m_SquareEx[i, j] = temp > 0 ? 1 : 0;
                    // TopLine and ColumnTopLine only ever rise here, to the highest filled row
                    // overall and in each column.
                    if ((9 - j) > TopLine)
                    {
                        if (m_SquareEx[i, j] == 1)
                        {
                            TopLine = 9 - j;
                        }
                    }
                    if (i > 0 && i < 10)
                    {
                        if ((9 - j) > ColumnTopLine[i - 1])
                        {
                            if (m_SquareEx[i, j] == 1)
                            {
                                ColumnTopLine[i - 1] = 9 - j;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a key at the given board position. Cell 4 maps to the origin, so with a unit scale of
    /// 160 the position (4.5, 2) goes to (80, -320) plus GamePosOffset.
    /// </summary>
    void CreateGoldKeys(bool isSmall, Vector2 m_pos, int rotationZ)
    {
        GameObject tempKey = GameObject.Instantiate(m_GoldKey, new Vector2((m_pos.x - 4) * M_GamePlay.Instance.UnitScale, (m_pos.y - 4) * M_GamePlay.Instance.UnitScale) + M_Functions.GamePosOffset, Quaternion.Euler(0f, 0f, rotationZ)) as GameObject;
        tempKey.GetComponent<GoldKeyManager>().setKeyPosition(isSmall, m_pos);
        tempKey.transform.SetParent(transform);
    }

    /// <summary>
    /// Only in key mode: every object tagged GoldKey, and the sun if it still exists, checks
    /// whether it has been uncovered.
    /// </summary>
    public void tryCollectGoldKeys()
    {
        if (!isModKey) { return; }
        GameObject[] m_tempKeys = GameObject.FindGameObjectsWithTag("GoldKey");
        for (int i = 0; i < m_tempKeys.Length; i++)
        {
            m_tempKeys[i].gameObject.GetComponent<GoldKeyManager>().CheckFree();
        }
        if (isModPending && PendingItemInLevel != null)
        {
            PendingItemInLevel.gameObject.GetComponent<PendItemManager>().CheckFree();
        }
    }

    /// <summary>
    /// Tells every cloud made from the PEND line to play its ending animation.
    /// </summary>
    public void StartPending()
    {
        for (int i = 0; i < m_CloudObjs.Count; i++)
        {
            ((GameObject)m_CloudObjs[i]).GetComponent<PendItemManager>().EndAnimaiton(false);
        }
    }

    /// <summary>
    /// Drops all hanging squares once. Queued pending items are created first, then any square
    /// still at 100 or more is lowered and filled from its map values. If anything was lowered,
    /// edges and clouds are cleared, play is set to refill, and the pending keys are placed on the
    /// newly revealed ice.
    /// </summary>
    public void PendingSpace()
    {
        if (isPendOver) { return; }
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded);
        SquareManager[,] m_tempPool = m_gamePlay.FloorPool;
        bool m_hasCloud = false;
        ArrayList objsPos = new ArrayList();
        for (int i = 0, length = m_PreloadPendingItems.Count; i < length; i++)
        {
            int[] preloadItem = (int[])m_PreloadPendingItems[i];
            // Each queued item gets a random start delay from 0 to 0.5 seconds, so they do not all
            // appear at once.
            float t = UnityEngine.Random.Range(0, 0.5f);
            int posX = preloadItem[2];
            int posY = preloadItem[3];
            M_ItemType m_tempType = (M_ItemType)preloadItem[0];
            switch (m_tempType)
            {
                case M_ItemType.Stone:
                    // Stones have 1000 taken off their colour value each time this runs over the
                    // queue.
                    preloadItem[1] -= 1000;
                    break;
                default:
                    break;
            }
            // Squares lowered in the first loop are recorded in objsPos so the second loop does
            // not lower them again or make a second item.
            if ((int)m_tempPool[posX, posY].SquareState >= 100)
            {
                objsPos.Add(new Vector2(posX, posY));
                RefreshPendingSpaceState(posX, posY);
                m_hasCloud = true;
            }

            m_gamePlay.CreateAnItemInStart((M_ItemType)preloadItem[0], (M_ItemColor)preloadItem[1], posX, posY, t);
        }
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if ((int)m_tempPool[i, j].SquareState >= 100)
                {
                    if (objsPos.Contains(new Vector2(i, j))) continue;
                    Debug.Log("扩展前：" + map_Upper[i + j * 9] + "/" + map_Bottom[i + j * 9] + "/" + map_Top[i + j * 9] + "  @  " + i + "," + j);
                    RefreshPendingSpaceState(i, j);
                    Debug.Log("扩展后：" + map_Upper[i + j * 9] + "/" + map_Bottom[i + j * 9] + "/" + map_Top[i + j * 9] + "  @  " + i + "," + j);
                    tryCreatePendingItem(map_Upper[i + j * 9], map_Bottom[i + j * 9], map_Top[i + j * 9], i, j);
                    m_hasCloud = true;
                }
            }
        }

        // Hanging squares were found, so the old edges and all cloud objects are destroyed.
        // isPendOver then blocks any later call, and play is switched to refill only if it was in
        // the playing state.
        if (m_hasCloud)
        {
            GameObject[] edgeObjects = GameObject.FindGameObjectsWithTag("Edges");
            for (int i = 0; i < edgeObjects.Length; i++)
            {
                GameObject.Destroy(edgeObjects[i]);
            }

            GameObject[] m_tempClouds = GameObject.FindGameObjectsWithTag("Clouds");
            for (int i = 0; i < m_tempClouds.Length; i++)
            {
                GameObject.Destroy(m_tempClouds[i]);
            }
            createEdgeAndShadow();
            isPendOver = true;
            if (m_gamePlay.m_gameState == M_GameState.playing)
            {
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                m_gamePlay.waitTime = 0f;
            }
        }
        // Pending keys are placed only now, on the ice that RefreshPendingSpaceState just added to
        // m_IcePoses.
        if (Key_B1 > 0)
        {
            CreateKeys(false, true);
        }
        if (Key_S1 > 0)
        {
            CreateKeys(true, true);
        }
    }

    /// <summary>
    /// Lowers a hanging square: 100 comes off its upper value, and each cell its item covers gets
    /// its bottom value lowered too. The square gets its three layer states, and frozen bottoms
    /// return to the ice list for key placement.
    /// </summary>
    void RefreshPendingSpaceState(int x, int y)
    {
        if (map_Upper[y * 9 + x] >= 100)
        {
            map_Upper[y * 9 + x] -= 100;
        }
        RefreshMapIndexDown(x, y);
        // Two-cell bombs and macaroons cover right, up and up-right; a cookie dog covers only the
        // cell to the right.
        switch ((M_SquareState)map_Upper[y * 9 + x])
        {
            case M_SquareState.ColorBomb:
                RefreshMapIndexDown(x + 1, y);
                RefreshMapIndexDown(x, y + 1);
                RefreshMapIndexDown(x + 1, y + 1);
                break;
            case M_SquareState.Macaroon:
                RefreshMapIndexDown(x + 1, y);
                RefreshMapIndexDown(x, y + 1);
                RefreshMapIndexDown(x + 1, y + 1);
                break;
            case M_SquareState.CookieDog:
                RefreshMapIndexDown(x + 1, y);
                break;
            default:
                break;
        }
        M_SquareState m_TopState = (M_SquareState)map_Top[y * 9 + x];
        M_SquareState m_DownState = (M_SquareState)map_Bottom[y * 9 + x];
        M_SquareState m_UpState = (M_SquareState)map_Upper[y * 9 + x];
        floorPool[x, y].setState(m_UpState, m_DownState, m_TopState);
        // A bottom value of 29 switches on isMod_MagicGrass the first time it appears.
        if (!isMod_MagicGrass && (map_Bottom[y * 9 + x] == 29))
        {
            isMod_MagicGrass = true;
        }
        if (m_DownState == M_SquareState.Frozen2 || m_DownState == M_SquareState.Frozen1 || m_DownState == M_SquareState.Frozen3 || m_DownState == M_SquareState.Frozen4)
        {
            m_IcePoses.Add(new Vector2(x, y));
        }
    }

    /// <summary>
    /// Lowers the bottom value by 100 only when the square manager still reports a hanging bottom
    /// state and the stored value is at least 100.
    /// </summary>
    void RefreshMapIndexDown(int x, int y)
    {
        if ((int)floorPool[x, y].SquareState_Down >= 100)
        {
            if (map_Bottom[y * 9 + x] >= 100)
            {
                map_Bottom[y * 9 + x] -= 100;
            }
        }
    }

    /// <summary>
    /// Runs once and only while the board is in the playing state. A call in any other state leaves
    /// isPendDropOver false, so a later call can still trigger the refill.
    /// </summary>
    public void PendDropItem()
    {
        if (isPendDropOver) { return; }
        if (m_gamePlay.m_gameState == M_GameState.playing)
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0f;
            isPendDropOver = true;
        }
    }

    /// <summary>
    /// Makes the object for one newly lowered square from its map values. The upper value either
    /// creates its item at once or sets a flag; after that a block takes priority over a lock, and
    /// a lock over a book. A locked square gets a random item under it.
    /// </summary>
    void tryCreatePendingItem(int mapIndex_Up, int mapIndex_Down, int mapIndex_Top, int i, int j)
    {
        //生成魔法书
        bool hasNameStone = false;
        //生成障碍物
        bool hasLock = false;
        //生成石块
        bool hasBlock = false;

        M_SquareState m_LockState = M_SquareState.Normal;
        // Only Lock1 on the top layer counts as a lock here.
        switch ((M_SquareState)mapIndex_Top)
        {
            case M_SquareState.Lock1:
                {
                    hasLock = true;
                }
                break;
            default:
                break;
        }
        switch ((M_SquareState)mapIndex_Up)
        {
            case M_SquareState.Block1:
                {
                    hasBlock = true;
                    m_LockState = M_SquareState.Block1;
                }
                break;
            case M_SquareState.Block2:
                {
                    hasBlock = true;
                    m_LockState = M_SquareState.Block2;
                }
                break;
            case M_SquareState.Block3:
                {
                    hasBlock = true;
                    m_LockState = M_SquareState.Block3;
                }
                break;
            case M_SquareState.Book1:
                {
                    hasNameStone = true;
                    m_LockState = M_SquareState.Book1;
                }
                break;
            case M_SquareState.Book2:
                {
                    hasNameStone = true;
                    m_LockState = M_SquareState.Book2;
                }
                break;
            case M_SquareState.Book3:
                {
                    hasNameStone = true;
                    m_LockState = M_SquareState.Book3;
                }
                break;
            case M_SquareState.SantaGift:
                {
                    m_LockState = M_SquareState.SantaGift;
                    if (!isMod_SantaGift) { isMod_SantaGift = true; }
                    GameObject tempBlock_SantaGift = GameObject.Instantiate(m_gamePlay.m_Blocks[3], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity);
                    tempBlock_SantaGift.transform.parent = transform;
                    tempBlock_SantaGift.GetComponent<StoneManager>().SetStone(m_LockState);
                    M_Functions.SetItemLayer(tempBlock_SantaGift, j);
                    m_gamePlay.ItemPool[i, j] = tempBlock_SantaGift;
                }
                break;
            case M_SquareState.BombBox:
                {
                    m_gamePlay.FloorPool[i, j].setState_Upper(M_SquareState.Normal);
                    if (!isMod_BombBox) { isMod_BombBox = true; }
                    GameObject tempBlock_BombBox = GameObject.Instantiate(m_gamePlay.m_Blocks[4], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity);
                    tempBlock_BombBox.transform.parent = transform;
                    tempBlock_BombBox.GetComponent<ItemManager>().SetBombBox(BombStepInLevel);
                    tempBlock_BombBox.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox);
                    M_Functions.SetItemLayer(tempBlock_BombBox, j);
                    m_gamePlay.ItemPool[i, j] = tempBlock_BombBox;
                    BombsInLevel++;
                }
                break;
            case M_SquareState.ColorBomb:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.ColorBomb, M_ItemColor.Color_Null, i, j, 0);
                }
                break;
            case M_SquareState.SpecialItem_P:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.Specail, M_ItemColor.Color_Specail_P, i, j, 0);
                }
                break;
            case M_SquareState.DeriveBox:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.DeriveBox, M_ItemColor.Color_DeriveBox, i, j, 0);
                }
                break;
            case M_SquareState.CookieDog:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.CookieDog, M_ItemColor.Color_CookieDog, i, j, 0);
                }
                break;
            case M_SquareState.Macaroon:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.Macaroon, M_ItemColor.Color_Macaroon, i, j, 0);
                }
                break;
            case M_SquareState.PearlShell:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.PearlShell, M_ItemColor.Color_PearlShell, i, j, 0);
                }
                break;
            case M_SquareState.CookieClown:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.CookieClown, M_ItemColor.Color_CookieClown, i, j, 0);
                }
                break;
            case M_SquareState.Item_Hen:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.Item_Hen, M_ItemColor.Color_Item_Hen, i, j, 0);
                }
                break;
            case M_SquareState.IceCream:
                {
                    m_gamePlay.CreateAnItemInStart(M_ItemType.IceCream, M_ItemColor.Color_IceCream, i, j, 0);
                }
                break;
            default:
                break;
        }
        // For blocks, the stone is parented to the game board and placed by local position, while
        // books and gifts are parented here with GamePosOffset added.
        if (hasBlock)
        {
            //检查有无石块
            GameObject tempBlock = GameObject.Instantiate(m_gamePlay.m_Blocks[0], Vector2.zero, Quaternion.identity);
            tempBlock.transform.SetParent(m_gamePlay.transform);
            tempBlock.transform.localPosition = new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale);
            tempBlock.GetComponent<StoneManager>().SetStone(m_LockState);
            M_Functions.SetItemLayer(tempBlock, j);
            m_gamePlay.ItemPool[i, j] = tempBlock;
        }
        else if (hasLock)
        {
            //检查有无障碍物
            m_gamePlay.CreateANewItemInStart(RandomItem(), i, j);
        }
        else if (hasNameStone)
        {
            //检查有无魔法书
            GameObject tempNamedStone = GameObject.Instantiate(m_gamePlay.m_Blocks[2], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity);
            tempNamedStone.transform.parent = transform;
            tempNamedStone.GetComponent<StoneManager>().SetStone(m_LockState);
            M_Functions.SetItemLayer(tempNamedStone, j);
            m_gamePlay.ItemPool[i, j] = tempNamedStone;
        }

    }

    //{Red,Blue,Orange,Green,Yellow,Purple}道具收集数
    public void AddCollection(int index, int n)
    {
        // Sends the collected count to the header and resets the idle counters, which allows
        // another idle-steps report.
        m_UIHeadManager.addOwnCount(index, n);
        PassSteps = 0;
        UselessStep = 0;
        isReadyReportStepPass = true;
    }

    /// <summary>
    /// Clears both boss markers on all 81 squares.
    /// </summary>
    void ResetBossPoses()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                m_gamePlay.FloorPool[i, j].resetBossPosition();
                m_gamePlay.FloorPool[i, j].resetBossHurtPosition();
            }
        }
    }

    //添加boss石碑落点，并区分是否为待落点
    void AddScorechedPos(ArrayList poses, int x, int y)
    {
        // Scorches the square only when it holds an item and its bottom is Normal; the position is
        // added to the list and scorched mode turns on.
        if (m_gamePlay.ItemPool[x, y] != null)
        {
            if (m_gamePlay.FloorPool[x, y].SquareState_Down == M_SquareState.Normal)
            {
                poses.Add(new Vector2(x, y));
                if (!isMod_Scorched) { isMod_Scorched = true; }
                m_gamePlay.FloorPool[x, y].setState_Bottom(M_SquareState.ScorchedPlace);
            }
        }
    }

    /// <summary>
    /// Waits half a second and then sets the board to refill at once; the position argument is not
    /// read.
    /// </summary>
    IEnumerator bossPosReset(Vector2 m_pos)
    {
        yield return new WaitForSeconds(0.5f);
        m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
        m_gamePlay.waitTime = 0;
    }

    [HideInInspector]
    public Vector2 m_bossPos;

    /// <summary>
    /// Looks at the 3x3 block with pos as its lower-left corner. It returns true only when all nine
    /// squares exist and none of them is Normal or BossBlock.
    /// </summary>
    bool checkPositiveBossPos(Vector2 m_pos)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                SquareManager temp = m_gamePlay.FloorPool[(int)m_pos.x + i, (int)m_pos.y + j];
                if (temp != null && temp.SquareState != M_SquareState.Normal && temp.SquareState != M_SquareState.BossBlock)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Boss effects apply only to a square holding a Normal, movable item: 1 turns it into a stone,
    /// 2 locks it, and 3 swaps in a bomb box. Any other case, or any failed check, returns false.
    /// </summary>
    bool BossTryCreateBlock(int x, int y, int index)
    {
        if (m_gamePlay.ItemPool[x, y] != null)
        {
            if (m_gamePlay.ItemPool[x, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
            {
                if (m_gamePlay.FloorPool[x, y].CanMove)
                {
                    switch (index)
                    {
                        case 1:
                            MoveEffectManager.Instance.removeItem(m_gamePlay.ItemPool[x, y], new Vector2(x, y));
                            m_gamePlay.FloorPool[x, y].setState_Upper(M_SquareState.Block1);
                            createStone(x, y);
                            return true;
                        case 2:
                            m_gamePlay.FloorPool[x, y].setState_Upper(M_SquareState.Lock1);
                            createLock(x, y);
                            return true;
                        case 3:
                            createBombBox(x, y);
                            return true;
                        default:
                            break;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The new stone replaces the item entry in ItemPool and is layered by its row; SetStone's
    /// false argument sets no square state.
    /// </summary>
    public void createStone(int x, int y)
    {
        GameObject tempStone = GameObject.Instantiate(m_gamePlay.m_Blocks[0], Vector2.zero, Quaternion.identity);
        tempStone.transform.SetParent(m_gamePlay.transform);
        tempStone.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);
        tempStone.GetComponent<StoneManager>().SetStone(M_SquareState.Block1, false);
        m_gamePlay.ItemPool[x, y] = tempStone;
        M_Functions.SetItemLayer(tempStone, y);
    }

    /// <summary>
    /// Locks are children of the floor square and are not put in ItemPool, so the item under them
    /// stays in place.
    /// </summary>
    public void createLock(int x, int y)
    {
        GameObject tempLock = GameObject.Instantiate(m_gamePlay.m_Blocks[1], new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale), Quaternion.identity);
        tempLock.GetComponent<LockManager>().SetLock(M_SquareState.Lock1, true);
        tempLock.transform.parent = m_gamePlay.FloorPool[x, y].transform;
    }

    /// <summary>
    /// The old item is destroyed and replaced, the bomb count goes up, and play returns to
    /// waitToPlay.
    /// </summary>
    public void createBombBox(int x, int y)
    {
        GameObject tempBombBox = GameObject.Instantiate(m_gamePlay.m_Blocks[4], new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale), Quaternion.identity);
        tempBombBox.GetComponent<ItemManager>().SetBombBox(BombStepInLevel, false);
        M_Functions.SetItemLayer(tempBombBox, y);
        Destroy(m_gamePlay.ItemPool[x, y]);
        m_gamePlay.ItemPool[x, y] = tempBombBox;
        BombsInLevel++;
        m_gamePlay.m_gameState = M_GameState.waitToPlay;
    }

    [HideInInspector]
    public bool isBatTryHurtBoss;
    [HideInInspector]
    public bool isHurtBossLastTurn;
    [HideInInspector]
    public bool isHurtBoss;


    M_ItemType m_CheckSkillItemType;
    GameObject m_CheckSkillItem;

    bool hasLose;

    /// <summary>
    /// On a win, the leftover steps are saved. A win on the furthest level so far unlocks the next
    /// level, starts its tasks or story, and may open a new chapter. isLevelEnd makes the win
    /// streak and the harvest start happen once. On a loss, one loss per scene is counted against
    /// the furthest level, and the task buffer is discarded.
    /// </summary>
    public void EndLevel(string m_endString, bool isLevelComplete)
    {
        if (isLevelComplete)
            m_StepLeft_Win = StepLeft;
        if (isLevelComplete)
        {
            M_GameData.setHeartUse(false);
            // The winning streak counts this win once, before the last level moves on.
            if (!isLevelEnd) M_GameData.SetWinLevel(M_GameData.getMapLevel());
            // Only a win on the furthest level unlocks anything; replaying an older level changes
            // no progress.
            if (M_GameData.getMapLevel() >= M_GameData.getLastLevel())
            {
                TaskSystem.GetInstance().AddDataInBuffer(ElementType.level, 1);  //关卡任务
                TaskSystem.GetInstance().MoveDataFromBuffer();
                int temp_level = M_GameData.getMapLevel() + 1;
                M_GameData.setLastLevel(temp_level);
                if (M_GameData.IsCompleteAllLevel())
                {
                    M_GameData.setIsOpenNewChapter(true);
                    M_GameData.setIsOpenNewLevel(true);
                }
                else
                {
                    M_GameData.SetCurrentLevel(temp_level);
                    M_GameData.setIsOpenNewLevel(true);
                    TaskSystem.GetInstance().StartNewTaskOrStory(temp_level);
                    // A chapter opens at the first level of each block of 30 after the first
                    // block. Clearing level 30 gives 31 (31 % 30 == 1) and opens a chapter, while
                    // clearing level 29 gives 30 and does not.
                    if (temp_level > 30 && temp_level % 30 == 1)
                    {
                        M_GameData.setLastChapter(M_GameData.getLastChapter() + 1);
                        M_GameData.setIsOpenNewChapter(true);
                    }
                }
                M_GameData.SetLevelLoseTime(0);
            }
            if (!isLevelEnd) { m_gamePlay.isPrepareHarvest = true; isLevelEnd = true; }
        }
        else
        {
            isGameOver = true;
            // hasLose makes repeated loss calls in one scene count once.
            if (M_GameData.getMapLevel() == M_GameData.getLastLevel() && !hasLose)
            {
                M_GameData.SetLevelLoseTime(M_GameData.GetLevelLoseTime() + 1);
                hasLose = true;
            }
            TaskSystem.GetInstance().ClearTaskDataBuffer();
            M_GameData.SetShowTaskList(false);
        }
    }

    /// <summary>
    /// Runs only after EndLevel has set isPrepareHarvest. A boss level whose boss is still alive
    /// waits 0.6 seconds before the harvest hero appears.
    /// </summary>
    public void StartPrepareHarvest()
    {
        if (!m_gamePlay.isPrepareHarvest) { return; }
        if (isModBoss)
        {
            if (!IsBossDead)
            {
                StartCoroutine(waitToHarvest(0.6f));
            }
            else
            {
                StartCoroutine(waitToHarvest(0));
            }
        }
        else
        {
            StartCoroutine(waitToHarvest(0f));
        }
    }

    /// <summary>
    /// The hero is created far above the screen at y = 10000, scaled to 0.8 and moved by the
    /// inspector offset; Hero_HarvestManager takes it from there.
    /// </summary>
    IEnumerator waitToHarvest(float time)
    {
        yield return new WaitForSeconds(time);
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._levelEnd.loaded);

        GameObject m_hero = GameObject.Instantiate(m_Hero_Harvest, new Vector2(0, 10000), Quaternion.identity);
        m_hero.transform.localScale *= 0.8f;
        m_hero.transform.localPosition += _heroPosOffset;
        m_Hero_HarvestManager = m_hero.GetComponent<Hero_HarvestManager>();
    }

    public void HarvestEnd()
    {
        m_Hero_HarvestManager.HarvestEnd();
    }

    public void restartLevel()
    {
        SceneManager.LoadScene(Config.Scenes_LevelReplay);
    }

    /// <summary>
    /// Saves the level number under the "MapLevel" key and reloads the level scene, which reads the
    /// level in Start.
    /// </summary>
    public void startLevel(int n)
    {
        MapCount = n;
        PlayerPrefs.SetInt("MapLevel", MapCount);
        SceneManager.LoadScene(Config.Scenes_LevelReplay);
    }

    //根据所设概率随机产生一个item
    public GameObject RandomItem()
    {
        // Returns the prefab for a weighted random item index.
        return m_Items[RandomItemIndex()];
    }

    //根据所设概率随机产生一个item
    public int RandomItemIndex()
    {
        // Walks the running total of the weights against a draw from RandomInt(100). With the
        // default weights the totals are 17, 34, 51, 68, 84 and 100, so a draw of 40 gives index
        // 2. A draw at or above the full total returns 0.
        int over = 0;
        int index = 0;
        int randomNumber = M_Functions.RandomInt(100);
        for (int i = 0; i < ItemRates.Length; i++)
        {
            over += ItemRates[i];
            if (randomNumber < over)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    //根据所设概率随机产生颜色
    public int RandomItemColor()
    {
        // Draws only among the six colours, scaled to their own total. With weights 20, 0, 20, 20,
        // 20 and 20, the total is 100 and index 1 can never be chosen.
        int total = 0;
        for (int i = 0; i < 6; i++)
        {
            total += ItemRates[i];
        }
        int over = 0;
        int index = 0;
        int randomNumber = M_Functions.RandomInt(total);
        for (int i = 0; i < 6; i++)
        {
            over += ItemRates[i];
            if (randomNumber < over)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    //带入记录字典查询能够生成的目标
    public int ChangeItemIndex(Dictionary<int, int> usedItems)
    {
        // Returns the first index + 1 whose weight is positive and is not a value in usedItems, or
        // 100 when every such item is already used.
        for (int i = 0; i < ItemRates.Length; i++)
        {
            if (!usedItems.ContainsValue(i + 1))
            {
                if (ItemRates[i] > 0)
                {
                    return i + 1;
                }
            }
        }
        return 100;
    }

    public GameObject CertainItem(int n)
    {
        return m_Items[n];
    }

    public void CollectBless(int n)
    {
        m_UIHeadManager.AddCollegeCollection(n);
    }

    /// <summary>
    /// Starts only when no launch is running and the header says the meter is ready, and only for
    /// the three skills listed; any other skill clears the flag at once. The header is told when a
    /// launch starts, and told once when it ends, through isSkillStart.
    /// </summary>
    public bool TryLaunchCollegeSkill()
    {
        if (!isCollegeSkillLaunching)
        {
            if (m_UIHeadManager.isSkillReady())
            {
                isCollegeSkillLaunching = true;
                switch (m_CollegeSkills[m_CurrentSkill].Index)
                {
                    case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                        break;
                    case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                        break;
                    case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                        break;
                    default:
                        isCollegeSkillLaunching = false;
                        break;
                }
            }
        }
        if (isCollegeSkillLaunching)
        {
            m_UIHeadManager.StartLaunchSkill();
            isSkillStart = true;
        }
        else if (isSkillStart)
        {
            isSkillStart = false;
            m_UIHeadManager.EndLaunchSkill();
        }
        return isCollegeSkillLaunching;
    }

    /// <summary>
    /// Targets a clean skill handles per round: the skill's parameter, but never below 1.
    /// </summary>
    int SkillParameter = 1;

    /// <summary>
    /// Plays the launch effect and sends the active skill to its handler. Most handlers set the
    /// board to refill themselves when the meter is empty; an unlisted skill only clears the
    /// launching flag.
    /// </summary>
    public void DoLaunchCollegeSkill()
    {
        GameObject m_heroSkillEffect_1 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, skillLightPos.position, Quaternion.identity).gameObject;
        m_heroSkillEffect_1.GetComponent<MultyExPlosionEffect>().setAnimation("JN_JC", false);
        m_heroSkillEffect_1.GetComponent<MeshRenderer>().sortingOrder = 500;

        SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
        switch (m_CollegeSkills[m_CurrentSkill].Index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                NewSkillEffect(3);
                break;
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                StartCoroutine(DoPositiveCreate_CollegeSkill());
                break;
            case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:
                CollegeSkill_StartCreateSquareMarch();
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                NewSkillEffect();
                break;
            case M_CollegeSkillIndex.Skill_4_FindKey:
                StartCoroutine(CollegeSkill_StartFindKey());
                break;
            case M_CollegeSkillIndex.Skill_5_CleanIce:
                getCleanIceTargets();
                CollegeSkill_StartCleanIce();
                break;
            case M_CollegeSkillIndex.Skill_6_CleanBlock:
                getCleanBlockTargets();
                CollegeSkill_StartCleanBlock();
                break;
            case M_CollegeSkillIndex.Skill_7_CleanBook:
                getCleanBookTargets();
                CollegeSkill_StartCleanBook();
                break;
            case M_CollegeSkillIndex.Skill_8_CleanSantaGift:
                getCleanSantaGiftTargets();
                CollegeSkill_StartCleanSantaGift();
                break;
            case M_CollegeSkillIndex.Skill_9_CleanLock:
                getCleanLockTargets();
                CollegeSkill_StartCleanLock();
                break;
            case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:
                getCleanScorchedPlaceTargets();
                CollegeSkill_StartCleanScorchedPlace();
                break;
            case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:
                Debug.Log("学院技能孵化龙蛋！");
                getDragonEggTargets();
                CollegeSkill_StartHatchDragonEgg();
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                NewSkillEffect();
                break;
            default:
                isCollegeSkillLaunching = false;
                break;
        }
    }

    /// <summary>
    /// Starts five bless items: one at once, one after a second, and three at random times within a
    /// second. When the meter is empty, the board refills after 0.1 seconds if no target is left,
    /// or after 1.3 seconds otherwise.
    /// </summary>
    void CollegeSkill_BlessItem()
    {
        int jetItemCount = 5;
        if (jetItemCount > 0)
        {
            Debug.Log("???");
            StartCoroutine(BlessItem(1, 0));
        }
        if (jetItemCount > 1)
        {
            StartCoroutine(BlessItem(1, 1f));
        }
        if (jetItemCount > 2)
        {
            for (int i = 0; i < jetItemCount - 2; i++)
            {
                StartCoroutine(BlessItem(1, UnityEngine.Random.Range(0, 1f)));
            }
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            if (NoMoreTarget)
            {
                m_gamePlay.waitTime = 0.1f;
            }
            else
            {
                m_gamePlay.waitTime = 1.3f;
            }
        }
    }

    /// <summary>
    /// Makes up to three green items in one pass; each search is given the positions already taken,
    /// so it returns new ones. The hawk flies from off-screen left to the centre, and its Spine
    /// event "QQ" runs the creation. It then flies off right. The coroutine waits for the whole
    /// flight, then runs again while the meter stays ready.
    /// </summary>
    IEnumerator DoPositiveCreate_CollegeSkill()
    {
        M_ItemColor m_color = M_ItemColor.Color_G;
        if (m_color != M_ItemColor.Color_Null)
        {
            int PCCount = 3;
            ArrayList m_CreatePoss = new ArrayList();
            for (int i = 0; i < PCCount; i++)
            {
                Vector2 m_TargetPos = MarchManager.Instance.FindColorTarget(m_color, m_CreatePoss, true);
                if (m_TargetPos != M_Functions.Pos_Unavailable)
                {
                    m_CreatePoss.Add(m_TargetPos);
                }
            }
            Debug.Log("The number of position found is " + m_CreatePoss.Count);
            float offset = 1500;

            Vector3 m_targetPosition = new Vector3(0, 0, 1);
            // Screen.width / 2 uses integer division. On a 1080-wide screen the hawk starts at
            // -2040, and with UnitScale 160 the first leg takes 2040 / 160 / 12, about 1.06
            // seconds.
            Vector3 m_startPosition = new Vector3(-(Screen.width / 2 + offset), 0, 1);
            Vector3 m_destinationPostion = new Vector3(Screen.width / 2 + offset, 0, 1);
            float time_1 = (m_targetPosition - m_startPosition).magnitude / UnitScale / 12;
            float time_2 = (m_destinationPostion - m_targetPosition).magnitude / UnitScale / 12;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.HawkMother_Effect, m_startPosition, Quaternion.identity).gameObject;
            System.Action m_Action = delegate ()
            {
                MoveEffectManager.Instance.tryPC(m_CreatePoss, (int)m_color, new Vector2(m_Effect.transform.position.x, m_Effect.transform.position.y));
            };
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HawkEntrance);

            Spine.AnimationState.TrackEntryEventDelegate eventDelegate = delegate (Spine.TrackEntry trackEntry, Spine.Event e)
            {
                if (e.Data.name.Equals("QQ"))
                {
                    m_Action();
                }
            };
            // The handler is attached before the flight and removed when the hawk is returned to
            // the pool, so a reused effect does not fire an old handler.
            m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.Event += eventDelegate;

            m_Effect.transform.DOMove(m_targetPosition, time_1).OnComplete(delegate ()
            {
                m_Effect.GetComponent<MeshRenderer>().sortingOrder = 102;
                m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                Spine.TrackEntry temp = m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "CF", false);
                m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "XH", true, 0);
                m_Effect.transform.DOMove(m_destinationPostion, time_2).SetDelay(time_1 + temp.animation.duration).OnComplete(delegate ()
                {
                    PoolMaster.GetInstance().DespawnItem(m_Effect.transform);
                    m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.Event -= eventDelegate;
                });
            }).SetDelay(1);

            m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "XH", true);
            yield return new WaitForSeconds(1 + time_1 + time_2);

            if (m_UIHeadManager.isSkillReady())
            {
                StartCoroutine(DoPositiveCreate_CollegeSkill());
            }
            else
            {
                yield return new WaitForSeconds(0.4f);
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                m_gamePlay.waitTime = 0f;
            }
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0f;
        }

    }

    /// <summary>
    /// Fires the shooting effect from the skill meter to a random normal item. The meter position
    /// turns into cells by dividing by UnitScale and adding 4, and the effect is stretched along y
    /// by the distance divided by 9.
    /// </summary>
    void CollegeSkill_StartCreateSquareMarch()
    {
        MarchManager.Instance.refreshNormalItemList();
        Vector2 m_TargetPos = MarchManager.Instance.FindANormalItem();
        if (m_TargetPos != M_Functions.Pos_Unavailable)
        {
            // With the meter at (0, -800) and UnitScale 160, its cell is (4, -1); a target at (4,
            // 8) is 9 cells away, so the y scale is 1 and the effect points straight up.
            Vector2 m_LenPos = m_TargetPos - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, m_TargetPos, M_CollegeSkillIndex.Skill_2_CreateSquareMarch);
            m_Effect.transform.localScale = new Vector2(1, lenth);
        }
    }

    void CollegeSkill_StartCreate4March_C()
    {
        MarchManager.Instance.refreshNormalItemList();
        Vector2 m_TargetPos = MarchManager.Instance.FindANormalItem();
        if (m_TargetPos != M_Functions.Pos_Unavailable)
        {
            Vector2 m_LenPos = m_TargetPos - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, m_TargetPos, M_CollegeSkillIndex.Skill_3_CreateFourMarch_C);
            m_Effect.transform.localScale = new Vector2(1, lenth);
        }
    }

    /// <summary>
    /// Makes the item a four-match column or row item with equal chance, using the matching sprite
    /// when one is set. When the meter is empty, the board refills after 0.35 seconds.
    /// </summary>
    public void CollegeSkill_Create4March(Vector2 m_TargetPos)
    {
        GameObject m_TargetItem = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
        ItemManager itemManager = m_TargetItem.GetComponent<ItemManager>();
        if (M_Functions.RandomInt(100) < 50)
        {
            itemManager.ItemType = M_ItemType.FourMarch_Column;
            if (itemManager.m_newSprChange[1] != null)
            {
                itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
            }
            itemManager.CreateFourMatchItem(M_ItemType.FourMarch_Column);
        }
        else
        {
            itemManager.ItemType = M_ItemType.FourMarch_Row;
            if (itemManager.m_newSprChange[0] != null)
            {
                itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[0];
            }
            itemManager.CreateFourMatchItem(M_ItemType.FourMarch_Row);
        }
        MoveEffectManager.Instance.entrance(m_TargetItem, m_TargetPos, 0, false);
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.35f;
        }
    }

    /// <summary>
    /// Marks a random key position every 0.2 seconds while the meter stays ready. Hidden keys are
    /// chosen before visible ones, and with neither the board just refills after 0.2 seconds.
    /// </summary>
    IEnumerator CollegeSkill_StartFindKey()
    {
        if (m_KeyPoses.Count + m_KeyVisablePoses.Count < 1)
        {
            yield return new WaitForSeconds(0.2f);
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            // Grid position becomes screen position the same way as for keys: subtract 4 and
            // multiply by UnitScale.
            Vector2 m_Pos = (m_KeyPoses.Count > 0 ? (Vector2)m_KeyPoses[M_Functions.RandomInt(m_KeyPoses.Count)] : (Vector2)m_KeyVisablePoses[M_Functions.RandomInt(m_KeyVisablePoses.Count)]) - Vector2.one * 4;
            m_Pos *= UnitScale;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_Pos, Quaternion.identity).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_FindKey, false);
            yield return new WaitForSeconds(0.2f);
            if (m_UIHeadManager.isSkillReady())
            {
                StartCoroutine(CollegeSkill_StartFindKey());
            }
            else
            {
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                m_gamePlay.waitTime = 0.1f;
            }
        }
    }

    /// <summary>
    /// Targets are frozen squares holding a Normal item; the list is rebuilt on each launch.
    /// </summary>
    void getCleanIceTargets()
    {

        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].isFrozen && m_gamePlay.ItemPool[i, j] != null && m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                {
                    m_tempPoss.Add(new Vector2(i, j));
                }
            }
        }
        m_CleanIceTargets = m_tempPoss;
    }

    /// <summary>
    /// Each round fires at up to SkillParameter random targets and takes each one off the list so
    /// it is not hit twice. The check coroutine decides whether to start another round.
    /// </summary>
    void CollegeSkill_StartCleanIce()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanIceTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanIceTargets[M_Functions.RandomInt(m_CleanIceTargets.Count)];
            m_CleanIceTargets.Remove(PosTarget);
            GameObject m_TargetItem = m_gamePlay.ItemPool[(int)PosTarget.x, (int)PosTarget.y];
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_5_CleanIce);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanIceOver(m_Cleaning));
    }

    /// <summary>
    /// Waits 0.4 seconds after a round that fired, or one frame when nothing fired. If the meter is
    /// still ready, the per-round count is reset and another round runs on the targets left;
    /// otherwise the board refills.
    /// </summary>
    IEnumerator _CheckIsCleanIceOver(bool isCleanIceing)
    {
        if (isCleanIceing)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanIce();
        }
    }

    /// <summary>
    /// Called when a shot lands: the item is removed through MoveEffectManager and its board cell
    /// is set to null.
    /// </summary>
    public void CollegeSkill_CleanIce(Vector2 m_TargetPos)
    {
        MoveEffectManager.Instance.removeItem(m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y], m_TargetPos);
        m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
    }

    /// <summary>
    /// Targets are squares whose upper state is any block level.
    /// </summary>
    void getCleanBlockTargets()
    {
        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block1 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block2 ||
                    m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block3)
                {
                    m_tempPoss.Add(new Vector2(i, j));
                }
            }
        }
        m_CleanBlockTargets = m_tempPoss;
    }

    void CollegeSkill_StartCleanBlock()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanBlockTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanBlockTargets[M_Functions.RandomInt(m_CleanBlockTargets.Count)];
            m_CleanBlockTargets.Remove(PosTarget);
            GameObject m_TargetItem = m_gamePlay.ItemPool[(int)PosTarget.x, (int)PosTarget.y];
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_6_CleanBlock);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanBlockOver(m_Cleaning));
    }

    IEnumerator _CheckIsCleanBlockOver(bool isCleanBlocking)
    {
        if (isCleanBlocking)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanBlock();
        }
    }

    /// <summary>
    /// Asks MoveEffectManager to clean the target as a stone with the universal colour, using the
    /// same path as normal block damage.
    /// </summary>
    public void CollegeSkill_CleanBlock(Vector2 m_TargetPos)
    {
        ArrayList m_CleanArray = new ArrayList();
        ArrayList m_temp = new ArrayList();
        m_temp.Add(m_TargetPos);
        m_temp.Add((int)M_ItemType.Stone);
        m_temp.Add(M_ItemColor.Color_Universal);
        m_CleanArray.Add(m_temp);
        MoveEffectManager.Instance.checkCleanBlock(m_CleanArray, m_TargetPos);
    }

    /// <summary>
    /// Targets are squares whose upper state is any book level.
    /// </summary>
    void getCleanBookTargets()
    {
        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book1 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book2 ||
                    m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book3)
                {
                    m_tempPoss.Add(new Vector2(i, j));
                }
            }
        }
        m_CleanBookTargets = m_tempPoss;
    }

    void CollegeSkill_StartCleanBook()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanBookTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanBookTargets[M_Functions.RandomInt(m_CleanBookTargets.Count)];
            m_CleanBookTargets.Remove(PosTarget);
            GameObject m_TargetItem = m_gamePlay.ItemPool[(int)PosTarget.x, (int)PosTarget.y];
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_7_CleanBook);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanBookOver(m_Cleaning));
    }

    IEnumerator _CheckIsCleanBookOver(bool isCleanBooking)
    {
        if (isCleanBooking)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanBook();
        }
    }

    public void CollegeSkill_CleanBook(Vector2 m_TargetPos)
    {
        ArrayList m_CleanArray = new ArrayList();
        ArrayList m_temp = new ArrayList();
        m_temp.Add(m_TargetPos);
        m_temp.Add((int)M_ItemType.Book);
        m_temp.Add(M_ItemColor.Color_Universal);
        m_CleanArray.Add(m_temp);
        MoveEffectManager.Instance.checkCleanBlock(m_CleanArray, m_TargetPos);
    }

    /// <summary>
    /// Targets are squares whose upper state is a gift.
    /// </summary>
    void getCleanSantaGiftTargets()
    {
        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.SantaGift)
                {
                    m_tempPoss.Add(new Vector2(i, j));
                }
            }
        }
        m_CleanSantaGiftTargets = m_tempPoss;
    }

    void CollegeSkill_StartCleanSantaGift()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanSantaGiftTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanSantaGiftTargets[M_Functions.RandomInt(m_CleanSantaGiftTargets.Count)];
            m_CleanSantaGiftTargets.Remove(PosTarget);
            GameObject m_TargetItem = m_gamePlay.ItemPool[(int)PosTarget.x, (int)PosTarget.y];
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_8_CleanSantaGift);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanSantaGiftOver(m_Cleaning));
    }

    IEnumerator _CheckIsCleanSantaGiftOver(bool isCleanSantaGifting)
    {
        if (isCleanSantaGifting)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanSantaGift();
        }
    }

    public void CollegeSkill_CleanSantaGift(Vector2 m_TargetPos)
    {
        ArrayList m_CleanArray = new ArrayList();
        ArrayList m_temp = new ArrayList();
        m_temp.Add(m_TargetPos);
        m_temp.Add((int)M_ItemType.SantaGift);
        m_temp.Add(M_ItemColor.Color_Universal);
        m_CleanArray.Add(m_temp);
        MoveEffectManager.Instance.checkCleanBlock(m_CleanArray, m_TargetPos);
    }

    /// <summary>
    /// Targets are squares whose top state is any lock level.
    /// </summary>
    void getCleanLockTargets()
    {
        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock1 || m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock2 ||
                    m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock3)
                {
                    m_tempPoss.Add(new Vector2(i, j));
                }
            }
        }
        m_CleanLockTargets = m_tempPoss;
    }

    void CollegeSkill_StartCleanLock()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanLockTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanLockTargets[M_Functions.RandomInt(m_CleanLockTargets.Count)];
            m_CleanLockTargets.Remove(PosTarget);
            GameObject m_TargetItem = m_gamePlay.ItemPool[(int)PosTarget.x, (int)PosTarget.y];
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_9_CleanLock);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanLockOver(m_Cleaning));
    }

    IEnumerator _CheckIsCleanLockOver(bool isCleanLocking)
    {
        if (isCleanLocking)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanLock();
        }
    }

    public void CollegeSkill_CleanLock(Vector2 m_TargetPos)
    {
        MoveEffectManager.Instance.tryCleanLock(m_TargetPos);
    }

    /// <summary>
    /// Targets are scorched squares that are empty or hold a Normal item, so squares under blocks
    /// or special items are not chosen.
    /// </summary>
    void getCleanScorchedPlaceTargets()
    {
        ArrayList m_tempPoss = new ArrayList();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.FloorPool[i, j].SquareState_Down == M_SquareState.ScorchedPlace)
                {
                    if (m_gamePlay.ItemPool[i, j] == null || m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                    {
                        m_tempPoss.Add(new Vector2(i, j));
                    }
                }
            }
        }
        m_CleanScorchedPlaceTargets = m_tempPoss;
    }

    void CollegeSkill_StartCleanScorchedPlace()
    {
        bool m_Cleaning = false;
        while (SkillParameter > 0 && m_CleanScorchedPlaceTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_CleanScorchedPlaceTargets[M_Functions.RandomInt(m_CleanScorchedPlaceTargets.Count)];
            m_CleanScorchedPlaceTargets.Remove(PosTarget);
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_10_CleanScorchedPlace);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }
        StartCoroutine(_CheckIsCleanScorchedPlaceOver(m_Cleaning));
    }

    IEnumerator _CheckIsCleanScorchedPlaceOver(bool isCleanScorchedPlaceing)
    {
        if (isCleanScorchedPlaceing)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.1f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartCleanScorchedPlace();
        }
    }

    /// <summary>
    /// Sets the bottom back to Normal and removes any item on the square. This writes through
    /// floorPool, while the target scan reads m_gamePlay.FloorPool.
    /// </summary>
    public void CollegeSkill_CleanScorchedPlace(Vector2 m_TargetPos)
    {
        floorPool[(int)m_TargetPos.x, (int)m_TargetPos.y].setState_Bottom(M_SquareState.Normal);
        GameObject m_TargetItem = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
        if (m_TargetItem != null)
        {
            MoveEffectManager.Instance.removeItem(m_TargetItem, m_TargetPos);
            m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
        }
    }

    /// <summary>
    /// Targets are items in any of the three dragon colours; this list is cleared and refilled in
    /// place.
    /// </summary>
    void getDragonEggTargets()
    {
        m_DragonEggTargets.Clear();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (m_gamePlay.ItemPool[i, j] != null)
                {
                    if (m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon1 ||
                        m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon2 ||
                        m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
                    {
                        m_DragonEggTargets.Add(new Vector2(i, j));
                    }
                }
            }
        }
    }

    void CollegeSkill_StartHatchDragonEgg()
    {
        bool m_Cleaning = false;

        while (SkillParameter > 0 && m_DragonEggTargets.Count > 0)
        {
            m_Cleaning = true;
            Vector2 PosTarget = (Vector2)m_DragonEggTargets[M_Functions.RandomInt(m_DragonEggTargets.Count)];
            m_DragonEggTargets.Remove(PosTarget);
            Vector2 m_LenPos = PosTarget - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
            float lenth = m_LenPos.magnitude / 9f;
            GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(new Vector3(0f, 180f, -Mathf.Atan2(m_LenPos.y, m_LenPos.x) / Mathf.PI * 180 - 90F))).gameObject;
            m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, PosTarget, M_CollegeSkillIndex.Skill_11_BreakDragonEgg);
            m_Effect.transform.localScale = new Vector2(1, lenth);
            SkillParameter--;
        }

        StartCoroutine(_CheckIsHatchDragonEggOver(m_Cleaning));
    }

    /// <summary>
    /// Same round logic as the clean skills, but the final refill waits 0.5 seconds.
    /// </summary>
    IEnumerator _CheckIsHatchDragonEggOver(bool isDragonEggHatching)
    {
        if (isDragonEggHatching)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return 0;
        }
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.5f;
        }
        else
        {
            SkillParameter = m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1 ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1;
            CollegeSkill_StartHatchDragonEgg();
        }
    }

    /// <summary>
    /// A hit drops the item with value 8 and levels up the dragon. At the third stage it is also
    /// collected and its board cell is set to null.
    /// </summary>
    public void CollegeSkill_HatchDragonEgg(Vector2 m_TargetPos)
    {
        Debug.Log("效果打到,孵化龙蛋!");
        GameObject m_TargetItem = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
        if (m_TargetItem != null)
        {
            if (m_TargetItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon1 ||
                       m_TargetItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon2 ||
                       m_TargetItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
            {
                m_TargetItem.GetComponent<ItemManager>().DropItem(8);
                if (m_TargetItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
                {
                    MoveEffectManager.Instance.DragonCollect(m_TargetItem, UnityEngine.Random.Range(0.95f, 1.15f));
                    m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
                }
                m_TargetItem.GetComponent<ItemManager>().DragonLevelUp();
            }
        }
    }

    void CollegeSkill_StartCreateCrossMarch()
    {
        NewSkillEffect();
    }

    /// <summary>
    /// Swaps the item for a cross item of the same colour, destroys the old one and plays the
    /// entrance. When the meter is empty, the board refills after 0.35 seconds.
    /// </summary>
    public void CollegeSkill_CreateCrossMarch(Vector2 m_TargetPos)
    {
        GameObject oldItem = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
        M_ItemColor m_Color = oldItem.GetComponent<ItemManager>().m_Color;
        GameObject m_TargetItem = m_gamePlay.CreateCrossItem(m_TargetPos, m_Color);
        Destroy(oldItem);
        m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = m_TargetItem;
        MoveEffectManager.Instance.entrance(m_TargetItem, m_TargetPos, 0, false);
        if (!m_UIHeadManager.isSkillReady())
        {
            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            m_gamePlay.waitTime = 0.35f;
        }
    }

    /// <summary>
    /// For each of count targets, a character effect jumps from off-screen left to the target, runs
    /// the skill's action there, shakes the camera, and jumps off right. The bless skill picks from
    /// bless targets, and the others from normal items. A search that finds nothing refills the
    /// board when the meter is empty.
    /// </summary>
    void NewSkillEffect(int count = 1)
    {
        bool isBlessSkill = false;

        if (m_CollegeSkills[m_CurrentSkill].Index == M_CollegeSkillIndex.Skill_0_BlessItem)
        {
            isBlessSkill = true;
        }
        if (isBlessSkill)
            MarchManager.Instance.RefreshBlessTargetList();
        else
            MarchManager.Instance.refreshNormalItemList();
        for (int i = 0; i < count; i++)
        {
            Vector2 m_TargetPos = M_Functions.Pos_Unavailable;
            if (isBlessSkill)
            {
                m_TargetPos = MarchManager.Instance.FindABlessTargetPos();
            }
            else
            {
                m_TargetPos = MarchManager.Instance.FindANormalItem();
            }
            Debug.Log("TargetPos is " + m_TargetPos);
            if (m_TargetPos != M_Functions.Pos_Unavailable)
            {
                Vector2 m_LenPos = m_TargetPos - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4);
                float lenth = m_LenPos.magnitude / 9f;
                float offset = 1000;
                // Target cell to world position: (cell - 4) * UnitScale + GamePosOffset. Start and
                // end sit 1000 pixels past each screen edge at the target's height.
                Vector3 m_targetPos = (m_TargetPos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset;
                Vector3 startPos = new Vector3(-(Screen.width / 2 + offset), m_targetPos.y, m_targetPos.z);
                Vector3 m_destinationPostion = new Vector3(Screen.width / 2 + offset, m_targetPos.y, m_targetPos.z);
                GameObject m_Effect = null;
                System.Action m_Action = null;
                System.Action effectChange = null;
                switch (m_CollegeSkills[m_CurrentSkill].Index)
                {
                    case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                        Debug.Log("鹰妈");
                        m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.HawkMother_Effect, startPos, Quaternion.identity).gameObject;
                        m_Action = delegate
                        {
                            MoveEffectManager.Instance.Bless(m_TargetPos);
                            float delay = 0.6f;
                            if (!m_UIHeadManager.isSkillReady())
                            {
                                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                                m_gamePlay.waitTime = delay;
                            }
                        };
                        effectChange = delegate
                        {
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HawkEntrance);
                        };
                        break;
                    case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                        Debug.Log("阿乐");
                        m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.ALe_Effect, startPos, Quaternion.identity).gameObject;
                        m_Action = delegate
                        {
                            CollegeSkill_Create4March(m_TargetPos);
                        };
                        effectChange = delegate
                        {
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ALeEntrance);
                        };
                        break;
                    case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                        Debug.Log("猪大嫂");
                        m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.Pig_Effect, startPos, Quaternion.identity).gameObject;
                        m_Action = delegate
                        {
                            CollegeSkill_CreateCrossMarch(m_TargetPos);
                        };
                        effectChange = delegate
                        {
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PigEntrance);
                        };
                        break;
                    default:
                        Debug.LogError("没找到技能球球？");
                        break;
                }
                // The same speed rule as the hawk: distance in cells divided by 12 gives seconds.
                // The jump is 200 pixels high and starts after a one-second delay.
                float time_1 = (m_targetPos - startPos).magnitude / UnitScale / 12;
                float time_2 = (m_destinationPostion - m_targetPos).magnitude / UnitScale / 12;
                float height = 200;
                effectChange();
                m_Effect.GetComponent<MeshRenderer>().sortingOrder = 102;
                m_Effect.transform.DOLocalJump(m_targetPos, height, 1, time_1).OnComplete(delegate
                {
                    m_Action();
                    M_Functions.ShakeCamera(0);
                    m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                    Spine.TrackEntry temp = m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "CF", false);
                    m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "XH", true, 0);
                    m_Effect.transform.DOLocalJump(m_destinationPostion, height, 1, time_2).SetDelay(time_1 + temp.animation.duration).OnComplete(delegate
                    {
                        PoolMaster.GetInstance().DespawnItem(m_Effect.transform);
                    });
                }).SetDelay(1);
                m_Effect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "XH", true);

            }
            else if (!m_UIHeadManager.isSkillReady())
            {
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                m_gamePlay.waitTime = 0.5f;
            }
        }
    }

    /// <summary>
    /// Waits and then starts MoveEffectManager's bless coroutine for n items.
    /// </summary>
    IEnumerator BlessItem(int n, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(MoveEffectManager.Instance.BlessItem(n));
    }

    public void UpdateCollectPos()
    {
        if (!isModBless && isMod_MagicBottle)
        {
        }
    }

    /// <summary>
    /// Starts the gift at the front of the queue when none is running; isPCing stays set until
    /// DoPositiveCreate_SantaGift finishes.
    /// </summary>
    public bool TryDoPC()
    {
        if (m_PCLists.Count > 0 && !isPCing)
        {
            isPCing = true;
            if (isMod_SantaGift)
            {
                ((StoneManager)m_PCLists[0]).SantaGiftPCing();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// When leaving the furthest level, the star record for it is set to 0.
    /// </summary>
    void OnDestroy()
    {
        if (M_GameData.getMapLevel() == M_GameData.getLastLevel())
            M_GameData.setLevelStar(M_GameData.getMapLevel(), 0);
    }

    /// <summary>
    /// Changes the spawn weights to help unfinished goals. With more than five steps it runs only
    /// after a recorded loss on this level and boosts every unfinished goal. At five or fewer steps
    /// it boosts only the goal furthest from done, by a larger factor. The boosted items' share
    /// grows while the others shrink, unfinished colour goals left out of the boost stay as they
    /// are, and the total is kept at 100.
    /// </summary>
    public void StartEasyMode()
    {
        if (StepLeft > 5)
            isLastStep = false;
        else
            isLastStep = true;
        if (!isLastStep)
        {
            if (PlayerPrefs.GetInt("LevelFailTime_" + MapCount, 0) == 0) return;
        }
        int total_OrigRate = 0;
        int total_AfterRate = 0;
        float m_NoMachtingRate_After = 1;
        float m_MatchingRate_After = 1;
        float boostFactor = 1;
        ArrayList m_ChangeIndexes = new ArrayList();
        if (isLastStep)
        {
            float SmallRate = 1;
            // Keeps only the goal with the smallest collected fraction below 1. A goal with a
            // lower fraction clears the earlier choice, and ties keep the first one.
            for (int i = 0; i < 3; i++)
            {
                if (m_Collections[i] != Collections.NoCollection)
                {
                    if (m_UIHeadManager.CollectRate(i + 1) < SmallRate)
                    {
                        SmallRate = m_UIHeadManager.CollectRate(i + 1);
                        m_ChangeIndexes.Clear();
                        addChangeIndex(m_ChangeIndexes, i);
                    }
                }
            }
            boostFactor = M_Functions.CollectionRateChange_LastStep * M_GameData.GetLevelCollectionRate(MapCount);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                addChangeIndex(m_ChangeIndexes, i);
            }
            boostFactor = M_GameData.GetLevelCollectionRate(MapCount);
        }
        int CanChangeItemCount = m_ChangeIndexes.Count;
        if (CanChangeItemCount < 1)
        {
            Debug.Log("没有可修改目标");
            return;
        }
        // Totals come from the baseline weights, and each boosted weight is truncated to an int
        // before it is summed.
        for (int i = 0; i < CanChangeItemCount; i++)
        {
            total_OrigRate += OrigRates[(int)m_ChangeIndexes[i]];
            total_AfterRate += (int)(OrigRates[(int)m_ChangeIndexes[i]] * boostFactor);
        }
        maxCollectRate = 100;
        //不设置概率
        List<int> m_NoSetRate_Indexes = new List<int>();
        // Unfinished colour goals (types below 8) that were not chosen keep their weight, and that
        // weight is taken out of the budget the others share.
        for (int i = 0; i < 3; i++)
        {
            if (m_Collections[i] != Collections.NoCollection)
            {
                if (m_UIHeadManager.CollectRate(i + 1) < 1)
                {
                    int collectIndex = -1;
                    if ((int)m_Collections[i] < 8)
                    {
                        collectIndex = (int)m_Collections[i] - 1;
                    }
                    if (collectIndex != -1)
                    {
                        if (!m_ChangeIndexes.Contains(collectIndex))
                        {
                            maxCollectRate -= ItemRates[collectIndex];
                            m_NoSetRate_Indexes.Add(collectIndex);
                        }
                    }
                }
            }
        }
        Debug.Log("允许最高概率：" + maxCollectRate);
        // No change is made when the chosen items already fill the budget; otherwise their new
        // total is capped at the budget.
        if (total_OrigRate >= maxCollectRate)
        {
            return;
        }
        if (total_AfterRate > maxCollectRate)
        {
            total_AfterRate = maxCollectRate;
        }
        // Example with default weights, index 0 chosen, boost 1.5 and budget 100: orig 17, new 25,
        // so index 0 gets 25. The others scale by 75/83, giving 15 from each 17 and 14 from each
        // 16. That sums to 98, so index 0 gets the missing 2 and ends at 27.
        m_MatchingRate_After = total_AfterRate * 1f / total_OrigRate;
        m_NoMachtingRate_After = (maxCollectRate - total_AfterRate) * 1f / (maxCollectRate - total_OrigRate);
        // Leaves the field holding the budget per chosen index; it is set back to 100 at the start
        // of each call.
        maxCollectRate /= m_ChangeIndexes.Count;
        int ForChackRate100 = 0;
        for (int i = 0, length = OrigRates.Length; i < length; i++)
        {
            if (m_NoSetRate_Indexes.Contains(i))
            {
                ForChackRate100 += OrigRates[i];
            }
            else
            {
                if (m_ChangeIndexes.Contains(i))
                {
                    ItemRates[i] = Mathf.RoundToInt(OrigRates[i] * m_MatchingRate_After);
                }
                else
                {
                    ItemRates[i] = Mathf.RoundToInt(OrigRates[i] * m_NoMachtingRate_After);
                }
                ForChackRate100 += ItemRates[i];
                // Rounding drift is fixed at the last index by adding the difference to the first
                // chosen index. Untouched weights count at their baseline value.
                if (ForChackRate100 != 100 && i == length - 1)
                {
                    ItemRates[(int)m_ChangeIndexes[0]] += 100 - ForChackRate100;
                }
            }
        }

        m_UIHeadManager.RefreshRate();
    }

    /// <summary>
    /// Finished goals add nothing. A dragon goal boosts index 7, a colour goal its own index (type
    /// - 1), and any other goal the skill colour's index. A target weight of 0 falls back to the
    /// skill colour too.
    /// </summary>
    void addChangeIndex(ArrayList m_ChangeIndexes, int index)
    {
        if (m_UIHeadManager.CollectRate(index + 1) >= 1)
        {
            return;
        }
        if (m_Collections[index] == Collections.Item_Dragon)
        {
            if (ItemRates[7] == 0)
            {
                DoAddChangeIndex(m_ChangeIndexes, (int)m_CollegeCollection - 1);
            }
            else
            {
                DoAddChangeIndex(m_ChangeIndexes, 7);
            }
        }
        else if ((int)m_Collections[index] < 8)
        {
            if (ItemRates[(int)m_Collections[index] - 1] == 0)
            {
                DoAddChangeIndex(m_ChangeIndexes, (int)m_CollegeCollection - 1);
            }
            else
            {
                DoAddChangeIndex(m_ChangeIndexes, (int)m_Collections[index] - 1);
            }
        }
        else
        {
            DoAddChangeIndex(m_ChangeIndexes, (int)m_CollegeCollection - 1);
        }
    }

    void DoAddChangeIndex(ArrayList m_ChangeIndexes, int index)
    {
        if (!m_ChangeIndexes.Contains(index))
        {
            Debug.Log("增加" + index);
            m_ChangeIndexes.Add(index);
        }
    }

    int maxCollectRate = 100;

    /// <summary>
    /// Cells already taken by preset items, two-cell blocks and dropped special items;
    /// PreLoadSpecialItem skips them.
    /// </summary>
    ArrayList PreLoadUserdPoses = new ArrayList();

    /// <summary>
    /// Copies the baseline weights back over any boost or harvest change.
    /// </summary>
    public void ResetRate()
    {
        ItemRates = (int[])OrigRates.Clone();
        m_UIHeadManager.RefreshRate();
    }

    /// <summary>
    /// Spreads weight evenly over the colours for the harvest phase. If colour 3 is in play it gets
    /// 20 and the other five 16 each; otherwise the five others get 20 each and colour 3 stays 0.
    /// Both total 100.
    /// </summary>
    public void SetHarvestRate()
    {
        int m_restRate = 20;
        if (ItemRates[3] != 0)
        {
            m_restRate = 16;
            ItemRates[3] = 20;
        }
        for (int i = 0; i < 6; i++)
        {
            if (i != 3)
                ItemRates[i] = m_restRate;
        }
        m_UIHeadManager.RefreshRate();
    }

    /// <summary>
    /// Lists the colours with a baseline weight, as index + 1, in order. Remaining slots are filled
    /// with a random pick of those same colours, so with five colours in play one of them appears
    /// twice; the result always has six entries.
    /// </summary>
    public M_ItemColor[] checkBombColors()
    {
        M_ItemColor[] temp = new M_ItemColor[6];
        int j = 0;
        for (int i = 0, length = OrigRates.Length; i < length && j < 6; i++)
        {
            if (OrigRates[i] > 0 && i < 6)
            {
                temp[j] = (M_ItemColor)(i + 1);
                j++;
                Debug.Log((M_ItemColor)(i + 1));
            }
        }
        int count = 6 - j;
        if (count > 0)
        {
            List<M_ItemColor> OtherColors = new List<M_ItemColor>();
            for (int i = 0; i < j; i++)
            {
                OtherColors.Add(temp[i]);
            }
            while (OtherColors.Count > count)
            {
                OtherColors.RemoveAt(M_Functions.RandomInt(OtherColors.Count));
            }
            for (int i = 0, length = OtherColors.Count; i < length; i++)
            {
                temp[j++] = OtherColors[i];
                Debug.Log(OtherColors[i]);
            }
        }
        if (j < 5)
        {
            Debug.Log("配置颜色过少！");
        }
        return temp;
    }

    [HideInInspector]
    public ArrayList m_PreloadPendingItems = new ArrayList();

    [HideInInspector]
    public ArrayList m_PreLoadItems = new ArrayList();

    /// <summary>
    /// Special items still to be spawned per goal slot, set by PhaseCollections.
    /// </summary>
    [HideInInspector]
    public int[] SpecialNeeds = new int[3];

    /// <summary>
    /// Queues special items at the top of a column until two are in play or slots 0 and 1 have
    /// nothing left to spawn. Columns are scanned from a random start. A column qualifies when its
    /// top-line cell holds 1 and is not taken, and scanning stops after one full pass. Each item
    /// reserves its cell and the top-line cells next to it, then the method calls itself for the
    /// next item.
    /// </summary>
    public void PreLoadSpecialItem()
    {
        if (m_specailItemInGame >= 2 || (SpecialNeeds[0] + SpecialNeeds[1]) < 1)
        {
            return;
        }
        int index = M_Functions.RandomInt(9);
        for (int i = 1; ; i++)
        {
            int m_index = (i + index) % 9;
            if (map_Upper[9 * ColumnTopLine[m_index] + m_index] == 1 && !PreLoadUserdPoses.Contains(new Vector2(m_index, ColumnTopLine[m_index])))
            {
                int[] tempData = new int[4];
                tempData[0] = (int)M_ItemType.Specail;
                tempData[2] = m_index;
                tempData[3] = ColumnTopLine[m_index];
                tempData[1] = (int)m_Collections[0];
                int t = M_Functions.RandomInt(3);
                bool isSet = false;
                // A RandomInt(3) draw of 2 prefers slot 2, a draw of 1 or 2 prefers slot 1, and
                // any item not given to those slots spends slot 0's quota. A slot is also tried
                // when the slots before it have nothing left.
                if (t > 1 || (SpecialNeeds[0] <= 0 && SpecialNeeds[1] <= 0))
                {
                    if (m_Collections[2] != Collections.NoCollection && SpecialNeeds[2] > 0)
                    {
                        tempData[1] = (int)m_Collections[2];
                        SpecialNeeds[2]--;
                        isSet = true;
                    }
                }
                if (!isSet && (t > 0 || (SpecialNeeds[0] <= 0 && SpecialNeeds[2] <= 0)))
                {
                    if (m_Collections[1] != Collections.NoCollection && SpecialNeeds[1] > 0)
                    {
                        tempData[1] = (int)m_Collections[1];
                        SpecialNeeds[1]--;
                        isSet = true;
                    }
                }
                if (!isSet)
                {
                    SpecialNeeds[0]--;
                }
                // Cookie clowns take their goal type as the item type as well.
                if (tempData[1] == (int)Collections.CookieClown) { tempData[0] = tempData[1]; }
                m_specailItemInGame++;
                m_PreLoadItems.Add(tempData);
                PreLoadUserdPoses.Add(new Vector2(m_index, ColumnTopLine[m_index]));
                if (m_index < 8)
                {
                    PreLoadUserdPoses.Add(new Vector2(m_index + 1, ColumnTopLine[m_index + 1]));
                }
                if (m_index > 0)
                {
                    PreLoadUserdPoses.Add(new Vector2(m_index - 1, ColumnTopLine[m_index - 1]));
                }
                PreLoadSpecialItem();
                return;
            }
            else if (m_index == index)
            {
                return;
            }
        }
    }

    /// <summary>
    /// TimeSpan text such as "00:03:12.4567890" has its fractional seconds cut off, giving
    /// "00:03:12".
    /// </summary>
    public string getUseTime()
    {
        string result = (DateTime.UtcNow - LevelStartTime).ToString();//返回的TimeSpan时间间隔去掉日期前面的天数 
        string[] timeArray = result.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
        return timeArray[0];
    }

    ArrayList m_CloudObjs = new ArrayList();

    ArrayList m_IcePoses = new ArrayList();

    /// <summary>
    /// Queues a gift once. If the board is idle it starts at once; otherwise TryDoPC is called
    /// later from the game loop.
    /// </summary>
    public void AddPositiveCreate_SantaGift(StoneManager m_stoneManager)
    {
        if (m_PCLists.Contains(m_stoneManager))
        {
            return;
        }
        m_PCLists.Add(m_stoneManager);
        if (m_gamePlay.m_gameState == M_GameState.playing)
        {
            TryDoPC();
        }
    }

    //一个聪明生成n个道具
    public void PositiveCreate_SantaGift()
    {
        if (m_PCLists.Count > 0)
        {
            StartCoroutine(DoPositiveCreate_SantaGift());
        }
    }

    /// <summary>
    /// Makes one red item near the front gift, then removes that gift. The next gift starts, or the
    /// board goes to waitToCheck after 0.1 seconds once the queue is empty.
    /// </summary>
    IEnumerator DoPositiveCreate_SantaGift()
    {
        M_ItemColor m_color = M_ItemColor.Color_R;
        if (m_color != M_ItemColor.Color_Null)
        {
            int PCCount = 1;
            ArrayList m_CreatePoss = new ArrayList();
            // World position to cell: divide by UnitScale, add 4 and round. For example, (160,
            // -320) with UnitScale 160 gives cell (5, 2).
            Vector2 m_GiftBoxPosition = new Vector2(((StoneManager)m_PCLists[0]).transform.position.x * 1f / UnitScale, ((StoneManager)m_PCLists[0]).transform.position.y * 1f / UnitScale) + Vector2.one * 4;
            Vector2 m_GiftBoxPos = new Vector2(Mathf.RoundToInt(m_GiftBoxPosition.x), Mathf.RoundToInt(m_GiftBoxPosition.y));
            for (int i = 0; i < PCCount; i++)
            {
                Vector2 m_TargetPos = MarchManager.Instance.FindColorTarget(m_color, m_CreatePoss, m_GiftBoxPos, true);
                if (m_TargetPos != M_Functions.Pos_Unavailable)
                {
                    m_CreatePoss.Add(m_TargetPos);
                }
            }
            MoveEffectManager.Instance.tryPC(m_CreatePoss, (int)m_color, ((StoneManager)m_PCLists[0]).transform.position);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, .1f));
            if (m_PCLists.Count > 0)
            {
                m_PCLists.RemoveAt(0);
            }
            isPCing = false;
            if (m_PCLists.Count > 0)
            {
                ((StoneManager)m_PCLists[0]).SantaGiftPCing();
            }
            else
            {
                m_gamePlay.m_gameState = M_GameState.waitToCheck;
                m_gamePlay.waitTime = 0.1f;
            }
        }
        else
        {
            m_gamePlay.m_gameState = M_GameState.waitToCheck;
            m_gamePlay.waitTime = 0.1f;
        }
    }

    /// <summary>
    /// Casts the goal type of the slot the header reports as lagging straight to an item colour, so
    /// this relies on the two enums sharing values for colour goals.
    /// </summary>
    M_ItemColor CheckLeakColor()
    {
        return (M_ItemColor)m_Collections[m_UIHeadManager.FindLeakCollection(false) - 1];
    }

    /// <summary>
    /// Only counts down the bottles left on the board.
    /// </summary>
    public void magicBottleAddStep(Vector2 m_StartPos)
    {
        m_MagicBottleInGame--;
    }

    /// <summary>
    /// Returns the 1-based goal slot that collects this colour, or 0 for none. A Book_G goal
    /// accepts every book colour from Color_Book_G to Color_Book_O.
    /// </summary>
    public int checkCollectionColor(M_ItemColor m_color)
    {
        int m_result = 0;
        if (m_color == M_ItemColor.Color_Null)
        {
            return m_result;
        }
        // Slots are checked in order and the first match wins, so if two slots share a type,
        // colour goes to the lower one.
        for (int i = 0; i < 3; i++)
        {
            if (m_color == (M_ItemColor)m_Collections[i])
            {
                m_result = i + 1;
                break;
            }
            else if (m_Collections[i] == Collections.Book_G && m_color >= M_ItemColor.Color_Book_G && m_color <= M_ItemColor.Color_Book_O)
            {
                m_result = i + 1;
                break;
            }
        }
        return m_result;
    }

    /// <summary>
    /// Switches to the first skill slot that is not active; with two slots this toggles between 0
    /// and 1. The header gets the new skill and the other one, and the new skill's colour becomes
    /// m_CollegeCollection.
    /// </summary>
    public bool ExchangeCollegeSkill()
    {
        for (int i = 0; i < m_CollegeSkills.Length; i++)
        {
            if (i != m_CurrentSkill)
            {
                m_UIHeadManager.SetCollegeSkill(m_CollegeSkills[i], m_CollegeSkills[(i + 1) % 2]);
                m_CurrentSkill = i;
                m_CollegeCollection = m_CollegeSkills[i].Collections;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Positions that are not items and that checkEdgeByPixel rejects have GamePosOffset taken off
    /// before the check. While a guide is showing, only points inside the guide rectangle pass; at
    /// other times everything passes.
    /// </summary>
    public bool CheckGuidePos(Vector2 m_pos, bool isItem = false)
    {
        if (!isItem && !m_gamePlay.checkEdgeByPixel(m_pos))
        {
            m_pos -= M_Functions.GamePosOffset;
        }
        if (isGuiding)
        {
            if (m_pos.x < ActivePosMin_Guide.x || m_pos.x > ActivePosMax_Guide.x || m_pos.y < ActivePosMin_Guide.y || m_pos.y > ActivePosMax_Guide.y)
            {
                return false;
            }
        }
        return true;
    }

    public void glbScaleAni(float from, float to, float time)
    {
        StartCoroutine(_glbScaleAni(from, to, time));
    }

    /// <summary>
    /// Waits for the end of the frame, sets the start scale, stops any running scale tween, then
    /// tweens to the target scale.
    /// </summary>
    IEnumerator _glbScaleAni(float from, float to, float time)
    {
        yield return new WaitForEndOfFrame();
        Transform selfTrans = transform;
        selfTrans.localScale = new Vector3(from, from, 1);
        selfTrans.DOKill(false);
        selfTrans.DOScale(to, time);
    }

    /// <summary>
    /// Shows the tool hint only outside harvest, with a menu present and ten or fewer steps left,
    /// once the idle moves pass GuideStep or exactly five steps remain. The 10-second time lock
    /// limits how often it can trigger. After 2.7 seconds it fires only if no step was taken in the
    /// meantime or fewer than five remain.
    /// </summary>
    private void CheckToolUseGuide()
    {
        if (m_gamePlay.isHarvest)
        {
            return;
        }
        if (m_MeunManager == null)
        {
            return;
        }
        if (StepLeft > 10)
        {
            return;
        }
        if (PassSteps > GuideStep || StepLeft == 5)
        {
            if (Common_Expand.isTimeLock("istoolGuiding", 10)) return;
            int tempStep = PassSteps;
            Common_Expand.delayCall(this, delegate ()
            {
                if (PassSteps == tempStep || StepLeft < 5)
                {
                    PassSteps = 0;
                    m_MeunManager.toolUseGuide();
                }
            }, 2.7f);
        }
    }

    [HideInInspector]
    public MeunManager m_MeunManager;

    [HideInInspector]
    public Vector2 m_toolGuidePos;

    [HideInInspector]
    public List<ItemMachineInfo> Level_ItemMachineIfos = new List<ItemMachineInfo>();

    /// <summary>
    /// Entry 0 holds a single running total; each later entry is an item id with its weight.
    /// </summary>
    private List<int[]> DeriveItemRates = new List<int[]>();

    /// <summary>
    /// Subtracts each weight from a draw below the total until it goes negative. With (5, 30) and
    /// (9, 70), a draw of 45 goes 15 then -55, giving item 9. When nothing is picked it returns 0.
    /// </summary>
    public int GetDeriveItemID()
    {
        int result = 0;
        int total = DeriveItemRates[0][0];
        int randomNumber = M_Functions.RandomInt(total);
        for (int i = 1, length = DeriveItemRates.Count; i < length; i++)
        {
            randomNumber -= DeriveItemRates[i][1];
            if (randomNumber < 0)
            {
                return DeriveItemRates[i][0];
            }
        }
        return result;
    }
}
