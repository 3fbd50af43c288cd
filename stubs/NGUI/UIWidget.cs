// Stands in for the NGUI UI kit: UIWidget, the base of everything drawn (colour, alpha, pivot, size).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public Transform cachedTransform { get { return transform; } }

	// Size in the widget's own units: its transform's scale gives the size on screen.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// There is no art to match, so only the position is snapped to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}

	// The widget's rectangle in its own units, placed by its pivot: xMin, yMin, xMax, yMax.
	internal Vector4 LocalRect()
	{
		Vector2 size = relativeSize;
		float x0, y0;
		switch (mPivot)
		{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: x0 = 0f; break;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x0 = -size.x; break;
			default: x0 = -size.x * 0.5f; break;
		}
		switch (mPivot)
		{
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: y0 = -size.y; break;
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y0 = 0f; break;
			default: y0 = -size.y * 0.5f; break;
		}
		return new Vector4(x0, y0, x0 + size.x, y0 + size.y);
	}
}
