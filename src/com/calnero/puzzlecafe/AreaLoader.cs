/*
 * Builds the map at startup and keeps its tint and task indicators current. LoadAllAreas
 * instantiates every area template and binds item data and locators. It then replays the startup
 * commands of completed cutscenes, greys out areas that are neither always visible, completed nor
 * active, shows indicators for started Find tasks and has food weights calculated. Areas are
 * looked up by template name in mapAreaDict, so the coroutine must load an area before task
 * refreshes or active area changes reach it. Initialize and Dispose pair the quest subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.quests;
using com.calnero.utils;
using UnityEngine;
using Zenject;

namespace com.calnero.puzzlecafe {
	public class AreaLoader : ITaskSubscriber, IInitializable, IDisposable {

		/// <summary>
		/// Filled by LoadArea and keyed by template name; a second area with the same name replaces
		/// the first.
		/// </summary>
		private Dictionary<string, MapAreaComponent> mapAreaDict = new Dictionary<string, MapAreaComponent>();
		private ItemDataManager _itemDataManager;
		private AreaDataManager _areaDataManager;
		private CutsceneManager _cutsceneManager;
		private QuestManager _questManager;
		private ExtendedQuestManager _extendedQuestManager;
		private LocatorLoader _locatorLoader;
		private FoodManager _foodManager;
		/// <summary>
		/// Area ids shown untinted whatever the quest progress.
		/// </summary>
		private static readonly List<int> AlwaysVisibleAreas = new List<int> { 1, 2, 4, 59 };
		private static readonly Color TintColor = new Color(75f / 255f, 75f / 255f, 75f / 255f);

		[Inject]
		public AreaLoader(ItemDataManager itemDataManager, AreaDataManager areaDataManager, CutsceneManager cutsceneManager, QuestManager questManager, ExtendedQuestManager extendedQuestManager, LocatorLoader locatorLoader, FoodManager foodManager) {
			_itemDataManager = itemDataManager;
			_areaDataManager = areaDataManager;
			_cutsceneManager = cutsceneManager;
			_questManager = questManager;
			_extendedQuestManager = extendedQuestManager;
			_locatorLoader = locatorLoader;
			_foodManager = foodManager;
		}

		public void Initialize() {
			_extendedQuestManager.OnActiveAreaChanged += OnActiveAreaChanged;
			Subscribe();
		}

		public void Dispose() {
			_extendedQuestManager.OnActiveAreaChanged -= OnActiveAreaChanged;
			CancelSubscription();
		}

		/// <summary>
		/// Yields a frame whenever more than 0.33 s have passed since the last yield; with areas
		/// taking 0.1 s each, the first yield comes after the fourth.
		/// </summary>
		public IEnumerator LoadAllAreas() {
			var lastSkipped = Time.realtimeSinceStartup;

			var areaList = _areaDataManager.GetAreaList();
			foreach (var ad in areaList) {
				LoadArea(ad);
				// never fall under 3 fps
				// 0.25 f => 4fps
				// 0.33f => 3fps
				if (Time.realtimeSinceStartup - lastSkipped > 0.33f) {
					lastSkipped = Time.unscaledTime;
					yield return null;
				}
			}

			// Runs only after every area exists, since ProcessMap tints and the indicators look up
			// loaded areas.
			TimerHelper.StartTimer("AreaLoad", "GetCompleted");
			var completedCutscenes = _extendedQuestManager.GetCompletedCutSceneList();
			TimerHelper.EndTimer("AreaLoad", "GetCompleted");

			ProcessMap(completedCutscenes);
			ShowTimedQuestIndicators();
			_foodManager.CalculateFoodWeights();
		}

		public void LoadArea(AreaData area) {
			TimerHelper.StartTimer("AreaLoad", "Instantiate");
			var newArea = UnityEngine.Object.Instantiate(area.GetTemplate());
			newArea.name = area.templateName;
			var mapArea = newArea.GetComponent<MapAreaComponent>();
			mapAreaDict[area.templateName] = mapArea;
			var itemList = mapArea.GetItemList();
			foreach (var item in itemList) {
				// Any exception for one item is logged, and the rest of the area still loads.
				try {
					var data = _itemDataManager.GetItemByTemplateName(item.gameObject.name, area.id);
					item.VisualController.SetItemData(data);
				} catch {
					LogManager.sendLogErrorEvent("Cannot set item " + item.gameObject.name + " at " + area.templateName);
				}
			}
			TimerHelper.EndTimer("AreaLoad", "Instantiate");

			TimerHelper.StartTimer("AreaLoad", "LoadLocator");
			_locatorLoader.LoadLocators(area);
			TimerHelper.EndTimer("AreaLoad", "LoadLocator");
		}

		public MapAreaComponent GetMapArea(string name) {
			if (mapAreaDict != null && mapAreaDict.ContainsKey(name)) {
				return mapAreaDict[name];
			}

			return null;
		}

		/// <summary>
		/// Expects the item's area to be loaded; otherwise GetMapArea returns null and the next
		/// call fails.
		/// </summary>
		public MapItemBase GetItem(ItemData item) {
			var area = _areaDataManager.GetAreaById(item.areaId);

			var aa = GetMapArea(area.templateName);

			var itemBase = aa.GetItem(item.templateName);
			return itemBase;
		}

		public void ProcessMap(List<string> completedCutsceneList) {
			TimerHelper.StartTimer("AreaLoad", "Process");

			// Empty names and unknown cutscenes are skipped; for the rest, only IExecuteOnStartup
			// commands run, instantly and in list order.
			for (var i = 0; i < completedCutsceneList.Count; ++i) {
				var completedCutscene = completedCutsceneList[i];

				if (string.IsNullOrEmpty(completedCutscene)) {
					continue;
				}

				var cutscene = _cutsceneManager.GetCutscene(completedCutscene);
				if (cutscene == null || cutscene.commandList == null) {
					Debug.LogWarning("Could not find cutscene named " + completedCutscene);
					continue;
				}

				foreach (var cmd in cutscene.commandList) {
					if (cmd is IExecuteOnStartup) {
						(cmd as IExecuteOnStartup).ExecuteInstant();
					}
				}
			}

			TimerHelper.EndTimer("AreaLoad", "Process");

			TintProcess();
		}

		private void TintProcess() {
			TimerHelper.StartTimer("AreaLoad", "TintColor");

			var visibleAreaList = GetVisibleAreaList();

			var areaList = _areaDataManager.GetAreaList();
			foreach (var aa in areaList) {
				var mapArea = GetMapArea(aa.templateName);

				if (mapArea == null) {
					continue;
				}

				SetUnlockTint(mapArea, visibleAreaList.Contains(aa.id));
			}
			TimerHelper.EndTimer("AreaLoad", "TintColor");
		}

		/// <summary>
		/// Sprites are white when the area is visible. In hidden areas all get TintColor (about 29%
		/// grey) except those tagged DisableTint. Inactive children are not reached.
		/// </summary>
		private void SetUnlockTint(MapAreaComponent mapArea, bool isVisible) {
			var spriteRenderers =
				mapArea.gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (var spriteRenderer in spriteRenderers) {
				if (spriteRenderer.CompareTag("DisableTint") == false && isVisible == false) {
					spriteRenderer.color = TintColor;
				} else {
					spriteRenderer.color = Color.white;
				}
			}
		}

		#region ISubscriber implementation
		public void Subscribe() {
			_questManager.AddDelegate(this);
		}

		public void CancelSubscription() {
			if (_questManager != null) {
				_questManager.RemoveDelegate(this);
			}
		}
		#endregion

		#region ITaskSubscriber implementation
		public void TaskRefreshed(ActiveTask activeTask) {
			// Only Find tasks with an ItemId parameter show an indicator; the value must parse as
			// an int and its area must be loaded, or this throws.
			if (activeTask.TaskInfo.Type == TaskType.Find) {
				var index = activeTask.TaskInfo.TaskParameters.Find(p => p.Key == "ItemId");
				if (index == null) {
					return;
				}

				var itemId = int.Parse(index.Value);
				var itemData = _itemDataManager.GetItemById(itemId);
				var area = _areaDataManager.GetAreaById(itemData.areaId);
				mapAreaDict[area.templateName].GetItem(itemData.templateName).VisualController.ShowIndicator(activeTask);
			}
		}

		private void ShowTimedQuestIndicators() {
			var activeQuests = _extendedQuestManager.GetActiveQuests();
			// Same lookup as TaskRefreshed for the active Find task of every started quest. Tasks
			// without ItemId drop out as null, and the list is built before any indicator is
			// shown.
			var timedTasks = activeQuests
				.Where(activeQuest => activeQuest.QuestState == QuestStateType.Started)
				.Select(activeQuest => _extendedQuestManager.GetActiveTask(activeQuest))
				.Where(activeTask => activeTask.TaskInfo.Type == TaskType.Find)
				.Select(activeTask => {

					var index = activeTask.TaskInfo.TaskParameters.Find(p => p.Key == "ItemId");
					if (index == null) {
						return null;
					}

					var itemId = int.Parse(index.Value);
					var itemData = _itemDataManager.GetItemById(itemId);

					var area = _areaDataManager.GetAreaById(itemData.areaId);
					return new { activeTask, item = itemData.templateName, area = area.templateName };
				})
				.Where(timedTask => timedTask != null)
				.ToList();

			foreach (var timedTask in timedTasks) {
				mapAreaDict[timedTask.area].GetItem(timedTask.item).VisualController.ShowIndicator(timedTask.activeTask);
			}
		}

		#endregion

		private void OnActiveAreaChanged(int activeAreaId, ActiveQuest activeQuest) {
			var areaData = _areaDataManager.GetAreaById(activeAreaId);
			// Turns every sprite of the newly active area white at once.
			SetUnlockTint(mapAreaDict[areaData.templateName], true);
		}

		private List<int> GetVisibleAreaList() {

			var visibleAreas = new List<int>();
			visibleAreas.AddRange(AlwaysVisibleAreas);
			visibleAreas.AddRange(_extendedQuestManager.CompletedAreas);
			visibleAreas.Add(_extendedQuestManager.ActiveAreaId);

			// Distinct keeps first occurrences: completed {3, 4} and active 5 give 1, 2, 4, 59, 3,
			// 5.
			return visibleAreas.Distinct().ToList();
		}
	}
}
