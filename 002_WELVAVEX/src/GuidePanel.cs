/*
 * Runs a step-by-step tutorial overlay. A list of GuideItem steps is loaded, either from a static
 * table keyed by name or passed in by the caller, and CheckStep looks for the newest step whose
 * panel is open. For a step with an object path, it clones that UI object onto TargetRoot, points
 * the focus arrow at it and waits for a click on the clone; a step without a path is simply
 * consumed. The UIManager OnShowPanel event re-runs the check whenever a page opens, and Hide
 * unsubscribes. When the list runs out, EndAction fires once and the panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuidePanel : BasePanel
{
    //////////////////////////////////
    // Static
    private static Dictionary<string, List<GuideItem>> guideStepList = InitGuideSteps();

    ///////////////////////////////////
    // Variable
    public GameObject FocusEffRoot;
    public GameObject FocusEff;
    public TweenPosition FocusTween;

    public Transform TargetRoot;

    public Action EndAction;
    /// <summary>
    /// Used as a stack: the last element is the step being waited on, and steps are removed from
    /// the end.
    /// </summary>
    private List<GuideItem> CurGuideSteps = new List<GuideItem>();

    /// <summary>
    /// Each key maps to an ordered step list; for example, STAGE_MAP_PANEL holds one step that
    /// highlights the adventure button on the main panel.
    /// </summary>
    static Dictionary<string, List<GuideItem>> InitGuideSteps()
    {
        Dictionary<string, List<GuideItem>> newguideStepList = new Dictionary<string, List<GuideItem>>();

        {
            // 잔고
            newguideStepList.Add("MAIN_PANEL", new List<GuideItem>() { new GuideItem(UI_PANEL.MAIN_PANEL, string.Empty)});
        }

        {
            // 원정
            newguideStepList.Add("STAGE_MAP_PANEL", new List<GuideItem>() { new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/AdventrueButton") });
        }

        return newguideStepList;
    }

    /// <summary>
    /// 조정법을 맞춰서 해쥽니다.
    /// </summary>
    public void ProcessGuide(string Target, Action NewEndAction = null)
    {
        EndAction = NewEndAction;

        // An unknown Target adds no steps, so CheckStep finds nothing and falls back to the asset
        // panel back button if that panel is open.
        if (guideStepList.ContainsKey(Target))
        {
            // Steps are appended after any still pending, and ToArray copies the items into this
            // panel's list, so later removals leave the static table intact.
            CurGuideSteps.AddRange(guideStepList[Target].ToArray());
        }

        // Subscribe before the first check so that later page changes re-run CheckStep; Hide
        // removes this handler.
        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
        CheckStep();
    }

    /// <summary>
    /// Same as the string overload but takes a caller-built step list, whose last element is
    /// checked first.
    /// </summary>
    public void ProcessGuide(GuideItem[] guideSteps, Action NewEndAction = null)
    {
        EndAction = NewEndAction;

        CurGuideSteps.AddRange(guideSteps);

        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
        CheckStep();
    }

    /// <summary>
    /// 현재 step이 속하는 panel에 대한 체크.
    /// </summary>
    /// <returns></returns>
    private bool CheckStep()
    {
        bool findStep = false;

        // Scans from the newest step down and stops at the first one whose panel is open, so only
        // one step is handled per call.
        for (int iLoop = CurGuideSteps.Count - 1; iLoop >= 0; --iLoop)
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(CurGuideSteps[iLoop].panel) != null)
            {
                GameObject curObjRoot = Singleton<GameManager>.instance.UIManager.GetPanel(CurGuideSteps[iLoop].panel);

                // A step with no object path is satisfied just by its panel being open; it is
                // removed, and if it was the last step the guide ends.
                if (string.IsNullOrEmpty(CurGuideSteps[iLoop].ObjName))
                {
                    findStep = true;
                    CurGuideSteps.RemoveAt(iLoop);

                    if(CurGuideSteps.Count <= 0)
                    {
                        if (EndAction != null)
                            EndAction();
                        // Cleared after the call so the end action runs only once, even if
                        // CheckStep is reached again.
                        EndAction = null;

                        CloseClick();
                        return true;
                    }
                }
                else
                {
                    // The path is relative to the panel root, e.g.
                    // Anchor_BotRight/A_Bottom/AdventrueButton.
                    Transform curFocusObjTs = curObjRoot.transform.Find(CurGuideSteps[iLoop].ObjName);

                    FocusEffRoot.transform.position = curFocusObjTs.position;

                    // 리소스 생성
                    GameObject resultObj = Instantiate(curFocusObjTs.gameObject, curFocusObjTs.position, curFocusObjTs.rotation) as GameObject;
                    // Parenting to the original's parent first makes the copied localScale mean
                    // the same as on the original; the later reparent keeps that world size, and z
                    // is then zeroed in TargetRoot space.
                    resultObj.transform.parent = curFocusObjTs.parent;
                    resultObj.transform.localScale = curFocusObjTs.localScale;
                    resultObj.transform.parent = TargetRoot;
                    resultObj.transform.localPosition = Variable.GetVector3(resultObj.transform.localPosition.x, resultObj.transform.localPosition.y, 0f);

                    // event delegate는 초기화 되지 않는다.
                    resultObj.GetComponent<UIButton>().onClick.Add(new EventDelegate(ClickObj));

                    // Lets NGUI widgets in the clone pick up their new parent panel after
                    // reparenting.
                    NGUITools.MarkParentAsChanged(resultObj);

                    // 생성된 오브젝트의 위치를 확인해서 위 혹은 아래 이펙트를 붙일 수 있도록 하자.
                    if (resultObj.transform.localPosition.y >= 0f)
                    {
                        FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 90f);

                        FocusTween.to = Variable.GetVector3(0f, -50f, 0f);
                        FocusTween.from = Variable.GetVector3(0f, -80f, 0f);
                    }
                    else
                    {
                        FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -90f);

                        FocusTween.to = Variable.GetVector3(0f, 50f, 0f);
                        FocusTween.from = Variable.GetVector3(0f, 80f, 0f);
                    }

                    findStep = true;

                    // Every step after iLoop had no open panel, since the scan passed over them,
                    // so they are dropped; the highlighted step becomes the last one, which is the
                    // step ClickObj removes.
                    if (iLoop < CurGuideSteps.Count - 1)
                    {
                        CurGuideSteps.RemoveRange(iLoop + 1, CurGuideSteps.Count - iLoop - 1);
                    }
                }

                // Stop after the first step whose panel is open, whether it was highlighted or
                // consumed.
                break;
            }
        }

        // Asset Panel에 대한 예외처리.
        if (!findStep)
        {
            // 실험을 위해 AssetPanel이 떠있다면. BackButton을 표시하도록 하자.
            GameObject assetPanelObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL);

            if (assetPanelObj != null)
            {
                Transform curFocusObjTs = assetPanelObj.transform.Find("Anchor_TopLeft/A_Top/BackButton");

                FocusEffRoot.transform.position = curFocusObjTs.position;

                // 리소스 생성
                GameObject resultObj = Instantiate(curFocusObjTs.gameObject, curFocusObjTs.position, curFocusObjTs.rotation) as GameObject;
                resultObj.transform.parent = curFocusObjTs.parent;
                resultObj.transform.localScale = curFocusObjTs.localScale;
                resultObj.transform.parent = TargetRoot;
                resultObj.transform.localPosition = Variable.GetVector3(resultObj.transform.localPosition.x, resultObj.transform.localPosition.y, 0f);

                NGUITools.MarkParentAsChanged(resultObj);

                // 생성된 오브젝트의 위치를 확인해서 위 혹은 아래 이펙트를 붙일 수 있도록 하자.
                if (resultObj.transform.localPosition.y >= 0f)
                {
                    FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 90f);

                    FocusTween.to = Variable.GetVector3(0f, -50f, 0f);
                    FocusTween.from = Variable.GetVector3(0f, -80f, 0f);
                }
                else
                {
                    FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -90f);

                    FocusTween.to = Variable.GetVector3(0f, 50f, 0f);
                    FocusTween.from = Variable.GetVector3(0f, 80f, 0f);
                }
            }

        }

        // True when a step was highlighted or consumed; callers in this class ignore the value.
        return findStep;
    }

    private void OnShowPanel(BasePanel.PANEL_TYPE panelType)
    {
        // Only page-type panels trigger a recheck; other panel types leave the current highlight
        // in place.
        if (panelType == BasePanel.PANEL_TYPE.PAGE || panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
        {
            // 현재 떠있는 Focus를 erase한다.
            NGUITools.RemoveAllChild(TargetRoot.gameObject);

            // Runs after the old clone is removed, so only the new step's clone remains under
            // TargetRoot.
            CheckStep();
        }
    }

    private void ClickObj()
    {
        // Clears the clicked clone and pops the step it belonged to, which CheckStep left at the
        // end of the list.
        NGUITools.RemoveAllChild(TargetRoot.gameObject);

        CurGuideSteps.RemoveAt(CurGuideSteps.Count - 1);

        // If steps remain, the next one is shown when the following page opens and OnShowPanel
        // runs CheckStep.
        if (CurGuideSteps.Count <= 0)
        {
            if (EndAction != null)
                EndAction();
            EndAction = null;

            CloseClick();
        }
    }

    public override void Hide()
    {
        base.Hide();

        // Without this, the UIManager event would keep calling into a hidden panel.
        Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
    }
}
