/*
 * Shows the level's goal panel. Awake localizes the title and hides the hero renderer. Start
 * copies the goals text and each collection target's sprite and required count from LevelManager.
 * A coroutine then reveals the hero one frame later with its slots reset to the setup pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class LevelTargetManager : MonoBehaviour
{
	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text m_TextGoals;
    [SerializeField]
    private CanvasGroup _chaseAlpha;
    [SerializeField]
    private Image[] _collectTarget;
    [SerializeField]
    private MeshRenderer _heroRender;
    [SerializeField]
    private SkeletonAnimation _HeroAnim;
    private M_CollegeSkillIndex index;

    void Awake()
	{
		this.SetFont ();
		Title.text = LanguageManager.GetInstance ().GetGameText (LanguageText.Goals_Title);
        _heroRender.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		m_TextGoals.text = LevelManager.Instance.m_levelGoals;
        // There is one slot per required item, so _collectTarget and LevelManager.collectItems
        // need at least needCounts.Count entries; slots past that count keep their current active
        // state.
        for (int i = 0;i < LevelManager.Instance.needCounts.Count;i++)
        {
            _collectTarget[i].gameObject.SetActive(true);
            _collectTarget[i].sprite = LevelManager.Instance.collectItems[i];
            _collectTarget[i].SetNativeSize();
            _collectTarget[i].GetComponentInChildren<Text>().text = LevelManager.Instance.needCounts[i].ToString();
        }

        StartCoroutine(coShowHero(_chaseAlpha));
    }

    IEnumerator coShowHero(CanvasGroup graph)
    {
        // Waits one frame before the hero renderer is turned on.
        yield return null;
        _heroRender.gameObject.SetActive(true);
        _HeroAnim.skeleton.SetSlotsToSetupPose();
    }

	public void ui_destroy()
	{
		Destroy (this.gameObject);
	}

    public void SetHeroSkin(M_CollegeSkillIndex index)
    {
        this.index = index;
    }
}
