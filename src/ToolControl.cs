/*
 * Drives one pre-level tool button. Initialize must run first: it stores the tool type, sets the
 * icon and caches the lock object's SkeletonAnimation. It then compares M_GameData's last level
 * with the tool's threshold and either plays the looping lock animation or the one-time unlock
 * animation, or shows the stored count. MapSceneStatus counts settled tools and holds the flag
 * that ClickSelf and ClickPlus wait for, PlayerPrefs remembers which unlock animations have
 * played, and M_GameData.m_PreItemUse holds each tool's selection.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ToolControl : MonoBehaviour
{

    [SerializeField]
    Image icon;
    [SerializeField]
    GameObject frame;
    [SerializeField]
    GameObject point;
    [SerializeField]
    GameObject plus;
    [SerializeField]
    GameObject check;
    [SerializeField]
    GameObject number;
    [SerializeField]
    GameObject lockAnimation;
    [SerializeField]
    GameObject PurchaseToolCanvasPrefab;

    [SerializeField]
    SpriteScriptableObject SpriteAsset; // old version- for enhancement use
    M_ElementTool_Type m_type;
    bool playingAnimation;
    SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Last-level thresholds in oneColumnRow, TL, hexagram order; a last level of 9 unlocks the
    /// first two but not hexagram.
    /// </summary>
    protected int[] toolLevel = { 5, 9, 13};
    const int defaultToolNum = 2;
    const float defaultToolScale = 0.5f;
    /// <summary>
    /// Appended to the type's int value, giving a PlayerPrefs key such as "1_ToolLock" for a type
    /// whose value is 1.
    /// </summary>
    const string toolLock = "_ToolLock";

    public void Reset()
    {
        gameObject.GetComponent<Button>().interactable = true;
        ShowNumberOrPlus();
    }
    public M_ElementTool_Type GetElementToolType()
    {
        return m_type;
    }
    public void Initialize(M_ElementTool_Type type)
    {
        m_type = type;
        SetIcon();
        frame.SetActive(false);
        ChangeToolStatus(ToolStatus.none);
        skeletonAnimation = lockAnimation.GetComponent<SkeletonAnimation>();

        // A locked tool, or an unlocked one whose animation already played, counts as settled now;
        // a tool playing its unlock animation is not counted and sets the finish flag itself when
        // the animation completes.
        if (CheckUnlock())
        {
            if (!GetPlayedUnlockAnimation())
            {
                PlayUnlockAnimation();
            }
            else
            {
                lockAnimation.SetActive(false);
                ShowNumberOrPlus();
                MapSceneStatus.SetUnlockToolNum(MapSceneStatus.GetUnlockToolNum() + 1);
            }
        }
        else
        {
            gameObject.GetComponent<Button>().interactable = false;
            PlayLockAnimation();
            MapSceneStatus.SetUnlockToolNum(MapSceneStatus.GetUnlockToolNum() + 1);
        }

        // Only an exact count of 3 sets the flag here.
        if (MapSceneStatus.GetUnlockToolNum() == 3)
        {
            // when all the tools have been unlocked
            MapSceneStatus.SetFinishUnlockAnimation(true);
        }
    }


    /// <summary>
    /// The check and none cases leave number and plus as they were.
    /// </summary>
    void ChangeToolStatus(ToolStatus s)
    {
        switch (s)
        {
            case ToolStatus.check:
                check.SetActive(true);
                point.SetActive(false);
                break;

            case ToolStatus.number:
                check.SetActive(false);
                point.SetActive(true);
                number.SetActive(true);
                plus.SetActive(false);
                break;
            case ToolStatus.plus:
                check.SetActive(false);
                point.SetActive(true);
                number.SetActive(false);
                plus.SetActive(true);
                break;
            default:
                check.SetActive(false);
                point.SetActive(false);
                break;
        }
    }

    void SetIcon()
    {
        switch (m_type)
        {
            case M_ElementTool_Type.oneColumnRow:
                icon.sprite = SpriteAsset.getFieldValue(ElementType.anyRowColumnBomb.ToString()) as Sprite;
                break;
            case M_ElementTool_Type.TL:
                icon.sprite = SpriteAsset.getFieldValue(ElementType.TLBomb.ToString()) as Sprite;
                break;
            case M_ElementTool_Type.hexagram:
                icon.sprite = SpriteAsset.getFieldValue(ElementType.fiveBomb.ToString()) as Sprite;
                break;
            default:
                break;
        }

        // The size is reset even when the type matches no case and the sprite is left unchanged;
        // scale z is 0.
        icon.SetNativeSize();
        icon.gameObject.transform.localScale = new Vector3(defaultToolScale, defaultToolScale, 0f);
    }

    bool CheckUnlock()
    {
        // Each type checks only its own threshold, so a type outside these three stays locked.
        if (M_GameData.getLastLevel() >= toolLevel[0] && m_type == M_ElementTool_Type.oneColumnRow)
        { return true; }
        else if (M_GameData.getLastLevel() >= toolLevel[1] && m_type == M_ElementTool_Type.TL)
        { return true; }
        else if (M_GameData.getLastLevel() >= toolLevel[2] && m_type == M_ElementTool_Type.hexagram)
        { return true; }
        return false;
    }

    bool GetPlayedUnlockAnimation()
    {
        // An absent key reads as 0, so an animation counts as unplayed until
        // SetPlayedUnlockAnimation stores 1.
        return PlayerPrefs.GetInt((int)m_type + toolLock, 0) == 1 ? true : false;
    }

    void SetPlayedUnlockAnimation(bool b)
    {
        PlayerPrefs.SetInt((int)m_type + toolLock, b ? 1 : 0);
    }

    void PlayLockAnimation()
    {
        skeletonAnimation.state.ClearTrack(0);
        skeletonAnimation.state.SetAnimation(0, ConstString.a_Lock, true);
    }

    void PlayUnlockAnimation()
    {
        // Stored before playing, so leaving the scene mid-animation does not replay it next time.
        SetPlayedUnlockAnimation(true);
        skeletonAnimation.state.ClearTrack(0);
        var shade = skeletonAnimation.gameObject.transform.GetChild(0).gameObject;
        // The shade, the lock object's first child, must carry an Image; its fade below waits 1.5
        // seconds and lasts the rest of the animation, so a 3-second animation fades it from 1.5
        // to 3 seconds.
        TrackEntry entry = skeletonAnimation.state.SetAnimation(0, ConstString.a_Unlock, false);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Unlock);

        // The callback hides the lock object, shows the count or plus and sets the finish flag
        // that ClickSelf and ClickPlus wait for.
        entry.Complete += delegate //activate directly after the animation finish
        {
            skeletonAnimation.gameObject.SetActive(false);
       
            ShowNumberOrPlus();
 
            MapSceneStatus.SetFinishUnlockAnimation(true);


        };

        // gradually fade the shade out while the unlock animation plays
        DOTween.To(() => shade.GetComponent<Image>().color.a, (float val) =>
        {
            Color tempColor = shade.GetComponent<Image>().color;
            tempColor.a = val;
            shade.GetComponent<Image>().color = tempColor;
        }, 0.0f, entry.Animation.duration - 1.5f).SetDelay(1.5f);
    }


    void ShowNumberOrPlus()
    {
        int num = M_GameData.GetElementToolNumber(m_type);
        // A zero count disables the button and shows the plus; a nonzero count does not re-enable
        // it, which Reset does before calling here.
        if (num == 0)
        {
            gameObject.GetComponent<Button>().interactable = false;
            ChangeToolStatus(ToolStatus.plus);
        }
        else
        {
            ChangeToolStatus(ToolStatus.number);
            number.GetComponent<Text>().text = num.ToString();
        }
    }
    public void ClickSelf()
    {
        if (!MapSceneStatus.GetFinishUnlockAnimation())
        { return; }
        if (gameObject.GetComponent<Button>().IsInteractable())
        {
            // Toggles the frame and this type's entry in m_PreItemUse together; the type's int
            // value indexes that array.
            frame.SetActive(!frame.activeSelf);
            // change the click status
            M_GameData.m_PreItemUse[(int)m_type]
                    = !M_GameData.m_PreItemUse[(int)m_type];
            // While selected, the check shows in place of the count; CheckIsChoose reports
            // selection by reading the check's active state.
            if (frame.activeSelf)
            {
                ChangeToolStatus(ToolStatus.check);
            }
            else
            {
                ShowNumberOrPlus();
            }
        }


    }

    public void ClickPlus()
    {
        if (!MapSceneStatus.GetFinishUnlockAnimation())
        { return; }
        // Unlike ClickSelf, this does not look at the button's interactable state.
        GameObject PurchaseCanvas = (GameObject)Instantiate(PurchaseToolCanvasPrefab, Vector2.zero, Quaternion.identity);
        PurchaseCanvas.GetComponent<PurchaseToolCanvasManager>().Initialize(m_type);

    }

    public bool CheckIsChoose()
    {
        return check.activeSelf;
    }

    public void DecreaseNum(int val = 1)
    {
        // Stores the current count minus val, e.g. 3 - 1 = 2, without refreshing the displayed
        // number.
        M_GameData.SetElementToolNumber(m_type, M_GameData.GetElementToolNumber(m_type) - val);
    }

    public void AnimationExit()
    {
        // Needs skeletonAnimation, which Initialize sets.
        if (skeletonAnimation.gameObject.activeSelf)
            skeletonAnimation.gameObject.SetActive(false);
    }

}
