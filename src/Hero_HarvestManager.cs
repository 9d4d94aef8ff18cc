/*
 * Plays the harvest sequence with two Spine skeletons and a curtain sprite, then hands control
 * back to gameplay. The "yuanjian" event sets the harvest flag, resets the rate and switches to
 * the playing state; when "ruchang" completes the light loops "xunhuan", and "tuichang", started
 * by HarvestEnd, ends the sequence by opening the victory popup and destroying this object.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class Hero_HarvestManager : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation m_animation;
    private SpriteRenderer m_Curtain;
    private float m_fadeTime = 2.0f;
    private float color_a = 0.6f;

    [SerializeField]
    private SkeletonAnimation _lightAni;

    void Start()
    {
        m_Curtain = transform.Find("Curtain").GetComponent<SpriteRenderer>();
        // The curtain fades in from transparent over 0.9 s, then fades back out over 1 s.
        m_Curtain.DOFade(0, 0.9f).From().SetEase(Ease.OutCubic).OnComplete(()=>  m_Curtain.DOFade(0, 1.0f).SetEase(Ease.OutCubic));
        m_animation.state.Event += state_Event;
        m_animation.state.Complete += state_End;

        // Both skeletons share the handlers, so a matching name from either one triggers them.
        _lightAni.state.Event += state_Event;
        _lightAni.state.Complete += state_End;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_VictoryTag);
    }

    void state_End(TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == "ruchang")
        {
            _lightAni.state.SetAnimation(1, "xunhuan", true);
        }
        else if (trackEntry.ToString() == "tuichang")
        {
            M_GamePlay.Instance.StartPopupVictory();
            Destroy(gameObject);
        }
    }

    void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "yuanjian")
        {
            M_GamePlay.Instance.isHarvest = true;
            LevelManager.Instance.ResetRate();
            M_GamePlay.Instance.m_gameState = M_GameState.playing;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HarvestBoom);
        }
    }

    public void HarvestEnd()
    {
        _lightAni.state.SetAnimation(2, "tuichang", false);
    }
}
