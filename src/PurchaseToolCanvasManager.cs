/*
 * Popup for buying one of three booster tools, chosen by the type passed to Initialize. The
 * matching Process method sets the price, name, description and icon, plus a fixed count of 3. The
 * window then scales up from zero over a fading shade. Buying deducts the coins, adds 3 to the
 * stored tool count, closes, and refreshes the level-start canvas if one is found. Reset repeats
 * the type switch so the coin shop can refresh the view.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class PurchaseToolCanvasManager : MonoBehaviour
{
    [SerializeField] Text toolName;
    [SerializeField] Text number;
    [SerializeField] Text description;
    [SerializeField] Image icon;
    [SerializeField] Text showPrice;
    [SerializeField] SpriteScriptableObject SpriteAsset;
    [SerializeField] Image shade;
    [SerializeField] GameObject window;
    [SerializeField] GameObject PurchaseCoinCanvasPrefab;

    /// <summary>
    /// Set by Initialize; Reset and ClickPurchaseButton read it, so Initialize must run first.
    /// </summary>
    private M_ElementTool_Type m_type;

    /// <summary>
    /// Filled by the Process method for m_type; stays 0 if the type matches no case.
    /// </summary>
    private int itemPrice;

    private const float shadeAlphaValue = 125f / 255f;

    /// <summary>
    /// Coin costs for a pack of defaultAddNum tools: 180, 390 and 690.
    /// </summary>
    private const int oneRowColumnPrice = 180;

    private const int TLPrice = 390;

    private const int hexagramPrice = 690;

    private const int defaultAddNum = 3;
    

    /// <summary>
    /// Repeats the Initialize switch without sound or animation; an unmatched type leaves every
    /// field as it was.
    /// </summary>
    public void Reset()
    {
        switch (m_type)
        {
            case M_ElementTool_Type.oneColumnRow:
                ProcessFirstTool();
                break;
            case M_ElementTool_Type.TL:
                ProcessSecondTool();
                break;
            case M_ElementTool_Type.hexagram:
                ProcessThirdTool();
                break;
            default:
                break;
        }

        showPrice.text = itemPrice.ToString();
    }

	// Use this for initialization
	public void Initialize(M_ElementTool_Type type)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);

        GetComponent<Canvas>().worldCamera = Camera.main;

        m_type = type;

        switch (m_type)
        {
            case M_ElementTool_Type.oneColumnRow:
                ProcessFirstTool();
                break;
            case M_ElementTool_Type.TL:
                ProcessSecondTool();
                break;
            case M_ElementTool_Type.hexagram:
                ProcessThirdTool();
                break;
            default:
                break;
        }

        showPrice.text = itemPrice.ToString();

        ShadeAppear(0.3f);

        // Starts at zero scale and grows to 1 on x and y over 0.3 s before the start animations
        // play.
        window.transform.localScale = Vector3.zero;

        DOTween.To(() => 0, val =>
        {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 1, 0.3f).OnComplete(() =>
        {
            GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        });

    }

    void ProcessFirstTool()
    {
        itemPrice = oneRowColumnPrice;

        string itemWord = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);

        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.RowColumn);

        number.text = ("x" + defaultAddNum.ToString());

        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.RowColumnDescription);

        // The sprite is looked up by the enum name of the matching bomb element, and SetNativeSize
        // sizes the Image to that sprite.
        icon.sprite = SpriteAsset.getFieldValue(ElementType.anyRowColumnBomb.ToString()) as Sprite;
        icon.SetNativeSize();
    }

    void ProcessSecondTool()
    {
        itemPrice = TLPrice;

        string itemWord = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);

        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.TL);

        number.text = ("x" + defaultAddNum.ToString());

        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.TLDescription);

        // Same lookup as the first tool, keyed by the TLBomb name.
        icon.sprite = SpriteAsset.getFieldValue(ElementType.TLBomb.ToString()) as Sprite;
        icon.SetNativeSize();
    }

    void ProcessThirdTool()
    {
        itemPrice = hexagramPrice;

        string itemWord = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);

        toolName.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Hexagram);

        number.text = ("x" + defaultAddNum.ToString());

        description.text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.HexagramDescription);

        // Same lookup, keyed by the fiveBomb name.
        icon.sprite = SpriteAsset.getFieldValue(ElementType.fiveBomb.ToString()) as Sprite;
        icon.SetNativeSize();
    }

    public void ClickCloseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        GetComponent<AnimationPlayOrder>().PlayEndAnimation();

        // The sound, shade fade and shrink each wait 0.3 s so the end animations play first; the
        // canvas is destroyed about 0.6 s after the click.
        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);

        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(0.3f);
        }, 0.3f);

        DOTween.To(() => 1, val =>
        {
            window.transform.localScale = new Vector3(val, val, 0);
        }, 0, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void ClickPurchaseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);


        int playerCoin = M_GameData.GetPlayerGold();

        // With too few coins nothing changes and the popup stays open.
        if (playerCoin >= itemPrice)
        {
            M_GameData.SetPlayerGold(playerCoin - itemPrice);

            int currentNum = M_GameData.GetElementToolNumber(m_type);
            // Adds the pack size to the stored count, e.g. 2 owned + 3 stores 5.
            M_GameData.SetElementToolNumber(m_type, (currentNum + defaultAddNum));

            ClickCloseButton();


            // Looked up by the clone name of an instantiated prefab; if no such object exists, no
            // other screen is refreshed. This runs after ClickCloseButton, while the tweens are
            // still pending.
            GameObject canvas = GameObject.Find("LevelStartCanvas(Clone)");
            if (canvas != null)
                canvas.GetComponent<LevelStartCanvasManager>().Reset(m_type);

        }
    }

    private void ShadeAppear(float time)
    {
        // Alpha is reset to 0 so the fade starts transparent; tempColor is captured and reused on
        // each tween step.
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
        // Fades from full peak opacity down to 0, whatever the current alpha is.
        Color tempColor = shade.color;
        DOTween.To(() => 1, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }
}
