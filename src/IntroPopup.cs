/*
 * Hides the whole HUD under key "IntroPopup", slides its text to world X 1143 over four seconds,
 * then closes itself. OnClose shows the HUD again with the same key, and OnDestroy runs the
 * callback given to Init. The show and hide animations call back at once, and escape does nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class IntroPopup : BasePopup
{
	[Inject] private SceneResourceHolder _sceneResourceHolder;

	[SerializeField] private Text Text;
	
	private Action _onComplete;

	public void Init(Action onComplete)
	{
		_onComplete = onComplete;
	}

	private void Start()
	{
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Hide("IntroPopup");
		}

		Text.transform.DOMoveX(1143f, 4f).OnComplete(() =>
		{
			PopupManager.Hide<IntroPopup>();
		});
	}

	public override void OnClose()
	{
		base.OnClose();
		
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Show("IntroPopup");
		}
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		
		if (_onComplete != null)
		{
			_onComplete();
		}
	}

	public override void PlayShowAnimation(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}

	public override void PlayHideAnimation(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}

	public override void OnEscapePressed() {}
}
