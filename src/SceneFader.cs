using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Scene fader.
/// </summary>
[RequireComponent(typeof(SpriteFader))]
public class SceneFader : MonoBehaviour
{
	/// <summary>
	/// The fader.
	/// </summary>
	public SpriteFader Fader;

	/// <summary>
	/// The fade in speed.
	/// </summary>
	public float FadeInTime = 0.5f;

	/// <summary>
	/// The fade out speed.
	/// </summary>
	public float FadeOutTime = 0.5f;

	/// <summary>
	/// Temporary scene reference.
	/// We need a temporary scene as we cannot transition directly from one scene to the next.
	/// One scene needs to be first loaded fully before transitioning to the next scene.
	/// Faster, more fluid transitions can be achieved compared to using additive scenes.
	/// </summary>
	private static Scene _tempScene;

	private void Awake()
	{
		// Keeps the fader alive through both scene loads so the coroutine can finish the fade out.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Fade into a specific scene.
	/// </summary>
	public void Fade(SceneDefinitions sceneName)
	{
		StartCoroutine(FadeRoutine(sceneName.ToString()));
	}

	/// <summary>
	/// Fade routine.
	/// </summary>
	private System.Collections.IEnumerator FadeRoutine(string sceneName)
	{
		Stopwatch sw = new Stopwatch();
		sw.Start();

		// Blocks UI input for the whole transition so no clicks land mid-fade; OnDisable turns it
		// back on if the object goes away early.
		tk2dUIManager.Instance.InputEnabled = false;

		// Start the fade in. We need to wait for it to finish before proceeding.
		Fader.Fade(Color.clear, Color.black, FadeInTime);

		while (Fader.IsFading)
		{
			yield return 0;
		}

		// Time scale is reset before loading, in case the previous scene had paused or slowed
		// time.
		Time.timeScale = 1.0f;

		// Load the empty scene.
		SceneManager.LoadScene(SceneDefinitions.Empty.ToString());

		// We need to wait for this scene to completely load before transitioning to the next scene.
		// Otherwise transitions take too long. If we want faster transitions, we must use temporary scenes.
		Scene activeScene;
		// LoadScene completes on a later frame, so the check runs only after yielding at least
		// once.
		do
		{
			yield return 0;

			activeScene = SceneManager.GetActiveScene();
		} 
		while (activeScene.name != SceneDefinitions.Empty.ToString());

		// Once the temp scene is fully loaded, lets start loading it in background to be processed later.
		AsyncOperation scene = SceneManager.LoadSceneAsync(sceneName);
		// Holds the target scene back from activating until progress reaches 0.9, which is the
		// most Unity reports while activation is blocked.
		scene.allowSceneActivation = false;

		// Wait until progress is at almost 90%. Anything above 90% is when the scene is actually loaded in.
		while(scene.progress <= 0.89f)
		{
			yield return 0;
		}

		scene.allowSceneActivation = true;

		// Wait until we actually finish switching scenes.
		while (SceneManager.GetActiveScene().name != sceneName)
		{
			yield return 0;
		}

		// Now that we've switched to our desired scene, let's fade out.
		tk2dUIManager.Instance.InputEnabled = true;
		// The 0.1 second extra argument gives the new scene a moment before the fade out begins.
		Fader.Fade(Color.black, Color.clear, FadeOutTime, 0.1f);

		while (Fader.IsFading)
		{
			yield return 0;
		}

		sw.Stop();

		UnityEngine.Debug.Log("Scene changed to " + sceneName + " in " + sw.ElapsedMilliseconds + " Milliseconds");

		// Lets destroy this object as it's no longer needed.
		Destroy(gameObject);
	}

	/// <summary>
	/// Raises the disable event.
	/// Restore time scale in case this component unloads due to a scene change before we have a chance to
	/// finish the fade to alpha 0.
	/// </summary>
	private void OnDisable()
	{
		// Also runs when Destroy ends the routine, so these resets happen on every exit path.
		Time.timeScale = 1.0f;
		tk2dUIManager.Instance.InputEnabled = true;
	}
}
