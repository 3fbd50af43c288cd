// Stands in for the NGUI UI kit: UICamera, which sends touches to the touched object, and the host's entry for a tap.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		// A tap never drags; a swipe does.
		public bool dragStarted;
	}

	// The touch being handled, while its events are sent; null otherwise.
	public static MouseOrTouch currentTouch;

	// The camera the UI is seen through: the first active camera in the scene.
	public static Camera mainCamera
	{
		get
		{
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				Camera cam = NGUITools.First<Camera>(go);
				if (cam != null) return cam;
			}
			return null;
		}
	}

	// The host's entry for a tap on go: OnPress(true), OnPress(false) and OnClick go to every script on it (its
	// UIEventListener, UIButtonMessage, UICheckbox ... included). An inactive object, or one whose collider or button
	// is disabled, takes no tap: then false is returned.
	public static bool Tap(GameObject go)
	{
		if (!Accepts(go)) return false;
		currentTouch = new MouseOrTouch();
		try
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	// The host's entry for a swipe on go: OnPress(true), OnDrag(delta) and OnPress(false) go to every script on it,
	// as a touch that moves by delta and is let go. An object that takes no tap takes no swipe: then false is returned.
	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (!Accepts(go)) return false;
		currentTouch = new MouseOrTouch();
		currentTouch.dragStarted = true;
		try
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	static bool Accepts(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Component[] cs = go.GetComponents(typeof(Collider));
		if (cs.Length > 0)
		{
			bool on = false;
			foreach (Component c in cs) on |= ((Collider)c).enabled;
			if (!on) return false;
		}
		foreach (Component b in go.GetComponents(typeof(UIButton)))
			if (!((UIButton)b).isEnabled) return false;
		return true;
	}
}
