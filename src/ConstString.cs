/// <summary>
/// Holds shared string constants in two groups. The first group names Spine animations; in the
/// shown code ToolControl plays a_Lock on a looping track and a_Unlock once. Several names share a
/// value: a_AFengEnter and a_CharacterEntrance are both "RC", a_Unlock and a_CharacterExit are both
/// "TC", a_Lock and a_CharacterLoop are both "XH", and two constants hold "loop". In the second
/// group the text can differ from the field name in case, as gameStartTime holds "GameStartTime",
/// so the stored text, not the field name, is the key.
/// </summary>
public class ConstString
{

    // ************************************************** animation state********************************************************//
    public const string a_AFengEnter = "RC";
    public const string a_AFengNormal = "xh";
    public const string a_AFengThink = "sikao";
    public const string a_AFengJump = "tiao";
    public const string a_AFengShakeHand = "zs";

    // A Feng in CSM
    public const string a_AFengCSM = "CSM_TC";
    public const string a_AFengCSM2 = "CSM_RC";



    // For Task Animation
    public const string a_TaskAnimationLoop = "loop";
    public const string a_TaskAnimationStart = "start";
    public const string a_TaskAnimationAfter = "after";

    // For Character: All have the same naming
    public const string a_CharacterLoop = "XH";
    public const string a_CharacterEntrance = "RC";
    public const string a_CharacterExit = "TC";

    // For Map Story Door
    public const string a_DoorAnimation = "animation";
    public const string a_LightLoop = "loop";

    // For unlock and lock animation
    public const string a_Unlock = "TC";
    public const string a_Lock = "XH";


    // *************************************************** time string*********************************************************//


    public const string countDownTime = "countDownTime";
    public const string totalCountDownTime = "totalcountDownTime";
    public const string countDownTouchTime = "countDownTouchTime";
    public const string countDownTimeUnlimitedHealth = "countDownTimeUnlimitedHealth";
    public const string countDownCDUnlimitedHealth = "countDownCDUnlimiteHealth";

    public const string showPrivacyCanvas = "showPrivacyCanvas";
    public const string adsCountDown = "adsCountDown";
    public const string gameStartTime = "GameStartTime";
}
