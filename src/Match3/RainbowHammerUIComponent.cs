/*
 * On Start, sets the linked booster item's type to RainbowHammer.
 */
using UnityEngine;

namespace Match3
{
    public class RainbowHammerUIComponent : MonoBehaviour
    {
        public Match3BoosterItem boosterItem;

        void Start()
        {
            boosterItem.SetType(BoosterType.RainbowHammer);
        }
    }
}
