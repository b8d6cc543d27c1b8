// Stand-in for UnityEngine's Screen and Resolution: the screen size the host sets (default 1280x720).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height, refreshRate;

		public override string ToString() => string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
	}

	public static class Screen
	{
		// HOST API: settable.
		public static int width = 1280;
		public static int height = 720;

		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
	}
}
