/*
 * On enable, including in the editor, sets the 2D angle to a random value between the two
 * RotationLimits values.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Random2DRotation : MonoBehaviour {
	public Vector2 RotationLimits = new Vector2(0, 360);

	void OnEnable() {
		GetComponent<Transform>().Set2DAngle(Random.Range(RotationLimits.x, RotationLimits.y));
	}
}
