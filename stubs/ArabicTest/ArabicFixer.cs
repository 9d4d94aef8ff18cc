// Stand-in for the ArabicSupport plugin's ArabicFixer (third-party, not available here): no Arabic text ships,
// so the text is returned unchanged.
namespace ArabicTest
{
	public static class ArabicFixer
	{
		public static string Fix( string text )
		{
			return text;
		}
	}
}
