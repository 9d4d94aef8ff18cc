/// <summary>
/// Level point states that MapSystem compares LevelPointControl.GetStatus() with.
/// </summary>
public static class LevelStatus
{
	// The level the player can play now.
	public const Status PLAYABLE = Status.Doing;
}
