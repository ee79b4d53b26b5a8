using System;

namespace com.calnero.requirements
{
    /// <summary>
    /// One condition of a quest: a quest id that must be done, or a minimum level, by Type.
    /// </summary>
    [Serializable]
    public class Requirement
    {
        public RequirementType Type;
        public int Value;
    }
}
