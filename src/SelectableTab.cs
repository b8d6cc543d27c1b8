using UnityEngine;

/// <summary>
/// Selectable tab.
/// Part of SelectableTabList. Create your own derived class 
/// for your specific needs.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public abstract class SelectableTab : MonoBehaviour
{
	/// <summary>
	/// Each tab needs a Controller assigned, otherwise OnClick_Select has no controller to call.
	/// </summary>
	[Header("Selectable tab specific fields")]
	/// <summary>
	/// The select tab controller.
	/// </summary>
	public SelectableTabController Controller;

	/// <summary>
	/// Executes the activated action.
	/// </summary>
	public abstract void Activate(Color32 activateColor);

	/// <summary>
	/// Executes the deactivated action.
	/// </summary>
	public abstract void Deactivate(Color32 deactivateColor);

	/// <summary>
	/// Executes the selected page action.
	/// </summary>
	public abstract void OnSelect();

	/// <summary>
	/// Executes the deselected page action.
	/// </summary>
	public abstract void OnDeselect();

	/// <summary>
	/// Raises the click selection event.
	/// </summary>
	public void OnClick_Select()
	{
		// Selection always goes through the controller so it can deselect the other tabs and track
		// the current index.
		Controller.Select(this);
	}
}
