// Stand-in for Input.Touch's IT_Gesture drag event and DragInfo: a hidden object, made when the first listener subscribes, reports mouse drags.
using System;
using UnityEngine;

public class DragInfo
{
	/// <summary>Pointer position (screen pixels) and its move since the previous frame.</summary>
	public Vector2 pos;
	public Vector2 delta;

	public DragInfo(Vector2 pos, Vector2 delta)
	{
		this.pos = pos;
		this.delta = delta;
	}
}

public class IT_Gesture : MonoBehaviour
{
	static IT_Gesture _instance;
	static Action<DragInfo> _dragging;

	/// <summary>Raised each frame the mouse moves with the left button held.</summary>
	public static event Action<DragInfo> onDraggingE
	{
		add
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("IT_Gesture");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<IT_Gesture>();
			}
			_dragging += value;
		}
		remove { _dragging -= value; }
	}

	Vector2 _last;

	void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && pos != _last && _dragging != null)
			_dragging(new DragInfo(pos, pos - _last));
		_last = pos;
	}
}
