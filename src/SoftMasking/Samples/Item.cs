/*
 * Fills one list entry's UI from the values given. Each reference passes through Unity's object
 * truth test first, so unassigned fields are simply skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class Item : MonoBehaviour
    {
        public Image image;
        public Text title;
        public Text description;
        public RectTransform healthBar;
        public RectTransform damageBar;

        public void Set(string name, Sprite sprite, Color color, float health, float damage)
        {
            if (image)
            {
                image.sprite = sprite;
                image.color = color;
            }
            if (title)
            {
                title.text = name;
            }
            if (description)
            {
                description.text = "The short description of " + name;
            }
            if (healthBar)
            {
                // The bar's right anchor becomes a fraction of the parent's width; for example, a
                // health of 0.7 places it at 70%.
                healthBar.anchorMax = new Vector2(health, 1);
            }
            if (damageBar)
            {
                damageBar.anchorMax = new Vector2(damage, 1);
            }
        }
    }
}
