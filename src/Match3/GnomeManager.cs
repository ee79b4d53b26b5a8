/*
 * Keeps the ice obstacles laid over board squares and the gnomes that sit under them. Ice is held
 * twice, as models and as spawned view controllers, both keyed by square position, while each
 * gnome model maps to its spawned object. Ice models must be registered through
 * CreateIceObstacleModel before InitLevel builds the views and gnomes. DecreaseIceDurability swaps
 * a hit model for its weaker type or removes it, and removal schedules CheckGnomes. CheckGnomes
 * releases every gnome whose template squares no longer hold any ice.
 */
using DG.Tweening;
using FluxFramework.LeoTween;
using Match3;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GnomeManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until this component has awoken.
        /// </summary>
        public static GnomeManager Instance;
        public Sprite gnomeSprite;
        public Transform gnomeRoot;

        public GameObject gnomePrefab;
        public GameObject icePrefab;

        /// <summary>
        /// Each key is a live gnome. CheckGnomes and ContainsGnome scan these keys, and an entry
        /// leaves the map when its gnome is released.
        /// </summary>
        private Dictionary<GnomeModel, GameObject> gnomes = new Dictionary<GnomeModel, GameObject>();
        /// <summary>
        /// A position counts as iced only while it has an entry here. GetIceObstacle and
        /// CheckGnomes read coverage from this map, not from the views.
        /// </summary>
        private Dictionary<SquarePosition, ObstacleModel> iceObstacleModels = new Dictionary<SquarePosition, ObstacleModel>();
        /// <summary>
        /// Views can lag behind the models: an entry appears only when
        /// CreateIceObstacleObjectsFromModel runs for a position that already has a model.
        /// </summary>
        private Dictionary<SquarePosition, ObstacleController> iceObstacleObjects = new Dictionary<SquarePosition, ObstacleController>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Ice models have to be registered before this runs, because squares without a model are
        /// skipped when views are built.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach(var gnome in levelModel.gnomes)
            {
                CreateGnome(gnome.basePosition, gnome.type);
            }

            foreach(var square in levelModel.squares.Values)
            {
                CreateIceObstacleObjectsFromModel(square.pos);
            }
        }

        public void CreateIceObstacleModel(SquareModel square, ObstacleType obstacleType)
        {
            ObstacleModel obstacleModel = ObstacleModelFactory.Create(obstacleType, square.pos);
            // Dictionary.Add throws on a duplicate key, so a square can be given at most one ice
            // model.
            iceObstacleModels.Add(square.pos, obstacleModel);

            // This counter entry is balanced by DeleteFromCounter when the ice is weakened or
            // removed.
            LimitManager.Instance.AddToCounter(square, obstacleType);
        }

        public void CreateIceObstacleObjectsFromModel(SquarePosition position)
        {
            // The guard makes the call a no-op when there is no model or a view already exists, so
            // InitLevel can safely pass every square.
            if (iceObstacleModels.ContainsKey(position) && !iceObstacleObjects.ContainsKey(position))
            {
                var gnomeObject = TrashMan.spawn(icePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
                gnomeObject.transform.SetParent(gnomeRoot);

                var gnomeObjectController = gnomeObject.GetComponent<ObstacleController>();
                // The controller is given the same model object that is stored in
                // iceObstacleModels.
                gnomeObjectController.SetModel(iceObstacleModels[position]);
                gnomeObjectController.UpdateView();

                iceObstacleObjects.Add(position, gnomeObjectController);
            }
        }

        public void CreateGnome(SquarePosition position, GnomeType gnomeType)
        {
            // GnomeType.None creates neither a model nor an object.
            if (gnomeType == GnomeType.None) return;

            var gnome = GnomeModelFactory.Create(position, gnomeType);
            var gnomeObject = TrashMan.spawn(gnomePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            gnomeObject.transform.SetParent(gnomeRoot);
            // Rotation and scale are reset after parenting so the object sits aligned and unscaled
            // under gnomeRoot, whatever values it was spawned with.
            gnomeObject.transform.localRotation = Quaternion.identity;
            gnomeObject.transform.localScale = Vector3.one;

            var gnomeObjectController = gnomeObject.GetComponent<GnomeController>();
            gnomeObjectController.SetModel(gnome);
            gnomes.Add(gnome, gnomeObject);
        }

        /// <summary>
        /// A gnome is released once none of its template positions has an ice model. For example,
        /// with templates A and B, removing the ice on A keeps the gnome; removing it later on B
        /// releases it.
        /// </summary>
        public void CheckGnomes()
        {
            // Gnomes are collected first and removed afterwards, because removing dictionary
            // entries while enumerating its keys would throw.
            var gnomesToRemove = new List<GnomeModel>();
            foreach (var gnome in gnomes.Keys)
            {
                var isFaceModel = false;
                foreach (var position in gnome.templatePositions)
                {
                    if (GetIceObstacle(position) != null)
                    {
                        isFaceModel = true;
                    }
                }

                if (!isFaceModel)
                {
                    gnomesToRemove.Add(gnome);
                }
            }

            foreach (var gnomeToRemove in gnomesToRemove)
            {
                foreach (var templatePosition in gnomeToRemove.templatePositions)
                {
                    // Template squares holding a power-up are left alone. Every other square is
                    // triggered with the source tag "GnomeRemove".
                    if (!PowerUpManager.Instance.IsPowerUp(templatePosition))
                    {
                        PowerUpManager.Instance.TriggerByPowerUp(templatePosition, DropType.None, "GnomeRemove", true);
                    }
                }

                // The object is handed to the target tween and only the map entry is dropped, so
                // Clear will not despawn this object later.
                TargetManager.Instance.CreateGnomeTween(gnomes[gnomeToRemove]);
                gnomes.Remove(gnomeToRemove);
            }
        }

        /// <summary>
        /// Linear scan over every gnome's template positions. A position under any gnome returns
        /// true, whether or not it still has ice.
        /// </summary>
        public bool ContainsGnome(SquarePosition position)
        {
            foreach (var gnome in gnomes.Keys)
            {
                foreach (var templatePosition in gnome.templatePositions)
                {
                    if (templatePosition.Equals(position))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public ObstacleModel GetIceObstacle(SquarePosition position)
        {
            if (iceObstacleModels.ContainsKey(position))
            {
                return iceObstacleModels[position];
            }

            return null;
        }

        /// <summary>
        /// Drops only the model. The view entry is removed separately by RemoveIceObstacleObject,
        /// and both calls do nothing when the key is absent.
        /// </summary>
        public void RemoveIceObstacle(SquarePosition position)
        {
            if (iceObstacleModels.ContainsKey(position))
            {
                iceObstacleModels.Remove(position);
                return;
            }
        }

        public GameObject GetIceObstacleObject(SquarePosition position)
        {
            if (iceObstacleObjects.ContainsKey(position))
            {
                return iceObstacleObjects[position].gameObject;
            }

            return null;
        }

        /// <summary>
        /// Removes only the map entry; the object itself is not despawned here.
        /// </summary>
        public void RemoveIceObstacleObject(SquarePosition position)
        {
            if (iceObstacleObjects.ContainsKey(position))
            {
                iceObstacleObjects.Remove(position);
                return;
            }
        }

        /// <summary>
        /// Replaces the stored model only when the current one's decreasedType equals the new
        /// model's type.
        /// </summary>
        private void ReplaceObstacle(SquarePosition position, ObstacleModel newObstacleModel)
        {
            if (iceObstacleModels.ContainsKey(position) && iceObstacleModels[position].decreasedType == newObstacleModel.type)
            {
                iceObstacleModels[position] = newObstacleModel;
            }
        }

        /// <summary>
        /// Returns true when the hit is accepted, either because the model accepts the source or
        /// because the source is a hammer. Durability 1 removes the ice. Higher durability, for
        /// example 3, swaps in a model built from decreasedType. Returns false when there is no ice
        /// or the source is refused.
        /// </summary>
        public bool DecreaseIceDurability(SquarePosition position, TriggerSource source, DropType sourceType = DropType.None)
        {
            var square = BoardManager.Instance.GetSquare(position);
            var model = GetIceObstacle(position);
            if (model != null)
            {
                if (model.CheckTriggerSource(source)
                     || source == TriggerSource.Hammer)
                {
                    if (model.durability == 1)
                    {
                        RemoveObstacle(position);
                    }
                    else
                    {
                        var newModel = ObstacleModelFactory.Create(model.decreasedType,position);
                        // The counter trades the old type for the new one, so the total stays the
                        // same while the type changes.
                        LimitManager.Instance.DeleteFromCounter(model.type);
                        LimitManager.Instance.AddToCounter(square, newModel.type);

                        // Indexing iceObstacleObjects needs a view for this position; without one
                        // it throws KeyNotFoundException.
                        iceObstacleObjects[position].AnimateDecrease(position);
                        iceObstacleModels[position] = newModel;
                        iceObstacleObjects[position].SetModel(newModel);
                        ReplaceObstacle(position, newModel);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This plays the destroy animation, updates the counter and drops both dictionary entries,
        /// then checks the figures.
        /// </summary>
        public void RemoveObstacle(SquarePosition position)
        {
            var obstacle = GetIceObstacle(position);
            if(obstacle != null)
            {
                // Like the durability path, this needs a view entry for the position, or the
                // indexer throws.
                iceObstacleObjects[position].AnimateDestroy(position);
                LimitManager.Instance.DeleteFromCounter(obstacle.type);
                RemoveIceObstacle(position);
                RemoveIceObstacleObject(position);
                // A figure freed by this hit is taken once the hit has run (a match clears its
                // drops first).
                DOTween.Sequence().AppendInterval(0f).OnComplete(CheckGnomes);
            }
        }

        /// <summary>
        /// Despawns the gnome objects still tracked and all ice views, then empties the models
        /// without touching the LimitManager counters.
        /// </summary>
        public void Clear()
        {
            foreach(var item in gnomes.Values)
            {
                TrashMan.despawn(item);
            }

            gnomes.Clear();

            foreach (var item in iceObstacleObjects.Values)
            {
                TrashMan.despawn(item.gameObject);
            }
            iceObstacleObjects.Clear();

            iceObstacleModels.Clear();
        }
    }
}
