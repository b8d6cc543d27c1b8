using System.Collections;
using UnityEngine;

public class GUIPanel : MonoBehaviour
{
    public float ActivationTime;
    public float DeactivationTime;
    public Vector3 Position { get; protected set; }

    protected virtual void Awake()
    {
        // World position as of load, before any later movement.
        Position = transform.position;
    }

    // tells if this panel is fullscreen or additive to a parent panel
    public virtual bool IsFullscreenPanel()
    { return false; }

    // Panels names are the names of the GameObject they're attached to.
    public virtual string GetPanelName(Localizator.FormattingStyle style = Localizator.FormattingStyle.Normal)
    { return Localizator.Format(gameObject.name, style); }

    // get theme music guid for this panel (return null for no change)
    public virtual string GetGUIThemeMusicName()
    { return null; }

    // Show/hide actions
    public virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    // returns the time it should take for full deactivation
    public virtual float Deactivate()
    {
        // cancel all the delayed invocations that may have been launched
        CancelInvoke();
        // Started by name so it can be halted with StopCoroutine("DeactivateRoutine"); it only
        // runs while this GameObject is active.
        StartCoroutine("DeactivateRoutine");

        // Matches the wait in DeactivateRoutine, so callers know when the panel disappears.
        return DeactivationTime;
    }

    protected virtual IEnumerator DeactivateRoutine()
    {
        yield return new WaitForSeconds(DeactivationTime);

        gameObject.SetActive(false);
    }
}
