using System;
using System.Globalization;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Game-wide constants, shared static state and small helpers: PlayerPrefs keys, analytics event
/// ids, board constants, sound and Spine animation names, and time helpers.
/// </summary>
public static class M_Functions
{
	#region PlayerPrefs keys
	// Each key is its own name, so all are distinct. MapLevel, TimeStamp and GuideType_Level are
	// also written or read as literals elsewhere ("MapLevel", "TimeStamp", "guide_").
	public const string LastLevel = "LastLevel";
	public const string LastChapter = "LastChapter";
	public const string Level = "Level";
	public const string LevelScore = "LevelScore";
	public const string LevelState = "LevelState";
	public const string MapLevel = "MapLevel";
	public const string MapIndex = "MapIndex";
	public const string PreLevelInMap = "PreLevelInMap";
	public const string IsOpenNewLevel = "IsOpenNewLevel";
	public const string IsTrunNextLevel = "IsTrunNextLevel";
	public const string HeartLeft = "HeartLeft";
	public const string HeartUse = "HeartUse";
	public const string Timer = "Timer";
	public const string TimeStamp = "TimeStamp";
	public const string UnlimitedHealth = "UnlimitedHealth";
	public const string PlayerGold = "PlayerGold";
	public const string Tools_Count = "Tools_Count";
	public const string ElementTools_Count = "ElementTools_Count";
	public const string Tools_UnclockNum = "Tools_UnclockNum";
	public const string IsMusicOpen = "IsMusicOpen";
	public const string IsAudioOpen = "IsAudioOpen";
	public const string RealMusicOpen = "RealMusicOpen";
	public const string RealAudioOpen = "RealAudioOpen";
	public const string Music_Volume = "Music_Volume";
	public const string Audio_Volume = "Audio_Volume";
	public const string Language = "Language";
	public const string IsCollegeUnlock = "IsCollegeUnlock";
	public const string IsCollegeOpen = "IsCollegeOpen";
	public const string IsCollegeActive = "IsCollegeActive";
	public const string ChallengeRound = "ChallengeRound";
	public const string FBID = "FBID";
	public const string UserCollege = "UserCollege";
	public const string UserName = "UserName";
	public const string UserMail = "UserMail";
	public const string FirstUnlockCollege = "FirstUnlockCollege";
	public const string WinnerName = "WinnerName";
	public const string WinnerScore = "WinnerScore";
	public const string WinnerTime = "WinnerTime";
	public const string WinnerCollege = "WinnerCollege";
	public const string WinnerFBID = "WinnerFBID";
	public const string HelperInLevel = "HelperInLevel";
	public const string LockMap = "LockMap";
	// M_GameData.SetGuide writes GuideType_Level + level, which isGuideOpened reads as "guide_{level}".
	public const string GuideType_Level = "guide_";
	#endregion

	#region Analytics event ids
	public const string Event_Count_StartALevel = "StartALevel";
	public const string Event_Count_PreStartLevel = "PreStartLevel";
	public const string Event_Count_ClickLevelPack = "ClickLevelPack";
	public const string Event_Count_PageRevive_Show = "PageRevive_Show";
	public const string Event_Count_Revive_Gold = "Revive_Gold";
	public const string Event_Count_Revive_Ads = "Revive_Ads";
	public const string Event_Count_Fabulous_Show = "Fabulous_Show";
	public const string Event_Count_Fabulous_Click = "Fabulous_Click";
	public const string Event_Count_PlayGameAfterAdsSelf = "PlayGameAfterAdsSelf";
	public const string Event_Count_QuitGameAfterAdsSelf = "QuitGameAfterAdsSelf";
	public const string Event_Count_Tool_Hammer = "Tool_Hammer";
	public const string Event_Count_Tool_FlyBroom = "Tool_FlyBroom";
	public const string Event_Count_Tool_ExchangeItems = "Tool_ExchangeItems";
	public const string Event_Count_Tool_MagicCap = "Tool_MagicCap";
	public const string Event_Count_Tool_ResetAllItems = "Tool_ResetAllItems";
	public const string ABTestGroupName = "TestMap";
	#endregion

	#region Tuning values
	// The board is 9 by 9; map files hold cell i at (i % MaxColumn, i / MaxColumn).
	public const int MaxColumn = 9;
	public const int MaxRow = 9;
	// The camera zooms in on a small play area by at most this factor (a 6x6 area fills the view).
	public const float MaxScale = 1.5f;
	// Seconds of a rewarded-ad cooldown.
	public const int AdsCDTimeInSeconds = 60 * 60;
	// Daily tasks refresh once a day.
	public const int DailyTaskRefreshTimeInSeconds = 24 * 60 * 60;
	// Seven days of daily bonus; day seven shows three boxes (indices 6 to 8).
	public const int BonusBoxCount = 9;
	// A macaroon plate starts full: one cake for each of MacaroonManager's 9 slots.
	public const int MacaroonCount_Default = 9;
	// Highest M_FightMaps index.
	public const int MaxMapIndex = 5;
	// Revives offered per level: the price doubles from 80 to 160 to 320.
	public const int MaxReviveTime = 3;
	public const int CreazyCrashLoseTime = 3;
	// Goal-colour boost while five or fewer steps are left, on top of the row below.
	public const float CollectionRateChange_LastStep = 1.5f;
	// Goal-colour boost by level band (rows: up to 20, 21 to 50, above 50) and by the level's fail
	// count (columns 0 to 5, the most M_GameData.SetLevelEnd stores).
	public static float[,] CollectionRateChange_FailTime =
	{
		{ 1f, 1.2f, 1.4f, 1.6f, 1.8f, 2f },
		{ 1f, 1.15f, 1.3f, 1.45f, 1.6f, 1.75f },
		{ 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f },
	};
	// What MarchManager's target finders return when no cell qualifies.
	public static readonly Vector2 Pos_Unavailable = new Vector2(0, 1000);
	// World offset of the board's centre; CameraAdjust and UIHandler_Level move it from the original.
	public static readonly Vector2 GamePosOffset_Orig = Vector2.zero;
	public static Vector2 GamePosOffset = GamePosOffset_Orig;
	public static Vector3 GamePosOffsetV3 = GamePosOffset_Orig;
	#endregion

	#region Texts and names
	public const string APPURL = "https://play.google.com/store/apps/details?id=com.example.match3";
	public const string DefaultUserName = "Player";
	// Result string of a successful sign-in, as TilteManager.LoginResult expects it.
	public const string Success = "success";
	// Spine animations of the reset-board booster.
	public const string Tool_Mirror_Launch_Bottom = "Mirror_Launch_Bottom";
	public const string Tool_Mirror_Launch_Middle = "Mirror_Launch_Middle";

	// Loading tips, picked by RandomLoading.
	public const string Loading_GuideText_0 = "Match three pieces of one colour to clear them.";
	public const string Loading_GuideText_1 = "Match four in a row to make a striped piece.";
	public const string Loading_GuideText_2 = "Match five in a row to make a rainbow piece.";
	public const string Loading_GuideText_3 = "Match in an L or T shape to make a cross piece.";
	public const string Loading_GuideText_4 = "Swap two special pieces for a bigger blast.";
	public const string Loading_GuideText_5 = "Watch your moves: the level ends when they run out.";
	public const string Loading_GuideText_6 = "Clear ice by matching on top of it.";
	public const string Loading_GuideText_7 = "Bring keys down to the bottom row to collect them.";
	public const string Loading_GuideText_8 = "Boosters help when you are stuck.";
	public const string Loading_GuideText_9 = "Lives refill over time.";
	public const string Loading_GuideText_10 = "Finish daily tasks for extra rewards.";
	public const string Loading_GuideText_11 = "Come back every day for a daily bonus.";
	public const string Loading_GuideText_default = "Loading...";
	#endregion

	#region Shared state
	public static bool isShopOpen;
	public static bool isAdsSelfShow;
	public static bool isHardLevel;
	public static bool isPlan_TestMap;
	public static bool IsScreenshotMod;
	// The Chinese store build: no ads, and Escape on the title asks before quitting.
	public static bool IsVersion_CN = false;
	// Loading screens shown during this run.
	public static int TitleTime;
	// Times the level music has been restarted during this run.
	public static int MusicLoopTime;

	// The saved language index (0 is Chinese).
	public static int m_GameLanguage
	{
		get { return M_GameData.language; }
	}

	// A random loading tip, 0 to 11 (LoadingManager's cases).
	public static int RandomLoading
	{
		get { return UnityEngine.Random.Range(0, 12); }
	}
	#endregion

	#region Helpers
	public static int BoolToInt(bool b)
	{
		return b ? 1 : 0;
	}

	public static bool IntToBool(int n)
	{
		return n != 0;
	}

	// A random int from 0 to max - 1, so RandomInt(100) < 30 holds 30% of the time.
	public static int RandomInt(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}

	// Seconds since 1970-01-01 on the local clock, the count TilteManager also uses, so a day
	// number (seconds / 86400) changes at local midnight.
	public static long GetTimeStampToInt64()
	{
		return (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	// The same seconds as a string, for PlayerPrefs.SetString and long.Parse.
	public static string GetTimeStamp()
	{
		return GetTimeStampToInt64().ToString();
	}

	// Today as yyyyMMdd, so a later day is always a larger number.
	public static int GetTodaysDate()
	{
		DateTime now = DateTime.Now;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}

	// Seconds left until local midnight.
	public static int GetTimeLastToday()
	{
		return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
	}

	// Seconds as "hh:mm:ss", e.g. 3725 gives "01:02:05".
	public static string IntToTimeType_Hour(int seconds)
	{
		if (seconds < 0)
			seconds = 0;
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	// A score with thousands separators, e.g. 1234567 gives "1,234,567".
	public static string commafy(int n)
	{
		return n.ToString("N0", CultureInfo.InvariantCulture);
	}

	// Turns "\uXXXX" escapes (as names arrive from Facebook) into their characters.
	public static string Number2Chinese(string s)
	{
		if (string.IsNullOrEmpty(s))
			return s;
		return Regex.Replace(s, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
	}

	// Map index of a level: each map holds 30 levels, as the chapter map lays them out.
	public static int GetMapIndexFromLevel(int level)
	{
		return Math.Min((level - 1) / 30, MaxMapIndex);
	}

	// Distance in cells, counting diagonal steps as one.
	public static int CheckDistanceByIndex(Vector2 a, Vector2 b)
	{
		return (int)Math.Round(Math.Max(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)));
	}

	// Lower rows sit nearer the camera, so a piece is drawn over the rows above it (z = row - 9,
	// the depth M_GamePlay gives pieces it places).
	public static void SetItemLayer(GameObject go, int row)
	{
		Vector3 pos = go.transform.localPosition;
		pos.z = row - MaxRow;
		go.transform.localPosition = pos;
	}

	// Shakes the main camera: level 0 for the small "zhen" event, 1 for "zhen_big".
	public static void ShakeCamera(int level)
	{
		if (Camera.main == null)
			return;
		if (level == 0)
			Camera.main.DOShakePosition(.3f, 10, 18, 90);
		else
			Camera.main.DOShakePosition(.5f, 25, 18, 90);
	}

	// Nothing in this build keeps a grass-growth rate; magic grass grows once per turn
	// (M_GamePlay.isGrassGrow).
	public static void RefreshGrassRate()
	{
	}
	#endregion

	#region Nested types
	// Sound names handed to LevelSounds.PlayAudio; each is its own name ("LightStar" + n too).
	public static class M_AudioName
	{
		public const string AFengEnter = "AFengEnter";
		public const string AFengJump = "AFengJump";
		public const string ALeEntrance = "ALeEntrance";
		public const string BombPowerChange = "BombPowerChange";
		public const string CallFriend = "CallFriend";
		public const string Cover = "Cover";
		public const string DiaLogOut = "DiaLogOut";
		public const string DiaLogShow = "DiaLogShow";
		public const string ExchangeFail = "ExchangeFail";
		public const string Explosion_Cross = "Explosion_Cross";
		public const string Explosion_Five_Bomb = "Explosion_Five_Bomb";
		public const string Explosion_Five_ER = "Explosion_Five_ER";
		public const string Explosion_Five_Show = "Explosion_Five_Show";
		public const string Explosion_Four = "Explosion_Four";
		public const string FoundSun = "FoundSun";
		public const string GetUp = "GetUp";
		public const string HarvestBoom = "HarvestBoom";
		public const string HawkEntrance = "HawkEntrance";
		public const string Hint5 = "Hint5";
		public const string Item_Icecream_Blast = "Item_Icecream_Blast";
		public const string Item_Macaron_Out = "Item_Macaron_Out";
		public const string Item_Machine_Create = "Item_Machine_Create";
		public const string LevelFail = "LevelFail";
		public const string LevelPointShake = "LevelPointShake";
		public const string LightStar = "LightStar";
		public const string MultyItemCreate_Cross = "MultyItemCreate_Cross";
		public const string MultyItemCreate_Five = "MultyItemCreate_Five";
		public const string MultyItemCreate_Four = "MultyItemCreate_Four";
		public const string PigEntrance = "PigEntrance";
		public const string PlateStart = "PlateStart";
		public const string PopEnd = "PopEnd";
		public const string PopShow = "PopShow";
		public const string ResetMap = "ResetMap";
		public const string SecretGift = "SecretGift";
		public const string Skill_fly = "Skill_fly";
		public const string SpecialItemDrop_End = "SpecialItemDrop_End";
		public const string SpecialItemDrop_Start = "SpecialItemDrop_Start";
		public const string SpecialItemDrop_Start_Pearl = "SpecialItemDrop_Start_Pearl";
		public const string StartAppear = "StartAppear";
		public const string Task_Progress_Out = "Task_Progress_Out";
		public const string Task_Progress_Show = "Task_Progress_Show";
		public const string TaskProgressAppear = "TaskProgressAppear";
		public const string TaskProgressDisappear = "TaskProgressDisappear";
		public const string UI_PushButton = "UI_PushButton";
		public const string Unlock = "Unlock";
		public const string Voice_Bird_Fly = "Voice_Bird_Fly";
		public const string Voice_Egg1 = "Voice_Egg1";
		public const string Voice_Egg2 = "Voice_Egg2";
		public const string Voice_Lose = "Voice_Lose";
		public const string Voice_VictoryTag = "Voice_VictoryTag";
		public const string VoiceBearFind = "VoiceBearFind";
	}

	// Spine animation names of the effect skeletons.
	public static class AniamtionAction
	{
		// Colour variants append a suffix ("5_baozha_huang", as M_GamePlay.GetAnimationName names
		// them); MultyExPlosionEffect_5 removes the item after any "5_baozha" animation except the loop.
		public const string baozha_5 = "5_baozha";
		public const string baozha_xunhuan_5 = "5_baozha_xunhuan";
		public const string xunhuan_5 = "xunhuan";
		public const string hint_5 = "hint";
		public const string putong_xunhuan_5 = "putong_xunhuan";
		public const string lighting_5 = "shandian";
		// The end-of-level lightning, which LightManager and MultyExPlosionEffect check by name.
		public const string harvestLightning = "jiesuan_shandian";
		public const string Boss_AddBlood = "Boss_AddBlood";
		public const string CollegeSkill_FindKey = "CollegeSkill_FindKey";
		public const string CollegeSkill_ShootItem = "CollegeSkill_ShootItem";
	}

	// One level goal as the HUD shows it.
	public class LevelTarget
	{
		public int NeedCount;
		public int OwnCount;
		public Sprite m_TargetSprite;
		public Quaternion ImageRotation;
	}

	// One table row of LevelRes/Maps/MapLevelInfo.
	public class MapLevelData
	{
		public M_FightMaps MapIndex;
		public string MapName;
		public int LevelIndex;
		public Vector2 LevelPos;
	}

	// Best player of a level.
	public class WinnerInfo
	{
		public string Name;
		public int score;
		public string Time;
		public M_CollegeName College;
		public string WinnerFBID;
	}

	// A friend's score on the level leaderboard.
	public class FriendLevelScore
	{
		public string FBID;
		public string Name;
		public int Score;
		public int rank;
	}

	// A push of nearby pieces around CenterPos, handed to MoveEffectManager.Explosion.
	public class MoveTerm
	{
		public Vector2 CenterPos;
		public float Power;
		public float time;
		public int range;
		public bool isScale;
	}
	#endregion
}
