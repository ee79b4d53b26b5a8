/// <summary>
/// Tutorial data kinds: a claim entry for each booster, use entries for three of them, and two
/// hammer tutorials.
/// </summary>
public enum TutorialDataType
{
    None,
    BoosterHammerClaim,
    BoosterRainbowHammerClaim,
    BoosterRainbowClaim,
    BoosterBombFireworkClaim,
    BoosterDoublePlaneClaim,
    BoosterRainbowUse,
    BoosterBombFireworkUse,
    BoosterDoublePlaneUse,
    HammerTutorial,
    RainbowHammerTutorial,
}
