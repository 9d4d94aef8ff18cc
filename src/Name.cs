/*
 * Maps task, element and character enum values to display names through three static switches. Any
 * value without a case returns an empty string. Task and element names are fixed Chinese text.
 * Character names mix fixed Chinese text with LanguageManager lookups by numeric text ID.
 */
using UnityEngine;

/// <summary>
/// 游戏中的命名
/// </summary>
public class Name : MonoBehaviour
{
    /// <summary>
    /// 获取任务名中文命名
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetChineseTaskType(TaskType type)
    {
        // Only the four listed task types have a name, so any other value yields an empty label
        // wherever the result is shown.
        switch (type)
        {
            case TaskType.collect:
                return "收集";
            case TaskType.remove:
                return "消除";
            case TaskType.complete:
                return "完成";
            case TaskType.consume:
                return "消耗";
            default: return string.Empty;
        }
    }
    /// <summary>
    /// 获取卡片名中文命名
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetChineseElementType(ElementType type)
    {
        // The element names are always Chinese, whatever language LanguageManager is set to. The
        // list includes the level entry alongside the card types.
        switch (type)
        {
            case ElementType.hawkMother:
                return "鹰妈妈";
            case ElementType.aLe:
                return "阿乐";
            case ElementType.aFeng:
                return "阿风";
            case ElementType.pig:
                return "猪嫂";
            case ElementType.wolf:
                return "狼";
            case ElementType.beeHawk:
                return "蜂鹰";
            case ElementType.fruit:
                return "圣果";
            case ElementType.fruitString:
                return "圣果串";
            case ElementType.whiteSqure:
                return "三爪石";
            case ElementType.colorSqure:
                return "彩色三爪石";
            case ElementType.fireWorm:
                return "萤火虫";
            case ElementType.cakeBomb:
                return "蛋糕炸弹";
            case ElementType.egg:
                return "问号盒子";
            case ElementType.mushroom:
                return "蘑菇";
            case ElementType.dewdrop:
                return "露珠";
            case ElementType.honeyAnimal:
                return "蜂蜜动物";
            case ElementType.clover:
                return "四叶草";
            case ElementType.grass:
                return "草垛";
            case ElementType.colorGrass:
                return "彩色草垛";
            case ElementType.level:
                return "关卡";
            default: return string.Empty;
        }
    }
    /// <summary>
    /// 获取角色名中文命名
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetCharacterTypeName(CharacterType type)
    {
        // Characters with a text ID follow the current language through LanguageManager, while the
        // others always return their Chinese literal.
        switch (type)
        {
            case CharacterType.hawkMother:
                // Each lookup goes through the singleton on every call, and nothing here caches
                // the result, so a language change takes effect on the next call.
                return LanguageManager.GetInstance().GetGameText(20053);
            case CharacterType.aLe:
                return LanguageManager.GetInstance().GetGameText(20057);
            case CharacterType.aFeng:
                return LanguageManager.GetInstance().GetGameText(20052);
            case CharacterType.pig:
                // This literal differs from the one GetChineseElementType returns for the pig
                // element, so the same animal can show two different names.
                return "猪大嫂";
            case CharacterType.beeHawk:
                // The bee hawk returns the same literal here as in GetChineseElementType.
                return "蜂鹰";
            case CharacterType.firstMao:
                return LanguageManager.GetInstance().GetGameText(20054);
            case CharacterType.secondMao:
                return LanguageManager.GetInstance().GetGameText(20055);
            case CharacterType.thirdMao:
                return LanguageManager.GetInstance().GetGameText(20056);
            case CharacterType.elephant:
                return LanguageManager.GetInstance().GetGameText(20060);
            case CharacterType.crocodile:
                return "鳄鱼";
            case CharacterType.rabbit:
                return "兔子";
            case CharacterType.marmot:
                return "土拨鼠";
            case CharacterType.orangutan:
                return LanguageManager.GetInstance().GetGameText(20059);
            case CharacterType.orangutanSister:
                return "猩猩妹妹";
            case CharacterType.snake:
                return "美女蛇";
            default: return string.Empty;
        }
    }
}
