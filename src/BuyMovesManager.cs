/*
 * Runs the revive popup shown when a level is lost. It shows the level's goal progress and offers
 * three ways on: paying gold, watching a reward video, or closing. Start caches the buttons under
 * Scaler/Scaler/Background_Level and routes their clicks to OnButtonClick. It also prices the gold
 * revive from LevelManager.ReviveTime and hides the video button when it cannot be used. Each
 * choice that goes ahead sets isEnd and replays the _out tweens, and ClickAdsButton is a second
 * video path whose PlayerPrefs flag SetAdsBtnStatus reads to gray out adsButton.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonCode;

public class BuyMovesManager : MonoBehaviour
{
	[SerializeField]
	GameObject VideoNotReady;
	

	[SerializeField]
	private Tween[] _out;
	
	public GameObject Shop;
	GameObject Button_Ads;
	GameObject Button_Close;
	GameObject Button_PlayOn;

	Transform Goals;
	Transform GoalBoss;
	Transform BossBloods;

    [SerializeField]
    private Text Text_Desribe;
    [SerializeField]
    private Text Text_ReviveAds;
    [SerializeField]
    private Text Text_ReviveGolds;

    /// <summary>
    /// Default price; Start replaces it with the doubled price for the current revive count.
    /// </summary>
    int GoldNeeds = 80;

    [SerializeField]
    private GameObject adsButton;
    [SerializeField]
    Sprite[] buttonBackground;

	Transform m_transform;
	LevelManager m_levelManager;

    // Use this for initialization
    void Start()
    {
        // The banner opened here is hidden again in ui_destroy.
        AdsManager.GetInstance().ShowBannerAds();
        SetAdsBtnStatus();

        m_transform = transform.Find("Scaler").Find("Scaler");
		Transform Trans_Background = m_transform.Find("Background_Level");

		Button_Close = Trans_Background.Find("Button_Close").gameObject;
		Button_PlayOn = Trans_Background.Find("PlayOn").gameObject;
		Button_Ads = m_transform.Find("Background_Level").Find("Ads").gameObject;
        addListener(Button_Close);
        addListener(Button_PlayOn);
        addListener(Button_Ads);

		m_levelManager = LevelManager.Instance;

        // The price doubles with each revive already used: ReviveTime 0 gives 80 gold, 1 gives 160
        // and 2 gives 320.
        GoldNeeds = 80 * (int)Mathf.Pow(2, m_levelManager.ReviveTime);

        Button_PlayOn.transform.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = GoldNeeds.ToString();

        // The video option is dropped when a video revive was already used this level, when no
        // rewarded video is loaded, or when the stored game data says video revives are
        // unavailable.
        if (m_levelManager.isRevivedByAds || !Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true) || !M_GameData.GetIsReviveAdsAvailable())
        {
            Button_Ads.SetActive(false);
        }

		Goals = Trans_Background.Find("Goals");
		GoalBoss = Trans_Background.Find("GoalBoss");
		GoalBoss.gameObject.SetActive(false);

		UIHeadManager headManager = m_levelManager.m_UIHeadManager;

        M_Functions.LevelTarget target = new M_Functions.LevelTarget();
        target = headManager.GetLevelTarget(1);

        // Goal slots fill in order and stop at the first target whose NeedCount is 0. With targets
        // 1 and 2 set, Goal3 is hidden; with target 1 empty, the whole Goals row is hidden.
        if (target.NeedCount == 0)
        {
            Goals.gameObject.SetActive(false);
        }
        else
        {
            initTarget(Goals.Find("Goal1"), target);

            target = headManager.GetLevelTarget(2);

            if (target.NeedCount == 0)
            {
                Goals.Find("Goal2").gameObject.SetActive(false);
                Goals.Find("Goal3").gameObject.SetActive(false);
            }
            else
            {
                initTarget(Goals.Find("Goal2"), target);

                target = headManager.GetLevelTarget(3);

                if (target.NeedCount == 0)
                {
                    Goals.Find("Goal3").gameObject.SetActive(false);
                }
                else
                {
                    initTarget(Goals.Find("Goal3"), target);
                }
            }
        }

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PageRevive_Show);
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupShow.loaded);
    }
    /// <summary>
    /// Fills one goal slot with the target's sprite, its rotation and an own/need count such as
    /// 3/5.
    /// </summary>
    void initTarget(Transform target,M_Functions.LevelTarget targetInfo)
    {
        Image Image_Target = target.Find("Target").GetComponent<Image>();

        Image_Target.sprite = targetInfo.m_TargetSprite;
        Image_Target.SetNativeSize();
        Image_Target.transform.localRotation = targetInfo.ImageRotation;
    
        target.Find("Text_Count").GetComponent<Text>().text = targetInfo.OwnCount + "/" + targetInfo.NeedCount;
				
				// A met goal, such as 5/5 or 6/5, recolours its count and bar and hides the leak
				// image; an unmet goal hides the full image instead. Colour channels are 0–255
				// values scaled to 0–1.
				if(targetInfo.OwnCount >= targetInfo.NeedCount)
				{
					target.Find("Text_Count").GetComponent<Text>().color = new Color(1.0f/255*1, 1.0f/255*209, 1.0f/255*153);
					target.Find("Image").GetComponent<Image>().color = new Color(1.0f/255*110, 1.0f/255*220, 1.0f/255*21);
					target.Find("Image_Leak").gameObject.SetActive(false);

				}
				else
				{
					target.Find("Image_Full").gameObject.SetActive(false);
				}
    } 

    void addListener(GameObject m_obj)
    {
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

	/// <summary>
	/// Set once a choice commits, so OnButtonClick ignores every later click while the exit tweens
	/// play.
	/// </summary>
	bool isEnd = false;

    void OnButtonClick(GameObject go)
    {
		if(isEnd) return;
		
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
	
        if (go == Button_Close)
        {
			// Declining sets ReviveTime past M_Functions.MaxReviveTime, so M_GamePlay offers no
			// further revive and ends the level with the fail popup.
			m_levelManager.ReviveTime = 5;
			M_GamePlay.Instance.m_gameState = M_GameState.playing;
			isEnd = true;

            Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);

			foreach(Tween ease in _out)
			{
				ease.replay();
			}
        }
		else if(go == Button_PlayOn)
		{
			// Captured before Revive is called, so the analytics label uses the count at purchase
			// time, for example Revive0.
			int tReviveTimes = m_levelManager.ReviveTime;

			// With too little gold nothing happens and the popup stays open.
			if(M_GameData.GetPlayerGold() >= GoldNeeds)
			{
				M_GameData.AddPlayerGold(-GoldNeeds);

				Glb<Aux_UnityAndroid>.Inst.umengGoldCost("Revive" + tReviveTimes, 1, GoldNeeds);

				m_levelManager.Revive();
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Revive_Gold);
				isEnd = true;

				foreach(Tween ease in _out)
				{
					ease.replay();
				}
            }
		}
        else if (go == Button_Ads&&!Common_Expand.isTimeLock("button_ads",1))
        {
			if(Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true))
			{
				float tAdsTime = Vals.Inst._adsVideoAwardDelay;
				// A second lock, lasting Vals.Inst._adsVideoAwardDelay seconds, keeps repeated
				// taps from starting another video.
				if(Common_Expand.isTimeLock("ads",tAdsTime))
				{
					return;
				}
				M_GameData.ReviveAdsPlay();
                
                // If the reward callback runs more than once, this flag lets only the first run
                // revive and close the popup.
                bool hasAwarded = false;
                 
                System.Action callback = () =>
                {
                    if (hasAwarded) {
                        return;
                    }
                    m_levelManager.AdsRevive();
                    isEnd = true;
                    foreach (Tween ease in _out)
                    {
                        ease.replay();
                    }
                    hasAwarded = true;
                };

                AdsManager.GetInstance().ShowRewardAds(callback);
				
				Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Revive_Ads);
			}
			else
			{
				// With no video loaded, a separate not-ready notice is spawned and the popup
				// stays.
				Instantiate(VideoNotReady,Vector2.zero,Quaternion.identity);
				
			}
        }
    }

    /// <summary>
    /// Enables adsButton with sprite 0 only while a Reward ad is available and the stored ads4 flag
    /// is unset. Otherwise it shows sprite 1 and disables the button.
    /// </summary>
    void SetAdsBtnStatus()
    {
        if (AdsManager.GetInstance().HasAds("Reward") && !GetAdsHasPlayed())
        {
            adsButton.GetComponent<Image>().sprite = buttonBackground[0];
            adsButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            adsButton.GetComponent<Image>().sprite = buttonBackground[1];
            adsButton.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Sets the ads4 flag before the video plays, so the button stays disabled in later popups even
    /// if no reward arrives. The reward callback then revives once and refreshes the button.
    /// </summary>
    public void ClickAdsButton()
    {
        bool hasAwarded = false;
        SetAdsHasPlayed(true);
        System.Action callback = () =>
        {
            if (hasAwarded) {
                return;
            }
            m_levelManager.AdsRevive();
            isEnd = true;
            foreach (Tween ease in _out)
            {
                ease.replay();
            }
            hasAwarded = true;
            SetAdsBtnStatus();
        };
        AdsManager.GetInstance().ShowRewardAds(callback);
    }
    public void ui_destroy()
    {
        // The banner shown with the popup goes with it, whichever way the player continues.
        AdsManager.GetInstance().HideBannerAds();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Stored under a PlayerPrefs key built from the ads4 enum name, so the value persists between
    /// sessions.
    /// </summary>
    void SetAdsHasPlayed(bool b)
    {
        PlayerPrefs.SetInt("adsString" + AdsID.ads4.ToString(), b ? 1 : 0);
    }

    bool GetAdsHasPlayed()
    {
        return PlayerPrefs.GetInt("adsString" + AdsID.ads4.ToString(), 0) == 1 ? true : false;
    }
}
