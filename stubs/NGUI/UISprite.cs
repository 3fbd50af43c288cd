// Stands in for the NGUI UI kit: UISprite and UIFilledSprite, with the icon calls this game added (SetIconEx, LoadAndSetIconEx, ChangeGray ...).
using System;
using UnityEngine;

public class UISprite : UIWidget
{
	public enum FillDirection
	{
		Horizontal,
		/// <summary>
		/// NGUI also has Vertical, Radial90 and Radial180, which do not exist here.
		/// </summary>
		Radial360,
	}

	// Called once the atlas of LoadAndSetIconEx is there, with the caller's parameter.
	public delegate void LoadBack(object obj);

	// Atlases are placeholders, so the default one of a prefab's sprite is a shared blank asset.
	const string DEFAULT_ATLAS = "atlas";
	const string DEFAULT_PATH = "ResDATA/ATLAS/";

	UIAtlas mAtlas;
	bool mAtlasSet;
	string mSpriteName = "";
	float mFillAmount = 1f;
	float mFillWidth = -1f;
	float mFillHeight = -1f;

	public UIAtlas atlas
	{
		get
		{
			if (!mAtlasSet)
			{
				mAtlas = Resources.Load<UIAtlas>(DEFAULT_ATLAS);
				mAtlasSet = true;
			}
			return mAtlas;
		}
		set
		{
			mAtlas = value;
			mAtlasSet = true;
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value == null ? "" : value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// Blank art has no nine-slice border.
	public Vector4 border { get { return Vector4.zero; } }

	// The part of the sprite drawn, in pixels; the whole sprite until set.
	public float FillWidth
	{
		get { return mFillWidth < 0f ? transform.localScale.x : mFillWidth; }
		set { mFillWidth = Mathf.Max(0f, value); }
	}

	public float FillHeight
	{
		get { return mFillHeight < 0f ? transform.localScale.y : mFillHeight; }
		set { mFillHeight = Mathf.Max(0f, value); }
	}

	// Shows spriteName from the atlas atlasName found under path.
	public void SetIconEx(string pSpriteName, string pAtlasName, string pPath = DEFAULT_PATH, bool bPixelPerfect = true)
	{
		atlas = Resources.Load<UIAtlas>(pPath + pAtlasName);
		spriteName = pSpriteName;
		mFillWidth = -1f;
		mFillHeight = -1f;
		if (bPixelPerfect) MakePixelPerfect();
	}

	// Loads the atlas, then shows the sprite; bKeepAtlas only concerns the real loader's cache (every blank atlas is kept).
	public void LoadAndSetIconEx(string pSpriteName, string pAtlasName, string pPath, bool bPixelPerfect = true, bool bKeepAtlas = false)
	{
		SetIconEx(pSpriteName, pAtlasName, pPath, bPixelPerfect);
	}

	public void LoadAndSetIconEx(string pSpriteName, string pAtlasName, string pPath, LoadBack loadBack, object obj = null, bool bPixelPerfect = true, bool bKeepAtlas = false)
	{
		SetIconEx(pSpriteName, pAtlasName, pPath, bPixelPerfect);
		if (loadBack != null) loadBack(obj);
	}

	// The same with a callback of the caller's own delegate type taking one object.
	public void LoadAndSetIconEx(string pSpriteName, string pAtlasName, string pPath, Delegate loadBack, object obj = null, bool bPixelPerfect = true, bool bKeepAtlas = false)
	{
		SetIconEx(pSpriteName, pAtlasName, pPath, bPixelPerfect);
		if (loadBack != null) loadBack.DynamicInvoke(obj);
	}

	// Shows this sprite's picture on another sprite.
	public void CopySprite(UISprite target)
	{
		target.atlas = atlas;
		target.spriteName = spriteName;
	}

	public void ChangeGray()
	{
		color = new Color(0.5f, 0.5f, 0.5f, alpha);
	}

	// Back from gray: takes the colour of the widget above it, white when there is none.
	public void ChangeParentColor()
	{
		Color c = Color.white;
		Transform p = transform.parent;
		if (p != null)
		{
			UIWidget w = NGUITools.First<UIWidget>(p.gameObject);
			if (w != null) c = w.color;
		}
		c.a = alpha;
		color = c;
	}
}

public class UIFilledSprite : UISprite
{
	/// <summary>
	/// Direction and invert are only stored, since nothing is drawn; NGUI draws the filled part
	/// from them.
	/// </summary>
	FillDirection mFillDirection = FillDirection.Radial360;
	bool mInvert;

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; }
	}

	public bool invert
	{
		get { return mInvert; }
		set { mInvert = value; }
	}
}
