/*
 * On Start, sets the linked booster item's type to Hammer.
 */
using UnityEngine;

namespace Match3
{
    public class HammerUIComponent : MonoBehaviour
    {
        public Match3BoosterItem boosterItem;

        void Start()
        {
            boosterItem.SetType(BoosterType.Hammer);
        }
    }
}
