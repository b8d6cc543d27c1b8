using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of items under CarouselItemRoot, ItemSpacing apart, scrolled by dragging and snapped to
/// the nearest item on release. The root sits at zero on the first item and at MaxPosition on the
/// last. Disabling the component stops the scrolling.
/// </summary>
public class GUICarousel : MonoBehaviour
{
	public Transform CarouselItemRoot;
	public Vector3 ItemSpacing = new Vector3(3f, 0f, 0f);
	public float SnapSpeed = 12f;

	protected GUICarouselItem[] _items = new GUICarouselItem[0];

	private int _focusIndex = -1;
	private bool _dragging;
	private Vector3 _lastDragPoint;
	private float _scroll;
	private bool _snapping;

	/// <summary>
	/// The root position that shows the last item.
	/// </summary>
	public Vector3 MaxPosition
	{
		get { return -ItemSpacing * Mathf.Max(0, _items.Length - 1); }
	}

	/// <summary>
	/// Lays the items out in order and shows startIndex (clamped into the list). Items of an earlier
	/// list that are not in this one are given back to their pool.
	/// </summary>
	public void InitCarousel(GUICarouselItem[] items, int startIndex = 0)
	{
		List<GUICarouselItem> kept = new List<GUICarouselItem>();
		foreach (GUICarouselItem item in items)
		{
			if (item != null)
				kept.Add(item);
		}
		ReleaseItems(kept);
		_items = kept.ToArray();

		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].transform.SetParent(CarouselItemRoot, false);
			_items[i].transform.localPosition = ItemSpacing * i;
		}

		_dragging = false;
		_snapping = false;
		_focusIndex = -1;
		_scroll = Mathf.Clamp(startIndex, 0, Mathf.Max(0, _items.Length - 1));
		CarouselItemRoot.localPosition = -ItemSpacing * _scroll;
		UpdateFocus();
	}

	/// <summary>
	/// Gives every item back to its pool and empties the carousel.
	/// </summary>
	public void Clear()
	{
		ReleaseItems(null);
		_items = new GUICarouselItem[0];
		_focusIndex = -1;
		_dragging = false;
		_snapping = false;
		if (CarouselItemRoot != null)
			CarouselItemRoot.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Called when another item comes to the front, and once after each InitCarousel.
	/// </summary>
	protected virtual void FocusChanged(GUICarouselItem item)
	{
	}

	protected virtual void OnDisable()
	{
		// A drag cut off by a popup or a scene change ends where it is.
		if (_dragging)
		{
			_dragging = false;
			_snapping = true;
		}
	}

	protected virtual void Update()
	{
		if (_items.Length == 0 || Camera.main == null)
			return;

		float step = ItemSpacing.magnitude;
		if (step <= 0f)
			return;
		Vector3 direction = ItemSpacing / step;

		if (Input.GetMouseButtonDown(0))
		{
			_dragging = true;
			_snapping = false;
			_lastDragPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The root may have been placed by other code (e.g. the middle of the list).
			_scroll = -Vector3.Dot(CarouselItemRoot.localPosition, direction) / step;
		}

		if (_dragging)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 delta = point - _lastDragPoint;
			_lastDragPoint = point;
			_scroll = Mathf.Clamp(_scroll - Vector3.Dot(delta, direction) / step, 0f, _items.Length - 1);

			if (!Input.GetMouseButton(0))
			{
				_dragging = false;
				_snapping = true;
			}
		}
		else if (_snapping)
		{
			float target = Mathf.Round(_scroll);
			float move = SnapSpeed * Time.unscaledDeltaTime;
			if (Mathf.Abs(target - _scroll) <= move)
			{
				_scroll = target;
				_snapping = false;
			}
			else
			{
				_scroll += Mathf.Sign(target - _scroll) * move;
			}
		}
		else
		{
			return;
		}

		CarouselItemRoot.localPosition = -ItemSpacing * _scroll;
		UpdateFocus();
	}

	private void UpdateFocus()
	{
		if (_items.Length == 0)
			return;

		int index = Mathf.Clamp(Mathf.RoundToInt(_scroll), 0, _items.Length - 1);
		if (index != _focusIndex)
		{
			_focusIndex = index;
			FocusChanged(_items[index]);
		}
	}

	private void ReleaseItems(List<GUICarouselItem> keep)
	{
		foreach (GUICarouselItem item in _items)
		{
			if (item == null || (keep != null && keep.Contains(item)))
				continue;
			PoolingSystem.Release(item.gameObject);
		}
	}
}
