/*
 * Keeps this object at a target's position plus Offset, applied in LateUpdate after Update
 * movement.
 */
using UnityEngine;

public class TransformFollower : MonoBehaviour {
	public Transform TargetTransform;
	public Vector3 Offset;

	public void StartToFollow(Transform targetTransform, Vector3 offset) {
		TargetTransform = targetTransform;
		Offset = offset;
		// Snaps at once rather than waiting for the next LateUpdate.
		transform.position = TargetTransform.position + Offset;
	}

	public void Clear() {
		TargetTransform = null;
		Offset = Vector3.zero;
	}

	void LateUpdate() {
		if (TargetTransform != null)
			transform.position = TargetTransform.position + Offset;
	}
}
