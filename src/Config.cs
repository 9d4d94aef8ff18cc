/// <summary>
/// Build settings: scene names and the switch for the Android SDK bridge.
/// </summary>
public static class Config
{
	// Both the level start and a replay load the level scene (build index 2).
	public const string Scenes_LevelOut = "LevelScene";
	public const string Scenes_LevelReplay = "LevelScene";
	// No Android activity is connected, so SG_SDKAgent makes no Java calls.
	public static bool HasAndroidConnect = false;
}
