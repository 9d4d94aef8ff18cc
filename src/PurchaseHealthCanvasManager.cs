/*
 * Heart-refill popup that charges 40 coins per heart missing below a cap of 5. Initialize shows a
 * banner ad, refreshes buttons and text, and slides the window down over a fading shade. Buying
 * deducts the price, sets hearts to the cap and closes. A rewarded ad, when off cooldown and
 * available, adds one heart and refreshes the view. Reset is public so the coin shop can refresh
 * this popup after coins are added. Closing hides the banner once the window has slid away, then
 * destroys the canvas.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class PurchaseHealthCanvasManager : MonoBehaviour
{
    [SerializeField] Image shade;
    [SerializeField] GameObject window;
    [SerializeField] GameObject purchaseButton;
    [SerializeField] Sprite[] buttonBackground;
    [SerializeField] Text description;
    [SerializeField] GameObject PurchaseCoinCanvasPrefab;
    [SerializeField] Color[] buttonTextColor;
    [SerializeField] Sprite[] buttonCoinIcon;
    [SerializeField] GameObject adsButton;

    /// <summary>
    /// Heart cap; the price, the description and both buttons compare the stored heart count
    /// against it.
    /// </summary>
    private int maxHeartNum = 5;

    private int perHealthPrice = 40;

    private const float shadeAlphaValue = 125f / 255f;

    /// <summary>
    /// Recomputes the purchase button, ads button, description and price label from the current
    /// hearts and coins.
    /// </summary>
    public void Reset()
    {
        SetPurchaseButton();
        SetAdsButton();
        SetDescription();
        SetPrice();
    }
    
    public void Initialize()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);

        AdsManager.GetInstance().ShowBannerAds();

        Reset();

        float height = window.GetComponent<RectTransform>().sizeDelta.y;
        float currentPosition = ((float)(Screen.height) - height) / 2 + height;

        Vector3 startPosition = new Vector3(window.transform.localPosition.x, currentPosition, 0);
        window.transform.localPosition = new Vector3(startPosition.x, startPosition.y, 0);

        ShadeAppear(0.3f);
        DOTween.To(() => currentPosition, val =>
        {
            window.transform.localPosition = new Vector3(startPosition.x, val, 0);
        }, 0, 0.3f).OnComplete(() => GetComponent<AnimationPlayOrder>().PlayStartAnimation());
    }

    private void SetPurchaseButton()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;

        // First check enables the button only while hearts are below the cap.
        if (M_GameData.getHeart() < maxHeartNum)
        {
            purchaseButton.GetComponent<Image>().sprite = buttonBackground[0];
            purchaseButton.GetComponent<Button>().interactable = true;
            purchaseButton.GetComponentInChildren<CustomOutline>().effectColor = buttonTextColor[0];
            purchaseButton.transform.GetChild(0).GetComponent<Image>().sprite = buttonCoinIcon[0];
            purchaseButton.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        }
        else
        {
            purchaseButton.GetComponent<Image>().sprite = buttonBackground[1];
            purchaseButton.GetComponent<Button>().interactable = false;
            purchaseButton.GetComponentInChildren<CustomOutline>().effectColor = buttonTextColor[1];
            purchaseButton.transform.GetChild(0).GetComponent<Image>().sprite = buttonCoinIcon[1];
            Color tempColor = Color.white;
            tempColor.a *= 0.7f;
            purchaseButton.transform.GetChild(0).GetComponent<Image>().color = tempColor;
        }

        // Runs after the heart check, so too few coins disables the button even with hearts
        // missing: 2 hearts and 100 coins give a price of 120, and the button greys out.
        if (M_GameData.GetPlayerGold() < MakePrice())
        {
            purchaseButton.GetComponent<Image>().sprite = buttonBackground[1];
            purchaseButton.GetComponent<Button>().interactable = false;
            purchaseButton.GetComponentInChildren<CustomOutline>().effectColor = buttonTextColor[1];
            purchaseButton.transform.GetChild(0).GetComponent<Image>().sprite = buttonCoinIcon[1];
            Color tempColor = Color.white;
            tempColor.a *= 0.7f;
            purchaseButton.transform.GetChild(0).GetComponent<Image>().color = tempColor;
        }
    }

    private void SetDescription()
    {
        // With 3 hearts the text is the Refill string + "2" + the Hearts string.
        if (M_GameData.getHeart() < maxHeartNum)
            description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Refill) + (maxHeartNum - M_GameData.getHeart()).ToString() + LanguageManager.GetInstance().GetGameText((int)UITextIndex.Hearts);
        else
            description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Full);
    }

    private void SetPrice()
    {
        // With full hearts MakePrice returns 0, so the label shows 200.
        if (MakePrice() > 0)
            purchaseButton.GetComponentInChildren<Text>().text = MakePrice().ToString();
        else
            purchaseButton.GetComponentInChildren<Text>().text = 200.ToString();
    }

    public void ClickPurchaseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        int currentCoin = M_GameData.GetPlayerGold();
        int price = MakePrice();

        // Paying restores every missing heart at once; with too few coins nothing changes and the
        // popup stays open.
        if (currentCoin >= price)
        {
            M_GameData.SetPlayerGold(currentCoin - price);
            M_GameData.setHeart(maxHeartNum);
            ClickCloseButton();
        }
    }

    /// <summary>
    /// Returns 40 per missing heart, e.g. 1 heart gives 40 * 4 = 160; more than 5 hearts gives 0.
    /// </summary>
    public int MakePrice()
    {
        if (M_GameData.getHeart() <= maxHeartNum)
            return perHealthPrice * (maxHeartNum - M_GameData.getHeart());

        return 0;
    }

    public void ClickCloseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        GetComponent<AnimationPlayOrder>().PlayEndAnimation();

        float height = window.GetComponent<RectTransform>().sizeDelta.y;
        // Same offset used to bring the window in, now as a negative target so it leaves downward
        // after the 0.3 s delay.
        float distance = ((float)(Screen.height) - height) / 2 + height;

        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);

        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(0.3f);
        }, 0.3f);


        Vector3 startPosition = window.transform.localPosition;
        DOTween.To(() => 0, val =>
        {
            window.transform.localPosition = new Vector3(startPosition.x, val, 0);
        }, -distance, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            // The banner shown in Initialize is hidden here, once the slide-out ends.
            AdsManager.GetInstance().HideBannerAds();

            Destroy(gameObject);
        });
    }

    private void ShadeAppear(float time)
    {
        Color tempColor = shade.color;
        tempColor.a = 0;
        shade.color = tempColor;

        DOTween.To(() => 0, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 1, time);
    }

    private void ShadeDisappear(float time)
    {
        Color tempColor = shade.color;
        DOTween.To(() => 1, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }

    private void SetAdsButton()
    {
        // Enabled only when the ads3 cooldown is over, HasAds reports a Reward ad, and hearts are
        // below the cap.
        if (AdsManager.GetInstance().CheckFinishAdsCD(AdsID.ads3) && AdsManager.GetInstance().HasAds("Reward") && M_GameData.getHeart() < maxHeartNum)
        {
            adsButton.GetComponent<Image>().sprite = buttonBackground[0];
            adsButton.GetComponent<Button>().interactable = true;
            adsButton.GetComponentInChildren<CustomOutline>().effectColor = buttonTextColor[0];
        }
        else
        {
            adsButton.GetComponent<Image>().sprite = buttonBackground[1];
            adsButton.GetComponent<Button>().interactable = false;
            adsButton.GetComponentInChildren<CustomOutline>().effectColor = buttonTextColor[1];
        }
    }

    public void ClickAdsButton()
    {
        // The cooldown is set before the ad is shown, whether or not the reward callback runs
        // later.
        AdsManager.GetInstance().SetAdsCD(AdsID.ads3);

        AdsManager.GetInstance().ShowRewardAds(() =>
        {
            // Grants one heart; Reset then re-checks both buttons, so the ads button turns off
            // during the new cooldown or once hearts reach 5.
            M_GameData.setHeart(M_GameData.getHeart() + 1);
            Reset();
        }, null);
    }
}
