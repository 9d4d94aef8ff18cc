/*
 * Runs the level-failed popup. Start records the failure (analytics, fail count, win level reset),
 * finds the UI parts and starts ShowAnim. After a short delay, ShowAnim plays the light and
 * character Spine animations. When the character's intro ends, it either shows an intact heart
 * (unlimited lives) or takes one heart, updates the recovery countdown and shows a broken heart,
 * then reveals the Try Again and Close buttons. OnButtonClick, guarded by isEnd, fades the popup
 * out and then opens a loading canvas, retries, or opens a heart purchase window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using CommonCode;
using System.Collections.Generic;

public class PopupManager_Fail : MonoBehaviour {
  [SerializeField] GameObject Button_Close;


  private GameObject Button_TryAgain;
  private Transform Part_Level;
  private Transform m_transform;
  [SerializeField] Text Text_TryAgain;
  [SerializeField] Text Text_Level;
  [SerializeField] SkeletonAnimation FailLight;
  [SerializeField] Transform LevelInfo;
  [SerializeField]
  private GameObject LightBgPrefab;
  [SerializeField]
  private Transform LightBgPos;
  [SerializeField]
  private SkeletonAnimation LoseMan;
  [SerializeField]
  private Image Curtain;

  [SerializeField]
  private GameObject purchaseHeartCanvasPrefab;

  private int m_level;
  private AsyncOperation async;
  /// <summary>
  /// Set to true once Close or a permitted retry starts, so later clicks return at once.
  /// </summary>
  private bool isEnd = false;
  private GameObject lightBg;
  private GameObject purchaseHeartCanvas;

  #region 體力界面

  [SerializeField]
  GameObject Go_Heart;

  [SerializeField]
  GameObject Go_Text;

  [SerializeField]
  GameObject Go_BrokeHeart;

  #endregion

  [SerializeField]
  private AnimationCurve m_moveCurve;

  private void Start()
  {
    // Read first because initCanvas and the heart logic both use m_level.
    m_level = M_GameData.getMapLevel ();

    M_GameData.SetWinLevel(0);

    Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Fail);

    // Counts consecutive failures; the victory popup reports this value and resets it to 0.
    M_GameData.FailTimes++;

    initCanvas();

    UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LevelFail);
    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Lose);

    string loseVoice = "mission failed";
    if (M_GameData.isChallengeMod)
    {
      loseVoice = "score is not enough";
    }
  }

  private void initCanvas()
  {
    // Transform.Find returns null for a missing child, so this path and the ones below must exist
    // in the prefab or the chained calls throw.
    m_transform = transform.Find("Scaler").Find ("Scaler");
    Part_Level = m_transform.Find("Background_Level");
    Button_TryAgain = Part_Level.Find("TryAgain").gameObject;
    InitLevelInfo();

    // Stars are cleared only when the failed level is the furthest one reached, e.g. failing level
    // 12 with last level 12 sets its stars to 0.
    if (m_level == M_GameData.getLastLevel())
    {
      M_GameData.setLevelStar(m_level, 0);
    }

    StartCoroutine(ShowAnim());
  }

  IEnumerator ShowAnim()
  {
    yield return new WaitForSeconds(0.5f);

    FailLight.gameObject.SetActive(true);
    // The "rc" entry plays once, and the looping "xh" is queued to follow it with no delay.
    FailLight.state.SetAnimation(0, "rc", false);
    FailLight.state.AddAnimation(0, "xh", true, 0);

    lightBg = Instantiate(LightBgPrefab, LightBgPos);
    lightBg.transform.localPosition = Vector3.zero;


    LoseMan.gameObject.SetActive(true);
    // Heart bookkeeping and button reveal wait until the one-shot "lose_RC2" clip completes.
    LoseMan.state.SetAnimation(0, "lose_RC2", false).Complete += (TrackEntry state) =>
    {
      // An unlimited-health period whose countdown has finished is switched off first, so it
      // cannot spare a heart.
      if (M_GameData.CheckFinishCountDownUnlimitedHealth())
      {
        M_GameData.SetUnlimitedHealth(false);
      }

      if (M_GameData.GetUnlimitedHealth() || M_GameData.IsLifeUnlimited())
      {
        Go_Heart.transform.parent.gameObject.SetActive(true);
        Go_Heart.SetActive(true);
        Go_Text.SetActive(false);
        Go_BrokeHeart.SetActive(false);
      }
      else
      {
        M_GameData.ProcessHealthCountDown();
        // Exactly one heart is spent per failure.
        M_GameData.setHeart(M_GameData.getHeart() - 1);
        M_GameData.setHeartUse(false);
        // The recovery countdown restarts when this deduction leaves 4 hearts, e.g. 5 to 4, or
        // when the previous countdown had already finished.
        if (M_GameData.getHeart() == 4)
        {
          M_GameData.SetCountDownTimeRecover();
        }
        else if (M_GameData.CheckFinishCountDownRecover())
        {
          M_GameData.SetCountDownTimeRecover();
        }

        M_GameData.SetLevelEnd(m_level, true);

        Go_Heart.transform.parent.gameObject.SetActive(true);
        Go_Heart.SetActive(false);
        Go_BrokeHeart.SetActive(true);
        Go_Text.SetActive(true);
      }

      Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
      // With From(), the heart panel slides up from local Y -100 to its placed position while
      // fading in over 0.2 s.
      Go_Heart.transform.parent.DOLocalMoveY(-100f, 0.6f).From().OnComplete(() =>
        {
          // For a broken heart, the left half tilts 30 degrees before the buttons appear;
          // otherwise they appear as soon as the slide ends.
          if (Go_BrokeHeart.activeSelf)
          {
            Go_BrokeHeart.transform.Find("LeftHeart").DOLocalRotate(new Vector3(0, 0, 30), 0.3f).OnComplete(() =>
              {
                Button_TryAgain.SetActive(true);
                Button_Close.SetActive(true);
              });
          }
          else
          {
            Button_TryAgain.SetActive(true);
            Button_Close.SetActive(true);
          }
        });
    };

    LoseMan.state.AddAnimation(0, "lose_XH", true, 0f);

  }

  private void InitLevelInfo()
  {
    Text_Level.text = m_level.ToString();
  }

  public void OnButtonClick(string name)
  {
    if (isEnd)
      return;

    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    if (name == "Button_Close")
    {
      isEnd = true;

      lightBg.GetComponent<ParticleSystem>().Stop();
      FailLight.state.SetAnimation(0, "tc", false);
      Button_TryAgain.GetComponent<CanvasGroup>().DOFade(0, 0.6f);
      LevelInfo.DOScale(0, 0.6f);
      Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 0.6f);

      // Staggered exit: the curtain fades at 0.2 s and the loading canvas opens at 0.4 s, while
      // the 0.6 s fades are still running.
      Common_Expand.delayCall(this, () =>
        {
          Curtain.DOFade(0, 0.4f);
        }, 0.2f);

      Common_Expand.delayCall(this, () =>
        {
          loadLevel(false);
        }, 0.4f);

      LoseMan.state.SetAnimation(0, "lose_TC", false);
    }
    else if (name == "TryAgain")
    {
      if (M_GameData.CheckFinishCountDownUnlimitedHealth())
      {
        M_GameData.SetUnlimitedHealth(false);
      }
      // Retry is allowed with at least one heart or with either form of unlimited life.
      if (M_GameData.getHeart() > 0 || M_GameData.GetUnlimitedHealth() || M_GameData.IsLifeUnlimited())
      {
        isEnd = true;

        lightBg.GetComponent<ParticleSystem>().Stop();
        FailLight.state.SetAnimation(0, "tc", false);
        LoseMan.state.SetAnimation(0, "lose_FH", false);
        Button_TryAgain.GetComponent<CanvasGroup>().DOFade(0, 0.6f);
        LevelInfo.DOScale(0, 0.6f);
        Common_Expand.delayCall(this, () =>
          {
            Curtain.DOFade(0, 0.4f);
          }, 0.2f);
        Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 0.6f);

        Common_Expand.delayCall(this, () =>
          {
            // Destroy takes effect at the end of the frame, so the start popup call below still
            // runs.
            Destroy(gameObject);
            M_GamePlay.Instance.OpenPopupStart();
          }, 0.5f);
      }
      else if (purchaseHeartCanvas == null)
      {
        // With no lives left, the purchase window opens instead, one at a time. isEnd stays
        // false, so retry can be pressed again once it has closed.
        purchaseHeartCanvas = Instantiate(purchaseHeartCanvasPrefab, Vector2.zero, Quaternion.identity);
        purchaseHeartCanvas.GetComponent<PurchaseHealthCanvasManager>().Initialize();
      }

    }
  }

  private void loadLevel(bool isReplay)
  {
    GameObject obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
    obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromFail, isReplay, M_Functions.RandomLoading);
    // Passes this popup to the loading manager that was just created.
    obj.GetComponent<LoadingManager>().m_popupManager_Fail = this;
  }

  public void LoadLevelScene(bool isReplay)
  {
    StartCoroutine(loadSence(isReplay));
  }

  IEnumerator loadSence(bool isReplay)
  {
    M_GameData.SetBackMode(BackMode.GameMode);
    string Name = "MapScene";
    // The Close path passes false, so it returns to MapScene; true loads LevelScene.
    if (isReplay)
    {
      Name = "LevelScene";
    }
    async = Application.LoadLevelAsync(Name);
    // The coroutine waits until the async scene load finishes.
    yield return async;
  }

  private void OnDestroy()
  {
    // No interstitial while the furthest level reached is below 5, e.g. 3.
    if(M_GameData.getLastLevel() < 5) {return;}

    if (AdsManager.GetInstance().HasAds("Interstitial"))
    {
      AdsManager.GetInstance().ShowInterstitialAds();
    }
  }
}
