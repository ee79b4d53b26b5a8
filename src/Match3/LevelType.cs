/*
 * Tags a level as Master, Test or QA, with Master as the zero default.
 */
namespace Match3
{
    public enum LevelType
    {
        Master,
        Test,
        QA
    }
}
