/*
 * Gives board layers a numeric stacking order, read through the GetOrder extension. MetaEnter and
 * MetaExit share order 7, and looking up a layer missing from the table throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public static class LayerExtansions
    {
        public static Dictionary<Layer, int> LayerOrders = new Dictionary<Layer, int>()
        {
            {Layer.Grid, 0},
            {Layer.Gnome, 1},
            {Layer.Floor, 2},
            {Layer.Drop, 3},
            {Layer.UpperDrop, 4},
            {Layer.Top, 5},
            {Layer.Wall, 6},
            {Layer.MetaEnter, 7},
            {Layer.MetaExit, 7},
        };
        public static int GetOrder(this Layer layer)
        {
            return LayerOrders[layer];
        }
    }
}
