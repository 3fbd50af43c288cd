// Stands in for the NGUI UI kit: the button scripts (UIButton, UIImageButton, UIButtonMessage, UIButtonScale) and UICheckbox.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool mEnabled = true;

	// The object whose look follows the button's state: the button itself.
	public GameObject tweenTarget { get { return gameObject; } }

	// A disabled button takes no taps: its collider is switched off with it.
	public bool isEnabled
	{
		get
		{
			Collider c = NGUITools.First<Collider>(gameObject);
			return c != null ? c.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider c = NGUITools.First<Collider>(gameObject);
			if (c != null) c.enabled = value;
		}
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	// A touch screen has no hover: pressed while held, normal once let go.
	void OnPress(bool isPressed)
	{
		if (!enabled || target == null) return;
		string name = isPressed ? pressedSprite : normalSprite;
		if (!string.IsNullOrEmpty(name)) target.spriteName = name;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	// Gets functionName with the button as argument; the button itself when not set.
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonScale : MonoBehaviour
{
	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mScale = transform.localScale;
	}

	// Back to the size the button had at the start.
	public void Reset()
	{
		Start();
		transform.localScale = mScale;
	}
}

public class UICheckbox : MonoBehaviour
{
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { mChecked = value; }
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
