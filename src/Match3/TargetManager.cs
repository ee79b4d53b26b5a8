/*
 * Tracks the level's goals as TargetModel counters and flies collected pieces from the board to
 * their goal slot in the UI. Most tween methods first check CanAdd, then reserve the credit with
 * CommitTarget under a fresh Guid, and apply it through PushTarget only when the flight tween
 * completes. AddToTarget then raises and clamps the counters, refreshes the views, and either
 * completes the level or moves to the next board area. The pending commits are shared state:
 * AreCurrentBoardAreaTargetsComplete needs none outstanding, and the WithCommits queries count
 * them as already credited. CheckAnyType folds cookie and power-up types into AnyCookie or
 * AnyPowerUp when the level has such a goal. Goals must be added with CreateTargetModel before
 * InitLevel builds the view.
 */
using Match3;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

namespace Match3
{
    public class TargetManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is only usable after this component has awakened; if several
        /// exist, the last one to awake wins.
        /// </summary>
        public static TargetManager Instance;
        /// <summary>
        /// Scanned in order by every query; CreateTargetModel does not reject duplicate types,
        /// AddToTarget and AddToGoal update every matching entry, while Find-based queries see only
        /// the first.
        /// </summary>
        public List<TargetModel> currentTargets = new List<TargetModel>();
        public TargetsView targetsView;
        public LevelNameView levelNameView;
        public Transform dropTweenContainer;
        /// <summary>
        /// Each prefab is spawned with TrashMan.spawn and returned with TrashMan.despawn when its
        /// flight ends.
        /// </summary>
        public GameObject dropTweenUIPrefab, candleTweenUIPrefab, coinTweenUIPrefab, breadTweenUIPrefab, cupcakeTweenUIPrefab, smoothieTweenUIPrefab;
        /// <summary>
        /// Credits reserved while a piece is in flight but not yet added to its goal, keyed by the
        /// Guid that CommitTarget returns to the tween's completion callback.
        /// </summary>
        private Dictionary<Guid, TargetCommitTuple> commits = new Dictionary<Guid, TargetCommitTuple>();


        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The level model is not read here; the view is built from whatever CreateTargetModel has
        /// already put into currentTargets.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            targetsView.SetTargetsView(currentTargets);
        }

        /// <summary>
        /// Each goal starts at zero progress; call once per goal before InitLevel so the view
        /// includes it.
        /// </summary>
        public void CreateTargetModel(TargetType type, int goal)
        {
            TargetModel targetModel = new TargetModel();
            targetModel.current = 0;
            targetModel.goal = goal;
            targetModel.targetType = type;
            currentTargets.Add(targetModel);
        }

        #region Targets tweeners
        /// <summary>
        /// The type is folded first, so a cookie animal flies to the AnyCookie slot when the level
        /// has one. Nothing is spawned or committed when the goal is already full, the board has
        /// failed or completed, or no slot view exists.
        /// </summary>
        public void CreateDropTween(SquarePosition position, TargetType type, float appendInterval = 0, float appendY = 0)
        {
            TargetType targetType = CheckAnyType(type);

            TargetView targetView = targetsView.GetTargetViewFor(targetType);

            if (CanAdd(targetType) && targetView != null)
            {
                Vector3 boardItemTransform = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                // The half-unit drop here is undone by the +0.5 added on the final Y move, so the
                // piece ends on the slot's own position.
                Vector3 targetPos = targetView.transform.position + new Vector3(0f, -0.5f, 0f);
                // Committed before the flight starts so CanAddWithCommits and
                // AreTargetsCompleteWithCommits already count this piece while it travels.
                Guid guid = CommitTarget(targetType, 1);

                GameObject tweenObj = TrashMan.spawn(dropTweenUIPrefab, boardItemTransform, Quaternion.identity);
                tweenObj.transform.SetParent(dropTweenContainer);
                tweenObj.transform.localScale = Vector3.one;
                tweenObj.transform.localRotation = Quaternion.identity;
                // The unfolded type is passed so the flying sprite shows the actual piece rather
                // than the grouped goal.
                tweenObj.GetComponent<TargetItemViewUI>().SetDropType(type, true);

                // The returned key is needed to unregister in the completion callback.
                string trackerKey = AnimationTracker.Instance.RegisterAnimation(tweenObj, "DropTween");


                RectTransform dropSprite = tweenObj.GetComponent<RectTransform>();


                // Length of the second phase; for example appendInterval 0.25 gives a 1.0 second
                // glide after the 0.2 second hop.
                float scaleTime = 0.75f + appendInterval;

                // Size pulse that grows to 160x160 during the hop and shrinks to 120x120 during
                // the glide, matching the timing of the move sequences.
                Sequence dropObjSequence = DOTween.Sequence();
                dropObjSequence
                    .Append(dropSprite.DOSizeDelta(new Vector2(160, 160), 0.2f).SetEase(Ease.InSine))
                    .Append(dropSprite.DOSizeDelta(new Vector2(120, 120), scaleTime).SetEase(Ease.InSine));

                // Y and X run as separate parallel sequences with equal durations, so only the X
                // sequence needs the completion callback. The hop rises 0.5 plus appendY and
                // shifts right by one unit.
                Sequence dropYSequence = DOTween.Sequence();
                dropYSequence.Append(tweenObj.transform.DOMoveY(tweenObj.transform.position.y + 0.5f + appendY, 0.2f).SetEase(Ease.InSine));
                dropYSequence.Append(tweenObj.transform.DOMoveY(targetPos.y + 0.5f, scaleTime).SetEase(Ease.InSine));
                Sequence dropXSequence = DOTween.Sequence();
                // On arrival the pooled object is returned, the reserved credit is applied through
                // PushTarget and the tracker entry is removed.
                dropXSequence.Append(tweenObj.transform.DOMoveX(tweenObj.transform.position.x + 1f, 0.2f).SetEase(Ease.InSine)).Append(tweenObj.transform.DOMoveX(targetPos.x, scaleTime).SetEase(Ease.InSine)).OnComplete(() =>
                {
                    TrashMan.despawn(tweenObj);
                    PushTarget(guid);
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                });


            }
        }

        /// <summary>
        /// The cast maps DropType to TargetType by underlying numeric value.
        /// </summary>
        public void CreateDropTween(SquarePosition position, DropType type, float appendInterval = 0, float appendY = 0)
        {
            CreateDropTween(position, (TargetType)type, appendInterval, appendY);
        }

        /// <summary>
        /// Coins skip CanAdd and CommitTarget entirely; the credit goes to the coin counter through
        /// AddToCoinItem, not to any TargetModel, and nothing happens when there is no coin view.
        /// </summary>
        public void CreateCoinTween(SquarePosition position, DropType selectedType)
        {
            CoinItemView coinItemView = targetsView.GetCoinItemView();
            if (coinItemView != null)
            {
                Vector3 boardItemTransform = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                Vector3 targetPos = coinItemView.targetTransform.position;


                if (selectedType == DropType.Almond)
                {
                    // Almonds start half a unit up and to the right of their cell.
                    boardItemTransform += new Vector3(0.5f, 0.5f, 0);
                }

                GameObject tweenObj = TrashMan.spawn(coinTweenUIPrefab, boardItemTransform, Quaternion.identity);
                tweenObj.transform.SetParent(dropTweenContainer);
                tweenObj.transform.localScale = Vector3.one;
                tweenObj.transform.localRotation = Quaternion.identity;
                // After reparenting, the world position is set again so the coin starts exactly at
                // the board cell.
                tweenObj.transform.localPosition = Vector3.zero;
                tweenObj.transform.position = boardItemTransform;
                CoinTweenUIAnimationComponent coinTweenUIAnimationComponent = tweenObj.GetComponent<CoinTweenUIAnimationComponent>();
                // Movement waits until the animation component raises its start event; both phase
                // durations come from that component.
                coinTweenUIAnimationComponent.RegisterStartMoveEvent(() =>
                {
                    Sequence dropYSequence = DOTween.Sequence();
                    dropYSequence.Append(tweenObj.transform.DOMoveY(tweenObj.transform.position.y + 0.5f, coinTweenUIAnimationComponent.firstPhaseTime).SetEase(Ease.InSine));
                    dropYSequence.Append(tweenObj.transform.DOMoveY(targetPos.y, coinTweenUIAnimationComponent.secondPhaseTime).SetEase(Ease.InQuad));
                    Sequence dropXSequence = DOTween.Sequence();
                    dropXSequence.Append(tweenObj.transform.DOMoveX(tweenObj.transform.position.x + 0.5f, coinTweenUIAnimationComponent.firstPhaseTime).SetEase(Ease.InSine)).Append(tweenObj.transform.DOMoveX(targetPos.x, coinTweenUIAnimationComponent.secondPhaseTime).SetEase(Ease.InQuad)).OnComplete(() =>
                    {
                        targetsView.AddToCoinItem(selectedType);
                        coinItemView.AnimateIncrease();
                        TrashMan.despawn(tweenObj);

                    });
                });
            }
        }

        /// <summary>
        /// Same two-phase flight as CreateDropTween, except the type is not folded through
        /// CheckAnyType, the candle prefab is used and no drop type is set on it.
        /// </summary>
        public void CreateCandleTween(SquarePosition position, TargetType type, float appendInterval = 0, float appendY = 0)
        {
            TargetView targetView = targetsView.GetTargetViewFor(type);

            if (CanAdd(type) && targetView != null)
            {
                Vector3 boardItemTransform = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                Vector3 targetPos = targetView.transform.position + new Vector3(0f, -0.5f, 0f);
                Guid guid = CommitTarget(type, 1);

                GameObject tweenObj = TrashMan.spawn(candleTweenUIPrefab, boardItemTransform, Quaternion.identity);
                tweenObj.transform.SetParent(dropTweenContainer);
                tweenObj.transform.localScale = Vector3.one;
                tweenObj.transform.localRotation = Quaternion.identity;
                string trackerKey = AnimationTracker.Instance.RegisterAnimation(tweenObj, "CandleTween");


                RectTransform dropSprite = tweenObj.GetComponent<RectTransform>();
                float scaleTime = 0.75f + appendInterval;

                Sequence dropObjSequence = DOTween.Sequence();
                dropObjSequence
                    .Append(dropSprite.DOSizeDelta(new Vector2(160, 160), 0.2f).SetEase(Ease.InSine))
                    .Append(dropSprite.DOSizeDelta(new Vector2(120, 120), scaleTime).SetEase(Ease.InSine));

                Sequence dropYSequence = DOTween.Sequence();
                dropYSequence.Append(tweenObj.transform.DOMoveY(tweenObj.transform.position.y + 0.5f + appendY, 0.2f).SetEase(Ease.InSine));
                dropYSequence.Append(tweenObj.transform.DOMoveY(targetPos.y + 0.5f, scaleTime).SetEase(Ease.InSine));
                Sequence dropXSequence = DOTween.Sequence();
                dropXSequence.Append(tweenObj.transform.DOMoveX(tweenObj.transform.position.x + 1f, 0.2f).SetEase(Ease.InSine)).Append(tweenObj.transform.DOMoveX(targetPos.x, scaleTime).SetEase(Ease.InSine)).OnComplete(() =>
                {
                    TrashMan.despawn(tweenObj);
                    PushTarget(guid);
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                });
            }
        }

        /// <summary>
        /// The gnome object itself flies and shrinks into the slot instead of a UI copy. Scale
        /// example: slot world height 1.5 gives resizeY 1.0; a sprite 2 units tall at localScale.y
        /// 1 gives scaleResult 0.5. Horizontal gnomes use their width instead. When the goal cannot
        /// take it, the gnome is despawned at once.
        /// </summary>
        public void CreateGnomeTween(GameObject gnomeObject)
        {
            TargetType targetType = TargetType.Gnome;
            TargetView targetView = targetsView.GetTargetViewFor(targetType);

            if (CanAdd(targetType) && targetView != null)
            {
                Guid guid = CommitTarget(targetType, 1);
                GnomeController gnomeController = gnomeObject.GetComponent<GnomeController>();
                GnomeView gnomeView = gnomeController.gnomeView;
                string trackerKey = AnimationTracker.Instance.RegisterAnimation(gnomeObject, "GnomeTween");

                Vector3 diffVector = gnomeView.activeSprite.transform.localPosition;

                // Unity fills GetWorldCorners as bottom-left, top-left, top-right, bottom-right,
                // so indexes 0 and 2 are opposite corners and their midpoint is the slot centre.
                Vector3[] cookieScreenCorners = new Vector3[4];
                targetView.targetItemViewUI.GetComponent<RectTransform>().GetWorldCorners(cookieScreenCorners);

                float resizeY = Mathf.Abs(cookieScreenCorners[0].y - cookieScreenCorners[2].y) / 1.5f;

                Bounds bounds = gnomeView.activeSprite.bounds;
                float gnomeViewSizeY = Mathf.Abs(bounds.min.y - bounds.max.y);
                if (gnomeView.IsHorizontal())
                {
                    gnomeViewSizeY = Mathf.Abs(bounds.min.x - bounds.max.x);
                }
                float scaleResult = gnomeObject.transform.localScale.y * (resizeY / gnomeViewSizeY);

                Vector3 centerTargetPos = new Vector3((cookieScreenCorners[0].x + cookieScreenCorners[2].x) / 2, (cookieScreenCorners[0].y + cookieScreenCorners[2].y) / 2, 0);
                // The sprite's local offset, scaled by the final scale, is subtracted so the
                // visible sprite rather than the object's pivot lands on the slot centre.
                Vector3 targetPos = centerTargetPos - diffVector * scaleResult;

                // Moved into the UI layer before the animation so it renders over the interface
                // while flying.
                gnomeView.BringToUI();
                gnomeController.Animate(() =>
                {
                    // Scale, X and Y tweens all run 0.75 seconds in parallel; only the X tween
                    // completes the flight.
                    gnomeObject.transform.DOScale(new Vector2(scaleResult, scaleResult), 0.75f).SetEase(Ease.InSine);
                    gnomeObject.transform.DOMoveX(targetPos.x, 0.75f).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        if (gnomeView.IsHorizontal())
                        {
                            // Horizontal gnomes are rotated on arrival.
                            gnomeView.activeSprite.transform.localEulerAngles = new Vector3(0f, 0f, 270);
                        }
                        PushTarget(guid);
                        AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                        TrashMan.despawn(gnomeObject);

                    });
                    gnomeObject.transform.DOMoveY(targetPos.y, 0.75f).SetEase(Ease.InSine);
                });
            }
            else
            {
                TrashMan.despawn(gnomeObject);
            }
        }

        /// <summary>
        /// Almonds fly from the almond object's position in a single 0.75 second phase, with no hop
        /// or size pulse.
        /// </summary>
        public void CreateAlmondTween(GameObject almondObj)
        {
            TargetView targetView = targetsView.GetTargetViewFor(TargetType.Almond);

            if (CanAdd(TargetType.Almond) && targetView != null)
            {
                Guid guid = CommitTarget(TargetType.Almond, 1);
                Vector3 almondPosition = almondObj.transform.position;
                Vector3 targetPos = targetView.transform.position + new Vector3(0f, -0.5f, 0f);
                GameObject tweenObj = TrashMan.spawn(dropTweenUIPrefab, almondPosition, Quaternion.identity);
                tweenObj.transform.SetParent(dropTweenContainer);
                tweenObj.transform.localScale = Vector3.one;
                tweenObj.transform.localRotation = Quaternion.identity;
                tweenObj.GetComponent<TargetItemViewUI>().SetDropType(TargetType.Almond, true);

                string trackerKey = AnimationTracker.Instance.RegisterAnimation(tweenObj, "AlmondTween");


                RectTransform dropSprite = tweenObj.GetComponent<RectTransform>();

                float scaleTime = 0.75f;

                Sequence dropObjSequence = DOTween.Sequence();
                dropObjSequence
                    .Append(dropSprite.DOSizeDelta(new Vector2(120, 120), scaleTime).SetEase(Ease.InSine));
                Sequence dropXSequence = DOTween.Sequence();
                // The X tween carries the completion; the Y tween started below runs for the same
                // time.
                dropXSequence.Append(tweenObj.transform.DOMoveX(targetPos.x, scaleTime).SetEase(Ease.InSine)).OnComplete(() =>
                 {
                     TrashMan.despawn(tweenObj);
                     PushTarget(guid);
                     AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                 });

                Sequence dropYSequence = DOTween.Sequence();
                dropYSequence.Append(tweenObj.transform.DOMoveY(targetPos.y + 0.5f, scaleTime).SetEase(Ease.InSine));

            }
        }

        /// <summary>
        /// Bread flies linearly to the slot centre, taking its duration from the prefab's animation
        /// component.
        /// </summary>
        public void CreateBreadTween(SpriteRenderer breadSprite)
        {
            TargetView targetView = targetsView.GetTargetViewFor(TargetType.Breadster);

            if (CanAdd(TargetType.Breadster) && targetView != null)
            {
                Guid guid = CommitTarget(TargetType.Breadster, 1);
                GameObject tweenObj = TrashMan.spawn(breadTweenUIPrefab, breadSprite.transform.position, Quaternion.identity);
                tweenObj.transform.SetParent(dropTweenContainer);
                tweenObj.transform.position = breadSprite.transform.position;
                tweenObj.transform.localScale = Vector3.one;
                tweenObj.transform.localRotation = Quaternion.identity;

                string trackerKey = AnimationTracker.Instance.RegisterAnimation(tweenObj, "BreadTween");


                BreadTweenUIAnimationComponent breadTweenUIAnimationComponent = tweenObj.GetComponent<BreadTweenUIAnimationComponent>();

                float time = breadTweenUIAnimationComponent.tweenTime;

                // Opposite corners 0 and 2 give the slot centre, as in the gnome flight.
                Vector3[] screenCorners = new Vector3[4];
                targetView.targetItemViewUI.GetComponent<RectTransform>().GetWorldCorners(screenCorners);

                Vector3 centerTargetPos = new Vector3((screenCorners[0].x + screenCorners[2].x) / 2, (screenCorners[0].y + screenCorners[2].y) / 2, 0);

                Sequence moveXSequence = DOTween.Sequence();
                moveXSequence.Append(tweenObj.transform.DOMoveX(centerTargetPos.x, time).SetEase(Ease.Linear)).OnComplete(() =>
                {
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                    PushTarget(guid);
                    TrashMan.despawn(tweenObj);
                });

                Sequence moveYSequence = DOTween.Sequence();
                moveYSequence.Append(tweenObj.transform.DOMoveY(centerTargetPos.y, time).SetEase(Ease.Linear));


            }
        }

        /// <summary>
        /// The credit is committed immediately, but the UI copy is spawned only after the world
        /// cupcake has risen one unit in 0.15 seconds; the original is then hidden, not despawned.
        /// </summary>
        public void CreateCupcakeTween(GameObject cupcakeObject)
        {
            TargetView targetView = targetsView.GetTargetViewFor(TargetType.Cupcake);

            if (CanAdd(TargetType.Cupcake) && targetView != null)
            {
                Guid guid = CommitTarget(TargetType.Cupcake, 1);

                string trackerKey = AnimationTracker.Instance.RegisterAnimation(cupcakeObject, "CupcakeTween");

                // SetRelative makes the 1f an offset from the current Y rather than an absolute
                // height.
                cupcakeObject.transform.DOMoveY(1f, 0.15f).SetRelative(true).SetEase(Ease.InSine).OnComplete(() =>
                {
                    GameObject tweenObj = TrashMan.spawn(cupcakeTweenUIPrefab, cupcakeObject.transform.position, Quaternion.identity);
                    tweenObj.transform.SetParent(dropTweenContainer);
                    tweenObj.transform.position = cupcakeObject.transform.position;
                    tweenObj.transform.localScale = Vector3.one;
                    tweenObj.transform.localRotation = Quaternion.identity;

                    cupcakeObject.SetActive(false);

                    CupcakeTweenUIAnimationComponent breadTweenUIAnimationComponent = tweenObj.GetComponent<CupcakeTweenUIAnimationComponent>();

                    float time = breadTweenUIAnimationComponent.tweenTime;

                    Vector3[] screenCorners = new Vector3[4];
                    targetView.targetItemViewUI.GetComponent<RectTransform>().GetWorldCorners(screenCorners);

                    Vector3 centerTargetPos = new Vector3((screenCorners[0].x + screenCorners[2].x) / 2, (screenCorners[0].y + screenCorners[2].y) / 2, 0);

                    Sequence moveXSequence = DOTween.Sequence();
                    moveXSequence.Append(tweenObj.transform.DOMoveX(centerTargetPos.x, time).SetEase(Ease.Linear)).OnComplete(() =>
                    {
                        AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                        PushTarget(guid);
                        TrashMan.despawn(tweenObj);
                    });

                    Sequence moveYSequence = DOTween.Sequence();
                    moveYSequence.Append(tweenObj.transform.DOMoveY(centerTargetPos.y, time).SetEase(Ease.Linear));
                });
            }
        }

        /// <summary>
        /// Same lift-then-fly flow as cupcakes; the UI copy shows the smoothie's drop type and
        /// reads its timing from a CupcakeTweenUIAnimationComponent on the smoothie prefab.
        /// </summary>
        public void CreateSmoothieTween(SmoothieItem smoothieItem)
        {
            TargetView targetView = targetsView.GetTargetViewFor(TargetType.Smoothie);

            if (CanAdd(TargetType.Smoothie) && targetView != null)
            {
                Guid guid = CommitTarget(TargetType.Smoothie, 1);

                string trackerKey = AnimationTracker.Instance.RegisterAnimation(smoothieItem.gameObject, "SmoothieTween");

                smoothieItem.transform.DOMoveY(1f, 0.15f).SetRelative(true).SetEase(Ease.InSine).OnComplete(() =>
                {
                    GameObject tweenObj = TrashMan.spawn(smoothieTweenUIPrefab, smoothieItem.transform.position, Quaternion.identity);
                    var tweenItem = tweenObj.GetComponent<SmoothieTweenItem>();
                    tweenItem.SetItem(smoothieItem.dropType);
                    tweenObj.transform.SetParent(dropTweenContainer);
                    tweenObj.transform.position = smoothieItem.transform.position;
                    tweenObj.transform.localScale = Vector3.one;
                    tweenObj.transform.localRotation = Quaternion.identity;

                    smoothieItem.gameObject.SetActive(false);

                    var breadTweenUIAnimationComponent = tweenObj.GetComponent<CupcakeTweenUIAnimationComponent>();

                    float time = breadTweenUIAnimationComponent.tweenTime;

                    Vector3[] screenCorners = new Vector3[4];
                    targetView.targetItemViewUI.GetComponent<RectTransform>().GetWorldCorners(screenCorners);

                    Vector3 centerTargetPos = new Vector3((screenCorners[0].x + screenCorners[2].x) / 2, (screenCorners[0].y + screenCorners[2].y) / 2, 0);

                    Sequence moveXSequence = DOTween.Sequence();
                    moveXSequence.Append(tweenObj.transform.DOMoveX(centerTargetPos.x, time).SetEase(Ease.Linear)).OnComplete(() =>
                    {
                        AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                        PushTarget(guid);
                        TrashMan.despawn(tweenObj);
                    });

                    Sequence moveYSequence = DOTween.Sequence();
                    moveYSequence.Append(tweenObj.transform.DOMoveY(centerTargetPos.y, time).SetEase(Ease.Linear));
                });
            }
        }
        #endregion

        #region Targets

        /// <summary>
        /// Each call gets a new Guid, so two commits never collide even for the same type and
        /// amount.
        /// </summary>
        private Guid CommitTarget(TargetType type, int amount)
        {
            Guid guid = Guid.NewGuid();
            commits.Add(guid, new TargetCommitTuple(type, amount));
            return guid;
        }

        /// <summary>
        /// An unknown Guid is ignored, so a late completion callback after PushAllCommits or Clear
        /// has emptied the dictionary adds nothing twice.
        /// </summary>
        private void PushTarget(Guid guid)
        {
            if (commits.ContainsKey(guid))
            {
                TargetCommitTuple commitTuple = commits[guid];
                commits.Remove(guid);
                AddToTarget(commitTuple.type, commitTuple.amount);
            }
        }

        /// <summary>
        /// The dictionary is cleared only after the loop because AddToTarget is called while
        /// enumerating. While the loop runs commits is still non-empty, so
        /// AreCurrentBoardAreaTargetsComplete returns false inside these calls and neither level
        /// completion nor an area change is triggered from here.
        /// </summary>
        public void PushAllCommits()
        {
            foreach (TargetCommitTuple commitTuple in commits.Values)
            {
                AddToTarget(commitTuple.type, commitTuple.amount);
            }
            commits.Clear();
        }

        public bool CanAdd(DropType dropType)
        {
            return CanAdd((TargetType)dropType);
        }

        /// <summary>
        /// Returns false once the board state is Fail or Complete; otherwise true when a goal of
        /// the folded type still has room, so pieces stop flying as soon as a goal is full.
        /// </summary>
        public bool CanAdd(TargetType type)
        {
            TargetType targetType = CheckAnyType(type);
            if (StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete)
            {
                foreach (TargetModel targetModel in currentTargets)
                {
                    if (targetModel.targetType == targetType && targetModel.goal > targetModel.current)
                    {
                        return true;
                    }
                    if (targetModel.targetType == TargetType.AnyCookie)
                    {
                        if (targetType == TargetType.CookieAnimal1 || targetType == TargetType.CookieAnimal2 || targetType == TargetType.CookieAnimal3)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like CanAdd but also counts in-flight credits. Example: goal 10, current 7 and two
        /// commits pending gives 10 &gt; 9, true; with three pending it gives 10 &gt; 10, false.
        /// </summary>
        public bool CanAddWithCommits(TargetType type)
        {
            TargetType targetType = CheckAnyType(type);
            if (StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete)
            {
                // Per-type totals of every pending commit, built fresh on each call.
                Dictionary<TargetType, int> commitsBoard = new Dictionary<TargetType, int>();
                foreach (TargetCommitTuple commitTuple in commits.Values)
                {
                    if (commitsBoard.ContainsKey(commitTuple.type) == false)
                    {
                        commitsBoard.Add(commitTuple.type, 0);
                    }
                    commitsBoard[commitTuple.type] += commitTuple.amount;
                }

                foreach (TargetModel targetModel in currentTargets)
                {
                    if (commitsBoard.ContainsKey(targetModel.targetType))
                    {
                        if (targetModel.targetType == targetType && targetModel.goal > targetModel.current + commitsBoard[targetModel.targetType])
                        {
                            return true;
                        }
                    }
                    else if (targetModel.targetType == targetType && targetModel.goal > targetModel.current)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void AddToTarget(DropType dropType, int count = 1)
        {
            AddToTarget((TargetType)dropType, count);
        }

        /// <summary>
        /// The type is folded first, then each matching goal that is not yet full is raised and
        /// clamped to its goal. Example: goal 5, current 4, count 3 gives 7, clamped to 5. Goals
        /// already at their goal are skipped.
        /// </summary>
        public void AddToTarget(TargetType type, int count = 1)
        {
            // Extension for any type
            TargetType targetType = CheckAnyType(type);
            foreach (TargetModel targetModel in currentTargets)
            {
                if (targetModel.targetType == targetType && targetModel.current != targetModel.goal)
                {
                    targetModel.current += count;
                    targetModel.current = Mathf.Clamp(targetModel.current, 0, targetModel.goal);
                    TargetView targetView = targetsView.GetTargetViewFor(targetType);
                    if (targetView != null)
                    {
                        targetView.AnimateDecrease();
                    }
                }

            }
            // Checked after the counters change; with no commits pending and the area limits met,
            // the level completes if every goal is full, otherwise the board moves to its next
            // area.
            if (AreCurrentBoardAreaTargetsComplete())
            {
                if (AreAllTargetsComplete())
                {
                    StateManager.Instance.CompleteLevel();
                }
                else
                {
                    BoardManager.Instance.NextBoardArea();
                }
            }
            // Runs last so the views show the counts as updated above.
            targetsView.UpdateViews();
        }

        /// <summary>
        /// Raises the goal of every matching entry and refreshes the views; no completion check
        /// runs here.
        /// </summary>
        public void AddToGoal(TargetType type, int count = 1)
        {
            TargetType targetType = CheckAnyType(type);
            foreach (TargetModel targetModel in currentTargets)
            {
                if (targetModel.targetType == targetType)
                {
                    targetModel.goal += count;
                }
            }
            targetsView.UpdateViews();
        }

        /// <summary>
        /// Returns AnyCookie for the three cookie animals and AnyPowerUp for Bomb, Plane, Firework
        /// and Rainbow, but only when the level has that grouped goal; any other type, or a level
        /// without it, returns the type unchanged.
        /// </summary>
        private TargetType CheckAnyType(TargetType targetType)
        {
            foreach (TargetModel targetModel in currentTargets)
            {
                if (targetModel.targetType == TargetType.AnyCookie)
                {
                    if (targetType == TargetType.CookieAnimal1 || targetType == TargetType.CookieAnimal2 || targetType == TargetType.CookieAnimal3)
                    {
                        return TargetType.AnyCookie;
                    }
                }
                if (targetModel.targetType == TargetType.AnyPowerUp)
                {
                    if (targetType == TargetType.Bomb || targetType == TargetType.Plane || targetType == TargetType.Firework || targetType == TargetType.Rainbow)
                    {
                        return TargetType.AnyPowerUp;
                    }
                }
            }
            return targetType;
        }

        public bool IsTarget(DropType type)
        {
            return IsTarget((TargetType)type);
        }

        /// <summary>
        /// True when any goal matches the folded type.
        /// </summary>
        public bool IsTarget(TargetType type)
        {
            TargetType targetType = CheckAnyType(type);
            return !(currentTargets.Find((TargetModel t) => t.targetType == targetType) == null);
        }

        public bool IsTargetComplete(DropType type)
        {
            return IsTargetComplete((TargetType)type);
        }

        /// <summary>
        /// The type is not folded here, so a cookie animal is only matched by its own goal; a type
        /// with no goal returns false.
        /// </summary>
        public bool IsTargetComplete(TargetType type)
        {
            TargetModel targetModel = currentTargets.Find((TargetModel t) => t.targetType == type);
            if (targetModel != null)
            {
                return targetModel.current == targetModel.goal;
            }
            return false;
        }

        /// <summary>
        /// An empty goal list counts as complete.
        /// </summary>
        public bool AreAllTargetsComplete()
        {
            foreach (TargetModel targetModel in currentTargets)
            {
                if (targetModel.current != targetModel.goal)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pending commits block this check, so an area never advances while a piece is still
        /// flying.
        /// </summary>
        public bool AreCurrentBoardAreaTargetsComplete()
        {
            return commits.Count == 0 && LimitManager.Instance.CheckBoardAreaLimits();
        }

        /// <summary>
        /// True when every goal would be full once all in-flight credits land. Example: goal 10,
        /// current 8, two pending gives 10, not below 10, so that goal passes.
        /// </summary>
        public bool AreTargetsCompleteWithCommits()
        {
            Dictionary<TargetType, int> commitsBoard = new Dictionary<TargetType, int>();
            foreach (TargetCommitTuple commitTuple in commits.Values)
            {
                if (commitsBoard.ContainsKey(commitTuple.type) == false)
                {
                    commitsBoard.Add(commitTuple.type, 0);
                }
                commitsBoard[commitTuple.type] += commitTuple.amount;
            }

            foreach (TargetModel targetModel in currentTargets)
            {
                if (commitsBoard.ContainsKey(targetModel.targetType))
                {
                    if (targetModel.current + commitsBoard[targetModel.targetType] < targetModel.goal)
                    {
                        return false;
                    }
                }
                else if (targetModel.current < targetModel.goal)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Drops goals and pending credits together; completion callbacks still running afterwards
        /// reach PushTarget with an unknown Guid and add nothing.
        /// </summary>
        public void Clear()
        {
            currentTargets.Clear();
            commits.Clear();
        }
        #endregion
    }
}
