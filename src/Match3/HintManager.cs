/*
 * Looks for a move to suggest on the match-3 board once the board has settled, and animates it.
 * The only way in is Reset, which starts a one-shot timer coroutine. The coroutine waits until
 * AnimationTracker reports no running animations, then checks whether any move exists at all. If a
 * move exists, it first tries a last-move hammer booster hint; failing that it tries a swap, then
 * a power-up combo, then a single power-up tap. If no move exists, or ShowHint finds nothing, the
 * board is shuffled. Every controller and spawned object it animates is recorded so that Clear can
 * undo the hint before the next move.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.calnero.managers.inventoryManager;
using Newtonsoft.Json;
using System.Collections;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Scene component reached through the static Instance; Reset, or Init, must run for a hint
    /// ever to appear.
    /// </summary>
    public class HintManager : MonoBehaviour 
    {
        [Inject] private InventoryManager _inventoryManager;
        [Inject] private UnlockManager _unlockManager;

        /// <summary>
        /// Everything ShowHint animates goes into these lists so that Clear can reset it or return
        /// it to the pool.
        /// </summary>
        private List<DropController> animatedDropControllers = new List<DropController>();
        private List<ObstacleController> animatedObstacleControllers = new List<ObstacleController>();
        private List<ContainerController> animatedContainerControllers = new List<ContainerController>();
        private List<GameObject> animatedSquares = new List<GameObject>();

        public static HintManager Instance = null;
        public GameObject squareHintAnimationPrefab = null;
        /// <summary>
        /// Handle of the running HintTimer, kept so that Clear can stop a pending hint.
        /// </summary>
        private Coroutine timer;

        /// <summary>
        /// Per-square flag keyed by SquarePosition.hash, rebuilt by CacheHintSquares before every
        /// template search and read by FitHintTemplate.
        /// </summary>
        private Dictionary<int, bool> squareValidityCache = new Dictionary<int, bool>();
        private bool hintsEnabled = true;

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            Reset();
        }

        /// <summary>
        /// Always clears the current hint first, so calling Reset after every move removes the old
        /// hint and restarts the countdown.
        /// </summary>
        public void Reset()
        {
            Clear();
            // No countdown runs while a hammer booster is selected, so no hint or shuffle can
            // happen during a hammer tap.
            if(hintsEnabled)
                if(!BoosterManager.Instance.IsHammerSelected() && !BoosterManager.Instance.IsRainbowHammerSelected())
                    timer = StartCoroutine(HintTimer());
        }

        /// <summary>
        /// Clear also stops the timer, and Reset will not restart it while the flag is false.
        /// </summary>
        public void DisableHints()
        {
            hintsEnabled = false;
            Clear();
        }

        public void EnableHints()
        {
            hintsEnabled = true;
            Reset();
        }

        /// <summary>
        /// Runs one pass and then breaks, so each Reset gives at most one hint or one shuffle.
        /// </summary>
        private IEnumerator HintTimer()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                // Polls until every registered animation, such as falling drops or a jam
                // spreading, has finished, so the search sees a settled board.
                while(AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
                    yield return new WaitForSeconds(0.25f);

                if (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
                    continue;

                yield return new WaitForSeconds(0.5f);

                if (AnyMovesLeft())
                {
                    // A booster hint takes priority and skips the usual 3 second wait for a swap
                    // hint.
                    if (!FindHammerHint())
                    {
                        // ShowHint returns false only when none of its three searches finds
                        // anything, and in that case the board is shuffled.
                        yield return new WaitForSeconds(3f);
                        if (!ShowHint())
                            ShuffleManager.Instance.Shuffle();
                    }
                }
                else
                {
                    // AnyMovesLeft found no power-up, no combo and no primitive swap, so the board
                    // is shuffled after a short pause.
                    yield return new WaitForSeconds(.5f);
                    ShuffleManager.Instance.Shuffle();
                }

                break;
            }
        }

        /// <summary>
        /// Tries the three hint kinds in a fixed order and animates only the first one found: a
        /// swap that completes a template, then a swap of two adjacent power-ups, then a tap on one
        /// power-up. Returns false only when all three searches fail.
        /// </summary>
        public bool ShowHint()
        {
            HintPositions hintPositions = FindSwapHint();
            if (hintPositions != null)
            {
                var primaryContainerController = ContainerManager.Instance.GetContainerController(hintPositions.primaryPosition);
                var primaryDropController = primaryContainerController.dropController;
                animatedDropControllers.Add(primaryDropController);
                // The primary drop is the neighbour that would swap in, and it is animated towards
                // targetPosition, the empty slot of the template.
                primaryDropController.AnimateHintPrimary(hintPositions.primaryPosition, hintPositions.targetPosition);
                // The square markers go on the target and on the secondary cells, but not on the
                // primary drop's own square.
                AnimateSquareHint(hintPositions.targetPosition);
                foreach (SquarePosition secondaryPosition in hintPositions.secondaryPositions)
                {
                    SquareModel square = BoardManager.Instance.GetSquare(secondaryPosition);
                    // A secondary cell can hold an obstacle that allows matching, so the obstacle
                    // is animated rather than the drop under it.
                    if (square.HasObstacle())
                    {
                        ObstacleModel obstacle = square.container.GetPriorObstacle();
                        ContainerController containerController = ContainerManager.Instance.GetContainerController(secondaryPosition);
                        ObstacleController obstacleController = containerController.obstacleControllers[obstacle];
                        animatedObstacleControllers.Add(obstacleController);
                        obstacleController.AnimateHint();
                        // Ice cubes also animate their container.
                        if (obstacle.type == ObstacleType.IceCube1 || obstacle.type == ObstacleType.IceCube2)
                        {
                            animatedContainerControllers.Add(containerController);
                            containerController.AnimateIceCubeHint();
                        }
                    }
                    else
                    {
                        DropController dc = ContainerManager.Instance.GetContainerController(secondaryPosition).dropController;
                        animatedDropControllers.Add(dc);
                        dc.AnimateHintSecondary();
                    }

                    AnimateSquareHint(secondaryPosition);
                }

                return true;
            }

            // Both squares of a combo are marked, with the primary drop animated towards the
            // secondary one.
            ComboHint comboHint = FindComboHint();
            if (comboHint != null)
            {
                var primaryDropController = ContainerManager.Instance.GetContainerController(comboHint.primary).dropController;
                animatedDropControllers.Add(primaryDropController);
                primaryDropController.AnimateHintPrimary(comboHint.primary, comboHint.secondary);
                AnimateSquareHint(comboHint.primary);

                var secondaryDropController = ContainerManager.Instance.GetContainerController(comboHint.secondary).dropController;
                animatedDropControllers.Add(secondaryDropController);
                secondaryDropController.AnimateHintSecondary();
                AnimateSquareHint(comboHint.secondary);

                return true;
            }

            // Here FindPowerUpHint's result is tested with ValidatePosition, because it returns
            // (-1,-1) when there is no power-up.
            SquarePosition powerUpPosition = FindPowerUpHint();
            if (BoardManager.Instance.ValidatePosition(powerUpPosition))
            {
                var dropController = ContainerManager.Instance.GetContainerController(powerUpPosition).dropController;
                animatedDropControllers.Add(dropController);
                // A power-up tap gets a drop animation only, with no square marker.
                dropController.AnimateHintTap();
                return true;
            }

            return false;
        }

        /// <summary>
        /// A yes-or-no check used by the timer before it decides to hint or to shuffle. The swap
        /// test uses only the primitive templates, and FindSwapHintLite returns at the first fit it
        /// meets.
        /// </summary>
        private bool AnyMovesLeft()
        {
            SquarePosition powerUpPosition = FindPowerUpHint();
            if (BoardManager.Instance.ValidatePosition(powerUpPosition))
                return true;

            ComboHint comboHint = FindComboHint();
            if (comboHint != null)
                return true;

            HintPositions hintPositions = FindSwapHintLite(MatchManager.Instance.primitiveTemplates);
            if (hintPositions != null)
                return true;

            return false;
        }

        /// <summary>
        /// Takes an object from the TrashMan pool, places it at the board square in world space and
        /// starts its "Tip" animation.
        /// </summary>
        private void AnimateSquareHint(SquarePosition position)
        {
            var squareObject = TrashMan.spawn(squareHintAnimationPrefab, (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            // The scale is set before SetParent, which by default keeps the world position.
            squareObject.transform.localScale = Vector3.one;
            squareObject.transform.SetParent(BoardManager.Instance.animationsRoot);
            animatedSquares.Add(squareObject);
            // Play from normalized time 0, followed by Update(0), applies the first frame at once
            // instead of waiting for the next Animator tick.
            squareObject.GetComponent<Animator>().Play("Tip", -1, 0.0f);
            squareObject.GetComponent<Animator>().Update(0f);
        }

        /// <summary>
        /// A swap of two adjacent power-ups; priority is the ranking value built in FindComboHint.
        /// </summary>
        public class ComboHint
        {
            public SquarePosition primary;
            public SquarePosition secondary;
            public int priority;
        }

        /// <summary>
        /// Board positions of a swap hint: the empty template slot (target), the neighbour that
        /// would move into it (primary), and the rest of the template's cells (secondary).
        /// </summary>
        public class HintPositions
        {
            public SquarePosition targetPosition = SquarePosition.Self;
            public SquarePosition primaryPosition = SquarePosition.Self;
            public List<SquarePosition> secondaryPositions = new List<SquarePosition>();
        }

        /// <summary>
        /// Same position mapping as FindSwapHint, but it stops at the first fitting square and
        /// leaves targetPosition at its default; only AnyMovesLeft uses it.
        /// </summary>
        private HintPositions FindSwapHintLite(List<MatchTemplate> templates)
        {
            HintPositions hintPositions = new HintPositions();
            // FitHintTemplate reads squareValidityCache, so the cache has to be rebuilt for the
            // current board first.
            CacheHintSquares();

            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate fitHintTemplate = FitHintTemplate(square.pos, templates);

                if (fitHintTemplate != null)
                {
                    foreach (SquarePosition templatePosition in fitHintTemplate.template.positions)
                    {
                        SquarePosition position = fitHintTemplate.mainPos + templatePosition - fitHintTemplate.offsetPosition;
                        if (!position.Equals(fitHintTemplate.mainPos))
                            hintPositions.secondaryPositions.Add(position);
                        else
                            hintPositions.primaryPosition = fitHintTemplate.primaryPos;
                    }

                    return hintPositions;
                }
            }

            return null;
        }

        /// <summary>
        /// Suggests a hammer booster only when exactly one move remains and exactly one target is
        /// still incomplete.
        /// </summary>
        public bool FindHammerHint()
        {
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();
            if(remainingMoves == 1)
            {
                int notCompleteTargetCount = 0;
                TargetModel notCompleteTarget = null;
                foreach (TargetModel targetModel in TargetManager.Instance.currentTargets)
                {
                    if(targetModel.goal > targetModel.current)
                    {
                        notCompleteTargetCount ++;
                        notCompleteTarget = targetModel;
                    }
                }

                if (notCompleteTargetCount == 1)
                {
                    bool isColorType = IsColorType(notCompleteTarget.targetType);
                    // For a colour target, the rainbow hammer (booster 5) must be unlocked and in
                    // stock.
                    if (isColorType && _unlockManager.IsUnlocked(UnlockType.Booster, 5) && _inventoryManager.GetValue(ExchangeType.BOOSTER, 5) > 0)
                    {
                        BoosterManager.Instance.ShowRainbowHammerHint();
                        return true;
                    }
                    // For other targets, the plain hammer (booster 4) is suggested only when one
                    // piece is left. For example, goal 10 and current 9 give remainingTargetCount
                    // 1, which shows the hint; goal 10 and current 8 give 2, and no hint is shown.
                    if(!isColorType && _unlockManager.IsUnlocked(UnlockType.Booster, 4) && _inventoryManager.GetValue(ExchangeType.BOOSTER, 4) > 0)
                    {
                        int remainingTargetCount = notCompleteTarget.goal - notCompleteTarget.current;
                        if(remainingTargetCount == 1)
                        {
                            BoosterManager.Instance.ShowHammerHint();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fits primitive templates at every square and then tries to upgrade each hit to a complex
        /// template at the same square. Among all hits it picks one at random from those with the
        /// highest template priority. A complex template is tried only where a primitive one
        /// already fits.
        /// </summary>
        public HintPositions FindSwapHint()
        {
            HintPositions hintPositions = new HintPositions();
            List<FittedHintTemplate> fittedTemplates = new List<FittedHintTemplate>();
            CacheHintSquares();

            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate fitHintTemplate = FitHintTemplate(square.pos, MatchManager.Instance.primitiveTemplates);

                if (fitHintTemplate != null)
                {
                    FittedHintTemplate fitComplexTemplate = FitHintTemplate(square.pos, MatchManager.Instance.complexTemplates);
                    if (fitComplexTemplate != null)
                    {
                        fittedTemplates.Add(fitComplexTemplate);
                    }
                    else
                    {
                        fittedTemplates.Add(fitHintTemplate);
                    }
                }
            }

            if (fittedTemplates.Count > 0)
            {
                // Sorts by descending priority, so index 0 holds the maximum.
                fittedTemplates.Sort((x, y) => y.template.priority.CompareTo(x.template.priority));
                int maxPriority = fittedTemplates[0].template.priority;
                List<FittedHintTemplate> fittedTemplatesWithMaxPriority = fittedTemplates.FindAll(x => x.template.priority == maxPriority);
                // Random.Range with int arguments excludes the upper bound, so every hit tied at
                // the top priority can be chosen.
                FittedHintTemplate fittedHintTemplate = fittedTemplatesWithMaxPriority[UnityEngine.Random.Range(0, fittedTemplatesWithMaxPriority.Count)];
                foreach (SquarePosition templatePosition in fittedHintTemplate.template.positions)
                {
                    // Maps each template cell onto the board. The cell that lands on mainPos is
                    // the empty slot, and it is reported as the neighbour (primaryPos) whose drop
                    // would move into it.
                    SquarePosition position = fittedHintTemplate.mainPos + templatePosition - fittedHintTemplate.offsetPosition;
                    if (!position.Equals(fittedHintTemplate.mainPos))
                        hintPositions.secondaryPositions.Add(position);
                    else
                        hintPositions.primaryPosition = fittedHintTemplate.primaryPos;
                }

                hintPositions.targetPosition = fittedHintTemplate.mainPos;

                return hintPositions;
            }

            return null;
        }

        /// <summary>
        /// Collects every swap of a power-up with an orthogonal neighbour that is also a power-up,
        /// or with any drop when the source is a Rainbow, where neither square has an obstacle and
        /// no wall lies between them. It returns the pair with the highest score.
        /// </summary>
        public ComboHint FindComboHint()
        {
            List<ComboHint> comboHints = new List<ComboHint>();
            List<SquarePosition> neighborPositions = new List<SquarePosition>();
            neighborPositions.Add(SquarePosition.Right);
            neighborPositions.Add(SquarePosition.Left);
            neighborPositions.Add(SquarePosition.Up);
            neighborPositions.Add(SquarePosition.Down);

            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.HasDrop() && !square.HasObstacle() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    DropType powerUpType = square.container.drop.type;
                    foreach (SquarePosition neighborPosition in neighborPositions)
                    {
                        if (BoardManager.Instance.ValidatePosition(square.pos + neighborPosition))
                        {
                            SquareModel targetSquare = BoardManager.Instance.GetSquare(square.pos + neighborPosition);
                            if (targetSquare.HasDrop() && !targetSquare.HasObstacle())
                            {
                                // A Rainbow combines with any drop, while other power-ups need a
                                // power-up partner. A pair of two power-ups is therefore added
                                // once from each side.
                                if (PowerUpManager.Instance.IsPowerUp(targetSquare.container.drop) || powerUpType == DropType.Rainbow)
                                {
                                    if (WallManager.Instance.IsWallBlockingBetween(square.pos, square.pos + neighborPosition) == false)
                                    {
                                        DropType targetPowerUpType = targetSquare.container.drop.type;
                                        ComboHint comboHint = new ComboHint();
                                        comboHint.primary = square.pos;
                                        comboHint.secondary = square.pos + neighborPosition;
                                        // The score sorts by source priority first and target
                                        // priority second, as long as target priorities stay below
                                        // 100. For example, source 3 and target 2 give 302, and
                                        // the reverse pair gives 203.
                                        comboHint.priority = PowerUpManager.Instance.GetPowerUpPriority(powerUpType) * 100 + PowerUpManager.Instance.GetPowerUpPriority(targetPowerUpType);
                                        comboHints.Add(comboHint);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            if (comboHints.Count > 0)
            {
                comboHints.Sort((x, y) => y.priority.CompareTo(x.priority));
                return comboHints[0];
            }

            return null;
        }

        /// <summary>
        /// Picks a random power-up that is not under an obstacle. It returns (-1,-1) when there is
        /// none, and callers test the result with ValidatePosition.
        /// </summary>
        public SquarePosition FindPowerUpHint()
        {
            List<SquarePosition> powerUps = new List<SquarePosition>();
            foreach(SquareModel square in BoardManager.Instance)
            {
               if (square.HasDrop() && !square.HasObstacle() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                    powerUps.Add(square.pos);
            }

            if (powerUps.Count > 0)
                return powerUps[UnityEngine.Random.Range(0, powerUps.Count)];

            return SquarePosition.New(-1,-1);
        }

        /// <summary>
        /// Marks a square as usable in a template only if it is unlocked, not empty, holds a
        /// matchable drop, and has either no obstacle or a top obstacle that allows matching.
        /// </summary>
        private void CacheHintSquares()
        {
            squareValidityCache.Clear();

            foreach (SquareModel square in BoardManager.Instance)
            {
                bool valid = !BoardManager.Instance.IsLocked(square.pos)
                    && !square.IsEmpty()
                    && (!square.container.HasObstacle()
                        || ObstacleManager.Instance.GetPriorObstacle(square.pos).allowMatch)
                    && square.container.HasDrop()
                    && square.container.drop.isMatchable;

                // Every board square gets an entry, so FitHintTemplate's lookups succeed for any
                // position that passes ValidatePosition.
                squareValidityCache.Add(square.pos.hash, valid);
            }
        }

        /// <summary>
        /// mainPos is the square the template is fitted around. primaryPos is the neighbour whose
        /// drop would move there. The template and offset come from FittedTemplate.
        /// </summary>
        class FittedHintTemplate : FittedTemplate
        {
            public SquarePosition mainPos;
            public SquarePosition primaryPos;
        }

        /// <summary>
        /// Treats position as the slot a swap would fill. It returns the first template and anchor
        /// for which every other template cell holds the same matchable colour and some neighbour
        /// of position has a drop of that colour that could be swapped in.
        /// </summary>
        private FittedHintTemplate FitHintTemplate(SquarePosition position, List<MatchTemplate> searchTemplates)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            // The slot itself must be swappable, because its drop would leave when the neighbour
            // moves in.
            if(!BoardManager.Instance.IsLocked(position) && square.IsSwapable())
            {
                List<SquarePosition> validPositions = new List<SquarePosition>();
                List<SquarePosition> fillerPositions = new List<SquarePosition>();

                foreach (MatchTemplate complexTemplate in searchTemplates)
                {
                    // Each template cell is tried in turn as the anchor that sits on position, so
                    // a line can be completed at either end or in the middle.
                    foreach (SquarePosition offsetPosition in complexTemplate.positions)
                    {
                        bool valid = false;
                        DropModel drop = null;
                        validPositions.Clear();
                        int count = 0;
                        foreach (SquarePosition templatePosition in complexTemplate.positions)
                        {
                            // For example, with cells (0,0),(1,0),(2,0), offset (2,0) and position
                            // (5,3), the candidates are (3,3), (4,3) and (5,3).
                            SquarePosition candidatePosition = position + templatePosition - offsetPosition;

                            if (BoardManager.Instance.ValidatePosition(candidatePosition))
                            {
                                SquareModel candidateSquare = BoardManager.Instance.GetSquare(candidatePosition);
                                if (!candidatePosition.Equals(position))
                                {
                                    // A cell that fails the cache is skipped without being
                                    // counted, so the count check below rejects the fit anyway.
                                    if (squareValidityCache[candidatePosition.hash])
                                    {
                                        validPositions.Add(candidatePosition);
                                        if (drop == null)
                                        {
                                            drop = candidateSquare.container.drop;
                                            count++;
                                        }
                                        else if (!PowerUpManager.Instance.IsPowerUp(drop) && candidateSquare.container.drop.IsMatch(drop))
                                        {
                                            count++;
                                        }
                                        else
                                        {
                                            // A colour mismatch rejects this anchor, and so does a
                                            // first drop that is a power-up, since power-ups are
                                            // not matched by colour here.
                                            valid = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // valid becomes true only when the loop reaches the slot
                                    // itself, and any later break or off-board cell turns it false
                                    // again.
                                    valid = true;
                                }
                            }
                            else
                            {
                                valid = false;
                                break;
                            }
                        }

                        // The fit holds only if every template cell except the slot was counted.
                        // For three cells, count must be 2.
                        if (valid && (count + 1) == complexTemplate.positions.Count)
                        {
                            // The template's origin has to be on the board as well.
                            SquarePosition fillerPosition = position - offsetPosition;
                            if (BoardManager.Instance.ValidatePosition(fillerPosition))
                            {
                                fillerPositions.Clear();
                                fillerPositions.Add(position + SquarePosition.Up);
                                fillerPositions.Add(position + SquarePosition.Down);
                                fillerPositions.Add(position + SquarePosition.Left);
                                fillerPositions.Add(position + SquarePosition.Right);
                                // A neighbour that is itself a template cell is not counted,
                                // because moving it would break the line it forms.
                                foreach (SquarePosition candidateFillerPosition in fillerPositions)
                                {
                                    bool alreadyExists = false;
                                    foreach (SquarePosition templatePosition in complexTemplate.positions)
                                    {
                                        SquarePosition vp = position + templatePosition - offsetPosition;
                                        if (vp.Equals(candidateFillerPosition))
                                            alreadyExists = true;

                                    }
                                    if (!alreadyExists && BoardManager.Instance.ValidatePosition(candidateFillerPosition))
                                    {
                                        SquareModel candidateFillerSquare = BoardManager.Instance.GetSquare(candidateFillerPosition);
                                        if (candidateFillerSquare.HasDrop() && candidateFillerSquare.IsSwapable() && !candidateFillerSquare.IsEmpty())
                                        {
                                            if (!candidateFillerSquare.container.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(candidateFillerPosition).allowMatch)
                                            {
                                                // The neighbour must carry the template's colour and
                                                // must not be cut off from the slot by a wall.
                                                if (candidateFillerSquare.container.drop.isMatchable && 
                                                    candidateFillerSquare.container.drop.IsMatch(drop) && 
                                                    !WallManager.Instance.IsWallBlockingBetween(candidateFillerPosition, position))
                                                {
                                                    return new FittedHintTemplate()
                                                    {
                                                        template = complexTemplate,
                                                        offsetPosition = offsetPosition,
                                                        mainPos = position,
                                                        primaryPos = candidateFillerPosition,
                                                    };
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only the six Color targets count as colour targets, and these decide which hammer
        /// FindHammerHint offers.
        /// </summary>
        private bool IsColorType(TargetType targetType)
        {
            switch(targetType)
            {
                case TargetType.Color1:
                case TargetType.Color2:
                case TargetType.Color3:
                case TargetType.Color4:
                case TargetType.Color5:
                case TargetType.Color6:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Undoes everything ShowHint and FindHammerHint showed, and stops any pending timer.
        /// </summary>
        public void Clear()
        {
            if(timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }

            // A destroyed UnityEngine.Object compares equal to null, so controllers removed from
            // the board since the hint was shown are skipped.
            foreach (DropController dropController in animatedDropControllers)
                if (dropController != null)
                    dropController.ResetAnimation();
            animatedDropControllers.Clear();

            foreach (ObstacleController obstacleController in animatedObstacleControllers)
                if(obstacleController != null)
                    obstacleController.ResetAnimation();
            animatedObstacleControllers.Clear();

            foreach (ContainerController containerController in animatedContainerControllers)
                if (containerController != null)
                    containerController.ResetAnimation();
            animatedContainerControllers.Clear();

            foreach (GameObject square in animatedSquares)
            {
                // Rewinds "Tip" to its first frame before the object returns to the pool, so it is
                // in its starting pose the next time it is spawned.
                square.GetComponent<Animator>().Play("Tip", -1, 0.0f);
                square.GetComponent<Animator>().Update(0f);
                TrashMan.despawn(square);
            }
            animatedSquares.Clear();

            // Both booster hints are hidden whichever one was shown.
            BoosterManager.Instance.HideHammerHint();
            BoosterManager.Instance.HideRainbowHammerHint();
        }
    }
}
