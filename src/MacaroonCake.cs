/*
 * Animates one macaroon cake on a plate. InitCake picks its skin from the colour index and hooks
 * the completion handler. CakeJump plays a jump that returns to the waiting pose. CleanCake plays
 * either a collect or a burst animation, and the completion handler then destroys the cake. isBoom
 * makes cleaning one-shot and blocks later jumps.
 */
using UnityEngine;
using Spine;

public class MacaroonCake : MonoBehaviour {
    
    [SerializeField]
    private Spine.Unity.SkeletonAnimation cakeAnim;

    // 圆饼的颜色，0：blue, 1：red(blue的颜色模型直接适用于红色皮肤)
    private int _colorID;
    private bool isBoom;

    /// <summary>
    /// 更换皮肤
    /// </summary>
    /// <param name="index"></param>
    public void InitCake(int index)
    {
        _colorID = index;
        string skinName = "qian";
        // Any index above 0 uses the "sheng" skin; 0 or below keeps "qian".
        if (_colorID > 0)
        {
            skinName = "sheng";

        }
        cakeAnim.skeleton.SetSkin(skinName);
        // Each call adds another handler, so InitCake runs once per cake.
        cakeAnim.state.Complete += State_Complete;
    }

    /// <summary>
    /// 圆饼清理 1) 拿到 2）炸
    /// </summary>
    public void CleanCake()
    {
        if (this.isBoom)
        {
            return;
        }
        else
        {
            this.isBoom = true;
        }

        cakeAnim.GetComponent<MeshRenderer>().sortingOrder = 300;
        // When the level collects macaroons, each Spine event of the collect animation reports the
        // "mkl" bone's world position and the colour to MoveEffectManager.
        if (LevelManager.Instance.m_Collections.contains( Collections.Macaroon))
        {
            cakeAnim.state.SetAnimation(0, "4_collect", false).Event += (t, e) => {
                MoveEffectManager.Instance.MacaroonCollect(this.GetComponent<global::Spine.Unity.SkeletonRenderer>().skeleton.FindBone("mkl").GetWorldPosition(cakeAnim.transform), _colorID);
            };
        }
        else
        {
            cakeAnim.state.SetAnimation(0, "3_boom", false);
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Macaron_Out);
    }


    /// <summary>
    /// 动画监听
    /// </summary>
    /// <param name="trackEntry"></param>
    void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case "4_collect":
                Destroy(this.gameObject);
                break;
            case "3_boom":
                Destroy(this.gameObject);
                break;
            case "2_jump":
                if (this.isBoom)
                {
                    this.CleanCake();
                }
                else
                {
                    cakeAnim.state.SetAnimation(0, "1_wait", false);
                }
                break;
        }

    }


    /// <summary>
    /// 圆饼跳起
    /// </summary>
    public void CakeJump()
    {
        if (this.isBoom)
        {
            return;
        }
        cakeAnim.state.SetAnimation(0, "2_jump", false);
    }
}
