/*
 * Wheel driven in FixedUpdate through the phases Idle, SpeedUp, ConstantSpeed and SlowDown. Spin
 * enables the component and accelerates it to MaxSpeed. A Stop during SpeedUp is deferred until
 * ConstantSpeed is reached. From ConstantSpeed it computes a constant deceleration that brings the
 * wheel to rest near the target. When speed falls below zero, the wheel disables itself, plays the
 * bulb win animation and calls the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpinWheel : MonoBehaviour
{
	private enum Phase
	{
		Idle,
		SpeedUp,
		ConstantSpeed,
		SlowDown
	}

	[SerializeField] private float MaxSpeed = 180;
	[SerializeField] private float SpeedUpDuration = 1.5f;
	[SerializeField] private Sprite JackpotSprite;
	[SerializeField] private Animator BulpAnimator;
	[SerializeField] private float MinimumSlowDownDuration = 3.5f;

	private float _speed;
	private float _acceleration;
	private Action _onComplete;
	private float _targetRotation;
	private float _slowDownDuration;
	private bool _stopOnConstantSpeed;
	private Phase _phase;

	public void Spin(float targetRotation, Action onComplete = null)
	{
		// Speed is in degrees per second. For example, 180 / 1.5 = 120, so full speed is reached
		// after 1.5 s.
		_acceleration = MaxSpeed / SpeedUpDuration;
		this._onComplete = onComplete;
		_phase = Phase.SpeedUp;
		_targetRotation = targetRotation;
		this.enabled = true;
	}

	public void Stop()
	{
		if (_phase == Phase.SpeedUp)
		{
			_stopOnConstantSpeed = true;
		}
		else if (_phase == Phase.ConstantSpeed)
		{
			_phase = Phase.SlowDown;
			float offsetRotation = transform.eulerAngles.z - _targetRotation;
			offsetRotation += UnityEngine.Random.Range(-10, 10);
			// Uniform deceleration covers d = v * t / 2, so t = 2d / v, and whole turns are added
			// until t reaches the minimum. With speed 180 and offset 100, one pass gives 460, and
			// t = 2 * 460 / 180 ≈ 5.1 s.
			while (_slowDownDuration < MinimumSlowDownDuration)
			{
				offsetRotation += 360f;
				_slowDownDuration = 2 * offsetRotation / _speed;
			}

			// Brings the speed to zero after _slowDownDuration, e.g. -180 / 5.1 ≈ -35.2.
			_acceleration = -_speed / _slowDownDuration;
		}
		else
		{
			Debug.LogError("Unexpected stop command on spin.");
		}
	}

	private void FixedUpdate()
	{
		transform.Rotate(Vector3.back, _speed * Time.fixedDeltaTime);
		_speed += _acceleration * Time.fixedDeltaTime;
		if (_phase == Phase.SpeedUp && _speed > MaxSpeed)
		{
			_speed = MaxSpeed;
			_phase = Phase.ConstantSpeed;
			_acceleration = 0;
		}
		else if (_phase == Phase.ConstantSpeed && _stopOnConstantSpeed)
		{
			Stop();
		}
		else if (_phase == Phase.SlowDown && _speed < 0)
		{
			_phase = Phase.Idle;
			this.enabled = false;
			BulpAnimator.Play("BulbLights_Win");
			if (_onComplete != null)
				_onComplete();
		}
	}

	public Sprite GetJackpotSprite()
	{
		return JackpotSprite;
	}
}
