// Stand-in for UnityEngine's Camera: orthographic view with Screen/Viewport/World conversions, main and allCameras.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		float? _aspect;

		// Screen width over height unless set.
		public float aspect
		{
			get { return _aspect ?? (float)pixelWidth / pixelHeight; }
			set { _aspect = value; }
		}
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		static Camera __main;
		static int __mainFrame = -1;

		// The first enabled camera tagged MainCamera (found once per frame while it stays valid).
		public static Camera main
		{
			get
			{
				if (__mainFrame != Time.frameCount || !IsMain(__main))
				{
					__main = Object.FindObjectsOfType<Camera>().FirstOrDefault(IsMain);
					__mainFrame = Time.frameCount;
				}
				return __main;
			}
		}

		static bool IsMain(Camera c) => c != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera";

		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

		// Viewport (0..1 across the view, z = distance in front) to world and back.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var local = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) =>
			ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		// The world rectangle this camera shows, as a flat box.
		internal Bounds ViewBounds()
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(0f, 0f, 0f)), b = ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
			Vector3 c = ViewportToWorldPoint(new Vector3(0f, 1f, 0f)), d = ViewportToWorldPoint(new Vector3(1f, 0f, 0f));
			var min = new Vector3(Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)), 0f);
			var max = new Vector3(Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x)), Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y)), 0f);
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
