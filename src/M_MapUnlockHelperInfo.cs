/// <summary>
/// A friend who helped unlock a map gate, kept slot by slot in PlayerPrefs by M_GameData.
/// </summary>
public class M_MapUnlockHelperInfo
{
	public bool isGetHelp;
	public bool isBought;
	// Empty like the stored defaults, so a cleared slot reads back the same.
	public string HelperFBID = string.Empty;
	public string HelperName = string.Empty;
}
