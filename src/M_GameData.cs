using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class M_GameData : MonoBehaviour {

	public static bool isGuideOpened(int level)
	{
		string key = string.Format("guide_{0}",level);
		return PlayerPrefs.GetInt(key,0)!=0;
	}

	public static void guideEnd(int level)
	{
		string key = string.Format("guide_{0}",level);
		PlayerPrefs.SetInt(key,1);
	}

	public static int GetLevelLoseTime()
	{
		return PlayerPrefs.GetInt("LevelLoseTime",0);
	}

	public static void SetLevelLoseTime(int count)
	{
		PlayerPrefs.SetInt("LevelLoseTime",count);
	}	

	public static bool rwHasCheapOffer {
		get{
			int level = M_GameData.getLastLevel();
			// The cheap offer is never reported before _spOfferLevel. After that it defaults to on
			// until turned off.
			if(level<Vals.Inst._spOfferLevel){
				return false;
			}
			return PlayerPrefs.GetInt("rwHasCheapOffer",1)==1;
		}
		set{
			PlayerPrefs.SetInt("rwHasCheapOffer",value?1:0);
		}
	}

	#region MonoBehaviour Routines
	private static GameObject m_Container = null;
	private static string m_Name = "GameData";
	private static Dictionary<string, object> m_SingletonMap = new Dictionary<string, object>();
	private static bool m_IsDestroying = false;
	
	public static bool IsDestroying {
		get { return m_IsDestroying; }
	}
	
	public static bool IsCreatedInstance(string Name) {
		if (m_Container == null)
			return false;
		if (m_SingletonMap != null && m_SingletonMap.ContainsKey(Name))
			return true;
		return false;
	}
	
	public static object getInstance(string Name) {
		if (m_Container == null) {
			Debug.Log("Create GameData.");
			m_Container = new GameObject();
			m_Container.name = m_Name;
			m_Container.AddComponent(typeof(M_GameData));
		}
		// Each type name gets at most one component on the shared container. An unknown type name
		// logs a warning, then the dictionary lookup below throws.
		if (m_SingletonMap.ContainsKey(Name) == false) {
			if (System.Type.GetType(Name) != null) {
				m_SingletonMap.Add(Name, m_Container.AddComponent(System.Type.GetType(Name)));
			} else {
				Debug.LogWarning("GameData Type ERROR! (" + Name + ")");
			}
		}
		return m_SingletonMap[Name];
	}
	
	public static void RemoveInstance(string Name) {
		if (m_Container != null && m_SingletonMap.ContainsKey(Name)) {
			// The component is destroyed before its map entry is removed, so the name can be
			// created again later.
			Destroy((UnityEngine.Object)m_SingletonMap[Name]);
			m_SingletonMap.Remove(Name);
		}
	}
	
	void Awake() {
		// The container outlives scene loads. The current chapter and level are read from saved
		// progress once, when it is created.
		DontDestroyOnLoad(gameObject);
		currentChapter = getLastChapter();
		
		if (IsCompleteAllLevel())
		{
			// A player past level 150 is placed on level 150.
			currentLevel = GlobalConstVariable.totalLevel;
		}
		else
		{
			currentLevel = getLastLevel();
		}
	}
	
	void OnApplicationQuit() {
		if (m_Container != null) {
			// Quitting destroys the container and marks the manager as destroying, so callers can
			// tell not to recreate it during shutdown.
			Destroy(m_Container);
			m_Container = null;
			m_IsDestroying = true;
		}
	}
	#endregion
	
	private static BackMode backMode = BackMode.AppMode;
	public static void SetBackMode(BackMode b){backMode = b;}
	public static BackMode GetBackMode(){return backMode;}

	private static DoorMode doorMode = DoorMode.inDoor;
	public static bool IsCompleteAllLevel()
	{
		return getLastLevel() > GlobalConstVariable.totalLevel? true : false;
	}
	
	public static void SetDoorMode(DoorMode d){doorMode = d;}
	public static DoorMode GetDoorMode(){return doorMode;}

	private static bool NewChapter = false;
	private static bool NewTask = false;

	private static int currentChapter;
	public static void SetCurrentChapter(int n){currentChapter = n;}
	public static int GetCurrentChapter(){return currentChapter;}

	private static int currentLevel;
	public static void SetCurrentLevel(int n){currentLevel = n;}
	public static int GetCurrentLevel(){return currentLevel;}

	private static bool progressUpade = false;
	public static void SetProgressUpdate(bool b){progressUpade = b;}
	public static bool GetProgressUpdate(){return progressUpade;}

	//是否是无限生命模式
	public static void SetUnlimitedHealth(bool b)
	{
		PlayerPrefs.SetInt (M_Functions.UnlimitedHealth, b ? 1 : 0);
	}
	public static bool GetUnlimitedHealth(){return PlayerPrefs.GetInt(M_Functions.UnlimitedHealth)==1?true:false;}


	//是否显示任务列表
	private static bool showTaskList = false;
	public static void SetShowTaskList(bool b){showTaskList = b;}
	public static bool GetShowTaskList(){return showTaskList;}

	//是否生命為空
	private static bool IsHeartEmpty = true;

	public static bool isChallengeMod = false;
	public static bool isModGrow = false;

	public static bool IsLifeUnlimited()
	{
		string time = GetUnlimitedLivesTimeStamp();
		if(time == string.Empty)
			return false;
		
		long t = long.Parse(time);
		long now = long.Parse(M_Functions.GetTimeStamp());
		// Seconds left equal the start timestamp plus the granted length minus now.
		long dif = t + GetUnlimitedLivesTime() - now;
		
		if(dif <= 0){
			// An expired grant is cleared once, and hearts are refilled to 5. The non-zero check
			// keeps repeated calls from refilling again.
			if(GetUnlimitedLivesTime() != 0)
			{
				ClearUnlimitedLivesTime();
				setHeart(GlobalConstVariable.Max_heartNum);
			}	
			return false;
		}
		return true;
	}

	public static int rwOwnStar
	{
		get
		{
			return PlayerPrefs.GetInt("rwOwnStar", 0);
		}
		set
		{
			PlayerPrefs.SetInt("rwOwnStar",value);
		}
	}


	//*************************************
	//章节管理
	//*************************************
	public static void setLastChapter(int n)
	{
		PlayerPrefs.SetInt(M_Functions.LastChapter, n);
	}
	public static int getLastChapter()
	{
		return PlayerPrefs.GetInt(M_Functions.LastChapter, GlobalConstVariable.initial_LastChapter);
	}

	
	//*************************************
	//关卡管理
	//*************************************
	public static void setLastLevel(int n)
	{
		PlayerPrefs.SetInt(M_Functions.LastLevel, n);
		Glb<Aux_UnityAndroid>.Inst.umengPlayerLevel(n);
	}
	public static int getLastLevel()
	{
		return PlayerPrefs.GetInt(M_Functions.LastLevel, GlobalConstVariable.initial_LastLevel);
	}


	//*************************************
	//关卡星星
	//*************************************
	public static void setLevelStar(int level, int star)
	{
		PlayerPrefs.SetInt(M_Functions.Level+level.ToString(), star);
	}
	public static int getLevelStar(int level)
	{
		return PlayerPrefs.GetInt(M_Functions.Level+level.ToString(), GlobalConstVariable.initial_LevelStar);
	}
	public static int getTotalStar(int endLevel)
	{
		int tStar = 0;
		// Sums levels 1 through endLevel. An endLevel below 1 gives 0.
		for (int i=1; i<=endLevel; i++) {

			tStar+=getLevelStar(i);

		}

		return tStar;
	}


	
	//*************************************
	//关卡分数
	//*************************************
	public static void SetLevelScore(int level, int score)
	{
		// Keeps only the best score. A lower or equal score is ignored.
		if(score > GetLevelScore(level))
			PlayerPrefs.SetInt(M_Functions.LevelScore + level.ToString(), score);
	}
	public static int GetLevelScore(int level)
	{
		return PlayerPrefs.GetInt(M_Functions.LevelScore + level.ToString(), 0);
	}


	//*************************************
	//时间戳
	//*************************************
	public static void SetTimeStamp(float timeStamp)
	{
		PlayerPrefs.SetFloat(M_Functions.TimeStamp, timeStamp);
	}
	public static float getTimeStamp()
	{
		// With no stored value, the current local time in seconds is returned, and nothing is saved.
		return PlayerPrefs.GetFloat(M_Functions.TimeStamp, System.DateTime.Now.Ticks/10000000);
	}


	//*************************************
	//生命不足回满时间
	//*************************************
	public static void setTimer(int time)
	{
		PlayerPrefs.SetInt(M_Functions.Timer, time);
	}
	public static int getTimer()
	{
		// Seconds until the next heart: each recovery period of 30 minutes starts at "countDownTime".
		string start = PlayerPrefs.GetString ("countDownTime", "none");
		if (start.Equals ("none"))
			return 0;
		return Mathf.Max (0, GlobalConstVariable.countDownCD * 60 - (int)System.DateTime.Now.Subtract (System.DateTime.FromBinary (System.Convert.ToInt64 (start))).TotalSeconds);
	}


	
	//*************************************
	//生命
	//*************************************
	static public void setHeart(int heart)
	{
		PlayerPrefs.SetInt(M_Functions.HeartLeft, heart);
		
		// Display refresh only. The empty catch covers scenes where the map canvas or its
		// component is absent.
		try
		{
			GameObject.Find("MapCanvas").GetComponent<MapSceneManager>().ChangeHeartNumberText();
		}
		catch{}
	}
	static public void AddHeart()
	{
		// Capped at 5 hearts.
		int hearts = (getHeart()+1)>GlobalConstVariable.Max_heartNum?GlobalConstVariable.Max_heartNum:getHeart()+1;
		PlayerPrefs.SetInt(M_Functions.HeartLeft, hearts);
		
		try
		{
			GameObject.Find("UIHead").GetComponent<HeadInMap>().checkTime();
		}
		catch{}
	}
	static public int getHeart()
	{
		return PlayerPrefs.GetInt(M_Functions.HeartLeft, GlobalConstVariable.initial_heartNum);
	}


	//*************************************
	//游戏内使用生命
	//*************************************
	static public void setHeartUse(bool state)  //临时设定关卡内使用生命
	{
		PlayerPrefs.SetInt (M_Functions.HeartUse, state ? 1 : 0);
	}
	static public bool getHeartUse()
	{
		return PlayerPrefs.GetInt (M_Functions.HeartUse, 0) != 0 ? true : false;
	}
	static public void UpdateHeart()
	{
		// One heart is taken only if the in-level use flag is set. Hearts are left unchanged while
		// unlimited lives are active, and the count never goes below 0.
		int life = getHeart() - M_Functions.BoolToInt(getHeartUse());
		if(!IsLifeUnlimited()){
			if (life <= 0)
				setHeart (0);
			 else
				setHeart (life);
		}
	}


	//*************************************
	//MapScene记录进入游戏内的关卡
	//*************************************
	public static void setMapLevel(int n)
	{
		PlayerPrefs.SetInt(M_Functions.MapLevel, n);
	}
	public static int getMapLevel()
	{
		return PlayerPrefs.GetInt(M_Functions.MapLevel, 1);
	}
	public static void setMapLevel_Next(int n)  //下一关
	{
		// Stores the level after n.
		PlayerPrefs.SetInt(M_Functions.MapLevel, n+1);
	}



	//*************************************
	//主动点击下一关
	//*************************************
	static public void setTurnNextLevel(bool TorF)  //是否点击下一关
	{
		PlayerPrefs.SetInt(M_Functions.IsTrunNextLevel, M_Functions.BoolToInt(TorF));
	}
	static public bool getTurnNextLevel()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsTrunNextLevel, 0));
	}



	//*************************************
	//打出新关宝石
	//*************************************
	static public void setIsOpenNewLevel(bool TorF)
	{
		PlayerPrefs.SetInt(M_Functions.IsOpenNewLevel, M_Functions.BoolToInt(TorF));
	}
	static public bool getIsOpenNewLevel()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsOpenNewLevel, 0));
	}



	//*************************************
	//打出新章节
	//*************************************
	static public void setIsOpenNewChapter(bool TorF)
	{
		NewChapter = TorF;
	}
	static public bool getIsOpenNewChapter()
	{
		return NewChapter;
	}



	//*************************************
	//打出新任务
	//*************************************
	static public void setIsOpenNewTask(bool TorF)
	{
		NewTask = TorF;
	}
	static public bool getIsOpenNewTask()
	{
		return NewTask;
	}



	//*************************************
	//音乐音效设置
	//*************************************
	static public void setIsMusicOpen(bool Open, bool isReal = false)
	{
		PlayerPrefs.SetInt(M_Functions.IsMusicOpen, M_Functions.BoolToInt(Open));
		
		if(isReal)
			isMusicOpen = Open;
	}
	static public bool getIsMusicOpen()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsMusicOpen, 1));
	}

	static public void setIsAudioOpen(bool Open, bool isReal = false)
	{
		PlayerPrefs.SetInt(M_Functions.IsAudioOpen, M_Functions.BoolToInt(Open));
		
		if(isReal)
			isAudioOpen = Open;
	}
	static public bool getIsAudioOpen()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsAudioOpen, 1));
	}

	static public void resumeAudiostates(){
		setIsAudioOpen(isAudioOpen);
		setIsMusicOpen(isMusicOpen);
	}
	//音乐开关
	static public bool isMusicOpen
	{
		get{return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.RealMusicOpen, 1));}
		set{PlayerPrefs.SetInt(M_Functions.RealMusicOpen, M_Functions.BoolToInt(value));}
	}

	//音效开关
	static public bool isAudioOpen
	{
		get{return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.RealAudioOpen, 1));}
		set{PlayerPrefs.SetInt(M_Functions.RealAudioOpen, M_Functions.BoolToInt(value));}
	}

	//音乐音量
	static public float musicVol
	{
		get{return PlayerPrefs.GetFloat(M_Functions.Music_Volume,1);}
		set{PlayerPrefs.SetFloat(M_Functions.Music_Volume,value);}
	}

	//音效音量
	static public float audioVol
	{
		get{return PlayerPrefs.GetFloat(M_Functions.Audio_Volume,1);}
		set{PlayerPrefs.SetFloat(M_Functions.Audio_Volume,value);}
	}
	/**
	 * 语言
	 */
	static public int language{
		set{
			PlayerPrefs.SetInt(M_Functions.Language, value);
		}
		get{
			return PlayerPrefs.GetInt(M_Functions.Language, 0);
		}
	}



	//*************************************
	//当前进入的地图关卡
	//*************************************
	public static void setMapIndex(int n)
	{
		PlayerPrefs.SetInt(M_Functions.MapIndex, n);
	}
	public static int getMapIndex()
	{
		return PlayerPrefs.GetInt(M_Functions.MapIndex, 0);
	}


	/*/**************************************
	//每个章节前关卡的总通关数 `按照地图index保存``预处理的方法是把这个值从当前章节数-1处存储
	**************************************/
	public static void setPreLevelInMap(int MapIndex ,int levelCount)
	{
		// The value is stored as a running total: map 0 holds 0, and each later map adds its own
		// count to the previous map's total. For example, counts of 10 and 12 for maps 1 and 2
		// give totals of 10 and 22, so map n−1 must be set before map n.
		if(MapIndex==0)
			PlayerPrefs.SetInt(M_Functions.PreLevelInMap+MapIndex.ToString(), 0);
		else
			PlayerPrefs.SetInt(M_Functions.PreLevelInMap+MapIndex.ToString(), levelCount+getPreLevelInMap(MapIndex-1));
	}

	public static int getPreLevelInMap(int MapIndex)
	{
		return PlayerPrefs.GetInt(M_Functions.PreLevelInMap+MapIndex.ToString(), 0);
	}


	//*************************************
	//关卡状态
	//*************************************
	public static void setLevelState(int n, M_LevelState state)
	{
		PlayerPrefs.SetInt(M_Functions.LevelState+n.ToString(), ((int)state));
	}
	

	//*************************************
	//关卡类型
	//*************************************
	public static M_LevelState getLevelState(int n)
	{
		M_LevelState eState=M_LevelState.NORMAL_P;
		// A stored non-zero state is returned without reading the map file. A state is cached only
		// when the file has a GM line.
		if (PlayerPrefs.GetInt(M_Functions.LevelState + n.ToString (), 0) != 0) {
			eState = (M_LevelState)PlayerPrefs.GetInt (M_Functions.LevelState + n.ToString (), 0);
			return eState;
		}
		int levelLast = getLastLevel();

		// Resources.Load returns null for a missing level file, which throws on txt.text.
		TextAsset txt = Resources.Load("LevelRes/Maps/"+n) as TextAsset;		
		string str =  txt.text;
		
		// 按"\n" 分割文件中的文本行
		string[] aTexts = str.Split( new string[]{"\n"},StringSplitOptions.RemoveEmptyEntries);
		foreach (string stemp in aTexts) {	
			if (stemp.StartsWith ("GM")) {
				string gmString=stemp.Replace ("GM", string.Empty).Trim ();
				// Only GM 3 selects the boss states, and any other GM number selects normal.
				// int.Parse throws on a non-numeric GM line.
				if (int.Parse (gmString) == 3) {
					// A level past the last level, or equal to it while still marked as newly
					// opened, is treated as not yet passed (the _N states). Any other level is
					// treated as passed (the _P states).
					if (n > levelLast || (n == levelLast && getIsOpenNewLevel())) {
						eState = M_LevelState.BOSS_N;
						setLevelState (n, eState);
						return eState;
					} else {
						eState = M_LevelState.BOSS_P;
						setLevelState (n, eState);
						return eState;
					}
				} else {
					if (n > levelLast || (n == levelLast && getIsOpenNewLevel())) {
						eState = M_LevelState.NORMAL_N;
						setLevelState (n, eState);
						return eState;
					} else {
						eState = M_LevelState.NORMAL_P;
						setLevelState (n, eState);
						return eState;
					}
				}
			}
						
		}
		// A file with no GM line yields EMPTY, and that result is not cached.
		eState = M_LevelState.EMPTY;
		return eState;
	}	

	/*************************************************************************
	 * 判断玩家是否是测试地图玩家
	 * 
	 ************************************************************************/
	public static void CheckFirstPlay(){

		// The check runs once per install. The random number is always below 101, so every checked
		// install is placed in the test group.
		if(PlayerPrefs.GetInt("ifHasCheckedPlayerTest",0)==0){
			PlayerPrefs.SetInt("ifHasCheckedPlayerTest",1);
			int r = M_Functions.RandomInt(100);
			if(r<101){
				//A/B测试逻辑在这里, 安装时随机
				PlayerPrefs.SetInt("isThisTestGroupPlayer",1);
			}
		}
		M_Functions.isPlan_TestMap = M_Functions.IntToBool(PlayerPrefs.GetInt("isThisTestGroupPlayer",1));

		//报告给android插件 A/B测试分组, 仅在首次游戏时调用
		if(getLastLevel()==1){		
			Glb<Aux_UnityAndroid>.Inst.SetGroup(M_Functions.ABTestGroupName);
		}
	}
	
	/****************************************
	 * 金币数量
	 */
	public static void SetPlayerGold(int n)
	{
		PlayerPrefs.SetInt(M_Functions.PlayerGold, n);
		try
		{	
			GameObject.Find("MapCanvas").GetComponent<MapSceneManager>().ChangeCoinNumberText();
		}
		catch{}
	}
	
	public static void AddPlayerGold(int n)
	{
		// Spending, passed as a negative n, is recorded as coin use before the balance changes.
		// The balance itself is not clamped.
		if(n<0)
			SG_TaskManager.GetInstance().AddDataForce(SG_TaskDataType.UseCoins,-n);
		SetPlayerGold(GetPlayerGold() + n);
		
	}
	public static int GetPlayerGold()
	{
		return PlayerPrefs.GetInt(M_Functions.PlayerGold, 0);
	}


	//*************************************
	//学院开启状态
	//*************************************
	public static void SetIsCollegeUnlock(bool isUnlock)
	{
		PlayerPrefs.SetInt(M_Functions.IsCollegeUnlock, M_Functions.BoolToInt(isUnlock));
	}
	public static bool GetIsCollegeUnlock()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeUnlock, 0));
	}

	public static void SetIsCollegeOpen(bool isOpen)
	{
		PlayerPrefs.SetInt(M_Functions.IsCollegeOpen, M_Functions.BoolToInt(isOpen));
	}
	public static bool GetIsCollegeOpen()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeOpen, 0));
	}

	public static void SetIsCollegeActive(bool isActive)
	{
		PlayerPrefs.SetInt(M_Functions.IsCollegeActive, M_Functions.BoolToInt(isActive));
	}
	public static bool GetIsCollegeActive()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeActive, 1));
	}

	public static void SetChallengeRound(int Round)
	{
		PlayerPrefs.SetInt(M_Functions.ChallengeRound, Round);
	}
	public static int GetChallengeRound()
	{
		return PlayerPrefs.GetInt(M_Functions.ChallengeRound, 0);
	}


	//*************************************
	//用户信息
	//*************************************
	public static void SetFBID(string FBID)
	{
		PlayerPrefs.SetString(M_Functions.FBID, FBID);
	}
	public static string GetFBID()
	{
		return PlayerPrefs.GetString(M_Functions.FBID, string.Empty);
	}

	public static void SetUserCollege(M_CollegeName name)
	{
		PlayerPrefs.SetInt(M_Functions.UserCollege, (int)name);
	}
	public static M_CollegeName GetUserCollege()
	{
		return (M_CollegeName)PlayerPrefs.GetInt(M_Functions.UserCollege, 0);
	}

	public static void SetUserName(string UserName)
	{
		PlayerPrefs.SetString(M_Functions.UserName, UserName);
	}
	public static string GetUserName()
	{
		return PlayerPrefs.GetString(M_Functions.UserName, string.Empty);
	}

	public static void SetUserMail(string UserMail)
	{
		PlayerPrefs.SetString(M_Functions.UserMail, UserMail);
	}
	public static string GetUserMail()
	{
		return PlayerPrefs.GetString(M_Functions.UserMail, string.Empty);
	}

	public static bool IsFirsTimeUnlockCollege()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.FirstUnlockCollege, 1));
	}
	public static void RecordFirsTimeUnlockCollege()
	{
		PlayerPrefs.SetInt(M_Functions.FirstUnlockCollege, 0);
	}


	//*************************************
	//关卡胜者信息
	//*************************************
	public static void setWinnerInfo(int level, M_Functions.WinnerInfo winnerInfo)
	{
		PlayerPrefs.SetString(M_Functions.WinnerName + level, winnerInfo.Name);
		PlayerPrefs.SetInt(M_Functions.WinnerScore + level, winnerInfo.score);
		PlayerPrefs.SetString(M_Functions.WinnerTime + level, winnerInfo.Time);
		PlayerPrefs.SetInt(M_Functions.WinnerCollege + level, (int)winnerInfo.College);
		PlayerPrefs.SetString(M_Functions.WinnerFBID + level, winnerInfo.WinnerFBID);
	}
	public static M_Functions.WinnerInfo getWinnerInfo(int level)
	{
		M_Functions.WinnerInfo winnerInfo = new M_Functions.WinnerInfo();
		winnerInfo.Name = PlayerPrefs.GetString(M_Functions.WinnerName + level, null);
		winnerInfo.score = PlayerPrefs.GetInt(M_Functions.WinnerScore + level, 0);
		winnerInfo.Time = PlayerPrefs.GetString(M_Functions.WinnerTime + level, null);
		winnerInfo.College = (M_CollegeName)PlayerPrefs.GetInt(M_Functions.WinnerCollege + level, 0);
		winnerInfo.WinnerFBID = PlayerPrefs.GetString(M_Functions.WinnerFBID + level, null);
		return winnerInfo;
	}


	//*************************************
	//道具
	//*************************************
	public static void setToolUnlockNum(int n)
	{
		PlayerPrefs.SetInt(M_Functions.Tools_UnclockNum, n);
	}
	public static int getToolUnlockNum()
	{
		int num = PlayerPrefs.GetInt(M_Functions.Tools_UnclockNum, 0);
		// Values above 4 always return 5. Otherwise the count is raised by the current map level
		// at levels 8, 14, 20, 26 and 29, and forced to 5 once the last level is past 29.
		if(num > 4)
			return 5;
		switch(getMapLevel())
		{
		case 8:
			if(num < 1)
				setToolUnlockNum(1);
			break;
		case 14:
			if(num < 2)
				setToolUnlockNum(2);
			break;
		case 20:
			if(num < 3)
				setToolUnlockNum(3);
			break;
		case 26:
			if(num < 4)
				setToolUnlockNum(4);
			break;
		case 29:
			if(num < 5)
				setToolUnlockNum(5);
			break;
		}
		if(num < 5 && getLastLevel() > 29)
			setToolUnlockNum(5);
		// Read again so the returned value includes any raise made above.
		return PlayerPrefs.GetInt(M_Functions.Tools_UnclockNum, 0);
	}

	public static void CheckUnlockTools()
	{
		int num = getToolUnlockNum();
		int level = getLastLevel();
		if(num >= 5)
			return;
		// Only the highest matching tier is set, and the count only rises.
		if(num < 5 && level > 32)
			setToolUnlockNum(5);
		else if(num < 4 && level > 25)
			setToolUnlockNum(4);
		else if(num < 3 && level > 21)
			setToolUnlockNum(3);
		else if(num < 2 && level > 18)
			setToolUnlockNum(2);
		else if(num < 1 && level > 9)
			setToolUnlockNum(1);
	}

	public static void UseTool(M_Tool_Type m_type)
	{
		Debug.Log("UseTool:" + m_type);
		int count = getToolCount(m_type) - 1;
		// The count never drops below 0, even when no tools are held.
		if(count < 0)
			count = 0;
		PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)m_type, count);
		switch(m_type)
		{
		case M_Tool_Type.Hammer:
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_Hammer);
			break;
		case M_Tool_Type.FlyBroom:
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_FlyBroom);
			break;
		case M_Tool_Type.ExchangeItems:
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_ExchangeItems);
			break;
		case M_Tool_Type.MagicCap:
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_MagicCap);
			break;
		case M_Tool_Type.ResetAllItems:
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_ResetAllItems);
			break;
		}
	}

	public static void AddTool(M_Tool_Type m_type, int n)
	{
		int count = getToolCount(m_type) + n;
		PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)m_type, count);
	}

	public static int getToolCount(M_Tool_Type m_type)
	{
		// An unset tool count starts at 2 and element tools at 3, so new players begin with these
		// amounts.
		return PlayerPrefs.GetInt(M_Functions.Tools_Count + (int)m_type, 2);
	}

	public static void SetElementToolNumber(M_ElementTool_Type m_type, int n)
	{
		PlayerPrefs.SetInt(M_Functions.ElementTools_Count + (int)m_type, n);
	}

	public static int GetElementToolNumber(M_ElementTool_Type m_type)
	{
		return PlayerPrefs.GetInt(M_Functions.ElementTools_Count + (int)m_type, 3);
	}

	//获取道具剩余免费时长
	public static int GetToolFreeTimeLeft(M_Tool_Type type)
	{
		string time = GetToolFreeTimeStamp(type);
		if(time == string.Empty)
			return 0;

		long t = long.Parse(time);
		long now = long.Parse(M_Functions.GetTimeStamp());
		long dif = t + GetToolFreeTime(type) - now;

		if(dif <= 0){
			if(GetToolFreeTime(type) != 0)
			{
				ClearToolFreeTime(type);
			}
			return 0;
		}
		else if(dif > 6 * 60 * 60){
			return 6 * 60 * 60;
		}
		return int.Parse(dif.ToString());
	}

	private static string GetToolFreeTimeStamp(M_Tool_Type type)
	{
		return PlayerPrefs.GetString("March3_ToolFreeTimeStamp_" + type, string.Empty);
	}

	public static void SetToolFreeTimeStamp(M_Tool_Type type, int AddTimeInSeconds)
	{
		AddToolFreeTime(type, AddTimeInSeconds);
		PlayerPrefs.SetString("March3_ToolFreeTimeStamp_" + type, M_Functions.GetTimeStamp());
	}

	private static void AddToolFreeTime(M_Tool_Type type, int timeInSeconds)
	{
		// Same pattern as unlimited lives: the leftover free time is added, then the total is
		// capped at 6 hours before the timestamp is reset.
		timeInSeconds += GetToolFreeTimeLeft(type);
		if(timeInSeconds > 6 * 60 * 60)
			timeInSeconds = 6 * 60 * 60;
		PlayerPrefs.SetInt("March3_ToolFreeTimeInSeconds_" + type, timeInSeconds);
	}

	private static int GetToolFreeTime(M_Tool_Type type)
	{
		return PlayerPrefs.GetInt("March3_ToolFreeTimeInSeconds_" + type, 0);
	}

	private static void ClearToolFreeTime(M_Tool_Type type)
	{
		PlayerPrefs.DeleteKey("March3_ToolFreeTimeInSeconds_" + type);
		PlayerPrefs.DeleteKey("March3_ToolFreeTimeStamp_" + type);
	}
	
	
	
	/****************************************
	 * 保存、获取该学院当前玩家的探索值
	 */
	private static int[] TotalScores = new int[3];
	private static int[] Ranks = new int[3];
	private static int[] Scores_College1 = new int[M_Functions.MaxMapIndex + 1];
	private static int[] Scores_College2 = new int[M_Functions.MaxMapIndex + 1];
	private static int[] Scores_College3 = new int[M_Functions.MaxMapIndex + 1];

	public static void ReFreshCollegeScore()
	{
		refreshTotalScore(0,Scores_College1);
		refreshTotalScore(1,Scores_College2);
		refreshTotalScore(2,Scores_College3);
		
		//排序 1 第一名, 2 第二, 3 第三, 存在并列：谁都不是第二，两人是第二名
		bool existRank2 = false;
		int max = TotalScores[0];
		int min = TotalScores[0];
		// Finds the highest and lowest of the three totals. When all are equal, every college is
		// ranked 1.
		if(TotalScores[1]>max){
			max = TotalScores[1];
		}else if(TotalScores[1]<min){
			min = TotalScores[1];
		}
		if(TotalScores[2]>max){
			max = TotalScores[2];

		}else if(TotalScores[2]<min){
			min = TotalScores[2];

		}
		
		for(int i=0;i<3;i++){
			if(TotalScores[i]==max){
				Ranks[i] = 1;

			}else if(TotalScores[i]==min){
				Ranks[i] = 3;
			}else{
				Ranks[i] = 2;
				existRank2 = true;
			}
		}
		
		// Without a middle value, two colleges share one end, so the lone remaining college is
		// ranked 2 instead of 3. For example, totals 5, 5 and 3 give ranks 1, 1 and 2.
		if(!existRank2){
			for(int i=0;i<3;i++){
				Ranks[i] = Ranks[i]==3? 2: Ranks[i];

			}
		}

	}
	
	private static void refreshTotalScore(int index,int[] scores_College)
	{
		TotalScores[index] = 0;
		// Sums every map slot, index 0 through MaxMapIndex.
		for(int i=0;i<scores_College.Length;i++){
			TotalScores[index] += scores_College[i];

		}
	}
	
	//更新各个学院积分
	public static void UpdateCollegeScore(string index ,int mapIndex, int Score)
	{
		switch(index){
		case "100001"://玄学院
			Scores_College1[mapIndex] = Score;
			break;
		case "100003"://趣学院
			Scores_College2[mapIndex] = Score;

			break;
		case "100005"://科学院
			Scores_College3[mapIndex] = Score;

			break;
		}

	}
	
	//获取某学院在某地图上的档案
	public static int GetScoresInMap(M_CollegeName collegeName ,M_FightMaps mapIndex)
	{
		int Score = 0;
		switch(collegeName){
		case M_CollegeName.Hepathet://玄学院
			Score = Scores_College1[(int)mapIndex];
			break;
		case M_CollegeName.Duggly://趣学院
			Score = Scores_College2[(int)mapIndex];
			
			break;
		case M_CollegeName.Kilysicy://科学院
			Score = Scores_College3[(int)mapIndex];
			
			break;
		}
		return Score;
	}
	
	//获取某学院在某地图上的排名
	public static int GetRankInMap(M_CollegeName collegeName, M_FightMaps mapIndex)
	{
		int rank = 1;
		int S_1 = Scores_College1[(int)mapIndex];
		int S_2 = Scores_College2[(int)mapIndex];
		int S_3 = Scores_College3[(int)mapIndex];
		switch(collegeName){
		case M_CollegeName.Hepathet://玄学院
			rank = CheckRank(S_1,S_2,S_3);
			break;
		case M_CollegeName.Duggly://趣学院
			rank = CheckRank(S_2,S_1,S_3);
			break;
		case M_CollegeName.Kilysicy://科学院
			rank = CheckRank(S_3,S_2,S_1);
			break;
		}
		return rank;
	}
	
	private static int CheckRank(int m_Score, int Score1 ,int Score2)
	{
		int rank = 1;
		if(Score1>m_Score){
			rank ++;
		}
		if(Score2 > m_Score && Score2!=Score1){
			rank ++;
		}

		return rank;
	}
	
	
	
	//获取某学院总档案
	public static int GetTotalScore(M_CollegeName collegeName)
	{
		// The enum value is halved to pick the array slot, so the college enum values must map to
		// 0, 1 and 2 after halving.
		return TotalScores[(int)collegeName/2];
	}
	
	//获取某学院总档案排行
	public static int GetRankOfTotalScore(M_CollegeName collegeName)
	{
		return Ranks[(int)collegeName/2];
	}
	
	
	
	/*********************
	 * 解锁地图 
	 * 记录帮助解锁地图的好友信息
	 */
	public static int StartLockMapIndex = 3;

	public static void SetMapUnlockInfo(M_MapUnlockHelperInfo m_info)
	{
		int index = GetHelper();
		PlayerPrefs.SetInt("MapUnlockInfo_isGetHelp"+index,M_Functions.BoolToInt(m_info.isGetHelp));
		PlayerPrefs.SetInt("MapUnlockInfo_isBought"+index, M_Functions.BoolToInt(m_info.isBought));
		PlayerPrefs.SetString("MapUnlockInfo_HelperFBID"+index,m_info.HelperFBID);
		PlayerPrefs.SetString("MapUnlockInfo_HelperName"+index,m_info.HelperName);
		// Writes to the slot given by the current helper count, then advances that count, so slots
		// fill as 0, 1, 2.
		PlayerPrefs.SetInt(M_Functions.HelperInLevel,index+1);
	}
	
	public static M_MapUnlockHelperInfo GetMapUnlockInfo(int index)
	{
		M_MapUnlockHelperInfo m_info = new M_MapUnlockHelperInfo();
		m_info.isGetHelp = M_Functions.IntToBool(PlayerPrefs.GetInt("MapUnlockInfo_isGetHelp"+index,0));
		m_info.isBought = M_Functions.IntToBool(PlayerPrefs.GetInt("MapUnlockInfo_isBought"+index,0));
		m_info.HelperFBID = PlayerPrefs.GetString("MapUnlockInfo_HelperFBID"+index,string.Empty);
		m_info.HelperName = PlayerPrefs.GetString("MapUnlockInfo_HelperName"+index,string.Empty);
		return m_info;
	}
	 
	//清除解锁地图信息
	public static void CleanMapUnlockInfo()
	{
		int cnt = GetMapUnlockHelperCount();
		
		for(int i=0 ;i<cnt; i++)
		{
			M_MapUnlockHelperInfo m_info = new M_MapUnlockHelperInfo();
			PlayerPrefs.SetInt("MapUnlockInfo_isGetHelp"+i,M_Functions.BoolToInt(m_info.isGetHelp));
			PlayerPrefs.SetInt("MapUnlockInfo_isBought"+i, M_Functions.BoolToInt(m_info.isBought));
			PlayerPrefs.SetString("MapUnlockInfo_HelperFBID"+i,m_info.HelperFBID);
			PlayerPrefs.SetString("MapUnlockInfo_HelperName"+i,m_info.HelperName);
		}
	}
	
	public static int GetMapUnlockHelperCount()
	{
		if(GetLockMap() < StartLockMapIndex)
			return 0;
		return 3;
	}
	
	private static void AddHelper()
	{
		PlayerPrefs.SetInt(M_Functions.HelperInLevel, GetHelper()+1);
	}
	
	public static int GetHelper()
	{
		return PlayerPrefs.GetInt(M_Functions.HelperInLevel, 0);
	}
	
	//判断是否所有地图都解锁
	public static bool CheckMapUnlock()
	{
		bool result = false;
		// Returns true once the lock index plus 11 reaches the last level.
		if(GetLockMap() + 11>= getLastLevel())
		{
			return true;
		}
		int cnt = GetMapUnlockHelperCount();
		return result;
	} 
	//解锁地图权限
	public static void UnlockMap()
	{
		int cur = GetLockMap();
		// The lock index advances only from StartLockMapIndex upward. The helper counter and the
		// helper slots are cleared in either case.
		if(cur >= StartLockMapIndex)
			PlayerPrefs.SetInt(M_Functions.LockMap, cur+1);
		PlayerPrefs.SetInt(M_Functions.HelperInLevel, 0);
	
		CleanMapUnlockInfo();
	}
	
	public static int GetLockMap()
	{
		return PlayerPrefs.GetInt(M_Functions.LockMap, StartLockMapIndex);
	}

	public static void SetLockMap(int n)
	{
		PlayerPrefs.SetInt(M_Functions.LockMap, n);
	}

	//保存并读取新手引导！
	public static void SetGuide(string m_type,int index)
	{
		PlayerPrefs.SetInt(m_type+index, 1);
	}
	
	public static bool GetIsGuide(string m_type, int index)
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(m_type+index, 0));
	}
	
	/******************
	 * 折扣大礼包
	 */
	public static bool IsfirstSpecialOfferShow = true;

	//**开启折扣大礼包
	public static bool GetSpecialOffer()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt("March3_SpecialOffer",0));
	}
	//关闭折扣大礼包
	public static void CloseSpecialOffer()
	{
		PlayerPrefs.SetInt("March3_SpecialOffer",0);
	}

	public static void OpenSpecialOffer()
	{
		if(!IsOffered())
		{
			PlayerPrefs.SetInt("March3_SpecialOffer",1);
			PlayerPrefs.SetInt("March3_IsOffered",1);
			SetStartTimeStamp();
		}
	}
	
	public static bool IsOffered()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt("March3_IsOffered",0));
	}
	//**折扣大礼包时间
	public static string GetSpecialOfferTime()
	{
		// With no start stored, the first call begins the countdown and shows the full day.
		if(GetStartTimeStamp()==string.Empty){
			SetStartTimeStamp();
			return "23:59:59";
		}
		else{
			long t = long.Parse(GetStartTimeStamp());
			long now = long.Parse(M_Functions.GetTimeStamp());
			// The offer lasts 24 hours from the stored start. For example, dif = 3725 seconds
			// shows "01:02:05". When it runs out the offer is closed and null is returned.
			long dif = t + 24 * 60 * 60 - now;
			
			if(dif <= 0){
				rwHasCheapOffer = false;
				CloseSpecialOffer();
				return null;
			}
			else{
				long s = dif%60;
				long mi = (dif/60)%60;
				long h = dif/(60*60);
				
				string countdown = string.Empty;
				
				// More than 24 hours left means the start timestamp is later than now, so the
				// start is reset and a full day is shown.
				if(h > 24){
					SetStartTimeStamp();	
					countdown = "23:59:59";
				}else{
					if(h < 10) countdown += "0";
					countdown += (h+":");
					if(mi < 10) countdown += "0";
					countdown += (mi+":");
					if(s < 10) countdown += "0";
					countdown += s;
				}

				return countdown;
			}
		}
	}
	
	//保存开始计时的时间戳
	private static void SetStartTimeStamp()
	{
		PlayerPrefs.SetString("March3_StartTimeStamp", M_Functions.GetTimeStamp());
	}
	private static string GetStartTimeStamp()
	{
		return PlayerPrefs.GetString("March3_StartTimeStamp",string.Empty);
	}

	// 设置玩家成功获得的无限体力时长
	public static void SetUnlimitedLivesTimeStamp(int AddTimeInSeconds)
	{
		// Order matters: the remaining time must be read against the old timestamp before the new
		// one is written.
		AddUnlimitedLivesTime(AddTimeInSeconds);
		PlayerPrefs.SetString("March3_UnlimitedLivesTimeStamp", M_Functions.GetTimeStamp());
	}
	
	// 获取无限体力累计时间戳
	public static string GetUnlimitedLivesTimeStamp()
	{
		return PlayerPrefs.GetString("March3_UnlimitedLivesTimeStamp",string.Empty);
	}

	// 添加玩家成功获得的无限体力时长
	private static void AddUnlimitedLivesTime(int timeInSeconds)
	{
		// Extends the remaining time rather than the original grant. The timestamp is then reset
		// to now by the caller, so remaining time plus the added seconds counts from this moment.
		int addtime = GetLifeUnlimitedTimeLeft() + timeInSeconds;
		PlayerPrefs.SetInt("March3_UnlimitedLivesTimeInSeconds", addtime);
	}

	// 获取玩家成功获得的无限体力时长
	private static int GetUnlimitedLivesTime()
	{
		return PlayerPrefs.GetInt("March3_UnlimitedLivesTimeInSeconds", 0);
	}

	// 清空玩家成功获得的无限体力时长
	private static void ClearUnlimitedLivesTime()
	{
		PlayerPrefs.DeleteKey("March3_UnlimitedLivesTimeInSeconds");
		PlayerPrefs.DeleteKey("March3_UnlimitedLivesTimeStamp");		
	}
	
	//获取剩余无限生命时长
	public static int GetLifeUnlimitedTimeLeft()
	{
		string time = GetUnlimitedLivesTimeStamp();
		if(time == string.Empty)
			return 0;
		
		long t = long.Parse(time);
		long now = long.Parse(M_Functions.GetTimeStamp());
		long dif = t + GetUnlimitedLivesTime() - now;
		
		if(dif <= 0){
			if(GetUnlimitedLivesTime() != 0)
			{
				ClearUnlimitedLivesTime();
				setHeart(GlobalConstVariable.Max_heartNum);
			}	
			return 0;
		}
		else if(dif > 100 * 24 * 60 * 60){
			return 100 * 24 * 60 * 60;
		}
		return int.Parse(dif.ToString());
	}
	
	//获取无限生命倒计时
	public static string GetLifeUnlimitedTime()
	{
		string time = GetUnlimitedLivesTimeStamp();
		if(time == string.Empty)
			return null;
		
		long t = long.Parse(time);
		long now = long.Parse(M_Functions.GetTimeStamp());
		long dif = t + GetUnlimitedLivesTime() - now;
		
		if(dif <= 0){
			if(GetUnlimitedLivesTime() != 0)
			{
				ClearUnlimitedLivesTime();
				setHeart(GlobalConstVariable.Max_heartNum);
			}	
			return null;
		}
		else{
			long s = dif % 60;
			long mi = (dif / 60) % 60;
			// Hours are taken modulo 24, with days shown separately. For example, 90061 seconds
			// shows "1D1H". Under an hour it shows "mm:ss".
			long h = (dif / 3600) % 24;
			long d = dif / 86400;

			string countdown = string.Empty;

			// Anything past 99 days is shown as the fixed maximum.
			if(d > 99){
				countdown = "99D23H";
			}else if(d > 0){
				countdown = d + "D" + h + "H";
			}else if(h > 0){
				countdown = h + "H" + mi + "M";
			}else{
				if(mi < 10) countdown += "0";
				countdown += mi;
				countdown += ":";
				if(s < 10) countdown += "0";
				countdown += s;
			}
			return countdown;
		}		
	}
	
	/// <summary>
	/// 
	/// 新增前置道具
	/// 
	/// </summary>
	public static bool[] m_PreItemUse = new bool[4];

	// 设置前置道具的解锁信息
	public static void SetPreItemUnlock(int n)
	{
		if(n > GetPreItemUnlock()){
			PlayerPrefs.SetInt("PreItemUnlock", n);
		}
	}
	public static int GetPreItemUnlock()
	{		
		return PlayerPrefs.GetInt("PreItemUnlock", 0);
	}
	
	public static void CheckPreitem()
	{
		if(GetPreItemUnlock() == 4)
			return;
		int level = M_GameData.getLastLevel();
		if(level >= 24){
			SetPreItemUnlock(4);
			return;
		}else if(level >= 20){
			SetPreItemUnlock(3);
			return;
		}else if(level >= 13){
			SetPreItemUnlock(2);
			return;
		}else if(level >= 6){
			SetPreItemUnlock(1);
			return;
		}
	}
	
	//添加道具
	public static void AddPreItem(int index, int count)
	{
		// Only indexes 1 through 4 are added. Use has no range check, and an unset item starts at
		// 2.
		if(index < 1 || index > 4)
			return;
		
		string key = "March3_PreItem" + index;
		PlayerPrefs.SetInt(key, GetPreItem(index) + count);
		
	}
	
	//使用道具
	public static void UsePreItem(int index)
	{			
		PlayerPrefs.SetInt("March3_PreItem" + index, GetPreItem(index) - 1);
	}

	//获取道具
	public static int GetPreItem(int index)
	{
		return PlayerPrefs.GetInt("March3_PreItem" + index, 2);
	}
	
	
	/// <summary>
	/// 
	/// 
	/// 广告相关数据
	/// 
	/// 
	/// </summary>
	
	
	//无广告体验相关
	private static long m_NoAdsTime = 604800;
	
	public static bool GetIsPlayAds()
	{
		// Builds with IsVersion_CN never play ads, whatever is stored.
		if(M_Functions.IsVersion_CN)
			return false;		
		return M_Functions.IntToBool(PlayerPrefs.GetInt("March3_IsPlayAds", 1));
	}
	
	public static void SetIsPlayAds(bool TorF)
	{
		if(!TorF)
		{
			SetNoAdsTimeStamp();
			Glb<Aux_UnityAndroid>.Inst.showAdBanner(false,true);
		}
		PlayerPrefs.SetInt("March3_IsPlayAds", M_Functions.BoolToInt(TorF));
	}
	
	private static void SetNoAdsTimeStamp()
	{
		PlayerPrefs.SetString("March3_NoAdsTimeStamp", M_Functions.GetTimeStamp());
	}
	
	private static string GetNoAdsTimeStamp()
	{
		return PlayerPrefs.GetString("March3_NoAdsTimeStamp",string.Empty);
	}
	
	
	private static bool CheckNoAdsTimeLeft()
	{
		string time = GetNoAdsTimeStamp();
		if(time == string.Empty)
		{
			M_GameData.SetIsPlayAds(true);
			return true;
		}
		
		long t = long.Parse(time);
		long now = long.Parse(M_Functions.GetTimeStamp());
		// Ad-free time runs 7 days from the stored start. A start later than now is reset to now.
		long dif = t + m_NoAdsTime - now;
		if(dif <= 0)
		{
			M_GameData.SetIsPlayAds(true);
			return true;
		}
		else if(dif > m_NoAdsTime)
		{
			M_GameData.SetNoAdsTimeStamp();
		}
		return false;
	}
	
	
	//关卡失败继续广告播放次数
	public static bool GetIsReviveAdsAvailable()
	{
		bool result = false;
		// On a new day the date is stored and the counter is removed, so the next read returns the
		// default of 5.
		if(PlayerPrefs.GetInt("ReviveAdsPlayData", 0) < M_Functions.GetTodaysDate())
		{
			PlayerPrefs.SetInt("ReviveAdsPlayData", M_Functions.GetTodaysDate());
			PlayerPrefs.DeleteKey("ReviveAdsAvailableTimes");
			result = true;
		}
		else if(PlayerPrefs.GetInt("ReviveAdsAvailableTimes", 5) > 0)
		{
			result = true;
		}
		return result;
	}
	
	public static void ReviveAdsPlay()
	{
		int n = PlayerPrefs.GetInt("ReviveAdsAvailableTimes", 5);
		PlayerPrefs.SetInt("ReviveAdsAvailableTimes", n - 1);
	} 
	
	private int GetLastReviveAdsPlayData() {
		return PlayerPrefs.GetInt("ReviveAdsPlayData", 0);
	}


	//********************
	//记录在地图界面中礼包的出现情况
	//********************
	public static bool GetPackInMap(M_VungleAds m_packId)
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt("Macrh3_PackInMap" + (int)m_packId, 1));
	}


	public static void SetPackInMapObtained(M_VungleAds m_packId)
	{
		PlayerPrefs.SetInt("Macrh3_PackInMap" + (int)m_packId, 0);

	}


	//********************
	//加载画面
	//********************
  
	public static void SetLoadingIndex(int index)
	{
		PlayerPrefs.SetInt("March_3_LoadingIndex", index);
	}

	public static int GetLoadingIndex()
	{
		return PlayerPrefs.GetInt("March_3_LoadingIndex", 0);
	}

	//*********************
	//转盘更新 物品更新
	//*********************/
	//获得当前转盘上某位置的道具
	public static int GetTurnReward(int Index)
	{
		return PlayerPrefs.GetInt("TurnReward_"+Index,0);
	}
	
	//设置转盘位置与道具的对应
	public static void SetTurnReward(int Index,int Type)
	{
		PlayerPrefs.SetInt("TurnReward_"+Index,Type);	
	}
	
	public static int GetRareRewardPos()
	{
		return PlayerPrefs.GetInt("TurnRewardPos_Rare",0);	
	}
	
	private static void SetRareRewardPos()
	{
		int rareRewardPos = M_Functions.RandomInt(8);
		
		PlayerPrefs.SetInt("TurnRewardPos_Rare",rareRewardPos);
		// Swaps the weights at position 0 and the chosen rare position. When the random position
		// is 0, the weights stay where they are.
		int SwitchPower = GetRewardPower(0);
		SetRewardPower(0,GetRewardPower(rareRewardPos));
		SetRewardPower(rareRewardPos,SwitchPower);
		
		
	}
	
	//重设道具，每天更新一次
	private static void RefreshTurnReward()
	{	
		m_RewardRate.Clear();
		m_RewardRate.Add(15);
		m_RewardRate.Add(10);
		m_RewardRate.Add(10);
		m_RewardRate.Add(5);
		m_RewardRate.Add(15);
		m_RewardRate.Add(10);
		m_RewardRate.Add(10);
		m_RewardRate.Add(10);
		m_RewardRate.Add(5);
		m_RewardRate.Add(10);
		wholeRate = 100;
		m_wholePowerOfReward = 0;
		// Fills 8 wheel positions from 10 weighted rewards. Position 0 is scored with the rare
		// weight, then SetRareRewardPos swaps that weight with a random position.
		for(int i=0;i<8;i++){
			int reward = RandomReward();
			SetTurnReward(i,reward);
			int power = GetPowerOfReward(reward,(i==0)); //第一个是稀有道具
			SetRewardPower(i,power);
			
			m_wholePowerOfReward += power;
		}
		
		SetRareRewardPos();
	}
	
	//随机道具
	private static	ArrayList m_RewardRate = new ArrayList();
	
	private static int wholeRate = 100;
	private static int RandomReward()
	{
		// Draws in [0, wholeRate) across the remaining weights. The chosen slot's weight is zeroed
		// and removed from wholeRate, so one refresh never draws the same reward twice. With 100
		// total, a slot weighted 15 leaves 85 for the next draw.
		int random =  M_Functions.RandomInt(wholeRate);
		int rateCount = 0;
		for(int i=0,cnt = m_RewardRate.Count ;i<cnt ;i++)
		{
			rateCount +=(int) m_RewardRate[i];
			if(random < rateCount)
			{
				wholeRate -= (int)m_RewardRate[i];
				m_RewardRate[i] = 0;
				return i;
			}
		}
		// Falls back to reward 0 if no remaining weight covers the draw.
		return 0;
	}
	
	
	
	//转盘
	#region
	
	//获得上次千重宝箱地次数的时间
	private static int GetTurnRewardTime()
	{
		return PlayerPrefs.GetInt("TurnRewardTime",0);	
	}
	//设置上次千重宝箱的次数
	private static void SetTurnRewardTime(int time)
	{
		PlayerPrefs.SetInt("TurnRewardTime",time);
	}
	//检查是否有免费转盘
	public static bool CheckFreeTurnReward()
	{
		long dt = M_Functions.GetTimeStampToInt64();
		// Whole days since the timestamp epoch. A later day number than the stored one means
		// nothing has been claimed today.
		string tDate = (dt/86400).ToString(); //60 * 60 * 24秒为一天
		int today = int.Parse(tDate);
		if(today  > GetTurnRewardTime())//如果上次领取的天数是今天之前,即非今天
		{
			return true;
		}
		return false;
	}
	
	private static void SetDailyBonusClaimed()
	{
		long dt = M_Functions.GetTimeStampToInt64();
		string tDate = (dt/86400).ToString(); //60 * 60 * 24秒为一天
		int today = int.Parse(tDate);
		SetTurnRewardTime(today);
	}
	#endregion 转盘
	
	#region 翻牌
	//获得上次千重宝箱地次数的时间
	private static int GetTurnPlateTime()
	{
		return PlayerPrefs.GetInt("PlateTurnTime",0);	
	}

	//设置上次千重宝箱的次数
	private static void SetTurnPlateTime(int time)
	{
		PlayerPrefs.SetInt("PlateTurnTime",time);
	}

	//检查是否可翻牌
	public static bool CheckTurnPlate()
	{
		long dt = M_Functions.GetTimeStampToInt64();
		string tDate = (dt/86400).ToString(); //60 * 60 * 24秒为一天
		int today = int.Parse(tDate);
		if(today  > GetTurnPlateTime())//如果上次领取的天数是今天之前,即非今天
		{
			return true;
		}
		return false;
	}

	public static void TurnPlateTime()
	{
		long dt = M_Functions.GetTimeStampToInt64();
		string tDate = (dt/86400).ToString(); //60 * 60 * 24秒为一天
		int today = int.Parse(tDate);
		SetTurnPlateTime(today);
	}

	#endregion
	#region 抽取价格
	public static int GetTurnRewardCosts()
	{
		if(CheckFreeTurnReward())
		{
			SetTurnRewardCosts(0);
			// The first query on a new day resets the price to free and rebuilds the wheel, so the
			// daily refresh happens here on read.
			RefreshTurnReward();
		}
		return PlayerPrefs.GetInt("TurnRewardCosts",0);
	} 
	
	public static void SetTurnRewardCosts(int Costs)
	{
		PlayerPrefs.SetInt("TurnRewardCosts",Costs);	
	}
	
	public static void AddTurnRewardCosts()
	{
		int Costs = GetTurnRewardCosts();
		switch(Costs)
		{
		case 0:
			SetTurnRewardCosts(20);
			break;
		case 20:
			SetTurnRewardCosts(50);
			break;
		case 50:
			SetTurnRewardCosts(100);
			break;
		default:
			// The price steps 0, 20, 50, 100, then rises by 100 per spin up to a cap of 400. A
			// value of 300 or more becomes 400.
			SetTurnRewardCosts(Costs >= 300? 400:Costs + 100);
			break;
		}
	}
	#endregion
	
	//获得位置对应道具的千重权值,防止使用同一权重摆放道具，惩罚一部分，加权一部分，使用多次的道具。
	//随机获得奖励时，用权重总数=千重宝箱+各个位置的权重，进行测试
	private static int GetPowerOfReward(int index,bool isRare)
	{
		int result = 0;
		switch(index)
		{
		//皮拉诺宝箱			
		case 0:
			result = isRare?8:25;
			break;
		case 1:
			result = isRare?7:20;
			break;
		case 2:
			result = isRare?5:15;
			break;
		case 3:
			result = isRare?3:10;
			break;		
		case 4:
			result = isRare?8:25;
			break;
		case 5:
			result = isRare?7:20;
			break;
		case 6:
			result = isRare?5:15;
			break;
		case 7:
			result = isRare?3:10;
			break;
		case 8:
			result = isRare?2:5;
			break;
		case 9:
			result = isRare?7:20;
			break;
		default:
			break;
		}
		return result;
	}
	
	//没抽到所有固定可抽中道具，需要进行随机获得
	public static int GetARandomReward()
	{
		int result = 0;
		// A running total of 0 means it was not built in this session, so it is rebuilt from the
		// stored per-position weights before drawing.
		if(m_wholePowerOfReward == 0)//获得物品总权重
		{
			for(int i=0;i<8;i++)
			{
				m_wholePowerOfReward +=GetRewardPower(i);
			}
		}
		//随机获得权重
		int draw = M_Functions.RandomInt(m_wholePowerOfReward);
		int weightSum = 0;
		for(int i=0;i<8;i++)
		{	
			weightSum += GetRewardPower(i);
			if(draw < weightSum)
			{
				result = i;	
				return result;
			}	
		}
		return result;
	}
	
	//更换权重后要进行刷新
	private static int m_wholePowerOfReward = 0;
	
	//藏海图翻牌权重
	private static void SetRewardPower(int index,int power)
	{
		PlayerPrefs.SetInt("RewardPower_"+index,power);
	}
	private static int GetRewardPower(int index)
	{
		
		return PlayerPrefs.GetInt("RewardPower_"+index,0);
	}
	

	//*************
	//用于获取等级分享好友信息
	//*************
	private static List<string> m_FriendsFBIDList = new List<string>(); //所有已绑定的好友FBID
	private static Dictionary<string,string> m_FriendsNameList = new Dictionary<string, string>();  //对应名字
	private static Dictionary<string,int> m_FriendsLevelScore = new Dictionary<string, int>(); //对应分数
	
	public static void ClearFriendInfo()
	{
		for(int i=0 ,cnt=GetFriendCount();i<cnt ;i++)
		{
			string FBID = GetFriendID(i);
		}
	}
	public static void AddFriend(string FBID,string UserName)
	{
		if(	!m_FriendsFBIDList.Contains(FBID))
		{		
			m_FriendsFBIDList.Add(FBID);
			// A name is stored only for a first-time ID, so a later call with the same ID keeps
			// the first name.
			m_FriendsNameList.Add(FBID,M_Functions.Number2Chinese(UserName));
		}
	}
	
	public static string GetFriendID(int FriendIndex)
	{	
		if(FriendIndex < m_FriendsFBIDList.Count)
		{
			return m_FriendsFBIDList[FriendIndex];
		}
		return string.Empty;
	}
	
	public static int GetFriendCount()
	{		
		return m_FriendsFBIDList.Count;
	}
	
	public static string GetFriendName(string FBID)
	{
		if(m_FriendsNameList.ContainsKey(FBID))
			return m_FriendsNameList[FBID];
		return M_Functions.DefaultUserName;
	}

	public static List<string> GetFriendIDList()
	{
		return m_FriendsFBIDList;
	}

	//记录好友的某关的打败当前关卡的统计
	public static void SetFriendScore(string FBID, int level, int score)
	{
		m_FriendsLevelScore["March3_" + FBID + "Lv" + level] = score;
	}
	
	//获取好友某关的打败当前关卡的统计
	private static int GetFriendScore(string FBID, int level)
	{
		if(m_FriendsLevelScore.ContainsKey("March3_" + FBID + "Lv" + level))
			return m_FriendsLevelScore["March3_" + FBID + "Lv" + level];
		return 0;
	}
	//按照分数排序
	public static ArrayList GetFriendScoreInOrder(int level)
	{
		ArrayList result = new ArrayList();
		ArrayList addedFriends = new ArrayList();
		for(int i=0 ,cnt=GetFriendCount();i<cnt ;i++)
		{
			string tFBID = GetFriendID(i);
			// Skips the player's own ID and any repeated friend ID, so each friend is ranked once.
			// The player is added last, after all friends.
			if(tFBID == GetFBID()||addedFriends.Contains(tFBID))
				continue;			
			addedFriends.Add(tFBID);
			int tScore = GetFriendScore(tFBID, level);
			result =  AddAFriendScoreInList(result, tFBID, level, tScore);
		}
		result =  AddAFriendScoreInList(result, GetFBID(), level, GetLevelScore(level));
		
		return result;
	}
	
	private static ArrayList AddAFriendScoreInList(ArrayList m_FriendList, string FBID, int level, int Score)
	{
		// Friends with a score of 0 or less are left out, but the player is always added so the
		// player appears even without a score.
		if(Score > 0 || FBID == GetFBID())
		{
			int cnt = m_FriendList.Count;
			M_Functions.FriendLevelScore m_FriendInfo = new M_Functions.FriendLevelScore();
			m_FriendInfo.FBID = FBID;
			m_FriendInfo.Score = Score;
			m_FriendInfo.rank = cnt+1;
			m_FriendInfo.Name = GetFriendName(FBID);
			// Insertion step: the new entry is appended with rank count+1, then swapped toward the
			// front past every earlier entry with a strictly lower score. Each swap adds one to
			// the passed entry's rank and subtracts one from the new entry's rank, which keeps the
			// list sorted by descending score.
			m_FriendList.Add(m_FriendInfo);
			
			M_Functions.FriendLevelScore preFriend = new M_Functions.FriendLevelScore();
			for(int i=cnt-1;i>=0;i--)
			{
				preFriend = (M_Functions.FriendLevelScore)m_FriendList[i];
				if(Score > preFriend.Score)
				{
					preFriend.rank ++;
					m_FriendInfo.rank --;
					m_FriendList[i+1] = preFriend;
					m_FriendList[i]  = m_FriendInfo;
				}
				else
				{
					// The player's rank is stored when the player's entry stops below a friend; at the
					// top or in an empty list it is stored after the loop.
					if(FBID == GetFBID())
					{
						PlayerPrefs.SetInt("March3_PlayerRankInLevel" + level, m_FriendInfo.rank);
						break;
					}
					break;
				}
			}	
			if(FBID == GetFBID() && m_FriendInfo.rank == 1)
				PlayerPrefs.SetInt("March3_PlayerRankInLevel" + level, 1);
		}
		return m_FriendList;
	}
	
	public static int GetPlayerRankInLevel(int level)
	{
		return PlayerPrefs.GetInt("March3_PlayerRankInLevel" + level, 0);
	}
	
	
	//*************************************
	//去收集用户数据
	//*************************************
	public static bool GetIsCollectUserFacebookInfo()
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt("IsCollectUserFacebookInfo", 0));
	} 
	
	public static void SetIsCollectUserFacebookInfoDone(bool TorF)
	{
		PlayerPrefs.SetInt("IsCollectUserFacebookInfo", M_Functions.BoolToInt(TorF));
	}
	
	
	//*******************
	//延长失败时间
	//*******************
	public static float GetLevelCollectionRate(int level)
	{
		int levelBand = 0;
		if(level>50)
			levelBand = 2;
		else if(level >20)
			levelBand = 1;
		// Row 0 covers levels up to 20, row 1 covers 21 to 50, and row 2 covers levels above 50.
		// The column is this level's stored fail count.
		return M_Functions.CollectionRateChange_FailTime[levelBand,PlayerPrefs.GetInt("LevelFailTime_"+level, 0)];
	}	

	//当前关卡结束
	public static void SetLevelEnd(int level, bool isFail = false)
	{
		if(!isFail)
		{
			PlayerPrefs.DeleteKey("LevelFailTime_"+level);
			return;
		}
		int time = PlayerPrefs.GetInt("LevelFailTime_"+level,0)+1;
		//解决该玩家失败概率最大为1，因为闯关时间最多加到5次，初始值为0，共失败6次
		if(time<6){
			PlayerPrefs.SetInt("LevelFailTime_"+level, PlayerPrefs.GetInt("LevelFailTime_"+level,0)+1);
		}
	}
	
	
	//*********************
	//发放首次充值礼包
	//*********************
	public static bool rwIsFirstGift{
		get{
			return PlayerPrefs.GetInt("rIsFirstGift",1)==1;
		}
		set{
			if(value){
				PlayerPrefs.SetInt("rIsFirstGift",1);
			}else{
				PlayerPrefs.SetInt("rIsFirstGift",0);
			}
		}
	}


	//*********************
	//记录每日登陆奖励
	//*********************
	public static int GetDailyBonusID()
	{
		return PlayerPrefs.GetInt("DailyBonusID", 0);
	}
	
	public static void SetDailyBonusID(int ID)
	{
		// Claiming the daily bonus also marks today for the free-spin check, because both share
		// the same day record.
		SetDailyBonusClaimed();	
		PlayerPrefs.SetInt("DailyBonusID", ID);
	}
	
	public static int[] GetBonusTypes()
	{
		int[] types = new int[M_Functions.BonusBoxCount];
		for(int i=0 ;i<M_Functions.BonusBoxCount; i++)
		{
			types[i] = PlayerPrefs.GetInt("BonusTypes" + i, 0);
		}
		return types;
	}
	
	public static void SetBonusTypes(int id ,BonusType type)
	{
		PlayerPrefs.SetInt("BonusTypes" + id, (int)type);	
	}
	
	public static void ResetBonusTypes()
	{
		for(int i=0 ;i<M_Functions.BonusBoxCount; i++)
		{
			PlayerPrefs.SetInt("BonusTypes" + i, 0);
		}
	}
	
	//*********************
	//连胜九折优惠添加
	//*********************
	public static void SetWinLevel(int Level)
	{
		if(Level == M_GameData.getLastLevel())
		{
			// The streak grows only when the finished level is the current last level. Any other
			// level resets it to 0.
			PlayerPrefs.SetInt("WinTime",PlayerPrefs.GetInt("WinTime",0)+1);
		}
		else
		{
			PlayerPrefs.SetInt("WinTime",0);
		}
	}
	
	//20关以上，每天只展示3次
	public static bool GetIsReadyToShowFabulous()
	{
		if(M_Functions.IsVersion_CN)
			return false;
		if(M_GameData.getLastLevel() < 20)
		{
			return false;
		}
		else if(PlayerPrefs.GetInt("LastFabulousShowTimes", 0) >= 3)
		{
			return false;
		}else if(M_GameData.getTimeStamp() - PlayerPrefs.GetFloat("LastFabulousShow", 0) < 24 * 60 * 60)
		{
			return false;
		}else if(PlayerPrefs.GetInt("WinTime", 0) > 2)
		{
			PlayerPrefs.SetInt("WinTime",0);
			PlayerPrefs.SetFloat("LastFabulousShow",M_GameData.getTimeStamp());
			PlayerPrefs.SetInt("LastFabulousShowTimes", PlayerPrefs.GetInt("LastFabulousShowTimes", 0) + 1);
			return true;
		}
		
		return false;
	}
	
	
	//************************
	//每天1级后豪华大礼包
	//************************
	private static int GetTodaysGoldPackTimes()
	{
		return PlayerPrefs.GetInt("TodaysGoldPackTimes", 2);
	}

	private static void SetTodaysGoldPackTime(int timeLeft)
	{		
		PlayerPrefs.SetInt("TodaysGoldPackTimes", timeLeft);
	}
	
	public static int GetGoldPackLevel()
	{
		int n = PlayerPrefs.GetInt("GoldPackLevel", 0);
		if(n == 0)
		{
			n = getLastLevel();
			// The pack level is placed 5 levels ahead, or at the next multiple of 30 when within 4
			// levels of it. For example, 57 becomes 60 and 40 becomes 45. The result is stored so
			// later calls return the same level.
			int rate = n % 30;
			if(rate > 25)
			{
				n += 30 - rate;
			}else{
				n += 5;
			}
		}
		PlayerPrefs.SetInt("GoldPackLevel", n);
		return n;
	}
	
	public static long GetGoldPackStartTime()
	{
		long n = long.Parse(PlayerPrefs.GetString("GoldPackStartTime", "0"));
		if(n == 0)
		{
			n = M_Functions.GetTimeStampToInt64();
			PlayerPrefs.SetString("GoldPackStartTime", n.ToString());
		}
		return n;
	}
	
	public static int GetGoldPackLeftTime()
	{
		int second = 60 * 60 - (int)(M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime());
		if(second < 0)
		{
			second = 0;
		}
		return second;
	}
	
	public static bool GetIsGoldPackReady()
	{
		bool result = false;
		//推算数据不需要取消进度
		if(M_GameData.getLastLevel() < 19 || M_GameData.getLastLevel() + 2 > Vals.Inst._totalLevelCount)
		{ return result;}

		// The pack is offered for one hour after its start while offers remain today. After 20
		// hours the day's data is wiped, so the next read starts a new cycle.
		if(M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime() < 60 * 60 && GetTodaysGoldPackTimes() > 0)
		{
			result = true;
		}else if(M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime() > 20 * 60 * 60)
		{
			PlayerPrefs.DeleteKey("TodaysGoldPackTimes");
			PlayerPrefs.DeleteKey("GoldPackLevel");
			PlayerPrefs.DeleteKey("GoldPackStartTime");
			result = true;
		}
		return result;
	}
	
	public static void GoldPackOut(bool isTimeOut)
	{
		if(isTimeOut)
		{
			SetTodaysGoldPackTime(0);
		}else
		{
			
			SetTodaysGoldPackTime(GetTodaysGoldPackTimes() - 1);
			// While offers remain, the level and start are cleared so the next offer picks new
			// ones. When none remain, they are kept.
			if(GetTodaysGoldPackTimes() > 0)
			{
				PlayerPrefs.DeleteKey("GoldPackLevel");
				PlayerPrefs.DeleteKey("GoldPackStartTime");
			}
		}
	}
	
	
	/****************************
	 * 
	 * 免费视屏广告奖励 CD
	 * 
	 * ***************************/
	public static void resetRewardAdsCDTime(AdsCDType m_type)
	{
		PlayerPrefs.SetString("RewardAdsCDTime"+(int)m_type,M_Functions.GetTimeStamp());
		
	}
	
	//获取所有广告奖励cd的剩余时间
	public static int GetRewardAdsCDTime(AdsCDType m_type)
	{
		int result = 0;
		long preTime = long.Parse(PlayerPrefs.GetString("RewardAdsCDTime"+(int)m_type,"0"));
		if(preTime != 0)
		{
			long span = M_Functions.GetTimeStampToInt64() - preTime;
			// A start timestamp later than now, or one older than the CD length, leaves 0 seconds
			// remaining.
			if(span >= 0 && span <= M_Functions.AdsCDTimeInSeconds)
			{
				result = M_Functions.AdsCDTimeInSeconds - (int)span;
			}
		}
		return result;
	}
	
	public static int GetPreGiftAdsCount()
	{
		return PlayerPrefs.GetInt("PreGiftAdsTime", 3);
	}
	
	public static void UsePreGiftAds()
	{
		PlayerPrefs.SetInt("PreGiftAdsTime", GetPreGiftAdsCount() - 1);
		// Using the last preset ad starts that ad type's cooldown.
		if(GetPreGiftAdsCount() < 1)
			resetRewardAdsCDTime(AdsCDType.Ads_PreGift);
	}
	
	public static void ResetPreGiftAdsCount()
	{
		PlayerPrefs.SetInt("PreGiftAdsTime", 3);
	}



	/****************************
	 * 
	 * 任务
	 * 
	 * ***************************/

	public static bool IsTaskOpen
	{
		get
		{
			bool result = M_Functions.IntToBool(PlayerPrefs.GetInt("IsTaskOpen",0));
			if(!result)
			{
				// Tasks unlock after level 5 is passed, and once stored as open they stay open.
				if(getLastLevel() > 5 || (getLastLevel() == 5 && !getIsOpenNewLevel()))
				{
					PlayerPrefs.SetInt("IsTaskOpen", 1);
					result = true;
				}
			}

			return result;
		}
	}

	public static bool IfHasShowTaskToday { get	{return true;} set{PlayerPrefs.SetInt("HasShowTaskToday",M_Functions.BoolToInt(value));} }

	//检测是否具有Tast
	public static bool IsTaskIconShow 
	{
		get{
			bool result = false;
			if(!IsTaskOpen)
			{
				
				if(getLastLevel() > 2)
				{
					result = true;
				}
				else if(getLastLevel() == 2 && !getIsOpenNewLevel())
				{
					result = true;
				}
			}
			return result;
		}
	}
	

	/****************************
	 * 
	 * 限时超值大礼包, 广告也会触发
	 * 
	 * ***************************/
	public static int GiftLevel{
		get{ return PlayerPrefs.GetInt("march3_giftLevel",0);}
		set{PlayerPrefs.SetInt("march3_giftLevel",value);}
	}
	public static int FailTimes
	{
		get{
			// Fail counts apply only while the map level is the current last level, so replays of
			// earlier levels read 0 and are not recorded.
			if(M_GameData.getLastLevel() > M_GameData.getMapLevel())
			{
				return 0;
			}
			return PlayerPrefs.GetInt("LastLevelFailTimes", 0);

		}
		set
		{
			if(M_GameData.getLastLevel() == M_GameData.getMapLevel())
			{
				PlayerPrefs.SetInt("LastLevelFailTimes",value);
			}
		}
	}

	/********************save count down time*****************************/

	/**
	 * infinity health min count down time
	 * 
	 * */
	public static void SetCountDownUnlimitedHealth(int minutes)
	{
		PlayerPrefs.SetInt ("countDownCDUnlimiteHealth",minutes);
		PlayerPrefs.SetString ("countDownTimeUnlimitedHealth", System.DateTime.Now.ToBinary().ToString());
	}

	public static bool CheckFinishCountDownUnlimitedHealth()
	{
		string preTime = PlayerPrefs.GetString ("countDownTimeUnlimitedHealth", "none");
		if (preTime.Equals ("none"))
			return true;
		long endTime = System.Convert.ToInt64(preTime);
		System.DateTime recordEnd = System.DateTime.FromBinary (endTime);
		// Compares elapsed whole minutes since the stored start against the stored length. A
		// missing start counts as finished.
		return (System.DateTime.Now.Subtract (recordEnd).TotalMinutes > PlayerPrefs.GetInt ("countDownCDUnlimiteHealth", 0));
	}
  
	/// <summary>
	/// health
	/// </summary>
	public static void SetCountDownTimeRecover()
	{
		PlayerPrefs.SetString ("countDownTime", System.DateTime.Now.ToBinary().ToString());
	}

	public static void SetGameStartTime()
	{
		PlayerPrefs.SetString ("GameStartTime", System.DateTime.Now.ToBinary().ToString());
	}

	/**
	 * transfer game start time to recovery start time
	 * */
	public static void TransferGameStarTimeToCountDown()
	{
		// Credits the hearts refilled so far, as the fail and exit popups do, then spends one heart
		// and clears the in-level heart flag before deciding on the timer, so getHeart below reads
		// the reduced count.
		ProcessHealthCountDown ();
		setHeart (getHeart () - 1);
		setHeartUse (false);
		// A count of exactly 4 means the player was full before this spend, so recovery starts
		// from when the game began rather than from now. The timer is also restarted when the
		// previous period has already run out.
		if (getHeart () == 4) {
			PlayerPrefs.SetString ("countDownTime", PlayerPrefs.GetString ("GameStartTime"));
		} else if (CheckFinishCountDownRecover ()) {
			PlayerPrefs.SetString ("countDownTime", PlayerPrefs.GetString ("GameStartTime"));
		}
	}

	public static void SetAdsCountDownTime()
	{
		PlayerPrefs.SetString ("adsCountDown", System.DateTime.Now.ToBinary().ToString());
	}

	/**
	 * if get one health from world map
	 * */
	public static void ResetCountDownTimeRecover() 
	{
		// When no recovery start is stored, the fallback is now, so the new start becomes now plus
		// 30 minutes.
		string preTime = PlayerPrefs.GetString ("countDownTime", System.DateTime.Now.ToBinary ().ToString ());
		System.DateTime recoverStart = System.DateTime.FromBinary (System.Convert.ToInt64 (preTime));
		// Advances the stored recovery start by exactly one period rather than resetting it to
		// now, so any leftover minutes carry into the next heart.
		recoverStart += System.TimeSpan.FromMinutes (GlobalConstVariable.countDownCD);
		PlayerPrefs.SetString ("countDownTime", recoverStart.ToBinary ().ToString ());
	}

	/**
	 * judge whether the 30 minutes limit has finished
	 * */ 
	public static bool CheckFinishCountDownRecover()
	{
		string preTime = PlayerPrefs.GetString ("countDownTime", "none");
		if (preTime.Equals ("none"))
			return true;
		long periodStartBinary = System.Convert.ToInt64(preTime);
		System.DateTime periodStart = System.DateTime.FromBinary (periodStartBinary);
		// The stored value is the start of the current 30-minute recovery period, not its end. The
		// check is true once more than 30 minutes have passed since then.
		return (System.DateTime.Now.Subtract (periodStart).TotalSeconds > GlobalConstVariable.countDownCD * 60);
	}

	/// <summary>
	/// Processes the health count down.
	/// when get back to game
	/// </summary>
	public static void ProcessHealthCountDown()
	{
		// Each pass adds one heart and moves the recovery start forward by 30 minutes, so several
		// elapsed periods are credited in one call. For example, 65 minutes away with 2 hearts
		// gives two passes, ending at 4 hearts. The loop stops at 5 hearts or when less than 30
		// minutes remain since the moved start.
		while (M_GameData.CheckFinishCountDownRecover () && M_GameData.getHeart () < GlobalConstVariable.Max_heartNum) {
			M_GameData.setHeart (M_GameData.getHeart () + 1); 
			M_GameData.ResetCountDownTimeRecover ();
		}
	}

	/// <summary>
	/// 隐私开关
	/// </summary>
	public static void SetShowPrivacyAgreement(bool b)
	{
		PlayerPrefs.SetInt ("showPrivacyCanvas", b ? 1 : 0);
	}

	public static bool GetShowPrivacyAgreement()
	{
		return PlayerPrefs.GetInt ("showPrivacyCanvas") == 1 ? true : false;
	}
	/// <summary>
	/// 账号登陆开关
	/// </summary>
	public static void SetLogin(bool b)
	{
		PlayerPrefs.SetInt ("Login", b ? 1 : 0);
	}

	public static bool GetLogin()
	{
		return PlayerPrefs.GetInt ("Login") == 1 ? true : false;
	}
	
	/// <summary>
	/// 获得讯息
	/// </summary>
	public class MessageInfo
	{		
		public string Type;
		public string Name;
		public string FBID;
		public string ReQuestID;
		public string Message;
	}
	
	static ArrayList M_MapLevelData = new ArrayList();
	static ArrayList M_Messages = new ArrayList();

	public static void AddMessage(MessageInfo newMessage)
	{
		foreach(MessageInfo m in M_Messages)
		{          
			// Messages are de-duplicated by request ID, so a repeated ID is ignored.
			if(m.ReQuestID == newMessage.ReQuestID)
			{
				return;
			}
		}
		Debug.Log("<<<<<<<< 添加一条：  "+newMessage.Type + "  信息"+newMessage.Name+"/"+newMessage.FBID+"/"+newMessage.ReQuestID+"/"+newMessage.Message);
		M_Messages.Add(newMessage);
	} 
	public static void DeleteMessage(MessageInfo delMessage)
	{
		if(M_Messages.Contains(delMessage))
		{
			M_Messages.Remove(delMessage);
		}
	}
	public static ArrayList GetMessages()
	{
		return M_Messages;
	}

	/**
	* Read Data From XMl
	**/
	private static XMLNode node;
	public static void ReadMapLevelInfo()
	{
		TextAsset asset = Resources.Load("LevelRes/Maps/MapLevelInfo/MapLevelInfo") as TextAsset;
		XMLParser xml = new XMLParser();
		node = xml.Parse(asset.text);


		XMLNodeList tables = node.GetNodeList ("ROOT>0>table");
		for (int i = 0; i < tables.Count; i++) {
			XMLNode subNode = tables[i] as XMLNode;
			M_Functions.MapLevelData m_Info = new M_Functions.MapLevelData();
			// Missing attributes fall back to −1.
			m_Info.MapIndex = (M_FightMaps)subNode.getVal("@Index",-1);
			m_Info.MapName = subNode.getVal("@Map");
			m_Info.LevelIndex = subNode.getVal("@Level",-1);
			float x = subNode.getVal("@PosX",-1f);
			float y = subNode.getVal("@PosY",-1f);
			m_Info.LevelPos = new Vector2(x,y);
			M_MapLevelData.Add(m_Info);			
		}
	}

	public static M_Functions.MapLevelData ReadLevelInfo(int n)
	{		
		// Loaded lazily on first use. An empty result from the XML would reload it on every call.
		if(M_MapLevelData.Count < 1)
		{
			ReadMapLevelInfo();
		}
		// Levels are 1-based: n = 1 returns the first entry. n = 0 throws, and n past the count
		// returns null.
		if(n<=M_MapLevelData.Count)
		{
			return (M_Functions.MapLevelData)M_MapLevelData[n-1];
		}
		return null;
	}

	public static ArrayList ReadMapLevels(M_FightMaps MapIndex)
	{
		if(M_MapLevelData.Count < 1)
		{
			ReadMapLevelInfo();
		}
		ArrayList result = new ArrayList();
		for(int i = 0; i<M_MapLevelData.Count; i++)
		{
			if(((M_Functions.MapLevelData)M_MapLevelData[i]).MapIndex == MapIndex)
			{
				result.Add(M_MapLevelData[i]);
			}
		}
		return result;
	} 
}
