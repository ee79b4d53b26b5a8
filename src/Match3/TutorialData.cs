/*
 * Serializable authoring shape for one tutorial step. It holds the step type, marked squares,
 * primary and secondary squares, arrow and bubble placement, the bubble text key and the highlight
 * flags, with positions stored as integer pairs.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    [Serializable]
    public class TutorialData
    {
        public TutorialType tutorialType;
        /// <summary>
        /// This list starts empty rather than null, as do the position fields below, so a fresh
        /// instance can be filled without null checks.
        /// </summary>
        public List<TutorialPositionData> positions = new List<TutorialPositionData>();
        public TutorialPositionData primaryPosition = new TutorialPositionData();
        public TutorialPositionData secondaryPosition = new TutorialPositionData();
        public TutorialPositionData arrowPosition = new TutorialPositionData();
        public int arrowAngle;
        public TutorialPositionData bubblePosition = new TutorialPositionData();
        public string bubbleTranslationKey;
        public bool highlightTargets;
        public bool highlightMoves;

        public TutorialData()
        {

        }

        public TutorialData(TutorialType type)
        {
            tutorialType = type;
        }
    }

    [Serializable]
    public class TutorialPositionData
    {
        /// <summary>
        /// Both coordinates default to 1 when the parameterless constructor is used.
        /// </summary>
        public int x = 1;
        public int y = 1;

        public TutorialPositionData()
        {

        }

        public TutorialPositionData(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
