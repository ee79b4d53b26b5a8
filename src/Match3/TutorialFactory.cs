/*
 * Picks the tutorial implementation for a model's type. Only the hammer and rainbow hammer steps
 * also receive the tutorial manager, which they use to check and record completion.
 */
using com.calnero.puzzlecafe;
namespace Match3
{
    public class TutorialFactory
    {
        public static ITutorial Create(TutorialModel tutorialModel, TutorialManager tutorialManager)
        {
            // Any type without a case below keeps this permissive NullTutorial, so callers never
            // receive null.
            ITutorial tutorial = new NullTutorial();
            switch (tutorialModel.type)
            {
                case TutorialType.Swap:
                    tutorial = new TutorialSwap(tutorialModel);
                    break;
                case TutorialType.DoubleClick:
                    tutorial = new TutorialDoubleClick(tutorialModel);
                    break;
                case TutorialType.ClickToContinue:
                    tutorial = new TutorialClickToContinue(tutorialModel);
                    break;
                case TutorialType.Hammer:
                    tutorial = new TutorialHammer(tutorialModel, tutorialManager);
                    break;
                case TutorialType.RainbowHammer:
                    tutorial = new TutorialRainbowHammer(tutorialModel, tutorialManager);
                    break;
                default:
                    break;
            }
            return tutorial;
        }
    }
}
