using System;
using System.Collections.Generic;

/// <summary>
/// A stack kept in a list: the top is the last item. Peek and Pop on an empty stack give
/// default(T) instead of throwing, so callers may close or read with nothing on the stack.
/// </summary>
public class CustomStack<T>
{
	private readonly List<T> _items;

	public CustomStack()
	{
		_items = new List<T>();
	}

	/// <summary>
	/// The first item of the list is the bottom of the stack, the last one its top.
	/// </summary>
	public CustomStack(IEnumerable<T> items)
	{
		_items = new List<T>(items);
	}

	public int Count
	{
		get { return _items.Count; }
	}

	public T Peek()
	{
		return _items.Count == 0 ? default(T) : _items[_items.Count - 1];
	}

	/// <summary>
	/// The bottom item, the one that would be popped last.
	/// </summary>
	public T PeekFirst()
	{
		return _items.Count == 0 ? default(T) : _items[0];
	}

	public T Pop()
	{
		if (_items.Count == 0)
			return default(T);

		T item = _items[_items.Count - 1];
		_items.RemoveAt(_items.Count - 1);
		return item;
	}

	public void Push(T item)
	{
		_items.Add(item);
	}

	/// <summary>
	/// With unique set, an item already on the stack is not pushed a second time.
	/// </summary>
	public void Push(T item, bool unique)
	{
		if (unique && _items.Contains(item))
			return;

		_items.Add(item);
	}

	public void Clear()
	{
		_items.Clear();
	}

	/// <summary>
	/// Sorts bottom to top: the item the comparison puts last ends on top.
	/// </summary>
	public void Sort(Comparison<T> comparison)
	{
		_items.Sort(comparison);
	}
}
