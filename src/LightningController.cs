/*
 * Shows lightning at random intervals. StormRoutine repeatedly runs FlashRoutine and then waits,
 * while FlashRoutine places a random sprite inside SpawnArea, flickers it and fades it out. All
 * waits use real time, so Time.timeScale does not slow the flashes.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class WaitForRealSeconds : CustomYieldInstruction
{
	private float waitTime;
	
	public WaitForRealSeconds(float time)
	{
		// The deadline is fixed when the instance is constructed, so the wait starts then.
		waitTime = Time.realtimeSinceStartup + time;
	}

	public override bool keepWaiting
	{
		get { return Time.realtimeSinceStartup < waitTime; }
	}
}


public class LightningController : MonoBehaviour
{
	private Renderer _renderer;
	public tk2dSprite Sprite;
	public Bounds SpawnArea;

	public string[] LightningSpriteNames = new[] {"lightning_a", "lightning_b"};
	public float FlashRate = 2f;
	public float FlashRateOffset = 0.5f;
	public float FlashTime = 0.4f;

	private static Color _clearColor = new Color(1, 1 ,1 ,0);

	private void Awake()
	{
		if (Sprite == null)
		{
			Sprite = GetComponent<tk2dSprite>();
		}

		_renderer = Sprite.GetComponent<Renderer>();
	}

	private void OnEnable()
	{
		// Stopping first keeps a re-enable from running two storms at once.
		StopAllCoroutines();
		StartCoroutine("StormRoutine");
		_renderer.enabled = false;
	}

    private IEnumerator StormRoutine()
	{
		// The first flash comes 1 to 1 + FlashRate seconds after enabling, which is 1 to 3 seconds
		// with the defaults.
		yield return new WaitForRealSeconds(Random.Range(0f, FlashRate) + 1f);

		while (true)
		{
			yield return StartCoroutine("FlashRoutine");
			// The gap is counted after each flash finishes: 1.5 to 2.5 seconds with the defaults.
			yield return new WaitForRealSeconds(FlashRate + Random.Range(-FlashRateOffset, FlashRateOffset));
		}
	}

	private IEnumerator FlashRoutine()
	{
		// A zero-sized SpawnArea leaves the sprite where it already is.
		if (SpawnArea.extents.sqrMagnitude > 0)
		{
			Sprite.transform.position = (Vector2) transform.position + BriraVel.Utility.RandomVectorInBounds(SpawnArea);
		}

		Sprite.SetSprite(LightningSpriteNames.GetRandom());
		Sprite.SetColor(Color.white);
		_renderer.enabled = true;

		yield return new WaitForRealSeconds(0.05f);
		_renderer.enabled = false;
		yield return new WaitForRealSeconds(0.02f);
		_renderer.enabled = true;

		var fadeRate = 1f;
		while (fadeRate > 0)
		{
			Sprite.SetColor(Color.Lerp(_clearColor, Color.white, fadeRate));
			// The fade lasts about FlashTime real seconds, whatever the frame rate.
			fadeRate -= Time.unscaledDeltaTime / FlashTime;
			yield return 0;
		}
		
		_renderer.enabled = false;
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	void OnDrawGizmos()
	{
		if (SpawnArea.extents.sqrMagnitude <= 0)
		{
			return;
		}

		Gizmos.color = Color.blue;
		// Bounds extents are half-sizes, hence the doubling.
		Gizmos.DrawWireCube(transform.position + SpawnArea.center, SpawnArea.extents * 2f);
	}
}
