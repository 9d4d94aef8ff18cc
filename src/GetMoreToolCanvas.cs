/*
 * Shows a pop-up selling three of one tool for gold: Initialize stores the tool type and the
 * ToolManager, fills name, description, icon and price for that type, and scales the window in
 * over a fading shade. ClickPurchaseButton takes the gold, adds the tools, asks the ToolManager to
 * refill and then closes through ClickCloseButton, which shrinks the window, hides the banner ad
 * and destroys the pop-up. Initialize must run before Reset or a purchase, since both read the
 * stored type and price.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetMoreToolCanvas : MonoBehaviour
{
    #region Unity_Inspector
    [SerializeField]
    private Text toolName;
    [SerializeField]
    private Text number;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text showPrice;
    [SerializeField]
    private SpriteScriptableObject SpriteAsset;
    [SerializeField]
    private Image shade;
    [SerializeField]
    private GameObject window;
    [SerializeField]
    private GameObject PurchaseCoinCanvasPrefab;
    #endregion

    #region Definition
    /// <summary>
    /// Set by Initialize; told to refill after a purchase.
    /// </summary>
    private ToolManager toolManager;
    private M_Tool_Type toolType;
    /// <summary>
    /// Price of the shown offer, set by the ProcessXTool methods; a type outside the switch leaves
    /// it unchanged.
    /// </summary>
    private int itemPrice;
    private const float shadeAlphaValue = 0.49019608f;
    /// <summary>
    /// Gold prices for the three tool offers, Hammer, FlyBroom and MagicCap in that order.
    /// </summary>
    private const int bearPalmPrice = 180;
    private const int beePrice = 390;
    private const int wandPrice = 690;
    /// <summary>
    /// Every offer sells this many of the tool, both on the label and in the purchase.
    /// </summary>
    private const int defaultAddNum = 3;
    #endregion
    /// <summary>
    /// Refills the labels, icon and price for the stored tool type without replaying any animation.
    /// </summary>
    public void Reset()
    {
        switch (toolType)
        {
            case M_Tool_Type.Hammer:
                ProcessFirstTool();
                break;
            case M_Tool_Type.FlyBroom:
                ProcessSecondTool();
                break;
            case M_Tool_Type.MagicCap:
                ProcessThirdTool();
                break;
            default:
                break;
        }
        showPrice.text = itemPrice.ToString();
    }
    /// <summary>
    /// Shows the banner ad that ClickCloseButton later hides, fills the offer, then scales the
    /// window from 0 to 1 while the shade fades in over 0.3 s and starts the pop-up's own animation
    /// when the window is fully open.
    /// </summary>
    public void Initialize(M_Tool_Type m_toolType,ToolManager m_toolManager)
    {
        AdsManager.GetInstance().ShowBannerAds();
        this.toolType = m_toolType;
        this.toolManager = m_toolManager;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
        this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        switch (toolType)
        {
            case M_Tool_Type.Hammer:
                ProcessFirstTool();
                break;
            case M_Tool_Type.FlyBroom:
                ProcessSecondTool();
                break;
            case M_Tool_Type.MagicCap:
                ProcessThirdTool();
                break;
            default:
                break;
        }
        showPrice.text = itemPrice.ToString();
        window.transform.localScale = Vector3.zero;
        ShadeAppear(0.3f);
        DOTween.To(delegate () { return 0f; }, delegate (float val)
        {
             window.transform.localScale = new Vector3(val,val,0);
        }, 1, 0.3f).OnComplete(delegate () {
            this.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        });
    }

    /// <summary>
    /// Each ProcessXTool sets the price, localized name and description, the fixed count and the
    /// matching AwardType sprite at its native size.
    /// </summary>
    private void ProcessFirstTool()
    {
        this.itemPrice = bearPalmPrice;
        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.BearPalm);
        number.text = "x" + defaultAddNum.ToString();
        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.BearPalmDescription);
        icon.sprite = SpriteAsset.getFieldValue(AwardType.single.ToString()) as Sprite;
        icon.SetNativeSize();
    }

    private void ProcessSecondTool()
    {
        this.itemPrice = beePrice;
        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Bee);
        number.text = "x" + defaultAddNum.ToString();
        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.BeeDescription);
        icon.sprite = SpriteAsset.getFieldValue(AwardType.oneColumn.ToString()) as Sprite;
        icon.SetNativeSize();
    }

    private void ProcessThirdTool()
    {
        this.itemPrice = wandPrice;
        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Wand);
        number.text = "x" + defaultAddNum.ToString();
        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.WandDescription);
        icon.sprite = SpriteAsset.getFieldValue(AwardType.all.ToString()) as Sprite;
        icon.SetNativeSize();
    }
    /// <summary>
    /// The end animation plays at once; after 0.3 s the close sound and shade fade start while the
    /// window shrinks over 0.3 s, and only then is the banner hidden and the object destroyed.
    /// </summary>
    public void ClickCloseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        this.GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        Common_Expand.delayCall(this, () => {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);
        Common_Expand.delayCall(this, () => {
            ShadeDisappear(0.3f);
        }, 0.3f);
        DOTween.To(delegate () { return 1f; }, delegate (float val)
        {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 0, 0.3f).OnComplete(delegate () {
            AdsManager.GetInstance().HideBannerAds();
            Destroy(this.gameObject);
        }).SetDelay(0.3f);
    }

    public void ClickPurchaseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        int playerGold = M_GameData.GetPlayerGold();
        // When gold is short nothing is bought and the pop-up stays open.
        if(playerGold >= itemPrice)
        {
            // Example: 500 gold buying FlyBroom leaves 110 gold and adds three of that tool.
            M_GameData.AddTool(toolType, defaultAddNum);
            M_GameData.SetPlayerGold(playerGold - itemPrice);
            // Lets the ToolManager pick up the new tool count before the pop-up closes.
            toolManager.ReFillTool();
            ClickCloseButton();
        }
        else
        {
            /*
            * 这个情况理论上不会存在，因为购买道具的按钮已经禁用。
            */
        }
    }
    /// <summary>
    /// Fades the shade from 0 to shadeAlphaValue over the given time.
    /// </summary>
    private void ShadeAppear(float time)
    {
        Color tempColor = this.shade.color;
        tempColor.a = 0;
        this.shade.color = tempColor;
        DOTween.To(delegate () { return 0f; }, delegate (float val)
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 1, time);
    }
    /// <summary>
    /// Fades the shade from shadeAlphaValue to 0, starting at that value and not at the current
    /// alpha.
    /// </summary>
    private void ShadeDisappear(float time)
    {
        Color tempColor = this.shade.color;
        DOTween.To(delegate () { return 1f; }, delegate (float val)
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }
}
