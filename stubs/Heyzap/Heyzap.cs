// Stand-in for the Heyzap ads SDK (HeyzapAds, HZIncentivizedAd, HZInterstitialAd; native ad SDK, not available here):
// nothing is shown, no rewarded ad is ever available or completes, so no listener is called.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start( string publisherId, int options )
		{
		}

		public static void SetGdprConsent( bool consent )
		{
		}

		public static void ShowMediationTestSuite()
		{
		}
	}

	public static class HZInterstitialAd
	{
		public static void Show()
		{
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener( string adState, string adTag );

		// The listener is never called: no ad is shown.
		public static void SetDisplayListener( AdDisplayListener listener )
		{
		}

		public static void Fetch()
		{
		}

		public static bool IsAvailable()
		{
			return false;
		}

		public static void Show()
		{
		}
	}
}
