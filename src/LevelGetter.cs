/*
 * Supplies the current level by asking the MockScoreManager singleton for it.
 */
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;

public class LevelGetter : ILevelGetter
{
    public LevelGetter() { }

    public int GetLevel()
    {
        return MockScoreManager.Instance.GetLevel();
    }
}
