// Stand-in for UnityEngine's Collider2D, CircleCollider2D and BoxCollider2D: world shapes for Physics2D.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		// The world shape: a rectangle (axes ax/ay, half sizes h) grown by radius r. A plain
		// Collider2D is a point at its offset.
		internal virtual Shape2D GetShape() => Shape2D.Circle(transform.TransformPoint(offset), 0f);

		internal bool Usable(int mask) => enabled && gameObject.activeInHierarchy && (mask & (1 << gameObject.layer)) != 0;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D GetShape()
		{
			Vector3 s = transform.lossyScale;
			return Shape2D.Circle(transform.TransformPoint(offset), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape2D GetShape()
		{
			Vector3 s = transform.lossyScale;
			Vector2 ax = ((Vector2)(transform.rotation * Vector3.right)).normalized;
			if (ax == Vector2.zero) ax = Vector2.right;
			return new Shape2D
			{
				c = transform.TransformPoint(offset), ax = ax, ay = new Vector2(-ax.y, ax.x),
				h = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f,
			};
		}
	}

	// A rounded rectangle: centre c, unit axes ax/ay, half sizes h, corner radius r (a circle has h = 0).
	internal struct Shape2D
	{
		public Vector2 c, ax, ay, h;
		public float r;

		public static Shape2D Circle(Vector2 c, float r) => new Shape2D { c = c, ax = Vector2.right, ay = Vector2.up, r = r };
		public static Shape2D Area(Vector2 a, Vector2 b) => new Shape2D
		{
			c = (a + b) * 0.5f, ax = Vector2.right, ay = Vector2.up,
			h = new Vector2(Math.Abs(a.x - b.x) * 0.5f, Math.Abs(a.y - b.y) * 0.5f),
		};

		Vector2 Local(Vector2 p) => new Vector2(Vector2.Dot(p - c, ax), Vector2.Dot(p - c, ay));

		// Distance from p to the shape's edge (negative inside).
		public float Distance(Vector2 p)
		{
			Vector2 q = Local(p);
			Vector2 k = new Vector2(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y));
			return (q - k).magnitude - r;
		}

		public bool Overlaps(Shape2D o)
		{
			if (h == Vector2.zero) return o.Distance(c) <= r;
			if (o.h == Vector2.zero) return Distance(o.c) <= o.r;
			// Two rectangles: separating axis test on both sets of axes.
			foreach (Vector2 axis in new[] { ax, ay, o.ax, o.ay })
			{
				float d = Math.Abs(Vector2.Dot(o.c - c, axis));
				if (d > Reach(axis) + o.Reach(axis) + 1e-6f) return false;
			}
			return true;
		}

		float Reach(Vector2 axis) => Math.Abs(Vector2.Dot(ax, axis)) * h.x + Math.Abs(Vector2.Dot(ay, axis)) * h.y + r;

		// First distance along unit dir at which a circle of radius rad from origin touches the shape,
		// or -1 if not within maxDist.
		public float Cast(Vector2 origin, float rad, Vector2 dir, float maxDist)
		{
			if (Distance(origin) <= rad) return 0f;
			Vector2 p = Local(origin), d = new Vector2(Vector2.Dot(dir, ax), Vector2.Dot(dir, ay));
			float rr = r + rad, best = float.PositiveInfinity;
			best = Math.Min(best, RayBox(p, d, new Vector2(h.x + rr, h.y)));
			best = Math.Min(best, RayBox(p, d, new Vector2(h.x, h.y + rr)));
			for (int i = 0; i < 4; i++)
			{
				best = Math.Min(best, RayCircle(p, d, new Vector2(i < 2 ? h.x : -h.x, i % 2 == 0 ? h.y : -h.y), rr));
			}
			return best <= maxDist ? best : -1f;
		}

		static float RayBox(Vector2 p, Vector2 d, Vector2 e)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float pi = i == 0 ? p.x : p.y, di = i == 0 ? d.x : d.y, ei = i == 0 ? e.x : e.y;
				if (Math.Abs(di) < 1e-9f)
				{
					if (pi < -ei || pi > ei) return float.PositiveInfinity;
					continue;
				}
				float t1 = (-ei - pi) / di, t2 = (ei - pi) / di;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return float.PositiveInfinity;
			}
			return tmin;
		}

		static float RayCircle(Vector2 p, Vector2 d, Vector2 k, float rad)
		{
			Vector2 m = p - k;
			float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - rad * rad;
			if (cc <= 0f) return 0f;
			float disc = b * b - cc;
			if (b > 0f || disc < 0f) return float.PositiveInfinity;
			return -b - (float)Math.Sqrt(disc);
		}
	}
}
