// Stand-in for UnityEngine's LayerMask: a layer bit mask with int conversions and a layer-name table.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] __names = new string[32];

		static LayerMask()
		{
			__names[0] = "Default"; __names[1] = "TransparentFX"; __names[2] = "Ignore Raycast";
			__names[4] = "Water"; __names[5] = "UI";
		}

		int _mask;

		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask m) => m._mask;
		public static implicit operator LayerMask(int i) => new LayerMask { _mask = i };

		// HOST API: names a layer, as the project's tag manager would.
		public static void SetLayerName(int layer, string name) { __names[layer] = name; }

		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? __names[layer] ?? "" : "";

		public static int NameToLayer(string name)
		{
			for (int i = 0; i < 32; i++)
			{
				if (__names[i] == name) return i;
			}
			return -1;
		}

		// Unknown names add nothing.
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
