/*
 * Drives a redeem-code panel. The input field's end-of-edit check marks the code as well or badly
 * formed by its length, and the redeem action passes only a well-formed code to
 * Aux_UnityAndroid.RedeemGift. Closing sets isEnd, so later redeem calls do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CommonCode;


public class RedeemGiftManager : MonoBehaviour
{
    [SerializeField]
    private InputField m_TextReedom;

    [SerializeField]
    private Image m_JudgeFormat;

    [SerializeField]
    Sprite[] ImageIsFormatRight;

    private Transform m_transform;

    private bool isEnd = false;

    private bool isFormatRight;

    public ShopManager m_shop;

    // Use this for initialization
    void Start()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        m_JudgeFormat.gameObject.SetActive(false);
        Common_Expand.SetFont(this);
        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
    }
    
    public void OnEndEdit()
    {
        if (m_TextReedom.text.Length > 0)
        {
            m_JudgeFormat.gameObject.SetActive(true);

            // Only lengths of exactly 19 or 5 characters count as well formed. Sprite 1 marks a
            // match and sprite 0 a mismatch, while an empty field hides the marker.
            if (m_TextReedom.text.Length == 19 || m_TextReedom.text.Length == 5)
            {
                m_JudgeFormat.sprite = ImageIsFormatRight[1];
                isFormatRight = true;
            }
            else
            {
                m_JudgeFormat.sprite = ImageIsFormatRight[0];
                isFormatRight = false;
            }
        }
        else
        {
            m_JudgeFormat.gameObject.SetActive(false);
            isFormatRight = false;
        }
    }

    public void ui_Redeem()
    {
        if (isEnd)
        {
            return;
        }

        // isFormatRight reflects the last OnEndEdit, so OnEndEdit must run before a redeem can go
        // through.
        if (isFormatRight)
        { 
            Glb<Aux_UnityAndroid>.Inst.RedeemGift(m_TextReedom.text);
        }
    }

    public void ui_Close()
    {
        isEnd = true;
        UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
    }
}
