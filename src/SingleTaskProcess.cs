/*
 * Shows a popup for one request's progress. initTaskProcess puts it in one of three vertical slots
 * by index and staggers its start. MoveIn scales it in, animates the counter and bar from the
 * value before the latest change up to the current value capped at the request's count, and
 * reports whether the count is reached. Two seconds after it appears, MoveOut slides and shrinks
 * it and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SingleTaskProcess : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _curve_MoveIn;
    [SerializeField]
    private AnimationCurve _curve_MoveOut;
    [SerializeField]
    private AnimationCurve _curve_MoveIn_Icon;
    [SerializeField]
    private Transform _target_icon;
    [SerializeField]
    private RectTransform _bar;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _text_count;
    [SerializeField]
    private UIImg_Spr_Pairs _icon_bg_pair;
    private SG_Task_Request _request;

    private int PosXLength = 410;
    private int minPosX = 30;
    private int maxPosX = 440;

    /// <summary>
    /// Slot from 0 to 2 within a batch of three; slot 0 plays the show and hide sounds.
    /// </summary>
    private int id = -1;

    public bool initTaskProcess(SG_Task_Request request,int index)
    {
        // Slot Y positions are 100, -200 and -500.
        id = index % 3;
        _request = request;
        _icon.sprite = _request.Icon;
        _icon_bg_pair.RefreshSpr(M_Functions.BoolToInt( _request.isDaily) );
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 100 - 300 * id);
        // Batches of three start 3 s apart and slots 0.2 s apart, after a 0.5 s base; index 4
        // gives 3 + 0.2 + 0.5 = 3.7 s.
        float delayTime = index / 3 * 3 + id * 0.2f + 0.5f;
        if (id == 0)
        {
            this.delayCall(() =>
            {
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Task_Progress_Show);
            }, 0.5f);
        }
        return MoveIn(delayTime);
    }

    private bool MoveIn(float delayTime)
    {
        bool ret = false;
        
        transform.localScale = Vector2.zero;

        // The start value is the current value minus the recent change, with the change clamped so
        // the start never drops below 0. An end of 5 and a change of 8 start at 0.
        int ScoreEnd = SG_TaskManager.GetInstance().GetTaskData(_request.DataType, _request.isDaily);
        int ScoreChange = SG_TaskManager.GetInstance().GetTaskDataChange(_request.DataType, _request.isDaily);

        if (ScoreChange > ScoreEnd)
            ScoreChange = ScoreEnd;
        int Score = ScoreEnd - ScoreChange;

        //最后超出
        if (ScoreEnd >= _request.Count)
        {
            ScoreEnd = _request.Count;
            ret = true;
        }

        _text_count.text = Score + "/" + _request.Count;
        // The bar is 30 wide plus 410 scaled by progress; 3/10 gives 153.
        _bar.sizeDelta = new Vector2(30f + 410f * Score / _request.Count, 107);

        this.delayCall(() =>
        {
            float time = 0.5f;
            transform.DOScale(Vector3.one, time).SetEase(_curve_MoveIn).OnComplete
            (() =>
            {
                // After the scale-in, the integer counter counts up to ScoreEnd over 1 s,
                // redrawing the text and bar at each step.
                DOTween.To(() => Score, x => { Score = x;
                    _text_count.text = Score + "/" + _request.Count;
                    _bar.sizeDelta = new Vector2(30f + 410f * Score / _request.Count, 107);
                }, ScoreEnd, 1).OnComplete(() => {
                    // "Complete" replaces the counter only when the value was capped at the count.
                    if(ScoreEnd == _request.Count)
                    {
                        _text_count.text = "Complete";
                    }
                });
            });
            _target_icon.DORotate(new Vector3(0, 0, -15), time * 1.8f).SetEase(_curve_MoveIn_Icon);
            
        }, delayTime);

        // Hiding is timed from the same start delay, 2 s after the popup appears.
        this.delayCall(() =>
        {
            MoveOut();
        }, delayTime + 2);

        return ret;
    }

    private void MoveOut()
    {
        // Slides to Y 100 while shrinking and is destroyed when the shrink ends.
        GetComponent<RectTransform>().DOAnchorPosY(100,0.5f);
        if (id == 0)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Task_Progress_Out);
        }
        transform.DOScale(0, 0.5f).SetEase(_curve_MoveOut).OnComplete(() =>
        {
            Destroy(gameObject);
        });
        _target_icon.DORotate(new Vector3(0, 0, 25), 0.2f).SetEase(_curve_MoveOut);
    }

}
