/*
 * Runtime settings for one tutorial step, read by the tutorial classes: board squares to target
 * and mask, arrow and bubble placement, the bubble's localization key and the highlight flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class TutorialModel
    {
        public TutorialType type;
        public SquarePosition primaryPosition;
        public SquarePosition secondaryPosition;
        public Vector2 arrowPosition;
        public int arrowAngle;
        public Vector2 bubblePosition;
        public string bubbleTranslationKey;
        public bool highlightTargets;
        public bool highlightMoves;
        public List<SquarePosition> squarePositions = new List<SquarePosition>();

        public TutorialModel(TutorialType type)
        {
            this.type = type;
        }
    }
}
