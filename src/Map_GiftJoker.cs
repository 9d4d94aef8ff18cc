using System.Collections;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// The joker that jumps from cloud to cloud toward the gift levels. It takes the colour of the
/// cloud it lands on (the alpha of its skeleton) and keeps following that cloud's colour while it
/// stands there.
/// </summary>
public class Map_GiftJoker : MonoBehaviour
{
    private Map_BgCloud m_lastStand;

    public Spine.AnimationState rState
    {
        get { return GetComponent<SkeletonAnimation>().state; }
    }

    public Transform rTrans
    {
        get { return transform; }
    }

    public Map_BgCloud wLastStand
    {
        set { m_lastStand = value; }
    }

    /// <summary>
    /// Moves to pos in dur seconds (the Spine animation plays the jump itself), scaling to
    /// targetScale and fading to the colour of the cloud it jumps to.
    /// </summary>
    public IEnumerator coJumpToPos(Vector3 pos, float dur, float targetScale, Color color)
    {
        m_lastStand = null;
        var skeleton = GetComponent<SkeletonAnimation>().skeleton;
        var startPos = rTrans.position;
        var startScale = rTrans.localScale.x;
        var startAlpha = skeleton.a;
        float time = 0;
        while (time < dur)
        {
            yield return null;
            time += Time.deltaTime;
            var t = Mathf.Min(time / dur, 1);
            rTrans.position = startPos + (pos - startPos) * t;
            var scale = startScale + (targetScale - startScale) * t;
            rTrans.localScale = new Vector3(scale, scale, 1);
            skeleton.a = startAlpha + (color.a - startAlpha) * t;
        }
        // Ends exactly on the target, also when dur is 0.
        rTrans.position = pos;
        rTrans.localScale = new Vector3(targetScale, targetScale, 1);
        skeleton.a = color.a;
    }

    void Update()
    {
        if (m_lastStand != null)
        {
            GetComponent<SkeletonAnimation>().skeleton.a = m_lastStand.rCurColor.a;
        }
    }
}
