/*
 * Creates and owns at most one Item per layer under this object, using the wall prefab for the
 * Wall layer, and destroys items on request. After each creation it reorders the children by layer
 * order, so higher-order layers come later among the siblings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Editor
{
    public class ItemSpawner : MonoBehaviour
    {
        [SerializeField] private Item ItemPrefab;
        [SerializeField] private WallItem WallItemPrefab;
        [SerializeField] private Square Square;
        private Dictionary<Layer, Item> _items = new Dictionary<Layer, Item>();

        public bool HasItem(Layer layer)
        {
            return _items.ContainsKey(layer);
        }
        
        public Item CreateOrGetItem(Layer layer)
        {
            if (!HasItem(layer))
            {
                CreateItem(layer);
            }
            return GetItem(layer);
        }
        
        private void CreateItem(Layer layer)
        {
            Item item;
            if (layer == Layer.Wall)
            {
                item = Instantiate(WallItemPrefab, transform);
            }
            else
            {
                item = Instantiate(ItemPrefab, transform);
            }
            item.Init(layer);
            _items.Add(layer, item);
            var list = _items.Values.OrderBy(i => i.GetLayer().GetOrder());
            foreach (var layerItem in list)
            {
                // Items are visited in ascending layer order and each sibling index is set to its
                // layer's order number, which keeps lower-order layers before higher ones among
                // the children.
                layerItem.transform.SetSiblingIndex(layerItem.GetLayer().GetOrder());
            }
        }

        public Item GetItem(Layer layer)
        {
            // Throws KeyNotFoundException for a layer with no item; CreateOrGetItem creates the
            // item first to avoid that.
            return _items[layer];
        }

        public void DestroyItem(Layer layer)
        {
            Destroy(_items[layer].gameObject);
            _items.Remove(layer);
        }

        public void DestroyAll()
        {
            // ToList takes a snapshot because DestroyItem removes entries from the dictionary
            // during the loop.
            foreach (var item in _items.Values.ToList())
            {
                DestroyItem(item.GetLayer());
            }
        }

        public IEnumerable<Item> GetItems()
        {
            return _items.Values;
        }
    }
}
