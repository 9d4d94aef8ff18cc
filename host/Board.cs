/*
 * Drives and reads the level's board as text. Swipe turns a cell and a direction into a mouse
 * press, drag and release on a piece of M_GamePlay.Instance, stepping the engine once after each
 * change. Show draws the 9 by 9 FloorPool and ItemPool as a character grid and adds LevelManager's
 * moves, score, game state and goals. Both return a string; it is empty when Swipe succeeds or
 * when Show finds no board.
 */
using System.Text;
using UnityEngine;

namespace Host
{
    // The level's board for the player: `swipe` through the mouse and the pieces' colliders, and the grid `show` prints.
    public static class Board
    {
        // Press on the piece at (column, row), drag one cell toward U/D/L/R, release: a frame each, as M_GamePlay.GetInput reads the mouse.
        public static string Swipe(int column, int row, string direction)
        {
            M_GamePlay game = M_GamePlay.Instance;
            if (game == null || Camera.main == null)
                return "no board in this scene\n";
            // Cells run from 0 to 8 on both axes, which matches the 9 by 9 pools indexed below, so
            // any other cell is refused before indexing.
            if (column < 0 || column > 8 || row < 0 || row > 8)
                return "no cell " + column + " " + row + "\n";
            Vector3 step;
            // Only the first letter counts, in either case, so "up", "U" and "u" all give U.
            switch (char.ToUpperInvariant(direction[0]))
            {
                case 'U': step = Vector3.up; break;
                case 'D': step = Vector3.down; break;
                case 'L': step = Vector3.left; break;
                case 'R': step = Vector3.right; break;
                default: return "direction is U, D, L or R\n";
            }
            GameObject piece = game.ItemPool[column, row];
            if (piece == null)
                return "no piece at " + column + " " + row + "\n";
            // The pointer starts on the piece's world position and ends one cell away, because
            // step is a unit vector scaled by UnitScale; with a UnitScale of 1.5 and R, the
            // release point is 1.5 world units right of the piece.
            Vector3 at = piece.transform.position;
            Input.mousePosition = Camera.main.WorldToScreenPoint(at);
            // Each Engine.Step lets one frame see the input as it now stands: first the button
            // down over the piece, then the button still down over the neighbouring cell, then the
            // release.
            Input.SetMouseButton(true);
            Engine.Step();
            Input.mousePosition = Camera.main.WorldToScreenPoint(at + step * game.UnitScale);
            Engine.Step();
            Input.SetMouseButton(false);
            Engine.Step();
            return "";
        }

        // The grid (row 8 at the top), the moves left, the score and the goals.
        public static string Show()
        {
            M_GamePlay game = M_GamePlay.Instance;
            LevelManager level = LevelManager.Instance;
            if (game == null || level == null)
                return "";
            StringBuilder sb = new StringBuilder();
            sb.Append("board (colours G Y B R V O W; - row stripe, | column stripe, + cross, # square, ** five; . empty;"
                + " ~ before a cell: iced floor, = locked):\n");
            // Rows print from 8 down to 0, so row 8 comes first. Each cell is three characters
            // wide: a floor marker, then the two-character Cell text. A locked floor shows '='
            // even when it is also frozen.
            for (int y = 8; y >= 0; y--)
            {
                sb.Append(y).Append(" |");
                for (int x = 0; x < 9; x++)
                {
                    SquareManager floor = game.FloorPool[x, y];
                    sb.Append(floor != null && floor.isLock ? '=' : floor != null && floor.isFrozen ? '~' : ' ').Append(Cell(game, x, y));
                }
                sb.Append('\n');
            }
            // Four spaces, then each column number padded to three characters, so the numbers line
            // up under the "y |" prefix and the three-character cells.
            sb.Append("    ");
            for (int x = 0; x < 9; x++)
                sb.Append(' ').Append(x).Append(' ');
            sb.Append('\n');
            sb.Append("moves: ").Append(level.getSteps()).Append("  score: ").Append(level.m_scoreInLevel)
                .Append("  state: ").Append(game.m_gameState).Append('\n');
            if (level.m_UIHeadManager != null)
            {
                sb.Append("goals:");
                // GetLevelTarget takes targets 1 to 3, while m_Collections is zero-based, hence i
                // - 1. Targets that need nothing are left out.
                for (int i = 1; i <= 3; i++)
                {
                    M_Functions.LevelTarget t = level.m_UIHeadManager.GetLevelTarget(i);
                    if (t.NeedCount > 0)
                        sb.Append(' ').Append(level.m_Collections[i - 1]).Append(' ').Append(t.OwnCount).Append('/').Append(t.NeedCount);
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        static string Cell(M_GamePlay game, int x, int y)
        {
            SquareManager floor = game.FloorPool[x, y];
            GameObject piece = game.ItemPool[x, y];
            // Without a piece, a cell with no floor or with an inactive floor prints blank, and an
            // empty active floor prints a dot.
            if (piece == null)
                return floor == null || !floor.gameObject.activeSelf ? "  " : ". ";
            ItemManager item = piece.GetComponent<ItemManager>();
            if (item == null)
                return "??";
            switch (item.ItemType)
            {
                case M_ItemType.Normal: return Colour(item.m_Color) + " ";
                case M_ItemType.FourMarch_Row: return Colour(item.m_Color) + "-";
                case M_ItemType.FourMarch_Column: return Colour(item.m_Color) + "|";
                case M_ItemType.CrossMarch: return Colour(item.m_Color) + "+";
                case M_ItemType.SquareMarch: return Colour(item.m_Color) + "#";
                case M_ItemType.FiveMarch: return "**";
            }
            // Any other type prints the first two letters of its name, or a one-letter name
            // followed by a space, so every cell stays two characters wide.
            string name = item.ItemType.ToString();
            return name.Length > 1 ? name.Substring(0, 2) : name + " ";
        }

        static string Colour(M_ItemColor color)
        {
            switch (color)
            {
                case M_ItemColor.Color_G: return "G";
                case M_ItemColor.Color_Y: return "Y";
                case M_ItemColor.Color_B: return "B";
                case M_ItemColor.Color_R: return "R";
                case M_ItemColor.Color_V: return "V";
                case M_ItemColor.Color_O: return "O";
                case M_ItemColor.Color_Bless: return "W";
            }
            return "?";
        }
    }
}
