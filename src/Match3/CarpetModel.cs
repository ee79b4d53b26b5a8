/*
 * Empty class with no data or behaviour.
 */
using UnityEngine;

namespace Match3
{
    public class CarpetModel
    {

    }
}
