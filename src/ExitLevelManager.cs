/*
 * Runs the in-level quit dialog. The close button plays every tween in _out. The exit button first
 * charges a heart if one is in use, then clears the task buffer and spawns the loading canvas,
 * handing this instance to its LoadingManager. LoadLevelScene kills all tweens, sets the back mode
 * to game mode and loads MapScene asynchronously, and ui_destroy removes the dialog.
 */
using UnityEngine;
using System.Collections;
using CommonCode;

public class ExitLevelManager : MonoBehaviour
{
	[SerializeField]
	CommonCode.Tween[] _out;
	
	[SerializeField]
	UnityEngine.UI.Text Text_Title;
	[SerializeField]
	UnityEngine.UI.Text Text_Describe;
	[SerializeField]
	UnityEngine.UI.Text Text_OK;
	
	AsyncOperation async = null; 
	private bool isEnd = false;
	
	void Awake()
	{
		// The title and OK carry AutoTranslate; no UITextIndex names the description, so it is set here.
		Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.Quit_Text);
	}
	
	public void ui_btnClose()
	{
		// isEnd is set by both buttons and never reset, so only the first press on either button
		// has any effect.
		if(isEnd)	return;
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		
		isEnd = true;
		foreach(Tween t in _out)
		{
			t.replay();
		}
	}
	
	public void ui_btnExit()
	{
		if(isEnd)	return;
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		
		// An expired unlimited-health period is switched off first, so this same exit is charged
		// normally below.
		if(M_GameData.CheckFinishCountDownUnlimitedHealth())
		{
			M_GameData.SetUnlimitedHealth(false);
		}
		if(!M_GameData.GetUnlimitedHealth())
		{
			M_GameData.ProcessHealthCountDown();
			// Only a heart flagged as in use is taken, and the flag is cleared so it cannot be
			// charged twice; dropping to exactly 4 (for example 5 to 4) starts the recovery
			// countdown, otherwise the countdown restarts only if the previous one has finished.
			if(M_GameData.getHeartUse())
			{
				M_GameData.setHeart(M_GameData.getHeart() - 1);
				M_GameData.setHeartUse(false);
				if(M_GameData.getHeart() == 4)
				{
					M_GameData.SetCountDownTimeRecover();
				}
				else if(M_GameData.CheckFinishCountDownRecover())
				{
					M_GameData.SetCountDownTimeRecover();
				}
			}
		}
		
		isEnd = true;	
		loadLevel();
	}

	void loadLevel()
	{
		TaskSystem.GetInstance().ClearTaskDataBuffer();
		M_GameData.SetShowTaskList(false);
		
		GameObject m_obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
		m_obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingExitLevel,M_Functions.RandomLoading);
		m_obj.GetComponent<LoadingManager>().m_exitLevelManager = this;
	}
	
	public void LoadLevelScene()
	{
		StartCoroutine(loadSence());
	}
	
	IEnumerator  loadSence()
	{
		DG.Tweening.DOTween.KillAll(false);
		M_GameData.SetBackMode(BackMode.GameMode);
		
		async = Application.LoadLevelAsync("MapScene");
		
		yield return async; 
	}

	public void ui_destroy()
	{
		Destroy(gameObject);
	}
}
