/*
 * Choices of which objects to collect: all, those within a volume, or children.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}
