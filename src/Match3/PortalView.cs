/*
 * Holds portal data in three forms. PortalData keeps serializable in and out grid coordinates,
 * PortalModel keeps a pair of SquarePosition ends, and PortalView shows one of two objects for the
 * in or out end.
 */
using BelviRio.Match3;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The parameterless constructor leaves all four coordinates at 0, and each setter changes only
    /// one end, so an end that is never set stays at (0,0).
    /// </summary>
    [System.Serializable]
    public class PortalData
    {
        public int inX;
        public int inY;
        public int outX;
        public int outY;

        public PortalData()
        {
            
        }
        
        public PortalData(int inX, int inY, int outX, int outY)
        {
            this.inX = inX;
            this.inY = inY;
            this.outX = outX;
            this.outY = outY;
        }
        
        public void SetInPosition(int inX, int inY)
        {
            this.inX = inX;
            this.inY = inY;
        }
        
        public void SetOutPosition(int outX, int outY)
        {
            this.outX = outX;
            this.outY = outY;
        }
    }
    
    /// <summary>
    /// Plain holder for the two ends, and the parameterless constructor leaves both null until
    /// assigned.
    /// </summary>
    public class PortalModel
    {
        public SquarePosition inPosition;
        public SquarePosition outPosition;

        public PortalModel()
        {
            
        }
        
        public PortalModel(SquarePosition inPosition, SquarePosition outPosition)
        {
            this.inPosition = inPosition;
            this.outPosition = outPosition;
        }

        /// <summary>
        /// Formats as "[in,out]" using each SquarePosition's own string form, so a null end prints
        /// as empty.
        /// </summary>
        public override string ToString()
        {
            return "[" + inPosition + "," + outPosition + "]";
        }
    }
    
    /// <summary>
    /// Each setter turns one object on and the other off, so only the chosen end is visible.
    /// </summary>
    public class PortalView : MonoBehaviour
    {
        public GameObject inObj;
        public GameObject outObj;

        public void SetInView()
        {
            inObj.SetActive(true);
            outObj.SetActive(false);
        }
        
        public void SetOutView()
        {
            inObj.SetActive(false);
            outObj.SetActive(true);

        }
    }
}
