/*
 * Shows a privacy-consent popup whose background bounces in before its start animations play.
 * Either button plays the end animations, shrinks the background and destroys the canvas. Only the
 * agree button saves consent to game data.
 */
using UnityEngine;
using DG.Tweening;

public class PrivacyCanvasManager : MonoBehaviour
{
    [SerializeField] Transform background;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;

        background.localScale = Vector3.zero;
        background.DOScale(Vector3.one, 0.7f)
            .SetEase(Ease.OutBack)
            .OnComplete(() => GetComponent<AnimationPlayOrder>().PlayStartAnimation());
    }

    public void ClickAgreeButton()
    {
        M_GameData.SetShowPrivacyAgreement(true);

        CloseCavnas();
    }

    public void ClickDisagreeButton()
    {
        CloseCavnas();
    }

    void CloseCavnas()
    {
        GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        // The 0.5 s delay lets the end animations run before the 0.7 s shrink, so the canvas is
        // destroyed about 1.2 s after the click.
        Common_Expand.delayCall(this, () =>
        {
            background.DOScale(Vector3.zero, 0.7f)
                .SetEase(Ease.InBack)
                .OnComplete(() => Destroy(gameObject));
        }, 0.5f);
    }
}
