/*
 * Sorting is additive: each listed renderer gains order * 10 on top of its current value, so an
 * order of 66 adds 660, and a second call adds it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class CupcakeBlockView : BlockView
    {
        public Match3SoundComponent decreaseAudio;
        public List<SpriteRenderer> spriteRenderers;

        public void PlayDecreaseAudio()
        {
            decreaseAudio.PlayAudio();
        }

        public override void SetOrderLayer(int order, int baseSortingOrder)
        {
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.sortingOrder += order * 10;
            }
        }
    }
}
