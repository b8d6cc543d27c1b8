/*
 * While enabled, snaps to Start and then ping-pongs the local position to End and back endlessly
 * with LeanTween.
 */
using UnityEngine;

public class PulseMover : MonoBehaviour {
	public LeanTweenType TweenType;
	public Vector3 Start;
	public Vector3 End;
	/// <summary>
	/// Passed as the tween duration, so larger values give slower pulses.
	/// </summary>
	public float Speed = 1f;
	public bool IgnoreTimeScale = true;

	void OnEnable()
	{
		transform.localPosition = Start;
		LeanTween.moveLocal(gameObject, End, Speed)
			.setLoopPingPong()
			.setEase(TweenType)
			.setRepeat(-1)
			.setIgnoreTimeScale(IgnoreTimeScale);
	}

	void OnDisable() {
		LeanTween.cancel(gameObject);
	}
}
