/*
 * Empty DropView subclass, so almond drops use every DropView behaviour unchanged.
 */
using UnityEngine;

namespace Match3
{
    public class AlmondDropView : DropView
    {
    }
}
