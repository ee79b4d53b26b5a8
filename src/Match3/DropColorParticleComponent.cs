/*
 * Tints a list of particle systems with one of six inspector colours chosen by drop type.
 * DropController calls it on the destroy particle, passing the drop's model type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropColorParticleComponent : MonoBehaviour
    {
        public Color color1;
        public Color color2;
        public Color color3;
        public Color color4;
        public Color color5;
        public Color color6;

        public List<ParticleSystem> particleSystemsToColor = new List<ParticleSystem>(); 

        public void SetColor(DropType dropType)
        {
            // Every listed system gets the same colour, and an empty list does nothing.
            foreach (var ps in particleSystemsToColor)
            {
                switch (dropType)
                {
                    case DropType.Color1:
                        ps.startColor = color1;
                        break;
                    case DropType.Color2:
                        ps.startColor = color2;
                        break;
                    case DropType.Color3:
                        ps.startColor = color3;
                        break;
                    case DropType.Color4:
                        ps.startColor = color4;
                        break;
                    case DropType.Color5:
                        ps.startColor = color5;
                        break;
                    case DropType.Color6:
                        ps.startColor = color6;
                        break;
                    // A non-colour type, such as a power-up, leaves each system's current start
                    // colour unchanged.
                    default:
                        break;
                }
            }
        }
    }
}
