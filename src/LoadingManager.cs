/*
 * Runs the scene-transition loading screen around a Spine skeleton. startLoading records which
 * screen is leaving and sets a guide tip. It plays "RC" on track 0, scales the current map or
 * level down, and fades the loading text and images in while dots cycle on the text. When "RC"
 * completes, state_End waits _stayTime, loops "XH" on track 1 and calls the load method of the
 * manager that matches the stored scene kind. endLoading later plays "TC", scales the scene back
 * and fades out; when "TC" completes, this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class LoadingManager : MonoBehaviour
{

	private string text_loading = "Loading";
	private string text_dot = "   ";
	private string text_progress = string.Empty;
    private int dotCount = 0;
    private string m_text = string.Empty;
	private SkeletonAnimation m_animation;
	private Text m_LoadingGuideText;
	private float OutTime = 0.2f;
	private float changeTime = 0.3f;
	/// <summary>
	/// Seconds state_End waits after "RC" finishes before it starts the scene load.
	/// </summary>
	[SerializeField]
	private float _stayTime = 1f;
	/// <summary>
	/// Seconds between dot steps in coAniText; at 0.25 the four dot counts cycle once per second.
	/// </summary>
	[SerializeField]
	private float _texAniInv = 0.25f;
    [SerializeField]
    private Text m_LoadText;
    [SerializeField]
    private Image _imgLoading;
    [SerializeField]
    private Image _imgLoadingShadow;
	private Color m_color_GuideText;
	private Color m_color;
	private M_LoadingSence m_loadingSence;
	/// <summary>
	/// Hidden from the Inspector and set by whichever screen opens the loader; state_End uses only
	/// the reference that matches m_loadingSence, so the others may stay null.
	/// </summary>
	[HideInInspector]
	public LevelStartCanvasManager m_popupManager;
	[HideInInspector]
	public PopupManager m_popupManager_Map;
	[HideInInspector]
	public PopupManager_Victory m_popupManager_Victory;
	[HideInInspector]
	public PopupManager_Fail m_popupManager_Fail;
	[HideInInspector]
	public TilteManager m_titleManager;
	[HideInInspector]
	public ExitLevelManager m_exitLevelManager;
	[HideInInspector]
	public DoorControl m_DoorControl;

	/// <summary>
	/// Set only by the three-argument startLoading and passed on in the Fail and Victory replay
	/// cases; otherwise it keeps its prior value, which is false on a new instance.
	/// </summary>
	private bool loadingArgument;

	// Use this for initialization
	void Start ()
	{
		this.gameObject.GetComponent<Canvas> ().worldCamera = Camera.main;
		// state_End is subscribed to Complete, so every finished track entry reaches it.
		m_animation = transform.Find ("Scaler").Find ("Loading").GetComponent<SkeletonAnimation> ();
		m_animation.state.Complete += state_End;
		// Replaces any serialized m_LoadText with the child found by path.
		m_LoadText = transform.Find ("Scaler").Find ("Text_Loading").GetComponent<Text> ();
		m_LoadText.text = LanguageManager.GetInstance ().GetGameText (LanguageText.PleaseWait) + "....";
		// GameLanguage.ZhongFanTi selects skin "YW" and any other language selects "ZW";
		// SetSlotsToSetupPose then applies the new skin's attachments.
		if (M_GameData.language == GameLanguage.ZhongFanTi)
			m_animation.skeleton.SetSkin ("YW");
		else
			m_animation.skeleton.SetSkin ("ZW");
		m_animation.skeleton.SetSlotsToSetupPose ();	
		Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
	}

	/// <summary>
	/// Finds and caches the skeleton on first use, so it also works if startLoading runs before
	/// Start.
	/// </summary>
	SkeletonAnimation skeletonAni{
		get{
			if (m_animation == null)
				m_animation = transform.Find ("Scaler").Find ("Loading").GetComponent<SkeletonAnimation> ();
			return m_animation;
		}
	}

	private void state_End (TrackEntry trackEntry)
	{
		// The entry's ToString is compared with animation names; any name other than "RC" or "TC"
		// falls through with no effect.
		string animationName = trackEntry.ToString ();
		if (animationName == "RC") {
			// Runs after _stayTime so the entry animation holds on screen before the load; track 1
			// keeps "XH" looping while the next scene loads.
			System.Action callback = () => {
                m_animation.state.SetAnimation(1, "XH", true);
                Debug.Log(m_loadingSence);
                switch (m_loadingSence)
                {
                    case M_LoadingSence.LoadingFromMap:
                        // Map loads clear challenge mode first; if no LevelStartCanvasManager was
                        // set, the map PopupManager's loadSence coroutine runs on this object
                        // instead.
                        M_GameData.isChallengeMod = false;
                        // The cloud map's popup has moved out and destroyed itself by now: its load runs here.
                        if (m_popupManager != null) m_popupManager.LoadLevelScene(); else StartCoroutine(m_popupManager_Map.loadSence());
                        break;
                    case M_LoadingSence.LoadingFromVictory:
                        m_popupManager_Victory.LoadLevelScene(false);
                        break;
                    case M_LoadingSence.LoadingFromFail:
                        m_popupManager_Fail.LoadLevelScene(loadingArgument);
                        break;
                    case M_LoadingSence.LoadingTitle:
                        m_titleManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingExitLevel:
                        m_exitLevelManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingFromVictory_Replay:
                        m_popupManager_Victory.LoadLevelScene(loadingArgument);
                        break;
                    case M_LoadingSence.LoadingStartExitLevel:
                        // Uses m_popupManager, the same reference as the map case, so it must be
                        // set for this kind.
                        m_popupManager.LoadExitLevelScene();
                        break;
                    case M_LoadingSence.LoadingFromChapter:
                        m_DoorControl.LoadLevelScene();
                        break;
                    default:
                        break;
                }
            };
            this.delayCall(callback, _stayTime);
		} else if (animationName == "TC") {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Overload for loads that need no extra flag; it leaves loadingArgument untouched.
	/// </summary>
	public void startLoading (M_LoadingSence m_sence, int loadingTipIndex)
	{
		m_loadingSence = m_sence;
		// Alpha is zeroed before ChangeSkinAndText, which copies it to the guide text, so both
		// texts start invisible.
		m_color = m_LoadText.color;
		m_color.a = 0;
		m_LoadText.color = m_color;
		changeTime = 0.3f;
		ChangeSkinAndText (loadingTipIndex);
        // Scaling is capped at one second while the fade uses the full length. For a 1.4 s "RC",
        // scaling takes 1 s and fading 1.4 s; for 0.6 s both take 0.6 s.
        float AnimationDurtation = Common_Expand.getDuration (skeletonAni.state, "RC");
		// On the map the view scales to Vals.Inst._changeSceneAniScale and the ad icon and banner
		// hide; in a level it scales to 0.7. endLoading scales back from the same values.
		if (MapsManager._inst != null)
		{
			MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
			Glb<Aux_UnityAndroid>.Inst.showAdIcon (false);
			Glb<Aux_UnityAndroid>.Inst.showAdBanner (false, true);
		}
		else if (LevelManager.Instance != null)
		{
			LevelManager.Instance.glbScaleAni(1f, 0.7f, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
		}
		StartCoroutine (coFadeImgAndText (0, 1, AnimationDurtation));
		StartCoroutine (coAniText ());
		// The native ad shows only when ads are enabled; endLoading hides it.
		if(M_GameData.GetIsPlayAds()){
			Glb<Aux_UnityAndroid>.Inst.showAdNative(-1,-1,-1,-1);
		}
	}

	/// <summary>
	/// Same steps as the other overload, plus storing the flag that the Fail and Victory replay
	/// loads receive.
	/// </summary>
	public void startLoading (M_LoadingSence m_sence,bool TorF, int loadingTipIndex)
	{
		this.loadingArgument = TorF;
		m_loadingSence = m_sence;
		m_color = m_LoadText.color;
		m_color.a = 0;
		m_LoadText.color = m_color;
		changeTime = 0.3f;
		ChangeSkinAndText (loadingTipIndex);
		float AnimationDurtation = Common_Expand.getDuration (skeletonAni.state, "RC");
		if (MapsManager._inst != null)
		{
			MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
			Glb<Aux_UnityAndroid>.Inst.showAdIcon (false);
			Glb<Aux_UnityAndroid>.Inst.showAdBanner (false, true);
		}
		else if (LevelManager.Instance != null)
		{
			LevelManager.Instance.glbScaleAni(1f, 0.7f, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
		}
		StartCoroutine (coFadeImgAndText (0, 1, AnimationDurtation));
		StartCoroutine (coAniText ());
		if(M_GameData.GetIsPlayAds()){
			Glb<Aux_UnityAndroid>.Inst.showAdNative(-1,-1,-1,-1);
		}
	}

	private void ChangeSkinAndText (int loadingTipIndex)
	{
		// Stores the index so endLoading picks the same tip; an index outside 0 to 11 stores 100,
		// which lands in endLoading's default case.
		M_GameData.SetLoadingIndex (loadingTipIndex);
		// Re-finds the skeleton so it is present even if this runs before Start.
		m_animation = transform.Find ("Scaler").Find ("Loading").GetComponent<SkeletonAnimation> ();
		m_LoadingGuideText = transform.Find ("Scaler").Find ("Text_Guide").GetComponent<Text> ();


		switch (loadingTipIndex) {
			case 0:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
				break;
			case 1:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
				break;
			case 2:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
				break;
			case 3:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
				break;
			case 4:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
				break;
			case 5:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
				break;
			case 6:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
				break;
			case 7:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
				break;
			case 8:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
				break;
			case 9:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
				break;
			case 10:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
				break;
			case 11:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
				break;
			default:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
				M_GameData.SetLoadingIndex (100);
				break;
		}
		m_LoadingGuideText.text = string.Empty;

		m_color_GuideText = m_LoadingGuideText.color;
		m_color_GuideText.a = m_color.a;
		m_LoadingGuideText.color = m_color_GuideText;

        // Plays "RC" once on track 0; its completion drives state_End.
        m_animation.state.SetAnimation (0, "RC", false);
	}

	public void endLoading ()
	{
		// Empties the object pool before the new scene shows.
		PoolMaster.GetInstance().PoolClear();
		Spine.Unity.SkeletonAnimation animetion = transform.Find ("Scaler").Find ("Loading").GetComponent<SkeletonAnimation> ();
		m_LoadingGuideText = transform.Find ("Scaler").Find ("Text_Guide").GetComponent<Text> ();
		// Reads the index stored by ChangeSkinAndText, which may be 100 from its default case.
		switch (M_GameData.GetLoadingIndex ()) {
			case 0:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
				break;
			case 1:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
				break;
			case 2:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
				break;
			case 3:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
				break;
			case 4:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
				break;
			case 5:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
				break;
			case 6:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
				break;
			case 7:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
				break;
			case 8:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
				break;
			case 9:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
				break;
			case 10:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
				break;
			case 11:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
				break;
			default:
				m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
				break;
		}
		m_LoadingGuideText.text = string.Empty;
		// Resets slots so attachments left by "RC" and "XH" don't carry into "TC".
		skeletonAni.skeleton.SetSlotsToSetupPose ();
		skeletonAni.state.SetAnimation (0, "TC", false);

		m_color_GuideText = m_LoadingGuideText.color;

		// Same one-second cap as startLoading, with scaling running from the loading values back
		// to 1.
		float AnimationDurtation = Common_Expand.getDuration (skeletonAni.state, "TC");
		if (MapsManager._inst != null) {
			MapsManager._inst.glbScaleAni (Vals.Inst._changeSceneAniScale, 1f, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
			// On the map the ad icon is placed by Vals.Inst._adIconRect and the banner returns
			// only if ads are enabled; in a level the background music stops instead.
			Rect m_rect = Vals.Inst._adIconRect;
			Glb<Aux_UnityAndroid>.Inst.showAdIcon (true, (int)m_rect.width, (int)m_rect.height, (int)m_rect.x, (int)m_rect.y);
			if (M_GameData.GetIsPlayAds ())
				Glb<Aux_UnityAndroid>.Inst.showAdBanner (true, false);
		} else if (LevelManager.Instance != null) {
			LevelManager.Instance.glbScaleAni (0.7f, 1f, (AnimationDurtation > 1 ? 1f : AnimationDurtation));
			Glb<CommonCode.SndMgr>.Inst.stopBgm();
		}

		// Fades the text and images out over the full "TC" length, then runs Common_Expand.gc and
		// hides the native ad.
		StartCoroutine (coFadeImgAndText (1, 0, AnimationDurtation));
		Common_Expand.gc ();
		Glb<Aux_UnityAndroid>.Inst.hideAdNative ();
	}

	/// <summary>
	/// Linear alpha ramp for the loading text and both images. Example: 0 to 1 over 0.5 s gives a
	/// speed of 2 per second, about 0.033 per frame at 60 fps. The last frame may overshoot, so the
	/// final assignment snaps to `to`; with a time of 0 the loop is skipped and alpha jumps
	/// straight to `to`.
	/// </summary>
	IEnumerator coFadeImgAndText (float from, float to, float time)
	{
	    Common_Expand.setAlpha(m_LoadText,from);
        Common_Expand.setAlpha(_imgLoading, from);
	    Common_Expand.setAlpha(_imgLoadingShadow, from);
        float dis = to - from;
		float speed = dis / time;
		
		while (time > 0) {
			from += speed * Time.deltaTime;
			time -= Time.deltaTime;
		    Common_Expand.setAlpha(m_LoadText, from);
		    Common_Expand.setAlpha(_imgLoading, from);
		    Common_Expand.setAlpha(_imgLoadingShadow, from);
            yield return null;
		}
	    Common_Expand.setAlpha(m_LoadText, to);
	    Common_Expand.setAlpha(_imgLoading, to);
	    Common_Expand.setAlpha(_imgLoadingShadow, to);
	}

	/// <summary>
	/// The base text gets seven dots, then 0 to 3 more at each _texAniInv step: 7, 8, 9, 10, then
	/// back to 7. The loop never exits and stops only when this GameObject is destroyed; until the
	/// first step, the text keeps the four dots set in Start.
	/// </summary>
	IEnumerator coAniText ()
	{
		string content = LanguageManager.GetInstance ().GetGameText (LanguageText.PleaseWait);
		string oriText = content + ".......";
		int dotNum = 0;
		while (true) {
			yield return new WaitForSeconds (_texAniInv);
			if (dotNum > 0) {
				System.Text.StringBuilder builder = new System.Text.StringBuilder ();
				builder.Append (oriText);
				for (int i = 0; i < dotNum; i++) {
					builder.Append ('.');
				}
				m_LoadText.text = builder.ToString ();
			} else {
				m_LoadText.text = oriText;
			}
			dotNum++;
			if (dotNum > 3)
				dotNum = 0;
		}
	}

}
