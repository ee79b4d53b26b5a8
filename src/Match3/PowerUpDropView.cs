/*
 * Shows a power-up drop by rotating one root transform instead of each sprite. FireworkVertical
 * rests at -90 degrees about z and other types rest at identity. The rotate methods add their
 * angle on top of that rest pose.
 */
using UnityEngine;

namespace Match3
{
    public class PowerUpDropView : DropView
    {
        public Transform rotationRoot;

        public override void RefreshView()
        {
            base.RefreshView();

            switch (model.type)
            {
                case DropType.FireworkVertical:
                    rotationRoot.localRotation = Quaternion.identity;
                    rotationRoot.Rotate(0, 0, -90);
                    break;

                default:
                    rotationRoot.localRotation = Quaternion.identity;
                    break;
            }
        }

        public override void ResetSpriteRotations()
        {
            switch (model.type)
            {
                case DropType.FireworkVertical:
                    rotationRoot.localRotation = Quaternion.identity;
                    rotationRoot.Rotate(0, 0, -90);
                    break;

                default:
                    rotationRoot.localRotation = Quaternion.identity;
                    break;
            }
        }

        /// <summary>
        /// Resets to the rest pose first so angles do not stack: RotateSprites(45) on
        /// FireworkVertical gives -90 then +45, a net -45 about z.
        /// </summary>
        public override void RotateSprites(float degree)
        {
            ResetSpriteRotations();
            rotationRoot.Rotate(0, 0, degree);
        }

        public override void RotateSprites(Vector3 degrees)
        {
            ResetSpriteRotations();
            rotationRoot.Rotate(degrees);
        }
    }
}
