/// <summary>
/// What an exchange changes. The files name the same kind under several spellings; those are
/// aliases of one value, so an exchange made under one name is handled and stored under the other.
/// </summary>
public enum ExchangeType
{
    /// <summary>
    /// Scores of the inventory (coins, stars, lives), subtype is a ScoreType.
    /// </summary>
    Score = 1,
    /// <summary>
    /// Boosters of the inventory, subtype is a BoosterType.
    /// </summary>
    Booster = 2,
    /// <summary>
    /// Limitless lives, value is the duration in seconds.
    /// </summary>
    UnlimitedLife = 3,

    Coin = Score,
    CoreItem = Score,
    Currency = Score,
    InGame = Score,
    Money = Score,
    Premium = Score,
    Resource = Score,
    SCoin = Score,
    SoftCurrency = Score,
    Token = Score,

    Boost = Booster,
    BOOSTER = Booster,
    item = Booster,
}
