/*
 * Per-popup display settings; the popup's Name is its GameObject's name, and the background
 * defaults to 900 by 650.
 */
using UnityEngine;

public class PopUpData : MonoBehaviour
{
    public string Name { get { return gameObject.name; } }

	public bool HideMainCloseButton;

    public bool HideTitle;

    public bool HideBackground;

    public Vector2 BackgroundDimensions = new Vector2(900, 650);

    public bool OverwriteBackgroundTint;

    public Color OverwrittenBackgroundColor;

    public bool SaveInStack = true;

    public bool EnableHighLayerTint;
}
