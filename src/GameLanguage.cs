/// <summary>
/// Values of M_GameData.language that code compares against.
/// </summary>
public static class GameLanguage
{
	// The language that gets the "YW" skins, as TilteManager gives every language but 0 (Chinese).
	public const int ZhongFanTi = 1;
}
