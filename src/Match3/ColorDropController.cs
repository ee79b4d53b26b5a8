/*
 * Drop controller subclass that adds nothing to DropController's shared behaviour.
 */
using UnityEngine;

namespace Match3
{
    public class ColorDropController : DropController
    {
    }
}
