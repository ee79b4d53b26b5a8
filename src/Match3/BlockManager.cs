/*
 * Manages multi-square blocks as a model registered under every square it covers, plus one spawned
 * controller per block keyed by its main square. Creating a model clears the containers on its
 * squares and gives each a fresh container flagged blockSwap; the scene object is then built from
 * the model. Hits go through DecreaseBlockDurability, which either animates damage and lowers
 * durability or, on the last point, locks the squares, removes the model at once and lets
 * animation callbacks unlock, run gravity and despawn the controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BlockManager : MonoBehaviour
    {
        public static BlockManager Instance;

        public Transform blockTransformRoot;
        public Transform itemTransformRoot;

        //prefablar
        public GameObject cupcakeBlockPrefab;
        public GameObject smoothieBlockPrefab;

        //model
        public Dictionary<SquarePosition, BlockModel> blockModels = new Dictionary<SquarePosition, BlockModel>();

        //controller
        private Dictionary<SquarePosition, BlockController> blockControllers = new Dictionary<SquarePosition, BlockController>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Builds scene objects only; the models in levelModel.blocks are not added to blockModels
        /// here.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach (BlockModel blockModel in levelModel.blocks)
            {
                CreateBlockObjectFromModel(blockModel);
            }
        }


        #region BACKEND
        public void CreateBlock(SquarePosition position, BlockType blockType, int itemAmount)
        {
            if (blockType == BlockType.None)
                return;

            // The model is added under its template positions, and the indexer below assumes
            // position is one of them.
            CreateBlockModel(position, blockType, itemAmount, new List<DropType>());
            CreateBlockObjectFromModel(blockModels[position]);
        }

        public BlockModel CreateBlockModel(SquarePosition position, BlockType blockType, int itemAmount, List<DropType> dropTypes)
        {
            if (blockType == BlockType.None)
                return null;


            BlockModel blockModel = BlockModelFactory.Create(blockType, position, itemAmount, dropTypes);

            // Dictionary.Add throws if a covered square already belongs to another block, so
            // blocks cannot overlap.
            foreach (SquarePosition templatePosition in blockModel.templatePositions)
            {
                blockModels.Add(templatePosition, blockModel);
            }

            // Runs after every position is registered: each covered square's old container is
            // taken off and destroyed, then replaced by an empty ContainerModel with blockSwap
            // set.
            foreach (SquarePosition templatePosition in blockModel.templatePositions)
            {
                SquareModel templateModel = BoardManager.Instance.GetSquare(templatePosition);
                var container = ContainerManager.Instance.RemoveContainerAt(templateModel);
                ContainerManager.Instance.DestroyContainerOf(container);

                templateModel.container = new ContainerModel();
                templateModel.container.blockSwap = true;
            }

            return blockModel;
        }
        #endregion




        public void CreateBlockObjectFromModel(BlockModel blockModel)
        {
            // The container object at the main square is created first because the block is
            // spawned at that container's position.
            SquareModel squareModel = BoardManager.Instance.GetSquare(blockModel.mainPosition);
            ContainerManager.Instance.CreateContainerObjFromModel(squareModel);

            Vector3 position = ContainerManager.Instance.GetContainerObject(squareModel).transform.position;

            GameObject blockGameObject = TrashMan.spawn(GetBlockPrefab(blockModel.type), position, Quaternion.identity);
            blockGameObject.transform.SetParent(blockTransformRoot);

            BlockController blockController = blockGameObject.GetComponent<BlockController>();
            blockController.SetModel(blockModel);
            blockController.SetOrderLayer(blockModel.mainPosition);

            // Add throws if a controller already exists at this mainPosition.
            blockControllers.Add(blockModel.mainPosition, blockController);
        }

        public BlockModel GetBlock(SquarePosition position)
        {
            if (blockModels.ContainsKey(position))
            {
                return blockModels[position];
            }

            return null;
        }

        public BlockController GetBlockController(BlockModel block)
        {
            if (blockControllers.ContainsKey(block.mainPosition))
            {
                return blockControllers[block.mainPosition];
            }
            return null;
        }

        public bool DecreaseBlockDurability(SquarePosition position, TriggerSource source, DropType sourceType = DropType.None)
        {
            BlockModel blockModel = GetBlock(position);

            if (blockModel != null && blockModel.CheckTriggerSource(source, sourceType))
            {
                // Durability 1 means this hit destroys the block; any higher value only loses one
                // point.
                if (blockModel.durability == 1)
                {
                    foreach (SquarePosition templatePosition in blockModel.templatePositions)
                    {
                        // Lock keys are the position followed by " BlockRemove", and the unlock in
                        // the first callback must build the same string.
                        BoardManager.Instance.LockSquare(templatePosition, templatePosition + " BlockRemove");
                    }

                    blockControllers[blockModel.mainPosition].AnimateDecrease(sourceType);
                    // The first callback unlocks the covered squares and runs gravity on them; the
                    // second clears and despawns the controller and drops it from
                    // blockControllers.
                    blockControllers[blockModel.mainPosition].AnimateDestroy(delegate
                    {
                        foreach (var templatePosition in blockModel.templatePositions)
                        {
                            BoardManager.Instance.UnlockSquare(templatePosition, templatePosition + " BlockRemove");
                        }

                        GravityManager.Instance.CheckSquareGravities(blockModel.templatePositions);
                    },
                    delegate
                    {
                        blockControllers[blockModel.mainPosition].Clear();
                        TrashMan.despawn(blockControllers[blockModel.mainPosition].gameObject);

                        blockControllers.Remove(blockModel.mainPosition);
                    });


                    // Runs at once, before either callback, so GetBlock already returns null for
                    // these squares while the destroy animation plays.
                    foreach (SquarePosition templatePosition in blockModel.templatePositions)
                    {
                        SquareModel templateModel = BoardManager.Instance.GetSquare(templatePosition);
                        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(templateModel));

                        blockModels.Remove(templatePosition);
                    }

                }
                else
                {
                    blockControllers[blockModel.mainPosition].AnimateDecrease(sourceType);
                    blockModel.durability--;
                }

                // True means the block existed and accepted the trigger source; false leaves
                // everything unchanged.
                return true;
            }
            return false;
        }

        public GameObject GetBlockPrefab(BlockType blockType)
        {
            if (blockType == BlockType.CupcakeBlock)
            {
                return cupcakeBlockPrefab;
            } else if (blockType == BlockType.SmoothieBlock)
            {
                return smoothieBlockPrefab;
            }

            return null;
        }


        public TargetType GetTargetTypeForBlock(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.CupcakeBlock:
                    return TargetType.Cupcake;
                case BlockType.SmoothieBlock:
                    return TargetType.Smoothie;
                default:
                    return TargetType.None;
            }
        }

        /// <summary>
        /// A block counts as a target only when its matching target type is active in TargetManager
        /// and CanAddWithCommits still allows adding to it; other block types give false.
        /// </summary>
        public bool IsTarget(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.CupcakeBlock:
                    return TargetManager.Instance.IsTarget(TargetType.Cupcake) && TargetManager.Instance.CanAddWithCommits(TargetType.Cupcake);
                case BlockType.SmoothieBlock:
                    return TargetManager.Instance.IsTarget(TargetType.Smoothie) && TargetManager.Instance.CanAddWithCommits(TargetType.Smoothie);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Despawns the controllers and empties both maps; containers and square locks are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            foreach(BlockController block in blockControllers.Values)
            {
                TrashMan.despawn(block.gameObject);
            }
            blockModels.Clear();
            blockControllers.Clear();
        }
    }
}
