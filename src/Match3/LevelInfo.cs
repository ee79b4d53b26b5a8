/*
 * A serializable catalogue entry for one level; testGroup is skipped by serialization, so it keeps
 * whatever value code assigns.
 */
namespace Match3
{
    [System.Serializable]
    public class LevelInfo
    {
        public int id;
        public int levelNo;
        public LevelType type;
        public string owner;
        public string name;
        public string group;
        public int status;
        public LevelDifficultyType difficultyType;

        [System.NonSerialized]
        public TestGroup testGroup;
    }
}
