// Stand-in for NGUI's UIScrollView, UIDragScrollView, SpringPanel and UICenterOnChild. A scroll
// view moves its panel: the transform goes one way and the clip offset the other, so in the
// panel's own space the content stays put and the clip region moves over it. Drags forwarded by
// UIDragScrollView move it along its axis; the first drag after a press runs onDragStarted and
// the release puts the content back inside the view and runs onStoppedMoving. A spring eases the
// panel to a target in unscaled time and runs onFinished on arrival. SetFocus is a project
// addition to the toolkit.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool disableDragIfFits;
	public bool restrictWithinPanel = true;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;
	bool mPressed;
	bool mDragStarted;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	// A scroll view needs a clip region to move over its content.
	void Awake()
	{
		if (panel != null && panel.clipping == UIDrawCall.Clipping.None)
		{
			panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		}
	}

	bool ShouldMove
	{
		get
		{
			if (!disableDragIfFits)
			{
				return true;
			}
			Vector3 size = bounds.size;
			Vector2 view = panel.GetViewSize();
			return movement == Movement.Horizontal ? size.x > view.x : size.y > view.y;
		}
	}

	// Keeps only the movement along the scroll view's axis.
	internal Vector3 OnAxis(Vector3 v)
	{
		return movement == Movement.Horizontal ? new Vector3(v.x, 0f, 0f) : new Vector3(0f, v.y, 0f);
	}

	internal void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
	}

	// x and y from 0 to 1: how far the view has scrolled over the content, from its left and top.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector4 cr = panel.finalClipRegion;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float cx = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float cy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		MoveRelative(-OnAxis(new Vector3(cx - cr.x, cy - cr.y, 0f)));
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}

	// Centres the view on the index-th item of the grid under the scroll view, then keeps the
	// content inside the view.
	public void SetFocus(int index)
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		Transform item = grid != null ? grid.GetChild(index) : null;
		if (item == null)
		{
			return;
		}
		Vector3 p = transform.InverseTransformPoint(item.position);
		Vector4 cr = panel.finalClipRegion;
		MoveRelative(-OnAxis(new Vector3(p.x - cr.x, p.y - cr.y, 0f)));
		RestrictWithinBounds();
	}

	void RestrictWithinBounds()
	{
		Bounds b = bounds;
		MoveRelative(OnAxis(panel.CalculateConstrainOffset(b.min, b.max)));
	}

	internal void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			currentMomentum = Vector3.zero;
			return;
		}
		if (!mPressed)
		{
			return;
		}
		mPressed = false;
		if (!mDragStarted)
		{
			return;
		}
		if (restrictWithinPanel)
		{
			RestrictWithinBounds();
		}
		currentMomentum = Vector3.zero;
		if (onStoppedMoving != null)
		{
			onStoppedMoving();
		}
	}

	internal void Drag(Vector2 delta)
	{
		if (!ShouldMove)
		{
			return;
		}
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null)
			{
				onDragStarted();
			}
		}
		MoveRelative(OnAxis(new Vector3(delta.x, delta.y, 0f)));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;

	UIScrollView ScrollView
	{
		get
		{
			if (mScroll == null)
			{
				mScroll = NGUITools.FindInParents<UIScrollView>(transform);
			}
			return mScroll;
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && ScrollView != null)
		{
			ScrollView.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && ScrollView != null)
		{
			ScrollView.Drag(delta);
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		float fStep = 1f - (float)System.Math.Exp(-strength * RealTime.deltaTime);
		Vector3 after = Vector3.Lerp(before, target, fStep);
		bool bArrived = (after - target).sqrMagnitude < 0.01f;
		if (bArrived)
		{
			after = target;
		}
		UIPanel panel = GetComponent<UIPanel>();
		t.localPosition = after;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - (after.x - before.x), co.y - (after.y - before.y));
		}
		if (bArrived)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Centres the panel above it on a child; onFinished is read when the spring arrives, so a
// handler set just after CenterOn is called.
public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null)
		{
			return;
		}
		Transform pt = panel.transform;
		Vector4 cr = panel.finalClipRegion;
		Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(cr.x, cr.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null)
		{
			offset = sv.OnAxis(offset);
		}
		offset.z = 0f;
		SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, 8f).onFinished = Finished;
	}

	void Finished()
	{
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
