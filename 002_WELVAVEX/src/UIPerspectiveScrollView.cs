/*
 * Runs a horizontal NGUI scroll view that shows a long data list through a fixed pool of child
 * objects. It slides that pool along the list as the panel moves, and styles each child by its
 * distance from the panel's centre. Press, Drag and Scroll take their input from UICamera's
 * current touch and move the panel by changing its transform and clip offset together. After
 * release, LateUpdate spends leftover momentum, then springs the panel so the child nearest the
 * centre sits in the middle. InitChild must run after the children are added through AddChild and
 * before input arrives, because FindCenterChild and the per-frame layout need a centre child. The
 * caller supplies data through UpdateChildItem and hears about centre changes through
 * ChangeCenterChildCallback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple drag-based scrolling script that works using the panel's clipping.
/// To set this up, you must create a standard object with sprite or label(s) attached,
/// and then parent it to a clipped panel. Note that the panel must have collider(s) for this script to work.
/// Don't forget to add a Drag Scroll View script to each dragable child object.
/// </summary>

public class UIPerspectiveScrollView : MonoBehaviour
{
	protected Transform mTrans;
	protected UIPanel mPanel;
	/// <summary>
	/// Drag intersects touch rays with this plane to turn screen motion into world motion. Press
	/// builds it through the press point, facing along the content's back direction.
	/// </summary>
	protected Plane mPlane;
	/// <summary>
	/// The last world point hit on mPlane. Each Drag step moves by the difference from this point.
	/// </summary>
	protected Vector3 mLastPos;
	protected bool mPressed = false;
	protected float mScroll = 0f;

	protected Bounds mBounds;
	protected bool mCalculatedBounds = false;
	protected bool mShouldMove = false;
	/// <summary>
	/// Stops UpdatePosition from re-entering itself while it repositions the panel.
	/// </summary>
	protected bool mIgnoreCallbacks = false;
    protected bool mDragStarted = false;

	/// <summary>
	/// Simplified drag and scroll offset.
	/// </summary>

	public bool iOSDragEmulation = true;

	/// <summary>
	/// Pixels per second to apply when using the scroll wheel.
	/// </summary>

	public float scrollWheelFactor = 0.25f;

	/// <summary>
	/// Damping threshold for the scroll momentum. The lower the framerate the higher this value should be.
	/// </summary>
	public float momentumAmount = 35f;

    /// <summary>
    /// Multiplies each drag step's movement. The step is halved again while the content lies
    /// outside the panel.
    /// </summary>
    public float offsetSpeed = 1f;

    /// <summary>
    /// Spacing in local units between child slots. It is also the distance one wrap or SetCenter
    /// step shifts the panel.
    /// </summary>
    public int cellWidth = 40;

    public UpdateChildItemForm UpdateChildItem = null;

    public ChangeCenterChildCallbackForm ChangeCenterChildCallback = null;

    /// <summary>
    /// Subtracted from the magnitude of each non-centre child's x offset in UpdateChild.
    /// </summary>
    public int centerDistance = 50;

    public float centerScaleRate = 0.95f;

    /// <summary>
    /// x is the value at the panel centre and y the value approached farther out. z is how many
    /// panel half-widths away y is reached, because UpdateChild lerps with distance / (halfWidth *
    /// z) and the lerp clamps. This one sets the children's x offset.
    /// </summary>
    public Vector3 cellOffsetFrom_To_MaxSizeRate = new Vector3(30, 0, 3);

    /// <summary>
    /// The same scheme as the offset curve above, applied to the children's scale.
    /// </summary>
    public Vector3 scaleRateFrom_To_MaxSizeRate = new Vector3(1, 0.1f, 3);

    /// <summary>
    /// The same scheme applied to the children's y rotation in degrees.
    /// </summary>
    public Vector3 rotationRateFrom_To_MaxSizeRate = new Vector3(90, 0, 3);

    /// <summary>
    /// The pool size. Beyond it, AddChild stores data without creating objects.
    /// </summary>
    [HideInInspector]
    public int MaxChildObjCount = 9;

    /// <summary>
    /// How many cells from either end of the pool the panel may travel before UpdateWrapContents
    /// slides the data window.
    /// </summary>
    [HideInInspector]
    public int WrapChildCount = 3;

    [HideInInspector]
    [SerializeField] Vector3 scale = new Vector3(1f, 0, 0);

	protected Vector3 mMomentum = Vector3.zero;
    /// <summary>
    /// -10 means no touch owns the drag.
    /// </summary>
    protected int mDragID = -10;

    /// <summary>
    /// The panel's starting local x. It is the reference for wrap distance and for the absolute
    /// position set in UpdateChildPos.
    /// </summary>
    private float OriginLocalPosX;
    protected List<UIDragPerspectiveScrollView> mChildren = new List<UIDragPerspectiveScrollView>();
    private UIDragPerspectiveScrollView centerChild = null;

    /// <summary>
    /// Holds every data item. The children show a contiguous window of it, and each child's
    /// dataIndex points into it.
    /// </summary>
    private List<object> mDataList = new List<object>();
    /// <summary>
    /// Panel corners and centre in this transform's local space, recomputed by several methods
    /// before use.
    /// </summary>
    private Vector3[] corners;
    private Vector3 center;
    /// <summary>
    /// The data index last reported through ChangeCenterChildCallback. It lets a rebinding of the
    /// same child be detected.
    /// </summary>
    private int centerDataIndex = -1;

    /// <summary>
    /// The touch's total delta when the drag began. It is subtracted from later touch positions so
    /// the first drag step does not jump by the drag threshold.
    /// </summary>
    protected Vector2 mDragStartOffset = Vector2.zero;

	/// <summary>
	/// Panel that's being used by the scroll view.
	/// </summary>

	public UIPanel  panel {get { return mPanel; }}

	/// <summary>
	/// Whether the scroll view is being dragged.
	/// </summary>

	public bool isDragging { get { return mPressed && mDragStarted; } }

	/// <summary>
	/// Bounds of the scroll view contents, relative to the scroll view's local space.
	/// </summary>

	virtual public Bounds bounds
	{
		// The widget bounds are computed once and cached. Press, ResetPosition, UpdatePosition and
		// InvalidateBounds clear the flag to force a recompute.
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
            }
			return mBounds;
		}
	}

	/// <summary>
	/// Whether the contents of the scroll view can move horizontally.
	/// </summary>

	public bool canMoveHorizontally { get { return true; } }

	/// <summary>
	/// Whether the contents of the scroll view can move vertically.
	/// </summary>

    public bool canMoveVertically { get { return false; } }

	/// <summary>
	/// Calculate the offset necessary to constrain the scroll view to be within the panel's bounds.
	/// </summary>

	virtual public bool shouldMoveHorizontally
	{
		get
		{
			// Soft clipping adds its softness on both sides. For example, width 500 + 2*4 = 508
			// against a 500-wide panel rounds to 8, so the result is true.
			float size = bounds.size.x;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.x * 2f;
			return Mathf.RoundToInt(size - mPanel.width) > 0;
		}
	}

	/// <summary>
	/// Calculate the offset necessary to constrain the scroll view to be within the panel's bounds.
	/// </summary>

	virtual public bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
			return Mathf.RoundToInt(size - mPanel.height) > 0;
		}
	}

	/// <summary>
	/// Whether the scroll view should be able to move horizontally or vertically.
	/// </summary>

	virtual protected bool shouldMove
	{
		get
		{
			// Because this is fixed at true, Press never returns early here and Scroll always
			// marks the view as moving.
			return true;
		}
	}

	/// <summary>
	/// Current momentum, exposed just in case it's needed.
	/// </summary>

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		// The setter raises the move flag so LateUpdate applies the new momentum.
		set { mMomentum = value; mShouldMove = true; }
	}

    // Use this for initialization
    void Awake()
    {
        mTrans = base.transform;
        OriginLocalPosX = mTrans.localPosition.x;
        mPanel = GetComponent<UIPanel>();

        // Unclipped panels are switched to constrain-without-clip, so the branches below that test
        // for clipping other than None run for them.
        if (mPanel.clipping == UIDrawCall.Clipping.None) mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        if (scale.sqrMagnitude > 0.001f) scale = Vector3.zero;
    }

	void OnEnable () {  }
    void Start() { }

	/// <summary>
	/// Restrict the scroll view's contents to be within the scroll view's bounds.
	/// </summary>

	public bool RestrictWithinBounds (bool instant)
	{
		return RestrictWithinBounds(instant, true, true);
	}

	/// <summary>
	/// Restrict the scroll view's contents to be within the scroll view's bounds.
	/// </summary>

	public bool RestrictWithinBounds (bool instant, bool horizontal, bool vertical) { return false; }

	/// <summary>
	/// Disable the spring movement.
	/// </summary>

	public void DisableSpring ()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>
	/// Set the drag scroll value and update dependent widgets. The 'x' and 'y' parameters are 0 to 1 range.
	/// </summary>

    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        DisableSpring();

        Bounds b = bounds;
        // Returns without moving when the content has zero width or zero height.
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;

        Vector4 cr = mPanel.finalClipRegion;

        float hx = cr.z * 0.5f;
        float hy = cr.w * 0.5f;

        // These are the allowed positions of the clip centre. For example, bounds -200..600 with a
        // 400-wide clip give a half-width of 200, so left is 0 and right is 400, and x = 0.5 puts
        // ox at 200.
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;

        // Soft clipping uses a different approach
        if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= mPanel.clipSoftness.x;
            right += mPanel.clipSoftness.x;
            bottom -= mPanel.clipSoftness.y;
            top += mPanel.clipSoftness.y;
        }

        // Calculate the offset based on the scroll value
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);

        // Update the position
        if (!updateScrollbars)
        {
            Vector3 v = mTrans.localPosition;
            // Shifts the transform by the clip centre's displacement so the content moves on
            // screen.
            if (canMoveHorizontally) v.x += cr.x - ox;
            if (canMoveVertically) v.y += cr.y - oy;
            mTrans.localPosition = v;
        }

        // Update the clipping offset
        if (canMoveHorizontally) cr.x = ox;
        if (canMoveVertically) cr.y = oy;

        Vector4 bcr = mPanel.baseClipRegion;
        // clipOffset is relative to the base clip region, so this puts the clip centre at ox.
        mPanel.clipOffset = new Vector2(cr.x - bcr.x, cr.y - bcr.y);
    }

	/// <summary>
	/// Call this function when the panel is resized to recalculate the bounds.
	/// </summary>

	public void InvalidateBounds () { mCalculatedBounds =  false; }

	/// <summary>
	/// Reset the scroll view's position to the top-left corner.
	/// </summary>

	[ContextMenu("Reset Clipping Position")]
	public void ResetPosition ()
	{
		if (NGUITools.GetActive(this))
		{
			mCalculatedBounds = false;
			Vector2 pivotOffset = NGUIMath.GetPivotOffset(UIWidget.Pivot.Center);
			// The centre pivot gives 0.5 on both axes. The first call moves the transform; the
			// second recomputes only the clip offset from the now-cached bounds.
			SetDragAmount(pivotOffset.x, 1f - pivotOffset.y, false);
			SetDragAmount(pivotOffset.x, 1f - pivotOffset.y, true);
		}
	}
	/// <summary>
	/// Recalculate the bounds and set the drag amount for the center pivot.
	/// </summary>

	public void UpdatePosition ()
	{
		if (!mIgnoreCallbacks)
		{
			// Bounds are recomputed before the centre drag amount is applied once.
			mIgnoreCallbacks = true;
			mCalculatedBounds = false;
			Vector2 pivotOffset = NGUIMath.GetPivotOffset(UIWidget.Pivot.Center);
			float x = pivotOffset.x;
			float y = 1f - pivotOffset.y;
			SetDragAmount(x, y, false);
			mIgnoreCallbacks = false;
		}
	}

	/// <summary>
	/// Move the panel by the specified amount.
	/// </summary>

	virtual public void MoveRelative (Vector3 relative)
	{
		// Content moves by relative while the clip offset moves the opposite way, so the visible
		// region stays fixed in the parent's space.
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
	}

	/// <summary>
	/// Move the panel to the specified world position.
	/// </summary>

	public void MoveAbsolute (Vector3 absolute)
	{
		// Both points are converted so the object's translation cancels, leaving only the world
		// vector expressed in local axes.
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>
	/// Create a plane on which we will be performing the dragging.
	/// </summary>

	public void Press (bool pressed)
	{
		// Controller navigation does not drag this view.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;

		if (pressed)
		{
            mDragStarted = false;
            mDragStartOffset = Vector2.zero;
        }

        if (enabled && NGUITools.GetActive(gameObject))
        {
            // FindCenterChild dereferences centerChild, so Press needs InitChild to have run
            // first.
            FindCenterChild();
            // Only a release by the touch that owns the drag clears the drag ID.
            if (!pressed && mDragID == UICamera.currentTouchID) mDragID = -10;

            mCalculatedBounds = false;
            mShouldMove = shouldMove;
            if (!mShouldMove) return;

            mPressed = pressed;

            if (pressed)
            {
                // Remove all momentum on press
                mMomentum = Vector3.zero;
                mScroll = 0;

                // Disable the spring movement
                DisableSpring();

                // Remember the hit position
                mLastPos = UICamera.lastWorldPosition;

                // Create the plane to drag along
                mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);

                // Ensure that we're working with whole numbers, keeping everything pixel-perfect
                Vector2 co = mPanel.clipOffset;
                // Clip offset and position are rounded together so they stay matched as whole
                // units.
                co.x = Mathf.Round(co.x);
                co.y = Mathf.Round(co.y);
                mPanel.clipOffset = co;

                Vector3 v = mTrans.localPosition;
                v.x = Mathf.Round(v.x);
                v.y = Mathf.Round(v.y);
                mTrans.localPosition = v;
            }
            else
            {
                if (mPanel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);

                // On release, a spring starts that brings the nearest child to the panel centre.
                CenterChildCenterOn();
            }
        }
	}

	/// <summary>
	/// Drag the object along the plane.
	/// </summary>

	public void Drag ()
	{
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
        if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
        {
            // The first touch to drag becomes the owner of the drag.
            if (mDragID == -10) mDragID = UICamera.currentTouchID;

            // With this setting, NGUI decides whether a click still fires from how far the touch
            // moved.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            if (!mDragStarted)
            {
                mDragStarted = true;
                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }

            // The literal is non-empty, so the ray always comes from the touch position minus the
            // offset recorded at drag start.
            Ray ray2 = "smoothDragStart".Length > 0
                ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset)
                : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

            float dist = 0f;

            if (mPlane.Raycast(ray2, out dist))
            {
                Vector3 currentPos = ray2.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
                {
                    // The step is reduced to this transform's local x axis. Only horizontal
                    // movement survives, whatever the plane or camera angle.
                    offset = mTrans.InverseTransformDirection(offset);
                        offset.y = 0;
                        offset.z = 0;
                    offset = mTrans.TransformDirection(offset);
                }

                // Adjust the momentum
                mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                // Move the scroll view
                Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);
                // Momentum has just moved 0.67 of the way toward itself plus 0.01 * momentumAmount
                // of the step; with the default of 35 it gains about 0.23 of the offset. A
                // constrain offset above one unit means the content is past the panel edge, so it
                // moves at half speed and loses half its momentum.
                if (constraint.magnitude > 1f)
                {
                    MoveAbsolute(offset * 0.5f * offsetSpeed);
                    mMomentum *= 0.5f;
                }
                else
                {
                    MoveAbsolute(offset * offsetSpeed);
                }

                // Checked on every drag step so the centre-change callback fires mid-drag.
                FindCenterChild();
            }
        }
	}

	/// <summary>
	/// Scroll the object.
	/// </summary>

	public void Scroll (float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f)
		{
			DisableSpring();
			mShouldMove |= shouldMove;

			// A change of wheel direction drops the accumulated amount before adding the new
			// delta.
			if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
			mScroll += delta * scrollWheelFactor;
		}
	}

    void LateUpdate()
    {
        // Space asks the game manager's UI manager to show the main panel, even outside play mode.
        if (Input.GetKeyDown(KeyCode.Space)) Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
        if (!Application.isPlaying) return;
        float t = RealTime.deltaTime;

        // Runs before the movement check, so layout, wrapping and styling follow the panel while
        // it rests or springs.
        UpdateChild();

        if (!mShouldMove) return;

        // Apply momentum
        if (!mPressed)
        {
            if (mMomentum.magnitude > 0.0001f)
            {
                // SpringDampen decays mMomentum in place and returns this frame's displacement.
                Vector3 vMomentum = NGUIMath.SpringDampen(ref mMomentum, 9f, t);

                MoveAbsolute(vMomentum);

                if (mPanel.clipping != UIDrawCall.Clipping.None)
                {
                    RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
                }
            }
            else
            {
                mMomentum = Vector3.zero;
                SpringPanel sp = GetComponent<SpringPanel>();
                // While a spring is still moving the panel, the view stays in the moving state and
                // checks again next frame.
                if (sp != null && sp.enabled) return;

                // Momentum is spent, so the panel settles on the nearest child and stops updating
                // movement until the next press or scroll.
                mShouldMove = false;
                FindCenterChild();
                CenterChildCenterOn();
            }
        }
        else
        {
            // While held, momentum keeps decaying without moving anything, so a pause before
            // release leaves little fling.
            NGUIMath.SpringDampen(ref mMomentum, 9f, t);
        }
    }

    public UIDragPerspectiveScrollView GetCenterChild()
    {
        return centerChild;
    }

    public void InitChild()
    {
        // Children are named by their 1-based slot.
        for (int i = 0; i < mChildren.Count; i++)
        {
            mChildren[i].gameObject.name = (i + 1).ToString();
        }

        corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        // NGUI's worldCorners run bottom-left, top-left, top-right, bottom-right, so corners 0 and
        // 2 are opposite and their midpoint is the panel centre.
        center = Vector3.Lerp(corners[0], corners[2], 0.5f);

        // The middle slot becomes the first centre child; with nine children that is index 4. At
        // least one child must exist.
        if (centerChild == null) centerChild = mChildren[GetChildrenCenterIdx()];

        // Slot i is bound to data item i until scrolling wraps the window.
        for (int i = 0; i < mChildren.Count && i < mDataList.Count; i++)
        {
            mChildren[i].dataIndex = i;
            if (UpdateChildItem != null) UpdateChildItem(mChildren[i].gameObject, mDataList[i]);
        }

        UpdateChild();
    }

    int GetChildrenCenterIdx()
    {
        // A single child is its own middle.
        if (mChildren.Count <= 1) return 0;
        return mChildren.Count / 2;
    }

    int GetFrontChildIndex(int dataListIdx)
    {
        int frontIdx = 0;
        float halfValue = mChildren.Count / 2.0f;
            
        // With 9 children, half is 4.5 and (int)half is 4. With 20 items, index 18 gives front 11,
        // index 3 gives 0, and index 10 gives 6, which puts item 10 in slot 4.
        if(dataListIdx + (int)halfValue >= mDataList.Count) // 最后一页
        {
            // AddChild adds a child only together with a data item, so the data count is never
            // below the child count and this stays non-negative.
            frontIdx = mDataList.Count - mChildren.Count;
        }
        else if (dataListIdx < halfValue) // 第一页
        {
            frontIdx = 0;
        }
        else // 中间
        {
            frontIdx = dataListIdx - (int)halfValue;
        }
        return frontIdx;
    }

    /// <summary>
    /// set center child
    /// </summary>
    /// <param name="childDataIdx">DataIndex</param>
    public void SetCenter(int childDataIdx)
    {
        // Out-of-range indices are ignored.
        if (mDataList.Count <= childDataIdx || childDataIdx < 0) return;
        int setCenterIdx = 0;
        // Every slot is rebound from the window start, remembering which slot now holds the
        // requested item.
        int startIdx = GetFrontChildIndex(childDataIdx);
        for (int i = 0; i < mChildren.Count; i++)
        {
            mChildren[i].dataIndex = startIdx + i;
            if (UpdateChildItem != null) UpdateChildItem(mChildren[i].gameObject, mDataList[startIdx + i]);

            if (childDataIdx == mChildren[i].dataIndex)
            {
                setCenterIdx = i;
            }
        }

        // Shifts the panel one cell at a time until the child now holding the requested item lands
        // where the nearest-to-centre child is. Each branch runs |d| steps.
        int d = minDistanceIndexByCenter() - setCenterIdx;
        if (d < 0)
        {
            for (int i = d; i < 0; i++) UpdateChildPos(false);
        }
        else if (d > 0)
        {
            for (int i = 0; i < d; i++) UpdateChildPos(true);
        }

        FindCenterChild();
    }

    void UpdateChild()
    {
        // Nothing is laid out before InitChild or after RemoveAllChild.
        if (centerChild == null) return;
        corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        // Half the panel width in local units. It is the distance scale for every curve below and
        // is kept at least 1 to avoid dividing by zero.
        float maxSize = corners[2].x - center.x;
        if (maxSize < 1) maxSize = 1;

        if (mPressed && centerChild != null)
        {
            // While the user holds the panel, a centre child outside the middle half of the panel
            // forces a release. That starts the spring and stops further dragging.
            Vector3 v = Vector3.Lerp(corners[0], corners[2], 0.25f);
            if (v.x >= centerChild.mTrans.localPosition.x
                || centerChild.mTrans.localPosition.x >= Vector3.Lerp(corners[0], corners[2], 0.75f).x)
            {
                Press(false);
            }
        }

        // The data window may slide before the children are styled, so styling uses the updated
        // centre.
        UpdateWrapContents();

        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform trans = mChildren[i].mTrans;
            float distance = Mathf.Abs(center.x - trans.localPosition.x);

            if (panel != null)
            {
                // The centre child draws above all others. With 9 children it gets base + 135,
                // while the rest get at most base + 90. A child half a panel width away gets
                // ceil(45).
                if (trans == centerChild.mTrans)
                    mChildren[i].mPanel.depth = mPanel.depth + mChildren.Count * 15;
                else
                    mChildren[i].mPanel.depth = mPanel.depth + Mathf.CeilToInt(Mathf.Lerp(mChildren.Count * 10, 0, distance / maxSize));
            }

            // With the defaults, a child one half-width away gets t = 1/3, so its scale is 1 -
            // 0.9/3 = 0.7.
            float scaleStep = Mathf.Lerp(
                scaleRateFrom_To_MaxSizeRate.x,
                scaleRateFrom_To_MaxSizeRate.y,
                distance / (maxSize * scaleRateFrom_To_MaxSizeRate.z));

            if (trans == centerChild.mTrans)
                trans.localScale = Vector3.one * centerScaleRate;
            else
                trans.localScale = Vector3.one * scaleStep;

            // set child position
            Vector3 pos = trans.localPosition;
            // Slot positions are reset every frame to i * cellWidth, so a child's place comes only
            // from its slot index and the panel's movement.
            pos = Variable.GetVector3(i * cellWidth, pos.y, pos.z);
            trans.localPosition = pos;

            // With the defaults at one half-width, childXMove is 30 - 10 = 20. A left child then
            // gets -20 + 50 = 30 and a right child 20 - 50 = -30.
            float childXMove = Mathf.Lerp(
                cellOffsetFrom_To_MaxSizeRate.x,
                cellOffsetFrom_To_MaxSizeRate.y, 
                distance / (maxSize * cellOffsetFrom_To_MaxSizeRate.z));

            if (trans == centerChild.mTrans)
                mChildren[i].SetPosXOffset(0);
            else if (center.x > trans.localPosition.x)
                mChildren[i].SetPosXOffset(-childXMove + centerDistance);
            else
                mChildren[i].SetPosXOffset(childXMove - centerDistance);


            // With the defaults at one half-width, the angle is 90 - 30 = 60 degrees, negative for
            // children left of centre.
            float rotStep = Mathf.Lerp(
                rotationRateFrom_To_MaxSizeRate.x,
                rotationRateFrom_To_MaxSizeRate.y,
                distance / (maxSize * rotationRateFrom_To_MaxSizeRate.z));

            // eulerAngles sets world rotation, not rotation relative to this transform.
            if (trans == centerChild.mTrans)
                trans.eulerAngles = Variable.GetVector3(0, 0, 0);
            else if (center.x > trans.localPosition.x)
                trans.eulerAngles = Variable.GetVector3(0, -rotStep, 0);
            else
                trans.eulerAngles = Variable.GetVector3(0, rotStep, 0);

        }
    }

    void UpdateWrapContents()
    {
        // childDataIdx - childIdx is the data index held by slot 0.
        int childIdx = mChildren.IndexOf(centerChild);
        int childDataIdx = centerChild.dataIndex;

        // While the centre shows the first item, the window never slides.
        if(childDataIdx <= 0) return;

        // With cellWidth 40 and WrapChildCount 3, the window slides back when the panel is within
        // 120 of its origin. With 9 children it slides forward beyond (9 - 3) * 40 = 240; between
        // those it does nothing.
        if(Mathf.Abs(mPanel.cachedTransform.localPosition.x - OriginLocalPosX) < (cellWidth * WrapChildCount))
        {
            // The window already starts at item 0.
            if (childDataIdx - childIdx <= 0) return;

            // The panel moves one cell while every item moves one slot the same way, so the
            // visible items stay where they were and the window now starts one item earlier.
            UpdateChildPos(false);
            for (int i = 0; i < mChildren.Count; i++)
            {
                int idx = childDataIdx - childIdx - 1 + i;
                mChildren[i].dataIndex = idx;
                if (UpdateChildItem != null) UpdateChildItem(mChildren[i].gameObject, mDataList[mChildren[i].dataIndex]);
            }
        }
        else if ( Mathf.Abs(mPanel.cachedTransform.localPosition.x - OriginLocalPosX)
            > (mChildren.Count - WrapChildCount) * cellWidth)
        {
            // The window already reaches the last item.
            if (childDataIdx - childIdx + mChildren.Count >= mDataList.Count) return;

            UpdateChildPos(true);
            for (int i = 0; i < mChildren.Count; i++)
            {
                int idx = childDataIdx - childIdx + 1 + i;
                mChildren[i].dataIndex = idx;
                if (UpdateChildItem != null) UpdateChildItem(mChildren[i].gameObject, mDataList[mChildren[i].dataIndex]);
            }
        }
        else return;

        FindCenterChild();

        // The shift moved the panel under a running spring. If the spring target is now at least
        // 0.9 cells away (36 for a width of 40), a release re-aims the spring at the current
        // centre child.
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null && sp.enabled)
        {
            int check
                = Mathf.FloorToInt(Mathf.Abs(sp.target.x - mTrans.localPosition.x));
            double showRate = cellWidth * 0.9;
            if (check >= showRate)
            {
                Press(false);
            }
        }
    }

    void FindCenterChild()
    {
        Transform c = centerChild.mTrans;
        int idx = minDistanceIndexByCenter();
        // The callback fires when a different child becomes nearest, or when the same child has
        // been rebound to other data by wrapping.
        if (c != mChildren[idx].mTrans)
        {
            centerChild = mChildren[idx];
            centerDataIndex = mChildren[idx].dataIndex;
            if (ChangeCenterChildCallback != null) ChangeCenterChildCallback(centerChild.gameObject);
        }
        else
        {
            if (centerDataIndex != centerChild.dataIndex)
            {
                centerDataIndex = centerChild.dataIndex;
                if (ChangeCenterChildCallback != null) ChangeCenterChildCallback(centerChild.gameObject);
            }
        }
    }

    int minDistanceIndexByCenter()
    {
        corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        center = Vector3.Lerp(corners[0], corners[2], 0.5f);

        float minValue = float.MaxValue;
        int minIdx = 0;

        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform trans = mChildren[i].mTrans;
            float distance = Mathf.Abs(center.x - trans.localPosition.x);

            // Strict comparison keeps the lowest slot on ties. An empty list returns 0.
            if (minValue > distance)
            {
                minValue = distance;
                minIdx = i;
            }
        }

        return minIdx;
    }

    void UpdateChildPos(bool isLeft)
    {
        // true moves the clip offset down one cell; false moves it up. The transform is set
        // absolutely to OriginLocalPosX minus the offset, so, for example, an offset of 40 puts it
        // at origin - 40.
        int value = isLeft ? -1 : 1;
        mPanel.clipOffset = Variable.GetVector2(mPanel.clipOffset.x + (cellWidth * value), mPanel.clipOffset.y);
        mPanel.cachedTransform.localPosition = Variable.GetVector3(
            OriginLocalPosX - mPanel.clipOffset.x,
            mPanel.cachedTransform.localPosition.y,
            mPanel.cachedTransform.localPosition.z);
    }

    void CenterChildCenterOn()
    {
        Vector3[] corners = mPanel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        Transform thisTransform = mPanel.transform;
        // Both points are taken into panel space so their difference is the movement that puts the
        // centre child on the panel centre.
        Vector3 cp = thisTransform.InverseTransformPoint(centerChild.mTrans.position);
        Vector3 cc = thisTransform.InverseTransformPoint(panelCenter);
        Vector3 o = cp - cc;
        o.z = 0f;

        // The spring targets the current position minus that difference, with z left unchanged.
        SpringPanel.Begin(mPanel.cachedGameObject, thisTransform.localPosition - o, 8f);
    }

    public GameObject AddChild(GameObject prefab, object data)
    {
        GameObject retGo = null;
        // Past the pool limit only the data is stored and null is returned; the new item appears
        // when the window slides to it.
        if (mChildren.Count < MaxChildObjCount)
        {
            retGo = NGUITools.AddChild(gameObject, prefab);
            // The prefab must carry UIDragPerspectiveScrollView, or the pool gets a null entry.
            mChildren.Add(retGo.GetComponent<UIDragPerspectiveScrollView>());
            mDataList.Add(data);
            if (UpdateChildItem != null) UpdateChildItem(retGo, data);
        }
        else
        {
            mDataList.Add(data);
        }

        return retGo;
    }

    public void RemoveAllChild()
    {
        Util.RemoveAllChild(gameObject, false);
        // The data callback is cleared too, so the caller must set UpdateChildItem again before
        // refilling.
        UpdateChildItem = null;
        mDataList.Clear();
        mChildren.Clear();
        // With no centre child, UpdateChild does nothing until InitChild runs again.
        centerChild = null;
    }

    void SetPressEvent(GameObject go)
    {
        if (Input.touchCount > 0)
        {
            UICamera.currentTouch = UICamera.GetTouch(0);
            UICamera.currentTouch = UICamera.GetMouse(0);
        }


        UICamera.currentTouch.pressed = go;
        UICamera.currentTouch.last = null;
        UICamera.currentTouch.current = null;

        Singleton<GameManager>.instance.UIManager.uiCamera.ProcessTouch(true, false);
    }

    public void UpdateCurCenterChildData(object data)
    {
        if (UpdateChildItem != null && centerChild != null)
        {
            UpdateChildItem(centerChild.gameObject, data);
            // The list entry is replaced so later wrapping rebinds the slot with the new data.
            mDataList[centerChild.dataIndex] = data;
        }
    }

    /// <summary>
    /// Receives the GameObject of the child that became the centre, or whose data changed while it
    /// was the centre.
    /// </summary>
    public delegate void ChangeCenterChildCallbackForm(GameObject go);
    public delegate void UpdateChildItemForm(GameObject go, object data);
}
