/*
 * Runs the title screen. Awake sets up the frame rate, game data, ads and the daily-task flag, and
 * Start picks the cover skin by language, sends analytics calls and hooks the cover animation.
 * When the "RC" animation ends or completes, a looping animation starts and the play and login
 * buttons appear. One press of play spawns a loading canvas that keeps a reference back to this
 * manager, through which LoadLevelScene later loads "MapScene" asynchronously. Login goes through
 * Quick_Android, and its result string arrives through LoginResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using CommonCode;
using System;

public class TilteManager : MonoBehaviour
{
    /// <summary>
    /// Being static, it outlives reloads of this scene, so exInit runs only on the first title
    /// visit of the process.
    /// </summary>
    private static bool _isOpenGame = true;

    private Transform m_transform;

    private AsyncOperation async;
	public  GameObject LoadingCanvas;

    private bool isFBLogined = false;

    [SerializeField]
    private Text Text_Infos;

    [SerializeField]
    private Text Text_Connect;

    [SerializeField]
    private Text Text_Guest;

    [SerializeField]
    private Text Text_Logout;

    [SerializeField]
    private Text Text_Play;

    [SerializeField]
    private SkeletonAnimation m_coverAnim;

	private bool isEnd = false;

	[SerializeField]
	private GameObject ExitApp;

    [SerializeField]
    private GameObject m_toast;

    [SerializeField]
    private GameObject m_FbLoginButton;

    [SerializeField]
    private GameObject m_FbLogoutButton;

    [SerializeField]
    private GameObject m_GuestButton;

    [SerializeField]
    private GameObject m_PlayButton;

    [SerializeField]
    private GameObject newPosition;

    [SerializeField]
    private GameObject privacyCanvas;

    [SerializeField]
    private GameObject LoginButton;

    [SerializeField]
    private GameObject LogOutButton;

    /// <summary>
    /// While true, Update ignores Escape; it is set when the exit popup opens.
    /// </summary>
    public bool isOpenPop = false;

    void Awake()
	{
        // Outside the Windows editor the frame rate is capped at 50 and logging is forced on.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            Application.targetFrameRate = 50;
            Debug.unityLogger.logEnabled = true;
        }
		PoolMaster instance = PoolMaster.GetInstance ();

        M_GameData.SetWinLevel(0);

		M_GameData.CheckFirstPlay();

        AdsManager.GetInstance().Initialize();

        // Local time since 1970 in seconds, divided by the refresh period, gives a period count;
        // if it exceeds the stored "todaysDate" count, a new period has begun and the daily-task
        // flag is cleared.
        int time = (int)((System.DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds / M_Functions.DailyTaskRefreshTimeInSeconds);
        if (time > PlayerPrefs.GetInt("todaysDate" ,0))
        {
            M_GameData.IfHasShowTaskToday = false;
        }
    }
	// Use this for initialization
	void Start () {
        int lan = M_GameData.language;

        // Language 0 uses the "ZW" skin; every other language uses "YW", hides the info text and
        // moves the play button to newPosition.
        if (lan == 0)
        {
            m_coverAnim.skeleton.SetSkin("ZW");
        }
        else
        {
            m_coverAnim.skeleton.SetSkin("YW");
            Text_Infos.gameObject.SetActive(false);
            m_PlayButton.transform.position = newPosition.transform.position;
        }

        m_coverAnim.skeleton.SetSlotsToSetupPose();
        M_GameData.CheckUnlockTools();
        m_transform = transform.Find("Scaler");
		m_PlayButton.SetActive (false);

        LoginButton.SetActive(false);



        
        GameSDKManager.GetInstance();
		MetaUnity.GetInstance ().invokeMeta (2097153, MetaUnity.JsonStr ("page", "main"));
		MetaUnity.GetInstance ().invokeMeta (5, string.Empty);
		MetaUnity.GetInstance ().invokeMeta (3145729, MetaUnity.JsonStr ("page", "main"));
		MetaUnity.GetInstance ().invokeMeta (4194306, string.Empty);
		MetaUnity.GetInstance ().invokeMeta (5242881, MetaUnity.JsonStr ("page", "main"));
		MetaUnity.GetInstance ().invokeMeta (1048580, MetaUnity.JsonStr ("page", "gift"));

        // End and Complete both route to state_End, and its name check reacts only to "RC".
        m_coverAnim.state.End += state_End;
        
		m_coverAnim.state.Complete += state_End;

		// Unlocks map pages from the last level as (level + 8) / 20 + 1 with integer division, and
		// the stored value only increases. For example, level 12 gives 20 / 20 + 1 = 2, and level
		// 11 gives 19 / 20 + 1 = 1.
		if ((M_GameData.getLastLevel () + 8)/20+1 > M_GameData.GetLockMap ()) {
			M_GameData.SetLockMap((M_GameData.getLastLevel () + 8)/20+1);
		}

		if(_isOpenGame){
			_isOpenGame = false;
			exInit();
		}
		
		M_GameData.resumeAudiostates();

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Cover);

	}

    void state_End(Spine.TrackEntry trackEntry)
    {
        // Compares the track entry's animation name; only "RC" starts track 2's looping "XH" and
        // shows the buttons.
        if (trackEntry.ToString() == "RC")
        {
            m_coverAnim.state.SetAnimation(2, "XH", true);
            m_PlayButton.SetActive(true);
            ShowLoginButton();
        }

    }

	//发行部友盟打点(从未玩过关卡的玩家进入游戏发送闯到第几关)
	private void exInit() 
	{
		// Sends level 1 only for players whose last level is 1 or lower.
		if (M_GameData.getLastLevel () <= 1) {
             Glb <Aux_UnityAndroid>.Inst.umengPlayerLevel(1);
		}
	}

    void Update()
	{
        if (!isOpenPop )
        {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // appExit is requested on every Escape, before the Chinese-version popup is
                // spawned.
                Glb <Aux_UnityAndroid>.Inst.appExit();

                if (M_Functions.isAdsSelfShow) {
                    M_Functions.isAdsSelfShow = false;
                    Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_QuitGameAfterAdsSelf);
                }

                if (M_Functions.IsVersion_CN)
                {
                    GameObject obj = Instantiate(ExitApp, Vector2.zero, Quaternion.identity) as GameObject;
                    obj.GetComponent<ExitAppManager>().m_title = this;
                    isOpenPop = true;
                }
			}
		}

    }


    public void OnButtonClick()
    {
        // isEnd is never reset here, so only the first press creates a loading canvas.
        if (isEnd) 
            return;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        loadLevel();
        isEnd = true;
        //问候语
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded);
    }

    private void loadLevel()
    {
        GameObject obj = Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity)as GameObject;

        // The loading canvas gets this manager as a reference, which lets it call LoadLevelScene
        // back.
        obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingTitle,M_Functions.RandomLoading);
        obj.GetComponent<LoadingManager>().m_titleManager = this;
        M_Functions.TitleTime++;
    }

	public void LoadLevelScene () {
		
		StartCoroutine (loadSence ());		
	}
	private IEnumerator loadSence(){
		async = Application.LoadLevelAsync ("MapScene");
		yield return async;
		
	}

    public void HideFBButton(bool isHide = true) {
        // True shows the logged-in layout (play and logout buttons plus a toast), and false shows
        // the login and guest buttons, each fading in over 0.6 s.
        if (isHide)
        {
            m_FbLoginButton.SetActive(false);
            m_GuestButton.SetActive(false);
            m_PlayButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_PlayButton, 0, 0.6f, Ease.Linear);
            m_FbLogoutButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FbLogoutButton, 0, 0.6f, Ease.Linear);
            ShowToast("Login successed!");
        }
        else
        {
            m_FbLoginButton.SetActive(true);
            m_GuestButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FbLoginButton, 0, 0.6f, Ease.Linear);
            MyDotweenAdd.FadeFrom(m_GuestButton, 0, 0.6f, Ease.Linear);
            m_PlayButton.SetActive(false);
            m_FbLogoutButton.SetActive(false);
        }
    }

    void ShowToast(string text) {
        GameObject obj = Instantiate(m_toast, Vector2.zero, Quaternion.identity) as GameObject;
        obj.GetComponent<GameToast>().SetText(text);
    }

    public void ClickLogin() {
        Debug.Log("start login");
        
        Glb<Quick_Android>.Inst.Login();

    }

    public void LoginCallBack() {
        LoginButton.SetActive(false);
    }

    //使LoginButton显示
    void ShowLoginButton()
    {
        LoginButton.SetActive(true);
    }

    public void ClickChangeAccount()
    {
        Glb<Quick_Android>.Inst.LogOut();

        // The stored login flag is cleared right after the logout request, without waiting for a
        // result.
        M_GameData.SetLogin(false);

       //显示登录按钮
        ShowLoginButton();

    }

    /// <summary>
    /// 登录返回失败或者成功途径
    /// </summary>
    /// <param name="result">成功或者失败字符串.</param>
    public void LoginResult(string result)
    {
        Debug.Log("执行了登录回调");
        // Any string other than "success", including an empty one, is treated as a failed login.
        switch (result)
        {
            case "success":
                Debug.Log("执行了成功");
                M_GameData.SetLogin(true);
                LoginCallBack();
                break;
            case "fail":
                Debug.Log("执行了失败");
                M_GameData.SetLogin(false);
                ShowLoginButton();
                break;
            default:
                Debug.Log("执行了默认");
                M_GameData.SetLogin(false);
                ShowLoginButton();
                break;
        }
    }


}
