/*
 * Animates the level HUD with DOTween. UIMoveIn hides the buttons, slides each bottom element up
 * from 600 units below after a staggered delay starting at 2.5 s, slides the bar in from 600 units
 * to the right, and re-enables the buttons last. UIMoveOut shifts the game offset up, runs the top
 * and bottom exit coroutines together, and on a win spawns the victory animation after 0.5 s,
 * which VictoryShow and VictoryOut then drive.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class UIHandler_Level : MonoBehaviour {

    [SerializeField]
    Transform[] _ui_Bottoms;
    [SerializeField]
    Transform[] _ui_Tops;
    [SerializeField]
    SkillManManager _ui_Hero;
    [SerializeField]
    GameObject _anim_Victory;
    [SerializeField]
    GameObject[] _Buttons;


    [SerializeField]
    private Transform bar;
    private Anim_Victory _anim_victory;

    public void UIMoveIn()
    {
        for (int i = 0, len = _Buttons.Length; i < len; i++)
        {
            _Buttons[i].SetActive(false);
        }
        _UIMoveIn_Bottom();
    }

    void _UIMoveIn_Bottom()
    {
        // Each random gap is at most 1/count, capped at 0.2 s. For example, 4 elements give 0.2
        // and 10 give 0.1, so the total stagger stays near one second or less; with zero elements,
        // 1/0 is float infinity and is capped to 0.2.
        float maxTime = 1f / _ui_Bottoms.Length;
        if (maxTime > 0.2f) maxTime = 0.2f;
        float time = 2.5f;
        for (int i = 0, len = _ui_Bottoms.Length; i < len; i++)
        {
            Vector2 origPos = _ui_Bottoms[i].localPosition;
			_ui_Bottoms[i].localPosition = origPos + Vector2.down * 600;
            time += Random.Range(0f, maxTime);
			// Copied into locals so each closure captures its own delay and transform instead of
			// the loop's shared variable.
			float timeReady=time;
			Transform m_item=_ui_Bottoms[i];
            Common_Expand.delayCall(this, () =>
            {
				m_item.DOLocalMoveY(origPos.y
				                  , 0.6f)
					.SetEase(Ease.InOutBack);
            }, timeReady);
        }
        Vector2 barOrigPos = bar.localPosition;
        bar.localPosition = barOrigPos + Vector2.right * 600;
		time += Random.Range(0f, maxTime);
		float timeNext=time;
		Transform item=bar;
        Common_Expand.delayCall(this, () => {
			item	.DOLocalMoveX(barOrigPos.x
			              , 0.6f)
					.SetEase(Ease.InOutBack);
        }, timeNext);

        for (int i = 0, len = _Buttons.Length; i < len; i++)
        {
            // Each button gets its own local for the closure and appears 0.4–0.6 s after the bar's
            // delay.
            GameObject button = _Buttons[i];
            Common_Expand.delayCall(this, () =>
            {
                button.SetActive(true);
            }, time + Random.Range(0.4f, 0.6f));
        }
    }

    public void UIMoveOut(bool isWin)
    {
        // Moves the shared game offset 500 units above its original and keeps the Vector3 copy in
        // step.
        M_Functions.GamePosOffset = M_Functions.GamePosOffset_Orig + Vector2.up * 500;
        
        M_Functions.GamePosOffsetV3 = M_Functions.GamePosOffset;
        
        StartCoroutine(_UIMoveOut_Top());
        StartCoroutine(_UIMoveOut_Bottom(isWin));
        if (isWin)
        {
			Common_Expand.delayCall (this, () => {
				_anim_victory     	=Instantiate(_anim_Victory, Vector2.zero, Quaternion.identity)
					.GetComponent<Anim_Victory>();    		
			}, 0.5f);
        }
    }

    IEnumerator _UIMoveOut_Top()
    {
        float maxTime = 1f / _ui_Tops.Length;
        if (maxTime > 0.2f) maxTime = 0.2f;

        for (int i = 0, len = _ui_Tops.Length; i < len; i++)
        {
			// The move is relative to the current position, so a second call before the first
			// finishes goes another 500 further.
			_ui_Tops[i].DOLocalMoveY(_ui_Tops[i].localPosition.y+500, 0.6f).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(Random.Range(0f, maxTime));
        }
    }

    IEnumerator _UIMoveOut_Bottom(bool isWin)
    {
        if (_ui_Hero != null)
        {
            if (isWin)
            {
                _ui_Hero.ManWinRC();
            }
            else
            {
                _ui_Hero.ManLoseRC();
            }
        }
        float maxTime = 1f / _ui_Bottoms.Length;
        if (maxTime > 0.2f) maxTime = 0.2f;
        // Runs in reverse order so the last bottom element leaves first; the bar slides out only
        // after the loop.
        for (int i = _ui_Bottoms.Length - 1; i >= 0; i--)
        {
			_ui_Bottoms[i].DOLocalMoveY(_ui_Bottoms[i].localPosition.y - 600, 0.6f).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(Random.Range(0f, maxTime));
        }
		bar.DOLocalMoveX(bar.localPosition.x + 600, 0.6f).SetEase(Ease.InOutBack);
    }

    public void VictoryShow()
    {
        
        // This stays null until the delayed spawn in UIMoveOut, so earlier calls do nothing.
        if (_anim_victory != null)
            _anim_victory.VictoryShow();
    }

    public void VictoryOut()
    {
        if (_anim_victory != null)
            _anim_victory.VictoryOut();
    }
}
