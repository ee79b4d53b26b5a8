/*
 * Three difficulty tiers for a level, NormalLevel being zero and the default.
 */
namespace Match3
{
    public enum LevelDifficultyType
    {
        NormalLevel,
        HardLevel,
        SuperHardLevel
    }
}
