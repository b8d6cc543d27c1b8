// Stand-in for 2D Toolkit's UI: tk2dUIItem (events and send-message wiring), tk2dUIManager (turns host mouse input into item presses and clicks) and tk2dUIMask (state only).
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	/// <summary>Object whose methods named below are called (with this item as argument) as the item is pressed, released and clicked.</summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnReleaseMethodName = "";
	public string SendMessageOnClickMethodName = "";

	/// <summary>Released over the item after a press on it.</summary>
	public event Action OnClick;
	/// <summary>Released after a press on the item, wherever the pointer is.</summary>
	public event Action OnRelease;

	internal void Press()
	{
		Send(SendMessageOnDownMethodName);
	}

	internal void Release(bool overItem)
	{
		if (overItem)
		{
			if (OnClick != null)
				OnClick();
			Send(SendMessageOnClickMethodName);
		}
		if (OnRelease != null)
			OnRelease();
		Send(SendMessageOnReleaseMethodName);
	}

	/// <summary>A press and a release over the item, as a tap would give.</summary>
	public void SimulateClick()
	{
		Press();
		Release(true);
	}

	void Send(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
			sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
	}

	/// <summary>True when the item's box (BoxCollider, BoxCollider2D or CircleCollider2D) holds the world point, z ignored.</summary>
	internal bool Contains(Vector3 worldPoint)
	{
		Vector3 p = transform.InverseTransformPoint(worldPoint);

		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null && box.enabled)
			return Mathf.Abs(p.x - box.center.x) <= box.size.x / 2 && Mathf.Abs(p.y - box.center.y) <= box.size.y / 2;

		BoxCollider2D box2 = GetComponent<BoxCollider2D>();
		if (box2 != null && box2.enabled)
			return Mathf.Abs(p.x - box2.offset.x) <= box2.size.x / 2 && Mathf.Abs(p.y - box2.offset.y) <= box2.size.y / 2;

		CircleCollider2D circle = GetComponent<CircleCollider2D>();
		if (circle != null && circle.enabled)
			return new Vector2(p.x - circle.offset.x, p.y - circle.offset.y).magnitude <= circle.radius;

		return false;
	}
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager _instance;

	/// <summary>The scene's manager, or one made (kept across scenes) on first use.</summary>
	public static tk2dUIManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("tk2dUIManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<tk2dUIManager>();
			}
			return _instance;
		}
	}

	/// <summary>While false, mouse input presses no item (SimulateClick still works).</summary>
	public bool InputEnabled = true;

	tk2dUIItem _pressed;
	bool _releasedLastFrame;
	int _polledFrame = -1;

	/// <summary>The item held down, still set in the frame it is released (so other scripts see the release belonged to the UI).</summary>
	public tk2dUIItem PressedUIItem
	{
		get
		{
			Poll();
			return _pressed;
		}
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	void Update()
	{
		// A second manager (one placed in a scene after the first was made) stays idle.
		if (_instance == this)
			Poll();
	}

	/// <summary>Reads the mouse once a frame, whichever script asks first, so every script sees the same press in that frame.</summary>
	void Poll()
	{
		if (_polledFrame == Time.frameCount)
			return;
		_polledFrame = Time.frameCount;

		if (_releasedLastFrame || !InputEnabled)
		{
			_pressed = null;
			_releasedLastFrame = false;
		}
		if (!InputEnabled)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			_pressed = ItemAt(Input.mousePosition);
			if (_pressed != null)
				_pressed.Press();
		}
		else if (Input.GetMouseButtonUp(0) && _pressed != null)
		{
			tk2dUIItem item = _pressed;
			_releasedLastFrame = true;
			item.Release(item == ItemAt(Input.mousePosition));
		}
	}

	/// <summary>The topmost (smallest z) active item under the screen point, seen through any enabled camera.</summary>
	static tk2dUIItem ItemAt(Vector3 screenPoint)
	{
		tk2dUIItem best = null;
		foreach (Camera cam in Camera.allCameras)
		{
			Vector3 world = cam.ScreenToWorldPoint(screenPoint);
			foreach (tk2dUIItem item in FindObjectsOfType<tk2dUIItem>())
			{
				if (!item.isActiveAndEnabled || !item.Contains(world))
					continue;
				if (best == null || item.transform.position.z <= best.transform.position.z)
					best = item;
			}
		}
		return best;
	}
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);

	/// <summary>Rebuilds the mask mesh at size; nothing is drawn here.</summary>
	public void Build()
	{
	}
}
