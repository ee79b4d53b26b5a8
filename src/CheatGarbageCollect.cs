/*
 * Cheat that unloads unused Unity assets and then forces a managed garbage collection.
 */
using System;

using com.calnero.managers.cheatManager;

using FluxCore;
using FluxCore.Adaptors;

using UnityEngine;

public class CheatGarbageCollect : BaseCheat
{
	public override void ApplyCheat()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public override void Prepare()
	{
	}
}
