/*
 * Turns the first touch into press, hold and drag events on registered item registers. While the
 * touch is down and not over UI, each frame raycasts from the injected camera, maps the hit
 * collider to a register, and steps the fields below: press-down on contact, hold after 0.25 s,
 * hold abort on drag, and focus loss on moving to another target. Release fires hold end or press,
 * then resets all touch state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class ItemInteractionManager : MonoBehaviour {

	[Inject]
	private Camera _raycastCamera;
	
	public event Action<ItemInteractionData> interactionSignal;

	/// <summary>
	/// The first register in this order that owns the hit collider gets focus.
	/// </summary>
	List<InteractionItemRegister> intereactionItemList = new List<InteractionItemRegister>();
	
	InteractionItemRegister CurrentActive;

	bool _pressed = false;
	bool _holdStarted = false;
	bool _holdAborted = false;
	/// <summary>
	/// Set when focus leaves the tracked register; it blocks all further processing until the touch
	/// ends and suppresses the press on release.
	/// </summary>
	bool _mouseUpRequired = false;
	float _holdTime = 0f;

	bool _dragDetected;
	Vector3 _pastDragPosition = Vector3.zero;
	float _dragThreshold = 5f;

	float _dragDistanceOnHold;
	float _dragDistanceThreshold;

	bool _isPointerOverUi;

    /// <summary>
    /// While any key remains, Update does nothing and touch state is kept.
    /// </summary>
    List<string> _lockList = new List<string>();

	public void Awake() {
		// The 5 px base is scaled by dpi/160 and never goes under 5: 480 dpi gives 15, which makes
		// the hold threshold 25.
		_dragThreshold = Mathf.Max(_dragThreshold, (int) (_dragThreshold * Screen.dpi / 160));
		_dragDistanceThreshold = _dragThreshold + 10;
	}

	private void Update() {

		if (_lockList.Count  > 0) {
			return;
		}

		if (_raycastCamera == null) {
			return;
		}

		ItemVisualBase fokusVisual = null;
		InteractionItemRegister focusedItemRegister = null;

		if (InputHelper.TouchCount == 0) {
			return;
		}

		var touch = InputHelper.GetTouch(0);

		_isPointerOverUi = EventSystem.current.IsPointerOverGameObject(touch.fingerId);

		if (_isPointerOverUi == false && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {

			if (_mouseUpRequired) {
				return;
			}

			CheckDrag(touch);

			var ray = _raycastCamera.ScreenPointToRay(touch.position);
			RaycastHit hitInfo;

			Collider col = null;
			if (Physics.Raycast(ray, out hitInfo)) {
				if (hitInfo.collider != null) {
					col = hitInfo.collider;
				}
			}

			if (col != null) {
				for (int i = 0; i < intereactionItemList.Count; i++) {
					fokusVisual = intereactionItemList[i].GetVisualColliders(col);
					if (fokusVisual == null) {
						continue;
					}
					
				    focusedItemRegister = intereactionItemList[i];
				    focusedItemRegister.lastActiveVisual = fokusVisual;
					break;
				}
			}

			// A new contact, or a touch that began on empty space reaching an item: it starts
			// tracking the focused register (possibly none) and fires press-down if there is one.
			if (CurrentActive == null) {
				
				CurrentActive = focusedItemRegister;
				_holdTime = 0f;

				if (CurrentActive != null && CurrentActive.OnPressedDown != null) {
					CurrentActive.OnPressedDown(fokusVisual);
				}

			} else if (CurrentActive == focusedItemRegister) {
				
				if (_holdAborted == false) {
					_holdTime += Time.deltaTime;
					
					// Hold starts once, on the first frame past 0.25 s. On every other frame with
					// the same focus, press-down fires again until a hold is aborted, even during
					// a hold.
					if (_holdTime > 0.25f && _holdStarted == false) {
						_holdStarted = true;
						if (CurrentActive.OnHoldStart != null) {
							CurrentActive.OnHoldStart(CurrentActive.lastActiveVisual);
						}
					} else {
						if (CurrentActive.OnPressedDown != null) {
							CurrentActive.OnPressedDown(CurrentActive.lastActiveVisual);
						}
					}

					if (_holdStarted) {
						//only call onhold while no drag is detected
						if (_dragDetected == false) {
							if (CurrentActive.OnHold != null) {
								CurrentActive.OnHold(CurrentActive.lastActiveVisual);
							}
						} else {
							//if a drag is detected while holding, abort the hold.
							_holdStarted = false;
							_holdTime = 0f;
							_holdAborted = true;
							_dragDistanceOnHold = 0;
							if (CurrentActive.OnHoldAborted != null) {
								CurrentActive.OnHoldAborted(CurrentActive.lastActiveVisual);
							}
						}
					}
				}
			} else {

				// Focus moved to another register or to nothing: the old one gets hold end or
				// focus lost with a null visual, and the touch is spent until release.
				if (_holdStarted) {
					if (CurrentActive.OnHoldEnd != null) {
						CurrentActive.OnHoldEnd(null);
					}
				} else {
					if (CurrentActive.OnFocusLost != null) {
						CurrentActive.OnFocusLost(null);
					}
				}
				
				_holdStarted = false;
				_holdTime = 0f;
				_dragDistanceOnHold = 0;
				_mouseUpRequired = true;
				CurrentActive = focusedItemRegister;
			}
		}
		
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			if (CurrentActive != null) {
				if (_holdStarted && !_holdAborted) {

					if (CurrentActive.OnHoldEnd != null) {
						CurrentActive.OnHoldEnd(CurrentActive.lastActiveVisual);
					}

				} else {
					// A press needs no aborted hold, no focus change, no UI under the finger and
					// no drag on the last tracked frame, because CheckDrag does not run on the
					// release frame.
					if (_holdAborted == false && _mouseUpRequired == false && _isPointerOverUi == false && CurrentActive.OnPressed != null && _dragDetected == false) {

						CurrentActive.OnPressed(CurrentActive.lastActiveVisual);
						if (interactionSignal != null) {
							interactionSignal(new ItemInteractionData() { itemRegister = CurrentActive });
						}
					}
				}
				CurrentActive = null;
			}

			_holdStarted = false;
			_holdTime = 0f;
			_holdAborted = false;
			_dragDetected = false;
			_mouseUpRequired = false;
			_dragDistanceOnHold = 0;
			_pastDragPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Zero means no sample yet. Drag is judged per frame, so a slow frame clears it, but during a
	/// hold the summed distance also counts: with thresholds 5 and 15, moves of 4 px reach 16 on
	/// the fourth frame and abort the hold.
	/// </summary>
	private void CheckDrag(Touch touch) {
		if (_pastDragPosition == Vector3.zero) {
			_pastDragPosition = touch.position;
		} else {
			var dist = Mathf.Abs(Vector3.Distance(touch.position, _pastDragPosition));
			_pastDragPosition = touch.position;
			if (dist > _dragThreshold) {
				_dragDetected = true;
			} else {
				_dragDetected = false;
			}

			if (_holdStarted) {
				_dragDistanceOnHold += dist;
				if (_dragDistanceOnHold > _dragDistanceThreshold) {
					_dragDetected = true;
				}
			}
		}
	}
	
	public void Register(InteractionItemRegister register) {
		if (intereactionItemList.Contains(register) == false) {
			intereactionItemList.Add(register);
		}
	}
	
	public void UnRegister(GameObject registeredObject) {
	}

    public void DisableInteraction(string lockKey) {
        if (_lockList.Contains(lockKey) == false) {
            _lockList.Add(lockKey);
        }
    }

    public void EnableInteraction(string lockKey) {
        _lockList.Remove(lockKey);
    }
}
