/*
 * Provides a lazily created singleton that serves localized strings and a matching font. On
 * creation it loads the language data from a JSON resource and fills an ID-to-text table from the
 * Chinese or English column, based on M_GameData.language. Callers look text up by numeric ID or
 * LanguageText value, and tutorial text is found by building enum member names. ChangeLanguage
 * rebuilds the table and font, then tells every registered AutoTranslate to refresh.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    private static LanguageManager instance = null;
    private Font gameFont;
    private Dictionary<int, string> gameText = new Dictionary<int, string>();
    private static XMLNode node;

    public HashSet<AutoTranslate> m_LanguageSet = new HashSet<AutoTranslate>();


    /// <summary>
    /// AddComponent runs Awake at once, so the text table and font are loaded before the new
    /// instance is returned.
    /// </summary>
    public static LanguageManager GetInstance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("Go_LanguageManager");
            obj.hideFlags = HideFlags.HideAndDontSave;
			GameObject.DontDestroyOnLoad (obj);
            instance = obj.AddComponent<LanguageManager>();
        }
        return instance;
    }

    void Awake() {
        TextAsset textAsset2 = Resources.Load("LevelRes/Languages/LanguageData") as TextAsset;
        List<LanguageData> languageList = JsonMapper.ToObject<List<LanguageData>>(textAsset2.text);
        gameText.Clear();
        SetGameText(languageList);
        SetTextFont();
    }

    private void SetGameText(List<LanguageData> languageList) {
        foreach (var language in languageList) {
            // Any language value other than Chinese uses the English column. A duplicate ID in the
            // data makes Add throw.
            switch ((LanguageIndex)M_GameData.language) {
                case LanguageIndex.Chinese:
                    gameText.Add(language.ID, language.Chinese);
                    break;
                default:
                    gameText.Add(language.ID, language.English);
                    break;
            }
        }
    }

    private void SetTextFont() {
        switch ((LanguageIndex)M_GameData.language) {
            case LanguageIndex.Chinese:
                gameFont = Resources.Load<Font>("LevelRes/Font/CooperStd");
                break;
            default:
                gameFont = Resources.Load<Font>("LevelRes/Font/hkhbt");
                break;
        }

    }
    //! 获取游戏内的文字
    public string GetGameText(int key) {
        // A missing key is logged and yields an empty string instead of throwing.
        if (gameText.ContainsKey(key)) {
            return gameText[key];
        } else {
            Debug.Log(key);
            return string.Empty;
        }
    }
    public string GetGameText(LanguageText key) {
        return GetGameText((int)key);
    }
    public Font GetGameFont() {
        return gameFont;
    }
    //! 获取用于教程的文字
    public string GetGuideText(int Level, int index) {
        System.Type type = typeof(LanguageText);
        string guideStr = "Guide_Level_" + Level + "_" + index;
        try {
            // The member name is parsed, formatted as its numeric value and used as the ID. For
            // level 2 and index 3, this tries Guide_Level_2_3 first.
            return GetGameText((LanguageText)int.Parse(System.Enum.Format(type, System.Enum.Parse(type, guideStr), "d")));
        } catch {
            try {
                // If no such member exists, this falls back to the level-wide name, such as
                // Guide_Level_2. If that also fails, it logs an error and returns empty.
                return GetGameText((LanguageText)int.Parse(System.Enum.Format(type, System.Enum.Parse(type, "Guide_Level_" + Level), "d")));
            } catch{
                Debug.LogError("没有找到新手引导文字：" + "Level_" + Level + "_" + index);
            }
         }
        return string.Empty;
    }
    // 改变语言
    public void ChangeLanguage() {
        TextAsset textAsset2 = Resources.Load("LevelRes/Languages/LanguageData") as TextAsset;
        List<LanguageData> languageList = JsonMapper.ToObject<List<LanguageData>>(textAsset2.text);
        // Clearing is needed because SetGameText uses Add, which would throw on IDs already
        // present.
        gameText.Clear();
        SetGameText(languageList);
        SetTextFont();
        foreach (AutoTranslate item in m_LanguageSet) {
            item.ChangeLanguage();
            item.ChangeFont();
        }
    }



}
