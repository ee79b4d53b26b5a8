/*
 * Hides the whole HUD under key "StarInfoPopup" while open and shows it again in OnClose. A
 * pointer click on the popup closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class StarInfoPopup : BasePopup, IPointerClickHandler
{
	[Inject] private SceneResourceHolder _sceneResourceHolder;

	private void Start()
	{
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Hide("StarInfoPopup");
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PopupManager.Hide<StarInfoPopup>();
	}
	
	public override void OnClose()
	{
		base.OnClose();
		
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Show("StarInfoPopup");
		}
	}
}
