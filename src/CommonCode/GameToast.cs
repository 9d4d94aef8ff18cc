/*
 * Shows a notice toast. SetText fills the localized title and the message, then starts a coroutine
 * that copies a CanvasGroup's alpha onto the hero Spine skeleton each frame, so the hero fades
 * along with the panel. ui_destroy removes the toast object.
 */
using CommonCode;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
    public class GameToast : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private Text Title;

        [SerializeField]
        private CanvasGroup _chaseAlpha;
        [SerializeField]
        private MeshRenderer _heroRender;
        [SerializeField]
        private Spine.Unity.SkeletonAnimation _HeroAnim;
        
        public void SetText(string text)
        {
            Common_Expand.SetFont(this);
            Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Notice);
            _heroRender.gameObject.SetActive(false);
            m_text.text = text;
            _heroRender.material.SetColor("_cColor", Color.white);
            StartCoroutine(coHeroColor(_chaseAlpha));
        }

        IEnumerator coHeroColor(CanvasGroup graph)
        {
            // The hero stays hidden for one frame, then shows with its alpha already tracking the
            // group; the loop runs until the object is destroyed.
            yield return null;
            _heroRender.gameObject.SetActive(true);
            while (true)
            {
                _HeroAnim.Skeleton.a = graph.alpha;
                yield return null;
            }
        }
        public void ui_destroy()
        {
            Destroy(gameObject);
        }
    }
}
