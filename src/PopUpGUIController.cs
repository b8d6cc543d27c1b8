/*
 * Runs a stack of popup panels found as children of ContentRoot, showing one at a time with
 * position tweens, a background tint fade and a background resize. Open starts ChangeType, which
 * hides the other panels, pushes the chosen one and sets IsOpen. Close pops one entry and either
 * reopens the panel beneath it or tweens the whole popup away. HideAll empties the stack and
 * resets the background when the close tween completes or the closing fade ends. Instance is
 * assigned in Start after a one-frame wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpGUIController : MonoBehaviour
{
	/// <summary>
	/// OnChanged receives true at the end of each ChangeType and false when Close empties the
	/// stack.
	/// </summary>
	public delegate void PopUpChangedAction(bool isOpen);
	public PopUpChangedAction OnChanged;

	public static PopUpGUIController Instance;

	public TransformPositionTweener OpenPositionTweener;
	public TransformPositionTweener ClosePositionTweener;

	public tk2dSlicedSprite BackgroundSprite;
	public tk2dUIMask       BackgroundMask;
	public tk2dTextMesh     Text_Title;

	public SpriteFader BackgroundFader;
	public Color       OpenBackgroundColor = new Color(0f, 0f, 0f, .75f);

	public bool IsOpen { get; private set; }

	public Collider CloseButtonCollider;
	public Collider PreventInputLayer;

    /// <summary>
    /// Holds every PopUpData found under ContentRoot at start; opening searches it by Name.
    /// </summary>
    private readonly List<PopUpData> _popUpGUIs = new List<PopUpData>();
	/// <summary>
	/// Holds the navigation history, with the shown panel on top; an entry whose SaveInStack is
	/// false is dropped when another panel opens over it.
	/// </summary>
	private readonly CustomStack<PopUpData> _openedPopUps = new CustomStack<PopUpData>();

	private PopUpData _gui;

    public GameObject ContentRoot;

	/// <summary>
	/// Gives the seconds until the opening tween ends, delay included; it is also the fade duration
	/// for both the opening and the closing tint.
	/// </summary>
	public float OpenTime
	{
		get { return OpenPositionTweener.TweenTime + OpenPositionTweener.TweenDelay; }
	}

	public float CloseTime
	{
		get { return ClosePositionTweener.TweenTime + ClosePositionTweener.TweenDelay; }
	}

	/// <summary>
	/// Gives the top panel's Name, or an empty string when nothing is open; Open compares against
	/// it to ignore a request for the panel already shown.
	/// </summary>
	string _currentType
	{
		get { return _openedPopUps.Count == 0 ? string.Empty : _openedPopUps.Peek().Name; }
	}

	/// <summary>
	/// Waits one frame and records Instance, then keeps every child active for one frame before
	/// deactivating them all and closing at once.
	/// </summary>
	IEnumerator Start()
	{
        yield return 0;

		Instance = this;
		PreventInputLayer.enabled = false;

        var contentList = ContentRoot.GetChildren();
        foreach (var content in contentList)
        {
            _popUpGUIs.Add(content.GetComponent<PopUpData>());
            content.SetActive(true);
        }

        yield return 0;

        foreach (var content in contentList)
        {
            content.SetActive(false);
        }

		Close(true);
	}

	public void ForceTitle(string title)
	{
		Text_Title.text = Localizator.Format(title, Localizator.FormattingStyle.UPPERCASE);
	}

	/// <summary>
	/// Returns false and does nothing when id names the panel already on top; otherwise true only
	/// means the switch was started.
	/// </summary>
	public bool Open(string id)
	{
		if (id == _currentType)
			return false;

		StartCoroutine(ChangeType(id));

		return true;
	}

	/// <summary>
	/// With closeAllImmediately the close tween is reset and HideAll clears everything at once;
	/// otherwise one stack level is removed.
	/// </summary>
	public void Close(bool closeAllImmediately = false)
	{
		if (closeAllImmediately)
		{
			ClosePositionTweener.ResetPosition();
			HideAll();
		    return;
		}
        // If an entry remains after this pop, that panel is reopened by name through ChangeType
        // and any running switch is stopped first.
        PopUpData closed = _openedPopUps.Pop();
        if (_openedPopUps.Count != 0)
        {
            StopCoroutine("ChangeType");
            StartCoroutine("ChangeType", _openedPopUps.Peek().Name);
            return;
        }

		// The stack is empty from here: the input blocker goes off, the opening tween stops, and
		// the close tween plays only if the popup was visible.
		PreventInputLayer.enabled = false;

		OpenPositionTweener.StopTween();
        StopCoroutine("ChangeType");
        if (!closeAllImmediately && IsOpen)
        {
            ClosePositionTweener.Tween(true);

        }

	    // Reached only when the stack is already empty, so the closing sound and fade use the
	    // entry popped above.
	    if (IsOpen)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("PopUp");
            UpdateTintSettings(closed, true);
        }

		if (OnChanged != null)
			OnChanged(false);

		CloseButtonCollider.enabled = false;

		IsOpen = false;
	}

	/// <summary>
	/// Switches to the panel named id; an empty id logs an error and closes one level instead. For
	/// example, with stack [A, B] where B is not SaveInStack, opening C gives [A, C], and closing C
	/// then returns to A.
	/// </summary>
	IEnumerator ChangeType(string id)
	{
	    if (string.IsNullOrEmpty(id))
	    {
            Debug.LogError("Tried to open invalid popup: " + id + ". Please check your id.");
	        Close();
            yield break;
	    }

        // Blocks input under the popup; only Close clears it, once the stack is empty.
        PreventInputLayer.enabled = true;

		ClosePositionTweener.StopTween();

	    // This first search sets _gui before the opening fade, so the tint uses the target panel's
	    // settings.
	    foreach (var gui in _popUpGUIs)
	    {
	        if (gui.Name == id)
	        {
                _gui = gui;
	        }
	    }

        

        if (!IsOpen)
        {
            // If this is the first POPUP to become active this frame we do the opening animations.
            DarkTonic.MasterAudio.MasterAudio.PlaySound("PopUp");
            OpenPositionTweener.Tween(true);
            CloseButtonCollider.enabled = true;
            BackgroundFader.gameObject.SetActive(true);
            UpdateTintSettings(_gui, false);
        }

        if (_openedPopUps.Count != 0)
        {
            if (!_openedPopUps.Peek().SaveInStack)
            {
                _openedPopUps.Pop();
            }
        }

	    // The match is resized and shown and pushed only if it is not already on top, so reopening
	    // the panel beneath after Close adds no duplicate; other active panels are hidden.
	    foreach (var gui in _popUpGUIs)
	    {
	        if (gui.Name == id)
	        {
                _gui = gui;
                StartCoroutine(ChangeGUI(_gui));
                if (_openedPopUps.Peek() != _gui)
                {
                    _openedPopUps.Push(_gui);
                }
	        }
            else if (gui.gameObject.activeSelf)
            {
                gui.gameObject.SetActive(false);
            }
	    }

        IsOpen = true;

		if (OnChanged != null)
			OnChanged(true);

		UpdateTitle();
	}

	IEnumerator ChangeGUI(PopUpData gui)
	{
	    CloseButtonCollider.gameObject.SetActive(!gui.HideMainCloseButton);
        Text_Title.gameObject.SetActive(!gui.HideTitle);

		// StartCoroutine runs this body up to its first yield, and ChangeType sets IsOpen only
		// afterwards, so the first panel snaps to size while a switch between open panels
		// animates.
		if (IsOpen && !gui.HideBackground)
		{
			float timer = 0;
			Vector2 startDimension = BackgroundSprite.dimensions;

			// The fraction goes from 0 to 1 over 0.2 seconds of unscaled time, so it still moves
			// when Time.timeScale is 0; after 0.1 s the size is halfway.
			while (timer < 0.2f)
			{
				BackgroundSprite.dimensions = Vector2.Lerp(startDimension, gui.BackgroundDimensions, timer / 0.2f);
				BackgroundMask.size = 3f * BackgroundSprite.dimensions * Camera.allCameras[0].UnitsPerPixel();
				BackgroundMask.Build();

				timer += Time.unscaledDeltaTime;

				yield return 0;
			}
		}
		// The loop ends before the fraction reaches 1, so this snap makes the size exact.
		BackgroundSprite.dimensions = gui.BackgroundDimensions;
		BackgroundMask.size = 3f * BackgroundSprite.dimensions * Camera.allCameras[0].UnitsPerPixel();
		BackgroundMask.Build();

		// A panel with HideBackground is still resized but its background is not drawn.
		BackgroundSprite.GetComponent<Renderer>().enabled = !gui.HideBackground;

        if (!gui.gameObject.activeSelf)
        {
            gui.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Looks up the top panel's Name as a localization key; it also runs on language change and
	/// replaces any ForceTitle text.
	/// </summary>
	void UpdateTitle()
	{
		if (Text_Title != null)
		{
            Text_Title.text = Localizator.GetValueByKey(_currentType, Localizator.FormattingStyle.UPPERCASE);
		}
	}

	/// <summary>
	/// Opening fades from clear to the panel's override colour or OpenBackgroundColor, and closing
	/// reverses it; only a closing fade passes HideAll as its callback.
	/// </summary>
	void UpdateTintSettings(PopUpData gui, bool close)
	{
		// A null panel gets no fade and no sorting change.
		if (gui == null)
			return;

		Color start, end;

		if (gui.OverwriteBackgroundTint)
		{
			start = close ? gui.OverwrittenBackgroundColor : Color.clear;
			end   = close ? Color.clear : gui.OverwrittenBackgroundColor;
		}
		else
		{
			start = close ? OpenBackgroundColor : Color.clear;
			end   = close ? Color.clear : OpenBackgroundColor;
		}

		if (gui.EnableHighLayerTint)
		{
		    BackgroundFader.GetComponent<tk2dSprite>().SortingOrder = 1900;
		}
		else // Set back to SortingOrder in the prefab
		{
			BackgroundFader.GetComponent<tk2dSprite>().SortingOrder = 975;
		}
		
		if (close)
		{
			BackgroundFader.Fade(start, end, OpenTime, 0, true, true, HideAll);
		}
		else
		{
			BackgroundFader.Fade(start, end, OpenTime, 0, true, true, null);
		}
	}

	/// <summary>
	/// Runs from the close tween's OnComplete and from the closing fade's callback, so one close
	/// may call it twice.
	/// </summary>
	void HideAll()
	{
		while (_openedPopUps.Count != 0)
		{
			_openedPopUps.Pop();
		}

        for (int i = 0; i < _popUpGUIs.Count; i++)
        {
            _popUpGUIs[i].gameObject.SetActive(false);
        }

		BackgroundFader.gameObject.SetActive(false);

		BackgroundSprite.dimensions = new Vector2(250, 250);
		BackgroundMask.size = 2f * BackgroundSprite.dimensions * Camera.allCameras[0].UnitsPerPixel();
		BackgroundMask.Build();
	}

	/// <summary>
	/// These subscriptions pair with OnDisable, so a disabled controller gets neither language
	/// changes nor tween completions.
	/// </summary>
	void OnEnable()
	{
		Localizator.OnLanguageChanged += UpdateTitle;

		ClosePositionTweener.OnComplete += HideAll;
	}

	void OnDisable()
	{
		Localizator.OnLanguageChanged -= UpdateTitle;

		ClosePositionTweener.OnComplete -= HideAll;
	}

	/// <summary>
	/// Closes one level and returns the close tween's total time so callers can wait for it.
	/// </summary>
	public float Deactivate()
	{
		Close();

		return CloseTime;
	}

	public void CloseButton()
	{
		Close();
	}
}
