/*
 * Watches touches for a secret sequence of screen cells and opens the cheat popup once the whole
 * sequence is tapped. The screen is split into a CheatRegion grid, and each new touch must hit the
 * next cell listed in CheatKey. A pause longer than TimeoutDuration or a wrong cell restarts the
 * sequence.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatActivateListener : MonoBehaviour
{
	#region Zenject

	[Inject] private readonly PopupManager _popupManager;
	[Inject] private readonly CheatManager _cheatManager;

	#endregion

	#region Unity Inspector Fields

	[Inject] public float TimeoutDuration;
	[Inject] public int[] CheatKey;
	[Inject] public Vector2Int CheatRegion;

	#endregion

	#region Fields

	private int _iterator = 0;
	private float _lastInputTime;

	#endregion

	#region Unity Callbacks

	/// <summary>
	/// Missing managers disable the component, so Update never runs without them.
	/// </summary>
	protected void Start()
	{
		if (_cheatManager == null)
		{
			Debug.LogError("Cannot find Cheat Manager");
			enabled = false;
		}

		if (_popupManager == null)
		{
			Debug.LogError("Cannot find Popup Manager");
			enabled = false;
		}
	}

	protected void Update()
	{
		if (CheatKey.Length == 0)
		{
			return;
		}

		if (!_cheatManager.CanCheat())
		{
			return;
		}

		if (_iterator != 0 && Time.realtimeSinceStartup - _lastInputTime > TimeoutDuration)
		{
			_iterator = 0;
		}

		if (InputHelper.TouchCount > 0)
		{
			var touch = InputHelper.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				// Cells are numbered from 1, row by row from the bottom-left: with a 3x4 region on
				// a 1080x1920 screen, a touch at (540, 1500) scales to (1.5, 3.125), floors to
				// column 1, row 3, and gives 3*3+1+1 = 11.
				var position = touch.position;
				position.x /= Screen.width;
				position.y /= Screen.height;
				position.Scale(CheatRegion);
				var intPos = Vector2Int.FloorToInt(position);

				var minimum = intPos.y * CheatRegion.x + intPos.x;
				minimum += 1;
				if (CheatKey[_iterator] == minimum)
				{
					_iterator++;
					_lastInputTime = Time.realtimeSinceStartup;
					if (_iterator == CheatKey.Length)
					{
						_iterator = 0;
						if (!_popupManager.IsOpen<CheatPopup>())
						{
							_popupManager.Show<CheatPopup>();
						}
					}
				}
				else
				{
					// A wrong cell resets progress; that tap is not counted as the first step of a
					// new attempt.
					_iterator = 0;
				}
			}
		}
	}

	#endregion
}
