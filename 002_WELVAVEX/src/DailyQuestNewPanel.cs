using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 퀘스트 창.
/// </summary>
public class DailyQuestNewPanel : BasePanel
{
    public GameObject NPCSpineRoot;

    List<RowDataContainer.DailyQuest.DataSegment> NewQuestList;

    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="panel">패널</param>
    /// <param name="data">데이터</param>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // relayValue must be a List of DailyQuest rows; the cast throws on any other type.
        NewQuestList = (List<RowDataContainer.DailyQuest.DataSegment>)data.relayValue;
        UIManager.CreateSpineStoryIcon("Icon_Silf", NPCSpineRoot);
    }

    /// <summary>
    /// 닫기 버튼 누를 시 발생 이벤트 처리.
    /// </summary>
    public override void CloseClick()
    {
        base.CloseClick();

        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL) != null)
        {
            // Passes the last index as the starting add count; DailyQuestPanel adds quests from
            // the end of the list backward.
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL).GetComponent<DailyQuestPanel>().NewQuestAdd(NewQuestList, NewQuestList.Count - 1);
        }
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null)
        {
            // Input stays blocked until DailyQuestPanel finishes the add animation and hides this
            // block panel.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
        }
    }


    /// <summary>
    /// POPUP시 에스크 버튼 처리.
    /// </summary>
    public override void OnEscape()
    {
        base.OnEscape();
        CloseClick();
    }

    /// <summary>
    /// 감추기.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        NPCSpineRoot.SetActive(false);
    }
}
