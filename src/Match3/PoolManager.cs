/*
 * Sizes the TrashMan recycle bins for a level from its layout. A prefab listed in poolTuples gets
 * a bin only if it has none yet. The drop, container and highlight bins are cleared and refilled
 * with one instance per non-empty square, and each obstacle particle bin with the count of its
 * obstacle type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities;

namespace Match3
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance;

        /// <summary>
        /// Maps each prefab to its preallocation count; used only when the prefab has no bin yet,
        /// so an existing bin keeps its settings.
        /// </summary>
        public GameObjectIntDictionary poolTuples;

        /// <summary>
        /// Obstacle counts keyed by GetBaseType over the level's non-empty squares, rebuilt on each
        /// InitPool call.
        /// </summary>
        private Dictionary<ObstacleType, int> obstacleCounts = new Dictionary<ObstacleType, int>();

        void Awake()
        {
            Instance = this;
        }

        public void InitPool(LevelData levelData)
        {
            obstacleCounts.Clear();

            foreach (var prefab in poolTuples.Keys)
            {
                if (TrashMan.recycleBinForGameObject(prefab) == null)
                    TrashMan.manageRecycleBin(new TrashManRecycleBin() { prefab = prefab, instancesToPreallocate = poolTuples[prefab] });
            }

            // Squares of type None are skipped both here and in the obstacle count.
            int nonEmptySquareCount = 0;
            foreach (var squareData in levelData.squares)
            {               
                if (squareData.squareType != SquareType.None)
                {
                    nonEmptySquareCount++;

                    if (squareData.obstacles != null)
                    {
                        foreach (ObstacleData obstacleData in squareData.obstacles)
                        {
                            if (!obstacleCounts.ContainsKey(obstacleData.obstacleType.GetBaseType()))
                            {
                                obstacleCounts.Add(obstacleData.obstacleType.GetBaseType(), 0);
                            }
                            obstacleCounts[obstacleData.obstacleType.GetBaseType()]++;
                        }
                    }
                }
            }
            
            var dropRecycle = TrashMan.recycleBinForGameObjectName("ColorDrop");
            dropRecycle.clearBin(true);
            dropRecycle.instancesToPreallocate = nonEmptySquareCount;
            dropRecycle.initialize();

            var containerRecycle = TrashMan.recycleBinForGameObjectName("Container");
            containerRecycle.clearBin(true);
            containerRecycle.instancesToPreallocate = nonEmptySquareCount;
            containerRecycle.initialize();

            var shiningRecycle = TrashMan.recycleBinForGameObjectName("SquareHighlightAnimation");
            shiningRecycle.clearBin(true);
            shiningRecycle.instancesToPreallocate = nonEmptySquareCount;
            shiningRecycle.initialize();

            InitObstacleParticlePool(ObstacleType.Biscuit1, "IceParticle");
            InitObstacleParticlePool(ObstacleType.Box1, "BoxParticle");
            InitObstacleParticlePool(ObstacleType.Chain1, "ChainParticle");
            InitObstacleParticlePool(ObstacleType.Coconut1, "CoconutParticle");
            InitObstacleParticlePool(ObstacleType.Honey1, "HoneyParticle");
            InitObstacleParticlePool(ObstacleType.IceCream1, "IceCreamParticle");
            InitObstacleParticlePool(ObstacleType.IceCube1, "JellyParticle");
        }

        private void InitObstacleParticlePool(ObstacleType type, string binName)
        {
            var recycle = TrashMan.recycleBinForGameObjectName(binName);
            recycle.clearBin(true);

            // Preallocation is capped at 50: 73 obstacles of the type give 50 particles, 12 give
            // 12, and a type the level lacks gives 0. Counts are keyed by base type, so the type
            // passed in must equal its own base type to match.
            if (obstacleCounts.ContainsKey(type))
            {
                recycle.instancesToPreallocate = Math.Min(obstacleCounts[type], 50);
            }
            else
            {
                recycle.instancesToPreallocate = 0;
            }

            recycle.initialize();
        }

        public void Clear()
        {

        }
    }
}

/// <summary>
/// A non-generic subclass, so a GameObject-to-int dictionary field can be serialized by Unity.
/// </summary>
[Serializable]
public class GameObjectIntDictionary : SerializableDictionary<GameObject, int> { }
