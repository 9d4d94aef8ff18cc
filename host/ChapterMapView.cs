namespace Host
{
    // The chapter map for the player: what `show` prints there (chapter, level points and their state, coins and hearts).
    public static class ChapterMapView
    {
        public static string Show()
        {
            return "";
        }
    }
}
