/*
 * Drives a key on the board that carries a bear animation and is collected once the floor cells
 * around it are no longer frozen. setKeyPosition must run first. It picks the small or large
 * animation prefix, starts the idle animation, hooks the completion handler and records which
 * cells to test. CheckFree marks the key visible in LevelManager once any cell is clear, and
 * collects it only when none is frozen. Collection picks a target slot, plays the collect
 * animation and a random hop. When that animation completes, flyKey sends the key along a path to
 * the slot, credits it and destroys the object.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gold key manager.
/// </summary>
public class GoldKeyManager : MonoBehaviour
{
    //
    // Variables
    //

    // private value
    private SquareManager[,] m_floorPool;
    private Transform m_transform;
    private M_GamePlay m_gamePlay;
    private bool isCollected;

    private bool isSmall;
    private float UnitScale = 160;

    private Collections m_Collections = Collections.Key_B;
    private Vector2 m_TargetPos;
    private Vector2 m_Pos;
    private LevelManager m_levelManager;
    private GameObject m_GameObject;

    /// <summary>
    /// Grid positions, boxed as Vector2 in the ArrayList, whose frozen state decides collection;
    /// filled by setKeyPosition and read by CheckFree.
    /// </summary>
    private ArrayList m_checkPositions = new ArrayList();
    private Spine.Unity.SkeletonAnimation m_BearAnimation;

    /// <summary>
    /// Animation-name prefix: "D_" by default, switched to "X_" for small keys, and put in front of
    /// "XH", "RC" and "FEI".
    /// </summary>
    private string Anim_Head = "D_";
    /// <summary>
    /// Slot (1 to 3) credited when the flight ends; CollectKey sets it together with m_TargetPos.
    /// </summary>
    private int collectionSlot = 1;

    // other
    [SerializeField]
    private AnimationCurve m_Curve_Scale;
    [SerializeField]
    private AnimationCurve m_Curve_Move;

    //
    // Mono functions
    //

    void Awake()
    {
        // Relies on the M_GamePlay and LevelManager singletons already existing and on a child
        // named "Bear" with a SkeletonAnimation.
        m_gamePlay = M_GamePlay.Instance;
        m_floorPool = m_gamePlay.FloorPool;
        UnitScale = m_gamePlay.UnitScale;
        m_transform = transform;
        m_levelManager = LevelManager.Instance;
        m_GameObject = gameObject;
        m_BearAnimation = m_transform.Find("Bear").GetComponent<Spine.Unity.SkeletonAnimation>();
    }

    /// <summary>
    /// Runs on every completed bear animation. TrackEntry.ToString gives the animation name, so
    /// only the collect animations "D_RC" and "X_RC" started by CollectKey lead to the flight, with
    /// the looping "FEI" playing during it.
    /// </summary>
    void state_End(Spine.TrackEntry trackEntry)
    {
        string ret = trackEntry.ToString();

        switch (ret)
        {
            case "D_RC":
            m_BearAnimation.state.SetAnimation(0, Anim_Head + "FEI", true);
                flyKey();
                break;
            case "X_RC":
                m_BearAnimation.state.SetAnimation(0, Anim_Head + "FEI", true);
                flyKey();
                break;
            default:
                break;
        }
    }

    public void setKeyPosition(bool m_isSmall, Vector2 m_pos)
    {
        m_Pos = m_pos;
        isSmall = m_isSmall;
        if (isSmall)
        {
            Anim_Head = "X_";
        }
        m_BearAnimation.state.SetAnimation(0, Anim_Head + "XH", true);
        // Each call adds another Complete handler and more check positions, so this is set up once
        // per key.
        m_BearAnimation.state.Complete += state_End;
        // localRotation.z is the quaternion z component: 0 means no turn and 1 means 180 degrees
        // about z, both giving the same footprint; any other angle takes the turned layout.
        float rotationZ = this.transform.localRotation.z;

        if (rotationZ == 0 || rotationZ == 1)
        {
            if (isSmall)
            {
                m_checkPositions.Add(m_pos + new Vector2(0, 0.5f));
                m_checkPositions.Add(m_pos + new Vector2(0, -0.5f));
            }
            else
            {
                // A large key covers a 2 by 3 block: for m_pos (2.5, 4) this adds (3,3), (2,3),
                // (3,4), (2,4), (3,5), (2,5).
                for (int i = -1; i < 2; i++)
                {
                    m_checkPositions.Add(m_pos + new Vector2(0.5f, i));
                    m_checkPositions.Add(m_pos + new Vector2(-0.5f, i));
                }
            }
        }
        else
        {
            if (isSmall)
            {
                m_checkPositions.Add(m_pos + new Vector2(0.5f, 0));
                m_checkPositions.Add(m_pos + new Vector2(-0.5f, 0));
            }
            else
            {
                for (int i = -1; i < 2; i++)
                {
                    m_checkPositions.Add(m_pos + new Vector2(i, 0.5f));
                    m_checkPositions.Add(m_pos + new Vector2(i, -0.5f));
                }
            }
        }
    }

    /// <summary>
    /// Check whether can be collected.
    /// </summary>
    public bool CheckFree()
    {        
        if (isCollected)
            return false;
        else
        {
            bool isSquareNormal = false;
            bool isSquareFrozen = false;
            for (int i = 0; i < m_checkPositions.Count; i++)
            {
                Vector2 pos = (Vector2)m_checkPositions[i];
                
                if (!m_floorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].isFrozen)
                {
                    isSquareNormal = true;
                }
                else
                {
                    isSquareFrozen = true;
                }
            }

            // One unfrozen cell is enough to make the key visible; the Contains checks move m_Pos
            // from m_KeyPoses to m_KeyVisablePoses only once.
            if (isSquareNormal)
            {
                if (m_levelManager.m_KeyPoses.Contains(m_Pos) && !m_levelManager.m_KeyVisablePoses.Contains(m_Pos))
                {
                    m_levelManager.m_KeyPoses.Remove(m_Pos);
                    m_levelManager.m_KeyVisablePoses.Add(m_Pos);
                }
                
            }
            // Collection needs every cell unfrozen; with an empty position list nothing counts as
            // frozen, so the key is collected at once. isCollected makes later calls return false.
            if (isSquareFrozen)
            {
                return false;
            }
            else
            {
                isCollected = true;
                CollectKey();
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.VoiceBearFind);
                return true;
            }
        }
    }

    /// <summary>
    /// Removes the key gameobject and change the collection count.
    /// </summary>
    private void CollectKey()
    {
        // Listing the object in flyItems keeps it tracked while in flight; OnDestroy removes it.
        if (!M_GamePlay.Instance.flyItems.Contains(m_GameObject))
        {
            M_GamePlay.Instance.flyItems.Add(m_GameObject);
        }
        
        // Chooses the collection slot that holds keys: slot 1 by default, otherwise slot 2 or 3 if
        // either is a large or small key slot; collectionSlot and m_TargetPos must stay paired.
        collectionSlot = 1;
        m_TargetPos = LevelManager.Instance.m_CollectionPos1;
        if (LevelManager.Instance.m_Collections[1] == Collections.Key_B || LevelManager.Instance.m_Collections[1] == Collections.Key_S)
        {
            collectionSlot = 2;
            m_TargetPos = LevelManager.Instance.m_CollectionPos2;
        }
        else if (LevelManager.Instance.m_Collections[2] == Collections.Key_B || LevelManager.Instance.m_Collections[2] == Collections.Key_S)
        {
            collectionSlot = 3;
            m_TargetPos = LevelManager.Instance.m_CollectionPos3;
        }

        m_BearAnimation.GetComponent<MeshRenderer>().sortingOrder = 260;
        // One random rate from 0.8 to 1.2 stretches both the hop and the tilt together, while the
        // bear's time scale is randomised on its own.
        float rate = UnityEngine.Random.Range(0.8f,1.2f);
        m_BearAnimation.state.SetAnimation(0, Anim_Head + "RC", false);
        m_BearAnimation.state.TimeScale = UnityEngine.Random.Range(0.85f, 1.15f);
        // Integer Random.Range excludes the upper bound, so the hop target is -100 to 99 on each
        // axis and the tilt -10 to 9 degrees.
        m_transform.DOMove(new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), 0.5f * rate).SetEase(Ease.OutCubic);
        m_transform.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(-10, 10)), 0.7f * rate, RotateMode.Fast).SetEase(Ease.OutSine);
    }


    void flyKey()
    {
       
        // Task progress is reported as the flight starts, before the slot count changes in
        // OnComplete.
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Key, 1, false);

        float flyDuration = 1.0f;
        Vector3[] paths = new Vector3[3];
        paths[0] = m_transform.position;
        paths[2] = m_TargetPos;
        // The middle waypoint lies 80% of the way to the target: start (0,0) and target (100,50)
        // give (80,40). The path is linear, so m_Curve_Move only shapes the timing.
        paths[1] = paths[0] * 0.2f + paths[2] * 0.8f;
        m_transform.DOPath(paths, flyDuration, PathType.Linear, PathMode.Full3D).SetEase(m_Curve_Move).
            OnComplete(() =>
           {
               LevelManager.Instance.AddCollection(collectionSlot, 1);

               LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
               Destroy(m_GameObject);
           });
        // Scale and rotation tweens share flyDuration, so they end with the path.
        m_transform.DOScale(0.4f, flyDuration).SetEase(m_Curve_Scale);
        m_transform.DORotate(Vector3.zero, flyDuration).SetEase(Ease.InBack);
    }

    void OnDestroy()
    {
        // Destroying a key always sets gameoverWaitTime to 0.5 seconds, whether or not it flew.
        M_GamePlay.Instance.gameoverWaitTime = 0.5f;

        if (M_GamePlay.Instance.flyItems.Contains(m_GameObject))
        {
            M_GamePlay.Instance.flyItems.Remove(m_GameObject);
        }
    }
}
