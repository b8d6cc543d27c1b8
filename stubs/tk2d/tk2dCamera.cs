// Stand-in for 2D Toolkit's tk2dCamera (ZoomFactor scales the orthographic size of the Camera beside it) and tk2dCameraAnchor (layout is not simulated).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	float _zoomFactor = 1f;

	/// <summary>Zoom of the view: 2 shows half as much. The Camera's orthographic size follows it.</summary>
	public float ZoomFactor
	{
		get { return _zoomFactor; }
		set
		{
			if (value <= 0f)
				return;
			Camera cam = GetComponent<Camera>();
			if (cam != null)
				cam.orthographicSize = cam.orthographicSize * _zoomFactor / value;
			_zoomFactor = value;
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	/// <summary>Moves the object to its anchor on the screen edge; screen layout is not simulated, the scene's position stays.</summary>
	public void ForceUpdateTransform()
	{
	}
}
