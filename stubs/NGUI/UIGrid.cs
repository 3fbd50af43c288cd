// Stands in for the NGUI UI kit: UIGrid and UITable, which lay out their children.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		/// <summary>
		/// NGUI also has Vertical, which does not exist here, so grids always fill rows.
		/// </summary>
		Horizontal,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	// Cells in a line before the next line starts; 0 keeps one line.
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Sorts the children by name before placing them.
	public bool sorted = false;
	// Set to lay out again on the next frame.
	public bool repositionNow = false;

	bool mResetPanel;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Added by the game: the next Reposition also scrolls the draggable panel holding the grid back to its start.
	public void SetStartValue(bool bResetPanel)
	{
		mResetPanel = bResetPanel;
	}

	// Places the active children in cells, left to right then top to bottom.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (mResetPanel)
		{
			mResetPanel = false;
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (panel != null) panel.ResetPosition();
		}
	}
}

public class UITable : MonoBehaviour
{
	// Stacks the active children top to bottom, each one's widgets starting where the one above ends.
	public void Reposition()
	{
		float top = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = new Vector3(0f, 0f, z);
			Vector4 b;
			if (!NGUITools.CalculateBounds(t, transform, out b)) continue;
			t.localPosition = new Vector3(-b.x, top - b.w, z);
			top -= b.w - b.y;
		}
	}
}
