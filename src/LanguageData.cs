/*
 * One localized text row: a numeric ID with its Chinese and English strings.
 */
using UnityEngine;

public class LanguageData
{
    public int ID;
    public string Chinese;
    public string English;
}
