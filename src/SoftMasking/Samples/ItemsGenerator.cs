/*
 * Rebuilds the target's children as count items with numbered names, cycling colors and random bar
 * values.
 */
using UnityEngine;

namespace SoftMasking.Samples
{
    public class ItemsGenerator : MonoBehaviour
    {
        static readonly Color[] colors =
        {
            Color.red,
            Color.green,
            Color.blue,
            Color.cyan,
            Color.yellow,
            Color.magenta,
            Color.gray
        };

        public RectTransform target;
        public Sprite image;
        public int count;
        public string baseName;
        public Item itemPrefab;

        public void Generate()
        {
            DestroyChildren();
            // The int overload excludes its maximum, so the shift runs from 0 to 5; with a shift
            // of 5, the first three items get magenta, gray and then red as (5 + i) % 7 wraps.
            var colorsShift = Random.Range(0, colors.Length - 1);
            for (int i = 0; i < count; ++i)
            {
                var item = Instantiate(itemPrefab);
                item.transform.SetParent(target, false);
                // D2 pads the number, so a baseName of Item with i 0 gives Item 01.
                item.Set(string.Format("{0} {1:D2}", baseName, i + 1), image, colors[(colorsShift + i) % colors.Length],
                    Random.Range(0.4f, 1), Random.Range(0.4f, 1));
            }
        }

        private void DestroyChildren()
        {
            while (target.childCount > 0)
            {
                // DestroyImmediate removes the child at once, which lowers childCount and lets the
                // loop end.
                DestroyImmediate(target.GetChild(0).gameObject);
            }
        }
    }
}
