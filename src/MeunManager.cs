/*
 * Runs the menu in the map and level scenes: a main button rotates the group holding the music,
 * sound and quit buttons, and in levels it also shows or hides the tool buttons. Start finds
 * children by name, wires their clicks to OnButtonClick, and in LevelScene registers with
 * LevelManager and binds tools. It then syncs the rotation, the audio icons and the volumes.
 * Escape or Quit returns to scene 0 from the map and otherwise opens an exit popup kept in
 * m_exitPop, which Escape closes again. toolUseGuide reuses the unlock count from CheckTools to
 * pick a stocked tool button and start its guide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MeunManager : MonoBehaviour
{
    private Transform m_buttons;//按钮的父物体
    private Transform m_transform;
    //道具按钮
    private GameObject Tool1, Tool2, Tool3, Tool4, Tool5;
    //其他操作按钮
    private GameObject MusicButton, AudioButton, QuitButton;
    [SerializeField]
    private GameObject mainMenu;
    //三个按钮打开或关闭的图片
    private Image MusicOn, MusicOff, AudioOn, AudioOff, Quit;
    private bool isStart = true;
    //判断是否是游戏界面
    private bool isInLevel;
    //退出确认弹窗
    public GameObject ExitLevelCanvas;
    //点击菜单按钮后是否缩进
    private bool isHide = true;
    private int[] m_toolList = new int[5];
    [SerializeField]
    private GameObject _btnAdMore;
    [SerializeField]
    private GameObject _btnTestWin;
    /// <summary>
    /// Refreshed from m_exitPop each time Escape is pressed outside the map.
    /// </summary>
    public bool isExitPopOpened;
    private ExitLevelManager m_exitPop;

    // Use this for initialization
    void Start()
    {
        m_transform = transform;
        // Children are looked up by name; a missing one makes the .gameObject access below throw.
        m_buttons = m_transform.Find("Buttons");

        MusicButton = m_buttons.Find("Music").gameObject;
        AudioButton = m_buttons.Find("Audio").gameObject;
        QuitButton = m_buttons.Find("Quit").gameObject;

        addListener(mainMenu);//点击 后弹出后面的三个按钮
        addListener(MusicButton);
        addListener(AudioButton);
        addListener(QuitButton);

        // Each button's own Image shows the on state and its child Image shows the off state.
        // CheckButtonState shows one of them by making the other clear.
        MusicOn = MusicButton.GetComponent<Image>();
        MusicOff = MusicButton.transform.Find("Image").GetComponent<Image>();

        AudioOn = AudioButton.GetComponent<Image>();
        AudioOff = AudioButton.transform.Find("Image").GetComponent<Image>();

        if (Application.loadedLevelName == "LevelScene")
        {
            // Tool1 to Tool5 are assigned only in CheckTools, so they stay null outside
            // LevelScene.
            isInLevel = true;
            LevelManager.Instance.m_MeunManager = this;
            CheckTools();
        }

        // With the default arguments, this only rotates the buttons to the closed position, since
        // isHide starts true and isClick is false.
        CheckButtonsHide();
        CheckButtonState();


        if (_btnTestWin != null)
            _btnTestWin.SetActive(false);

        if (_btnAdMore != null)
        {
            // The extra-ads button is shown only when the Android helper's hasAdMore is true.
            if (Glb<Aux_UnityAndroid>.Inst.hasAdMore())
                _btnAdMore.SetActive(true);
            else
                _btnAdMore.SetActive(false);
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // In the map, Escape hides the banner and icon ads and loads scene 0, the same as the
            // Quit button.
            if (Application.loadedLevelName == "MapScene")
            {
                Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                Glb<Aux_UnityAndroid>.Inst.showAdIcon(false);

                if (HeadInMap.Instance != null)
                    HeadInMap.Instance._adIconFrame.SetActive(false);

                Application.LoadLevel(0);
            }
            else
            {
                // The popup is open until its Close destroys it, whether Escape or Quit opened it.
                isExitPopOpened = m_exitPop != null;
                if (!isExitPopOpened)
                {
                    if (m_exitPop != null)
                        Destroy(m_exitPop.gameObject);

                    // The popup is created at the world origin with no rotation.
                    m_exitPop = Instantiate(ExitLevelCanvas, Vector2.zero, Quaternion.identity)
                        .GetComponent<ExitLevelManager>();
                }
                else
                {
                    if (m_exitPop != null)
                        m_exitPop.ui_btnClose();
                }
            }
        }
    }

    //检测可用的道具并设置跳转哪个 
    void CheckTools()
    {
        Transform m_tools = m_transform.Find("Tools");
        Tool1 = m_tools.Find("Tool1").gameObject;
        Tool2 = m_tools.Find("Tool2").gameObject;
        Tool3 = m_tools.Find("Tool3").gameObject;
        Tool4 = m_tools.Find("Tool4").gameObject;
        Tool5 = m_tools.Find("Tool5").gameObject;
        // The tool guide points 40 units above Tool5.
        LevelManager.Instance.m_toolGuidePos = Tool5.transform.position + Vector3.up * 40;

        // Unlocked tools fill the buttons from Tool3 leftward. A count of 1 or 2 binds the hammer
        // to Tool3. A count of 3 or 4 adds the broom on Tool3 and moves the hammer to Tool2. A
        // count of 5 binds the hammer, broom and magic cap to Tool1 to Tool3, and 0 hides them
        // all. Tool4 and Tool5 are hidden for every count from 0 to 5; any other count leaves all
        // five buttons active and unbound.
        switch (M_GameData.getToolUnlockNum())
        {
            case 5:
                Tool1.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.MagicCap);
                Tool4.SetActive(false);
                Tool5.SetActive(false);

                break;
            case 4:
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool4.SetActive(false);
                Tool1.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 3:
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool4.SetActive(false);
                Tool1.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 2:
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool2.SetActive(false);
                Tool1.SetActive(false);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 1:
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool5.SetActive(false);
                Tool4.SetActive(false);
                break;
            case 0:
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool3.SetActive(false);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
            default:
                break;
        }




    }

    //判断菜单按钮是否旋转，缩进，以及后面三个按钮是否要消失  用外部调用
    public void CheckButtonsHide(bool isClick = false, bool isReset = false)
    {
        // isReset forces the closed state before animating.
        if (isReset)
            isHide = true;
        if (isHide)
        {
            // Closed rests at 0 degrees and open at -179 around z, each tweened over 0.8 seconds.
            m_buttons.DORotate(Vector3.zero, 0.8f);
        }
        else
        {
            m_buttons.DORotate(new Vector3(0, 0, -179), 0.8f);
        }

        // Only clicks made in a level move the tools, and only Tool1 to Tool3, which open when the
        // menu opens.
        if (isClick && isInLevel)
        {
            Tool1.GetComponent<ToolManager>().HideOrShow(!isHide);
            Tool2.GetComponent<ToolManager>().HideOrShow(!isHide);
            Tool3.GetComponent<ToolManager>().HideOrShow(!isHide);
        }
    }

    //判断三个按钮上显示 打开或关闭的图标
    private void CheckButtonState()
    {
        // Reloads the saved flags before the icons and volumes are set from them.
        M_GameData.resumeAudiostates();

        if (M_GameData.getIsMusicOpen() == true)
        {
            MusicOff.color = Color.clear;
            MusicOn.color = Color.white;

            // With music on, the background track for the current scene restarts and volume 1 is
            // set in both the sound manager and M_GameData. With music off, the track stops and
            // both volumes are set to 0.
            if (Application.loadedLevelName == "MapScene")
            {
                Glb<CommonCode.SndMgr>.Inst.changeBgm("map", true, true);
            }
            else
            {
                Glb<CommonCode.SndMgr>.Inst.changeBgm("game", true, true);
            }
            Glb<CommonCode.SndMgr>.Inst.BgmVol = 1;
            M_GameData.musicVol = 1;
        }
        else
        {
            MusicOff.color = Color.white;
            MusicOn.color = Color.clear;

            if (Application.loadedLevelName == "MapScene")
            {
                Glb<CommonCode.SndMgr>.Inst.stopBgm(true);
            }
            else
            {
                Glb<CommonCode.SndMgr>.Inst.stopBgm(true);
            }
            Glb<CommonCode.SndMgr>.Inst.BgmVol = 0;
            M_GameData.musicVol = 0;
        }

        // Sound effects follow the same pattern through SndVol and audioVol, with no track to
        // start.
        if (M_GameData.getIsAudioOpen() == true)
        {
            AudioOff.color = Color.clear;
            AudioOn.color = Color.white;
            Glb<CommonCode.SndMgr>.Inst.SndVol = 1;
            M_GameData.audioVol = 1;
        }
        else
        {
            AudioOff.color = Color.white;
            AudioOn.color = Color.clear;
            Glb<CommonCode.SndMgr>.Inst.SndVol = 0;
            M_GameData.audioVol = 0;
        }
    }

    /// <summary>
    /// 给点击的物体添加监听
    /// </summary>
    /// <param name="m_obj"></param>
    void addListener(GameObject m_obj)
    {
        // The assignment replaces any earlier onClick on that object rather than adding to it.
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    /// <summary>
    /// 给点击的物体判断
    /// </summary>
    /// <param name="go"></param>
    private void OnButtonClick(GameObject go)
    {
        // Every click on any of the four buttons plays the click sound first.
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        if (go == mainMenu)
        {
            isHide = !isHide;
            CheckButtonsHide(true);

            // Outside the map, each opening click counts toward the interstitial ad; closing
            // clicks do not. Example: open, close, open raises the shared counter to 2. That
            // clears the ad-playing flag, shows the ad if ads are enabled and resets the counter
            // to 0.
            if (Application.loadedLevelName != "MapScene" && !isHide)
            {
                Vals._menuClickTimes++;
                if (Vals._menuClickTimes == 2)
                {
                    Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;

                    if (M_GameData.GetIsPlayAds())
                    {
                        Glb<Aux_UnityAndroid>.Inst.showAdInter("main");
                    }

                    Vals._menuClickTimes = 0;
                }
            }
        }

        if (go == AudioButton)
        {
            // Flips the saved flag, and CheckButtonState then reapplies the icons and volumes from
            // it.
            M_GameData.setIsAudioOpen(!M_GameData.isAudioOpen, true);
            CheckButtonState();
        }

        if (go == MusicButton)
        {
            M_GameData.setIsMusicOpen(!M_GameData.isMusicOpen, true);
            CheckButtonState();
        }

        if (go == QuitButton)
        {
            if (Application.loadedLevelName == "MapScene")
            {
                Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                Glb<Aux_UnityAndroid>.Inst.showAdIcon(false);

                if (HeadInMap.Instance != null)
                    HeadInMap.Instance._adIconFrame.SetActive(false);

                Application.LoadLevel(0);
            }
            else
            {
                // Kept in m_exitPop, so the back key closes this popup too.
                m_exitPop = Instantiate(ExitLevelCanvas, Vector2.zero, Quaternion.identity)
                    .GetComponent<ExitLevelManager>();
            }
        }
    }

    public void ui_btnAdMore()
    {
        Glb<Aux_UnityAndroid>.Inst.showAdMore();
    }

    public void ui_btnTestWin()
    {
        // Ends the level as a win through LevelManager.
        LevelManager.Instance.EndLevel("Win", true);
    }

    public void toolUseGuide()
    {
        int totalToolCount = 0;
        int unlockCount = M_GameData.getToolUnlockNum();
        if (unlockCount < 1)
        {
            return;
        }
        int[] toolCounts = new int[5];
        // Entry i is the i-th tool CheckTools binds: the hammer, the broom from unlock 3, the
        // magic cap at unlock 5.
        unlockCount = (unlockCount + 1) / 2;
        // unlockCount is now the number of tool buttons CheckTools binds: an unlock count of 1 or
        // 2 gives 1, 3 or 4 gives 2, and 5 gives 3.
        for (int i = 0; i < unlockCount; i++)
        {
            switch (i)
            {
                case 0:
                    toolCounts[i] = M_GameData.getToolCount(M_Tool_Type.Hammer);
                    break;
                case 1:
                    toolCounts[i] = M_GameData.getToolCount(M_Tool_Type.FlyBroom);
                    break;
                case 2:
                    toolCounts[i] = M_GameData.getToolCount(M_Tool_Type.MagicCap);
                    break;
                default:
                    break;
            }

            // totalToolCount is the total of all unlocked tools.
            totalToolCount += toolCounts[i];
        }

        // With nothing in stock, there is no tool to guide to.
        if (totalToolCount < 1)
        {
            return;
        }

        int randomIndex = M_Functions.RandomInt(120);
        // The random slot is used if it has stock; otherwise the loop keeps the last stocked slot.
        // Example: counts [2, 0] and a roll of 7 give 7 % 2 = 1, which is empty, so slot 0 is
        // chosen.
        if (toolCounts[randomIndex % unlockCount] > 0)
        {
            randomIndex = randomIndex % unlockCount;
        }
        else
        {
            for (int i = 0; i < unlockCount; i++)
            {
                if (toolCounts[i] > 0)
                {
                    randomIndex = i;
                }
            }
        }

        GameObject tool_obj = null;
        // Converts the tool index to a button, since CheckTools fills Tool3 leftwards.
        // Example: two tools with index 1 give 3-2+1 = 2, which is Tool3.
        switch (3 - unlockCount + randomIndex)
        {
            case 0:
                tool_obj = Tool1;
                break;
            case 1:
                tool_obj = Tool2;
                break;
            case 2:
                tool_obj = Tool3;
                break;
            case 3:
                tool_obj = Tool4;
                break;
            case 4:
                tool_obj = Tool5;
                break;
            default:
                break;
        }

        // GuideThisTool is reached only when the index mapped to a button.
        if (tool_obj != null)
        {
            tool_obj.GetComponent<ToolManager>().GuideThisTool();
        }
    }
}
