/*
 * Runs the match-3 board's lifecycle: it locks input while a level loads and its goal panel shows,
 * then unlocks once a tutorial or the start boosters finish, and on a win or loss it runs the end
 * sequence. One state field gates user input, and lock or unlock calls cannot leave Complete or
 * Fail; only StartLevel, ContinueLevel and Clear overwrite those. A win commits rewards, animates
 * a panel in and out, fires leftover powerups and turns remaining moves into new powerups, looping
 * until the success popup appears. Coroutines chain each stage and poll the animation tracker so
 * that popups wait for board animations.
 */
using System.Collections;
using System.Collections.Generic;
using BaseProject;
using com.calnero.managers.exchangeManager;
using DG.Tweening;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Match3
{
	public class StateManager : MonoBehaviour
	{
		[Inject] private PopupManager _popupManager;
		[Inject] private LifeManager _lifeManager;
		[Inject] private LoadingManager _loadingManager;
		[Inject] private Match3ResultTracker _match3ResultTracker;
		[Inject] private ExchangeManager _exchangeManager;
		[Inject] private LevelManager _levelManager;
		[Inject] private MockScoreManager _mockScoreManager;

		/// <summary>
		/// Set in Awake with no check for an existing instance, so the most recently awakened
		/// component wins.
		/// </summary>
		public static StateManager Instance;

		public BoardState state = BoardState.Unlocked;

		public GameObject goalsCompletePanel;
		public LevelGoalsStartPanel goalsStartPanel;

		public Match3MusicComponent musicComponent;

		public GameObject powerUpTrailObject;
		public Transform powerUpTrailStart;
		public GameObject powerUpCreateParticle;

		public GameObject boardHud;

		/// <summary>
		/// These three values are built during the end sequence and handed together to
		/// LevelSuccessPopup, so they must all be set before any path shows that popup.
		/// </summary>
		private ExchangeData starExchangeData;
		private ExchangeData coinExchangeData;
		private ExchangeData extraCoinExchangeData;

		private int useAdditionalDropAfter = 5;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Complete and Fail are left untouched, so a lock or unlock that arrives after the level
		/// has ended cannot reopen input.
		/// </summary>
		public void LockUserActions()
		{
			if (state != BoardState.Complete && state != BoardState.Fail)
			{
				state = BoardState.Lock;
			}
		}

		public void UnlockUserActions()
		{
			if (state != BoardState.Complete && state != BoardState.Fail)
			{
				state = BoardState.Unlocked;
			}
		}

		/// <summary>
		/// Every state other than Unlocked counts as locked, including Complete and Fail.
		/// </summary>
		public bool IsUserActionsLocked()
		{
			return state != BoardState.Unlocked;
		}

		public void StartLevel(int levelNo, HashSet<BoosterType> selectedBoosters)
		{
			_levelManager.LoadLevel(levelNo, selectedBoosters, LevelType.Master);

			// Assigned directly rather than through LockUserActions, so a Complete or Fail left
			// from the previous level is overwritten.
			state = BoardState.Lock;

			StartCoroutine(ShowGoalsStartPopup());
		}

		public void CompleteLevel()
		{
			// The guard stops a second call from committing rewards twice; it does not check Fail,
			// so a completion can replace a failure.
			if (state != BoardState.Complete)
			{
				state = BoardState.Complete;

				HintManager.Instance.Clear();

				_match3ResultTracker.OnMatch3End(true, LimitManager.Instance.GetRemainingMoves(), _levelManager.currentLevelData.moveLimit);

				// Rewards are committed right away, before any panel or popup shows; the coin
				// amount's last argument is 100 on hard levels and 50 otherwise.
				starExchangeData = new ExchangeData(ExchangeType.SCoin, 2, 1);

				if (_levelManager.IsHardLevel(_levelManager.currentLevelNo, LevelType.Master))
				{
					coinExchangeData = new ExchangeData(ExchangeType.SCoin, 1, 100);
				}
				else
				{
					coinExchangeData = new ExchangeData(ExchangeType.SCoin, 1, 50);
				}

				_exchangeManager.CommitExchange(coinExchangeData, 100001);
				_exchangeManager.CommitExchange(starExchangeData, 100001);

				StartCoroutine(ShowGoalsCompletePopup());

				MetricsManager.Instance.SendLevelCompleteLogs();
				MetricsManager.Instance.SendLevelLogs();
				// The try count is reset only here, on a completed level.
				_match3ResultTracker.ResetTryCount();
			}
		}

		public void FailLevel()
		{
			if (state != BoardState.Fail && state != BoardState.Complete)
			{
				state = BoardState.Fail;

				StartCoroutine(ShowFailPopup());

				MetricsManager.Instance.SendLevelLogs();
			}
		}

		/// <summary>
		/// Unlocks unconditionally, even from Fail, unlike UnlockUserActions.
		/// </summary>
		public void ContinueLevel()
		{
			state = BoardState.Unlocked;
		}

		public void DebugEnd()
		{
			CompleteLevel();
		}

		public void DebugFail()
		{
			FailLevel();
		}

		/// <summary>
		/// Input stays locked throughout, since StartLevel set Lock; it is only released later
		/// inside CheckBoard.
		/// </summary>
		protected IEnumerator ShowGoalsStartPopup()
		{
			HintManager.Instance.DisableHints();

			// wait until loading complete
			yield return new WaitUntil(() => !_loadingManager.IsLoading());

			// show goal start panel
			goalsStartPanel.gameObject.SetActive(true);
			goalsStartPanel.Init();
			goalsStartPanel.Show();

			// The panel shows for 1.5 s, then gets 0.5 s to play its hide before it is
			// deactivated.
			yield return new WaitForSeconds(1.5f);

			goalsStartPanel.Hide();

			yield return new WaitForSeconds(0.5f);

			goalsStartPanel.gameObject.SetActive(false);

			// On multiple boards the board check waits for the board animation's callback instead
			// of starting at once.
			if (BoardManager.Instance.IsMultipleBoard())
			{
				BoardManager.Instance.StartMultipleBoardAnimation(delegate { StartCoroutine(CheckBoard()); });
			}
			else
			{
				StartCoroutine(CheckBoard());
			}
		}

		/// <summary>
		/// A tutorial takes priority over boosters. Boosters run here only when their activation
		/// move is 0, and input stays locked until their callback fires.
		/// </summary>
		protected IEnumerator CheckBoard()
		{
			// go to tutorial
			if (Match3TutorialManager.Instance.HasTutorial())
			{
				UnlockUserActions();

				HintManager.Instance.EnableHints();

				Match3TutorialManager.Instance.StartTutorials();
			}
			// if booster activation is on level start
			else if (BoosterManager.Instance.IsAnyBoosterSelected() && BoosterManager.Instance.GetBoosterActivationMove() == 0)
			{
				yield return new WaitForSeconds(0.2f);

				BoosterManager.Instance.ActivateBoosters(delegate
				{
					UnlockUserActions();
					HintManager.Instance.EnableHints();
				});
			}
			// if not boosters
			else
			{
				// let player move pieces
				UnlockUserActions();
				HintManager.Instance.EnableHints();
			}
		}

		/// <summary>
		/// The life and the level score are granted before any waiting, so they still apply if
		/// Clear stops this coroutine partway.
		/// </summary>
		protected IEnumerator ShowGoalsCompletePopup()
		{
			LimitManager.Instance.moveLimitView.UpdateMoveLimitView();

			// increase life
			_lifeManager.GainLife(1, 100001, 0, MetricsManager.Instance.GenerateLogExtras());

			// increase level score
			_mockScoreManager.IncreaseAndCommitLevel();

			yield return new WaitForSeconds(1.0f);

			// wait all visual animations to complete before show the panel
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
			{
				yield return new WaitForSeconds(0.25f);
			}

			goalsCompletePanel.SetActive(true);

			RectTransform rt = goalsCompletePanel.GetComponent<RectTransform>();
			// The panel starts 1000 units above its rest spot, drops in over 0.5 s with an OutBack
			// ease, and later leaves the same way with InBack.
			rt.anchoredPosition = new Vector2(0.0f, 1000.0f);

			rt.DOAnchorPosY(0.0f, 0.5f).SetEase(Ease.OutBack);

			TargetManager.Instance.targetsView.SetCoinItemView();

			yield return new WaitForSeconds(1.0f);

			musicComponent.OnWinning();

			yield return new WaitForSeconds(0.5f);

			rt.DOAnchorPosY(1000.0f, 0.5f).SetEase(Ease.InBack);

			yield return new WaitForSeconds(0.5f);

			goalsCompletePanel.SetActive(false);

			yield return new WaitForSeconds(0.25f);

			// Level 1 skips the powerup phase and commits an extra coin amount of 0; later levels
			// reach the success popup through UseRemainingPowerUps and UseRemainingMoves.
			if (_levelManager.currentLevelNo > 1)
			{
				StartCoroutine(UseRemainingPowerUps());
			}
			else
			{
				extraCoinExchangeData = new ExchangeData(ExchangeType.SCoin, 1, 0);
				_exchangeManager.CommitExchange(extraCoinExchangeData, 100001);

				_popupManager.Show<LevelSuccessPopup>().Init(starExchangeData, coinExchangeData, extraCoinExchangeData);

				musicComponent.OnWinning();
				musicComponent.OnLevelSuccess();
			}
		}

		/// <summary>
		/// Works in two phases. Rainbows are fired one at a time, rescanning after each one
		/// settles. Then all other powerups are fired in batches, and the scan repeats while any
		/// remain, because detonations can create or expose more.
		/// </summary>
		protected IEnumerator UseRemainingPowerUps()
		{
			// reset related parameters
			SpawnManager.Instance.SetAdditionalDropMode();

			// use rainbow pieces
			bool searchRainbow = true;

			while (searchRainbow)
			{
				List<SquarePosition> rainbowPositions = new List<SquarePosition>();

				foreach (SquareModel model in BoardManager.Instance)
				{
					// check if has container
					if (!model.HasDrop() || model.HasObstacle()) continue;

					// Only the first rainbow is taken per pass, since its blast changes the board
					// before the next scan.
					if (model.container.drop.type == DropType.Rainbow)
					{
						rainbowPositions.Add(model.pos);

						break;
					}
				}

				if (rainbowPositions.Count > 0)
				{
					PowerUpManager.Instance.UsePowerUp(rainbowPositions[0]);

					searchRainbow = true;
				}
				else
				{
					searchRainbow = false;
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
				{
					yield return new WaitForSeconds(0.25f);
				}
			}

			// use powerups
			bool searchPowerUp = true;

			while (searchPowerUp)
			{
				List<SquarePosition> powerUpPositions = new List<SquarePosition>();

				foreach (SquareModel model in BoardManager.Instance)
				{
					// check if has container
					if (!model.HasDrop() || model.HasObstacle()) continue;

					if (PowerUpManager.Instance.IsPowerUp(model.container.drop))
					{
						powerUpPositions.Add(model.pos);
					}
				}

				if (powerUpPositions.Count > 0)
				{
					// Firing happens in sorted order, 0.1 s apart, rather than all at once.
					SortSquarePositions(powerUpPositions);

					foreach (SquarePosition position in powerUpPositions)
					{
						PowerUpManager.Instance.UsePowerUp(position);

						yield return new WaitForSeconds(0.1f);
					}

					searchPowerUp = true;
				}
				else
				{
					searchPowerUp = false;
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
				{
					yield return new WaitForSeconds(0.25f);
				}
			}

			// use remaining moves
			StartCoroutine(UseRemainingMoves());
		}

		protected IEnumerator UseRemainingMoves()
		{
			int moves = LimitManager.Instance.GetRemainingMoves();
			List<SquareModel> randomSquares = RandomPowerUpPositions();

			if (moves > 0 && randomSquares.Count > 10)
			{
				List<SquarePosition> positions = new List<SquarePosition>();

				// The bound is min(moves, eligible squares - 10), so at least ten plain squares
				// stay untouched; with 25 eligible and 8 moves, 8 trails fly, and with 12 eligible
				// only 2 do. When 10 or fewer are eligible, the else branch runs instead.
				for (int i = 0; i < Mathf.Min(moves, randomSquares.Count - 10); i++)
				{
					SquarePosition randomPosition = randomSquares[i].pos;

					Vector2 targetPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(randomPosition);

					// Trails come from the TrashMan pool, so the renderer is cleared to keep a
					// reused object from drawing its previous path.
					GameObject trailObj = TrashMan.spawn(powerUpTrailObject, powerUpTrailStart.position, Quaternion.identity);
					trailObj.transform.SetParent(BoardManager.Instance.animationsRoot);

					CreatePowerUpTrailComponent component = trailObj.GetComponent<CreatePowerUpTrailComponent>();
					component.trailRenderer.Clear();

					Vector2 diff = powerUpTrailStart.position - (Vector3)targetPosition;

					// Duration is distance divided by speed, so a trail 6 units away at speed 3
					// flies for 2 s. X moves linearly while Y takes one of two eases at random,
					// which curves the path.
					float duration = diff.magnitude / component.speed;

					trailObj.transform.DOMoveX(targetPosition.x, duration).SetEase(Ease.Linear);
					trailObj.transform.DOMoveY(targetPosition.y, duration).SetEase(Random.Range(0, 2) == 0 ? component.yEase1 : component.yEase2).OnComplete(() =>
					{
						// The powerup appears only when the trail lands, and the trail returns to
						// the pool after waitDuration.
						CreateRandomPowerUpAt(randomPosition);

						DOTween.Sequence().AppendInterval(component.waitDuration).OnComplete(() =>
						{
							TrashMan.despawn(trailObj);
						});
					});

					positions.Add(randomPosition);

					// trigger limit
					LimitManager.Instance.TriggerMove();
					LimitManager.Instance.moveLimitView.Shake();

					yield return new WaitForSeconds(component.durationBetween);
				}

				// Gives the last trails time to land before their new powerups are detonated.
				yield return new WaitForSeconds(1.5f);

				SortSquarePositions(positions);

				foreach (SquarePosition pos in positions)
				{
					PowerUpManager.Instance.UsePowerUp(pos);

					yield return new WaitForSeconds(0.1f);
				}

				while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
				{
					yield return new WaitForSeconds(0.25f);
				}

				// This loops back into UseRemainingPowerUps, which ends by calling this method
				// again; the cycle only stops once the remaining moves reach zero or too few
				// eligible squares remain, and the else branch shows the success popup.
				StartCoroutine(UseRemainingPowerUps());
			}
			else
			{
				// The extra coin amount is read from the targets view.
				extraCoinExchangeData = new ExchangeData(ExchangeType.SCoin, 1, TargetManager.Instance.targetsView.extraCoinAmount);
				_exchangeManager.CommitExchange(extraCoinExchangeData, 100001);

				_popupManager.Show<LevelSuccessPopup>().Init(starExchangeData, coinExchangeData, extraCoinExchangeData);

				musicComponent.OnLevelSuccess();
			}
		}

		/// <summary>
		/// State is re-read after the animation wait, because CompleteLevel may have replaced Fail
		/// in the meantime; in that case the success popup shows instead.
		/// </summary>
		protected IEnumerator ShowFailPopup()
		{
			// wait for animations
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
			{
				yield return new WaitForSeconds(0.25f);
			}

			// fail
			if (state == BoardState.Fail)
			{
				yield return new WaitForSeconds(0.5f);

				_popupManager.Show<LevelOutOfMovesPopup>().Init();
			}
			// complete
			else if (state == BoardState.Complete)
			{
				extraCoinExchangeData = new ExchangeData(ExchangeType.SCoin, 1, TargetManager.Instance.targetsView.extraCoinAmount);
				_exchangeManager.CommitExchange(extraCoinExchangeData, 100001);

				_popupManager.Show<LevelSuccessPopup>().Init(starExchangeData, coinExchangeData, extraCoinExchangeData);

				musicComponent.OnWinning();
				musicComponent.OnLevelSuccess();
			}
		}

		/// <summary>
		/// Keeps only base squares holding a plain drop: no obstacle, powerup, cookie or limited
		/// drop. The list is shuffled, so taking the first N entries gives N distinct random
		/// squares.
		/// </summary>
		public List<SquareModel> RandomPowerUpPositions()
		{
			List<SquareModel> squares = new List<SquareModel>();

			foreach (SquareModel model in BoardManager.Instance)
			{
				if (model.type == SquareType.Base && ContainerManager.Instance.HasContainerAt(model.pos) && model.HasDrop() && !model.HasObstacle() && !PowerUpManager.Instance.IsPowerUp(model.container.drop) && !DropManager.Instance.IsCookie(model.container.drop.type) && !SpawnManager.Instance.IsLimitedDrop(model.container.drop.type))
				{
					squares.Add(model);
				}
			}

			squares.Shuffle();

			return squares;
		}

		/// <summary>
		/// The square's container is removed and destroyed before the powerup is created there.
		/// </summary>
		private void CreateRandomPowerUpAt(SquarePosition position)
		{
			// spawn particle
			GameObject particleObj = Instantiate(powerUpCreateParticle, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
			particleObj.transform.SetParent(BoardManager.Instance.animationsRoot);

			// random powerup
			SquareModel model = BoardManager.Instance.GetSquare(position);
			ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));

			int outcome = 0;

			// Random.Range on ints excludes the upper bound. Above level 3 the outcome is 0–3, so
			// all four types can appear; level 3 gives 0–2, so no bomb; lower levels give 0–1, so
			// only fireworks.
			if (_levelManager.currentLevelNo > 3)
			{
				outcome = Random.Range(0, 4);
			}
			else if (_levelManager.currentLevelNo == 3)
			{
				outcome = Random.Range(0, 3);
			}
			else
			{
				outcome = Random.Range(0, 2);
			}

			if (outcome == 0)
			{
				DropManager.Instance.CreatePowerUp(model.pos, DropType.FireworkHorizontal, true, delegate {  }, delegate {  });
			}
			else if (outcome == 1)
			{
				DropManager.Instance.CreatePowerUp(model.pos, DropType.FireworkVertical, true, delegate { }, delegate { });
			}
			else if (outcome == 2)
			{
				DropManager.Instance.CreatePowerUp(model.pos, DropType.Plane, true, delegate { }, delegate { });
			}
			else
			{
				DropManager.Instance.CreatePowerUp(model.pos, DropType.Bomb, true, delegate { }, delegate { });
			}
		}

		/// <summary>
		/// Orders by row descending, then column ascending, so (2,5), (4,1), (4,0) becomes (4,0),
		/// (4,1), (2,5).
		/// </summary>
		private void SortSquarePositions(List<SquarePosition> positions)
		{
			// SortSquarePosition according to row and column
			positions.Sort(delegate(SquarePosition p1, SquarePosition p2)
			{
				if (p1.row != p2.row)
				{
					return p2.row.CompareTo(p1.row);
				}

				return p1.col.CompareTo(p2.col);
			});
		}

		// reset all states
		public void Clear()
		{
			// interface
			state = BoardState.Unlocked;

			// Stops the whole coroutine chain, including a pending end sequence; DOTween tweens
			// and their callbacks that have already started are not coroutines and keep running.
			StopAllCoroutines();

			if (_popupManager.IsOpen<LevelOutOfMovesPopup>())
			{
				_popupManager.Hide<LevelOutOfMovesPopup>();
			}
		}
	}
}
