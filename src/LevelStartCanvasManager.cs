/*
 * Shows the popup that opens before a level. It loads the level's map text from Resources and
 * parses its goal lines into pairs of element type and count. It then spawns one goal icon per
 * pair and one tool slot per fixed tool type, and scales the window in before playing the staged
 * start animation. Initialize must run first, because it fills targetList and toolList, which
 * Reset and the click handlers read. Both start and close ignore clicks until the MapSceneStatus
 * unlock flag is set again after SetToolArea clears it. Either path then hands this popup to a
 * loading canvas as its popup manager, or destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelStartCanvasManager : MonoBehaviour {
    [SerializeField]
    private Text title;
    [SerializeField]
    private GameObject window;
    [SerializeField]
    private Image shade;
    [SerializeField]
    private Transform TargetParent;
    [SerializeField]
    private GameObject TargetPrefab;
    [SerializeField]
    private Transform ToolParent;
    [SerializeField]
    private GameObject ToolPrefab;
    [SerializeField]
    private SpriteScriptableObject SpriteAsset;

    /// <summary>
    /// Goals parsed from the map file, where x holds the element type number and y the required
    /// count; ProcessTargetString never adds an entry whose type is 0.
    /// </summary>
    private List<Vector2> targetList = new List<Vector2>();
    /// <summary>
    /// One spawned tool slot per type, filled by SetToolArea; Dictionary.Add throws on a repeated
    /// key, so Initialize can run only once per instance.
    /// </summary>
    private Dictionary<M_ElementTool_Type, GameObject> toolList = new Dictionary<M_ElementTool_Type, GameObject>();
    /// <summary>
    /// Fixed order in which tool slots are spawned and in which ClickStartButton calls their exit
    /// animations.
    /// </summary>
    private List<M_ElementTool_Type> typeList = new List<M_ElementTool_Type>() { M_ElementTool_Type.oneColumnRow, M_ElementTool_Type.TL, M_ElementTool_Type.hexagram };

    public void Reset(M_ElementTool_Type m_type)
    {
        // Throws KeyNotFoundException for a type outside typeList, or when called before
        // Initialize has filled toolList.
        toolList[m_type].GetComponent<ToolControl>().Reset();
    }

    public void Initialize(int levelNum) {
        AdsManager.GetInstance().ShowBannerAds();
        M_GameData.m_PreItemUse.init(false);
        this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        SetTitle(levelNum);
        // ReadData must come before SetTargetArea, which only walks targetList and spawns nothing
        // if it is empty.
        ReadData(levelNum);
        SetTargetArea();
        SetToolArea();
        PlayerPrefs.SetInt("MapLevel", levelNum);
        // The window starts at zero scale and the tween below grows x and y to 1 over 0.3 s; the
        // staged start animation waits for that to finish.
        window.transform.localScale = new Vector3(0, 0, 0);
        ShadeAppear(0.3f);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
        DOTween.To(() => {
            return 0f;
        }, (val) => {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 1f, 0.3f).OnComplete(() => {
            this.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        });
    }

    private void SetTitle(int levelNum)
    {
        var levelText = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);
        // Only the level number is shown as the title.
        title.text = levelNum.ToString();
    }

    private void SetTargetArea() {
        foreach (var e in targetList)
        {
            GameObject target = GameObject.Instantiate(TargetPrefab, TargetParent);
            // Keeps the prefab's x and y but forces z to 0 so the icon lies on the canvas plane.
            target.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, 0);
            target.transform.localScale = Vector3.one;
            // The float type number is cast to int and then to ElementType, and that enum member's
            // name is the key looked up in SpriteAsset.
            target.GetComponentInChildren<Image>().sprite = SpriteAsset.getFieldValue(((ElementType)(int)e.x).ToString()) as Sprite;
            target.GetComponentInChildren<Image>().SetNativeSize();
            target.GetComponentInChildren<Text>().text = e.y.ToString();

            // The same Image object is registered in both the start and end animation lists, so it
            // animates in on open and out on close.
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInStartList(target.GetComponentInChildren<Image>().gameObject);
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInEndList(target.GetComponentInChildren<Image>().gameObject);
        }
    }

    private void SetToolArea()
    {
        // Clearing the flag makes ClickStartButton and ClickCloseButton ignore clicks until other
        // code sets it again; the unlocked-tool count restarts at 0.
        MapSceneStatus.SetFinishUnlockAnimation(false);

        MapSceneStatus.SetUnlockToolNum(0);
        foreach (var type in typeList) {
            GameObject tool = GameObject.Instantiate(ToolPrefab, ToolParent);
            tool.transform.localPosition = new Vector3(tool.transform.localPosition.x, tool.transform.localPosition.y, 0);
            tool.transform.localScale = new Vector3(1, 1, 1);
            tool.GetComponent<ToolControl>().Initialize(type);
            toolList.Add(type, tool);
        }
    }

    private void ReadData(int levelNum) {
        string path = "LevelRes/Maps/";
        string levelPath = string.Empty;
        // Resources.Load returns null when nothing exists at that path, and the as cast yields
        // null for a non-text asset, so the next line throws in either case.
        TextAsset textAsset = Resources.Load(path + levelPath + levelNum) as TextAsset;
        string srcData = textAsset.text;

        // The text is split on "\n" only, so a trailing "\r" from CRLF files stays on each line
        // until Trim removes it later; empty lines are dropped.
        string[] targetParts = srcData.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var item in targetParts)
        {
            // Only lines that start with CIN1, CIN2 or CIN3 become goals, and every other line is
            // ignored.
            if (item.StartsWith("CIN1"))
                ProcessTargetString(item, "CIN1");
            else if (item.StartsWith("CIN2"))
                ProcessTargetString(item, "CIN2");
            else if (item.StartsWith("CIN3"))
                ProcessTargetString(item, "CIN3");
        }
    }

    private void ProcessTargetString(string line, string target)
    {
        // Replace strips every occurrence of the tag, not only the prefix. For example, "CIN1
        // 3/20" becomes "3/20", splits into "3" and "20", and yields (3, 20). A non-numeric part
        // makes int.Parse throw, and a missing part throws IndexOutOfRangeException.
        string result = line.Replace(target, string.Empty).Trim();
        string[] matchParts = result.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
        Vector2 temp = new Vector2(int.Parse(matchParts[0]), int.Parse(matchParts[1]));
        if(temp.x != 0)
        targetList.Add(temp);
    }

    public void ClickStartButton() { //clicked start btn
        // Clicks are ignored until the unlock animation flag has been set again.
        if (!MapSceneStatus.GetFinishUnlockAnimation())
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // Only the Canvas is disabled; the object stays alive because the loading canvas is given
        // a reference to it below.
        this.gameObject.GetComponent<Canvas>().enabled = false;
        foreach (var type in typeList) {
            toolList[type].GetComponent<ToolControl>().AnimationExit();
        }
        AdsManager.GetInstance().HideBannerAds();
        ConsumeTool();
        GameObject loadingCanvas = null;
        // The replay scene uses the gameplay loading canvas prefab, and any other scene uses the
        // map's.
        if (Application.loadedLevelName == Config.Scenes_LevelReplay)
        {
            loadingCanvas = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
        }
        else {
            loadingCanvas = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity);
        }
        loadingCanvas.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromMap, M_Functions.RandomLoading);
        loadingCanvas.GetComponent<LoadingManager>().m_popupManager = this;
    }

    public void ConsumeTool() {
        // Every child of ToolParent must carry a ToolControl, or GetComponent returns null and the
        // call throws. Each chosen tool loses one use.
        for (int i = 0; i < ToolParent.transform.childCount; i++) {
            Transform child = ToolParent.transform.GetChild(i);
            if (child.gameObject.GetComponent<ToolControl>().CheckIsChoose()) {
                child.gameObject.GetComponent<ToolControl>().DecreaseNum(1);
            }
        }
    }

    public void LoadLevelScene() {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence() {
        // All tweens are killed before the scene switch so none keeps writing to objects the old
        // scene destroys.
        DOTween.KillAll();
        yield return SceneManager.LoadSceneAsync(Config.Scenes_LevelOut);
    }

    public void ClickCloseButton() {
        if (!MapSceneStatus.GetFinishUnlockAnimation())
            return;
        // The closing window takes no more clicks; the next one sets the flag up again.
        MapSceneStatus.SetFinishUnlockAnimation(false);

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        this.GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        // The shade fades during 0.3–0.6 s, and the window shrink below waits 0.3 s and then runs
        // for 0.3 s, so both end together.
        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(0.3f);
        }, 0.3f);

        DOTween.To(() => {
            return 1f;
        }, (val) => {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 0f, 0.3f).OnComplete(() => {
            AdsManager.GetInstance().HideBannerAds();
            // In the replay scene, closing goes through Exit and the loading canvas; elsewhere the
            // popup is simply destroyed.
            if (Application.loadedLevelName == Config.Scenes_LevelReplay)
            {
                Exit();
            }
            else {
                Destroy(this.gameObject);
            }
        }).SetDelay(0.3f);
    }

    public void Exit()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        loadLevel();
    }

    private void loadLevel()
    {
        // Task data buffered by TaskSystem is cleared before the loading canvas starts.
        TaskSystem.GetInstance().ClearTaskDataBuffer();
        GameObject loadingCanvas = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
        loadingCanvas.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingStartExitLevel, M_Functions.RandomLoading);
        loadingCanvas.GetComponent<LoadingManager>().m_popupManager = this;
    }

    public void LoadExitLevelScene() {
        StartCoroutine(loadExitSence());
    }
    IEnumerator loadExitSence() {
        DOTween.KillAll();
        // Back mode is set before "MapScene" is loaded by name.
        M_GameData.SetBackMode(BackMode.GameMode);
        yield return Application.LoadLevelAsync("MapScene");
    }
  
    private void ShadeAppear(float time)
    {
        // The peak alpha is 125/255 ≈ 0.49; the tween factor runs from 0 to 1, so the alpha rises
        // from 0 to about 0.49 while the RGB values stay as captured.
        float shadeAlphaValue = 125f / 255f;
        Color tempColor = shade.color;
        tempColor.a = 0f;
        shade.color = tempColor;
        DOTween.To(() => { return 0f; }, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 1f, time);
    }
    private void ShadeDisappear(float time)
    {
        float shadeAlphaValue = 125f / 255f;
        // The fade always starts from a factor of 1, whatever the current alpha is, so the alpha
        // goes from about 0.49 down to 0.
        Color tempColor = shade.color;
        DOTween.To(() => { return 1f; }, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0f, time);
    }
}
