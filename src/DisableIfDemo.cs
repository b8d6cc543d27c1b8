using UnityEngine;

using NDF;

/// <summary>
/// Start is empty, so this component does nothing at runtime.
/// </summary>
public class DisableIfDemo : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
	
	}
	
	
}
