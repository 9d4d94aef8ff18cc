using DG.Tweening;
using UnityEngine;

/// <summary>
/// Standard move-in and move-out of popup panels. A move-in plays from the hidden state to where the panel
/// stands now; a move-out plays the other way and then destroys the popup (the panel's root object).
/// Plain: scales up from nothing. Popup: drops in from one screen above. Paper: unfolds vertically.
/// </summary>
public class UIMovement
{
    private const float MoveInTime = 0.4f;
    private const float MoveOutTime = 0.3f;
    // One screen height of the 1080x1920 canvas layout.
    private const float PopupDrop = 1920f;

    private static UIMovement instance;

    public static UIMovement GetInstance()
    {
        if (instance == null)
        {
            instance = new UIMovement();
        }
        return instance;
    }

    public void UI_MoveIn(GameObject go)
    {
        Transform trans = go.transform;
        Vector3 scale = trans.localScale;
        trans.DOKill();
        trans.localScale = Vector3.zero;
        trans.DOScale(scale, MoveInTime).SetEase(Ease.OutBack);
    }

    public void UI_MoveOut(GameObject go)
    {
        Transform trans = go.transform;
        trans.DOKill();
        trans.DOScale(Vector3.zero, MoveOutTime).SetEase(Ease.InBack).OnComplete(() => Close(go));
    }

    public void UI_MoveIn_Popup(GameObject go)
    {
        Transform trans = go.transform;
        Vector3 pos = trans.localPosition;
        trans.DOKill();
        trans.localPosition = pos + Vector3.up * PopupDrop;
        trans.DOLocalMove(pos, MoveInTime).SetEase(Ease.OutBack);
    }

    public void UI_MoveOut_Popup(GameObject go)
    {
        Transform trans = go.transform;
        trans.DOKill();
        trans.DOLocalMove(trans.localPosition + Vector3.up * PopupDrop, MoveOutTime).SetEase(Ease.InBack).OnComplete(() => Close(go));
    }

    public void UI_MoveIn_Paper(GameObject go)
    {
        Transform trans = go.transform;
        Vector3 scale = trans.localScale;
        trans.DOKill();
        trans.localScale = new Vector3(scale.x, 0, scale.z);
        trans.DOScale(scale, MoveInTime).SetEase(Ease.OutBack);
    }

    public void UI_MoveOut_Paper(GameObject go)
    {
        Transform trans = go.transform;
        Vector3 scale = trans.localScale;
        trans.DOKill();
        trans.DOScale(new Vector3(scale.x, 0, scale.z), MoveOutTime).SetEase(Ease.InBack).OnComplete(() => Close(go));
    }

    private void Close(GameObject go)
    {
        if (go != null)
        {
            Object.Destroy(go.transform.root.gameObject);
        }
    }
}
