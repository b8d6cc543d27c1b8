using System;
using UnityEngine;

/// <summary>
/// Fades the colour of the sprite on its object from one colour to another. With FadeOutOnEnable
/// set, each enable starts a fade out that waits FadeDelay and lasts FadeTime, both read in the
/// first frame so they may be set just after the object is enabled.
/// </summary>
public class SpriteFader : MonoBehaviour
{
	public float FadeTime = 1f;
	public float FadeDelay;
	public bool FadeOutOnEnable;

	private tk2dBaseSprite _sprite;
	private Color _color = Color.white;
	private Color _from;
	private Color _to;
	private float _time;
	private float _delay;
	private float _elapsed;
	private bool _unscaledTime;
	private bool _fadeOutPending;
	private Action _onDone;

	public bool IsFading { get; private set; }

	private Color CurrentColor
	{
		get { return _sprite != null ? _sprite.color : _color; }
	}

	private void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
	}

	private void OnEnable()
	{
		_fadeOutPending = FadeOutOnEnable;
	}

	/// <summary>
	/// Fades from one colour to the other after the delay, in unscaled time (so it runs while the
	/// game is paused) unless told otherwise. Without setFromColor the fade starts from the
	/// current colour. onDone runs when the fade ends; a new fade replaces one still running.
	/// </summary>
	public void Fade(Color from, Color to, float time, float delay = 0f, bool unscaledTime = true, bool setFromColor = true, Action onDone = null)
	{
		_from = setFromColor ? from : CurrentColor;
		_to = to;
		_time = time;
		_delay = delay;
		_elapsed = 0f;
		_unscaledTime = unscaledTime;
		_onDone = onDone;
		_fadeOutPending = false;
		IsFading = true;

		if (setFromColor)
			SetColor(_from);
	}

	/// <summary>
	/// Fades the current colour to transparent in game time.
	/// </summary>
	public void FadeOut(float time, float delay)
	{
		FadeTime = time;
		FadeDelay = delay;
		Color clear = CurrentColor;
		clear.a = 0f;
		Fade(CurrentColor, clear, time, delay, false, false);
	}

	private void Update()
	{
		if (_fadeOutPending)
			FadeOut(FadeTime, FadeDelay);

		if (!IsFading)
			return;

		_elapsed += _unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		float progress = _time <= 0f ? 1f : (_elapsed - _delay) / _time;
		if (_elapsed < _delay)
			return;

		SetColor(Color.Lerp(_from, _to, progress));
		if (progress >= 1f)
		{
			IsFading = false;
			Action onDone = _onDone;
			_onDone = null;
			if (onDone != null)
				onDone();
		}
	}

	private void SetColor(Color color)
	{
		_color = color;
		if (_sprite != null)
			_sprite.color = color;
	}
}
