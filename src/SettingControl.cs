/*
 * Drives the settings menu. The settings button rotates a button group open or closed, and the
 * music and sound buttons flip saved flags, set mixer volumes and swap button sprites. ChangeState
 * swaps a button's image with its first child's image, so Start calls it once for each flag that
 * is on to match the stored state, and each toggle calls it once more.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 挂载在设置控制游戏物体上！
/// </summary>
public class SettingControl : MonoBehaviour
{
    [SerializeField]
    private Transform buttonGroup;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Button audioButton;
    [SerializeField]
    private Button exitButton;

    void Start ()
    {
        //按钮初始化状态
        if (M_GameData.getIsAudioOpen())
            ChangeState(audioButton);
        if (M_GameData.getIsMusicOpen())
            ChangeState(musicButton);
    }

    /// <summary>
    /// 点击设置按钮
    /// </summary>
    public void ClickSettingButton()
    {
        //测试流程时 禁用设置
        if (!MapSceneStatus.GetFinishAllEvents())
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // All four buttons stay disabled for the 0.8-second rotation so a tap cannot start a
        // second rotation midway. OnComplete re-enables them.
        this.GetComponent<Button>().interactable = false;
        musicButton.GetComponent<Button>().interactable = false;
        audioButton.GetComponent<Button>().interactable = false;
        exitButton.GetComponent<Button>().interactable = false;

        Vector3 v = Vector3.zero;
        // localRotation.z is a quaternion component, not an angle. At rest it is 0, so the group
        // rotates to -180°; there the quaternion z is -1, so the next tap rotates it back to 0.
        if (buttonGroup.localRotation.z == 0f){
            v = new Vector3(0, 0, -180);
        }
        buttonGroup.DOLocalRotate(v, 0.8f).OnComplete(() =>
        {
            this.GetComponent<Button>().interactable = true;
            musicButton.GetComponent<Button>().interactable = true;
            audioButton.GetComponent<Button>().interactable = true;
            exitButton.GetComponent<Button>().interactable = true;
        });
    }


    /// <summary>
    /// 点击音乐按钮
    /// </summary>
    public void ClickMusicButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        //改变按钮状态
        ChangeState(musicButton);

        // The flag is flipped before getIsMusicOpen is read, so the branch below sees the new
        // state.
        M_GameData.setIsMusicOpen(!M_GameData.isMusicOpen, true);
        // The music level follows the switch, as in the level's menu, so the settings panel shows it as it is.
        M_GameData.musicVol = Glb<CommonCode.SndMgr>.Inst.BgmVol = M_GameData.getIsMusicOpen() ? 1 : 0;
        if (M_GameData.getIsMusicOpen())
        {
            ///播放背景音乐 关卡 和 地图的背景音乐有区别
            if (UnityEngine.Application.loadedLevelName == "MapScene")
            {
                //播放地图的背景音乐
                Glb<CommonCode.SndMgr>.Inst.changeBgm("map");
            }
            else
            {
                // Outside the map scene, while isHarvest is true, turning music on leaves the
                // current track unchanged.
                if (!M_GamePlay.Instance.isHarvest)
                    Glb<CommonCode.SndMgr>.Inst.changeBgm("game");
            }
        }
        else
        {
            // Turning music off stops the background track outright, in addition to setting the
            // volume to 0.
            Glb<CommonCode.SndMgr>.Inst.stopBgm();
        }
            
    }

    /// <summary>
    /// 点击音频按钮
    /// </summary>
    public void ClikcAudioButton()
    {
        // ChangeState does not read the flag, so swapping before or after the flip, as the music
        // toggle does, gives the same result.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        //改变全局变量的值
        M_GameData.setIsAudioOpen(!M_GameData.isAudioOpen, true);

        ChangeState(audioButton);

        //音效的控制
        if (M_GameData.getIsAudioOpen())
        {
            Glb<CommonCode.SndMgr>.Inst.SndVol = 1.0f;
        }
        else
        {
            Glb<CommonCode.SndMgr>.Inst.SndVol = 0;
        }
        // audioVol mirrors the mixer and is always either 1 or 0.
        M_GameData.audioVol = Glb<CommonCode.SndMgr>.Inst.SndVol;
    }

    /// <summary>
    /// 点击退出按钮
    /// </summary>
    public void ClickExitButton()
    {
        // Only plays the click sound; nothing else happens on exit here.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    }

    /// <summary>
    /// Requires an Image on the button and on its first child. Calling it twice restores the
    /// original, so the shown sprite matches a flag only while each flag change pairs with exactly
    /// one call.
    /// </summary>
    void ChangeState(Button button)
    {
        Sprite sprite = button.GetComponent<Image>().sprite;
        button.GetComponent<Image>().sprite= button.transform.GetChild(0).GetComponent<Image>().sprite;
        button.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
    }
}
