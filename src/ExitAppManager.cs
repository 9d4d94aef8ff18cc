/*
 * Runs the quit-confirmation popup. Awake applies the font and localized texts. Resume or the
 * Escape key fades the popup out over 0.5 s and then destroys it, while Exit quits the
 * application.
 */
using UnityEngine;
using CommonCode;
using UnityEngine.UI;

public class ExitAppManager : MonoBehaviour
{
	[SerializeField]
	Tween[] _out;
	private AsyncOperation async;
	
	bool isEnd;

    public TilteManager m_title;

    [SerializeField]
    private Text Text_Resume;
    [SerializeField]
    private Text Text_Describe;
    [SerializeField]
    private Text Text_Quit;

	// Use this for initialization
	void Awake ()
	{
        Common_Expand.SetFont(this);

        Text_Resume.text = LanguageManager.GetInstance().GetGameText(LanguageText.Resume);
        Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.QuitGameDetail);
        Text_Quit.text = LanguageManager.GetInstance().GetGameText(LanguageText.QuitGame);

    }
	
	 public void ui_btnClose() 
	 {
		 // Ignores a second close, such as Escape pressed while the fade is running.
		 if(isEnd) 
			return;
			
		Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
			
		isEnd = true;
		// Lets the title screen open the popup again, after Resume as after Escape.
		if (m_title != null)
		{
			m_title.isOpenPop = false;
		}
		MyDotweenAdd.FadeTo(this.gameObject,0f,0.5f,DG.Tweening.Ease.Linear);
		this.delayCall(()=> 
		{
			Destroy(this.gameObject);
			isEnd = false;
		},0.5f);
	}
	
	public void ui_btnExit() 
	{
		Application.Quit();
		
	}
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			ui_btnClose();
		}
		
	}

	public void ui_destroy() {
		Destroy(this.gameObject);
		isEnd = false;
	}

}
