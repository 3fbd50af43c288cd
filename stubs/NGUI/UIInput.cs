// Stands in for the NGUI UI kit: UIInput (a text field the host types into) and UISlider.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The label showing the text, or defaultText while the text is empty.
	public UILabel label;
	// Most characters typing may enter; 0 is no limit.
	public int maxChars = 0;

	string mText = "";
	string mDefaultText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value == null ? "" : value;
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value == null ? "" : value;
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label != null) label.text = mText.Length > 0 ? mText : mDefaultText;
	}

	// The host's entry for the keyboard: the field gets value (cut to maxChars) and is submitted with the return key;
	// OnSubmit goes up to the window holding the field, as the prefabs wire it.
	public void Type(string value)
	{
		if (value == null) value = "";
		if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
		text = value;
		SendMessageUpwards("OnSubmit", mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;
	int mSteps = 0;

	// 0 to 1, snapped to numberOfSteps when there are more than one.
	public float sliderValue
	{
		get { return mSteps > 1 ? Mathf.Round(mValue * (mSteps - 1)) / (mSteps - 1) : mValue; }
		set
		{
			float before = sliderValue;
			mValue = Mathf.Clamp01(value);
			Notify(before);
		}
	}

	public int numberOfSteps
	{
		get { return mSteps; }
		set
		{
			float before = sliderValue;
			mSteps = value;
			Notify(before);
		}
	}

	// A changed value goes up to the window holding the slider as OnSliderChange, as the prefabs wire it.
	void Notify(float before)
	{
		float now = sliderValue;
		if (now != before)
			SendMessageUpwards("OnSliderChange", now, SendMessageOptions.DontRequireReceiver);
	}
}
