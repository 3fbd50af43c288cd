// Stands in for the NGUI UI kit: UIPanel (clipping state) and UIDrawCall's clipping kinds.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	// The region a prefab sets is not known for a placeholder panel: it is the screen.
	Vector4 mClipRange = new Vector4(0f, 0f, Screen.width, Screen.height);
	Vector2 mClipSoftness = Vector2.zero;

	// What the visible region was when CheckVisibility was last read.
	bool mChecked;
	Vector4 mCheckedClip;
	Vector3 mCheckedPos;

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	// Centre (x, y) and size (z, w) of the clipped region, in the panel's units.
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	// True when the visible region (clip range or panel position) has changed since the last time it was asked.
	public bool CheckVisibility
	{
		get
		{
			Vector3 pos = transform.localPosition;
			bool changed = !mChecked || mCheckedClip != mClipRange || mCheckedPos != pos;
			mChecked = true;
			mCheckedClip = mClipRange;
			mCheckedPos = pos;
			return changed;
		}
	}

	// Nothing is drawn, so there are no draw calls to rebuild.
	public void Refresh() { }

	public void SetAlphaRecursive(float val)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			w.alpha = val;
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		/// <summary>
		/// NGUI also has HardClip and AlphaClip, which do not exist here.
		/// </summary>
		SoftClip,
	}
}
