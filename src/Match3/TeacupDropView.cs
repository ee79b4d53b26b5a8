/*
 * Rotates a teacup drop through one root transform instead of each sprite renderer, and keeps
 * DropView's RefreshView.
 */
using UnityEngine;

namespace Match3
{
    public class TeacupDropView : DropView
    {
        public Transform rotationRoot;

        public override void ResetSpriteRotations()
        {
            rotationRoot.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Resetting first makes the angle absolute rather than cumulative.
        /// </summary>
        public override void RotateSprites(float degree)
        {
            rotationRoot.localRotation = Quaternion.identity;
            rotationRoot.Rotate(0, 0, degree);
        }

        public override void RotateSprites(Vector3 degrees)
        {
            rotationRoot.localRotation = Quaternion.identity;
            rotationRoot.Rotate(degrees);
        }
    }
}
