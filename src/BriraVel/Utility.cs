using UnityEngine;

namespace BriraVel
{
	/// <summary>
	/// Maths, random and array helpers shared by the game's scripts.
	/// </summary>
	public static class Utility
	{
		public static bool Approximately(float a, float b, float tolerance = 1e-5f)
		{
			return Mathf.Abs(a - b) <= tolerance;
		}

		/// <summary>
		/// The item at the index clamped into the array, so an index past the end gives the last
		/// item (levels one past the top read the top level); default for an empty array.
		/// </summary>
		public static T ArrayGet<T>(this T[] array, int index)
		{
			if (array == null || array.Length == 0)
				return default(T);

			return array[Mathf.Clamp(index, 0, array.Length - 1)];
		}

		/// <summary>
		/// Like ArrayGet, and tells whether the index was outside the array.
		/// </summary>
		public static T ArrayGet<T>(T[] array, int index, out bool outOfRange)
		{
			outOfRange = array == null || index < 0 || index >= array.Length;
			return ArrayGet(array, index);
		}

		public static T ArrayGetRandom<T>(this T[] array)
		{
			return array.GetRandom();
		}

		/// <summary>
		/// Smooth noise in -scale..scale on each axis; the seed picks the path, time moves along it.
		/// </summary>
		public static Vector2 NoiseVector(float seed, float time, float xScale, float yScale, float timeScale)
		{
			float t = time * timeScale;
			float x = Mathf.PerlinNoise(seed, t) * 2f - 1f;
			float y = Mathf.PerlinNoise(seed + 100f, t) * 2f - 1f;
			return new Vector2(x * xScale, y * yScale);
		}

		public static Quaternion RandomRotation()
		{
			return Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
		}

		/// <summary>
		/// A rotation about z between range.x and range.y degrees.
		/// </summary>
		public static Quaternion RandomRotation(Vector2 range)
		{
			return Quaternion.Euler(0f, 0f, Random.Range(range.x, range.y));
		}

		public static float RandomInRange(Vector2 range)
		{
			return Random.Range(range.x, range.y);
		}

		public static Vector2 RandomVectorInBounds(Bounds bounds)
		{
			return new Vector2(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y));
		}

		public static Vector3 ClampVectorToBounds(Vector3 vector, Bounds bounds)
		{
			Vector3 min = bounds.min;
			Vector3 max = bounds.max;
			return new Vector3(Mathf.Clamp(vector.x, min.x, max.x), Mathf.Clamp(vector.y, min.y, max.y), Mathf.Clamp(vector.z, min.z, max.z));
		}

		public static void UpdatePosition(Transform transform, Vector3 position)
		{
			transform.position = position;
		}

		public static void UpdateLocalPosition(Transform transform, Vector3 localPosition)
		{
			transform.localPosition = localPosition;
		}

		/// <summary>
		/// The colour with the given channels replaced.
		/// </summary>
		public static Color CopyColor(this Color color, float? r = null, float? g = null, float? b = null, float? a = null)
		{
			return new Color(r ?? color.r, g ?? color.g, b ?? color.b, a ?? color.a);
		}

		public static void PlayAnimation(tk2dSpriteAnimator animator, string clip)
		{
			if (animator != null && animator.CurrentClipName != clip)
				animator.Play(clip);
		}

		/// <summary>
		/// True when any of the values is null, a destroyed engine object included.
		/// </summary>
		public static bool IsNull(params object[] values)
		{
			foreach (object value in values)
			{
				if (value == null || (value is Object && (Object)value == null))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The bounds of every active renderer under the transform. Outside world space the centre
		/// is taken relative to the transform's position.
		/// </summary>
		public static Bounds CalculateBoundariesByMesh(Transform root, bool worldSpace)
		{
			Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
				return new Bounds(worldSpace ? root.position : Vector3.zero, Vector3.zero);

			Vector3 min = renderers[0].bounds.min;
			Vector3 max = renderers[0].bounds.max;
			for (int i = 1; i < renderers.Length; i++)
			{
				Bounds bounds = renderers[i].bounds;
				min = new Vector3(Mathf.Min(min.x, bounds.min.x), Mathf.Min(min.y, bounds.min.y), Mathf.Min(min.z, bounds.min.z));
				max = new Vector3(Mathf.Max(max.x, bounds.max.x), Mathf.Max(max.y, bounds.max.y), Mathf.Max(max.z, bounds.max.z));
			}

			Vector3 center = (min + max) * 0.5f;
			if (!worldSpace)
				center -= root.position;
			return new Bounds(center, max - min);
		}
	}
}
