// Stand-in for UnityEngine's Resources: Load(path) returns the asset the host registered for that path (made once, kept as a prefab asset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (!loaded.TryGetValue(path, out var asset) || asset == null)
			{
				if (!registry.TryGetValue(path, out var make)) return null;
				asset = EngineHost.MakeAsset(make);
				loaded[path] = asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
