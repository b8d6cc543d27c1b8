// Stand-in for UnityEngine's Physics2D and RaycastHit2D: overlap and cast queries over active colliders by
// layer mask, and OnTriggerEnter2D when two colliders (one a trigger) start to overlap. No dynamics.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		static List<Collider2D> Find(int mask, Shape2D area) =>
			Object.FindObjectsOfType<Collider2D>().Where(c => c.Usable(mask) && c.GetShape().Overlaps(area)).ToList();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
			Find(layerMask, Shape2D.Circle(point, radius)).FirstOrDefault();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
			Find(layerMask, Shape2D.Circle(point, radius)).ToArray();

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask) =>
			Fill(Find(layerMask, Shape2D.Circle(point, radius)), results);

		public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask) =>
			Fill(Find(layerMask, Shape2D.Area(pointA, pointB)), results);

		static int Fill(List<Collider2D> found, Collider2D[] results)
		{
			int n = System.Math.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = found[i];
			return n;
		}

		// Sweeps a circle along direction; hits nearest first.
		public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.Usable(layerMask)) continue;
				float t = c.GetShape().Cast(origin, radius, dir, distance);
				if (t >= 0f) hits.Add(new RaycastHit2D { collider = c, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}

		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
				ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
			public int GetHashCode((Collider2D, Collider2D) p) =>
				RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
		}

		static HashSet<(Collider2D, Collider2D)> __touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

		// Called once a frame: OnTriggerEnter2D(other) goes to both objects of each pair, one of them a
		// trigger, that overlaps now and did not on the previous step. Colliders on one object ignore
		// each other.
		internal static void Step()
		{
			// Trigger pairs are found here without any Rigidbody2D, which Unity requires on one of
			// the two objects, and only OnTriggerEnter2D is ever sent; Unity also sends
			// OnTriggerStay2D and OnTriggerExit2D, and OnCollisionEnter2D for non-trigger
			// contacts.
			Collider2D[] all = Object.FindObjectsOfType<Collider2D>().Where(c => c.Usable(~0)).ToArray();
			Shape2D[] shapes = all.Select(c => c.GetShape()).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (RuntimeHelpers.GetHashCode(a) > RuntimeHelpers.GetHashCode(b)) (a, b) = (b, a);
					if (!shapes[i].Overlaps(shapes[j])) continue;
					now.Add((a, b));
					if (!__touching.Contains((a, b))) entered.Add((a, b));
				}
			}
			__touching = now;
			foreach (var (a, b) in entered)
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
