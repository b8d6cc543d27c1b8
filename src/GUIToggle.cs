/*
 * Drives a slide switch whose knob, ToggleItem, moves along local x between MinX and MaxX. Drag
 * gestures only move the knob between a call to OnDragStart and a call to OnDragEnd. OnDragEnd
 * snaps the knob to one end and raises OnToggled: a quick tap flips the state, while a longer drag
 * picks the nearer end. The knob's colour blends from DisabledColor to EnabledColor according to
 * where it sits.
 */
using UnityEngine;

public class GUIToggle : MonoBehaviour
{
	public delegate void ToggleAction(bool isEnabled);

	public ToggleAction OnToggled;
	public tk2dUIItem ToggleItem;
	public float MinX;
	public float MaxX;
	public Color DisabledColor = Color.white;
	public Color EnabledColor = Color.green;

	private float _dragStartTime;
	private Camera _camera;

	public bool ToggleEnabled { get; private set; }
	public bool IsDragging { get; private set; }
	
	#region UnityMethods
	private void OnEnable()
	{
		if (_camera == null)
		{
			// Picks the last camera tagged GUICamera. If none has that tag, it falls back to the
			// first camera in the list.
			var cameras = Camera.allCameras;
			foreach (var cam in cameras)
			{
				if (cam.tag == "GUICamera")
				{
					_camera = cam;
				}
			}

			if (_camera == null)
			{
				_camera = cameras[0];
			}
		}

		// Subscribing here and unsubscribing in OnDisable means a disabled toggle receives no drag
		// events.
		IT_Gesture.onDraggingE += OnDrag;
		UpdateColor();
	}


	private void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDrag;
	}
	#endregion

	#region DragHandlers
	
	public void Setup(bool enabled = true)
	{
		ToggleEnabled = enabled;
		// Places the knob at MaxX when enabled and at MinX when not, without raising OnToggled.
		ToggleItem.transform.localPosition = ClampToBounds(!ToggleEnabled ? MinX : MaxX);
		UpdateColor();
	}
	
	public void OnDragStart()
	{
		IsDragging = true;
		_dragStartTime = Time.realtimeSinceStartup;
	}

	private void OnDrag(DragInfo dInfo)
	{
		if (!IsDragging)
		{
			return;
		}

		// Subtracting origin minus position moves the knob by the finger's world-space x movement
		// for this frame.
		ToggleItem.transform.localPosition = ClampToBounds(ToggleItem.transform.localPosition.x - ConvertDragInfoToWorldSpace(dInfo).x);
		UpdateColor();
	}
	
	public void OnDragEnd()
	{
		if (!IsDragging)
		{
			return;
		}

		var dragDelta = Time.realtimeSinceStartup - _dragStartTime;

		// A release within 0.2 real seconds of OnDragStart counts as a tap. It flips the state
		// wherever the knob is.
		if (dragDelta <= 0.2f)
		{
			// Single tap
			ToggleItem.transform.localPosition = ClampToBounds(ToggleEnabled ? MinX : MaxX);
			ToggleEnabled = !ToggleEnabled;
		}
		else if (GetPositionRatio() < 0.5f)
		{
			//Toggle is closer to min than max
			ToggleEnabled = false;
			ToggleItem.transform.localPosition = ClampToBounds(MinX);
		}
		else
		{
			// Toggle is closer to max than min
			ToggleEnabled = true;
			ToggleItem.transform.localPosition = ClampToBounds(MaxX);
		}

		UpdateColor();
		TriggerOnToggled();
		// Cleared last so that OnDrag keeps ignoring gestures until the next OnDragStart.
		IsDragging = false;
	}
	
	#endregion

	private Vector2 ConvertDragInfoToWorldSpace(DragInfo dInfo)
	{
		var origin = (Vector2)_camera.ScreenToWorldPoint(dInfo.pos - dInfo.delta);
		var position = (Vector2)_camera.ScreenToWorldPoint(dInfo.pos);
		return (origin - position);
	}

	private Vector3 ClampToBounds(float xPosition)
	{
		return new Vector3(Mathf.Clamp(xPosition, MinX, MaxX), ToggleItem.transform.localPosition.y,
			ToggleItem.transform.localPosition.z);
	}

	private float GetPositionRatio()
	{
		var totalMinX = Mathf.Abs(MinX);
		var totalValue = Mathf.Abs(MaxX) + totalMinX;
		// With MinX -1, MaxX 1 and knob x 0.5, the result is 1.5 / 2 = 0.75.
		var value = ToggleItem.transform.localPosition.x + totalMinX;
		return value / totalValue;
	}

	private void TriggerOnToggled()
	{
		if (OnToggled != null)
		{
			OnToggled(ToggleEnabled);
		}
	}

	private void UpdateColor()
	{
		// Color.Lerp clamps the ratio to 0..1, so the knob is fully DisabledColor at MinX and
		// fully EnabledColor at MaxX.
		ToggleItem
			.GetComponent<tk2dBaseSprite>()
			.color = Color.Lerp(DisabledColor, EnabledColor, GetPositionRatio());
	}
}
