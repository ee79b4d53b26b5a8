/*
 * Full-screen image behind popups. It forwards every pointer press to the PopupManager given in
 * Init and switches its tint between a fixed dim alpha and fully clear, keeping the image's RGB.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;


public class BackgroundBlocker : MonoBehaviour, IPointerDownHandler
{
	[SerializeField]
	private Image Blocker;

	/// <summary>
	/// Alpha on a 0–255 scale. SetVisible divides it by 255, so the tint becomes 140 / 255 ≈ 0.55.
	/// </summary>
	private const float DefaultBlockerAlpha = 140;

	private PopupManager _popupManager;

	/// <summary>
	/// Must be called before the first pointer press, because OnPointerDown uses the stored manager
	/// with no null check.
	/// </summary>
	public void Init(PopupManager popupManager)
	{
		_popupManager = popupManager;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_popupManager.OnPointerDownToBlocker(eventData);
	}

	public void SetVisible()
	{
		Blocker.color = new Color(Blocker.color.r, Blocker.color.g, Blocker.color.b, DefaultBlockerAlpha / 255f);
	}

	public void SetInvisible()
	{
		Blocker.color = new Color(Blocker.color.r, Blocker.color.g, Blocker.color.b, 0);
	}

}
