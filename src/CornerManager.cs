/*
 * Shows an item's power as a number on a corner badge and keeps ItemManager.m_Power in step with
 * it. setCorner adds n to the stored power, shows the sum and reparents the badge under the item's
 * "Item" child. changePower later rewrites the text and destroys the badge once the power falls to
 * 1 or below.
 */
using UnityEngine;

public class CornerManager : MonoBehaviour
{

    private Transform m_transform;
    // Use this for initialization
    void Start()
    {
        m_transform = this.transform;
        // The text mesh takes the badge sprite's sorting order, so the two draw together.
        m_transform.Find("CornerText").GetComponent<MeshRenderer>().sortingOrder = this.GetComponent<SpriteRenderer>().sortingOrder;
    }

    public void setCorner(GameObject m_item, int n)
    {
        // Example: stored power 3 with n = 2 stores and shows 5.
        int m_n = n + m_item.GetComponent<ItemManager>().m_Power;
        m_item.GetComponent<ItemManager>().m_Power = m_n;
        // The transform is fetched again because setCorner can run before Start.
        m_transform = this.transform;
        Transform m_text = m_transform.Find("CornerText");
        m_text.GetComponent<TextMesh>().text = m_n.ToString();
        Vector3 m_pos;
        // The size is chosen from n, not from the sum: n = 4 gives size 7, n = 12 gives size 5.
        if (n < 10)
        {
            m_pos = new Vector3(40, -56, -0.5f);
            m_text.GetComponent<TextMesh>().characterSize = 7;
        }
        else
        {
            m_pos = new Vector3(40, -56, -0.5f);
            m_text.GetComponent<TextMesh>().characterSize = 5;
        }
        m_transform.parent = m_item.transform.Find("Item");
        m_transform.localPosition = m_pos;
    }

    public void changePower(int newPower)
    {
        Transform m_text = m_transform.Find("CornerText");
        m_text.GetComponent<TextMesh>().text = newPower.ToString();
        // A power of 1 or less removes the whole badge object.
        if (newPower <= 1)
        {
            Destroy(this.gameObject);
        }
        else if (newPower < 10)
        {
            m_text.GetComponent<TextMesh>().characterSize = 7;
        }
        else
        {
            m_text.GetComponent<TextMesh>().characterSize = 5;
        }
    }
}
