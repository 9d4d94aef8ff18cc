/*
 * Builds and tears down a plate of macaroon cakes. InitMacaroon spawns one cake per remaining
 * count and balances the two colours. It places each cake from fixed position, scale and rotation
 * tables, then hooks both plate animations. Each CleanMacaroon call clears the most recently
 * spawned cake and makes the rest jump. When none remain, both plates play "2_pia", and its
 * completion destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 计数器管理器
/// </summary>
public class MacaroonManager : MonoBehaviour {

    [SerializeField]
    private Spine.Unity.SkeletonAnimation m_MacaroonPlateAnim1;

    [SerializeField]
    private Spine.Unity.SkeletonAnimation m_MacaroonPlateAnim2;

    [SerializeField]
    private GameObject macaroonCake;

    /// <summary>
    /// Parent of the spawned cakes, so the table values are applied in its local space.
    /// </summary>
    [SerializeField]
    private Transform cakesTrans;


    // 饼干道具
    private MacaroonItem m_Macaroon;


    // 当前的饼干集合
    private List<MacaroonCake> m_Cakes = new List<MacaroonCake>();


    // 位置序列
    private Vector3[] PosList = new Vector3[] {
         new Vector3(-36f, 34f, 0f),
         new Vector3(14f, 5f, 0f),
         new Vector3(73f, 9.0f, 0f),
         new Vector3(41f, -42f, 0f),
         new Vector3(-67f, -43f, 0f),
         new Vector3(82f, -81f, 0f),
         new Vector3(57f, -89f, 0f),
         new Vector3(-10f, -100f, 0f),
         new Vector3(-79f, -95f, 0f)
    };


    // 比例序列
    private Vector3[] ScaleList = new Vector3[] {
        new Vector3(0.9f, 0.9f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.9f, 0.9f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
        new Vector3(0.8f, 0.8f, 1f),
    };

    // 角度序列
    private Vector3[] RotationList = new Vector3[] {
        new Vector3(0f, 0f, 15f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, -23f),
        new Vector3(0f, 0f, -8f),
        new Vector3(0f, 0f, -10f),
        new Vector3(0f, 0f, -22f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, -11f),
        new Vector3(0f, 0f, 14f),
    };

    // 计数列表
    private int[] CountList = new int[2];


    // 初始化
    public void InitMacaroon(MacaroonItem newItem)
    {
        this.m_Macaroon = newItem;

        // The three tables hold nine entries each, indexed by cake number, and LeftCount is the
        // number of cakes spawned.
        int index = m_Macaroon.LeftCount;
        int half_count = index / 2;

        // 重置计数表
        CountList = new int[2];


        for (int i = 0; i < index; i++)
        {
            // 随机颜色
            int colorIndex = M_Functions.RandomInt(2);
            // Caps a colour once it holds half the cakes. LeftCount 4 gives half_count 2, so after
            // one colour has two cakes the rest go to the other, ending two and two. With an odd
            // count, one colour gets the extra cake.
            if (CountList[colorIndex] == half_count)
            {
                colorIndex = (colorIndex + 1) % 2;
            }

            // 插入颜色序号
            CountList[colorIndex]++;

            // 新建圆饼实例
            MacaroonCake cake = GameObject.Instantiate(macaroonCake, cakesTrans).GetComponent<MacaroonCake>();
            // Each later cake sits 0.001 further along negative z, so cake 0 is at z -1.0001 and
            // cake 2 at -1.0021, giving a fixed draw order.
            cake.transform.localPosition = PosList[i] + new Vector3(0, 0, -1.0001f - i * 0.001f);
            cake.transform.localScale = ScaleList[i];
            cake.transform.localRotation = Quaternion.Euler(RotationList[i]);
            cake.InitCake(colorIndex);

            this.m_Cakes.Add(cake);
        }

        this.m_MacaroonPlateAnim1.state.Complete += State_Complete1;
        this.m_MacaroonPlateAnim2.state.Complete += State_Complete2;


    }

    /// <summary>
    /// 动画1回调
    /// </summary>
    /// <param name="trackEntry"></param>
    void State_Complete1(Spine.TrackEntry trackEntry)
    {
        // A finished "2_jump" returns the plate to a looping wait; "2_pia" destroys the whole
        // object.
        switch (trackEntry.ToString())
        {
            case "2_pia":
                Destroy(this.gameObject);
                break;
            case "2_jump":
                this.m_MacaroonPlateAnim1.state.SetAnimation(0, "1_wait", true);
                break;
        }
    }

    /// <summary>
    /// 动画2回调
    /// </summary>
    /// <param name="trackEntry"></param>
    void State_Complete2(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case "2_pia":
                Destroy(this.gameObject);
                break;
            case "2_jump":
                this.m_MacaroonPlateAnim2.state.SetAnimation(0, "1_wait", true);
                break;
        }
    }

    /// <summary>
    /// 圆饼被消除
    /// </summary>
    public void CleanMacaroon()
    {
        // 如果无残余数则返回
        if (m_Macaroon.LeftCount < 1)
        {
            return;
        }

        // m_Cakes and LeftCount are kept in step, so index LeftCount - 1 is the last cake in the
        // list. With 3 left it clears m_Cakes[2], leaving cakes 0 and 1 to jump.
        this.m_Cakes[m_Macaroon.LeftCount - 1].CleanCake();
        this.m_Cakes.RemoveAt(m_Macaroon.LeftCount - 1);
        m_Macaroon.LeftCount--;
 
        if (m_Macaroon.LeftCount < 1)
        {
            // 物体消除
            MacaroonCleaned();
        }
        else
        {
            // 还有残余，所有饼干跳起来
            for (int i = 0; i < m_Macaroon.LeftCount; i++)
            {
                this.m_Cakes[i].CakeJump();
            }
        }

    }


    /// <summary>
    /// 注意圆饼要在物体销毁之前销毁
    /// </summary>
    private void MacaroonCleaned()
    {
        // Both plates play the non-looping "2_pia", and whichever completes first destroys this
        // object.
        this.m_MacaroonPlateAnim1.state.SetAnimation(0, "2_pia", false);
        this.m_MacaroonPlateAnim2.state.SetAnimation(0, "2_pia", false);
    }


}
