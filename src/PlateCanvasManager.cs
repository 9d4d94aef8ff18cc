/*
 * Runs a prize wheel popup. Initialize shows either a free-spin button or an ad button and scales
 * the window in. A spin starts from ClickStartButton or after a reward ad. GetOffset draws an
 * award from a weighted table, stores it in the award and num fields, and returns an angle inside
 * that award's sector. RotatePlate spins the wheel, then grants the stored award and opens the
 * confirm canvas with the prize icon. ClickClaimPrize flies the icon away, hides the confirm
 * canvas and refreshes the buttons, so GetOffset has to be called right before RotatePlate for the
 * stored award to match the spin.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlateCanvasManager : MonoBehaviour
{
    [SerializeField]
    private Image shade1;
    [SerializeField]
    private GameObject window;
    [SerializeField]
    private GameObject plate;
    [SerializeField]
    private Button startBtn;
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Button adsBtn;
    [SerializeField]
    private GameObject ConfirmCanvas;
    [SerializeField]
    private Transform toolParent;
    [SerializeField]
    private GameObject toolPrefab;
    [SerializeField]
    private SpriteScriptableObject SpriteAsset;
    [SerializeField]
    private Sprite[] startButtonColor;
    [SerializeField]
    private Color[] startTextColor;

    /// <summary>
    /// An index from 0 to 9 is drawn uniformly, so each number's share equals its count: 1 gets
    /// 30%, 2 and 4 get 20% each, and 3, 5 and 6 get 10% each.
    /// </summary>
    private int[] probabilityList = { 1, 1, 1, 2, 2, 3, 4, 4, 5, 6 };
    private const float shadeAlphaValue = 125f / 255f;
    /// <summary>
    /// Written by GetOffset and read when the spin tween completes.
    /// </summary>
    AwardType award;
    int num;
    private int LastOffset;
    private GameObject tool;
    private string oneMoreTime = "oneMoreTime";

    public void Initialize()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
        this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        SetBtnStatus();
        window.transform.localScale = new Vector3(0, 0, 0);
        ShadeAppear(shade1, shadeAlphaValue, 0.3f);
        DOTween.To(() => {
            return 0;
        }, (val) => {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 1, 0.3f).OnComplete(() => {
            this.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        });

       
    }

    public void ClickStartButton() {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PlateStart);
        M_GameData.TurnPlateTime();
        RotatePlate(GetOffset());
    }

    public float GetOffset() {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to 9.
        int index = UnityEngine.Random.Range(0, probabilityList.Length);
        switch (probabilityList[index]) {
            case 1:
                award = AwardType.money;
                num = 50;
                // Each case returns an angle within one sector; for example, the 50-coin prize
                // lands between 0 and 20 degrees.
                return UnityEngine.Random.Range(0f, 20f);
            case 2:
                award = AwardType.single;
                num = 1;
                return UnityEngine.Random.Range(40f, 70f);
            case 3:
                award = AwardType.all;
                num = 1;
                return UnityEngine.Random.Range(110f, 130f);
            case 4:
                award = AwardType.money;
                num = 200;
                return UnityEngine.Random.Range(160f, 190f);
            case 5:
                award = AwardType.oneColumn;
                num = 1;
                return UnityEngine.Random.Range(220f, 250f);
            case 6:
                award = AwardType.health;
                num = 1;
                return UnityEngine.Random.Range(290f, 320f);
        }
        return 0;
    }

    public void RotatePlate(float offset) {
        Common_Expand.delayCall(this, () =>
        {
            startBtn.interactable = false;
        }, 0);
        // The close button is locked at once and both buttons unlock when the spin ends, so the
        // popup cannot be closed mid-spin.
        closeBtn.interactable = false;
        // The integer Random.Range(4, 7) returns 4, 5 or 6 full turns. For example, 5 turns at a
        // current angle of 90 with an offset of 50 gives 1800 + 270 + 50 = 2120 degrees.
        float totalDegree = 360 * UnityEngine.Random.Range(4, 7) + (360 - plate.transform.localEulerAngles.z) + offset;
        DOTween.To(() => {
            return 0;
        }, (val) => {
            plate.transform.localRotation = Quaternion.Euler(0, 0, val);
        }, totalDegree, 3).SetEase(Ease.OutQuad).OnComplete(() => {
            startBtn.interactable = true;
            closeBtn.interactable = true;

            Debug.Log(award.ToString());
            // The award is granted as soon as the wheel stops, before the player presses claim.
            ProcessAward(award, num);
            Debug.Log("current degress is " + plate.transform.localEulerAngles.z);
            Debug.Log("offset is " + offset);
            Debug.Log("totalDegree is " + totalDegree);
            InitializeConfirmCanvas();
        });
    }

    /// <summary>
    /// No spin check is made here; the window shrinks after a 0.3 s delay and the popup is
    /// destroyed at the end.
    /// </summary>
    public void ClickCloseButton() {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        this.GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);
        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(shade1, shadeAlphaValue, 0.3f);
        }, 0.3f);

        DOTween.To(() => {
            return 1;
        },(val) => {
            window.transform.localScale = new Vector3(val, val, 0);
        },0, 0.3f).OnComplete(()=>{
            Destroy(this.gameObject);
        }).SetDelay(0.3f);
    }


    private void InitializeConfirmCanvas() {
        ConfirmCanvas.SetActive(true);

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SecretGift);
        ShadeAppear(ConfirmCanvas.GetComponent<Image>(), 200f / 255f, 0.3f);

        // Each spin instantiates a new prize object under toolParent, and tool points to the
        // latest one for ClickClaimPrize.
        tool = Instantiate(toolPrefab, toolParent);
        tool.transform.localPosition = Vector3.zero;
        tool.transform.localScale = Vector3.one;
        // The sprite key is the award enum's name, such as "money".
        tool.GetComponentInChildren<Image>().sprite = SpriteAsset.getFieldValue(award.ToString()) as Sprite;
        tool.GetComponentInChildren<Image>().SetNativeSize();
        tool.GetComponentInChildren<Image>().transform.localScale = Vector3.one;
        tool.GetComponentInChildren<Text>().text = "x" + num.ToString();
        // Plays "RC" once, then "XH" loops after it on the same track.
        tool.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "RC", false);
        tool.GetComponentInChildren<SkeletonAnimation>().state.AddAnimation(0, "XH", true, 0);
        // Only the icon image grows to three times its size, while the tween below scales the
        // whole prize object in.
        tool.GetComponentInChildren<Image>().transform.DOScale(new Vector3(3, 3, 1), 0.3f);

        DOTween.To(() => {
            return 0;
        }, (val) => {
            tool.transform.localScale = new Vector3(val, val, 0);
        }, 1, 0.3f).OnComplete(() => {
            ConfirmCanvas.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        });
    }

    public void ClickClaimPrize() {
        float time1 = 0.3f;
        float time2 = 1;
        ConfirmCanvas.GetComponent<AnimationPlayOrder>().PlayEndAnimation();

        // Relies on the prefab's child order of effect, number and then item at indices 0, 1 and
        // 2.
        Transform effect = tool.transform.GetChild(0);
        Transform number = tool.transform.GetChild(1);
        Transform item = tool.transform.GetChild(2);
        item.transform.DOScale(item.transform.localScale * 1.5f, time2);
        // The item moves up by Screen.height in local units, and InBack easing first pulls it
        // slightly back.
        item.transform.DOLocalMove(new Vector3(0, Screen.height), time2).SetEase(Ease.InBack);
        // The effect and the number shrink to zero over 1 s; then the shade fades for 0.3 s, after
        // which the confirm canvas is hidden and the buttons are rebuilt.
        DOTween.To(() => {
            return 1;
        }, (val) => {
            effect.transform.localScale = new Vector3(val, val, 0);
            number.transform.localScale = new Vector3(val, val, 0);
        }, 0, time2).OnComplete(() =>{
            ShadeDisappear(ConfirmCanvas.GetComponent<Image>(), 200f / 255f, time1);
            Common_Expand.delayCall(this, () =>
            {
                ConfirmCanvas.SetActive(false);
                SetBtnStatus();
            }, time1);
        });
    }

    /// <summary>
    /// Coins, hearts and the three tools are granted. Any other award type grants nothing here.
    /// </summary>
    private void ProcessAward(AwardType award, int num) {
        switch (award) {
            case AwardType.money:
                M_GameData.AddPlayerGold(num);
                break;
            case AwardType.single:
                M_GameData.AddTool(M_Tool_Type.Hammer, num);
                break;
            case AwardType.oneColumn:
                M_GameData.AddTool(M_Tool_Type.FlyBroom, num);
                break;
            case AwardType.all:
                M_GameData.AddTool(M_Tool_Type.MagicCap, num);
                break;
            case AwardType.health:
                M_GameData.setHeart(M_GameData.getHeart() + num);
                break;
            default:
                break;
        }
    }

    private void SetBtnStatus() {
        // When a free spin is available, the start button is shown and the ad button is swapped
        // out of the animation lists; otherwise the reverse happens.
        if (M_GameData.CheckTurnPlate())
        {
            startBtn.gameObject.SetActive(true);
            
            startBtn.interactable = true;
            startBtn.GetComponentInChildren<Text>().text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Start);
            startBtn.GetComponent<Image>().sprite = startButtonColor[0];
            startBtn.GetComponentInChildren<CustomOutline>().effectColor = startTextColor[0];
            adsBtn.gameObject.SetActive(false);
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInStartList(startBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInEndList(startBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().RemoveGameObjectFromStartList(adsBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().RemoveGameObjectFromEndList(adsBtn.gameObject);
        }
        else {
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInStartList(adsBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().AddGameObjectInEndList(adsBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().RemoveGameObjectFromStartList(startBtn.gameObject);
            this.GetComponent<AnimationPlayOrder>().RemoveGameObjectFromEndList(startBtn.gameObject);
            SetAdsBtnStatus();
            startBtn.gameObject.SetActive(false);
        }
    }

    private void ShadeAppear(Image shade, float colorVal, float time)
    {
        float shadeAlphaValue = colorVal;
        Color tempColor = shade.color;
        tempColor.a = 0f;
        shade.color = tempColor;
        DOTween.To(() => { return 0; }, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 1, time);
    }
    private void ShadeDisappear(Image shade, float colorVal, float time)
    {
        float shadeAlphaValue = colorVal;
        Color tempColor = shade.color;
        // Starts from the full colorVal alpha regardless of the current alpha, then fades to 0.
        DOTween.To(() => { return 1; }, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }

    private void SetAdsBtnStatus() {
        Debug.Log("Ads Button Status");
        adsBtn.gameObject.SetActive(true);
        // Enabled only when the ad cooldown is over and a reward ad is available. Index 0 of the
        // sprite and color arrays is the enabled look, and index 1 the disabled one.
        if (AdsManager.GetInstance().CheckFinishAdsCD(AdsID.ads2) && AdsManager.GetInstance().HasAds("Reward") )
        {
            adsBtn.interactable = true;
            adsBtn.GetComponent<Image>().sprite = startButtonColor[0];
            adsBtn.GetComponentInChildren<CustomOutline>().effectColor = startTextColor[0];
        }
        else {
            adsBtn.interactable = false;
            adsBtn.GetComponent<Image>().sprite = startButtonColor[1];
            adsBtn.GetComponentInChildren<CustomOutline>().effectColor = startTextColor[1];
        }
    }

    public void ClikcAdsButton() {
        // The button is disabled and the cooldown started before the ad is shown, so repeated taps
        // cannot start a second ad.
        adsBtn.interactable = false;
        adsBtn.GetComponent<Image>().sprite = startButtonColor[1];
        adsBtn.GetComponentInChildren<CustomOutline>().effectColor = startTextColor[1];
        AdsManager.GetInstance().SetAdsCD(AdsID.ads2);
        // The spin runs only from the success callback; no callback is passed for the other case.
        AdsManager.GetInstance().ShowRewardAds(() =>
        {
            RotatePlateByAds();
        }, null);
    }

    private void RotatePlateByAds() {
        // Resetting the rotation to 0 makes RotatePlate add exactly 360 for the current angle, so
        // the final angle equals the offset and lands in the drawn sector.
        plate.transform.localRotation = Quaternion.Euler(0, 0, 0);
        RotatePlate(GetOffset());
    }
}
