// Stands in for the NGUI UI kit: UIDraggablePanel (with the drag-event members this game added), UIDragPanelContents and SpringPanel.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		MomentumAndSpring,
	}

	// Added by the game: a drag may be held to one direction.
	public enum DragOption
	{
		None,
		OneDirection,
	}

	// Which axes the content moves along.
	public Vector3 scale = Vector3.one;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;

	// Added by the game: a drag longer than mCallingDragEventRange in an allowed direction sends mDragEvent to mDragEventTarget.
	public DragOption m_DragOption = DragOption.None;
	public string mDragEvent;
	public GameObject mDragEventTarget;
	public Vector2 mCallingDragEventRange;
	public bool m_bCallingFromPositiveX;
	public bool m_bCallingFromNegativeX;
	public bool m_bCallingFromPositiveY;
	public bool m_bCallingFromNegativeY;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	Vector2 mDragged;

	// The content is pressed (a drag starts) or let go: a drag along an axis the content moves on (scale not 0),
	// in a direction allowed by m_bCallingFrom..., at least mCallingDragEventRange long, sends mDragEvent the drag.
	public void Press(bool pressed)
	{
		if (pressed) { mDragged = Vector2.zero; return; }
		if (mDragEventTarget == null || string.IsNullOrEmpty(mDragEvent)) return;
		bool x = scale.x != 0f && mDragged.x != 0f && (mDragged.x > 0f ? m_bCallingFromPositiveX : m_bCallingFromNegativeX) && Mathf.Abs(mDragged.x) >= mCallingDragEventRange.x;
		bool y = scale.y != 0f && mDragged.y != 0f && (mDragged.y > 0f ? m_bCallingFromPositiveY : m_bCallingFromNegativeY) && Mathf.Abs(mDragged.y) >= mCallingDragEventRange.y;
		if (x || y) mDragEventTarget.SendMessage(mDragEvent, mDragged, SendMessageOptions.DontRequireReceiver);
	}

	public void Drag(Vector2 delta)
	{
		mDragged += delta;
	}

	// Scrolls back so that the content's top-left corner is at the clipped region's top-left corner.
	// A panel that clips nothing shows all of its content, so there is nothing to scroll.
	public void ResetPosition()
	{
		UIPanel p = panel;
		if (p.clipping == UIDrawCall.Clipping.None) return;
		Vector4 bounds;
		if (!NGUITools.CalculateBounds(transform, transform, out bounds)) return;
		Vector4 clip = p.clipRange;
		float dx = scale.x != 0f ? bounds.x - (clip.x - clip.z * 0.5f) : 0f;
		float dy = scale.y != 0f ? bounds.w - (clip.y + clip.w * 0.5f) : 0f;
		transform.localPosition -= new Vector3(dx, dy, 0f);
		p.clipRange = new Vector4(clip.x + dx, clip.y + dy, clip.z, clip.w);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	UIDraggablePanel mPanel;

	// The panel this content drags: the one set, else the nearest one above it.
	public UIDraggablePanel draggablePanel
	{
		get
		{
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	void OnPress(bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}
}

public class SpringPanel : MonoBehaviour
{
}
