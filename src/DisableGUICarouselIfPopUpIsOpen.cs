/*
 * Keeps the carousel disabled while the pop-up is open, re-checking every twelfth frame.
 */
using UnityEngine;

[RequireComponent(typeof(GUICarousel))]
public class DisableGUICarouselIfPopUpIsOpen : MonoBehaviour
{
    private GUICarousel _carousel;

    private void Start()
    {
        _carousel = GetComponent<GUICarousel>();
        if (_carousel == null)
        {
            enabled = false;
            return;
        }
    }

    private void LateUpdate()
    {
        // The toggle can lag the pop-up by up to eleven frames.
        if (Time.frameCount%12 != 0)
        {
            return;
        }

        _carousel.enabled = !PopUpGUIController.Instance.IsOpen;
    }
}
