// Stands in for the NGUI UI kit: UISpriteAnimation (with the end callback this game added).
using System;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	int mFPS = 30;
	string mPrefix = "";
	bool mLoop = true;
	bool mActive = true;
	UISprite mSprite;

	// Added by the game: called when an animation that does not loop has shown its last frame.
	public Action mEndCallBack;

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	// The frames are the atlas's sprites whose names start with this.
	public string namePrefix
	{
		get { return mPrefix; }
		set { mPrefix = value == null ? "" : value; }
	}

	public bool loop
	{
		get { return mLoop; }
		set { mLoop = value; }
	}

	// The sprite on the same object, which shows the frames.
	public UISprite targetSprite
	{
		get
		{
			if (mSprite == null) mSprite = GetComponent<UISprite>();
			return mSprite;
		}
	}

	// Plays again from the first frame.
	public void Reset()
	{
		mActive = true;
	}

	// A blank atlas holds no frames for namePrefix: there is nothing to show, so an animation that does not loop
	// ends on its first update.
	void Update()
	{
		if (!mActive || mLoop) return;
		mActive = false;
		if (mEndCallBack != null) mEndCallBack();
	}
}
