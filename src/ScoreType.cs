/// <summary>
/// Subtypes of the Score exchange type, stored in the "Inventory" data under their number. The
/// spellings the files use for coins and stars are aliases of one value.
/// </summary>
public enum ScoreType
{
    Score = 0,
    Coin = 1,
    Star = 2,
    Life = 3,
    SpecialOfferCoin = 4,

    Gold = Coin,
    Instant = Coin,
    User_Currency = Coin,

    Gems = Star,
    Max = Star,
}
