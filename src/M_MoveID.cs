/// <summary>
/// Ids of the special-piece explosions. MarchManager stores one at index 1 of every explosion
/// entry it builds, and M_GamePlay.doMultyExplosion switches on it to pick the effect. The values
/// stay below 1000, because the five-piece swaps put their indexes 1000 to 1050 in the same slot.
/// </summary>
public enum M_MoveID
{
    Continue = 0,                               // a piece used up by a combo: it is only removed
    MultyEx_Cross = 1,                          // cross piece
    MultyEx_Four_Lie = 2,                       // FourMarch_Row: its row
    MultyEx_Four_Lie_Reverse = 3,               // FourMarch_Column: its column
    MultyEx_Four_Lightning = 4,                 // square piece
    MultyEx_Five_HuangGuan = 5,                 // five piece set off by another blast
    MultyEx_Five_BaoZha = 6,                    // five piece swapped when no piece of its colour is left
    MultyEx_Color_Four_Cross = 7,               // four + cross swapped
    MultyEx_Color_Four_else = 8,                // four + square swapped
    MultyEx_Color_Five_BaoZha = 9,              // cross + cross swapped
    MultyEx_Color_Four_Four = 10,               // four + four swapped
    MultyEx_Color_Five_Color = 11,              // cross + square swapped
    MultyEx_Five_BaoZha_Effect_PARTICLE = 12,   // set by M_GamePlay for a five piece's colour blast
    MultyEx_Five_BaoZha_Effect_CROSS_X3 = 13    // square + square swapped
}
