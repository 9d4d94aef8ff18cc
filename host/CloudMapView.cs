namespace Host
{
    // The cloud map for the player: what `show` prints there (the buttons near the marker with their state, coins, hearts, heart timer).
    public static class CloudMapView
    {
        public static string Show()
        {
            return "";
        }
    }
}
