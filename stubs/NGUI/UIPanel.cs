// Stand-in for NGUI's UIPanel and the Clipping enum of UIDrawCall: a panel keeps its depth,
// alpha and clip region (centre and size in the panel's local space, moved by clipOffset) and
// answers the geometry questions the game asks of them; nothing is drawn.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public int startingRenderQueue = 3000;
	// Run whenever clipOffset changes (the content scrolled).
	public OnClippingMoved onClipMove;

	[SerializeField]
	int mDepth;
	[SerializeField]
	Vector2 mClipOffset = Vector2.zero;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			mClipOffset = value;
			if (onClipMove != null)
			{
				onClipMove(this);
			}
		}
	}

	// Without clipping the region is the screen.
	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None)
			{
				return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
			}
			return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	public Vector2 GetViewSize()
	{
		Vector4 cr = finalClipRegion;
		return new Vector2(cr.z, cr.w);
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f;
			float y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (clipping == UIDrawCall.Clipping.None || clipping == UIDrawCall.Clipping.ConstrainButDontClip)
		{
			return true;
		}
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector4 cr = finalClipRegion;
		return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
	}

	// The offset that moves a rectangle (min, max, in the panel's local space; z is ignored) inside
	// the clip region: a smaller rectangle is pushed in from the edge it crosses, a larger one is
	// pulled until it covers the region from the edge it left.
	public Vector3 CalculateConstrainOffset(Vector3 min, Vector3 max)
	{
		Vector4 cr = finalClipRegion;
		float fSoftX = clipping == UIDrawCall.Clipping.SoftClip ? clipSoftness.x : 0f;
		float fSoftY = clipping == UIDrawCall.Clipping.SoftClip ? clipSoftness.y : 0f;
		Vector2 viewMin = new Vector2(cr.x - cr.z * 0.5f + fSoftX, cr.y - cr.w * 0.5f + fSoftY);
		Vector2 viewMax = new Vector2(cr.x + cr.z * 0.5f - fSoftX, cr.y + cr.w * 0.5f - fSoftY);
		return new Vector3(ConstrainAxis(min.x, max.x, viewMin.x, viewMax.x), ConstrainAxis(min.y, max.y, viewMin.y, viewMax.y), 0f);
	}

	static float ConstrainAxis(float min, float max, float viewMin, float viewMax)
	{
		bool bLarger = max - min > viewMax - viewMin;
		if (bLarger ? min > viewMin : min < viewMin)
		{
			return viewMin - min;
		}
		if (bLarger ? max < viewMax : max > viewMax)
		{
			return viewMax - max;
		}
		return 0f;
	}
}
