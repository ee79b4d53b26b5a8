/*
 * Declares the Match3Utils class, which has no members.
 */
using FluxCore;
using com.calnero.managers.timeManager;
using com.calnero.serializer;
using UnityEngine;

namespace Match3
{
    public class Match3Utils
    {
	}
}
