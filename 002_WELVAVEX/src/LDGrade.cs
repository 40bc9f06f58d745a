/*
 * Shows a grade as a row of star prefabs in an NGUI grid, then lays the grid out and snaps an
 * optional scroll view to its start. SetGrade adds or destroys only the difference from the
 * current children, while the other setters clear the grid and rebuild it. SetAniGrade adds stars
 * one by one, each after the previous star's animation, and keeps the target and progress in Grade
 * and starCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LDGrade : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPref;

    private int starCount = 0;
    private int Grade = -1;

    public void SetGrade(int grade, float sizeRate = 1f, bool isAutoDepth = false)
    {
        List<Transform> childList = grid.GetChildList();

        // Example: 5 children and grade 3 destroys the last two; 2 children and grade 3 adds one
        // and re-reads the list.
        if (childList.Count <= grade)
        {
            for (int i = childList.Count; i < grade; ++i)
            {
                NGUITools.AddChild(grid.gameObject, listItemPref);
            }
            childList = grid.GetChildList();
        }
        else
        {
            for (int i = childList.Count; i > grade; --i)
            {
                // DestroyImmediate removes the star now, so the Reposition call below does not lay
                // it out; RemoveAt keeps the list matching the loop index.
                DestroyImmediate(childList[i - 1].gameObject);
                childList.RemoveAt(i - 1);
            }
        }

        for (int i = 0; i < childList.Count; ++i)
        {
            childList[i].transform.localScale = Vector3.one * sizeRate;
        }

        if (grid.animateSmoothly)
            grid.animateSmoothly = false;

        grid.Reposition();

        if (scrollView != null && scrollView.enabled)
            scrollView.ResetPosition();

        // Lifts the scroll panel two depths above the enclosing panel so the stars draw over it.
        if (isAutoDepth && scrollView != null && scrollView.enabled)
            scrollView.panel.depth = NGUITools.FindInParents<UIPanel>(gameObject).depth + 2;
    }

    public void SetFloatGrade(float grade, float sizeRate = 1f)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        // Example: grade 3.5 gives four stars with the last at fillAmount 0.5, and grade 3 gives
        // three stars with no fill change.
        for (int i = 0; i < Mathf.CeilToInt(grade); ++i)
        {
            GameObject star = NGUITools.AddChild(grid.gameObject, listItemPref);
            star.transform.localScale = Vector3.one * sizeRate;

            if (i == Mathf.CeilToInt(grade) - 1 && grade % 1f != 0f)
            {
                star.transform.FindChild("Star").GetComponent<UISprite>().fillAmount = grade % 1f;
            }
        }

        grid.Reposition();

        if (scrollView != null && scrollView.enabled)
            scrollView.ResetPosition();
    }

    public void SetAniGrade(int grade, float sizeRate = 1f)
    {
        Grade = grade;
        starCount = 0;
        NGUITools.RemoveAllChild(grid.gameObject);
        // Each SetAni call adds one star, and its animation callback calls SetAni again while
        // starCount is below Grade.
        SetAni(sizeRate);
    }

    private void SetAni(float sizeRate = 1f)
    {
        starCount++;

        GameObject star = NGUITools.AddChild(grid.gameObject, listItemPref);
        star.transform.localScale = Vector3.one * sizeRate;

        grid.Reposition();

        if (scrollView != null && scrollView.enabled)
            scrollView.ResetPosition();

        UIDirectionManager.SetAnimation(star, UIDirectionManager.ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT, () =>
        {
            if (Grade > starCount)
                SetAni(sizeRate);
        }, null);
    }

    public void SetGradeAutoCellWidth(int grade, int cellMinWidth, int cellMaxWidth, float sizeRate = 1f, bool isAutoDepth = false)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        for (int i = 0; i < grade; ++i)
        {
            GameObject star = NGUITools.AddChild(grid.gameObject, listItemPref);
            star.transform.localScale = Vector3.one * sizeRate;
        }

        // Width runs from cellMaxWidth at grade 0 to cellMinWidth at grade 6, and Lerp clamps past
        // that. Example: grade 3 with min 40 and max 100 gives 70.
        grid.cellWidth = Mathf.RoundToInt(Mathf.Lerp((float)cellMaxWidth, (float)cellMinWidth, grade / 6f));
        grid.Reposition();

        if (scrollView != null && scrollView.enabled)
            scrollView.ResetPosition();

        if (isAutoDepth)
            scrollView.panel.depth = NGUITools.FindInParents<UIPanel>(gameObject).depth + 2;
    }

    public void SetGradeStartDepth(int grade, float sizeRate = 1f, int starDepth = 50)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        for (int i = 0; i < grade; ++i)
        {
            GameObject star = NGUITools.AddChild(grid.gameObject, listItemPref);
            star.transform.localScale = Vector3.one * sizeRate;
            star.transform.GetChild(0).GetComponent<UISprite>().depth = starDepth;
        }

        // Only flags the grid; NGUI repositions it on the grid's own next update.
        grid.repositionNow = true;
    }

    public void SetGradeStarSize(int grade, float size)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        for (int i = 0; i < grade; ++i)
        {
            GameObject star = NGUITools.AddChild(grid.gameObject, listItemPref);
            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(star.transform.FindChild("Star").GetComponent<UISprite>(), "icon_big_star", size);
        }
    }
}
