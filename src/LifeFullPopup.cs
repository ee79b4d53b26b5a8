/*
 * A popup that hides itself when clicked anywhere within it.
 */
using UnityEngine.EventSystems;

public class LifeFullPopup : BasePopup, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        PopupManager.Hide<LifeFullPopup>();
    }
}
