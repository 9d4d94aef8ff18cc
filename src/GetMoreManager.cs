/*
 * Drives the popup that restores hearts, either for gold or by watching a rewarded video. Start
 * finds the buttons under Scaler/Scaler, prices the gold refill from the current heart count, and
 * shows the ad button in one of three states: cooling down, ready, or hidden when no video is
 * available. OnButtonClick handles the close, refill and ad buttons, with isEnd blocking further
 * clicks once one of them finishes the dialog. A successful refill or ad reward leaves through
 * moveOut, which shrinks the panel toward the map header's heart and then destroys the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;//Unity5.0之后
using DG.Tweening;
using CommonCode;

public class GetMoreManager : MonoBehaviour {

	public GameObject VideoNotReady;
	public GameObject Shop;

	GameObject Button_Ads;
	GameObject Button_Close;
	GameObject Button_RefillLives;

	/// <summary>
	/// Gold price of a full refill. It is recomputed in Start whenever the refill button is shown.
	/// </summary>
	int GoldNeeds = 200;

	Transform m_transform;
	int CurrentHeart;

	int CDTimeInSeconds = 0;

	[SerializeField]
	Text Title;
	[SerializeField]
	Text MSG;
	[SerializeField]
	Text CDTimer;
	[SerializeField]
	Text Text_Golds;

	[SerializeField]
	GameObject CD_Mask;
	[SerializeField]
	GameObject CD_Ads;
	[SerializeField]
	GameObject Ads_Img;

	HeadInMap m_headInMap;

	bool isAdsCDing = false;
	bool isEnd = false;

	void Start()
	{
		m_transform = transform.Find("Scaler").Find("Scaler");

		Button_Close = m_transform.Find("Button_Close").gameObject;
		Button_RefillLives = m_transform.Find("Background_Level").Find("RefillLives").gameObject;
		Button_Ads = m_transform.Find("Background_Level").Find("AdsButton").gameObject;

		addListener(Button_Close);
		addListener(Button_RefillLives);
		addListener(Button_Ads);

		Button_RefillLives.transform.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = GoldNeeds.ToString();

		Common_Expand.SetFont(this);
		Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.GetMore);

		if(Application.loadedLevelName == "MapScene")
		{
			// m_headInMap stays null outside MapScene; the try/catch blocks below rely on that.
			m_headInMap = HeadInMap.Instance;
		}

		if (M_GameData.getHeart() > 4)
		{
			Button_RefillLives.SetActive(false);
		}
		else
		{
			Button_RefillLives.SetActive(true);
			CurrentHeart = M_GameData.getHeart();
			// Fewer hearts cost more: 0 hearts costs 200, 2 hearts costs 120, and 4 hearts costs
			// 40.
			GoldNeeds = 200 - CurrentHeart * 40;
			Text_Golds.text = GoldNeeds.ToString();
		}

		CDTimeInSeconds = M_GameData.GetRewardAdsCDTime (AdsCDType.Ads_AddHeart);
		// A positive remaining cooldown shows the timer overlay instead of the ad image, and
		// blocks ad clicks through isAdsCDing.
		if(CDTimeInSeconds > 0)
		{
			Button_Ads.SetActive(true);
			// With the refill button hidden, the ad button is moved to world x = 0 so it sits
			// alone in the centre.
			if(Button_RefillLives.activeSelf == false)
				Button_Ads.transform.position = new Vector2(0f, Button_Ads.transform.position.y);
			
			CD_Mask.SetActive (true);
			CD_Ads.SetActive (true);
			Ads_Img.SetActive (false);
			isAdsCDing = true;
			// Fill is the remaining fraction of the full cooldown; for example, 1800 s left of
			// 3600 s gives 0.5.
			CD_Mask.GetComponent<Image> ().fillAmount = (float)CDTimeInSeconds * 1.0f / M_Functions.AdsCDTimeInSeconds;
			CDTimer.text = M_Functions.IntToTimeType_Hour (CDTimeInSeconds);
			// Stopping by name before starting ensures only one countdown loop runs.
			StopCoroutine ("refreshAdsCDTime");
			StartCoroutine ("refreshAdsCDTime");

			if(M_GameData.getHeart() >= GlobalConstVariable.Max_heartNum)
			{
				MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.LifeFull);
			}
		}
		else
		{
			if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo (true))
			{
				Button_Ads.SetActive (true);

				if(Button_RefillLives.activeSelf == false)
					Button_Ads.transform.position = new Vector2(0f, Button_Ads.transform.position.y);

				if(M_GameData.getHeart() >= GlobalConstVariable.Max_heartNum)
				{
					MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.LifeFull);
				}
			}
			else
			{
				Button_Ads.SetActive(false);
				
				if(M_GameData.getHeart() < GlobalConstVariable.Max_heartNum){
					Button_RefillLives.SetActive(true);
					MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.RefillLives);
					Button_RefillLives.transform.position = new Vector2(0f, Button_RefillLives.transform.position.y);
				} else {
					MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.LifeFull);
				}
			}
		}
		
		UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
	}

	 IEnumerator refreshAdsCDTime()
	{
		// Ticks once per second, updating both the fill and the timer text until the remaining
		// time reaches 0.
		while (CDTimeInSeconds > 0)
		{
			yield return new WaitForSeconds(1f);
			CDTimeInSeconds --;
			CD_Mask.GetComponent<Image> ().fillAmount = (float)CDTimeInSeconds * 1.0f / M_Functions.AdsCDTimeInSeconds;
			CDTimer.text = M_Functions.IntToTimeType_Hour (CDTimeInSeconds);	
		}

		// The ad image fades in from transparent while the cooldown overlay fades out and is then
		// deactivated.
		Ads_Img.SetActive (true);
		Ads_Img.AddComponent <CanvasGroup>().DOFade (0, 0.3f).From ();
		CD_Mask.SetActive (false);
		CD_Ads.AddComponent <CanvasGroup>().DOFade (0, 0.3f).OnComplete (() => 
		                                                                 {
			CD_Ads.SetActive (false);
		});
		isAdsCDing = false;
		
		// Plays the button's click animation with null arguments to draw attention to the ad being
		// available again.
		Button_Ads.GetComponent<Aux_BtnAni>().ui_onClick (null,null);
	}

	/// <summary>
	/// 增加 触发器监听
	/// </summary>
	/// <param name="m_obj">M_object.</param>
	void addListener(GameObject m_obj)
	{
		// Assigning onClick replaces any earlier handler on that object rather than adding a
		// second one.
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}

	// 按钮press
	void OnButtonDown(GameObject go)
	{
	}

	// 按钮Click
	void OnButtonClick(GameObject go)
	{
		if(isEnd)	return;

		if(Application.loadedLevelName == "MapScene")
		{
			Glb<SndMgr>.Inst.playSnd (Vals.Inst._sndList._btnClick.loaded,-1,1);
		}
		else
		{
			Glb<SndMgr>.Inst.playSnd (Vals.Inst._sndList._btnClick.loaded,-1,1);
		}
		
		//关闭窗口
		if(go == Button_Close)
		{
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
		else if(go == Button_RefillLives)
		{
			// Not enough gold keeps the popup open and opens the shop instead.
			if(M_GameData.GetPlayerGold() >= GoldNeeds){
				M_GameData.AddPlayerGold (-GoldNeeds);
				Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Heart",1,GoldNeeds);
				// A refill always sets hearts to the maximum, whatever the current count is.
				M_GameData.setHeart(GlobalConstVariable.Max_heartNum);
				CurrentHeart = GlobalConstVariable.Max_heartNum;
				try
				{
					// m_headInMap is set only in MapScene; the empty catch lets this run in other
					// scenes too. The header shows the gold left and the new hearts.
					m_headInMap.refreshGold ();
					m_headInMap.checkTime ();
				}
				catch
				{}
				
				isEnd = true;
				moveOut();
			}
			else
			{
				Instantiate(Shop,Vector2.zero,Quaternion.identity);
			}
		}
		else if(go == Button_Ads)
		{
			// Clicks are ignored while the cooldown runs; after it, the "ads" time lock uses the
			// award delay to swallow repeated taps.
			if(isAdsCDing)	return;
			if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo (true))
			{
				
				float delayTime = Vals.Inst._adsVideoAwardDelay;
				if(Common_Expand.isTimeLock("ads",delayTime))	return;
				
				// Shared by both callbacks so that the reward, the cooldown reset and moveOut
				// happen only once, even if endFunc is reached both from the ad and from the
				// delayed call.
				bool hasAwarded = false;
				
				System.Action endFunc = () => {
					if(hasAwarded)
					{
						return;
					}
					M_GameData.resetRewardAdsCDTime (AdsCDType.Ads_AddHeart);
					
					M_GameData.AddHeart();
					
					moveOut();
					hasAwarded = true;
				};
				
				// Off iOS, closing the ad also schedules endFunc after the award delay, so the
				// reward is still given if the ad's own completion callback does not arrive.
				System.Action closeFunc = () => {
					if(!Glb<Aux_UnityAndroid>.Inst.Is4Ios)
					{
						Common_Expand.delayCall(this,endFunc,delayTime);
					}
				};

				Glb<Aux_UnityAndroid>.Inst.showAdVideo(closeFunc, endFunc,null);
			}
			else
			{
				Instantiate(VideoNotReady,Vector2.zero,Quaternion.identity);
			}
		}
	}
	
	void moveOut()
	{
		// The curtain is cleared so only the shrinking panel is seen leaving.
		transform.Find ("Scaler").Find ("Curtain").GetComponent<Image> ().color = Color.clear;
		try
		{
			// The move toward the heart icon only applies in MapScene; elsewhere the catch skips
			// it and the panel just shrinks in place.
			m_transform.DOMove (m_headInMap.GetHeartPos (), 0.5f);
		}
		catch
		{}
		
		m_transform.DOScale (0, 0.5f);
		// Scale and rotation share the 0.5 s duration, and completing the rotation destroys the
		// whole popup.
		m_transform.DORotate (Vector2.left, 0.5f).OnComplete(() => 
		                                                     {
			Destroy (gameObject);
		});
	}
}
