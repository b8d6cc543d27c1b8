// Stand-in for namespaces the game only imports (UnityEngine.Serialization/Assertions, LitJson, SimpleJSON, MiniJSON, WellFired) and UnityEngine.UI's Image type.
// A namespace exists for another assembly's `using` only if it holds a type, hence the internal markers.
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
namespace LitJson { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
namespace MiniJSON { internal static class NamespaceMarker { } }
namespace WellFired { internal static class NamespaceMarker { } }
