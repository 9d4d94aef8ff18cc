/*
 * Runs a settings popup. Initilization copies the stored language and the two volumes into the
 * dropdown and sliders, points the canvas at the main camera, opens the window and shows a banner
 * ad. Opening tweens the window for 0.3 s from appearPoint to its laid-out position while a shade
 * fades in. The slider and dropdown callbacks write straight back to M_GameData and the sound
 * manager. ClickCloseButton reverses the opening after a 0.3 s delay, then destroys the whole
 * object, so a closed popup cannot be shown again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingCanvasManager : MonoBehaviour
{
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider audioSlider;
    [SerializeField] private Dropdown dropDown;
    [SerializeField] private GameObject appearPoint;
    [SerializeField] private GameObject window;
    [SerializeField] private Image shade;

    private float shadeAlphaValue = 0.49019608f; //125/255

    public void Initilization()
    {
        // M_GameData.language is used as an index into options, so it must lie within the
        // dropdown's option count.
        dropDown.captionText.text = dropDown.options[M_GameData.language].text;
        dropDown.value = M_GameData.language;
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        musicSlider.value = M_GameData.musicVol;
        audioSlider.value = M_GameData.audioVol;
        Show();
        AdsManager.GetInstance().ShowBannerAds();
    }

    public void Show()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
        // The window's scene position is read before the window is moved, so the editor layout
        // decides where the window lands.
        Vector3 destination = window.transform.localPosition;
        Vector3 start = appearPoint.transform.localPosition;
        window.transform.localPosition = start;
        window.transform.localScale = Vector3.zero;
        ShadeAppear(0.3f);
        // Tweens a factor from 0 to 1 over 0.3 s that sets both position and size; at 0.5 the
        // window is halfway from appearPoint and at half scale. Z scale is held at 0.
        DOTween.To(
            () => { return 0.0f; }, (val) =>
            {
                Vector3 distance = destination - start;
                Vector3 tempPos = start + distance * val;
                window.transform.localPosition = tempPos;
                window.transform.localScale = new Vector3(val, val, 0.0f);

            }, 1.0f, 0.3f).OnComplete(() =>
            {
                // Child animations start only once the window has fully arrived.
                GetComponent<AnimationPlayOrder>().PlayStartAnimation();
            });
    }

    public void ClickDropDown()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    }

    public void ClickOption()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
    }

    public void ChangeValue()
    {
        // The selected dropdown index becomes the stored language, the same index that
        // Initilization reads back.
        M_GameData.language = dropDown.value;
        LanguageManager.GetInstance().ChangeLanguage();
    }

    public void ClickCloseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        Vector3 destination = appearPoint.transform.localPosition;
        Vector3 start = window.transform.localPosition;

        // The pop sound and the shade fade both wait 0.3 s, matching the SetDelay on the shrink
        // tween, which leaves time for PlayEndAnimation to run first.
        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);
        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(0.3f);
        }, 0.3f);
        DOTween.To(
        () => { return 0.0f; }, (val) =>
        {
            Vector3 distance = destination - start;
            Vector3 tempPos = start + distance * val;
            window.transform.localPosition = tempPos;
            window.transform.localScale = new Vector3(1.0f - val, 1.0f - val, 0.0f);

        }, 1.0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            AdsManager.GetInstance().HideBannerAds();
            Destroy(gameObject);

        });
    }

    /// <summary>
    /// 滑動音樂按鈕改變大小
    /// </summary>
    public void SlideMusicButton()
    {
        M_GameData.musicVol = musicSlider.value;
        Glb<CommonCode.SndMgr>.Inst.BgmVol = musicSlider.value;
        // A value of exactly 0 counts as music off; any other value turns it on.
        if (musicSlider.value == 0.0f)
        {
            M_GameData.setIsMusicOpen(false, true);
        }
        else
        {
            M_GameData.setIsMusicOpen(true, true);
        }
        if (M_GameData.getIsMusicOpen())
        {
            if (Application.loadedLevelName == "MapScene")
            {
                // The scene is identified by its name: MapScene gets "map", and any other scene
                // gets "game".
                Glb<CommonCode.SndMgr>.Inst.changeBgm("map", true, true, false);
            }
            else
            {
                // Outside MapScene this needs M_GamePlay.Instance to exist; while isHarvest is
                // set, no track is started and only the volume changes.
                if (!M_GamePlay.Instance.isHarvest)
                {
                    Glb<CommonCode.SndMgr>.Inst.changeBgm("game", true, true, false);
                }

            }

        }
        else
        {
            Glb<CommonCode.SndMgr>.Inst.stopBgm(true);
        }
    }
    /// <summary>
    /// 滑動音效按鈕改變大小
    /// </summary>
    public void SlideAudioButton()
    {
        M_GameData.audioVol = audioSlider.value;
        Glb<CommonCode.SndMgr>.Inst.SndVol = M_GameData.audioVol;
        // Same zero-means-off rule as music, but nothing needs to be restarted.
        if (audioSlider.value == 0.0f)
        {
            M_GameData.setIsAudioOpen(false, true);
        }
        else
        {
            M_GameData.setIsAudioOpen(true, true);
        }
    }

    /// <summary>
    /// Alpha rises from 0 to about 125/255 over time seconds: the tweened factor multiplies the
    /// target alpha, so halfway gives about 0.245.
    /// </summary>
    private void ShadeAppear(float time)
    {
        float shadeAlphaValue = 0.49019608f;
        Color tempColor = shade.color;
        tempColor.a = 0.0f;
        shade.color = tempColor;
        DOTween.To(
            () => { return 0.0f; }, (val) =>
            {
                tempColor.a = val * shadeAlphaValue;
                shade.color = tempColor;
            }, 1.0f, time);
    }

    private void ShadeDisappear(float time)
    {
        float shadeAlphaValue = 0.49019608f;
        Color tempColor = shade.color;
        // Always starts from the full shade alpha rather than the current one, then fades to 0.
        DOTween.To(
            () => { return 1.0f; }, (val) =>
            {
                tempColor.a = val * shadeAlphaValue;
                shade.color = tempColor;
            }, 0.0f, time);
    }
}
