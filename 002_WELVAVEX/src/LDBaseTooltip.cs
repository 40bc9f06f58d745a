using UnityEngine;

/// <summary>
/// A tooltip under the UI root that points at an anchor. pointScale is the anchor's size in UI
/// units: a placement keeps the tooltip just outside it (above, right, below, left or a corner).
/// Rects are in the UI root's units, centred on the screen, as Util.IsScreenInRect takes them.
/// </summary>
public class LDBaseTooltip : MonoBehaviour
{
	[HideInInspector]
	public Vector3 pointScale = Vector3.zero;

	// The widget whose size is the tooltip's size.
	public UIWidget kBackWidget;

	public virtual void SetData(object[] Params)
	{
	}

	public virtual void SetPanelDepth(int iDepth)
	{
		UIPanel kPanel = GetComponent<UIPanel>();
		if (kPanel != null)
			kPanel.depth = iDepth;
	}

	public Vector2 GetToolTipSize()
	{
		return kBackWidget != null ? new Vector2(kBackWidget.width, kBackWidget.height) : Vector2.zero;
	}

	public Rect GetToolTipRect()
	{
		Vector2 vSize = GetToolTipSize();
		Vector3 vCenter = transform.localPosition;
		return new Rect(vCenter.x - vSize.x * 0.5f, vCenter.y - vSize.y * 0.5f, vSize.x, vSize.y);
	}

	public bool IsInScreen()
	{
		return Util.IsScreenInRect(GetToolTipRect());
	}

	public void SetPosWpByTop(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 0f, 1f); }
	public void SetPosWpByBot(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 0f, -1f); }
	public void SetPosWpByLeft(Vector3 vWorldPos) { SetPosBySide(vWorldPos, -1f, 0f); }
	public void SetPosWpByRight(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 1f, 0f); }
	public void SetPosWpByLT(Vector3 vWorldPos) { SetPosBySide(vWorldPos, -1f, 1f); }
	public void SetPosWpByRT(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 1f, 1f); }
	public void SetPosWpByLB(Vector3 vWorldPos) { SetPosBySide(vWorldPos, -1f, -1f); }
	public void SetPosWpByRB(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 1f, -1f); }
	public void SetPosWpByCenter(Vector3 vWorldPos) { SetPosBySide(vWorldPos, 0f, 0f); }

	/// <summary>
	/// Centres the tooltip on rc (a rect worked out for the anchor at vWorldPos).
	/// </summary>
	public void SetPosWpByRect(Vector3 vWorldPos, Rect rc)
	{
		SetLocalPosition(new Vector3(rc.center.x, rc.center.y, ToLocal(vWorldPos).z));
	}

	/// <summary>
	/// Places the tooltip on the anchor, then moves it the least needed to lie fully on screen.
	/// </summary>
	public void SetPosWpByInScreen(Vector3 vWorldPos)
	{
		SetPosWpByCenter(vWorldPos);
		Vector2 vSize = GetToolTipSize();
		Vector3 vPos = transform.localPosition;
		float fHalfW = Mathf.Max(0f, (Screen.width - vSize.x) * 0.5f);
		float fHalfH = Mathf.Max(0f, (Screen.height - vSize.y) * 0.5f);
		vPos.x = Mathf.Clamp(vPos.x, -fHalfW, fHalfW);
		vPos.y = Mathf.Clamp(vPos.y, -fHalfH, fHalfH);
		SetLocalPosition(vPos);
	}

	// fSideX/fSideY: -1, 0 or 1 for the side of the anchor the tooltip goes to.
	private void SetPosBySide(Vector3 vWorldPos, float fSideX, float fSideY)
	{
		Vector2 vSize = GetToolTipSize();
		Vector3 vPos = ToLocal(vWorldPos);
		vPos.x += fSideX * (pointScale.x + vSize.x) * 0.5f;
		vPos.y += fSideY * (pointScale.y + vSize.y) * 0.5f;
		SetLocalPosition(vPos);
	}

	private Vector3 ToLocal(Vector3 vWorldPos)
	{
		return transform.parent != null ? transform.parent.InverseTransformPoint(vWorldPos) : vWorldPos;
	}

	private void SetLocalPosition(Vector3 vPos)
	{
		transform.localPosition = new Vector3(vPos.x, vPos.y, transform.localPosition.z);
	}
}
