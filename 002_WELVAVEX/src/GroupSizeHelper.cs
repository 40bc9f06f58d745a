/*
 * Computes a bounding size for an NGUI object from its direct children and stores it in the public
 * Size field. Each child contributes a box centred on its local position: a child with its own
 * GroupSizeHelper contributes that child's stored Size, and otherwise a UILabel or UIWidget
 * contributes its width and height scaled by this object's local scale. During a pass Size only
 * grows, keeping the largest extent seen on each axis plus the interval padding. Awake computes it
 * once, and ResetSize clears and recomputes it. Nested helpers are read as they stand, so a
 * child's Size must be settled before its parent's pass.
 */
using UnityEngine;

public class GroupSizeHelper : MonoBehaviour {

    /// <summary>
    /// Stored group size in local units; zero means not yet computed, which lets SetGruopSize run.
    /// </summary>
    public Vector2 Size = Vector2.zero;
    /// <summary>
    /// Padding added on top of the measured extent each time an axis grows.
    /// </summary>
    public float intervalValueX = 0;
    public float intervalValueY = 0;

    public bool ResetGroupSize = false;    					// Change 이후 Size 변경 여부
    /// <summary>
    /// Computes Size when the component wakes, unless a non-zero Size was already set and
    /// ResetGroupSize is false.
    /// </summary>
    void Awake()
    {
        SetGruopSize();        											// Size 저장
    }
    /// <summary>
    /// Set 이 가진 하위의 Button, Background 값을 추출해 GropSize 에 저장.
    /// </summary>
    public void SetChildObjectSize()
    {
              // Widens Size to the largest child UIWidget localSize plus padding, without
              // resetting it first or using child positions; for example, from zero a 100-wide
              // widget with intervalValueX 10 gives 110, and a later 105-wide widget leaves it at
              // 110 because 110 is not below 105.
              if (gameObject.transform.childCount > 0)
              {
                        for (int i = 0; i < gameObject.transform.childCount; i++)
                        {
                                  Transform child = gameObject.transform.GetChild(i);
                                  UIWidget Width_R = child.GetComponent<UIWidget>();

                                  if (Width_R != null)
                                  {
                                            if (Size.x < Width_R.localSize.x)
                                            Size.x = (Width_R.localSize.x + intervalValueX);
                                            if (Size.y < Width_R.localSize.y)
                                            Size.y = (Width_R.localSize.y + intervalValueY);
                                  }
                        }
              }
    }
    /// <summary>
    /// Set 이 가진 하위의 값을 확인하여 GropSize 에 저장
    /// </summary>
    public void SetGruopSize()
    {
		if (Size == Vector2.zero || ResetGroupSize == true)												// Size 값이 Zero일 경우, Reset 값이 True 일 경우 Set.
        {
            if (gameObject.transform.childCount > 0)												// 하위에 오브젝트가 존재할 경우 
            {
                for (int i = 0; i < gameObject.transform.childCount; i++)							// 순환 하면서
                {
                    Transform child = gameObject.transform.GetChild(i);
                    if (child != null)											
                    {
                        GroupSizeHelper groupSizeHelper = child.GetComponent<GroupSizeHelper>();

                        if (groupSizeHelper != null)													// 하위에 GroupHelper 이 존재한다면 자신의 Size 와 하위 사이즈를 비교.
                        {
                            // A nested helper's box is its stored Size centred on the child's
                            // position, so the half-extent on an axis is half its size plus the
                            // distance from the centre. For a child 100 wide at x = -30 that is 50
                            // + 30 = 80, and Size.x becomes 160 + intervalValueX. Local scale is
                            // not applied in this branch.
                            if (Size.x / 2 < groupSizeHelper.Size.x / 2 + Mathf.Abs(child.localPosition.x))
                                Size.x = (groupSizeHelper.Size.x / 2 + Mathf.Abs(child.localPosition.x)) * 2+intervalValueX;

                            if (Size.y / 2 < groupSizeHelper.Size.y / 2 + Mathf.Abs(child.localPosition.y))
                                Size.y = (groupSizeHelper.Size.y / 2 + Mathf.Abs(child.localPosition.y)) * 2+intervalValueY;
                        }
                        else
																												// 하위에 GroupHelper 이 없다면 각각의 UIWidget, UILabel 을 확인하여 Size 를 설정.
                        {
                            // A UILabel is tested before the generic UIWidget path because its
                            // pivot changes where its centre lies.
                            UILabel Label = gameObject.transform.GetChild(i).GetComponent<UILabel>();   
						   if (Label != null)
                            {
								if (Label.pivot == UIWidget.Pivot.Left)
                                {
                                    // With a left pivot the label's position is its left edge, so
                                    // its centre sits half a width to the right. A 100-wide label
                                    // at x = 20 has its centre at 70 and an extent of 50 + 70 =
                                    // 120, giving (240 + intervalValueX) times this object's local
                                    // x scale.
                                    if (Size.x < ((Label.width / 2 + Mathf.Abs((child.localPosition.x + (Label.width / 2)))) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                        Size.x = ((Label.width / 2 + Mathf.Abs((child.localPosition.x + (Label.width / 2)))) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                    if (Size.y < ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                        Size.y = ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
                                }
                                else
                                {
                                    // Every other pivot, including right-side pivots, treats the
                                    // child's position as the label's centre.
                                    if (Size.x < ((Label.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                        Size.x = ((Label.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                    if (Size.y < ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                        Size.y = ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
                                }
                            }
                            else
                            {
                                // Plain widgets use the same centred box, and a child with no
                                // label, widget or helper adds nothing.
                                UIWidget Widget = gameObject.transform.GetChild(i).GetComponent<UIWidget>();
                                if (Widget != null)
                                {
                                    // For example, a 60 by 40 widget at (10, -5) under scale 1
                                    // with no padding gives (30 + 10) * 2 = 80 wide and (20 + 5) *
                                    // 2 = 50 high.
                                    if (Size.x < ((Widget.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                        Size.x = ((Widget.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                    if (Size.y < ((Widget.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                        Size.y = ((Widget.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
								}
                            }

                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// 설정된 값을 초기화 한 후 새로 Set 하는 경우 
    /// </summary>
    public void ResetSize()
    {
        // Unlike SetGruopSize, this clears Size and recomputes it regardless of ResetGroupSize, so
        // it is the way to shrink a group after its children get smaller.
        Size=Vector2.zero;
        if (gameObject.transform.childCount > 0)												// 하위에 오브젝트가 존재할 경우 
        {
            for (int i = 0; i < gameObject.transform.childCount; i++)							// 순환 하면서
            {
                Transform child = gameObject.transform.GetChild(i);
                if (child != null)
                {
                    GroupSizeHelper groupSizeHelper = child.GetComponent<GroupSizeHelper>();

                    // Same nested-helper rule as in SetGruopSize: the child helper's current Size
                    // is read, not recomputed.
                    if (groupSizeHelper != null)													// 하위에 GroupHelper 이 존재한다면 자신의 Size 와 하위 사이즈를 비교.
                    {
                        if (Size.x / 2 < groupSizeHelper.Size.x / 2 + Mathf.Abs(child.localPosition.x))
                            Size.x = (groupSizeHelper.Size.x / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX;

                        if (Size.y / 2 < groupSizeHelper.Size.y / 2 + Mathf.Abs(child.localPosition.y))
                            Size.y = (groupSizeHelper.Size.y / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY;
                    }
                    else
                    // 하위에 GroupHelper 이 없다면 각각의 UIWidget, UILabel 을 확인하여 Size 를 설정.
                    {
                        UILabel Label = gameObject.transform.GetChild(i).GetComponent<UILabel>();
                        if (Label != null)
                        {
                            // Left-pivot labels shift the centre half a width to the right, as in
                            // SetGruopSize.
                            if (Label.pivot == UIWidget.Pivot.Left)
                            {
                                if (Size.x < ((Label.width / 2 + Mathf.Abs((child.localPosition.x + (Label.width / 2)))) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                    Size.x = ((Label.width / 2 + Mathf.Abs((child.localPosition.x + (Label.width / 2)))) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                if (Size.y < ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                    Size.y = ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
                            }
                            else
                            {
                                if (Size.x < ((Label.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                    Size.x = ((Label.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                if (Size.y < ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                    Size.y = ((Label.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
                            }
                        }
                        else
                        {
                            UIWidget Widget = gameObject.transform.GetChild(i).GetComponent<UIWidget>();
                            if (Widget != null)
                            {
                                if (Size.x < ((Widget.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x)
                                    Size.x = ((Widget.width / 2 + Mathf.Abs(child.localPosition.x)) * 2 + intervalValueX) * gameObject.transform.localScale.x;

                                if (Size.y < ((Widget.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y)
                                    Size.y = ((Widget.height / 2 + Mathf.Abs(child.localPosition.y)) * 2 + intervalValueY) * gameObject.transform.localScale.y;
                            }
                        }

                    }
                }
            }
        }
    }

}
