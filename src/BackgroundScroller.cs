/*
 * Slides this object horizontally by ScrollSpeed times the game's background velocity modifier and
 * wraps its local x by ScrollWrap so it loops. It disables itself in the WorldMap scene and idles
 * while no GameController exists.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class BackgroundScroller : MonoBehaviour
{
    private Transform _transform;
    
    public float ScrollWrap;
    public float ScrollSpeed = -1.5f;
    public bool IsForeground;
    
    private int _fgSetCount;

    private void Awake()
    {
        // World map scene refers to worldmap which
        // doesn't handle recycling or loop.
        if (SceneManager.GetActiveScene().name == "WorldMap")
        {
            enabled = false;
            return;
        }

        _transform = GetComponent<Transform>();
    }

    void Start()
    {
        if (IsForeground)
        {
            if (_fgSetCount > 0)
            {
                Debug.LogWarning("More then one BackgroundScroller had IsForeground flag set.");
            }
            _fgSetCount++;
        }
    }

    private void LateUpdate()
    {
        if (GameController.Instance == null)
        {
            return;
        }
        
        Vector3 delta = new Vector3(ScrollSpeed * GameController.Instance.BackgroundVelocityModifier * Time.deltaTime, 0.0f, 0.0f);
        
        // With ScrollWrap 20 and speed -1.5, x falls until it passes -20 and then jumps up by 20.
        // At most one wrap is applied per frame.
        Vector3 pos = _transform.localPosition + delta;

        // Basic, but effective..
        if (pos.x > ScrollWrap)
        {
            pos.x -= ScrollWrap;
        }else if (pos.x < -ScrollWrap) // for left movements if needed
        {
            pos.x += ScrollWrap;
        }

        _transform.localPosition = pos;

    }

}
