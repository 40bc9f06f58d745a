// Stand-in for NGUI's NGUIMath: widget bounds, pivot offsets and spring damping.
using UnityEngine;

public static class NGUIMath
{
	// Where the pivot sits inside a widget, from (0, 0) bottom-left to (1, 1) top-right.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = new Vector2(0.5f, 0.5f);
		if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft)
		{
			v.x = 0f;
		}
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
		{
			v.x = 1f;
		}
		if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
		{
			v.y = 1f;
		}
		else if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight)
		{
			v.y = 0f;
		}
		return v;
	}

	// The bounds of every active widget under content (itself included), in relativeTo's space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool bFirst = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			Vector2 po = GetPivotOffset(w.pivot);
			Vector2 size = w.localSize;
			float x0 = -po.x * size.x;
			float y0 = -po.y * size.y;
			Transform wt = w.transform;
			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0 + size.x, y0 + size.y, 0f),
				new Vector3(x0, y0 + size.y, 0f),
				new Vector3(x0 + size.x, y0, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(c));
				if (bFirst)
				{
					b = new Bounds(p, Vector3.zero);
					bFirst = false;
				}
				else
				{
					b.Encapsulate(new Bounds(p, Vector3.zero));
				}
			}
		}
		return b;
	}

	// The distance covered in deltaTime by a velocity that decays with strength; the velocity is
	// decayed in place.
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		float fKeep = (float)System.Math.Exp(-strength * deltaTime);
		Vector3 offset = velocity * ((1f - fKeep) / strength);
		velocity = velocity * fKeep;
		return offset;
	}
}
