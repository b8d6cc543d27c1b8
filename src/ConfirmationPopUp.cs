/*
 * Runs a pooled alert or yes/no popup and keeps a static count of how many popups are enabled. On
 * enable, every button is hidden and stripped of its handlers. OpenAlert or OpenConfirm then sets
 * the title and content, sizes the background to the text, and re-enables only the buttons that
 * mode uses. Each enabled button runs the caller's action and then returns the popup to its
 * PoolAnchor.
 */
using UnityEngine;

[RequireComponent(typeof (PoolAnchor))]
public class ConfirmationPopUp : MonoBehaviour
{
    public delegate void ConfirmationSelectAction(bool confirmed); //YES - NO CALLBACK

    /// <summary>
    /// True while at least one instance is enabled, counted across all instances.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            return _activePopUps != 0;
        }
    }
    /// <summary>
    /// Incremented in OnEnable and decremented in OnDisable.
    /// </summary>
    private static int _activePopUps;

    private const float minBackgroundHeight = 325;
    private const float maxBackgroundHeight = 690;

    private const float minContentHeight = 1;
    private const float maxContentHeight = 4.85f;

    private const float backgroundWidth = 730;

    public ConfirmationSelectAction OnConfirmationSelect;

    public tk2dSlicedSprite Background;
    public tk2dTextMesh Text_Title;
    public tk2dTextMesh Text_Content;
    
    public tk2dUIItem MainCloseButton;
    public tk2dUIItem AlertCloseButton;
    public tk2dUIItem ConfirmYesButton;
    public tk2dUIItem ConfirmNoButton;

    public void OpenAlert(string title, string content, System.Action onAlert)
    {
        SetContent(title, content);
        ActivateButton(MainCloseButton, onAlert);
        ActivateButton(AlertCloseButton, onAlert);
    }

    public void OpenConfirm(string title, string content, ConfirmationSelectAction selectAction)
    {
        SetContent(title, content);
        ActivateButton(ConfirmYesButton, delegate { selectAction(true); });
        ActivateButton(ConfirmNoButton, delegate { selectAction(false); });
        // Closing through the main button counts as a refusal.
        ActivateButton(MainCloseButton, delegate { selectAction(false); });
    }

    public void SetContent(string title, string content)
    {
        Text_Title.text = Localizator.Format(title, Localizator.FormattingStyle.UPPERCASE);
        Text_Content.text = content;
        Text_Content.ForceBuild();

        Bounds contentBounds = Text_Content.GetEstimatedMeshBoundsForString(content);

        // Height grows by 43 units for each line after the first, measured from the estimated text
        // bounds, and is capped at 690. For example, bounds reaching y = -3.2 floor to 3, giving
        // 325 + 43 * 2 = 411.
        float backgroundHeight = Mathf.Min(minBackgroundHeight + 43 * (Mathf.FloorToInt(-contentBounds.min.y) - 1), maxBackgroundHeight);
        Background.dimensions = new Vector2(backgroundWidth, backgroundHeight);
    }

    private void ActivateButton(tk2dUIItem button, System.Action releaseAction)
    {
        if (button == null) return;

        if (!button.gameObject.activeSelf)
        {
            button.gameObject.SetActive(true);
        }

        // Removing the old handlers first keeps a reused pooled button from also firing the
        // callbacks of an earlier opening.
        button.CleanClickHandlers();

        button.OnRelease += releaseAction;
        // Release is added after the caller's action, so the action runs before the popup goes
        // back to the pool.
        button.OnRelease += Release;
    }

    private static void DisableButton(tk2dUIItem button)
    {
        if(button == null) return;

        button.CleanClickHandlers();

        if (button.gameObject.activeSelf)
        {
            button.gameObject.SetActive(false);
        }
    }

    public void Release()
    {
        GetComponent<PoolAnchor>().Release();
    }

    private void OnEnable()
    {
        _activePopUps++;

        DisableButton(MainCloseButton);
        DisableButton(AlertCloseButton);
        DisableButton(ConfirmYesButton);
        DisableButton(ConfirmNoButton);
    }

    private void OnDisable()
    {
        _activePopUps--;
    }
}
