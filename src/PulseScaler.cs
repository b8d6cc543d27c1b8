/*
 * While enabled, ping-pongs scale between MinScale and MaxScale endlessly with LeanTween, starting
 * at the end of the enabling frame; disabling stops a pending start and the tween.
 */
using UnityEngine;
using System.Collections;

public class PulseScaler : MonoBehaviour {
	public bool IgnoreUnityTimeScale;
	public LeanTweenType TweenType = LeanTweenType.linear;
	public Vector3 MinScale = new Vector3(1f, 1f, 1f);
	public Vector3 MaxScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Used as the LeanTween duration of each leg between the two scales.
	/// </summary>
	public float Time = 1f;

	void OnEnable() {
		StartCoroutine(StartTweening());
	}

	IEnumerator StartTweening() {
		yield return new WaitForEndOfFrame();
		transform.SetScale(MinScale);
		LeanTween.scale(gameObject, MaxScale, Time).setEase(TweenType).setRepeat(-1).setLoopPingPong().setIgnoreTimeScale(IgnoreUnityTimeScale); 
	}

	void OnDisable() {
		StopAllCoroutines();

		if (LeanTween.isTweening(gameObject))
			LeanTween.cancel(gameObject);
	}
}
