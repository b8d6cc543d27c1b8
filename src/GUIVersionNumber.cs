/*
 * Writes a fixed version label into the required text mesh on Awake.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class GUIVersionNumber : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<tk2dTextMesh>().text = "V 1.2.4";
	}
}
