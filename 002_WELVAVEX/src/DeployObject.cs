/*
 * Spaces the active direct children of this object along one axis. FindActiveGameObject collects
 * the targets and SetDeployObject measures each one, by sprite width or height or by
 * GroupSizeHelper size. GetPositionValue turns the index, size and count into an offset, which is
 * written into local x or y while the other coordinates are kept.
 */
using System.Collections.Generic;

public class DeployObject : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// In this code, Vertical writes local x from widths and Horizontal writes local y from
    /// heights.
    /// </summary>
    public DeployType deployType = DeployType.Vertical;
    public PivotType pivotType = PivotType.Center;
    /// <summary>
    /// Chooses how targets are found and measured. SPRITE and SPRITE_NAME behave identically here,
    /// measuring by UISprite; GROUP_SIZE_HELPER measures by the helper's Size.
    /// </summary>
    public SortTarget sortTarget = SortTarget.SPRITE;

    /// <summary>
    /// When set, each qualifying child contributes its descendant at this name or path instead of
    /// itself.
    /// </summary>
    public string findSpritGameObjectName;

    public string findComponentName;

    /// <summary>
    /// Extra gap pushed away from zero on every non-zero offset.
    /// </summary>
    public float plusRevisionInterval = 10f;

    public void SetDeployObject()
    {
        // The list holds only children active in themselves, so hidden children neither move nor
        // count toward the total.
        var targetObjectList = FindActiveGameObject();

        switch (deployType)
        {
            case DeployType.Vertical:
                switch (sortTarget)
                {
                    case SortTarget.SPRITE:
                    case SortTarget.SPRITE_NAME:
                        for (int i = 0; i < targetObjectList.Count; i++)
                        {
                            var targetSprit = targetObjectList[i].transform;
                            // Targets without a UISprite are skipped but keep their index, so the
                            // spacing still uses the full list count.
                            if (targetSprit != null && targetSprit.GetComponent<UISprite>() != null)
                            {
                                var value = GetPositionValue(i, targetSprit.GetComponent<UISprite>().width,
                                    plusRevisionInterval, pivotType, targetObjectList.Count);

                                targetObjectList[i].transform.localPosition = Variable.GetVector3(value,
                                    targetObjectList[i].transform.localPosition.y,
                                    targetObjectList[i].transform.localPosition.z);
                            }
                        }
                        break;
                    case SortTarget.GROUP_SIZE_HELPER:
                        for (int i = 0; i < targetObjectList.Count; i++)
                        {
                            var size = targetObjectList[i].GetComponent<GroupSizeHelper>().Size;

                            // Size.x is truncated to int before the offset maths.
                            var value = GetPositionValue(i, (int)size.x,
                                plusRevisionInterval, pivotType, targetObjectList.Count);
                            targetObjectList[i].transform.localPosition = Variable.GetVector3(value,
                                targetObjectList[i].transform.localPosition.y,
                                targetObjectList[i].transform.localPosition.z);
                        }
                        break;
                }
                break;
            case DeployType.Horizontal:
                switch (sortTarget)
                {
                    case SortTarget.SPRITE:
                    case SortTarget.SPRITE_NAME:
                        for (int i = 0; i < targetObjectList.Count; i++)
                        {
                            var targetSprit = targetObjectList[i].transform;
                            if (targetSprit != null && targetSprit.GetComponent<UISprite>() != null)
                            {
                                var value = GetPositionValue(i, targetSprit.GetComponent<UISprite>().height,
                                    plusRevisionInterval, pivotType, targetObjectList.Count);

                                targetObjectList[i].transform.localPosition = Variable.GetVector3(targetObjectList[i].transform.localPosition.x, value,
                                    targetObjectList[i].transform.localPosition.z);
                            }
                        }
                        break;
                    case SortTarget.GROUP_SIZE_HELPER:
                        for (int i = 0; i < targetObjectList.Count; i++)
                        {
                            var size = targetObjectList[i].GetComponent<GroupSizeHelper>().Size;

                            // Size.y is truncated to int the same way as the width in the vertical
                            // case.
                            var value = GetPositionValue(i, (int)size.y,
                                plusRevisionInterval, pivotType, targetObjectList.Count);
                            targetObjectList[i].transform.localPosition = Variable.GetVector3(targetObjectList[i].transform.localPosition.x,
                                value,
                                targetObjectList[i].transform.localPosition.z);
                        }
                        break;
                }
                break;
        }
    }

    private List<UnityEngine.GameObject> FindActiveGameObject()
    {
        var findList = new List<UnityEngine.GameObject>();

        switch (sortTarget)
        {
            case SortTarget.SPRITE:
            case SortTarget.SPRITE_NAME:
                if (findSpritGameObjectName != string.Empty)
                {
                    for (int i = 0; i < this.gameObject.transform.childCount; i++)
                    {
                        // The child must both contain the named object and be active itself
                        // (activeSelf), regardless of the named object's own state.
                        if (this.gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName) != null &&
                           this.gameObject.transform.GetChild(i).gameObject.activeSelf)
                        {
                            findList.Add(this.gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName).gameObject);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.gameObject.transform.childCount; i++)
                    {
                        if (this.gameObject.transform.GetChild(i).GetComponent<UISprite>() != null &&
                           this.gameObject.transform.GetChild(i).gameObject.activeSelf)
                        {
                            findList.Add(this.gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName).gameObject);
                        }
                    }
                }
                break;
            case SortTarget.GROUP_SIZE_HELPER:
                for (int i = 0; i < this.gameObject.transform.childCount; i++)
                {
                    // Children are included only if they carry a GroupSizeHelper, which
                    // SetDeployObject then reads without checking.
                    if (this.gameObject.transform.GetChild(i).GetComponent<GroupSizeHelper>() != null &&
                       this.gameObject.transform.GetChild(i).gameObject.activeSelf)
                    {
                        findList.Add(this.gameObject.transform.GetChild(i).gameObject);
                    }
                }
                break;
        }
        return findList;
    }

    /// <summary>
    /// All items share the measured size of the current one. Center spreads items symmetrically
    /// around 0; for example, n = 3 and size 100 give -100, 0 and 100, since size / 2 is integer
    /// division. Ascending gives i × size and Descending gives its negative.
    /// </summary>
    private float GetPositionValue(int currentIndex, int size, float revisionInterval, PivotType pivot = PivotType.Center, int menberTotalCount = 1)
    {
        var value = 0f;

        switch (pivot)
        {
            case PivotType.Center:
                value = (2 * (currentIndex + 1) - 1 - menberTotalCount) * (size / 2);
                break;
            case PivotType.Ascending:
                value = (currentIndex) * size;
                break;
            case PivotType.Descending:
                value = -(currentIndex * size);
                break;
        }

        // After the interval is applied, the example gives -110, 0 and 110. A zero offset gets no
        // interval, so a centre item stays at 0, and Ascending adds the interval once rather than
        // per step (0, 110, 210).
        if (value < 0f)
        {
            value -= revisionInterval;
        }
        else if (value > 0)
        {
            value += revisionInterval;
        }

        return value;
    }

    private void Destroy()
    {

    }

    public enum DeployType
    {
        Vertical = 0,
        Horizontal = 1,
    }

    /// <summary>
    /// Center is symmetric about zero, Ascending grows positive and Descending grows negative.
    /// </summary>
    public enum PivotType
    {
        Center = 0,
        Ascending = 1,
        Descending = 2,
    }

    public enum SortTarget
    {
        SPRITE = 0,
        SPRITE_NAME = 1,
        GROUP_SIZE_HELPER = 2,
    }
}
