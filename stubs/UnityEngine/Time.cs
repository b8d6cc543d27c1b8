// Stand-in for UnityEngine's Time: fixed frame steps driven by EngineHost; deltaTime = unscaledDeltaTime * timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeExact, unscaledExact, levelLoadTime;

		public static float time => (float)timeExact;
		public static float unscaledTime => (float)unscaledExact;
		// Simulated: the unscaled clock of the frame loop, so runs are repeatable.
		public static float realtimeSinceStartup => (float)unscaledExact;
		public static float timeSinceLevelLoad => (float)(timeExact - levelLoadTime);
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			unscaledExact += step;
			timeExact += deltaTime;
		}

		internal static void Reset()
		{
			timeExact = unscaledExact = levelLoadTime = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
