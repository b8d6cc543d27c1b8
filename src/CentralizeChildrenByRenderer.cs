/*
 * Each frame, moves every child cached at Start by the negated center of the bounds computed from
 * this transform's meshes.
 */
using UnityEngine;

public class CentralizeChildrenByRenderer : MonoBehaviour {
	Transform[] _children;

	void Start() {
		_children = transform.GetChildren().ToArray();
	}

	void Update() {
		var bounds = BriraVel.Utility.CalculateBoundariesByMesh(transform, false);
		foreach (var child in _children)
		{
			if (child == transform)
				continue;

			child.Translate(-bounds.center, Space.World);
		}
	}
}
