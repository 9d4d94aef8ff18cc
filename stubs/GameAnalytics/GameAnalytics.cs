// Stand-in for the GameAnalytics Unity SDK's GameAnalytics class (analytics SDK, not available here):
// nothing is sent anywhere. (The game's own GAErrorSeverity shares the namespace, in src/CommonCode/R_XMLData.cs.)
namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void Initialize()
		{
		}

		public static void NewBusinessEventGooglePlay( string currency, int amount, string itemType, string itemId,
			string cartType, string receipt, string signature )
		{
		}
	}
}
