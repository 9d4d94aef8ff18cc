/*
 * Drives a victory screen made of two Spine skeletons, a hero and an item pool, plus drop and
 * burst particles. Start hooks a completion handler to each skeleton and scales m_scaler to the
 * screen's aspect ratio. The item pool plays RC, which on completion spawns the drop particles,
 * then cycles XH2 with an occasional XH until VictoryShow sets isComplete. The hero goes from
 * win_RC2 to a looping win_XH. VictoryShow expects RC to have completed first, because that is
 * what creates m_dropItems, and VictoryOut then plays both exit animations.
 */
using UnityEngine;
using Spine;

public class Anim_Victory : MonoBehaviour
{
    [SerializeField]
    private Transform m_scaler;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation _anim_hero;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation _anim_itemPool;
    [SerializeField]
    private GameObject partical_dropItems;
    [SerializeField]
    private GameObject _partical;

    bool isComplete = false;
    GameObject m_dropItems;

    const string _hero_anim_win_RC = "win_RC2";
    const string _hero_anim_win_XH = "win_XH";
    const string _hero_anim_win_XH2 = "win_XH2";
    const string _hero_anim_win_TZ = "win_TZ";
    const string _hero_anim_win_TC = "win_TC";
    const string _itemPool_anim_RC = "RC";
    const string _itemPool_anim_XH = "XH";
    const string _itemPool_anim_XH2 = "XH2";
    const string _itemPool_anim_TC = "TC";

    private void Start()
    {
        _anim_hero.state.Complete += State_Complete;
        _anim_itemPool.state.Complete += State_Complete1;

        // Content is laid out for 1080x1920. Ratios below 0.56 are clamped, so taller screens keep
        // a scale of about 1. Example: 1080x1920 gives 0.5625 and a scale of 1, while 1536x2048
        // gives 0.75 and a scale of 0.75.
        float cameraRatio = (1f * Screen.width) / (1f * Screen.height);
        if (cameraRatio < 0.56)
            cameraRatio = 0.56f;

        m_scaler.localScale = Vector3.one / cameraRatio * 1080 / 1920f;
    }

    private void State_Complete1(TrackEntry trackEntry)
    {
        // Matches on the entry's string form, which Spine gives as the animation name.
        switch (trackEntry.ToString())
        {
            case _itemPool_anim_RC:
                _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                m_dropItems = Instantiate(partical_dropItems, m_scaler);
                m_dropItems.transform.localPosition = Vector2.up * 3200;//ui元素的位置
                break;
            case _itemPool_anim_XH2:
                // While isComplete is false, a roll below 10 from RandomInt(100) plays XH once.
                // After VictoryShow, only XH2 repeats.
                if (!isComplete && M_Functions.RandomInt(100) < 10)
                {
                    _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH, false);
                }
                else
                {
                    _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                }
                break;
            case _itemPool_anim_XH:
                _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                break;
            case _itemPool_anim_TC:
                _anim_itemPool.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case _hero_anim_win_RC:
                _anim_hero.state.SetAnimation(0, _hero_anim_win_XH, true);
                break;
            default:
                break;
        }
    }

    public void VictoryShow()
    {
        // The event handler is attached to this TZ entry only, so the fang burst can fire only
        // during TZ. The XH2 loop is queued to follow it on track 0.
        _anim_hero.state.SetAnimation(0, _hero_anim_win_TZ, false).Event += Anim_Victory_Event;

        _anim_hero.state.AddAnimation(0, _hero_anim_win_XH2, true, 0f);
        // Ends the random XH variation in State_Complete1 and stops the drop particles.
        isComplete = true;
        m_dropItems.GetComponent<ParticleSystem>().Stop();
    }

    private void Anim_Victory_Complete(TrackEntry trackEntry)
    {
        _anim_itemPool.gameObject.SetActive(false);
    }

    private void Anim_Victory_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "fang")
        {
            _partical.SetActive(true);
            // delayCall hides the burst again after 2 seconds.
            this.delayCall(() => { _partical.SetActive(false); }, 2f);
        }
    }

    public void VictoryOut()
    {
        // The item pool hides itself when TC completes. The hero's exit starts 0.2 seconds later.
        _anim_itemPool.state.SetAnimation(0, _itemPool_anim_TC, false);
        this.delayCall(() =>
        {
            _anim_hero.state.SetAnimation(0, _hero_anim_win_TC, false);
        }, 0.2f);
    }
}
