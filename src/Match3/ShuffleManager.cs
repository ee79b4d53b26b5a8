/*
 * Replaces every shufflable drop on the board with a freshly generated random-color drop, and
 * plays a two-stage banner animation before it does so. Shuffle locks user input, slides in the
 * no-moves sprite and then the shuffle sprite, and only after both finish calls AnimateShuffle.
 * AnimateShuffle records each square's old drop type, removes those drops and creates new ones.
 * Each square whose color changed then hides its real drop behind temporary copies: AnimateLinear
 * or AnimateCross pair it with a neighbour, and AnimateSteady animates it alone when no neighbour
 * is free. oldDrops, oldDropObjects and animationLocks are shared by all of these methods and are
 * reset at the start of each AnimateShuffle.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Match3{
    public class ShuffleManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it holds whichever instance awoke last.
        /// </summary>
        public static ShuffleManager Instance;
        /// <summary>
        /// Pooled through TrashMan; every temporary drop used by the swap animations is spawned
        /// from it.
        /// </summary>
        public GameObject colorDropPrefab;

        public SpriteRenderer noMovesSprite;
        public SpriteRenderer shuffleSprite;

        
        /// <summary>
        /// Old drop type per shuffled square, filled at the start of each AnimateShuffle. Its keys
        /// are the set of squares eligible to act as partners, and its count is the target for
        /// completeCount.
        /// </summary>
        Dictionary<SquarePosition, DropType> oldDrops = new Dictionary<SquarePosition, DropType>();
        /// <summary>
        /// Placeholders showing the old color on squares whose color changed; an entry is despawned
        /// and removed once an animation takes over its square.
        /// </summary>
        Dictionary<SquarePosition, GameObject> oldDropObjects = new Dictionary<SquarePosition, GameObject>();
        /// <summary>
        /// Squares already claimed by a swap animation in the current shuffle; only key presence is
        /// read, so no square is claimed twice.
        /// </summary>
        Dictionary<SquarePosition, bool> animationLocks = new Dictionary<SquarePosition, bool>();

        private void Awake() {
            Instance = this;
        }

        public void Shuffle()
        {
            // Does nothing while input is locked, so a call made during a running shuffle is
            // ignored.
            if(!StateManager.Instance.IsUserActionsLocked())
            {
                MetricsManager.Instance.RecordShuffle();
                StateManager.Instance.LockUserActions();
                
                noMovesSprite.gameObject.SetActive(true);
                // The banner starts at (100, 500), fully transparent. The sequence drops it to y 0
                // with a bounce over 0.5 s and fades it in over 0.4 s from time 0; x stays at 100.
                noMovesSprite.transform.localPosition = new Vector3(100, 500, 0);
                noMovesSprite.color = new Color(1, 1, 1, 0);
                Sequence s = DOTween.Sequence();
                s.Append(noMovesSprite.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBounce));
                s.Insert(0, noMovesSprite.DOColor(Color.white, 0.4f));
                s.OnComplete(() => {
                    // Holds the no-moves banner for 0.4 s before swapping to the shuffle banner,
                    // which uses the same start values and timings.
                    DOTween.Sequence().AppendInterval(0.4f).OnComplete(() => {
                        noMovesSprite.gameObject.SetActive(false);
                        shuffleSprite.gameObject.SetActive(true);
                        shuffleSprite.transform.localPosition = new Vector3(100, 500, 0);
                        shuffleSprite.color = new Color(1, 1, 1, 0);
                        Sequence s2 = DOTween.Sequence();
                        s2.Append(shuffleSprite.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBounce));
                        s2.Insert(0, shuffleSprite.DOColor(Color.white, 0.4f));
                        s2.OnComplete(() => {
                            shuffleSprite.gameObject.SetActive(false);
                            // The board changes only after both banners have finished, about 1.9 s
                            // after the call.
                            AnimateShuffle(); 
                        });
                    });
                });
            }
        }

        void AnimateShuffle()
        {
            // Drops the player's current selection before the selected drops are removed from the
            // board.
            PlayerControlManager.Instance.CancelSelection();
            Match3SoundManager.Instance.PlayShuffleSound();
            oldDrops.Clear();

            // Leftover placeholders from a previous shuffle are destroyed outright here, rather
            // than returned to the pool.
            foreach(GameObject o in oldDropObjects.Values)
            {
                GameObject.Destroy(o);
            }
            oldDropObjects.Clear();
            animationLocks.Clear();

            // Store off the old stuff
            foreach(SquareModel sq in BoardManager.Instance)
            {
                // Only squares holding a shuffle-allowed drop and no obstacle take part; all other
                // squares keep their drops and never appear in oldDrops, so they are never chosen
                // as partners.
                if(sq.HasDrop() && !sq.HasObstacle() && sq.container.drop.allowShuffle)
                {
                    DropType i = sq.container.drop.type;
                    oldDrops.Add(sq.pos, i);
                    // The drop's view is cleared and returned to the pool, and the model is
                    // detached so that CreateDrop can fill the square again.
                    ContainerManager.Instance.GetContainerController(sq).dropController.Clear();
                    TrashMan.despawn(ContainerManager.Instance.GetContainerController(sq).dropController.gameObject);
                    sq.container.drop = null;
                }
            }

            // Create new stuff
            foreach(SquarePosition pos in oldDrops.Keys)
            {
                // Every new drop is created before any comparison, so the pairing loop below can
                // read a neighbour's new drop whatever the iteration order.
                DropManager.Instance.CreateDrop(pos, DropType.RandomColor, true);
            }

            // Squares whose color is unchanged are counted at once; the others are counted as
            // their animation reports completion. Hints are reset when the count equals
            // oldDrops.Count.
            int completeCount = 0;
            foreach(SquarePosition pos in oldDrops.Keys)
            {
                DropModel newDrop = BoardManager.Instance.GetSquare(pos).container.drop;
                DropModel oldDrop = new DropModel(oldDrops[pos]);
                
                // A square that received the same type again needs no animation.
                if(newDrop.type != oldDrop.type){
                    // The real new drop stays hidden until a completion callback re-enables it.
                    ContainerManager.Instance.GetContainerController(pos).dropController.gameObject.SetActive(false);

                    // The placeholder keeps the old color visible straight away, so the square
                    // does not look empty while its swap animation is being set up.
                    oldDropObjects.Add(pos, CreateDummyDrop(oldDrop, pos, () => {}, () => {}));
                    oldDropObjects[pos].GetComponent<DropController>().PlayAnimation("FadeOutDefault");
                    oldDropObjects[pos].GetComponent<DropView>().RotateSprites(0);

                    // With an int range and an exclusive maximum this yields 0 or 1, so each
                    // changed square picks a diagonal or an orthogonal swap with equal odds.
                    int r = Random.Range(0, 2);

                    if(r == 0){
                        AnimateCross(pos, () => {
                            completeCount ++;
                            if(completeCount == oldDrops.Count){
                                HintManager.Instance.Reset();
                            }
                        });
                    }else if(r == 1){
                        AnimateLinear(pos, () => {
                            completeCount ++;
                            if(completeCount == oldDrops.Count){
                                HintManager.Instance.Reset();
                            }   
                        });
                    }
                }else{
                    completeCount ++;
                }
            }
            
            // Input is unlocked on a fixed 1.5 s timer that starts when the board swap begins,
            // independent of when the swap animations end.
            DOTween.Sequence().AppendInterval(1.5f).OnComplete(() => {
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.Reset();
            });
        }

        /// <summary>
        /// Fallback used when no free partner exists: the square fades its old color out and its
        /// new color in on itself. It claims the square first, so a second call for the same square
        /// does nothing.
        /// </summary>
        void AnimateSteady(SquarePosition position, System.Action onComplete)
        {
            if(!animationLocks.ContainsKey(position))
            {
                animationLocks.Add(position, true);
                // The placeholder is indexed directly; callers reach this point only for changed
                // squares that got one in AnimateShuffle and that no animation has claimed yet.
                TrashMan.despawn(oldDropObjects[position]);
                oldDropObjects.Remove(position);
                
                string primaryOldAnimName = "FadeOutSteady";
                string primaryNewAnimName = "FadeInSteady";
                DropModel primaryOldDrop = new DropModel(oldDrops[position]);
                DropModel primaryNewDrop = BoardManager.Instance.GetSquare(position).container.drop;

                GameObject o1 = CreateDummyDrop(primaryOldDrop, position, () => {}, () => {});
                o1.GetComponent<DropController>().PlayAnimation(primaryOldAnimName);
                // Rotation is reset to zero because a steady fade has no direction.
                o1.transform.localRotation = Quaternion.identity;
                o1.transform.Rotate(0, 0, 0);
                o1.GetComponent<DropView>().RotateSprites(0);

                // When the new-color copy finishes, the real drop is shown again and the caller's
                // completion runs.
                GameObject o2 = CreateDummyDrop(primaryNewDrop, position, () => {}, () => {
                    ContainerManager.Instance.GetContainerController(position).dropController.gameObject.SetActive(true);
                    onComplete.Invoke();
                });
                o2.GetComponent<DropController>().PlayAnimation(primaryNewAnimName);
                o2.transform.localRotation = Quaternion.identity;
                o2.transform.Rotate(0, 0, 0);
                o2.GetComponent<DropView>().RotateSprites(0);
            }
        }

        /// <summary>
        /// Swaps colors with an orthogonal neighbour. The neighbour's direction sets the z
        /// rotation: Up 90, Down -90, Right 0, Left 180. Neighbours that are off the board or not
        /// shuffled are not keys in oldDrops, so they are never chosen.
        /// </summary>
        void AnimateLinear(SquarePosition position, System.Action onComplete)
        {
            if(!animationLocks.ContainsKey(position))
            {
                DropModel primaryNewDrop = BoardManager.Instance.GetSquare(position).container.drop;
                DropModel primaryOldDrop = new DropModel(oldDrops[position]);
                DropModel secondaryNewDrop = null;
                DropModel secondaryOldDrop = null;

                string primaryOldAnimName = "FadeOutLinear";
                string primaryNewAnimName = "FadeInLinear";
                
                Dictionary<SquarePosition, int> posRotationOptions = new Dictionary<SquarePosition, int>();
                posRotationOptions.Add(position + SquarePosition.Up, 90);
                posRotationOptions.Add(position + SquarePosition.Down, -90);
                posRotationOptions.Add(position + SquarePosition.Right, 0);
                posRotationOptions.Add(position + SquarePosition.Left, 180);

                int rotate = 0;

                bool exists = false;

                SquarePosition selectedPos = null;
                List<SquarePosition> posOptions = new List<SquarePosition>(posRotationOptions.Keys);
                // Shuffling the candidates before taking the first acceptable one picks the swap
                // direction at random.
                posOptions.Shuffle();

                foreach(SquarePosition pos in posOptions)
                {
                    if(oldDrops.ContainsKey(pos) && !animationLocks.ContainsKey(pos))
                    {
                        secondaryNewDrop = BoardManager.Instance.GetSquare(pos).container.drop;
                        secondaryOldDrop = new DropModel(oldDrops[pos]);
                        rotate = posRotationOptions[pos];
                        exists = true;
                        selectedPos = pos;
                        break;
                    }
                }

                // Without a free shuffled neighbour, the square falls back to AnimateSteady, which
                // claims it on its own.
                if(!exists)
                {
                    AnimateSteady(position, onComplete);
                    return;
                }

                // Both squares are claimed before any animation starts, so later iterations of
                // AnimateShuffle skip the partner.
                animationLocks.Add(position, true);
                animationLocks.Add(selectedPos, true);

                if(oldDropObjects.ContainsKey(position))
                {
                    TrashMan.despawn(oldDropObjects[position]);
                    oldDropObjects.Remove(position);
                }

                // Prepare new drops
                GameObject o1 = CreateDummyDrop(primaryOldDrop, position, () => {}, () => {});
                o1.GetComponent<DropController>().PlayAnimation(primaryOldAnimName);
                o1.transform.localRotation = Quaternion.identity;
                o1.transform.Rotate(0, 0, rotate);
                o1.GetComponent<DropView>().RotateSprites(-rotate);

                // This copy shows the partner's new drop fading in at the primary square; when it
                // finishes, the real drop at the partner square is re-enabled.
                GameObject o2 = CreateDummyDrop(secondaryNewDrop, position, () => {}, () => {
                    ContainerManager.Instance.GetContainerController(selectedPos).dropController.gameObject.SetActive(true);
                });
                o2.GetComponent<DropController>().PlayAnimation(primaryNewAnimName);
                o2.transform.localRotation = Quaternion.identity;
                o2.transform.Rotate(0, 0, rotate);
                o2.GetComponent<DropView>().RotateSprites(-rotate);
                
                // Register for the start fall event
                o2.GetComponent<DropController>().animationComponent.RegisterStartFallEvent(() => {

                    if(oldDropObjects.ContainsKey(selectedPos))
                    {
                        TrashMan.despawn(oldDropObjects[selectedPos]);
                        oldDropObjects.Remove(selectedPos);
                    }
                    
                    // Prepare new drops
                    GameObject o1Alt = CreateDummyDrop(secondaryOldDrop, selectedPos, () => {}, () => {});
                    o1Alt.GetComponent<DropController>().PlayAnimation(primaryOldAnimName);
                    o1Alt.transform.localRotation = Quaternion.identity;
                    // The partner side is mirrored by 180 degrees, with sprites still netting to
                    // upright. For rotate 90 the object turns 270 and the sprites 90, a full 360.
                    o1Alt.transform.Rotate(0, 0, rotate + 180);
                    o1Alt.GetComponent<DropView>().RotateSprites(-rotate + 180);

                    // When this copy finishes it re-enables the primary square's real drop and
                    // calls onComplete, so each pair reports completion once, for the primary
                    // square only.
                    GameObject o2Alt = CreateDummyDrop(primaryNewDrop, selectedPos, () => {}, () => {
                        ContainerManager.Instance.GetContainerController(position).dropController.gameObject.SetActive(true);
                        onComplete.Invoke();
                    });
                    o2Alt.GetComponent<DropController>().PlayAnimation(primaryNewAnimName);
                    o2Alt.transform.localRotation = Quaternion.identity;
                    o2Alt.transform.Rotate(0, 0, rotate + 180);
                    o2Alt.GetComponent<DropView>().RotateSprites(-rotate + 180);

                });
            }
        }

        /// <summary>
        /// Same flow as AnimateLinear but with diagonal neighbours and the Cross clips. The
        /// rotations are TopLeft 180, TopRight 90, BottomLeft -90 and BottomRight 0.
        /// </summary>
        void AnimateCross(SquarePosition position, System.Action onComplete)
        {
            if(!animationLocks.ContainsKey(position))
            {
                DropModel primaryNewDrop = BoardManager.Instance.GetSquare(position).container.drop;
                DropModel primaryOldDrop = new DropModel(oldDrops[position]);
                DropModel secondaryNewDrop = null;
                DropModel secondaryOldDrop = null;

                string primaryOldAnimName = "FadeOutCross";
                string primaryNewAnimName = "FadeInCross";
                
                Dictionary<SquarePosition, int> posRotationOptions = new Dictionary<SquarePosition, int>();
                posRotationOptions.Add(position + SquarePosition.TopLeft, 180);
                posRotationOptions.Add(position + SquarePosition.TopRight, 90);
                posRotationOptions.Add(position + SquarePosition.BottomLeft, -90);
                posRotationOptions.Add(position + SquarePosition.BottomRight, 0);

                int rotate = 0;

                bool exists = false;

                SquarePosition selectedPos = null;
                List<SquarePosition> posOptions = new List<SquarePosition>(posRotationOptions.Keys);
                posOptions.Shuffle();

                foreach(SquarePosition pos in posOptions)
                {
                    if(oldDrops.ContainsKey(pos) && !animationLocks.ContainsKey(pos))
                    {
                        secondaryNewDrop = BoardManager.Instance.GetSquare(pos).container.drop;
                        secondaryOldDrop = new DropModel(oldDrops[pos]);
                        rotate = posRotationOptions[pos];
                        exists = true;
                        selectedPos = pos;
                        break;
                    }
                }

                if(!exists)
                {
                    AnimateSteady(position, onComplete);
                    return;
                }

                // Both squares are claimed up front, so a later diagonal search from another
                // square cannot reuse either of them.
                animationLocks.Add(position, true);
                animationLocks.Add(selectedPos, true);

                if(oldDropObjects.ContainsKey(position))
                {
                    TrashMan.despawn(oldDropObjects[position]);
                    oldDropObjects.Remove(position);
                }

                // Prepare new drops
                GameObject o1 = CreateDummyDrop(primaryOldDrop, position, () => {}, () => {});
                o1.GetComponent<DropController>().PlayAnimation(primaryOldAnimName);
                o1.transform.localRotation = Quaternion.identity;
                o1.transform.Rotate(0, 0, rotate);
                o1.GetComponent<DropView>().RotateSprites(-rotate);

                // Shows the partner's new drop at the primary square; on completion the partner's
                // real drop is re-enabled.
                GameObject o2 = CreateDummyDrop(secondaryNewDrop, position, () => {}, () => {
                    ContainerManager.Instance.GetContainerController(selectedPos).dropController.gameObject.SetActive(true);
                });
                o2.GetComponent<DropController>().PlayAnimation(primaryNewAnimName);
                o2.transform.localRotation = Quaternion.identity;
                o2.transform.Rotate(0, 0, rotate);
                o2.GetComponent<DropView>().RotateSprites(-rotate);
                
                // Register for the start fall event
                o2.GetComponent<DropController>().animationComponent.RegisterStartFallEvent(() => {

                    if(oldDropObjects.ContainsKey(selectedPos))
                    {
                        TrashMan.despawn(oldDropObjects[selectedPos]);
                        oldDropObjects.Remove(selectedPos);
                    }
                    
                    // Prepare new drops
                    GameObject o1Alt = CreateDummyDrop(secondaryOldDrop, selectedPos, () => {}, () => {});
                    o1Alt.GetComponent<DropController>().PlayAnimation(primaryOldAnimName);
                    o1Alt.transform.localRotation = Quaternion.identity;
                    // Mirrored by 180 degrees, as in the linear case: for rotate -90 the object
                    // turns 90 and the sprites 270.
                    o1Alt.transform.Rotate(0, 0, rotate + 180);
                    o1Alt.GetComponent<DropView>().RotateSprites(-rotate + 180);

                    GameObject o2Alt = CreateDummyDrop(primaryNewDrop, selectedPos, () => {}, () => {
                        ContainerManager.Instance.GetContainerController(position).dropController.gameObject.SetActive(true);
                        onComplete.Invoke();
                    });
                    o2Alt.GetComponent<DropController>().PlayAnimation(primaryNewAnimName);
                    o2Alt.transform.localRotation = Quaternion.identity;
                    o2Alt.transform.Rotate(0, 0, rotate + 180);
                    o2Alt.GetComponent<DropView>().RotateSprites(-rotate + 180);

                });
            }
        }

        /// <summary>
        /// Spawns a pooled copy of the drop prefab in the square's content root and styles it from
        /// model. On the animation-complete event it unregisters from AnimationTracker, despawns
        /// itself and then runs onComplete; the start-fall event runs onTrigger. Callers start
        /// playback themselves.
        /// </summary>
        GameObject CreateDummyDrop(DropModel model, SquarePosition position, System.Action onTrigger, System.Action onComplete)
        {
            Transform parent = ContainerManager.Instance.GetContainerContentRoot(BoardManager.Instance.GetSquare(position)).transform;

            // The copy is spawned at the parent's world position, then parented and zeroed
            // locally, so it sits exactly on the square.
            var shuffleAnimation = TrashMan.spawn(colorDropPrefab, parent.position, Quaternion.identity);
            shuffleAnimation.transform.SetParent(parent);
            shuffleAnimation.transform.localPosition = Vector3.zero;

            // The returned key is captured by the completion handler; the copy must be
            // unregistered under that key.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(shuffleAnimation, "AnimateShuffle"+position);

            DropView view = shuffleAnimation.GetComponent<DropView>();
            view.SetDropType(model);
            var comp = shuffleAnimation.GetComponent<DropController>().animationComponent;
            comp.RegisterAnimationCompleteEvent(() => {
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // The object is returned to the pool before onComplete runs, so an onComplete
                // callback must not touch the copy.
                TrashMan.despawn(shuffleAnimation);
                onComplete.Invoke();
            });
            comp.RegisterStartFallEvent(() => {
                onTrigger.Invoke();
            });

            return shuffleAnimation;
        }

        public void Clear()
        {

        }
    }
}
