/*
 * Base view for a drop that holds the DropModel it shows and manages its sprite transforms.
 * SetDropType stores the model and then calls RefreshView. Subclasses override RefreshView to draw
 * from the model after the base resets the local transform.
 */
using UnityEngine;

namespace Match3
{
    public class DropView : MonoBehaviour
    {
        protected DropModel model;

        public virtual void SetDropType(DropModel model)
        {
            this.model = model;
            RefreshView();
        }

        public virtual void RefreshView()
        {
            // Returns the view to its parent's origin with unit scale and no rotation, undoing any
            // earlier changes to its transform.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        public virtual void ResetSpriteRotations()
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                renderer.transform.localRotation = Quaternion.identity;
            }
        }

        public virtual void RotateSprites(float degree)
        {
            // Each renderer is reset first, so the angle is absolute: calling this twice with 30
            // leaves the sprites at 30 degrees, not 60. Only active renderers are found, including
            // one on this object itself.
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                renderer.transform.localRotation = Quaternion.identity;
                renderer.transform.Rotate(0, 0, degree);
            }
        }

        public virtual void RotateSprites(Vector3 degrees)
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                renderer.transform.localRotation = Quaternion.identity;
                renderer.transform.Rotate(degrees);
            }
        }
    }
}
