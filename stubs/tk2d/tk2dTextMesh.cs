// Stand-in for 2D Toolkit's tk2dTextMesh: keeps text, colour, scale, anchor and sorting order; bounds are estimated from a fixed glyph box (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	/// <summary>Estimated glyph advance and line height, in local units before scale.</summary>
	const float CharWidth = 0.5f, LineHeight = 1f;

	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
	public TextAnchor anchor = TextAnchor.UpperLeft;

	/// <summary>Applies pending changes to the mesh; nothing is drawn here.</summary>
	public void Commit()
	{
	}

	/// <summary>Rebuilds the mesh; nothing is drawn here.</summary>
	public void ForceBuild()
	{
	}

	/// <summary>
	/// Local bounds the string would take at the current scale and anchor: the longest line sets
	/// the width, the line count the height; the anchor point sits at the origin.
	/// </summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);

		float w = longest * CharWidth * scale.x;
		float h = lines.Length * LineHeight * scale.y;

		float left, top;
		switch (anchor)
		{
			case TextAnchor.UpperLeft:    left = 0;      top = 0;     break;
			case TextAnchor.UpperCenter:  left = -w / 2; top = 0;     break;
			case TextAnchor.UpperRight:   left = -w;     top = 0;     break;
			case TextAnchor.MiddleLeft:   left = 0;      top = h / 2; break;
			case TextAnchor.MiddleCenter: left = -w / 2; top = h / 2; break;
			case TextAnchor.MiddleRight:  left = -w;     top = h / 2; break;
			case TextAnchor.LowerLeft:    left = 0;      top = h;     break;
			case TextAnchor.LowerCenter:  left = -w / 2; top = h;     break;
			default:                      left = -w;     top = h;     break;
		}

		return new Bounds(new Vector3(left + w / 2, top - h / 2, 0), new Vector3(w, h, 0));
	}
}
