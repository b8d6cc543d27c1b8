using System;
using UnityEngine;

/// <summary>
/// Moves the object from StartTweenPoint to TargetTweenPoint (world positions) in TweenTime
/// seconds after TweenDelay, in unscaled time so it also runs while the game is paused. With
/// PlayOnEnable set, each enable replays the move. OnComplete runs when a move ends.
/// </summary>
public class TransformPositionTweener : MonoBehaviour
{
	public Vector3 StartTweenPoint;
	public Vector3 TargetTweenPoint;
	public float TweenTime = 0.3f;
	public float TweenDelay;
	public bool PlayOnEnable;

	public event Action OnComplete;

	private bool _tweening;
	private float _elapsed;
	private Vector3 _from;

	private void OnEnable()
	{
		if (PlayOnEnable)
			Tween(true);
	}

	/// <summary>
	/// Starts the move; fromStart puts the object at the start point first, otherwise it moves on
	/// from where it is.
	/// </summary>
	public void Tween(bool fromStart)
	{
		if (fromStart)
			ResetPosition();
		_from = transform.position;

		_elapsed = 0f;
		_tweening = true;
	}

	public void StopTween()
	{
		_tweening = false;
	}

	public void ResetPosition()
	{
		transform.position = StartTweenPoint;
	}

	private void Update()
	{
		if (!_tweening)
			return;

		_elapsed += Time.unscaledDeltaTime;
		if (_elapsed < TweenDelay)
			return;

		float progress = TweenTime <= 0f ? 1f : (_elapsed - TweenDelay) / TweenTime;
		transform.position = Vector3.Lerp(_from, TargetTweenPoint, progress);
		if (progress >= 1f)
		{
			_tweening = false;
			if (OnComplete != null)
				OnComplete();
		}
	}
}
