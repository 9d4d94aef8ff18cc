/*
 * Controls a Spine item that stays frozen at time scale 0 until StartFly. setAnimation sets an
 * action on track 1 and freezes it again. StartFly unfreezes it and raises it to sorting order
 * 200. When an entry whose underscore-split name has "qilai" as its second part ends or completes,
 * the item loops the matching "feixing" animation on track 2. Mouse presses and releases go to
 * M_GamePlay with the parent object.
 */
using UnityEngine;

public class Item_SquareMarchManager : MonoBehaviour
{

    private Spine.Unity.SkeletonAnimation m_animation;

    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.TimeScale = 0;
        m_animation.state.End += state_End;
        m_animation.state.Complete += state_End;
    }

    void state_End(Spine.TrackEntry trackEntry)
    {


        string str = trackEntry.ToString();
        // Example: "a_qilai_b" splits into a, qilai and b, giving "a_feixing_b".
        string[] strArr = str.Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (strArr[1] == "qilai")
        {
            m_animation.state.SetAnimation(2, strArr[0] + "_feixing_" + strArr[2], true);
        }
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void StartFly()
    {
        m_animation.state.TimeScale = 1;
        GetComponent<MeshRenderer>().sortingOrder = 200;
    }

    public void setAnimation(string m_action)
    {
        // The component is fetched again because setAnimation can run before Start.
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.SetAnimation(1, m_action, false);
        m_animation.state.TimeScale = 0;
    }

    void OnMouseDown()
    {
        M_GamePlay.Instance.ClickItem(this.transform.parent.gameObject, this.transform.parent.localPosition);
    }

    void OnMouseUp()
    {
        M_GamePlay.Instance.ClickUp(this.transform.parent.gameObject);
    }
}
