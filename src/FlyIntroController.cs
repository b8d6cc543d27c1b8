/*
 * Shows a one-time introduction for each fly type. When the feature is on, spawns are routed to a
 * coroutine that waits for the fly to pass left of and above this object. It then records the
 * type, makes the fly invulnerable, stops the game and zooms in while the GUI shows. A flag keeps
 * one intro at a time.
 */
using UnityEngine;
using System.Collections;

public class FlyIntroController : MonoBehaviour
{
	// PUBLIC VARIABLES
	public FlyIntroGUIController FlyIntroGUIController;
	
	// PRIVATE VARIABLES
	private Transform _transform;
	/// <summary>
	/// Set before the coroutine starts and cleared on every exit path, so spawns during an intro
	/// are ignored.
	/// </summary>
	private bool _introRunning = false;
	
	
	// OFFSET
	public float VerticalOffset = 2f;
	
	// INITIALISATION
	void Awake()
	{
		this._transform = this.GetComponent<Transform>();
	}
	
	// SETUP
	private void Start()
	{
		if (BriraVel.Profile.Loaded && BriraVel.DataManager.GetSettings().Features.FlyIntroduction)
		{
			GameController.Instance.FlySpawner.OnFlySpawn += this.HandleFlySpawn;
		}
	}
	
	// HANDLERS
	private void HandleFlySpawn(FlyBase fly)
	{
		if (this._introRunning || BattleTutorialIntro.Running)
		{
			return;
		}
		
		// Holding the 7 key lets an already introduced type be shown again.
		if (BriraVel.Profile.GetCommonData().IntroducedFlies.Contains(fly.FlyType) && !UnityEngine.Input.GetKey(KeyCode.Alpha7))
		{
			return;
		}
		
		this._introRunning = true;
		
		this.StartCoroutine(this.IntroRoutine(fly));
	}
	
	// ROUTINES
	IEnumerator IntroRoutine(FlyBase fly)
	{
		// Waits until the fly is left of and above this object, so the intro starts only from that
		// point, or until it is killed or back in its pool.
		while (fly.Health.IsAlive && fly.gameObject.activeInHierarchy && (fly.Transform.position.x > this._transform.position.x || fly.Transform.position.y < this._transform.position.y))
		{
			yield return null;
		}
		
		// Abandons without recording the type, so a later spawn of that type can still be
		// introduced.
		if (!fly.Health.IsAlive || !fly.gameObject.activeInHierarchy || GameController.Instance.Player.HoldingItem || GameController.Instance.Player.OutOfBees || GameController.Instance.HasFinished)
		{
			this._introRunning = false;
			yield break;
		}
		
		// Remember we've introed this fly.
		BriraVel.Profile.GetCommonData().IntroducedFlies.Add(fly.FlyType);
		
		fly.Health.IsInvulnerable = true;
		
		GameController.Instance.DisableInput = true;
		this.FlyIntroGUIController.Setup(fly);
		this.FlyIntroGUIController.gameObject.SetActive(true);
		GameController.Instance.GameState = GameController.State.FLYINTRO;
		
		float time = 0f;
		// Counts unscaled time because slowdown is zero, and needs a mouse press after 0.75 s; a
		// click at 0.5 s is ignored.
		while ((time < 0.75f || !UnityEngine.Input.GetMouseButton(0)) && !GameController.Instance.HasFinished)
		{
			time += Time.unscaledDeltaTime;
			GameController.Instance.SetSlowdown(0f);
			Vector3 pos = fly.Transform.position + Vector3.down * this.VerticalOffset;
			pos.y = Mathf.Clamp(pos.y, -5f, 5f);
			GameController.Instance.SetZoom(pos, 2f, 0.25f);
			yield return null;
		}
		
		yield return null;
		
		fly.Health.IsInvulnerable = false;
		
		GameController.Instance.GameState = GameController.State.RUNNING;
		GameController.Instance.DisableInput = false;
		
		// The GUI stays visible one second after play resumes.
		yield return new WaitForSeconds(1f);
		
		this.FlyIntroGUIController.gameObject.SetActive(false);
		this._introRunning = false;
	}
}
