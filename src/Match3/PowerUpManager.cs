/*
 * Resolves power-up drops on the match-3 board: a single power-up or a pair swapped together is
 * routed to the bomb, firework, rainbow or plane consumer, counted toward level targets and
 * metrics, and its container is then removed and destroyed. The TriggerBy methods apply a hit to
 * one square, and TriggerControl decides for each square whether to destroy a plain drop, chain
 * into another power-up, or only request gravity. A set of merge locks keyed by position hash
 * blocks the lock-checking UsePowerUp overload, and Clear resets the locks and all four consumers.
 * Two shake methods schedule container animations across the board, ordered by distance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3 {

	public class PowerUpManager : MonoBehaviour {
		

		/// <summary>
		/// Set in Awake to the most recently awakened instance; TriggerControl and other code reach
		/// the manager through it.
		/// </summary>
		public static PowerUpManager Instance;
		
		public PowerUpAnimationHelper powerUpAnimationHelper;

		/// <summary>
		/// One consumer per power-up kind, created with the manager; NonSerialized keeps Unity from
		/// serializing them, and Clear resets all four.
		/// </summary>
		[NonSerialized] public BombConsumer bombConsumer = new BombConsumer();
		[NonSerialized] public FireworkConsumer fireworkConsumer = new FireworkConsumer();
		[NonSerialized] public RainbowConsumer rainbowConsumer = new RainbowConsumer();
		[NonSerialized] public PlaneConsumer planeConsumer = new PlaneConsumer();


		/// <summary>
		/// Position hashes that block UsePowerUp(SquarePosition); because this is a set, repeated
		/// SetMergeLock calls on one square are all undone by a single RemoveMergeLock.
		/// </summary>
		private HashSet<int> mergeLocks = new HashSet<int>();
		

		private void Awake () {
			Instance = this;
		}
		

		/// <summary>
		/// Entry point that honours merge locks: a locked square returns false without touching the
		/// board. Otherwise it runs the main overload with no selected type, as a non-combo use.
		/// TriggerControl chains into power-ups through this overload, since a one-argument call
		/// binds here rather than to the overloads with optional parameters.
		/// </summary>
		public bool UsePowerUp (SquarePosition position) {
			if(!mergeLocks.Contains(position.hash)) {
				mergeLocks.Remove(position.hash);
				return UsePowerUp(position, DropType.None);
			}
			return false;
		}

		/// <summary>
		/// Forwards to the main overload with no selected type; the combo flag only suppresses the
		/// metrics record.
		/// </summary>
		public bool UsePowerUp (SquarePosition position, bool isCreatedByCombo = false) {
			return UsePowerUp(position, DropType.None, isCreatedByCombo);
		}
		
        /// <summary>
        /// Reads the drop type before the container is removed, runs the matching consumer and adds
        /// one to that kind's target. It returns false with no side effects when the square is
        /// empty, holds a non-power-up drop, or holds a rainbow while user actions are locked and
        /// the board is not Complete. Every other case ends with the container destroyed and true
        /// returned.
        /// </summary>
        public bool UsePowerUp (SquarePosition position, DropType selectedType = DropType.None, bool isCreatedByCombo = false) {
			var type = GetPowerUpType(position);
			if(type == DropType.Bomb) {
                bombConsumer.ConsumeBomb(position);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);

            } else if (type == DropType.FireworkHorizontal) {
                fireworkConsumer.ConsumeFireworkPowerUp(position, DropType.FireworkHorizontal);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);

            } else if (type == DropType.FireworkVertical) {
                fireworkConsumer.ConsumeFireworkPowerUp(position, DropType.FireworkVertical);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);

            } else if (type == DropType.Rainbow && (StateManager.Instance.state == BoardState.Complete || !StateManager.Instance.IsUserActionsLocked())) {
                rainbowConsumer.ConsumeRainbow(position, selectedType);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);

            } else if (type == DropType.Plane) {
                planeConsumer.ConsumePlane(position);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);

            } else {
                return false;
            }

            // Uses created by a combo are not recorded here, because UseCombo records both types
            // itself.
            if(!isCreatedByCombo) {
                MetricsManager.Instance.RecordPowerUpUse(type);
            }

            // The container is taken out of the square and then destroyed, after the consumer has
            // already run on the drop still in place.
            ContainerManager.Instance.DestroyContainerOf(
                    ContainerManager.Instance.RemoveContainerAt(
                           BoardManager.Instance.GetSquare(position)));

            // In the Complete state, each use also spawns a coin tween at its square.
            if(StateManager.Instance.state == BoardState.Complete) {
                TargetManager.Instance.CreateCoinTween(position, type);
            }
            return true;
        }
        

        /// <summary>
        /// Resolves two swapped power-ups as one effect, and every branch passes secondaryPosition
        /// as the last argument. For mixed pairs, positions are swapped so the rainbow or plane
        /// comes first. For example, a Bomb at primary and a Rainbow at secondary calls
        /// ConsumeRainbowBomb(secondary, primary, secondary). If no pair matches, no consumer runs
        /// and no target is counted, yet the metrics and both container removals below still
        /// happen.
        /// </summary>
        public void UseCombo (SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			var primaryType = GetPowerUpType(primaryPosition);
			var secondaryType = GetPowerUpType(secondaryPosition);
			
			if( primaryType == DropType.Bomb && secondaryType == DropType.Bomb ) {
				bombConsumer.ConsumeBombBomb(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
			}
			else if(  ( primaryType == DropType.Bomb && ( secondaryType == DropType.FireworkHorizontal || secondaryType == DropType.FireworkVertical ) )
				   || ( secondaryType == DropType.Bomb && ( primaryType == DropType.FireworkHorizontal || primaryType == DropType.FireworkVertical ) ) ) {
				// A bomb and a firework reach this same call in either order, with positions left
				// unswapped.
				fireworkConsumer.ConsumeBombFirework(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			}
			else if(  ( primaryType == DropType.FireworkHorizontal || primaryType == DropType.FireworkVertical )
				   && ( secondaryType == DropType.FireworkHorizontal || secondaryType == DropType.FireworkVertical ) ) {
				fireworkConsumer.ConsumeFireworkFirework(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			    TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
            }
			else if( primaryType == DropType.Rainbow && secondaryType == DropType.Bomb ) {
				rainbowConsumer.ConsumeRainbowBomb(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}
			else if( primaryType == DropType.Bomb && secondaryType == DropType.Rainbow ) {
				rainbowConsumer.ConsumeRainbowBomb(secondaryPosition, primaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}
			else if( primaryType == DropType.Rainbow && secondaryType == DropType.Rainbow ) {
				rainbowConsumer.ConsumeRainbowRainbow(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			    TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
			else if( ( primaryType == DropType.Rainbow && ( secondaryType == DropType.FireworkHorizontal || secondaryType == DropType.FireworkVertical ) )
				  || ( secondaryType == DropType.Rainbow && ( primaryType == DropType.FireworkHorizontal || primaryType == DropType.FireworkVertical ) ) ) {
				rainbowConsumer.ConsumeRainbowFirework(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}
			else if( primaryType == DropType.Plane && ( secondaryType == DropType.FireworkHorizontal || secondaryType == DropType.FireworkVertical ) ) {
				// The firework's own horizontal or vertical type is passed along with the
				// positions.
				planeConsumer.ConsumePlaneFirework(primaryPosition, secondaryPosition, secondaryType, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			}
			else if( secondaryType == DropType.Plane && ( primaryType == DropType.FireworkHorizontal || primaryType == DropType.FireworkVertical ) ) {
				planeConsumer.ConsumePlaneFirework(secondaryPosition, primaryPosition, primaryType, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			}
			else if( primaryType == DropType.Plane && secondaryType == DropType.Bomb ) {
				planeConsumer.ConsumePlaneBomb(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
			}
			else if( primaryType == DropType.Bomb && secondaryType == DropType.Plane ) {
				planeConsumer.ConsumePlaneBomb(secondaryPosition, primaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
			}
			else if( primaryType == DropType.Plane && secondaryType == DropType.Plane ) {
				planeConsumer.ConsumePlanePlane(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
			}
			else if( primaryType == DropType.Rainbow && secondaryType == DropType.Plane ) {
				rainbowConsumer.ConsumeRainbowPlane(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}
			else if( primaryType == DropType.Plane && secondaryType == DropType.Rainbow ) {
				rainbowConsumer.ConsumeRainbowPlane(secondaryPosition, primaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}
            // Both types and the combo are recorded on every call, whether or not a pair matched.
            MetricsManager.Instance.RecordPowerUpUse(primaryType);
            MetricsManager.Instance.RecordPowerUpUse(secondaryType);
            MetricsManager.Instance.RecordComboUse();

            // Both squares lose their containers; the consumers above run first, while the drops
            // are still in place.
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(primaryPosition)));
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(secondaryPosition)));
        }


        /// <summary>
        /// Hits one square for a power-up effect. Only when TriggerControl approves a plain drop
        /// does it lock the square, under a key built from the position followed by the source
        /// string, and destroy the drop. The completion callback rebuilds the same key from the
        /// captured position and source to unlock, then re-runs gravity at the square if
        /// checkGravity is set.
        /// </summary>
        public void TriggerByPowerUp (SquarePosition position, DropType sourceType, string source = "", bool checkGravity = true) {
			if(TriggerControl(position, checkGravity)) {
				
				BoardManager.Instance.LockSquare(position, position + source);
				
				DropManager.Instance.DestroyDropByPowerUp(position, () => {
					BoardManager.Instance.UnlockSquare(position, position + source);
					if(checkGravity) {
						GravityManager.Instance.CheckSquareGravity(position);
					}
				}, () => {});
				
			}
		}
		
        /// <summary>
        /// Passes false to TriggerControl, so an empty square never triggers gravity here; the
        /// stage and source go to the drop destruction, whose callbacks are empty.
        /// </summary>
        public void TriggerByBomb (int stage, SquarePosition sourcePosition, SquarePosition position) {
			if(TriggerControl(position, false)) {
				DropManager.Instance.DestroyDropByBomb(stage, sourcePosition, position, () => {}, () => {});
			}
		}
		
        public void TriggerByFirework (SquarePosition sourcePosition, SquarePosition position, bool checkGravity) {
			if(TriggerControl(position, checkGravity)) {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                // The offset from the source is passed as the column difference, then the row
                // difference: a source at column 2, row 3 hitting column 5, row 3 gives 3 and 0.
                DropManager.Instance.DestroyDropByFirework(square, position.col - sourcePosition.col, position.row - sourcePosition.row, () => {}, () => {});
			}
		}
		
        /// <summary>
        /// Same as TriggerByPowerUp, but the square is not locked while its drop is destroyed.
        /// </summary>
        public void TriggerByPlane (SquarePosition position, DropType sourceType, bool checkGravity = true) {
			if(TriggerControl(position, checkGravity)) {
				
				DropManager.Instance.DestroyDropByPowerUp(position, () => {
					if(checkGravity) {
						GravityManager.Instance.CheckSquareGravity(position);
					}
				}, () => {});
				
			}
		}
		
		/// <summary>
		/// Returns true only for an unobstructed square with a drop that is not a power-up and is
		/// marked affectedByPowerUp, after starting its target tween; the caller then destroys that
		/// drop. A power-up drop is fired through the merge-lock-checked UsePowerUp, and only if
		/// gravity reports the square stable, and the method returns false. An empty square asks
		/// for gravity only when checkGravity is set. Obstacle squares skip all of this, but every
		/// call still reaches TriggerRouter and animates the square view.
		/// </summary>
		private bool TriggerControl (SquarePosition position, bool checkGravity) {
			bool canPowerUpProgressed = false;
			SquareModel square = BoardManager.Instance.GetSquare(position);
			if(!square.HasObstacle()) {
				if(square.HasDrop()) {
					if(!Instance.IsPowerUp(position)) {
						if(square.HasDrop() && square.container.drop.affectedByPowerUp) {
							TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type);
                            canPowerUpProgressed = true;
                        }
					} else if(GravityManager.Instance.IsStable(position)) {
						Instance.UsePowerUp(position);
					}
				} else if(checkGravity) {
					GravityManager.Instance.CheckSquareGravity(position);
				}
			} 

			TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.None);

			BoardManager.Instance.AnimateSquareView(position);

			return canPowerUpProgressed;
		}

		

		/// <summary>
		/// Schedules a shake-away animation for every Base square, delayed by its order divided by
		/// timeDelayParameter. Squares whose SingleDistanceTo center is at most 1 use that value as
		/// the order, and farther squares use EuclideanDistanceTo. With timeDelayParameter 10, a
		/// square at order 1 starts after 0.1 seconds and one at order 5 after 0.5 seconds.
		/// </summary>
		public void ShakeAllAway (SquarePosition center, ContainerShakeAwayParameters parameters) {

			foreach(SquareModel square in BoardManager.Instance) {

				if(square.type == SquareType.Base) {
					var order = 0f;
					if(square.pos.SingleDistanceTo(center) <= 1) {
						order = square.pos.SingleDistanceTo(center);
					} else {
						order = square.pos.EuclideanDistanceTo(center);
					}

					DOTween.Sequence().AppendInterval(order / parameters.timeDelayParameter).OnComplete(() => {
						// CanMove is checked when the delay ends, not when the animation is
						// scheduled, so a square that stops being movable in the meantime is not
						// animated.
						if(square.CanMove()) {
							ContainerManager.Instance.GetContainerController(square).AnimateShakeAway(center, square.pos, parameters);
						}
					});
				}

			}
		}
		
		/// <summary>
		/// Same timing as ShakeAllAway, but plays the shake-close animation instead.
		/// </summary>
		public void ShakeAllClose (SquarePosition center, ContainerShakeAwayParameters parameters) {

			foreach(SquareModel square in BoardManager.Instance) {
				
				if(square.type == SquareType.Base) {
					var order = 0f;
					if(square.pos.SingleDistanceTo(center) <= 1) {
						order = square.pos.SingleDistanceTo(center);
					} else {
						order = square.pos.EuclideanDistanceTo(center);
					}

					DOTween.Sequence().AppendInterval(order / parameters.timeDelayParameter).OnComplete(() => {
						if(square.CanMove()) {
							ContainerManager.Instance.GetContainerController(square).AnimateShakeClose(center, square.pos, parameters);
						}
					});
				}

			}
		}
		

		/// <summary>
		/// Adding a hash that is already present does nothing, so locks do not stack.
		/// </summary>
		public void SetMergeLock (SquarePosition position) {
			mergeLocks.Add(position.hash);
		}
		
		public void RemoveMergeLock (SquarePosition position) {
			mergeLocks.Remove(position.hash);
		}
		
		public bool HasMergeLock (SquarePosition position) {
			return mergeLocks.Contains(position.hash);
		}
		

		public bool IsPowerUp (SquarePosition pos) {
			return IsPowerUp(BoardManager.Instance.GetSquare(pos));
		}
		
		/// <summary>
		/// False for an empty square; otherwise the result comes from the drop's own isPowerUp
		/// flag.
		/// </summary>
		public bool IsPowerUp (SquareModel model) {
			return model.HasDrop() && IsPowerUp(model.container.drop);
		}
		

		public bool IsPowerUp (DropModel dropModel) {
			return dropModel.isPowerUp;
		}

		[Obsolete("This property is obsolete. Use IsPowerUp(DropModel dropModel) instead.")]
		public bool IsPowerUp (DropType type) {
			switch(type) {
				case DropType.Bomb:
				case DropType.FireworkHorizontal:
				case DropType.FireworkVertical:
				case DropType.Rainbow:
				case DropType.Plane:
					return true;
				default:
					return false;
			}
		}
		

		public DropType GetPowerUpType (SquarePosition pos) {
			return GetPowerUpType(BoardManager.Instance.GetSquare(pos));
		}
		
		/// <summary>
		/// Returns the type of any drop, not only power-ups, so UsePowerUp must still match on the
		/// kinds it handles; None means the square has no drop.
		/// </summary>
		public DropType GetPowerUpType (SquareModel model) {
			if(model.HasDrop()) {
				return model.container.drop.type;
			} else {
				return DropType.None;
			}
		}
		
		/// <summary>
		/// Plane 10, Bomb 20, either firework 30, Rainbow 40; every other type gets 0, below all
		/// power-ups.
		/// </summary>
		public int GetPowerUpPriority(DropType powerupType) {
			switch (powerupType)
			{
				case DropType.Plane:
					return 10;
				case DropType.Bomb:
					return 20;
				case DropType.FireworkHorizontal:
				case DropType.FireworkVertical:
					return 30;
				case DropType.Rainbow:
					return 40;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Resets the four consumers and drops every merge lock; Instance and the animation helper
		/// are left as they are.
		/// </summary>
		public void Clear () {
			bombConsumer.Clear();
			fireworkConsumer.Clear();
			rainbowConsumer.Clear();
			planeConsumer.Clear();
			mergeLocks.Clear();
		}
		
	}

}
