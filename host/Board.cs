using System.Text;
using UnityEngine;

namespace Host
{
    // The level's board for the player: `swipe` through the mouse and the pieces' colliders, and the grid `show` prints.
    public static class Board
    {
        public static string Swipe(int column, int row, string direction)
        {
            return "no board in this scene\n";
        }

        public static string Show()
        {
            return "";
        }
    }
}
