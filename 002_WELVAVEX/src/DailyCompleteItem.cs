using UnityEngine;

/// <summary>
/// 완성된 데일리 퀘스트 하나.
/// </summary>
public class DailyCompleteItem : MonoBehaviour
{
    /// <summary>
    /// 제목 라벨.
    /// </summary>
    public UILabel TitleLabel;
    /// <summary>
    /// 진행도 라벨.
    /// </summary>
    public UILabel ProgressLabel;
    /// <summary>
    /// 완료보상 라벨.
    /// </summary>
    public UILabel CompleteRewardLabel;
    /// <summary>
    /// 아이콘 이미지.
    /// </summary>
    public UISprite IconImage;
    /// <summary>
    /// 뒷배경 이미지.
    /// </summary>
    public UISprite BackImage;

    /// <summary>
    /// 완료 Object.
    /// </summary>
    public GameObject CompleteObj;
    /// <summary>
    /// 완료 뒷배경.
    /// </summary>
    public GameObject CompleteBack;
    /// <summary>
    /// 수령 공지.
    /// </summary>
    public GameObject RewardNoticeObj;
    /// <summary>
    /// 받기 버튼.
    /// </summary>
    public GameObject RewardButton;
    /// <summary>
    /// 받기 버튼 text.
    /// </summary>
    public UILabel RewardButtonLabel;

    /// <summary>
    /// 해당 퀘스트 table 정보.
    /// </summary>
    RowDataContainer.DailyQuest.DataSegment dailyQuestItem;

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
        RewardButtonLabel.text = TableManager.ParseUICode("Daily_Quest_UI_5");
    }

    /// <summary>
    /// 일일 완성된 퀘스트 셋.
    /// </summary>
    /// <param name="NewDailyQuestItem">일일 완성된 퀘스트 테이블 정보.</param>
    public void SetDailyCompleteQuest(RowDataContainer.DailyQuest.DataSegment NewDailyQuestItem)
    {
        dailyQuestItem = NewDailyQuestItem;

        TitleLabel.text = dailyQuestItem.Title;
        Singleton<GameManager>.instance.UIManager.SetIcon(IconImage, dailyQuestItem.Icon);

        // Null means the server holds no record for this quest yet, which is shown as zero
        // progress.
        WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(dailyQuestItem.Index);

        // Every state element is hidden first so a reused item never keeps visuals from its
        // previous state.
        CompleteBack.SetActive(false);
        CompleteObj.SetActive(false);
        ProgressLabel.gameObject.SetActive(false);
        CompleteRewardLabel.gameObject.SetActive(false);
        RewardButton.SetActive(false);
        RewardNoticeObj.SetActive(false);

        if (dailyQuest != null)
        {
            switch ((QUEST_STATE_DEFINE)dailyQuest.state)
            {
                case QUEST_STATE_DEFINE.QUEST_INCOMPLETE:
                    ProgressLabel.gameObject.SetActive(true);
                    // Count is a ratio in units of 1/10000 of DailyQuestMaxCount; with a max of 10
                    // and Count 5000 the target is FloorToInt(10 * 0.5) = 5.
                    ProgressLabel.text = TableManager.ParseUICode("Daily_Quest_UI_2") + " (" + dailyQuest.value + "/" + Mathf.FloorToInt(Singleton<GameManager>.instance.QuestManager.DailyQuestMaxCount * (dailyQuestItem.Count / 10000.0f)) + ")";
                    break;
                case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                    RewardButton.SetActive(true);
                    RewardNoticeObj.SetActive(true);
                    break;
                case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                    CompleteObj.SetActive(true);
                    CompleteBack.SetActive(true);
                    CompleteRewardLabel.gameObject.SetActive(true);
                    CompleteRewardLabel.text = TableManager.ParseUICode("Daily_Quest_UI_6");
                    break;
            }
        }
        else
        {
            ProgressLabel.gameObject.SetActive(true);
            ProgressLabel.text = TableManager.ParseUICode("Daily_Quest_UI_2") + " (0/" + Mathf.FloorToInt(Singleton<GameManager>.instance.QuestManager.DailyQuestMaxCount * (dailyQuestItem.Count / 10000.0f)) + ")";
        }
    }

    /// <summary>
    /// 아이콘 누를 시 보상 보여주기.
    /// </summary>
    /// <param name="go">누른 Object</param>
    public void OnIconClick(GameObject go)
    {
        if (dailyQuestItem != null)
        {
            RowDataContainer.DailyQuestReward.DataSegment DailyQuestRewardTable = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward(dailyQuestItem.DailyReward);
            // DailyQuestRewardTable is dereferenced without a null check here, unlike in
            // DailyQuestItem.SetDailyQuest.
            RowDataContainer.Reward.DataSegment[] rewardTable = TableManager.GetRewardByRewardIndex(DailyQuestRewardTable.RewardID);

            GameObject ItemPreview = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            // Reuses an open preview panel instead of opening a second one.
            if (ItemPreview == null)
            {
                ItemPreview = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            }
            for (int i = 0; i < rewardTable.Length; ++i)
            {
                // Each reward row is passed in turn to the same preview panel.
                ItemPreview.GetComponent<ItemPreviewPanel>().SetItemInfo(rewardTable[i].Type, rewardTable[i].Value, (int)rewardTable[i].Count, null);
            }
        }
    }

    /// <summary>
    /// 보상 받기 버튼 누를시 보상 받기.
    /// </summary>
    public void SelectReward()
    {
        Singleton<GameManager>.instance.QuestManager.DailyQuestReward(dailyQuestItem.Index);
    }
}
