using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The game's helpers on engine and collection types, seen from every file.
/// </summary>
public static class ExtensionMethods
{
	/// <summary>
	/// Turns about z so that the transform's right axis points at the target.
	/// </summary>
	public static void LookAt2D(this Transform transform, Vector3 target)
	{
		Vector3 direction = target - transform.position;
		transform.Set2DAngle(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
	}

	public static void LookAt2D(this Transform transform, Transform target)
	{
		transform.LookAt2D(target.position);
	}

	public static void Rotate2D(this Transform transform, float degrees)
	{
		transform.Rotate(0f, 0f, degrees);
	}

	/// <summary>
	/// Sets the angle about z, in degrees.
	/// </summary>
	public static void Set2DAngle(this Transform transform, float degrees)
	{
		transform.rotation = Quaternion.Euler(0f, 0f, degrees);
	}

	public static void SetActive(this Transform transform, bool active)
	{
		transform.gameObject.SetActive(active);
	}

	public static void SetScale(this Transform transform, Vector3 scale)
	{
		transform.localScale = scale;
	}

	public static void SetScaleX(this Transform transform, float x)
	{
		Vector3 scale = transform.localScale;
		scale.x = x;
		transform.localScale = scale;
	}

	/// <summary>
	/// The direct children, in order.
	/// </summary>
	public static List<Transform> GetChildren(this Transform transform)
	{
		var children = new List<Transform>(transform.childCount);
		for (int i = 0; i < transform.childCount; i++)
			children.Add(transform.GetChild(i));
		return children;
	}

	public static List<GameObject> GetChildren(this GameObject gameObject)
	{
		var children = new List<GameObject>();
		foreach (Transform child in gameObject.transform.GetChildren())
			children.Add(child.gameObject);
		return children;
	}

	private static readonly ConditionalWeakTable<tk2dBaseSprite, StrongBox<int>> _baseSortingOrders = new ConditionalWeakTable<tk2dBaseSprite, StrongBox<int>>();

	/// <summary>
	/// Draws every sprite of the object and its children the given number of layers above the
	/// order it had when first seen here, so a pooled object reused with another offset does not
	/// add up offsets.
	/// </summary>
	public static void SetRelativeSpriteLayer(this GameObject gameObject, int offset)
	{
		foreach (tk2dBaseSprite sprite in gameObject.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			StrongBox<int> baseOrder = _baseSortingOrders.GetValue(sprite, s => new StrongBox<int>(s.SortingOrder));
			sprite.SortingOrder = baseOrder.Value + offset;
		}
	}

	/// <summary>
	/// The width of one screen pixel in world units.
	/// </summary>
	public static float UnitsPerPixel(this Camera camera)
	{
		return (camera.ScreenToWorldPoint(new Vector3(1f, 0f, 0f)) - camera.ScreenToWorldPoint(Vector3.zero)).x;
	}

	/// <summary>
	/// A random index of the array, -1 when it is empty.
	/// </summary>
	public static int GetRndIndex<T>(this T[] array)
	{
		return array.Length == 0 ? -1 : UnityEngine.Random.Range(0, array.Length);
	}

	public static T GetRandom<T>(this T[] array)
	{
		return array.Length == 0 ? default(T) : array[UnityEngine.Random.Range(0, array.Length)];
	}

	public static T GetRandom<T>(this List<T> list)
	{
		return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static void AddArray<T>(this List<T> list, T[] items)
	{
		list.AddRange(items);
	}

	/// <summary>
	/// Adds the amount to the key's count, a missing key counting as 0.
	/// </summary>
	public static void AddOrIncrement<K>(this IDictionary<K, int> dictionary, K key, int amount)
	{
		int count;
		dictionary.TryGetValue(key, out count);
		dictionary[key] = count + amount;
	}

	/// <summary>
	/// A triangle wave of the given frequency: 0 at each whole period, 1 halfway.
	/// </summary>
	public static float TriangleWave(this float time, float frequency)
	{
		float phase = time * frequency;
		phase -= (float)Math.Floor(phase);
		return 1f - Mathf.Abs(2f * phase - 1f);
	}

	/// <summary>
	/// Upper-cases the first letter of each word.
	/// </summary>
	public static string ToCapitalize(this string text)
	{
		return Localizator.Format(text, Localizator.FormattingStyle.CAPITALIZE);
	}
}
