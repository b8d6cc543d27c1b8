// Stand-in for the LeanTween tweening library: tweens of position, scale and z rotation, advanced each frame by a hidden object, ending exactly at their target.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeOutCubic,
	easeOutSine,
	easeInOutSine,
	easeInElastic,
}

/// <summary>One running tween; its setters return it so calls can be chained.</summary>
public class LTDescr
{
	internal GameObject gameObject;
	internal bool done;

	readonly float _time;
	readonly Vector3 _from, _to;
	readonly Action<Vector3> _apply;
	LeanTweenType _ease = LeanTweenType.linear;
	bool _pingPong;
	int? _count;
	bool _unscaled;
	Action _onComplete;
	float _passed;
	int _leg;

	internal LTDescr(GameObject go, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		gameObject = go;
		_from = from;
		_to = to;
		_time = time;
		_apply = apply;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		_ease = easeType;
		return this;
	}

	/// <summary>Follows unscaled time, so the tween runs while the game is paused.</summary>
	public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
	{
		_unscaled = useUnScaledTime;
		return this;
	}

	/// <summary>Plays the tween this many times (-1: for ever); with ping-pong, this many round trips.</summary>
	public LTDescr setRepeat(int repeat)
	{
		_count = repeat;
		return this;
	}

	/// <summary>Goes to the target and back again; for ever unless a repeat count is set.</summary>
	public LTDescr setLoopPingPong()
	{
		_pingPong = true;
		return this;
	}

	/// <summary>Goes to the target and back this many times (-1: for ever).</summary>
	public LTDescr setLoopPingPong(int loops)
	{
		_pingPong = true;
		_count = loops;
		return this;
	}

	/// <summary>Runs when the tween reaches its end (not when it is cancelled).</summary>
	public LTDescr setOnComplete(Action onComplete)
	{
		_onComplete = onComplete;
		return this;
	}

	/// <summary>Stops the tween where it is.</summary>
	public void cancel()
	{
		done = true;
	}

	internal void Step()
	{
		_passed += _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;

		// Legs: one per play, two per ping-pong round trip; -1 means for ever.
		int count = _count ?? (_pingPong ? -1 : 1);
		int legs = count < 0 ? -1 : Mathf.Max(1, count) * (_pingPong ? 2 : 1);

		while (_passed >= _time)
		{
			_leg++;
			if (legs >= 0 && _leg >= legs)
			{
				done = true;
				_apply(_pingPong ? _from : _to);
				if (_onComplete != null)
					_onComplete();
				return;
			}
			if (_time <= 0f)
			{
				_passed = 0f;
				break;
			}
			_passed -= _time;
		}

		float p = _time > 0f ? _passed / _time : 0f;
		if (_pingPong && _leg % 2 == 1)
			p = 1f - p;
		_apply(_from + (_to - _from) * Ease(_ease, p));
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case LeanTweenType.easeInElastic:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				return -(float)Math.Pow(2, 10 * t - 10) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
			default:
				return t;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> _tweens = new List<LTDescr>();
	static LeanTweenRunner _runner;

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, t.position, to, time, v => t.position = v);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, t.localPosition, to, time, v => t.localPosition = v);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, new Vector3(t.localPosition.x, 0, 0), new Vector3(to, 0, 0), time,
			v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, new Vector3(t.localPosition.y, 0, 0), new Vector3(to, 0, 0), time,
			v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, t.localScale, to, time, v => t.localScale = v);
	}

	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, new Vector3(t.localScale.x, 0, 0), new Vector3(to, 0, 0), time,
			v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z));
	}

	/// <summary>Turns the local z angle (degrees) from its current value straight to the target.</summary>
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 e = t.localRotation.eulerAngles;
		return Add(gameObject, new Vector3(e.z, 0, 0), new Vector3(to, 0, 0), time,
			v => t.localRotation = Quaternion.Euler(e.x, e.y, v.x));
	}

	public static bool isTweening(GameObject gameObject)
	{
		return _tweens.Exists(d => !d.done && d.gameObject == gameObject);
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in _tweens)
			if (d.gameObject == gameObject)
				d.done = true;
	}

	static LTDescr Add(GameObject go, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		if (_runner == null)
		{
			// A new runner (first use, or the old one was destroyed with its world) starts clean.
			_tweens.Clear();
			GameObject host = new GameObject("LeanTween");
			host.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(host);
			_runner = host.AddComponent<LeanTweenRunner>();
		}
		LTDescr d = new LTDescr(go, from, to, time, apply);
		_tweens.Add(d);
		return d;
	}

	/// <summary>Advances every tween by one frame; tweens of destroyed objects are dropped.</summary>
	internal static void Tick()
	{
		foreach (LTDescr d in _tweens.ToArray())
		{
			if (d.gameObject == null)
				d.done = true;
			if (!d.done)
				d.Step();
		}
		_tweens.RemoveAll(d => d.done);
	}
}

/// <summary>The hidden object's behaviour that drives LeanTween from the frame loop.</summary>
public class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Tick();
	}
}
