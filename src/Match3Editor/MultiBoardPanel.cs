using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// Splits the board into areas: one row per area with its start and end corners and whether it
    /// is separated. The areas are numbered in row order.
    /// </summary>
    public class MultiBoardPanel : MonoBehaviour
    {
        [SerializeField] private BoardAreaItem AreaItemPrefab;
        [SerializeField] private Transform Content;
        [SerializeField] private Button AddButton;

        private readonly List<BoardAreaItem> _items = new List<BoardAreaItem>();

        private void Start()
        {
            AddButton.onClick.AddListener(() => AddItem(new BoardAreaData()));
        }

        public List<BoardAreaData> GetData()
        {
            // Rows removed by their delete button are gone from here on.
            _items.RemoveAll(item => item == null);
            var areas = new List<BoardAreaData>();
            foreach (var item in _items)
            {
                var area = item.GetData();
                area.SetIndex(areas.Count);
                areas.Add(area);
            }
            return areas;
        }

        public void SetData(List<BoardAreaData> areas)
        {
            foreach (var item in _items)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
            foreach (var area in areas)
            {
                AddItem(area);
            }
        }

        private void AddItem(BoardAreaData area)
        {
            var item = Instantiate(AreaItemPrefab, Content, false);
            item.SetData(area);
            _items.Add(item);
        }
    }
}
