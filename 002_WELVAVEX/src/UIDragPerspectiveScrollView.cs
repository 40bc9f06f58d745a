using UnityEngine;

/// <summary>
/// Item of a UIPerspectiveScrollView: passes presses, drags and wheel turns on the item to the
/// scroll view, and carries the item's own panel, its data index and a sideways offset the scroll
/// view adds to its place.
/// </summary>
public class UIDragPerspectiveScrollView : MonoBehaviour
{
	public UIPerspectiveScrollView scrollView;

	[HideInInspector]
	public Transform mTrans;
	[HideInInspector]
	public UIPanel mPanel;
	// Index of the entry of the scroll view's data list shown by this item.
	[HideInInspector]
	public int dataIndex;

	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	void Start()
	{
		if (scrollView == null)
			scrollView = NGUITools.FindInParents<UIPerspectiveScrollView>(gameObject);
	}

	/// <summary>
	/// Shifts the item along x from the place the scroll view has just given it.
	/// </summary>
	public void SetPosXOffset(float fOffsetX)
	{
		Vector3 vPos = mTrans.localPosition;
		mTrans.localPosition = new Vector3(vPos.x + fOffsetX, vPos.y, vPos.z);
	}

	void OnPress(bool bPressed)
	{
		if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
			scrollView.Press(bPressed);
	}

	void OnDrag(Vector2 vDelta)
	{
		if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
			scrollView.Drag();
	}

	void OnScroll(float fDelta)
	{
		if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
			scrollView.Scroll(fDelta);
	}
}
