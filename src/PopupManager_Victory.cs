using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CommonCode;

/// <summary>
/// Win popup. It reports statistics, lights the earned stars, then enables Next, which leads on to
/// the next level.
/// </summary>
public class PopupManager_Victory : MonoBehaviour {
  /// <summary>
  /// Static handle to the most recently awakened victory popup.
  /// </summary>
  public static PopupManager_Victory _inst;

  private GameObject Star1;
  private GameObject Star2;
  private GameObject Star3;
  private Transform Part_Level;
  private Transform m_transform;
  [SerializeField] Vector3 _starOffset;
  [SerializeField] Vector3 _starScale;

  private int m_level;
  private AsyncOperation async;
  bool _isLocked;

  [SerializeField] AudioClip _sndVictory;
  [SerializeField] GameObject _btnNext;


  [SerializeField] Text Text_Level;
  [SerializeField] Text Text_Next;
  [SerializeField] GameObject _uiOpenGift;
  [SerializeField] Image _curtain;
  AdsGiftPack resGift;

  float oriA;

  private void Awake()
  {
    _inst = this;
    // Next stays hidden until the star sequence finishes in coEndProcess.
    _btnNext.gameObject.SetActive(false);
  }

  void Start()
  {

    m_level = M_GameData.getMapLevel();

    bool isHardLevel = Common_Expand.isHardLevel(m_level);
    int isHard = M_Functions.BoolToInt(isHardLevel);
    int level = m_level + 1;//关卡从0开始，统计数据从1开始

    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.StartAppear);

    // UMEng
    Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Win);

    //闯关失败次数
    if (m_level < 91)
    {
      Glb<Aux_UnityAndroid>.Inst.GAEvent("LevelPass_FailTimes_Level_" + m_level, M_GameData.FailTimes);
      // Steps left at the win, minus the steps that were added during play.
      Glb<Aux_UnityAndroid>.Inst.GAEvent("LevelComplete_StepLeft_Level_" + m_level, LevelManager.Instance.m_StepLeft_Win - LevelManager.Instance.m_StepAdd);
    }

    M_GameData.FailTimes = 0;

    initCanvas();
    UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);

    Glb<SndMgr>.Inst.stopBgm(true);

    Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiLevelEnd.loaded);
    StartCoroutine(coEndProcess());

    M_GameData.SetLevelEnd(m_level, false);

  }




  IEnumerator coEndProcess(bool skipStar = false)
  {
    if (!skipStar)
    {
      // Star count comes from the in-level header, and one star is lit per count.
      int starCount = LevelManager.Instance.m_UIHeadManager.lightStar;
      yield return lightingAStar(starCount);
    }

    yield return new WaitForSeconds(0.3f);

    _btnNext.SetActive(true);
    // The click handler is attached only here, so Next cannot fire before the stars have been lit.
    _btnNext.onGui().click += ui_btnNext;
  }

  private void initCanvas()
  {
    m_transform = transform.Find("Scaler").Find("Scaler");
    Part_Level = m_transform.Find("Background_Level");
    Star1 = Part_Level.Find("Stars_lighting").Find("Star1").gameObject;
    Star2 = Part_Level.Find("Stars_lighting").Find("Star2").gameObject;
    Star3 = Part_Level.Find("Stars_lighting").Find("Star3").gameObject;
    Star1.GetComponent<Image>().enabled = false;
    Star2.GetComponent<Image>().enabled = false;
    Star3.GetComponent<Image>().enabled = false;

    InitLevelInfo();
  }

  IEnumerator lightingAStar(int n)
  {
    yield return new WaitForSeconds(0.2f);

    GameObject target = Star1;
    // Stars are lit 0.2s apart after a 0.2s lead-in. For example, n = 2 lights Star1 at 0.2s and
    // Star2 at 0.4s. Any count above 3 keeps placing stars on Star3.
    for (int i = 0; i < n; i++)
    {
      if (i == 1) { target = Star2; }
      else if (i == 2) { target = Star3; }

      GameObject m_star = ScoreManager.Instance.LightingAVictoryStar(Vector2.zero, target.transform.localRotation);

      m_star.GetComponent<EvaluateAnim>().setVictoryStar();
      // The star is parented first so that the offset and scale below apply relative to the slot.
      m_star.transform.parent = target.transform;
      m_star.GetComponent<RectTransform>().anchoredPosition = _starOffset;
      m_star.transform.localScale = _starScale;

      yield return new WaitForSeconds(0.2f);
    }
  }

  private void InitLevelInfo()
  {
    Text_Level.text = m_level.ToString();
    int score = LevelManager.Instance.m_scoreInLevel;
    string str_score = M_Functions.commafy(score);
  }

  public void ui_btnClose(GameObject sender, PointerEventData e)
  {
    if (_isLocked) return;
    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    _isLocked = true;
    loadLevel();
  }

  public void ui_btnNext(GameObject sender, PointerEventData e)
  {
    if (_isLocked) return;

    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    M_GamePlay.Instance.VictoryOut();
    M_GameData.UpdateHeart();

    // Next advances only when hearts remain or lives are unlimited. Otherwise nothing is locked,
    // and the button can be pressed again.
    if (M_GameData.getHeart() > 0 || M_GameData.IsLifeUnlimited())
    {
      // The next level is selected only while the last reached level is within the total level
      // count.
      if (M_GameData.getLastLevel() <= Vals.Inst._totalLevelCount)
      {
        M_GameData.setMapLevel_Next(m_level);
        M_GameData.setTurnNextLevel(true);
      }
      _isLocked = true;
      loadLevel();
    }
    else
    {
      Debug.Log("体力不足");
    }
  }

  public void ui_btnReplay(GameObject sender, PointerEventData e)
  {
    if (_isLocked) return;

    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    _isLocked = true;
    replay();
    _isLocked = true;
  }

  private void replay()
  {
    GameObject obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
    obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory_Replay, true, M_Functions.RandomLoading);
    obj.GetComponent<LoadingManager>().m_popupManager_Victory = this;
  }

  private void loadLevel()
  {
    GameObject obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
    obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory, M_Functions.RandomLoading);
    obj.GetComponent<LoadingManager>().m_popupManager_Victory = this;
  }

  public void LoadLevelScene(bool isReplay = false)
  {
    StartCoroutine(loadSence(isReplay));
  }

  IEnumerator loadSence(bool isReplay)
  {
    M_GameData.SetBackMode(BackMode.GameMode);
    string Name = "MapScene";
    if (isReplay)
    {
      Name = "LevelScene";
    }

    async = Application.LoadLevelAsync(Name);
    yield return async;
  }

  private void OnDestroy()
  {
    // Interstitials are considered only once the last reached level is 5 or higher.
    if(M_GameData.getLastLevel() < 5) {return;}

    if (AdsManager.GetInstance().HasAds("Interstitial"))
    {
      AdsManager.GetInstance().ShowInterstitialAds();
    }
  }
}
