// Stand-in for GameSDKManager (the native game-SDK bridge the game's Unity project held, not available here):
// getting the instance sets nothing up.
public class GameSDKManager
{
	static GameSDKManager _inst;

	public static GameSDKManager GetInstance()
	{
		if( _inst == null )
			_inst = new GameSDKManager();
		return _inst;
	}
}
