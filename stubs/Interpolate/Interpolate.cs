// Stand-in for the Interpolate easing script (Unify community wiki): Ease(EaseType) gives the easing function of each type.
using System;

public class Interpolate
{
	/// <summary>The value at elapsedTime of a move from start by distance that lasts duration.</summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	/// <summary>Kinds of easing; the numbers are those the data files may use, so the order is fixed.</summary>
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
	}

	public static Function Ease(EaseType type)
	{
		Func<double, double> curve = Curve(type);
		return (start, distance, elapsedTime, duration) =>
		{
			// Past the end (or with no duration) the move is complete; before the start it has not begun.
			double t = duration <= 0f ? 1.0 : Math.Min(1.0, Math.Max(0.0, elapsedTime / (double)duration));
			return start + distance * (float)curve(t);
		};
	}

	/// <summary>Progress 0..1 mapped to eased progress, 0 at 0 and 1 at 1.</summary>
	static Func<double, double> Curve(EaseType type)
	{
		switch (type)
		{
			case EaseType.EaseInQuad:     return t => t * t;
			case EaseType.EaseOutQuad:    return t => 1 - Math.Pow(1 - t, 2);
			case EaseType.EaseInOutQuad:  return t => InOut(t, 2);
			case EaseType.EaseInCubic:    return t => Math.Pow(t, 3);
			case EaseType.EaseOutCubic:   return t => 1 - Math.Pow(1 - t, 3);
			case EaseType.EaseInOutCubic: return t => InOut(t, 3);
			case EaseType.EaseInQuart:    return t => Math.Pow(t, 4);
			case EaseType.EaseOutQuart:   return t => 1 - Math.Pow(1 - t, 4);
			case EaseType.EaseInOutQuart: return t => InOut(t, 4);
			case EaseType.EaseInQuint:    return t => Math.Pow(t, 5);
			case EaseType.EaseOutQuint:   return t => 1 - Math.Pow(1 - t, 5);
			case EaseType.EaseInOutQuint: return t => InOut(t, 5);
			case EaseType.EaseInSine:     return t => 1 - Math.Cos(t * Math.PI / 2);
			case EaseType.EaseOutSine:    return t => Math.Sin(t * Math.PI / 2);
			case EaseType.EaseInOutSine:  return t => (1 - Math.Cos(Math.PI * t)) / 2;
			case EaseType.EaseInExpo:     return t => t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1));
			case EaseType.EaseOutExpo:    return t => t >= 1 ? 1 : 1 - Math.Pow(2, -10 * t);
			case EaseType.EaseInOutExpo:
				return t => t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2;
			case EaseType.EaseInCirc:     return t => 1 - Math.Sqrt(1 - t * t);
			case EaseType.EaseOutCirc:    return t => Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.EaseInOutCirc:
				return t => t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2;
			default:                      return t => t;
		}
	}

	/// <summary>Power-n ease in for the first half, ease out for the second.</summary>
	static double InOut(double t, int n)
	{
		return t < 0.5 ? Math.Pow(2, n - 1) * Math.Pow(t, n) : 1 - Math.Pow(-2 * t + 2, n) / 2;
	}
}
