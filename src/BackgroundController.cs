/*
 * Loads a background prefab from Resources by ID and instantiates it at this object's position
 * plus Offset, replacing any previous one. It then initialises the prefab's prop spawners,
 * deactivating the one named MiddenSpawnerName. Gameplay music is tracked as a level number plus
 * an optional custom track; while a custom track is set, level changes are recorded but not
 * played.
 */
using UnityEngine;

using BriraVel;

public class BackgroundController : MonoBehaviour
{

    private GameObject _currentBackground;
    private int _currentMusicLevel;
    private string _currentCustomMusic;
    
    public Vector3 Offset;
    public float CameraSpeed;
    public string MiddenSpawnerName = "MiddenSpawner";

    public void SetBackground(string backgroundID, string overrideMusic = null)
    {
        Object resource = Resources.Load("Backgrounds/" + backgroundID);
        if (resource == null)
        {
            Debug.LogWarning("No background found: " + backgroundID);
            return;
        }
        if (_currentBackground != null)
        {
            Debug.LogWarning("Overwriting current background (this can be very slow!)");
            Destroy(_currentBackground);
        }
        // The cast expects the loaded resource to be a GameObject.
        _currentBackground = Instantiate(resource, transform.position + Offset, Quaternion.identity) as GameObject;
        _currentBackground.SetActive(true);

        PropSpawner[] spawners = _currentBackground.GetComponentsInChildren<PropSpawner>();

        foreach(PropSpawner spawner in spawners)
        {
            // Matching is by the spawner object's exact name.
            if(spawner.name == MiddenSpawnerName)
            {
                spawner.gameObject.SetActive(false);
            }else
            {
                spawner.Init();
            }
        }
    }

    /// <summary>
    /// Plays the region's music according to current or desired area.
    /// Given level is clamped between 1..5, and hard-coded names are generated according to content.
    /// A negative level keeps the current level.
    /// </summary>
    public void PlayMusic(int level = -1)
    {
        // A negative level reuses the stored level. That level starts at 0 and clamps to 1, so a
        // first call with no argument plays bb_gameplay_1.
        if (level < 0)
        {
            level = _currentMusicLevel;
        }

        // Get the current level (1-indexed)
        level = Mathf.Clamp(level, 1, 5);

        // No change to music
        if (level == _currentMusicLevel)
        {
            return;
        }
        
        _currentMusicLevel = level;

        // The level was stored above, so CancelCustomMusic can resume it later.
        if (_currentCustomMusic != null)
        {
            return;
        }

        Profile.PlayMusic("bb_gameplay_" + level);
    }

    
    public void PlayCustomMusic(string trackname)
    {
        // Requesting the custom track that is already active does not restart it.
        if (_currentCustomMusic != null && _currentCustomMusic == trackname)
        {
            return;
        }
        _currentCustomMusic = trackname;
        Profile.PlayMusic(_currentCustomMusic);
    }
    
    public void CancelCustomMusic(string trackname)
    {
        // Only the name of the active custom track cancels it. Afterwards the stored level track
        // resumes if a level has ever been set.
        if (_currentCustomMusic == null || _currentCustomMusic != trackname)
        {
            return;
        }
        _currentCustomMusic = null;
        if (_currentMusicLevel > 0)
        {
            Profile.PlayMusic("bb_gameplay_" + _currentMusicLevel);
        }
    }
    
}
