// Stands in for the NGUI UI kit: NGUITools (activation, widget colliders) and the bounds of widgets.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// A box collider around the widgets of the object, so that it can be tapped.
	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider box = First<BoxCollider>(go);
		if (box == null) box = go.AddComponent<BoxCollider>();
		Vector4 b;
		if (CalculateBounds(go.transform, go.transform, out b))
		{
			box.center = new Vector3((b.x + b.z) * 0.5f, (b.y + b.w) * 0.5f, 0f);
			box.size = new Vector3(b.z - b.x, b.w - b.y, 0f);
		}
		else
		{
			box.center = Vector3.zero;
			box.size = Vector3.zero;
		}
	}

	// The first T on the object, without adding one (asking a placeholder for a component adds it).
	internal static T First<T>(GameObject go) where T : Component
	{
		Component[] found = go.GetComponents(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	// The nearest T on the object or above it, without adding one.
	internal static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = First<T>(t.gameObject);
			if (found != null) return found;
		}
		return null;
	}

	// The rectangle (xMin, yMin, xMax, yMax) that the active widgets under root cover, in relativeTo's units.
	internal static bool CalculateBounds(Transform root, Transform relativeTo, out Vector4 rect)
	{
		bool any = false;
		float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector4 r = w.LocalRect();
			Transform t = w.transform;
			Vector3[] corners =
			{
				new Vector3(r.x, r.y, 0f), new Vector3(r.x, r.w, 0f),
				new Vector3(r.z, r.y, 0f), new Vector3(r.z, r.w, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(t.TransformPoint(c));
				if (!any)
				{
					x0 = x1 = p.x;
					y0 = y1 = p.y;
					any = true;
				}
				else
				{
					x0 = Mathf.Min(x0, p.x); x1 = Mathf.Max(x1, p.x);
					y0 = Mathf.Min(y0, p.y); y1 = Mathf.Max(y1, p.y);
				}
			}
		}
		rect = new Vector4(x0, y0, x1, y1);
		return any;
	}
}
