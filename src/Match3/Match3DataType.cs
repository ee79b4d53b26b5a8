/*
 * Enums for a match-3 board: drops, squares, gnomes, blocks, obstacles, spawn patterns and level
 * targets. Many values are explicit and spaced apart, so each family of members owns its own
 * numeric band. TargetType reuses the DropType numbers for the drops it can target, so, for
 * example, Bomb is 100 in both.
 */
namespace Match3
{
    /// <summary>
    /// All drop types
    /// </summary>
    [System.Serializable]
    public enum DropType
    {
        /// <summary>
        /// None and Empty are both 0, and Color2 to Color6 continue implicitly as 2 to 6.
        /// </summary>
        None = 0,
        Color1 = 1,
        Color2,
        Color3,
        Color4,
        Color5,
        Color6,
        /// <summary>
        /// Later families sit in separate bands: cookie animals at 25 to 27, RandomColor at 50,
        /// then power-ups in hundreds.
        /// </summary>
        CookieAnimal1 = 25,
        CookieAnimal2 = 26,
        CookieAnimal3 = 27,
        RandomColor = 50,
        Bomb = 100,
        FireworkHorizontal = 200,
        FireworkVertical = 300,
        Rainbow = 400,
        Plane = 500,
        Almond = 700,
        /// <summary>
        /// No drop; DropManager creates nothing for it.
        /// </summary>
        Empty = None
    }

    /// <summary>
    /// Types of squares
    /// </summary>
    [System.Serializable]
    public enum SquareType
    {
        None = 0,
        Base,
        /// <summary>
        /// Older names: a cell without a square is Empty (SQUARE_EMPTY, Block), a playable one
        /// Normal.
        /// </summary>
        Empty = None,
        /// <summary>
        /// Aliases equal their targets, so a switch can hold only one case label per value; a case
        /// for both Empty and None would not compile.
        /// </summary>
        SQUARE_EMPTY = None,
        Block = None,
        Normal = Base,
    }

    /// <summary>
    /// Types of Gnomes
    /// </summary>
    [System.Serializable]
    public enum GnomeType
    {
        /// <summary>
        /// Values run implicitly from 1 for Gnome2x1H to 6 for Gnome5x2V.
        /// </summary>
        None = 0,
        Gnome2x1H,
        Gnome2x1V,
        Gnome3x1H,
        Gnome3x1V,
        Gnome5x2H,
        Gnome5x2V,
    }

    /// <summary>
    /// Types of blocks
    /// </summary>
    [System.Serializable]
    public enum BlockType
    {
        None = 0,
        CupcakeBlock,
        SmoothieBlock,
    }

    /// <summary>
    /// Types of obstacles
    /// </summary>
    [System.Serializable]
    public enum ObstacleType
    {
        /// <summary>
        /// Each obstacle family starts at a multiple of 50 plus one and numbers its variants
        /// upward, e.g. Box1 to Box5 are 101 to 105 and Honey6 is 506; BreadsterSingle takes 453
        /// inside the Breadster band, and the four walls are 601 to 604.
        /// </summary>
        None = 0,
        Biscuit1 = 51,
        Biscuit2 = 52,
        Biscuit3 = 53,
        Box1 = 101,
        Box2 = 102,
        Box3 = 103,
        Box4 = 104,
        Box5 = 105,
        Chain1 = 151,
        Chain2 = 152,
        Coconut1 = 201,
        Coconut2 = 202,
        Coconut3 = 203,
        Stone1 = 251,
        Stone2 = 252,
        Stone3 = 253,
        Candle1 = 301,
        Candle2 = 302,
        Barrel1 = 351,
        Barrel2 = 352,
        Barrel3 = 353,
        IceCube1 = 401,
        IceCube2 = 402,
        BreadsterDouble1 = 451,
        BreadsterDouble2 = 452,
        BreadsterSingle = 453,
        Honey1 = 501,
        Honey2 = 502,
        Honey3 = 503,
        Honey4 = 504,
        Honey5 = 505,
        Honey6 = 506,
        IceCream1 = 551,
        WallLeft = 601,
        WallRight = 602,
        WallUp = 603,
        WallDown = 604,
        Jam1 = 651,
        Carpet1 = 701,
        Garland1 = 751,
        Garland2 = 752,
        Garland3 = 753,
        Garland4 = 754,
        BlackBox1 = 801,
        BlackBox2 = 802,
        BlackBox3 = 803,
        BlackBox4 = 804,
        BlackBox5 = 805,
    }

    /// <summary>
    /// Spawn pattern types
    /// </summary>
    [System.Serializable]
    public enum SpawnPatternType
    {
        /// <summary>
        /// Loop is 0, so it is the pattern an unset field holds.
        /// </summary>
        Loop = 0,
        Shuffle,
        Once,
        ShuffleFirst,
    }

    /// <summary>
    /// Target types
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// Group targets (AnyCookie 29, Gnome 30, AnyPowerUp 600) and the obstacle and block
        /// targets from 1000 up have no DropType member of the same number.
        /// </summary>
        None = 0,
        Color1 = 1,
        Color2 = 2,
        Color3 = 3,
        Color4 = 4,
        Color5 = 5,
        Color6 = 6,
        CookieAnimal1 = 25,
        CookieAnimal2 = 26,
        CookieAnimal3 = 27,
        AnyCookie = 29,
        Gnome = 30,
        Bomb = 100,
        /// <summary>
        /// Firework is 200, the same number as DropType.FireworkHorizontal;
        /// DropType.FireworkVertical (300) has no target of its own.
        /// </summary>
        Firework = 200,
        Rainbow = 400,
        Plane = 500,
        AnyPowerUp = 600,
        Almond = 700,
        Box = 1000,
        Biscuit = 1500,
        Chain = 2000,
        Barrel = 2100,
        Stone = 2200,
        Candle = 2300,
        Coconut = 2400,
        IceCube = 2500,
        Breadster = 2600,
        Cupcake = 2700,
        Honey = 2800,
        IceCream = 2900,
        Jam = 3000,
        Carpet = 3100,
        Smoothie = 3200,
        BlackBox = 3300,
    }
}
