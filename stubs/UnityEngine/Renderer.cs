// Stand-in for UnityEngine's Renderer and TrailRenderer: enabled, sorting, materials, bounds and isVisible.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// HOST API: the unscaled size of what is drawn (world units); bounds scale it by lossyScale.
		public Vector3 size = Vector3.one;

		Material _material;
		public Material sharedMaterial { get { return _material ?? (_material = new Material()); } set { _material = value; } }
		public Material material { get { return sharedMaterial; } set { _material = value; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		// Drawn (enabled, on an active object) and meeting the main camera's view in x and y.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Camera cam = Camera.main;
				if (cam == null) return false;
				Bounds view = cam.ViewBounds(), b = bounds;
				return b.min.x <= view.max.x && b.max.x >= view.min.x && b.min.y <= view.max.y && b.max.y >= view.min.y;
			}
		}
	}

	public class TrailRenderer : Renderer { }
}
