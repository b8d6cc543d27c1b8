using UnityEngine;

/// <summary>
/// One entry of a GUICarousel. The carousel places it; what it shows is up to the subclass or to
/// the other components of its object.
/// </summary>
public class GUICarouselItem : MonoBehaviour
{
}
