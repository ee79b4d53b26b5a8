/*
 * Each frame, moves this object to its Target's position plus Offset, and does nothing while
 * Target is unset.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour {
	public Transform Target;
	public Vector3 Offset;

	Transform _selfTransform;
	protected void Awake() {
		_selfTransform = transform;
	}

	protected void Update () {
		if (Target == null) {
			return;
		}
		_selfTransform.position = Target.position + Offset;
	}
}
