/*
 * Stacks short daily quest progress notices in a grid, one per quest text. Each Init call carries
 * a text, a current count and a total. BeginDirection creates or reuses the entry for that text in
 * NotiDic, picks the progress or the complete prefab by comparing count with total, and hands the
 * entry ApearTime and the ApearEnd callback. When a notice reports its end, ApearEnd drops it from
 * NotiDic and closes the panel once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 퀘스트 창.
/// </summary>
public class DailyQuestNotificationPanel : BasePanel
{
    /// <summary>
    /// Parent grid that receives every notice instance.
    /// </summary>
    public UIGrid RootGrid;

    /// <summary>
    /// Prefabs cloned under RootGrid, the first for unfinished counts and the second for reached
    /// totals.
    /// </summary>
    public GameObject ProgressTextGroupObj;
    public GameObject CompleteTextGroupObj;

    /// <summary>
    /// Display time in seconds passed to each notice through SetTextGroup.
    /// </summary>
    public float ApearTime = 2.0f;

    /// <summary>
    /// Live notices keyed by their text, so a repeated text updates one entry instead of stacking a
    /// second.
    /// </summary>
    Dictionary<string, GameObject> NotiDic = new Dictionary<string,GameObject>();

    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="panel">패널</param>
    /// <param name="data">데이터</param>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        // base.Init runs only for the first notice. While NotiDic holds entries the panel is
        // already open, and later calls only add or refresh notices.
        if(NotiDic.Count <= 0)
        {
            base.Init(panel, data);
        }

        // relayValue must be an object array holding the text, the count and the total, in that
        // order. The casts throw on any other shape.
        object[] array = data.relayValue as object[];

        BeginDirection((string)array[0], (int)array[1], (int)array[2]);
    }

    /// <summary>
    /// 연출 시작.
    /// </summary>
    void BeginDirection(string NewText, int Count, int Total)
    {
        GameObject NewTextObj = null;

        // Count below Total selects the progress prefab and anything else the complete one. For
        // example, 3/5 is progress and 5/5 is complete.
        if (false == NotiDic.ContainsKey(NewText))
        {
            if (Count < Total)
            {
                NewTextObj = NGUITools.AddChild(RootGrid.gameObject, ProgressTextGroupObj);
            }
            else
            {
                NewTextObj = NGUITools.AddChild(RootGrid.gameObject, CompleteTextGroupObj);
            }

            NotiDic.Add(NewText, NewTextObj);
        }
        else
        {
            // An existing entry whose bComplete flag no longer matches the new count is destroyed
            // and replaced with the other prefab. One that matches has all its tweens, including
            // those on inactive children, rewound and replayed.
            if (Count < Total)
            {
                if (true == NotiDic[NewText].GetComponent<DailyQuestNotificationTextGroup>().bComplete)
                {
                    GameObject.Destroy(NotiDic[NewText]);
                    NotiDic.Remove(NewText);

                    NewTextObj = NGUITools.AddChild(RootGrid.gameObject, ProgressTextGroupObj);

                    NotiDic.Add(NewText, NewTextObj);
                }
                else
                {
                    NewTextObj = NotiDic[NewText];

                    UITweener[] Tweenerlist = NewTextObj.GetComponentsInChildren<UITweener>(true);

                    foreach (UITweener Tweener in Tweenerlist)
                    {
                        Tweener.enabled = true;
                        Tweener.ResetToBeginning();
                    }
                }
            }
            else
            {
                if (false == NotiDic[NewText].GetComponent<DailyQuestNotificationTextGroup>().bComplete)
                {
                    GameObject.Destroy(NotiDic[NewText]);
                    NotiDic.Remove(NewText);

                    NewTextObj = NGUITools.AddChild(RootGrid.gameObject, CompleteTextGroupObj);

                    NotiDic.Add(NewText, NewTextObj);
                }
                else
                {
                    NewTextObj = NotiDic[NewText];

                    UITweener[] Tweenerlist = NewTextObj.GetComponentsInChildren<UITweener>(true);

                    foreach (UITweener Tweener in Tweenerlist)
                    {
                        Tweener.enabled = true;
                        Tweener.ResetToBeginning();
                    }
                }
            }
        }

        NewTextObj.GetComponent<DailyQuestNotificationTextGroup>().SetTextGroup(NewText, Count, Total, ApearTime);
        // The callback is assigned on every call, including for reused entries.
        NewTextObj.GetComponent<DailyQuestNotificationTextGroup>().EndDelegate = ApearEnd;

        RootGrid.repositionNow = true;
    }

    void ApearEnd(string strName)
    {
        // The removal is guarded, so an end reported for a text not in NotiDic does not throw.
        if (NotiDic.ContainsKey(strName))
        {
            NotiDic.Remove(strName);
        }

        // The panel closes only after the last notice has ended; otherwise the grid is laid out
        // again.
        if (NotiDic.Count <= 0)
        {
            CloseClick();
        }
        else
        {
            RootGrid.repositionNow = true;
        }
    }
}
