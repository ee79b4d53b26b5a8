/*
 * One booster slot in an out-of-moves offer. Each setter writes the amount as "x" and the number,
 * e.g. "x3", and swaps in that booster's sprite, so a reused slot shows whatever the last setter
 * wrote.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovesOfferBoosterItem : MonoBehaviour
{
    public Text amountText;
    public Image icon;
    public Sprite bombIcon;
    public Sprite fireworkIcon;
    public Sprite rainbowIcon;
    public Sprite planeIcon;

    public void SetBomb(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = bombIcon;
    }
    public void SetFirework(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = fireworkIcon;
    }
    public void SetRainbow(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = rainbowIcon;
    }
    public void SetPlane(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = planeIcon;
    }
}
