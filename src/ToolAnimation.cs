using Spine;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The tool effect (M_GamePlay.m_Tool). Left to itself it plays the armed tool's animation and
/// calls M_GamePlay.LaunchTool back when the tool lands; it can also play one given animation (the
/// mirror layers) or be a finger of the swap hand.
/// </summary>
public class ToolAnimation : MonoBehaviour
{
    // Launch animation by M_Tool_Type: Hammer, FlyBroom, MagicCap, ExchangeItems, ResetAllItems.
    private static readonly string[] LaunchNames = { "Hammer_Launch", "FlyBroom_Launch", "MagicCap_Launch", "Hand_Idle", "Mirror_Launch_Top" };
    private const string MagicCap_End = "MagicCap_End";
    private const string Hand_Idle = "Hand_Idle";
    private const string Hand_Move = "Hand_Move";
    // The animation event at which the tool hits the board.
    private const string Event_Launch = "launch";
    private const float ExchangeTime = 0.4f;

    private SkeletonAnimation m_animation;
    private M_Tool_Type m_type;
    // Set when InitToolAnimation or InitExhangeHand gave this copy its own part.
    private bool isInit;
    private bool isLaunched;
    // The piece a swap-hand finger holds; a finger lives until its move ends.
    private GameObject m_item;
    private bool isHand;

    void Start()
    {
        if (isInit)
            return;

        m_type = M_GamePlay.Instance.m_tool_Type;
        // The mirror was launched by ClickUp already; this copy only plays its top layer.
        isLaunched = m_type == M_Tool_Type.ResetAllItems;
        Play(LaunchNames[(int)m_type], false);
    }

    /// <summary>
    /// Plays one animation once (a layer of the mirror), then goes away.
    /// </summary>
    public void InitToolAnimation(string animName)
    {
        isInit = true;
        isLaunched = true;
        Play(animName, false);
    }

    /// <summary>
    /// Makes this copy a finger of the swap hand, resting on the picked piece.
    /// </summary>
    public void InitExhangeHand(GameObject go)
    {
        isInit = true;
        isLaunched = true;
        isHand = true;
        m_item = go;
        Play(Hand_Idle, true);
    }

    /// <summary>
    /// The finger carries its piece to pos, the other piece's place. The second finger (isFirst
    /// false) swaps the two pieces on the board; each finger reports back on arrival.
    /// </summary>
    public void StartExchange(Vector3 pos, bool isFirst)
    {
        Play(Hand_Move, false);

        M_GamePlay game = M_GamePlay.Instance;
        if (!isFirst && game.m_FirtFingerAnim != null)
            SwapPieces(game, m_item, game.m_FirtFingerAnim.m_item);

        pos.z = transform.position.z;
        transform.DOMove(pos, ExchangeTime).OnComplete(delegate
        {
            M_GamePlay.Instance.stopEchangeHand();
            // The first finger is put away by M_GamePlay through StopExchangeHand.
            if (!isFirst)
                Destroy(gameObject);
        });
    }

    public void StopExchangeHand()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Called when the tool's blast has reached every target: the cap plays its end, any other tool
    /// goes at once.
    /// </summary>
    public void StopMagicCap()
    {
        if (m_type == M_Tool_Type.MagicCap && !isInit)
            Play(MagicCap_End, false);
        else
            Destroy(gameObject);
    }

    private void Play(string animName, bool loop)
    {
        if (m_animation == null)
        {
            m_animation = GetComponent<SkeletonAnimation>();
            m_animation.state.Event += delegate (TrackEntry trackEntry, Spine.Event e)
            {
                if (e.ToString() == Event_Launch)
                    Launch();
            };
            m_animation.state.Complete += state_Complete;
        }
        m_animation.state.SetAnimation(0, animName, loop);
    }

    private void state_Complete(TrackEntry trackEntry)
    {
        if (isHand)
            return;

        string animName = trackEntry.ToString();

        if (!isInit && animName == LaunchNames[(int)m_type])
        {
            // Art without a "launch" event lands at the end of the animation. The hammer, broom
            // and cap then stay until StopMagicCap, which M_GamePlay calls only while they exist.
            Launch();
            if (m_type != M_Tool_Type.ResetAllItems)
                return;
        }
        Destroy(gameObject);
    }

    private void Launch()
    {
        if (isLaunched)
            return;
        isLaunched = true;

        M_GamePlay game = M_GamePlay.Instance;
        game.LaunchTool();
        // Nothing to blast (a broom over a column of special pieces): the turn ends here.
        if (game.m_gameState == M_GameState.waitToolLaunch)
        {
            game.m_gameState = M_GameState.checkAndChange;
            Destroy(gameObject);
        }
    }

    // Swaps two pieces in the board's pool, in their grid coordinates and on screen.
    private static void SwapPieces(M_GamePlay game, GameObject a, GameObject b)
    {
        Vector3 posA = a.transform.localPosition;
        Vector3 posB = b.transform.localPosition;
        int ax = Mathf.RoundToInt(posA.x / game.UnitScale) + 4, ay = Mathf.RoundToInt(posA.y / game.UnitScale) + 4;
        int bx = Mathf.RoundToInt(posB.x / game.UnitScale) + 4, by = Mathf.RoundToInt(posB.y / game.UnitScale) + 4;
        game.ItemPool[ax, ay] = b;
        game.ItemPool[bx, by] = a;

        ItemManager itemA = a.GetComponent<ItemManager>(), itemB = b.GetComponent<ItemManager>();
        itemA.X = bx;
        itemA.Y = by;
        itemB.X = ax;
        itemB.Y = ay;

        MovePiece(a, posB, by);
        MovePiece(b, posA, ay);
    }

    private static void MovePiece(GameObject item, Vector3 target, int row)
    {
        item.transform.DOLocalMove(target, ExchangeTime).OnComplete(delegate
        {
            M_Functions.SetItemLayer(item, row);
        });
    }
}
