/*
 * Keeps a UI `Text` translated. On `Start` it registers itself in `LanguageManager`'s
 * `m_LanguageSet` and applies the current text and font. It unregisters in `OnDestroy`, so the set
 * never holds a destroyed component. The `changeText` and `changeFont` flags gate each part
 * separately. The `test` flag also runs the text through `ArabicFixer.Fix`.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoTranslate : MonoBehaviour
{
    [SerializeField] private UITextIndex index;
    [SerializeField] private bool test = false;
    [SerializeField] private bool changeText = true;
    [SerializeField] private bool changeFont = true;
    void Start()
    {
        LanguageManager.GetInstance().m_LanguageSet.Add(this);
        ChangeLanguage();
        ChangeFont();
        if (test)
        {
            Debug.Log(ArabicTest.ArabicFixer.Fix(GetComponent<UnityEngine.UI.Text>().text));
            // Runs after `ChangeLanguage`, so it fixes the already-translated text.
            GetComponent<UnityEngine.UI.Text>().text = ArabicTest.ArabicFixer.Fix(GetComponent<UnityEngine.UI.Text>().text);
        }
    }

    private void OnDestroy()
    {
        LanguageManager.GetInstance().m_LanguageSet.Remove(this);
    }

    public void ChangeLanguage()
    {
        if (changeText)
        {
            // The `UITextIndex` value is cast to `int` and used as the lookup key for
            // `GetGameText`.
            GetComponent<UnityEngine.UI.Text>().text = LanguageManager.GetInstance().GetGameText((int)index);
        }

    }

    public void ChangeFont()
    {
        if (changeFont)
        {
            GetComponent<UnityEngine.UI.Text>().font = LanguageManager.GetInstance().GetGameFont();
        }
    }
}
