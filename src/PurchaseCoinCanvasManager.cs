/*
 * Runs a coin-shop popup. Initialize labels five coin packs with prices picked by language, slides
 * the window down from above the screen over a darkening shade, and keeps up to three other
 * popups. A purchase button passes a 1-based index; that credits the matching coin amount, resets
 * any kept popups so they re-check affordability, and closes. Closing plays end animations, fades
 * the shade and slides the window downward before the canvas is destroyed. A loading overlay can
 * cycle dots after a localized waiting text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;


public class PurchaseCoinCanvasManager : MonoBehaviour
{
    [SerializeField] Image shade;
    [SerializeField] GameObject window;
    [SerializeField] Text[] normalItemList;
    [SerializeField] GameObject loading;
    [SerializeField] IAPManager iOSpurchase;

    /// <summary>
    /// Peak shade opacity is 125 of 255, about 0.49; the shade tweens scale it by a value moving
    /// between 0 and 1.
    /// </summary>
    private const float shadeAlphaValue = 125f / 255f;

    private bool notEnough = true;

    /// <summary>
    /// Parallel arrays: index i of each price list pairs with coinValueList[i], and normalItemList
    /// needs at least as many entries as the chosen price list.
    /// </summary>
    private float[] priceListChinese = new float[] { 6f, 30f, 50f, 68f, 88f };

    private float[] priceListEnglish = new float[] { 0.99f, 4.99f, 9.99f, 15.99f, 19.99f };

    private int[] coinValueList = new int[] { 100, 600, 1200, 2000, 3000 };

    /// <summary>
    /// Popups that opened this shop; null ones are skipped when a purchase refreshes them.
    /// </summary>
    private PurchaseHealthCanvasManager callHealthCanvas;

    private PurchaseToolCanvasManager callToolCanvas;

    private GetMoreToolCanvas callMoreToolCanvas;

    /// <summary>
    /// Zero-based pack index, written by ClickPurchaseButton before ProcessPurchaseResult reads it.
    /// </summary>
    private int productIndex;

    public void Initialize(PurchaseHealthCanvasManager p_callHealthCanvas, PurchaseToolCanvasManager p_callToolCanvas, GetMoreToolCanvas p_callMoreToolCanvas)
    {
        loading.SetActive(false);

        SetPrice();

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);

        callHealthCanvas = p_callHealthCanvas;
        callToolCanvas = p_callToolCanvas;
        callMoreToolCanvas = p_callMoreToolCanvas;

        GetComponent<Canvas>().worldCamera = Camera.main;

        float height = window.GetComponent<RectTransform>().sizeDelta.y;
        // Puts the window above the top edge, e.g. Screen.height 1920 and window height 800 give
        // (1920 - 800) / 2 + 800 = 1360; the tween then moves it to local y 0.
        float currentPosition = ((float)(Screen.height) - height) / 2 + height;

        Vector3 startPosition = new Vector3(window.transform.localPosition.x, currentPosition, 0);
        window.transform.localPosition = new Vector3(startPosition.x, startPosition.y, 0);

        ShadeAppear(0.3f);
        DOTween.To(() => currentPosition, val =>
        {
            window.transform.localPosition = new Vector3(startPosition.x, val, 0);
        }, 0, 0.3f).OnComplete(() => GetComponent<AnimationPlayOrder>().PlayStartAnimation());
    }

    private void SetPrice()
    {
        float[] list;
        // Language 0 uses priceListChinese and every other value uses priceListEnglish.
        switch (M_GameData.language)
        {
            case 0:
                list = priceListChinese;
                break;
            default:
                list = priceListEnglish;
                break;
        }


        for (int i = 0; i < list.Length; i++)
        {
            // Each label is the localized money symbol plus the float's default string, e.g. 0.99
            // gives symbol + "0.99" and 6 gives symbol + "6".
            normalItemList[i].text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.MoneySymbol) + list[i].ToString();
        }
    }

    public void ClickCloseButton()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        GetComponent<AnimationPlayOrder>().PlayEndAnimation();

        float height = window.GetComponent<RectTransform>().sizeDelta.y;
        // Same offset as in Initialize, used here as a negative target so the window leaves
        // downward.
        float distance = ((float)(Screen.height) - height) / 2 + height;

        // The sound and the shade fade both wait 0.3 s, matching the slide's SetDelay, so the end
        // animations play first.
        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        }, 0.3f);

        Common_Expand.delayCall(this, () =>
        {
            ShadeDisappear(0.3f);
        }, 0.3f);


        Vector3 startPosition = window.transform.localPosition;
        // The slide starts from y 0, the resting position Initialize leaves the window at.
        DOTween.To(() => 0, val =>
        {
            window.transform.localPosition = new Vector3(startPosition.x, val, 0);
        }, -distance, 0.3f).SetDelay(0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void ClickPurchaseButton(int index)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        // Buttons pass 1 to 5, so button 3 gives index 2 and adds coinValueList[2] = 1200 coins.
        productIndex = index - 1;

        Debug.Log("here");
        ProcessPurchaseResult();
    }


    public void ProcessPurchaseResult()
    {

        M_GameData.SetPlayerGold(M_GameData.GetPlayerGold() + coinValueList[productIndex]);

        if (notEnough)
        {
            // Reset on each kept popup recomputes its buttons and prices against the new coin
            // total.
            if (callHealthCanvas!=null)
                callHealthCanvas.Reset();

            if (callToolCanvas != null)
                callToolCanvas.Reset();

            if (callMoreToolCanvas != null)
                callMoreToolCanvas.Reset();
        }

        // Closing goes through the normal close path, which also plays the button sound.
        ClickCloseButton();
    }

    public void FailedPurchase()
    {
    }

    private void ShadeAppear(float time)
    {
        // Alpha is forced to 0 first so the fade starts transparent; tempColor is captured by the
        // lambda and reused on each tween step.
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
        // Fades from full peak opacity, whatever the current alpha is.
        DOTween.To(() => 1, val =>
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }

    private void OpenLoading()
    {
        loading.SetActive(true);
        StartCoroutine(LoadingEffect());
    }

    private void CloseLoading()
    {
        loading.SetActive(false);
    }


    /// <summary>
    /// Loops with a 0.5 s wait between steps, showing one dot, two, three, then none, so one full
    /// cycle lasts 2 s.
    /// </summary>
    IEnumerator LoadingEffect()
    {
        Text content = loading.GetComponentInChildren<Text>();
        string original = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Wait);
        while (true)
        {
            content.text = original + ".";
            yield return new WaitForSeconds(0.5f);
            content.text = original + "..";
            yield return new WaitForSeconds(0.5f);
            content.text = original + "...";
            yield return new WaitForSeconds(0.5f);
            content.text = original;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
