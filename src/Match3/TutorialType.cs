/*
 * Serializable tutorial kinds, None at zero, valued by declaration order.
 */
namespace Match3
{
    [System.Serializable]
    public enum TutorialType
    {
        None,
        Swap,
        DoubleClick,
        ClickToContinue,
        Hammer,
        RainbowHammer
    }
}
