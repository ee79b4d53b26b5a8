/*
 * Finds the index of the first dropdown option whose text equals a value; with no match, it
 * returns the option count.
 */
using com.calnero.puzzlecafe;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CutsceneEditorUIHelper
{
	public static int GetDropdownIndex(Dropdown dd, string value)
	{
		int result = 0;
		foreach (var option in dd.options)
		{
			if (option.text == value)
			{
				break;
			}
			result++;
		}

		return result;
	}
}
