// Stand-in for UnityEngine's Random: Range (int: max excluded, float: max included), value, unit circle/sphere.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random __rng = new System.Random();

		static float Next01() { lock (__rng) return (float)__rng.NextDouble(); }

		// 0..1, both ends included.
		public static float value
		{
			get { lock (__rng) return (float)(__rng.Next(0, 16777217) / 16777216.0); }
		}

		public static float Range(float min, float max) => min + (max - min) * value;

		// max excluded; equal bounds give min, reversed bounds give max+1..min.
		public static int Range(int min, int max)
		{
			if (max == min) return min;
			lock (__rng) return max > min ? __rng.Next(min, max) : __rng.Next(max + 1, min + 1);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Next01() * 2f * Mathf.PI, r = Mathf.Sqrt(Next01());
				return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = new Vector3(Next01() * 2f - 1f, Next01() * 2f - 1f, Next01() * 2f - 1f);
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
