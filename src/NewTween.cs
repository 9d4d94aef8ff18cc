/*
 * Plays pop-in, pop-out and click tweens on this transform with DOTween, tuned by serialized
 * durations, curves and offsets. When isAppear is set, Awake collapses the object to zero scale,
 * so it stays invisible until PlayInAnimation scales it up. When isButton is set, Awake routes
 * clicks through onGui to PlayClickAnimation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 此脚本实现了一些动画的基础操作
/// </summary>
public class NewTween : MonoBehaviour
{
    [Header("--In Information--")]
    [SerializeField]
    private float inDuration = 0.5f;
    [SerializeField]
    private AnimationCurve inScaleCurve;
    [SerializeField]
    private AnimationCurve inRotCurve;
    /// <summary>
    /// Angle in degrees, multiplied by inRotCurve's value at each step of the in tween.
    /// </summary>
    [SerializeField]
    private float inRotOffset = 60;
    [SerializeField]
    private Vector3 inDefautlScale = new Vector3(1, 1, 1);
    [Header("--Out Information--")]
    [SerializeField]
    private float outDuration = 0.3f;
    [SerializeField]
    private AnimationCurve outScaleCurve;
    [SerializeField]
    private AnimationCurve outRotCurve;
    [SerializeField]
    private float outRotOffset = 60;
    [SerializeField]
    private Vector3 outDefautlScale = new Vector3(0, 0, 0);
    [Header("--Click Information--")]
    [SerializeField]
    private float clickDuration = 0.5f;
    [SerializeField]
    private AnimationCurve clickScaleCurve;
    [SerializeField]
    private AnimationCurve clickRotCurve;
    [SerializeField]
    private float clickRotOffset = 60;
    [SerializeField]
    private Vector3 clickDefautlScale = new Vector3(1, 1, 1);
    [Header("--Other Information")]
    [SerializeField]
    private bool isButton;
    [SerializeField]
    private bool isAppear = true;

    private void Awake()
    {
        if (isButton)
        {
            // The handler is added in Awake, so clicks play the animation from the first frame the
            // object exists.
            gameObject.onGui().click += PlayClickAnimation;
        }
        if (isAppear)
            transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// 进入动画
    /// </summary>
    public void PlayInAnimation()
    {
        // The OutBack ease overshoots the target scale before settling. This scale tween runs at
        // the same time as the rotation tween below.
        transform.DOScale(inDefautlScale, inDuration).SetEase(Ease.OutBack);
        // A float tween from 0 to 1 over inDuration samples the curve at each step. With a curve
        // value of 0.5 and an offset of 60, the Z rotation is 30 degrees, and the final angle is
        // the curve's value at 1 times the offset.
        DOTween.To(() =>
        {
            return 0f;
        }, 
        (val) =>
        {
            float rotAngle = inRotCurve.Evaluate(val) * inRotOffset;
            transform.localRotation = Quaternion.Euler(0, 0, rotAngle);
        }, 
        1, inDuration);
    }

    /// <summary>
    /// 退出动画
    /// </summary>
    public void PlayOutAnimation()
    {
        // Only the scale is tweened, so any rotation left by the in animation stays as it is.
        transform.DOScale(outDefautlScale, outDuration).SetEase(Ease.InBack);
    }

    /// <summary>
    /// 点击动画
    /// </summary>
    public void PlayClickAnimation(GameObject sender, PointerEventData e)
    {
        // Clicks do nothing while the Button is not interactable.
        if (isButton && (GetComponent<Button>()).IsInteractable())
        {
            // This tween writes the curve value to X and Y each step and sets Z to 0. At the same
            // time, the DOScale below drives the same transform toward clickDefautlScale, using
            // the same curve as its ease.
            DOTween.To(() =>
            {
                return 0f;
            },
            (val) =>
            {
                float scaleScale = clickScaleCurve.Evaluate(val);
                transform.localScale = new Vector3(scaleScale, scaleScale, 0);
            },
            1, clickDuration);
            transform.DOScale(clickDefautlScale , clickDuration).SetEase(clickScaleCurve);
        }
    }
}
