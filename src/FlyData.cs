/*
 * Per-enemy stat block parsed from Flies.json into a map keyed by fly type. WanderingModifier
 * stays 1 when the JSON leaves it out. CustomData holds untyped extra values.
 */
using System.Collections.Generic;

public class FlyData
{
	public int Health;
	public float WanderingModifier = 1f;

	public float EvasionTreshold;
	public float OverkillTreshold;

	public float Velocity;
	public float VelocityVariance;
	public float SecondaryVelocity;
	public float AlternationInterval;

	public int ScoreValue;
	public float ComboValue;

	public int BeeDamage;
	public int PlayerDamage;

	public int SecondaryDamage;
	public float SecondaryDamageRange;

	public float FireRate;
	public float SpawnRate;
	public int SpawnCount;

	public int Difficulty;

	public Dictionary<string, object> CustomData;
}
