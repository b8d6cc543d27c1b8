using UnityEngine;
using IQ;

/// <summary>
/// Shared base type for GUI controllers; it adds no members.
/// </summary>
public abstract class GUIControllerBase : MonoBehaviour
{
    // No Extra Fields
}
