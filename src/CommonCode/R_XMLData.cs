/*
 * Shared enums, one price struct, an interface and a severity enum for the rest of the game;
 * nothing here runs, so what matters is the numbers. Many enums give the same integer to the same
 * piece. Values 34 to 67 appear under matching names in Collections, M_ItemColor, M_ItemType and
 * M_SquareState, so a cast from one to another through int keeps those names. Other pairs have
 * matching names but different numbers, so a cast between them changes the meaning. Members are
 * often declared out of numeric order. When one shared value changes, change it in every enum that
 * holds it, or the casts stop lining up.
 */
using UnityEngine;

/// <summary>
/// Values run from 0 to 6 with no gaps, and default(AFengAnimationIndex) is EnterScene.
/// </summary>
public enum AFengAnimationIndex
{
    EnterScene = 0,
    Normal = 1,
    JumpNewLevelPoint = 2,
    DoorJumpToNewLevel = 3,
    LevelJumpToDoor = 4,
    Think = 5,
    ShakeHand = 6
}

public enum AdsCDType
{
    Ads_AddHeart = 0,
    Ads_AddGold = 1,
    Ads_PreGift = 2
}

/// <summary>
/// Numbering starts at zero, so each adsN member has the value N - 1; for example ads4 is 3.
/// </summary>
public enum AdsID
{
    ads1 = 0,
    ads2 = 1,
    ads3 = 2,
    ads4 = 3,
    ads5 = 4
}

public enum AnimationType
{
    None = 0,
    BaoZha_Lie = 1,
    BaoZha_Cross = 2,
    BaoZha_Lie_X3 = 3,
    BaoZha_5 = 4,
    BaoZha_5_Guang = 5
}

public enum AwardType
{
    none = 0,
    single = 1,
    oneColumn = 2,
    all = 3,
    health = 4,
    money = 5
}

public enum BackMode
{
    GameMode = 0,
    AppMode = 1,
    ChapterMode = 2
}

/// <summary>
/// An unset BonusType is Null (0); the five Tool_ members take 2 to 6.
/// </summary>
public enum BonusType
{
    Null = 0,
    Gold = 1,
    Tool_Hammer = 2,
    Tool_Broom = 3,
    Tool_Hat = 4,
    Tool_Hand = 5,
    Tool_Mirror = 6
}

/// <summary>
/// Declared internal, so only code in the same assembly can use it.
/// </summary>
internal enum CanvasState
{
    list = 0,
    progress = 1,
    introduction = 2,
    conversation = 3,
    all = 4
}

/// <summary>
/// These numbers differ from ElementType for the same names: aFeng is 1 here but 3 in ElementType,
/// so converting between the two through int turns one character into another.
/// </summary>
public enum CharacterType
{
    none = 0,
    aFeng = 1,
    hawkMother = 2,
    firstMao = 3,
    secondMao = 4,
    thirdMao = 5,
    aLe = 6,
    beeHawk = 7,
    orangutan = 8,
    elephant = 9,
    bear = 10,
    crocodile = 11,
    marmot = 12,
    orangutanSister = 13,
    rabbit = 14,
    snake = 15,
    pig = 16
}

public enum CollectInfo
{
    Index = 0,
    Needs = 1,
    Owns = 2,
}

/// <summary>
/// Item_G to Item_Bless (1 to 7) share their numbers with M_ItemColor's Color_G to Color_Bless,
/// M_SpecialAnim's PCItem_ members and SG_TaskDataType's Collect_Item_ members.
/// </summary>
public enum Collections
{
    NoCollection = 0,

    Item_G = 1,
    Item_Y = 2,
    Item_B = 3,
    Item_R = 4,
    Item_V = 5,
    Item_O = 6,
    Item_Bless = 7,
    Key_B = 8,
    Key_S = 9,
    Specail_P = 10,
    Specail_B = 11,
    Item_Multy = 12,
    Book = 13,
    Item_Dragon = 14,
    Cookie = 15,
    Donut = 16,
    /// <summary>
    /// ColorBomb through IceCream (34 to 44), and Book_, Stone_ and Bottle_Item (54 to 67), carry
    /// the same numbers as the same names in M_ItemColor, M_ItemType and M_SquareState.
    /// </summary>
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,
    Book_G = 54,
    Book_Y = 55,
    Book_B = 56,
    Book_R = 57,
    Book_V = 58,
    Book_O = 59,


    Stone_G = 61,
    Stone_Y = 62,
    Stone_B = 63,
    Stone_R = 64,
    Stone_V = 65,
    Stone_O = 66,
    Bottle_Item = 67,
    /// <summary>
    /// Declared out of order (1006, 1005, 1003, 1004, 1500). Values 1003 to 1006 equal
    /// ElementType's rowBomb, columnBomb, TLBomb and fiveBomb, and Item_All (1002) equals
    /// ElementType.anyone. In SG_TaskDataType the same Create_Explosion names are 24 to 28 instead.
    /// </summary>
    Create_Explosion_Five = 1006,
    Create_Explosion_Cross = 1005,
    Create_Explosion_Row = 1003,
    Create_Explosion_Column = 1004,
    Create_Explosion_FourMatch = 1500,
    Item_All = 1002,

    /// <summary>
    /// Color_Bomb (1700) is a separate member from ColorBomb (34), and only the number tells them
    /// apart after a cast.
    /// </summary>
    Color_Bomb = 1700,
    Bomb = 1800,
    Oneshot_Item_All = 1900,

}

public enum DoorMode
{
    inDoor = 0,
    outDoor = 1
}

/// <summary>
/// Declaration order is not value order here: fruitString (36) is declared before whiteSqure (13)
/// and clover (15). Values 1003 to 1006 line up with the Collections Create_Explosion members.
/// </summary>
public enum ElementType
{
    none = 0,
    hawkMother = 1,
    aLe = 2,
    aFeng = 3,
    pig = 4,
    wolf = 5,
    beeHawk = 6,
    fruit = 10,
    fruitString = 36,
    whiteSqure = 13,
    colorSqure = 54,
    fireWorm = 67,
    cakeBomb = 34,
    egg = 35,
    mushroom = 38,
    dewdrop = 37,
    honeyAnimal = 44,
    clover = 15,
    grass = 16,
    colorGrass = 61,
    level = 1000,
    coin = 1001,
    anyone = 1002,
    rowBomb = 1003,
    columnBomb = 1004,
    TLBomb = 1005,
    fiveBomb = 1006,
    anyRowColumnBomb = 1007,
    combo = 1008
}

/// <summary>
/// Values run from 0 to 10 with no gaps, and an unset GoldFlyType is Default.
/// </summary>
public enum GoldFlyType
{
    Default = 0,
    GoldPack = 1,
    Ads_Gold = 2,
    Buy_Gold100 = 3,
    Buy_Gold550 = 4,
    Buy_Gold1200 = 5,
    Buy_SpecialOffer = 6,
    Redeem_Gold88 = 7,
    Buy_Pack100 = 8,
    Buy_Pack150 = 9,
    Buy_Pack650 = 10
}

/// <summary>
/// An unset LanguageIndex is Chinese, because Chinese has the value 0.
/// </summary>
public enum LanguageIndex
{
    Chinese = 0,
    English = 1
}

/// <summary>
/// Values run from 0 to 105 with no gaps, so each member's value equals its position in the
/// declaration. The number in a Guide_Level_ name is not its value; for example Guide_Level_6 is
/// 65.
/// </summary>
public enum LanguageText
{
    Language = 0,
    LanguageIndex = 1,
    FontName = 2,
    CandyLands = 3,
    PleaseWait = 4,
    GetMore = 5,
    LifeFull = 6,
    AdsLife = 7,
    RefillLives = 8,
    Title_Gold = 9,
    NoAds = 10,
    Title_Special = 11,
    OneHour = 12,
    FreeLives = 13,
    BuyOneHourFreeLives = 14,
    Title_DailyBonus = 15,
    TextBonus = 16,
    Today = 17,
    Day1 = 18,
    Day2 = 19,
    Day3 = 20,
    Day4 = 21,
    Day5 = 22,
    Day6 = 23,
    Day7 = 24,
    Full = 25,
    QuitGame = 26,
    Resume = 27,
    QuitGameDetail = 28,
    NewChapter = 29,
    Price_100 = 30,
    Price_550 = 31,
    Price_1200 = 32,
    TextBonus2 = 33,
    GetBonus = 34,
    FreeBoosters = 35,
    Level_Start = 36,
    Goals_Title = 37,
    Goals_Collect = 38,
    Goals_Candies = 39,
    Goals_Chocolates = 40,
    Goals_Bears = 41,
    Goals_GingerMan = 42,
    Goals_Cookies = 43,
    Goals_Lollipops = 44,
    Goals_Bird = 45,
    Goals_CookieDog = 46,
    Goals_CookieClown = 47,
    Goals_Pearl = 48,
    Goals_Macaron = 49,
    Goals_IceCreamCandy = 50,
    Goals_Marshmallow_Color = 51,
    Goals_Chocolate_Color = 52,
    Goals_BottleCandy = 53,
    Goals_Level = 54,
    Level_Next = 55,
    Revive_Text = 56,
    Revive_Ads = 57,
    Revive_Golds = 58,
    Fail_Text = 59,
    Fail_TryAgian = 60,
    Quit = 61,
    Quit_Text = 62,
    Quit_OK = 63,
    Guide_Level_1 = 64,
    Guide_Level_6 = 65,
    Guide_Level_9 = 66,
    Guide_Level_11 = 67,
    Guide_Level_15 = 68,
    Guide_Level_21 = 69,
    Guide_Level_31 = 70,
    Guide_Level_41 = 71,
    Guide_Level_51 = 72,
    Guide_Level_61 = 73,
    Guide_Level_71 = 74,
    Guide_Level_81 = 75,
    Guide_Level_91 = 76,
    Guide_Level_101 = 77,
    Guide_Level_104 = 78,
    Guide_Level_121 = 79,
    Guide_Level_135 = 80,
    Guide_Level_141 = 81,
    Guide_Level_151 = 82,
    Guide_Level_181 = 83,
    Guide_Level_241_1 = 84,
    Guide_Level_241_2 = 85,
    Guide_Level_271 = 86,
    Guide_Level_391 = 87,
    Guide_Level_421 = 88,
    BuyTool_Title = 89,
    BuyTool_Text_Lollipop = 90,
    Buy = 91,
    Tool_Lollipop = 92,
    Tool_Glove = 93,
    BuyTool_Glove = 94,
    Tool_FireWork = 95,
    BuyTool_FireWork = 96,
    Tool_FairyWand = 97,
    BuyTool_FairyWand = 98,
    Tool_Saucer = 99,
    BuyTool_Saucer = 100,
    Title_RemoveAds = 101,
    Connect = 102,
    Logout = 103,
    Guest = 104,
    Notice = 105
}

public enum M_AudioIndex_Map
{
    UI_ButtonPush = 0
}

public enum M_BossSkill
{
    Stone = 0,
    Move = 1
}

/// <summary>
/// Values 2 and 4 are skipped, so casting 2 or 4 to M_CollegeName gives a value with no name.
/// </summary>
public enum M_CollegeName
{
    nonCollege = 0,
    Hepathet = 1,
    Duggly = 3,
    Kilysicy = 5
}

/// <summary>
/// The number inside each name equals its value; for example Skill_12_CreateCrossMarch is 12.
/// </summary>
public enum M_CollegeSkillIndex
{
    Skill_0_BlessItem = 0,
    Skill_1_PositiveCreate = 1,
    Skill_2_CreateSquareMarch = 2,
    Skill_3_CreateFourMarch_C = 3,
    Skill_4_FindKey = 4,
    Skill_5_CleanIce = 5,
    Skill_6_CleanBlock = 6,
    Skill_7_CleanBook = 7,
    Skill_8_CleanSantaGift = 8,
    Skill_9_CleanLock = 9,
    Skill_10_CleanScorchedPlace = 10,
    Skill_11_BreakDragonEgg = 11,
    Skill_12_CreateCrossMarch = 12
}

public enum M_ElementTool_Type
{
    none = 0,
    oneColumnRow = 1,
    TL = 2,
    hexagram = 3
}

public enum M_FacebookAds
{
    Ads_PlayGame = 0,
    Ads_Challenge = 1,
    Ads_LevelFailed = 2,
    Ads_LevelSuccess = 3,
    Ads_ToolsReward = 4,
    Ads_QuitGame = 5
}

public enum M_FightMaps
{
    LuxMagicSchool = 0,
    SchoolCeremony = 1,
    ChristmasParty = 2,
    ForbiddenForest = 3,
    FinalMagicQuiz = 4,
    PrankToyShop = 5
}

public enum M_GameMod
{
    Score = 0,
    CollectMagic = 1,
    SpecailCollect = 2,
    Boss = 3,
    CollectKey = 4
}

/// <summary>
/// Values run from 0 to 16 with no gaps, and an unset M_GameState is start.
/// </summary>
public enum M_GameState
{
    start = 0,
    justWait = 1,
    playing = 2,
    checkAndChange = 3,
    waitToPlay = 4,
    waitToCheck = 5,
    waitToReset = 6,
    waitToCreateNew = 7,
    waitToFiveMarchExplosion = 8,
    harvest = 9,
    levelComplete = 10,
    gameOver = 11,
    revive = 12,
    useTools = 13,
    waitToolLaunch = 14,
    waitItemFly = 15,
    waitToColorBomb = 16
}

public enum M_ItemAnimState
{
    stay = 0,
    hint = 1,
    wave = 2,
    drop = 3,
    click = 4,
    exchange = 5,
    adduct = 6,
    explosion = 7,
    grow = 8,
    collect = 9,
    dead = 10
}

/// <summary>
/// Declaration order differs from value order: Color_Multy (12) comes before 10 and 11, and
/// Color_Dragon1 to 3 (41 to 43) come after Color_IceCream (44).
/// </summary>
public enum M_ItemColor
{
    Color_Null = 0,
    Color_G = 1,
    Color_Y = 2,
    Color_B = 3,
    Color_R = 4,
    Color_V = 5,
    Color_O = 6,
    Color_Bless = 7,
    Color_Multy = 12,
    Color_Specail_P = 10,
    Color_specail_B = 11,
    Color_Book = 13,
    Color_ColorBomb = 34,
    Color_DeriveBox = 35,
    Color_CookieDog = 36,
    Color_PearlShell = 37,
    Color_Macaroon = 38,
    Color_CookieClown = 39,
    Color_Item_Hen = 40,
    Color_IceCream = 44,
    Color_Dragon1 = 41,
    Color_Dragon2 = 42,
    Color_Dragon3 = 43,
    Color_Universal = 50,
    Color_specail_Pos1 = 51,
    Color_specail_Pos2 = 52,
    Color_specail_Pos3 = 53,
    Color_Book_G = 54,
    Color_Book_Y = 55,
    Color_Book_B = 56,
    Color_Book_R = 57,
    Color_Book_V = 58,
    Color_Book_O = 59,
    Color_Stone_G = 61,
    Color_Stone_Y = 62,
    Color_Stone_B = 63,
    Color_Stone_R = 64,
    Color_Stone_V = 65,
    Color_Stone_O = 66,
    Bottle_Item = 67,
    /// <summary>
    /// Each Color_specail_C member is 100 plus its plain colour; for example Color_specail_CR is
    /// 104, which is 100 plus Color_R (4). Color_specail_Scoreched (108) has no plain colour at 8.
    /// </summary>
    Color_specail = 100,
    Color_specail_CG = 101,
    Color_specail_CY = 102,
    Color_specail_CB = 103,
    Color_specail_CR = 104,
    Color_specail_CV = 105,
    Color_specail_CO = 106,
    Color_specail_CBless = 107,
    Color_specail_Scoreched = 108
}

public enum M_ItemCreateSort
{
    Normal = 0,
    Exchange = 1,
    Active = 2,
    Multy = 3
}

/// <summary>
/// Book is 9 here but 13 in Collections, so only the members from 34 to 67 line up with Collections
/// by number.
/// </summary>
public enum M_ItemType
{
    Normal = 0,
    FiveMarch = 1,
    CrossMarch = 2,
    FourMarch_Row = 3,
    FourMarch_Column = 4,
    SquareMarch = 5,
    // Types from here on (Specail included) are not matching pieces: ItemManager gives them no
    // hint or click feedback.
    Specail = 6,
    Stone = 7,
    Scoreched = 8,
    Book = 9,
    SantaGift = 10,
    BombBox = 11,
    Boss = 12,
    Dragon = 13,
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,
    Book_G = 54,
    Book_Y = 55,
    Book_B = 56,
    Book_R = 57,
    Book_V = 58,
    Book_O = 59,
    Stone_G = 61,
    Stone_Y = 62,
    Stone_B = 63,
    Stone_R = 64,
    Stone_V = 65,
    Stone_O = 66,
    Bottle_Item = 67
}

public enum M_LevelMatrixType
{
    Mix = 0,
    Bottom = 1,
    Upper = 2,
    Top = 3
}

public enum M_LevelState
{
    EMPTY = 0,
    BOSS_P = 1,
    BOSS_N = 2,
    NORMAL_P = 3,
    NORMAL_N = 4
}

/// <summary>
/// Values run from 0 to 11 with no gaps, and an unset value is LoadingFromMap.
/// </summary>
public enum M_LoadingSence
{
    LoadingFromMap = 0,
    LoadingFromVictory = 1,
    LoadingFromVictory_Challenge = 2,
    LoadingFromFail = 3,
    LoadingTitle = 4,
    LoadingNextMap = 5,
    LoadingExMap = 6,
    LoadingExitLevel = 7,
    LoadingChallenge = 8,
    LoadingStartExitLevel = 9,
    LoadingFromVictory_Replay = 10,
    LoadingFromChapter = 11
}

public enum M_MessageType
{
    NonMessage = 0,
    AskForLive = 1,
    ReciveLive = 2,
    AskForLevel = 3,
    ReciveForLevel = 4
}

/// <summary>
/// Length equals the number of members before it (4), so it can size an array indexed by the
/// others. The same holds for M_MusicIndex_Map, where Length is 1.
/// </summary>
public enum M_MusicIndex_Level
{
    BackGround = 0,
    Bonus = 1,
    Win = 2,
    Lose = 3,
    Length = 4
}

public enum M_MusicIndex_Map
{
    BackGround = 0,
    Length = 1
}

/// <summary>
/// Values run from 0 to 15 with no gaps. The amount in a name is not its value; for example
/// Gold_200 is 0.
/// </summary>
public enum M_PurchaseID
{
    Gold_200 = 0,
    Gold_500 = 1,
    Gold_1200 = 2,
    Gold_2560 = 3,
    Gold_6800 = 4,
    Pack_SpecialOffer = 5,
    Pack_5 = 6,
    Pack_10 = 7,
    Pack_15 = 8,
    Pack_25 = 9,
    Pack_50 = 10,
    NoAds = 11,
    HeartSpeed = 12,
    HeartFree2Hour = 13,
    HeartFree1Week = 14,
    ChangeCamp = 15
}

public enum M_Sences
{
    Title = 0,
    Map = 1,
    Level = 2
}

/// <summary>
/// PCItem_G to PCItem_Bless (1 to 7) match Collections Item_G to Item_Bless. Box (11) is declared
/// before Pumpking (10), and an unset value is Flag_deleted.
/// </summary>
public enum M_SpecialAnim
{
    Flag_deleted = 0,
    PCItem_G = 1,
    PCItem_Y = 2,
    PCItem_B = 3,
    PCItem_R = 4,
    PCItem_V = 5,
    PCItem_O = 6,
    PCItem_Bless = 7,
    Box = 11,
    Pumpking = 10
}

/// <summary>
/// The digit in a name is not its value: Block1 is 2, Frozen1 is 5 and Lock1 is 8.
/// </summary>
public enum M_SquareState
{
    Empty = 0,
    Normal = 1,
    Block1 = 2,
    Block2 = 3,
    Block3 = 4,
    Frozen1 = 5,
    Frozen2 = 6,
    Frozen3 = 7,
    Lock1 = 8,
    Lock2 = 9,
    Lock3 = 10,
    Boss = 11,
    BossBlock = 12,
    Pend = 13,
    ItemNull = 14,
    SpecialItem_P = 15,
    Frozen4 = 18,
    Book1 = 22,
    Book2 = 23,
    Book3 = 24,
    SantaGift = 26,
    BombBox = 27,
    MagicBottle = 28,
    MagicGrass = 29,
    Cookie1 = 30,
    Cookie2 = 31,
    Cookie3 = 32,
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,
    ScorchedPlace = 51,
    Book_G = 54,
    Book_Y = 55,
    Book_B = 56,
    Book_R = 57,
    Book_V = 58,
    Book_O = 59,
    Stone_G = 61,
    Stone_Y = 62,
    Stone_B = 63,
    Stone_R = 64,
    Stone_V = 65,
    Stone_O = 66,
    Bottle_Item = 67,
    /// <summary>
    /// Each Pending_ member is its base state plus 100. For example, Pending_Block1 (102) is Block1
    /// (2) plus 100, pending_Frozen4 (118) is 18 plus 100, and Pending itself is Empty plus 100.
    /// Boss, Pend, the Cookie states and the colour pieces have no Pending_ member, so adding 100
    /// to them gives a value with no name.
    /// </summary>
    Pending = 100,
    Pending_Normal = 101,
    Pending_Block1 = 102,
    Pending_Block2 = 103,
    Pending_Block3 = 104,
    Pending_Frozen1 = 105,
    Pending_Frozen2 = 106,
    Pending_Frozen3 = 107,
    Pending_Lock1 = 108,
    Pending_Lock2 = 109,
    Pending_Lock3 = 110,
    Pending_ItemNull = 114,
    /// <summary>
    /// This name starts with a lowercase p, so a case-sensitive Enum.Parse must use that exact
    /// spelling.
    /// </summary>
    pending_Frozen4 = 118,
    Pending_Book1 = 122,
    Pending_Book2 = 123,
    Pending_Book3 = 124,
    Pending_SantaGift = 126,
    Pending_BombBox = 127,
    Pending_MagicBottle = 128,
    Pending_MagicGrass = 129,
    Pending_ScorchedPlace = 151
}

/// <summary>
/// Has the same members and values as SG_Task_ReqwardType2, so the two convert into each other
/// through int without a change of name.
/// </summary>
public enum M_Tool_Type
{
    Hammer = 0,
    FlyBroom = 1,
    MagicCap = 2,
    ExchangeItems = 3,
    ResetAllItems = 4
}

/// <summary>
/// Shares every member name and number with M_TurnTableRewardRare, so a cast between the two keeps
/// the name.
/// </summary>
public enum M_TurnTableRewardNormal
{
    Bat = 0,
    FourMarch = 1,
    FullSkill = 2,
    FiveMarch = 3,
    Hammer = 4,
    Hand = 5,
    Broom = 6,
    Mirror = 7,
    Hat = 8,
    Gold = 9
}

public enum M_TurnTableRewardRare
{
    Bat = 0,
    FourMarch = 1,
    FullSkill = 2,
    FiveMarch = 3,
    Hammer = 4,
    Hand = 5,
    Broom = 6,
    Mirror = 7,
    Hat = 8,
    Gold = 9
}

/// <summary>
/// Each Ads_Pack_Level_N member has the value N, which leaves gaps between 3 and 1000.
/// </summary>
public enum M_VungleAds
{
    Ads_AddGolds = 0,
    Ads_AddHeart = 1,
    Ads_AddSteps = 2,
    Ads_AdsRevive = 3,
    Ads_Pack_Level_6 = 6,
    Ads_Pack_Level_13 = 13,
    Ads_Pack_Level_21 = 21,
    Ads_Pack_Level_29 = 29,
    Ads_Pack_Level_35 = 35,
    Ads_Pack_Level_49 = 49,
    Ads_Pack_Level_69 = 69,
    Ads_Pack_Level_89 = 89,
    Ads_Pack_Level_109 = 109,
    Ads_DoubleReward = 1000
}

/// <summary>
/// No explicit values, so Score is 0, Block is 1 and Ring is 2.
/// </summary>
public enum MissionType { Score, Block, Ring }

/// <summary>
/// Item_G to Item_Bless are their Collections values plus 6; for example Item_R is 10, which is 4
/// plus 6. Item_Dragon breaks this pattern, because it is 14 in both enums.
/// </summary>
public enum PoolType
{
    Null = 0,
    ItemDeadEffect = 1,
    IceBreak = 2,
    CookieBreak = 3,
    FlyCookie = 4,
    FlyDonut = 5,
    MultyExplosionEffect = 6,
    Item_G = 7,
    Item_Y = 8,
    Item_B = 9,
    Item_R = 10,
    Item_V = 11,
    Item_O = 12,
    Item_Bless = 13,
    Item_Dragon = 14,
    Score_Show = 15,
    ItemMoveEffect = 16,
    GameToast = 17,
    FiveMarchShine = 18,
    SkillBall_Y = 19,
    SkillBall_G = 20,
    SkillBall_R = 21,
    ItemCollectEffect = 22,
    FlyMacaroon = 23,
    FlyPearl = 24,
    EggBorn = 25,
    IceCreamBlast = 26,
    Task_Effect = 27,
    Task_EffectFly = 28,
    StoneBreak = 29,
    FlyBottleItem = 30,
    BookBreak_Normal = 31,
    BookBreak_Color = 32,
    IceBoxBreak = 33,
    StoneBreak_Color = 34,
    ALe_Effect = 35,
    HawkMother_Effect = 36,
    Pig_Effect = 37
}

/// <summary>
/// Values run from 0 to 33 with no gaps. Collect_Item_G to Collect_Item_Bless match Collections at
/// 1 to 7, but later numbers diverge: Collect_Item_Book is 10 while Collections.Book is 13.
/// </summary>
public enum SG_TaskDataType
{
    PlayTimes = 0,
    Collect_Item_G = 1,
    Collect_Item_Y = 2,
    Collect_Item_B = 3,
    Collect_Item_R = 4,
    Collect_Item_V = 5,
    Collect_Item_O = 6,
    Collect_Item_Bless = 7,
    Collect_Item_Key = 8,
    Collect_Item_Specail = 9,
    Collect_Item_Book = 10,
    Collect_Item_Dragon = 11,
    Collect_Item_Cookie = 12,
    Collect_Donut = 13,
    Collect_DeriveBox = 14,
    Collect_CookieDog = 15,
    Collect_PearlShell = 16,
    Collect_Macaroon = 17,
    Collect_CookieClown = 18,
    Collect_IceCream = 19,
    Collect_Item_All = 20,
    Collect_Color_Bomb = 21,
    Collect_Bomb = 22,
    Collect_Oneshot_Item_All = 23,
    Create_Explosion_Five = 24,
    Create_Explosion_Cross = 25,
    Create_Explosion_Row = 26,
    Create_Explosion_Column = 27,
    Create_Explosion_FourMatch = 28,
    Create_Item_Multy = 29,
    Combo = 30,
    CollectStar = 31,
    LevelPass = 32,
    UseCoins = 33
}

public enum SG_TaskType
{
    Normal = 0,
    Daily_Normal = 1,
    Daily_Hard = 2,
    Growth = 3,
    Medal = 4
}

public enum SG_Task_RequestType
{
    Null = 0,
    PlayTimes = 1,
    CollectItem = 2,
    CreateItem = 3,
    Combo = 4,
    CollectStar = 5,
    LevelPass = 6,
    UseCoins = 7
}

/// <summary>
/// Each Reward_Tool_ member is 3 plus the matching M_Tool_Type value, and each Reward_FreeTool_
/// member is 8 plus it; for example Reward_FreeTool_MagicCap is 10, which is 8 plus MagicCap (2).
/// </summary>
public enum SG_Task_ReqwardType
{
    Reward_Gold = 0,
    Reward_Heart = 1,
    Reward_FreeHeart = 2,
    Reward_Tool_Hammer = 3,
    Reward_Tool_FlyBroom = 4,
    Reward_Tool_MagicCap = 5,
    Reward_Tool_ExchangeItems = 6,
    Reward_Tool_ResetAllItems = 7,
    Reward_FreeTool_Hammer = 8,
    Reward_FreeTool_FlyBroom = 9,
    Reward_FreeTool_MagicCap = 10,
    Reward_FreeTool_ExchangeItems = 11,
    Reward_FreeTool_ResetAllItems = 12
}

public enum SG_Task_ReqwardType1
{
    Null = 0,
    Gold = 1,
    Tool = 2,
    Heart = 3,
    FreeHeart = 4,
    FreeTool = 5
}

public enum SG_Task_ReqwardType2
{
    Hammer = 0,
    FlyBroom = 1,
    MagicCap = 2,
    ExchangeItems = 3,
    ResetAllItems = 4
}

public enum SG_Task_State
{
    Normal = 0,
    ClaimReady = 1,
    Complete = 2
}

public enum ShowType
{
    none = 0,
    mapPoint = 1,
    conversation = 2
}
public enum Status
{
    ToDo = 0,
    Doing = 1,
    Done = 2,
}

public enum SubTypeOfMultyItem
{
    Null = 0,
    FiveMatch = 1,
    CrossMatch = 2,
    FourMatch_Row = 3,
    FourMatch_Column = 4,
    FourMatch = 5,
    All = 6,
}

public enum TaskState
{
    Hide = 0,
    Show_Task = 1,
    Show_Medal = 2
}

public enum TaskType
{
    none = 0,
    collect = 1,
    remove = 2,
    complete = 3,
    consume = 4,
    story = 5,
}

/// <summary>
/// Because none is -1, default(ToolStatus) and any unset field of this type are plus (0), not none.
/// </summary>
internal enum ToolStatus
{
    none = -1,
    plus = 0,
    check = 1,
    number = 2
}

/// <summary>
/// No member has the value 0, so default(UITextIndex) is an unnamed 0. Language (20051) jumps to
/// Quit (20061); Wind through Elephant (20052 to 20060) fill that gap although they are declared
/// last. AFengSpeak1 to AFengSpeak4 sit apart at 10113 to 10116.
/// </summary>
public enum UITextIndex
{
    Full = 20001,
    Next = 20002,
    Skip = 20003,
    Ok = 20004,
    Level = 20005,
    Goals = 20006,
    Boosters = 20007,
    Play = 20008,
    NextLevel = 20009,
    Loading = 20010,
    Lucky = 20011,
    Lives = 20012,
    Shop = 20013,
    MoneySymbol = 20014,
    Start = 20015,
    TaskList = 20016,
    Task = 20017,
    Target = 20018,
    StartTask = 20019,
    Claim = 20020,
    DailtReward = 20021,
    Day1 = 20022,
    Day2 = 20023,
    Day3 = 20024,
    Day4 = 20025,
    Day5 = 20026,
    Day6 = 20027,
    Day7 = 20028,
    Purchase = 20029,
    RowColumn = 20030,
    RowColumnDescription = 20031,
    TL = 20032,
    TLDescription = 20033,
    Hexagram = 20034,
    HexagramDescription = 20035,
    BearPalm = 20036,
    BearPalmDescription = 20037,
    Bee = 20038,
    BeeDescription = 20039,
    Wand = 20040,
    WandDescription = 20041,
    Refill = 20042,
    Hearts = 20043,
    Exit = 20044,
    Buy5Move = 20045,
    Continue = 20046,
    TryAgain = 20047,
    SystemSetting = 20048,
    Music = 20049,
    Audio = 20050,
    Language = 20051,
    Quit = 20061,
    Tomorrow = 20062,
    ComingSoon = 20063,
    Wait = 20064,
    UnlimitedHealth = 20065,
    NoTask = 20066,
    Minute = 20067,
    AFengSpeak1 = 10113,
    AFengSpeak2 = 10114,
    AFengSpeak3 = 10115,
    AFengSpeak4 = 10116,
    Wind = 20052,
    MomEagle = 20053,
    Daomao = 20054,
    Ermao = 20055,
    Sanmao = 20056,
    Le = 20057,
    Commander = 20058,
    Orangutan = 20059,
    Elephant = 20060
}

/// <summary>
/// This is a value type, so an unset itemPrice has index 0 and both prices at 0.
/// </summary>
public struct itemPrice
{
    public int index;
    public float priceChinese;
    public float priceEnglish;
}

namespace CommonCode
{
    public interface IRefRes
    {
        void loadInEditor();
        void unloadToPath();
    }
}

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Severity rises with the number, from Undefined (0) to Critical (5), so comparing two values
    /// with &lt; or &gt; orders them by severity.
    /// </summary>
    public enum GAErrorSeverity
    {
        Undefined = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5
    }
}
