/*
 * Spreads jam, one square per player move. While jam is on the board and the level is not
 * finished, each move schedules Act, which picks one unlocked jam square and one suitable
 * neighbour and turns that neighbour into jam. A pending action waits until AnimationTracker
 * reports no running animations. A second move that comes while one is still waiting runs the
 * first spread immediately. CreateJam keeps the target square locked and an animation registered
 * until its spread animation ends, so other code that waits on AnimationTracker, such as the hint
 * timer, holds off meanwhile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Match3
{
    public class JamManager : MonoBehaviour
    {
        public static JamManager Instance = null;

        public GameObject jamActionPrefab;
        public GameObject jamActionExpPrefab;

        private List<SquarePosition> jamPositions = new List<SquarePosition>();
        /// <summary>
        /// Filled by InitLevel; Act finds no neighbour while this list is empty.
        /// </summary>
        private List<SquarePosition> neigborLookUpPositions = new List<SquarePosition>();
        /// <summary>
        /// The spread that has been scheduled but has not run yet; null when none is waiting.
        /// </summary>
        private Coroutine action;

        private void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            neigborLookUpPositions.Add(SquarePosition.Up);
            neigborLookUpPositions.Add(SquarePosition.Down);
            neigborLookUpPositions.Add(SquarePosition.Left);
            neigborLookUpPositions.Add(SquarePosition.Right);

        }

        /// <summary>
        /// To be called once per player move. It does nothing once jam is gone or the board is
        /// Complete or Fail.
        /// </summary>
        public void RegisterMove()
        {
            if(LimitManager.Instance.GetBoardCount(ObstacleType.Jam1) > 0 && 
               (StateManager.Instance.state != BoardState.Complete && StateManager.Instance.state != BoardState.Fail))
            {
                if(action == null)
                {
                    action = StartCoroutine(ActionCoroutine());
                }
                else
                {
                    // A spread is already waiting, so it runs now and this move is not scheduled.
                    // Two quick moves therefore still give at most two spreads.
                    StopCoroutine(action);
                    action = null;
                    Act();
                }
            }
        }

        public void PreventAction()
        {
            if(action != null)
            {
                StopCoroutine(action);
                action = null;
            }
            
        }

        /// <summary>
        /// Waits for the board to settle before spreading, then clears the handle so the next move
        /// schedules afresh.
        /// </summary>
        private IEnumerator ActionCoroutine()
        {
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
                yield return new WaitForSeconds(0.25f);
            
            Act();
            action = null;
        }

        private void Act()
        {
            // Checked again because the state or the jam count can change while the coroutine
            // waits.
            if(LimitManager.Instance.GetBoardCount(ObstacleType.Jam1) <= 0 || StateManager.Instance.state == BoardState.Complete || StateManager.Instance.state == BoardState.Fail)              
                return;

            // Only jam squares that are not locked by an animation can spread.
            jamPositions.Clear();
            foreach(SquareModel square in BoardManager.Instance)
            {
                var priorObstacle = ObstacleManager.Instance.GetPriorObstacle(square);
                
                if(priorObstacle != null)
                    if(priorObstacle.type == ObstacleType.Jam1)
                        if(!BoardManager.Instance.IsLocked(square.pos))
                            jamPositions.Add(square.pos);
            }

            if (jamPositions.Count == 0)
                return;

            // Both lists go through Shuffle before the scan, so the first jam square and direction
            // in the new order that pass IsAvailable are used.
            jamPositions.Shuffle();
            neigborLookUpPositions.Shuffle();

            foreach(SquarePosition jamPosition in jamPositions)
            {
                foreach (SquarePosition neigborLookUpPosition in neigborLookUpPositions)
                {
                    if(IsAvailable(jamPosition,jamPosition + neigborLookUpPosition))
                    {
                        CreateJam(jamPosition, jamPosition + neigborLookUpPosition);
                        // Only one jam square is created per action.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the square at to into jam at once in the model, while the spread animation from
        /// from plays over it.
        /// </summary>
        private void CreateJam(SquarePosition from, SquarePosition to)
        {
            // The lock, together with the tracker key, keeps other systems off the square until
            // the animation's completion callback releases both.
            BoardManager.Instance.LockSquare(to, "JamCreation");
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(from.ToString() + to.ToString() + " JamCreation");
            SquareModel toModel = BoardManager.Instance.GetSquare(to);
            
            System.Guid guid = System.Guid.Empty;
            // The old container's GUID is kept, and that container is destroyed only when the
            // animation completes.
            if (ContainerManager.Instance.HasContainerAt(to))
                guid = ContainerManager.Instance.RemoveContainerAt(toModel);

            if (toModel.IsEmpty())
            {
                ContainerManager.Instance.CreateContainer(toModel);
            }

            // The new jam obstacle model is taken back from the square's obstacles by its type, so
            // its view object can be built.
            ObstacleManager.Instance.CreateObstacleModel(toModel, ObstacleType.Jam1);
            ObstacleModel createdObstacle = toModel.container.obstacles.Find(o => o.type == ObstacleType.Jam1);
            ObstacleManager.Instance.CreateObstacleObjectFromModel(to, createdObstacle, false);

            GameObject jamActionExpAnimation = TrashMan.spawn(jamActionExpPrefab, (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(to), Quaternion.identity);
            jamActionExpAnimation.transform.SetParent(BoardManager.Instance.animationsRoot);
            jamActionExpAnimation.GetComponent<JamActionController>().Init(from , to);
            JamActionAnimationComponent jamActionAnimationController = jamActionExpAnimation.GetComponent<JamActionAnimationComponent>();
            jamActionAnimationController.RegisterHideDropEvent(() => 
            {

            });
            jamActionAnimationController.RegisterCheckBordersEvent(() => 
            {
                
            });
            // Each spread adds one to the jam target's goal.
            TargetManager.Instance.AddToGoal(TargetType.Jam, 1);

            jamActionAnimationController.RegisterAnimationCompleteEvent(() =>
            {
                BoardManager.Instance.UnlockSquare(to, "JamCreation");
                ContainerManager.Instance.DestroyContainerOf(guid);
                ObstacleManager.Instance.jamBordersController.UpdateBordersAt(to);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                TrashMan.despawn(jamActionExpAnimation);

            });
        }

        /// <summary>
        /// A square can take jam if it is on the board, not an empty square type, unlocked, and not
        /// walled off from the source. It must also be either empty or hold a drop that is not a
        /// cookie, with no obstacle.
        /// </summary>
        private bool IsAvailable(SquarePosition from, SquarePosition position)
        {
            SquareModel model = BoardManager.Instance.GetSquare(position);
            if(model.type == SquareType.SQUARE_EMPTY)
                return false;

            if(BoardManager.Instance.IsLocked(position))
                return false;

            if(!BoardManager.Instance.ValidatePosition(position))
                return false;

            if(WallManager.Instance.IsWallBlockingBetween(from, position))
                return false;

            // An empty square is accepted before the obstacle and drop checks run.
            if(model.IsEmpty())
                return true;

            if(model.HasObstacle())
                return false;

            if((model.HasDrop() && !DropManager.Instance.IsCookie(model.container.drop.type)))
                return true;
                        
            return false;
        }

        /// <summary>
        /// Cancels a waiting spread; a spread already under way keeps its animation callbacks.
        /// </summary>
        public void Clear()
        {
            if(action != null)
            {
                StopCoroutine(action);
                action = null;
            }
        }
    }
}
