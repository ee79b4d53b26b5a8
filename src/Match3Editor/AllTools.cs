/*
 * Looks up the editor's tool buttons under ToolParent by their tool data, and moves each tool's
 * placement limits into and out of a LimitData. The button list is gathered in Start, so every
 * other method only works after Start has run.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
	public class AllTools : MonoBehaviour {
		[SerializeField] private Transform ToolParent = null;
		private List<ToolButton> _buttons;

		private void Start() {
			_buttons = new List<ToolButton>(ToolParent.GetComponentsInChildren<ToolButton>());
		}

		/// <summary>
		/// Each lookup takes the first button whose tool data equals the request. With no match it
		/// falls back to the tool manager's default sprite, or to a size or anchor of one.
		/// </summary>
		public Sprite GetSprite(ToolData toolData) {
			ToolButton foundButton = _buttons.Find((ToolButton) => ToolButton.GetToolData().Equals(toolData));
			if (foundButton == null) {
				return ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
			}
			return foundButton.GetSprite();
		}

		public Vector2 GetSize(ToolData toolData) {
			ToolButton foundButton = _buttons.Find((ToolButton) => ToolButton.GetToolData().Equals(toolData));
			if (foundButton == null) {
				return Vector2.one;
			}
			return foundButton.GetSize();
		}

		public Vector2 GetAnchor(ToolData toolData) {
			ToolButton foundButton = _buttons.Find((ToolButton) => ToolButton.GetToolData().Equals(toolData));
			if (foundButton == null) {
				return Vector2.one;
			}
			return foundButton.GetAnchor();
		}

		/// <summary>
		/// A button adds its obstacle limit when it has an obstacle type and that limit is not
		/// default. Only otherwise is its drop limit considered, so each button contributes at most
		/// one limit.
		/// </summary>
		public LimitData GetLimitData() {
			LimitData limitData = new LimitData();
			foreach (var item in _buttons) {
				if (item.GetToolData().ObstacleType != ObstacleType.None && !item.ObstacleLimit.IsDefault()) {
					limitData.obstacleLimits.Add(item.ObstacleLimit);
				}
				else if (item.GetToolData().DropType != DropType.None && !item.DropLimit.IsDefault()) {
					limitData.dropLimits.Add(item.DropLimit);
				}
			}
			return limitData;
		}

		/// <summary>
		/// A null LimitData changes nothing. Otherwise every button's limits are cleared first, and
		/// each stored limit is then assigned to the first button whose drop or obstacle type
		/// matches it.
		/// </summary>
		public void SetLimitData(LimitData limitData) {
			if (limitData != null) {
				foreach (var item in _buttons) {
					item.DropLimit.Clear();
					item.ObstacleLimit.Clear();
				}

				foreach (var limit in limitData.dropLimits) {
					var button = _buttons.Find((b) => limit.dropType == b.GetToolData().DropType);
					button.DropLimit = limit;
				}

				foreach (var limit in limitData.obstacleLimits) {
					var button = _buttons.Find((b) => limit.obstacleType == b.GetToolData().ObstacleType);
					button.ObstacleLimit = limit;
				}
			}
		}
	}
}
