/*
 * Shows one daily quest row. SetDailyQuest takes a DailyQuest table row, fills the icon, reward
 * text and progress title, and then turns on the widgets that match the quest record held by
 * NetdataManager. The quick button jumps to the quest's target through UIManager.QuickMove. The
 * reward button claims through QuestManager after a currency cap check. DailyQuestPanel calls
 * StartDirection to play a fade on the backdrop once a newly added row has slid in.
 */
using UnityEngine;

/// <summary>
/// 일일 퀘스트 하나.
/// </summary>
public class DailyQuestItem : MonoBehaviour
{
    /// <summary>
    /// 제목 라벨.
    /// </summary>
    public UILabel TitleLabel;
    /// <summary>
    /// 보상 라벨.
    /// </summary>
    public UILabel RewardLabel;
    /// <summary>
    /// 아이콘 이미지.
    /// </summary>
    public UISprite IconImage;

    /// <summary>
    /// 보상받기 버튼.
    /// </summary>
    public GameObject RewardButton;
    /// <summary>
    /// 바로가기 버튼.
    /// </summary>
    public GameObject QuickButton;

    /// <summary>
    /// 받기 버튼 라벨.
    /// </summary>
    public UILabel ReweardButtonLabel;
    /// <summary>
    /// 바로가기 버튼 라벨.
    /// </summary>
    public UILabel QuickButtonLabel;

    /// <summary>
    /// 보상 이미지.
    /// </summary>
    public GameObject RewardImage;
    /// <summary>
    /// 완료 이미지.
    /// </summary>
    public GameObject CompleteImage;
    /// <summary>
    /// 완료 뒷배경.
    /// </summary>
    public GameObject CompleteBack;

    /// <summary>
    /// 뒷배경.
    /// </summary>
    public GameObject DirectionBack;

    /// <summary>
    /// Daily Quest Item Data.
    /// </summary>
    public RowDataContainer.DailyQuest.DataSegment dailyQuestItem;

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
        // Button captions are read from the UI string table once, so rebinding the row with
        // SetDailyQuest leaves them untouched.
        ReweardButtonLabel.text = TableManager.ParseUICode("Daily_Quest_UI_5");
        QuickButtonLabel.text = TableManager.ParseUICode("Daily_Quest_UI_3");
    }

    /// <summary>
    /// 일일 퀘스트 보이기.
    /// </summary>
    /// <param name="NewDailyQuestItem">일일 퀘스트 Item Data.</param>
    public void SetDailyQuest(RowDataContainer.DailyQuest.DataSegment NewDailyQuestItem)
    {
        dailyQuestItem = NewDailyQuestItem;
        Singleton<GameManager>.instance.UIManager.SetIcon(IconImage, dailyQuestItem.Icon);

        // The reward row is looked up through QuestManager by the quest's DailyReward id and can
        // be null, which the next check handles.
        RowDataContainer.DailyQuestReward.DataSegment DailyQuestRewardTable = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward(dailyQuestItem.DailyReward);

        // A dash stays in place when the quest's DailyReward id has no reward row.
        RewardLabel.text = "-";
        if (null != DailyQuestRewardTable)
        {
            RewardLabel.text = DailyQuestRewardTable.Description;
        }

        // Every state widget is switched off first because DailyQuestPanel rebinds existing rows.
        // Without this, a rebound row would keep the previous state's buttons.
        CompleteImage.SetActive(false);
        CompleteBack.SetActive(false);
        RewardImage.SetActive(false);
        RewardButton.SetActive(false);
        QuickButton.SetActive(false);
        DirectionBack.SetActive(false);

        WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(dailyQuestItem.Index);
        if (dailyQuest != null)
        {
            // The title carries progress as value over the table's Count. For example, value 3 and
            // Count 5 give "Title(3/5)" with no space before the parenthesis.
            TitleLabel.text = dailyQuestItem.Title + "(" + dailyQuest.value + "/" + dailyQuestItem.Count + ")";

            switch ((QUEST_STATE_DEFINE)dailyQuest.state)
            {
                case QUEST_STATE_DEFINE.QUEST_INCOMPLETE:
                    // Incomplete quests show the shortcut only when the row has a DirectionType. A
                    // DirectionType of 0 shows no button.
                    if (dailyQuestItem.DirectionType != 0)
                    {
                        QuickButton.SetActive(true);
                    }
                    break;
                case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                    RewardButton.SetActive(true);
                    RewardImage.SetActive(true);
                    break;
                case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                    CompleteImage.SetActive(true);
                    CompleteBack.SetActive(true);
                    break;
            }
        }
        else
        {
            // With no server record the quest counts as not started: progress reads 0 and the
            // shortcut is enabled whatever the DirectionType.
            TitleLabel.text = dailyQuestItem.Title + "(0/" + dailyQuestItem.Count + ")";
            QuickButton.SetActive(true);
        }
    }

    /// <summary>
    /// Start Direction.
    /// </summary>
    public void StartDirection()
    {
        DirectionBack.SetActive(true);
        // The tween is re-enabled and rewound, so repeated calls replay the fade from its start.
        DirectionBack.GetComponent<TweenAlpha>().enabled = true;
        DirectionBack.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    /// <summary>
    /// 바로가기 버튼 누를 시 퀘스트 바로가기.
    /// </summary>
    public void SelectQuick()
    {
        Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)dailyQuestItem.DirectionType, dailyQuestItem.DirectionValue, dailyQuestItem.DirectionValue2);
    }

    /// <summary>
    /// 보상 받기 버튼 누를시 보상 받기.
    /// </summary>
    public void SelectReward()
    {
        RowDataContainer.DailyQuestReward.DataSegment DailyQuestRewardTable = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward(dailyQuestItem.DailyReward);
        RowDataContainer.Reward.DataSegment[] rewardTable = TableManager.GetRewardByRewardIndex(DailyQuestRewardTable.RewardID);

        // Each reward is checked against the currency cap. If CheckMaxCurrencyPopup returns false,
        // the method returns without claiming. processDelegate, which claims this quest, stays
        // with that check.
        foreach (RowDataContainer.Reward.DataSegment data in rewardTable)
        {
            System.Action processDelegate = delegate
            {
                Singleton<GameManager>.instance.QuestManager.DailyQuestReward(dailyQuestItem.Index);
            };

            if (Singleton<GameManager>.instance.NetdataManager.CheckMaxCurrencyPopup(data.Type, data.Count, processDelegate) == false)
            {
                return;
            }
        }
        // This line is reached only when no reward hit the cap, so the claim goes out directly.
        Singleton<GameManager>.instance.QuestManager.DailyQuestReward(dailyQuestItem.Index);
    }
}
