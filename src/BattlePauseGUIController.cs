/*
 * Pause-menu controller that binds the music and sound toggles to the saved options and dims the
 * restart and exit buttons whenever the game controller disallows them. Awake wires the toggle
 * callbacks, Start seeds the toggles from the profile, and Update re-reads both permission flags
 * every frame.
 */
using UnityEngine;
using BriraVel;

public class BattlePauseGUIController : GUIControllerBase {
	private static Color _enabledColor = new Color(1f, 1f, 1f, 1f);
	private static Color _disabledColor = new Color(1f, 1f, 1f, 0.5f);
	
	private Collider _restartButtonCollider;
	private Collider _exitButtonCollider;
	
	public tk2dSprite RestartButton;
	public tk2dSprite ExitButton;
	public GUIToggle MusicToggle;
	public GUIToggle SoundToggle;
	
	void Awake() {
		_restartButtonCollider = RestartButton.GetComponent<Collider>();
		_exitButtonCollider = ExitButton.GetComponent<Collider>();
		
		// Each toggle writes its flag into the profile options and reapplies them at once, so the
		// change takes effect while still paused.
		MusicToggle.OnToggled += delegate(bool enabled) {
			Profile.GetOptions().MusicEnabled = enabled;
			Profile.ApplyOptions();
		};
		SoundToggle.OnToggled += delegate(bool enabled) {
			Profile.GetOptions().AudioFXEnabled = enabled;
			Profile.ApplyOptions();
		};
	}
	
	void Start() {
		// If the profile is not loaded yet, the toggles keep their prefab state, because Start
		// runs only once.
		if(!Profile.Loaded) return;
		Options options = Profile.GetOptions();
		MusicToggle.Setup(options.MusicEnabled);
		SoundToggle.Setup(options.AudioFXEnabled);
	}
	
	void Update() {
		GameController gController = GameController.Instance;
		if(gController == null) return;
		
		// The collider and the colour follow the same flag each frame, so a dimmed button always
		// has its collider off.
		_restartButtonCollider.enabled = gController.CanRestart;
		RestartButton.SetColor(gController.CanRestart ? _enabledColor : _disabledColor);
		_exitButtonCollider.enabled = gController.CanExit;
		ExitButton.SetColor(gController.CanExit ? _enabledColor : _disabledColor);
	}
	
	public void Resume() {
		GameController.Instance.TogglePause();
	}

	public void Restart() {
		GameController.Instance.RestartGame();
	}
	
	public void GoToMap() {
		GameController.Instance.LoadLobby(true);
	}
}
