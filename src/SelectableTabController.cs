using UnityEngine;

/// <summary>
/// Selectable tab controller.
/// Manages a list of SelectableTabs by handling the transition between pages.
/// You can easily switch between pages by programmatically calling Select().
/// </summary>
public class SelectableTabController : MonoBehaviour
{
	/// <summary>
	/// The name of the current tab referenced by the index.
	/// </summary>
	private int _currentIndex;

	/// <summary>
	/// The tabs.
	/// </summary>
	public SelectableTab[] Tabs;

	/// <summary>
	/// The next button.
	/// </summary>
	public tk2dSprite NextButton;
	/// <summary>
	/// The colliders are looked up once in Init, and Toggle enables or disables them so the buttons
	/// stop taking clicks.
	/// </summary>
	private BoxCollider _nextButtonCollider;

	/// <summary>
	/// The previous button.
	/// </summary>
	public tk2dSprite PreviousButton;
	private BoxCollider _previousButtonCollider;

	/// <summary>
	/// Whether this object has been initiated or not.
	/// </summary>
	private bool _init;

	/// <summary>
	/// Whether the leaderboard is active or not.
	/// At start, receiving inputs while score has not been submitted would be bad.
	/// </summary>
	private bool _activated = false;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	private void Init()
	{
		// Toggle may run before Start, so the lookup happens on first use and only once.
		if (_init)
		{
			return;
		}

		_nextButtonCollider = NextButton.GetComponent<BoxCollider>();
		_previousButtonCollider = PreviousButton.GetComponent<BoxCollider>();

		_init = true;
	}

	/// <summary>
	/// At start, check the tabs and initiate.
	/// </summary>
	private void Start()
	{
		// If tab count is 0, disable this script.
		if (Tabs == null || Tabs.Length == 0)
		{
			Debug.LogWarning("Disabled SelectedTabController, because Tabs are not assigned");
			// Disables the whole GameObject, not only this component.
			gameObject.SetActive(false);
		}
		else
		{
			// Initiate according to the derived class.
			OnStart();
		}
	}

	/// <summary>
	/// Our OnStart virtual method allowing the user to create their own specialized tabs.
	/// Called via Start()
	/// </summary>
	protected virtual void OnStart()
	{
		// By default we select the first tab.
		Select(0);
	}

	/// <summary>
	/// Set what tab to have default highlighted.
	/// </summary>
	public void SetDefaultList(int tab)
	{
		// Unlike Select, this skips the _activated check, so a tab can be highlighted while the
		// controller is off.
		SelectViaInt(tab);
	}

	/// <summary>
	/// Selects the number of desired tabs (controller).
	/// </summary>
	public void Select(int tab)
	{
		// OnStart calls Select(0) at Start, so unless Toggle(true) has already run by then, no tab
		// is selected at start.
		if (!_activated)
		{
			return;
		}

		SelectViaInt(tab);
	}

	/// <summary>
	/// Selects the tab.
	/// </summary>
	private void SelectViaInt(int tab)
	{
		int length = Tabs.Length;

		for (int i = 0; i < length; i++)
		{
			// An index outside the range matches no tab, so every tab is deselected and
			// _currentIndex stays unchanged.
			if (i == tab)
			{
				_currentIndex = i;
				Tabs[i].OnSelect();
			}
			else
			{
				Tabs[i].OnDeselect();
			}
		}
	}

	/// <summary>
	/// Selects a tab.
	/// Use this when selecting a page through the main menu buttons.
	/// </summary>
	public void Select(SelectableTab tab)
	{
		if (!_activated)
		{
			return;
		}

		// When selecting a specific tab, we need to know its own index value as selecting tab only uses index.
		int length = Tabs.Length;

		for (int i = 0; i < length; i++)
		{
			// A tab that is not in Tabs is never selected, but all the others are still
			// deselected.
			if (Tabs[i] == tab)
			{
				_currentIndex = i;
				tab.OnSelect();
			}
			else
			{
				Tabs[i].OnDeselect();
			}
		}
	}

	/// <summary>
	/// Raises the click select next event.
	/// </summary>
	public void OnClick_SelectNext()
	{
		if (!_activated)
		{
			return;
		}

		bool outOfRange;
		// _currentIndex + 1 can equal Tabs.Length, in which case outOfRange is true and the
		// selection wraps to the first tab.
		SelectableTab next = BriraVel.Utility.ArrayGet(Tabs, _currentIndex + 1, out outOfRange);

		// If the fetched tab is out of range, then reached end of array.
		// Loop back to 0.
		if (outOfRange)
		{
			_currentIndex = 0;
			Select(Tabs[0]);
		}
		else
		{
			// Select(next) sets _currentIndex again from the tab it finds, so the value still
			// matches.
			_currentIndex++;
			Select(next);
		}
	}

	/// <summary>
	/// Raises the click select page previous event.
	/// </summary>
	public void OnClick_SelectPrevious()
	{
		if (!_activated)
		{
			return;
		}

		bool outOfRange;
		// At index 0 this asks for -1, which comes back as out of range and wraps to the last tab.
		SelectableTab next = BriraVel.Utility.ArrayGet(Tabs, _currentIndex - 1, out outOfRange);

		// If the fetched tab is out of range, then reached 0 of array.
		// Loop back to the end.
		if (outOfRange)
		{
			_currentIndex = Tabs.Length - 1;
			Select(Tabs[_currentIndex]);
		}
		else
		{
			_currentIndex--;
			Select(next);
		}
	}

	/// <summary>
	/// Toggles (activates and deactivates) this tab controller.
	/// </summary>
	public void Toggle(bool activate)
	{
		Init();

		if (activate)
		{
			_activated = true;

			// Activate colliders.
			_previousButtonCollider.enabled = true;
			_nextButtonCollider.enabled = true;

			// Set alpha
			PreviousButton.color = new Color32(255, 255, 255, 255);
			// Full alpha while active, and alpha 100 of 255 while inactive, so the buttons look
			// dimmed when off.
			NextButton.color = new Color32(255, 255, 255, 255);

			// Activate each tab.
			foreach (SelectableTab tab in Tabs)
			{
				// Color.white converts to Color32 as opaque white, the same colour the buttons
				// get.
				tab.Activate(Color.white);
			}
		}
		else
		{
			_activated = false;

			// Deactivate colliders.
			_previousButtonCollider.enabled = false;
			_nextButtonCollider.enabled = false;

			// Set alpha
			PreviousButton.color = new Color32(255, 255, 255, 100);
			NextButton.color = new Color32(255, 255, 255, 100);

			// Deactivate each tab.
			foreach (SelectableTab tab in Tabs)
			{
				tab.Deactivate(new Color32(255, 255, 255, 100));
			}
		}
	}
}
