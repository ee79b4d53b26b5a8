/*
 * Registers this object under its Type as a float endpoint from Start until it is destroyed; a
 * duplicate Type makes Dictionary.Add throw.
 */
using System;
using UnityEngine;

namespace FluxCore
{
    [DisallowMultipleComponent]
    public class DropFloatTerminal : MonoBehaviour
    {
        public DropFloatTerminalType Type;

        private void Start()
        {
            DropFloatController.Terminals.Add(Type,this);
        }

        private void OnDestroy()
        {
            DropFloatController.Terminals.Remove(Type);
        }
    }
}
