/*
 * Level record whose fly entries can be copied with offsets and whose IDs are normalised after
 * loading.
 */
using System;

public class LevelData
{
	public class FlyData
	{
		public string ID;
		public float Altitude;
		public float SpawnTime;

		/// <summary>
		/// Adds the offsets to altitude and spawn time and carries the ID over unchanged.
		/// </summary>
		public FlyData Copy(float positionOffset = 0f, float delayOffset = 0f)
		{
			return new FlyData {
				SpawnTime = SpawnTime + delayOffset,
				ID = ID,
				Altitude = Altitude + positionOffset
			};
		}
	}

	public string ID;
	public FlyData[] Flies;

	/// <summary>
	/// Turns a null fly array into an empty one, then swaps the parts of two-part IDs not starting
	/// with "fly", so "red_fly" becomes "fly_red".
	/// </summary>
	public void EnsureDataCorrectness()
	{
		if (Flies == null) {
			Flies = new FlyData[0];
		}
		for (int i = 0; i < Flies.Length; i++) {
			string[] pair = Flies[i].ID.Split('_');
			if (pair.Length != 2 || pair[0] == "fly") {
				continue;
			}
			Flies[i].ID = pair[1] + "_" + pair[0];
		}
	}
}
