using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Counts the number shown by a text mesh up (or down) to a new value over a short time.
/// </summary>
public static class TextUtilities
{
	private class Counter
	{
		public float Value;
		public float Target;
		public Coroutine Routine;
		public int LastFrame;
	}

	private static readonly Dictionary<tk2dTextMesh, Counter> _counters = new Dictionary<tk2dTextMesh, Counter>();

	/// <summary>
	/// Starts from the number last shown. Asking again for the target already being counted to
	/// (or reached) changes nothing, so the call may be made every frame.
	/// </summary>
	public static void IncrementNumbers(tk2dTextMesh text, float target, float time = 0.5f, string prefix = "", string format = "0", string suffix = "")
	{
		Counter counter;
		if (!_counters.TryGetValue(text, out counter))
		{
			counter = new Counter { Value = ReadShownNumber(text.text, prefix, suffix), Target = float.NaN };
			_counters[text] = counter;
		}

		// A routine that has not stepped since the last frame was stopped with its object.
		bool running = counter.Routine != null && Time.frameCount - counter.LastFrame <= 1;
		if (counter.Target == target && (running || counter.Routine == null))
			return;

		if (running)
			text.StopCoroutine(counter.Routine);
		counter.Routine = null;
		counter.Target = target;

		if (time <= 0f || !text.gameObject.activeInHierarchy)
		{
			counter.Value = target;
			text.text = prefix + target.ToString(format, CultureInfo.InvariantCulture) + suffix;
			return;
		}

		counter.LastFrame = Time.frameCount;
		counter.Routine = text.StartCoroutine(Count(text, counter, time, prefix, format, suffix));
	}

	/// <summary>
	/// Stops a count on the text where it is; the next count starts from the number then shown.
	/// </summary>
	public static void CancelIncrementNumbers(tk2dTextMesh text)
	{
		Counter counter;
		if (!_counters.TryGetValue(text, out counter))
			return;

		if (counter.Routine != null)
			text.StopCoroutine(counter.Routine);
		_counters.Remove(text);
	}

	private static IEnumerator Count(tk2dTextMesh text, Counter counter, float time, string prefix, string format, string suffix)
	{
		float start = counter.Value;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.unscaledDeltaTime;
			counter.Value = Mathf.Lerp(start, counter.Target, elapsed / time);
			counter.LastFrame = Time.frameCount;
			text.text = prefix + counter.Value.ToString(format, CultureInfo.InvariantCulture) + suffix;
			yield return null;
		}
		counter.Routine = null;
	}

	private static float ReadShownNumber(string shown, string prefix, string suffix)
	{
		if (shown == null)
			return 0f;
		if (!string.IsNullOrEmpty(prefix) && shown.StartsWith(prefix))
			shown = shown.Substring(prefix.Length);
		if (!string.IsNullOrEmpty(suffix) && shown.EndsWith(suffix))
			shown = shown.Substring(0, shown.Length - suffix.Length);

		float value;
		return float.TryParse(shown.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}
}
