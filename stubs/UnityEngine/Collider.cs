// Stand-in for UnityEngine's 3D Collider and BoxCollider: state only (UI hit areas; no 3D physics).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}
