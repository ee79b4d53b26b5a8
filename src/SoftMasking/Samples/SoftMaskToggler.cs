/*
 * Switches the mask object between SoftMask and the standard Mask, and disables its Image along
 * with the soft mask unless doNotTouchImage is set; if no mask is assigned, it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskToggler : MonoBehaviour
    {
        public GameObject mask;
        public bool doNotTouchImage;

        public void Toggle(bool enabled)
        {
            if (mask)
            {
                mask.GetComponent<SoftMask>().enabled = enabled;
                mask.GetComponent<Mask>().enabled = !enabled;
                if (!doNotTouchImage)
                {
                    mask.GetComponent<Image>().enabled = !enabled;
                }
            }
        }
    }
}
