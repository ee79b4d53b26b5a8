/*
 * Runs the match-3 boosters. Pre-level boosters are stored by InitLevel, taken from the inventory
 * by SpendBoosters, and fired when RegisterMove sees the made-move count equal the level's
 * activation move. At that point WaitAndActivateBoosters locks input and waits for tracked
 * animations to finish. ActivateBoosters then puts power-ups on random squares and unlocks input
 * one second later. Hammer and rainbow hammer are in-level tools: the Set...Selection methods dim
 * the board and move the UI item, the CanUse... methods judge a tapped square, and the Use...On
 * methods spend one item and apply the effect from the hammer animation's touch, release and
 * complete callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using com.calnero.puzzlecafe;

namespace Match3
{
    public class BoosterManager : MonoBehaviour
    {
        [Inject]
        private InventoryManager inventoryManager;

        [Inject]
        private TutorialManager tutorialManager;

        [Inject]
        private LifeManager lifeManager;

        [Inject]
        private Match3ResultTracker match3ResultTracker;

        /// <summary>
        /// Set in Awake to the instance that woke most recently. WaitAndActivateBoosters calls
        /// ActivateBoosters through it.
        /// </summary>
        public static BoosterManager Instance;

        public GameObject powerUpCreateParticle;
        public Camera camera;

        public Image leftPanelFade;
        public List<Image> backgroundFades;

        public Transform hammerPlaceholder;
        public Transform rainbowHammerPlaceholder;

        public GameObject doublePlaneAnimation;
        public GameObject hammerAnimation;
        public GameObject rainbowHammerAnimation;

        public GameObject rainbowNotUsableTween;

        /// <summary>
        /// Set only through the Set...Selection methods and cleared by InitLevel. InitLevel does
        /// not move the UI items back.
        /// </summary>
        private bool isHammerSelected = false;
        private bool isRainbowHammerSelected = false;

        public Match3BoosterItem hammerUIitem;
        public Match3BoosterItem rainbowHammerUIitem;

        /// <summary>
        /// InitLevel replaces this with the caller's set by reference, so later changes the caller
        /// makes to that set show up here. An empty set means no pre-level boosters.
        /// </summary>
        private HashSet<BoosterType> selectedBoosters = new HashSet<BoosterType>();

        /// <summary>
        /// Null until InitLevel runs. GetBoosterActivationMove, and so RegisterMove, read it.
        /// </summary>
        private LevelModel levelModel;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Must run before the first RegisterMove call, because the activation move is read from
        /// levelModel.
        /// </summary>
        public void InitLevel(LevelModel levelModel, HashSet<BoosterType> selectedBoosters)
        {
            this.levelModel = levelModel;
            this.selectedBoosters = selectedBoosters;

            isHammerSelected = false;
            isRainbowHammerSelected = false;
        }

        public bool IsAnyBoosterSelected()
        {
            return selectedBoosters.Count > 0;
        }

        public bool IsDoublePlaneActive()
        {
            return selectedBoosters.Contains(BoosterType.DoublePlanes);
        }

        public int GetBoosterActivationMove()
        {
            return levelModel.activateBoostersAt;
        }

        public HashSet<BoosterType> GetSelectedBoosters()
        {
            return selectedBoosters;
        }

        /// <summary>
        /// Each selected booster passes its own enum value as the reason item id.
        /// </summary>
        public void SpendBoosters(int reasonId)
        {
            if (IsAnyBoosterSelected())
            {
                foreach (BoosterType selectedBooster in GetSelectedBoosters())
                {
                    SpendBooster(selectedBooster, reasonId, (int)selectedBooster);
                }
            }
        }

        /// <summary>
        /// Spends nothing and records no metrics when the inventory count is zero or less.
        /// Otherwise one unit is removed, using the booster's enum value as the item id.
        /// </summary>
        public void SpendBooster(BoosterType boosterType, int reasonId, int reasonItemId = 0)
        {
            int varr = inventoryManager.GetValue(ExchangeType.item, (int)boosterType);
            if (varr > 0)
            {
                MetricsManager.Instance.RecordBoosterUse(boosterType);
                inventoryManager.Process(new ExchangeData(ExchangeType.item, (int)boosterType, -1), reasonId, (int)boosterType, MetricsManager.Instance.GenerateLogExtras());
                MetricsManager.Instance.SendBoosterUseLog(boosterType);
            }
        }

        /// <summary>
        /// With nothing selected, activationComplete runs at once. Otherwise it runs after a fixed
        /// one-second tween, whether or not the power-up creation has finished.
        /// </summary>
        public void ActivateBoosters(Action activationComplete)
        {
            // Guard that limits this call to one double-plane animation.
            bool doublePlaneActive = false;

            if (selectedBoosters.Count > 0)
            {
                foreach (BoosterType selectedBooster in selectedBoosters)
                {
                    if (selectedBooster == BoosterType.BombAndFirework)
                    {
                        // One bomb and two fireworks go onto the first three random positions. If
                        // fewer positions come back, fewer are made.
                        CreatePowerUps(DropType.Bomb, DropType.FireworkHorizontal, DropType.FireworkVertical);
                    }
                    else if (selectedBooster == BoosterType.Rainbow)
                    {
                        CreatePowerUps(DropType.Rainbow);
                    }
                    else if (selectedBooster == BoosterType.DoublePlanes && !doublePlaneActive)
                    {
                        doublePlaneActive = true;
                        PlayDoublePlaneAnimation();
                    }
                }

                // The one-second interval gives the spawned power-ups and the plane time to show
                // before input is unlocked.
                DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                {
                    activationComplete();
                });
            }
            else
            {
                activationComplete();
            }

        }

        /// <summary>
        /// Pairs the i-th random position with the i-th power-up type and stops at the shorter
        /// list. For example, two positions and three types give a bomb and a horizontal firework,
        /// and no vertical firework. Each call asks StateManager for a fresh list of positions.
        /// </summary>
        public void CreatePowerUps(params DropType[] powerUps)
        {
            List<SquareModel> srandomPositions = StateManager.Instance.RandomPowerUpPositions();
            for (int i = 0, count = Math.Min(srandomPositions.Count, powerUps.Length); i < count; i++)
            {
                CreatePowerUpAt(srandomPositions[i].pos, powerUps[i]);
            }
        }

        /// <summary>
        /// A booster is recommended only when the tracker reports losses in a row and exactly one
        /// life is left. The pick is random among the boosters whose claim tutorial is complete.
        /// BoosterType.None is returned if none qualify or the condition fails.
        /// </summary>
        public BoosterType CheckRecommendation()
        {
            if (match3ResultTracker.GetPerformanceConclusion(false) == Match3ResultTracker.Match3Performance.LosesInRow && lifeManager.GetLife() == 1)
            {
                List<BoosterType> recommendations = new List<BoosterType>();
                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkClaim)) recommendations.Add(BoosterType.BombAndFirework);
                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowClaim)) recommendations.Add(BoosterType.Rainbow);
                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneClaim)) recommendations.Add(BoosterType.DoublePlanes);

                if (recommendations.Count > 0)
                    return recommendations.GetRandomElement();
                else
                    return BoosterType.None;
            }
            else
                return BoosterType.None;
        }

        public void PlayDoublePlaneAnimation()
        {
            // The plane flies along the screen diagonal, from the bottom-left corner to the
            // top-right corner, at the near clip plane.
            Vector3 from = camera.ScreenToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
            Vector3 to = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, camera.nearClipPlane));

            Vector2 normal = to - from;
            float angle = Vector2.SignedAngle(Vector2.right, normal);

            // The path is pushed 3 units back past the start corner and 20 units past the end
            // corner, so the flight begins and ends outside those corners.
            from -= (Vector3)normal.normalized * 3;
            to += (Vector3)normal.normalized * 20;

            GameObject animationObj = Instantiate(doublePlaneAnimation, from, Quaternion.identity);

            DoublePlaneAnimationComponent animator = animationObj.GetComponent<DoublePlaneAnimationComponent>();

            // Rotating by angle minus 90 degrees turns the object's local up axis onto the
            // diagonal. At an angle of 30 degrees, up (90 degrees) becomes 30 degrees.
            animationObj.transform.Rotate(0, 0, angle - 90);
            // Because the tween is speed-based, animationSpeed is read as units per second, not as
            // a duration. The object is destroyed when it arrives.
            animationObj.transform.DOMove(to, animator.animationSpeed).SetSpeedBased(true).SetEase(animator.easeType).OnComplete(() =>
            {
                GameObject.Destroy(animationObj);
            });
        }

        /// <summary>
        /// Uses equality, so activation starts only on the move whose count matches
        /// activateBoostersAt exactly.
        /// </summary>
        public void RegisterMove()
        {
            if (GetBoosterActivationMove() == LimitManager.Instance.GetMadeMoves())
            {
                StartCoroutine(WaitAndActivateBoosters());
            }
        }

        public IEnumerator WaitAndActivateBoosters()
        {
            // Input is locked before the wait so the player cannot start a move while the boosters
            // are pending.
            StateManager.Instance.LockUserActions();

            // Polls every 0.25 seconds until no animation is registered. The extra 0.5 seconds
            // then lets the board settle before power-ups are placed.
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            yield return new WaitForSeconds(0.5f);

            // Input stays locked until ActivateBoosters calls back, which is either at once or one
            // second later.
            Instance.ActivateBoosters(() => StateManager.Instance.UnlockUserActions());
        }

        /// <summary>
        /// DOKill stops any running fade first, so it does not fight the new tween. The background
        /// turns gray and the left panel fade goes to half alpha.
        /// </summary>
        public void FadeOut()
        {
            foreach (var image in backgroundFades)
            {
                image.DOKill();
                image.DOColor(Color.gray, 0.5f);
            }

            leftPanelFade.DOKill();
            leftPanelFade.gameObject.SetActive(true);
            leftPanelFade.DOFade(0.5f, 0.5f);
        }

        /// <summary>
        /// Reverses FadeOut. The panel is turned off only after its alpha reaches zero, and nothing
        /// is done if it is already inactive.
        /// </summary>
        public void FadeIn()
        {
            foreach (var image in backgroundFades)
            {
                image.DOKill();
                image.DOColor(Color.white, 0.5f);
            }

            leftPanelFade.DOKill();
            if (leftPanelFade.gameObject.activeSelf)
            {
                leftPanelFade.DOFade(0, 0.5f).OnComplete(() =>
                {
                    leftPanelFade.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Both branches clear hints and cancel any pending swap selection, so a tap is not read as
        /// both a swap and a hammer use.
        /// </summary>
        public void SetHammerSelection(bool selected)
        {
            isHammerSelected = selected;

            HintManager.Instance.Reset();
            PlayerControlManager.Instance.CancelSelection();

            if (selected)
            {
                // While selected, the UI item sits under the hammer placeholder, out of the panel
                // that is being dimmed.
                hammerUIitem.transform.SetParent(hammerPlaceholder);
                FadeOut();
                HideHammerHint();
            }
            else
            {
                // Put back under the panel's parent as first sibling, so it draws before, and so
                // behind, its later siblings.
                hammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
                hammerUIitem.transform.SetAsFirstSibling();
                FadeIn();
            }
        }

        public bool IsHammerSelected()
        {
            return isHammerSelected;
        }

        public void SetRainbowHammerSelection(bool selected)
        {
            isRainbowHammerSelected = selected;

            HintManager.Instance.Reset();
            PlayerControlManager.Instance.CancelSelection();

            if (selected)
            {
                rainbowHammerUIitem.transform.SetParent(rainbowHammerPlaceholder);
                FadeOut();
                HideRainbowHammerHint();
            }
            else
            {
                rainbowHammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
                rainbowHammerUIitem.transform.SetAsFirstSibling();
                FadeIn();
            }
        }

        public bool IsRainbowHammerSelected()
        {
            return isRainbowHammerSelected;
        }

        /// <summary>
        /// Input is locked and the item is spent at tap time. The board change is delayed until the
        /// animation's touch event.
        /// </summary>
        public void UseHammerOn(SquarePosition position)
        {
            Match3TutorialManager.Instance.SendBoardClickAction();
            HintManager.Instance.DisableHints();

            StateManager.Instance.LockUserActions();
            LimitManager.Instance.MakeFirstMoveActions();

            BoardManager.Instance.AnimateSquareView(position);

            // The reason id and reason item id are passed as the literal values shown.
            SpendBooster(BoosterType.Hammer, 100014, 4);
            SetHammerSelection(false);

            RefreshViews();

            // Registered with the tracker so that WaitAndActivateBoosters waits for the hammer
            // too. The key joins the name and the position.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation("Hammer" + position);

            GameObject hammer = Instantiate(hammerAnimation, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            hammer.transform.SetParent(BoardManager.Instance.animationsRoot);

            HammerAnimationComponent animationComponent = hammer.GetComponent<HammerAnimationComponent>();
            // The square is checked again when the hammer touches down, not when it was tapped.
            animationComponent.RegisterTriggerTouchEvent(() =>
            {
                camera.DOShakePosition(animationComponent.CameraShakeDuration, animationComponent.CameraShakeStrength, animationComponent.CameraShakeVibrato);

                {
                    if (!BoardManager.Instance.IsLocked(position))
                    {
                        SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                        // A square with a drop and no obstacle is handled here. Cookie drops that
                        // are not power-ups are left alone.
                        if (squareModel.HasDrop() && !squareModel.HasObstacle())
                        {
                            if (PowerUpManager.Instance.IsPowerUp(squareModel))
                            {
                                // A rainbow power-up is consumed through RainbowConsumer, counted
                                // toward the Rainbow target, and its container removed. Any other
                                // power-up is simply fired.
                                if (PowerUpManager.Instance.GetPowerUpType(position) == DropType.Rainbow)
                                {
                                    new RainbowConsumer().ConsumeRainbow(position, PowerUpManager.Instance.GetPowerUpType(position));

                                    TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);

                                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModel));
                                }
                                else
                                {
                                    PowerUpManager.Instance.UsePowerUp(position);
                                }
                            }
                            else if (!DropManager.Instance.IsCookie(squareModel.container.drop.type))
                            {
                                // A plain drop flies to the target counter, its container is
                                // destroyed, and neighbouring squares are triggered.
                                TargetManager.Instance.CreateDropTween(squareModel.pos, squareModel.container.drop.type);

                                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModel));

                                TriggerRouter.TriggerAround(position, TriggerSource.Neighbor, DropType.None);
                            }

                            // Ice under the drop is hit as well, after the drop is handled.
                            if (GnomeManager.Instance.GetIceObstacle(position) != null)
                            {
                                TriggerRouter.Trigger(position, TriggerSource.Hammer);
                            }
                        }
                        else if (squareModel.HasObstacle())
                        {
                            TriggerRouter.Trigger(position, TriggerSource.Hammer);
                        }
                        else if (ObstacleManager.Instance.GetPriorObstacle(position) != null)
                        {
                            TriggerRouter.Trigger(position, TriggerSource.Hammer);
                        }
                        else if (BlockManager.Instance.GetBlock(position) != null)
                        {
                            TriggerRouter.Trigger(position, TriggerSource.Hammer);
                        }
                        else if (GnomeManager.Instance.GetIceObstacle(position) != null)
                        {
                            TriggerRouter.Trigger(position, TriggerSource.Hammer);
                        }
                    }

                }
            });

            // Release is the point where gravity is checked for the square and input and hints
            // come back. This can happen before the animation ends.
            animationComponent.RegisterTriggerReleaseEvent(() =>
            {
                GravityManager.Instance.CheckSquareGravity(position);
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
            });

            // Unregistering only when the animation completes keeps the tracker count above zero
            // until the animation is fully over.
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                Destroy(hammer.gameObject);

                {
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                }
            });
        }

        /// <summary>
        /// Returns true for an unlocked square holding a power-up, a non-cookie drop, an obstacle,
        /// or ice. A block counts only if it is a CupcakeBlock. Cookies, locked squares and
        /// anything else give false.
        /// </summary>
        public bool CanUseHammerOn(SquarePosition position)
        {
            if (!BoardManager.Instance.IsLocked(position))
            {
                SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                if (squareModel.HasDrop() && !squareModel.HasObstacle())
                {
                    if (PowerUpManager.Instance.IsPowerUp(squareModel))
                    {
                        return true;
                    }
                    else if (!DropManager.Instance.IsCookie(squareModel.container.drop.type))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (squareModel.HasObstacle())
                {
                    return true;
                }
                else if (GnomeManager.Instance.GetIceObstacle(position) != null)
                {
                    return true;
                }
                else if (BlockManager.Instance.GetBlock(position) != null)
                {
                    return BlockManager.Instance.GetBlock(position).type == BlockType.CupcakeBlock;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Same flow as UseHammerOn, but the touch event hands the square's drop type to
        /// RainbowConsumer.ConsumeRainbowHammer.
        /// </summary>
        public void UseRainbowHammerOn(SquarePosition position)
        {
            Match3TutorialManager.Instance.SendBoardClickAction();
            HintManager.Instance.DisableHints();

            LimitManager.Instance.MakeFirstMoveActions();
            StateManager.Instance.LockUserActions();

            BoardManager.Instance.AnimateSquareView(position);

            SpendBooster(BoosterType.RainbowHammer, 100014, 5);
            SetRainbowHammerSelection(false);

            RefreshViews();

            string trackerKey = AnimationTracker.Instance.RegisterAnimation("RainbowHammer" + position);

            GameObject hammer = Instantiate(rainbowHammerAnimation, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            hammer.transform.SetParent(BoardManager.Instance.animationsRoot);

            HammerAnimationComponent animationComponent = hammer.GetComponent<HammerAnimationComponent>();
            animationComponent.RegisterTriggerTouchEvent(() =>
            {
                camera.DOShakePosition(animationComponent.CameraShakeDuration, animationComponent.CameraShakeStrength, animationComponent.CameraShakeVibrato);

                {
                    if (!BoardManager.Instance.IsLocked(position))
                    {
                        SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                        if (squareModel.HasDrop() && !squareModel.HasObstacle())
                        {
                            // The drop is skipped only when the square is both a power-up and a
                            // cookie.
                            if (!(PowerUpManager.Instance.IsPowerUp(squareModel) && DropManager.Instance.IsCookie(squareModel.container.drop.type)))
                            {
                                DropType dropType = squareModel.container.drop.type;
                                new RainbowConsumer().ConsumeRainbowHammer(position, dropType);
                            }
                        }
                    }
                }
            });

            animationComponent.RegisterTriggerReleaseEvent(() =>
            {
                GravityManager.Instance.CheckSquareGravity(position);

                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
            });

            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                Destroy(hammer.gameObject);

                {
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                }
            });
        }

        /// <summary>
        /// True only for an unlocked square holding a plain drop: no obstacle, no power-up and no
        /// cookie.
        /// </summary>
        public bool CanUseRainbowHammerOn(SquarePosition position)
        {
            if (!BoardManager.Instance.IsLocked(position))
            {
                SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                if (squareModel.HasDrop() && !squareModel.HasObstacle() && !PowerUpManager.Instance.IsPowerUp(squareModel) && !DropManager.Instance.IsCookie(squareModel.container.drop.type))
                {
                    return true;
                }
            }
            return false;
        }

        public void CreateRainbowNotUsableTween(SquarePosition position)
        {
            Vector3 globalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
            // Spawned under dropTweenContainer. The world position is set again after
            // localPosition is zeroed, so the object ends up over the square.
            GameObject tweenObj = Instantiate(rainbowNotUsableTween, globalPosition, Quaternion.identity, TargetManager.Instance.dropTweenContainer);
            tweenObj.transform.localPosition = Vector3.zero;
            tweenObj.transform.position = globalPosition;

            RectTransform rectTransform = tweenObj.GetComponent<RectTransform>();
            // Rises 100 anchored units over 0.5 seconds, then destroys itself.
            DOTween.Sequence().Append(rectTransform.DOAnchorPosY(100, 0.5f).SetRelative(true).SetEase(Ease.OutSine)).OnComplete(() =>
            {
                Destroy(tweenObj);
            });
        }

        public void ShowHammerHint()
        {
            hammerUIitem.ShowHint();
        }

        public void HideHammerHint()
        {
            hammerUIitem.HideHint();
        }

        public void ShowRainbowHammerHint()
        {
            rainbowHammerUIitem.ShowHint();
        }

        public void HideRainbowHammerHint()
        {
            rainbowHammerUIitem.HideHint();
        }

        /// <summary>
        /// The square's current container is removed and destroyed before DropManager creates the
        /// power-up in its place. Both callbacks are empty.
        /// </summary>
        private void CreatePowerUpAt(SquarePosition position, DropType powerUpType)
        {
            var tweenPara = GameObject.Instantiate(powerUpCreateParticle, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), UnityEngine.Quaternion.identity);
            tweenPara.transform.SetParent(BoardManager.Instance.animationsRoot);
            var squareModel = BoardManager.Instance.GetSquare(position);
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModel));
            DropManager.Instance.CreatePowerUp(squareModel.pos, powerUpType, true, () =>
            {
            }, () =>
            {
            });
        }

        /// <summary>
        /// The null checks let either UI item be missing from the scene.
        /// </summary>
        public void RefreshViews()
        {
            if (hammerUIitem != null)
            {
                hammerUIitem.ResetView();
            }

            if (rainbowHammerUIitem != null)
            {
                rainbowHammerUIitem.ResetView();
            }
        }

        public void RefreshViewsAfterBuy()
        {
            if (hammerUIitem != null)
            {
                hammerUIitem.RefreshAfterBuy();
            }

            if (rainbowHammerUIitem != null)
            {
                rainbowHammerUIitem.RefreshAfterBuy();
            }
        }

        /// <summary>
        /// Resets nothing. Per-level state is replaced in InitLevel.
        /// </summary>
        public void Clear()
        {

        }
    }
}
