// Clicks a UI item inside the next frame's Update, where 2D Toolkit's manager clicks its items, so
// what the click starts (a coroutine's first wait, a state change) meets that frame's LateUpdate as
// in the engine.
using UnityEngine;

public class FrameClick : MonoBehaviour
{
	tk2dUIItem _item;

	public static void Queue(tk2dUIItem item)
	{
		new GameObject("FrameClick").AddComponent<FrameClick>()._item = item;
	}

	void Update()
	{
		if (_item != null && _item.isActiveAndEnabled)
			_item.SimulateClick();
		Destroy(gameObject);
	}
}
