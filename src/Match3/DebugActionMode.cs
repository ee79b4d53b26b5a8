/*
 * Lists the debug board actions: a swap, booster or power-up use, a random drop, placing one
 * obstacle kind or wall side, and two erase modes.
 */
namespace Match3
{
    public enum DebugActionMode
    {
        Swap,
        Hammer,
        RainbowHammer,
        Bomb,
        FireworkH,
        FireworkV,
        Plane,
        Rainbow,
        RandomDrop,
        Obstacle,
        IceCube,
        Chain,
        Coconut,
        Stone,
        Barrel,
        BreadsterDouble,
        BreadsterSingle,
        Honey,
        Almond,
        Candle,
        IceCream,
        WallLeft,
        WallRight,
        WallBottom,
        WallUp,
        Jam,
        Carpet,
        Garland,
        BlackBox,
        /// <summary>
        /// Values are implicit from 0 in order, so inserting a member shifts all later ones.
        /// </summary>
        EraseAll,
        EraseDrop
    }
}
