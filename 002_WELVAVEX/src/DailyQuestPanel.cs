/*
 * Runs the daily quest window. It holds a scrolling grid of DailyQuestItem rows kept in
 * DailyObjDic by quest index, a grid of DailyCompleteItem rows, a reset countdown and an all-claim
 * button. Init subscribes RefreshDailyQuestList, builds both grids and asks QuestManager to check
 * quests; Hide unsubscribes. Refresh reuses rows and skips quests still queued in NewQuestList.
 * NewQuestAdd animates those queued quests in one at a time from the list's end, chaining through
 * the AddDriectionEnd tween callback. Update ticks the countdown each second and requests a new
 * check when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 일일 퀘스트 창.
/// </summary>
public class DailyQuestPanel : BasePanel
{
    /// <summary>
    /// 일일 퀘스트 리스트 스크롤 뷰.
    /// </summary>
    public UIScrollView dailyQuestScrollView;
    /// <summary>
    /// 데일리 퀘스트 그리드.
    /// </summary>
    public UIGrid dailyQuestGrid;
    /// <summary>
    /// 데일리 퀘스트 Prefab.
    /// </summary>
    public GameObject dailyQuestItemPref;

    /// <summary>
    /// 완료한 데일리 퀘스트 그리드.
    /// </summary>
    public UIGrid completeGrid;
    /// <summary>
    /// 완료한 데일리 퀘스트 Prefab.
    /// </summary>
    public GameObject completeItemPref;

    /// <summary>
    /// 리셋 시간 라벨.
    /// </summary>
    public UILabel RemainTimeLabel;

    /// <summary>
    /// 모두 받기 버튼.
    /// </summary>
    public GameObject AllReceiveButton;

    /// <summary>
    /// 리셋 시간.
    /// </summary>
    TimeSpan RemainTime;
    /// <summary>
    /// 서버로 받았는지 여부.
    /// </summary>
    bool bReceiveData;

    /// <summary>
    /// 새로운 퀘스트 리스트.
    /// </summary>
    List<RowDataContainer.DailyQuest.DataSegment> NewQuestList;
    /// <summary>
    /// 데일리 퀘스트 Dictionary Obj.
    /// </summary>
    Dictionary<int, DailyQuestItem> DailyObjDic = new Dictionary<int, DailyQuestItem>();
    /// <summary>
    /// 완료된 퀘스트 리스트.
    /// </summary>
    List<DailyCompleteItem> DailyCompleteList = new List<DailyCompleteItem>();

    /// <summary>
    /// Number used in the names of newly added rows. NewQuestAdd receives it, and AddDriectionEnd
    /// lowers it by one for each finished row.
    /// </summary>
    int AddCount;

    /// <summary>
    /// Time.time of the last countdown tick, which Update compares against to step once per second.
    /// </summary>
    float LastUpdateTime;

    /// <summary>
    /// Rows created by NewQuestAdd. Each one gets StartDirection once the whole queue has slid in.
    /// </summary>
    List<DailyQuestItem> NewQuestItemList = new List<DailyQuestItem>();

    /// <summary>
    /// Seconds for each slide. The new row's tween also waits this long, so existing rows finish
    /// moving down before it enters.
    /// </summary>
    public float EachAddDirectionTime = 0.3f;

    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="panel">패널</param>
    /// <param name="data">데이터</param>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // Cleared before the build so that Update keeps the countdown stopped until
        // SetDailyQuestList has computed RemainTime.
        bReceiveData = false;

        // Hide removes this same handler, so each Init has to be paired with a Hide.
        EventListener.RegistEvent(RefreshDailyQuestList);
        SetDailyQuestList();
        Singleton<GameManager>.instance.QuestManager.CheckDailyQuest(null);

        // Only the caption shows until Update's first tick appends the countdown.
        RemainTimeLabel.text = TableManager.ParseUICode("Daily_Quest_UI_4") + "\n";
    }

    /// <summary>
    /// 데일리 퀘스트 리스트 셋.
    /// </summary>
    void SetDailyQuestList()
    {
        // This is a full rebuild: the children of both grids and both lookup collections are
        // discarded before rows are created again.
        NGUITools.RemoveAllChild(dailyQuestGrid.gameObject);
        NGUITools.RemoveAllChild(completeGrid.gameObject);

        DailyObjDic.Clear();
        DailyCompleteList.Clear();

        bReceiveData = true;
        // Time left is the last reset time plus one day minus the server time. For example, a
        // reset at 05:00 and a server time of 22:30 the same day leave 6:30:00.
        RemainTime = Singleton<GameManager>.instance.QuestManager.GetDailyQuestResetTime().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

        int count = 0;
        foreach (RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyQuestList(false))
        {
            count++;
            GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject, dailyQuestItemPref);
            // Row names sort by state. The 2, 1 or 9 in the format is a literal and the zeros are
            // digit places, so with count 5 an incomplete row is named 2005, a complete one 1005
            // and a received one 9005.
            obj.name = string.Format("{0:2000}", count);
            DailyQuestItem NewDailyObj = obj.GetComponent<DailyQuestItem>();
            NewDailyObj.SetDailyQuest(data);

            WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(data.Index);
            if (dailyQuest != null)
            {
                switch ((QUEST_STATE_DEFINE)dailyQuest.state)
                {
                    case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                        obj.name = string.Format("{0:1000}", count);
                        break;
                    case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                        obj.name = string.Format("{0:9000}", count);
                        break;
                }
            }

            // If an index appears twice, the dictionary keeps the later row while both rows stay
            // in the grid.
            if (false == DailyObjDic.ContainsKey(data.Index))
            {
                DailyObjDic.Add(data.Index, NewDailyObj);
            }
            else
            {
                DailyObjDic[data.Index] = NewDailyObj;
            }
        }

        // The claim button is evaluated after DailyObjDic is filled, because it reads the rows
        // from there.
        CheckAllRecieveButton();
        dailyQuestScrollView.ResetPosition();
        dailyQuestGrid.Reposition();

        foreach (RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyCompleteQuestList())
        {
            GameObject obj = NGUITools.AddChild(completeGrid.gameObject, completeItemPref);
            // Completed rows get this panel's UIPanel depth.
            UIManager.SetPanelDepth(obj, this.GetComponent<UIPanel>().depth);
            DailyCompleteItem NewCompleteObj = obj.GetComponent<DailyCompleteItem>();
            NewCompleteObj.SetDailyCompleteQuest(data);
            DailyCompleteList.Add(NewCompleteObj);
        }
        completeGrid.Reposition();
    }

    /// <summary>
    /// 데일리 퀘스트 리스트 새로고침.
    /// </summary>
    void RefreshDailyQuestList()
    {
        bReceiveData = true;
        RemainTime = Singleton<GameManager>.instance.QuestManager.GetDailyQuestResetTime().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
        int count = 0;
        foreach (RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyQuestList(false))
        {
            // Quests still queued in NewQuestList are left out here, because NewQuestAdd creates
            // their rows as each slide plays.
            if (NewQuestList != null && NewQuestList.Count > 0)
            {
                bool bNewQuest = false;
                for (int j = 0; j < NewQuestList.Count; j++)
                {
                    if (NewQuestList[j].Index == data.Index)
                    {
                        bNewQuest = true;
                        break;
                    }
                }

                if (bNewQuest)
                {
                    continue;
                }
            }

            count++;
            DailyQuestItem NewDailyObj = null;
            // Rows are reused by quest index and rebound, so their GameObjects stay in the grid
            // and only their names and state change.
            if (DailyObjDic.ContainsKey(data.Index))
            {
                NewDailyObj = DailyObjDic[data.Index];
            }
            else
            {
                GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject, dailyQuestItemPref);
                NewDailyObj = obj.GetComponent<DailyQuestItem>();
                DailyObjDic.Add(data.Index, NewDailyObj);
            }
            NewDailyObj.gameObject.name = string.Format("{0:2000}", count);
            NewDailyObj.SetDailyQuest(data);

            WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(data.Index);
            if (dailyQuest != null)
            {
                switch ((QUEST_STATE_DEFINE)dailyQuest.state)
                {
                    case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                        NewDailyObj.gameObject.name = string.Format("{0:1000}", count);
                        break;
                    case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                        NewDailyObj.gameObject.name = string.Format("{0:9000}", count);
                        break;
                }
            }

            // This sets the button from the achievement count, but CheckAllRecieveButton at the
            // end runs last and decides its final state.
            if (Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount(0) > 0)
            {
                AllReceiveButton.collider.enabled = true;
                AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
            }
            else
            {
                AllReceiveButton.collider.enabled = false;
                AllReceiveButton.GetComponent<UIButton>().EnableColor(false);
            }
        }

        dailyQuestGrid.Reposition();

        count = 0;
        foreach (RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyCompleteQuestList())
        {
            count++;
            DailyCompleteItem NewCompleteObj = null;
            // Completed rows are reused by position: the nth completed quest rebinds the nth
            // existing row. New rows are added only when the list has grown.
            if (DailyCompleteList.Count >= count)
            {
                NewCompleteObj = DailyCompleteList[count - 1];
            }
            else
            {
                GameObject obj = NGUITools.AddChild(completeGrid.gameObject, completeItemPref);
                NewCompleteObj = obj.GetComponent<DailyCompleteItem>();
                DailyCompleteList.Add(NewCompleteObj);
            }
            UIManager.SetPanelDepth(NewCompleteObj.gameObject, this.GetComponent<UIPanel>().depth);
            // Names use the 1000 pattern, so the third completed row is named 1003.
            NewCompleteObj.gameObject.name = string.Format("{0:1000}", count);
            NewCompleteObj.SetDailyCompleteQuest(data);
        }
        completeGrid.Reposition();

        CheckAllRecieveButton();
    }

    /// <summary>
    /// 추가될 퀘스트 여부 체크 후 보여주기.
    /// </summary>
    public void NewQuestAdd(List<RowDataContainer.DailyQuest.DataSegment> lNewQuestList, int iAddCount = 0)
    {
        // The queue is consumed from its end. Each call shows the last entry, and AddDriectionEnd
        // removes that entry and calls again.
        NewQuestList = lNewQuestList;
        AddCount = iAddCount;

        if (lNewQuestList.Count > 0)
        {
            // Every current row tweens down by one cell height, linearly and with no delay, to
            // open a slot.
            for (int i = 0; i < dailyQuestGrid.transform.childCount; ++i)
            {
                Vector3 Position = dailyQuestGrid.transform.GetChild(i).localPosition;
                Position.y -= dailyQuestGrid.cellHeight;
                TweenPosition tweenPosition = TweenPosition.Begin(dailyQuestGrid.transform.GetChild(i).gameObject, EachAddDirectionTime, Position);
                tweenPosition.method = UITweener.Method.Linear;
                tweenPosition.delay = 0.0f;
            }

            DailyQuestItem NewDailyObj = null;
            GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject, dailyQuestItemPref);
            NewDailyObj = obj.GetComponent<DailyQuestItem>();
            // AddCount fills the digit places. With AddCount 3 the row is named 0103, or 0003 when
            // complete and 0903 when received. The leading 0 sorts these ahead of names built by
            // SetDailyQuestList and RefreshDailyQuestList.
            NewDailyObj.gameObject.name = string.Format("{0:0100}", AddCount);

            NewDailyObj.SetDailyQuest(lNewQuestList[lNewQuestList.Count - 1]);
            // A 1 is stored under a key built from the account UID, "DailyQuest" and the quest
            // index, so the flag is kept per account and per quest.
            PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "DailyQuest" + lNewQuestList[lNewQuestList.Count - 1].Index, 1);

            WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(lNewQuestList[lNewQuestList.Count - 1].Index);
            if (dailyQuest != null)
            {
                switch ((QUEST_STATE_DEFINE)dailyQuest.state)
                {
                    case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                        NewDailyObj.gameObject.name = string.Format("{0:0000}", AddCount);
                        break;
                    case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                        NewDailyObj.gameObject.name = string.Format("{0:0900}", AddCount);
                        break;
                }
            }

            // The row starts offset along x by its collider's width and slides to the origin after
            // a delay of EachAddDirectionTime. When done, it calls AddDriectionEnd on this object.
            obj.transform.localPosition = Variable.GetVector3(((BoxCollider)obj.collider).size.x, 0.0f, 0.0f);
            TweenPosition Tween = TweenPosition.Begin(obj, EachAddDirectionTime, Vector3.zero);
            Tween.delay = EachAddDirectionTime;
            Tween.eventReceiver = this.gameObject;
            Tween.callWhenFinished = "AddDriectionEnd";

            NewQuestItemList.Add(NewDailyObj);

            // As in SetDailyQuestList, a repeated index keeps the newest row in the dictionary.
            if (false == DailyObjDic.ContainsKey(lNewQuestList[lNewQuestList.Count - 1].Index))
            {
                DailyObjDic.Add(lNewQuestList[lNewQuestList.Count - 1].Index, NewDailyObj);
            }
            else
            {
                DailyObjDic[lNewQuestList[lNewQuestList.Count - 1].Index] = NewDailyObj;
            }
        }
    }

    /// <summary>
    /// 연출 끝 처리.
    /// </summary>
    void AddDriectionEnd()
    {
        // The guard keeps RemoveAt off an empty list. Each finished slide drops the entry it
        // showed and lowers AddCount.
        if (NewQuestList.Count > 0)
        {
            NewQuestList.RemoveAt(NewQuestList.Count - 1);
            AddCount--;
        }

        if (NewQuestList.Count > 0)
        {
            NewQuestAdd(NewQuestList, AddCount);
        }
        else
        {
            // After the last slide, every added row plays its fade, and the input block that
            // DailyQuestNewPanel shows on close is hidden.
            for (int i =0; i < NewQuestItemList.Count; ++i)
            {
                NewQuestItemList[i].StartDirection();
            }

            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);

                // The claim button is rechecked only in this branch, once all new rows are in
                // DailyObjDic.
                CheckAllRecieveButton();
            }
        }
    }

    /// <summary>
    /// 남은 리셋 시간 갱신.
    /// </summary>
    void Update()
    {
        if (bReceiveData == true)
        {
            if (RemainTime.TotalSeconds > 0)
            {
                // A tick needs more than one second of Time.time since the last tick, and each
                // tick removes exactly one second from RemainTime.
                if (Time.time - LastUpdateTime > 1.0f)
                {
                    RemainTime = RemainTime.Add(TimeSpan.FromSeconds(-1));
                    LastUpdateTime = Time.time;

                    // The countdown is written as hh:mm:ss in red NGUI color markup, built from
                    // the span's hour, minute and second parts.
                    RemainTimeLabel.text = TableManager.ParseUICode("Daily_Quest_UI_4") + "\n" + string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]", RemainTime.Hours, RemainTime.Minutes, RemainTime.Seconds);
                }
            }
            else
            {
                // At zero the countdown stops and a new quest check is requested. If the refresh
                // event then fires, RefreshDailyQuestList recomputes RemainTime and sets
                // bReceiveData again.
                bReceiveData = false;
                Singleton<GameManager>.instance.QuestManager.CheckDailyQuest(null);
            }
        }
    }

    /// <summary>
    /// 모두 받기 버튼 체크.
    /// </summary>
    void CheckAllRecieveButton()
    {
        // The button is off by default. Any row whose server record is complete turns it on, while
        // incomplete, received or missing records leave it off.
        AllReceiveButton.collider.enabled = false;
        AllReceiveButton.GetComponent<UIButton>().EnableColor(false);

        foreach (DailyQuestItem item in DailyObjDic.Values)
        {
            WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(item.dailyQuestItem.Index);
            if (dailyQuest != null)
            {
                switch ((QUEST_STATE_DEFINE)dailyQuest.state)
                {
                    case QUEST_STATE_DEFINE.QUEST_COMPLETE:
                        AllReceiveButton.collider.enabled = true;
                        AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
                        break;
                    case QUEST_STATE_DEFINE.QUEST_INCOMPLETE:
                        break;
                    case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 모두 받기 버튼 클릭.
    /// </summary>
    public void SelectAllRecieveButton()
    {
        // A row whose rewards would hit the currency cap aborts the whole batch: nothing is
        // claimed here, and the check keeps a delegate that claims only that one quest. Indexes
        // already collected in RecieveList are not sent in that case.
        List<int> RecieveList = new List<int>();
        foreach (DailyQuestItem item in DailyObjDic.Values)
        {
            WELVAVEX.DailyQuest dailyQuest = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(item.dailyQuestItem.Index);
            if (dailyQuest != null)
            {
                switch ((QUEST_STATE_DEFINE)dailyQuest.state)
                {
                    case QUEST_STATE_DEFINE.QUEST_COMPLETE:    //보상받기
                        {
                            RowDataContainer.DailyQuestReward.DataSegment DailyQuestRewardTable = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward(item.dailyQuestItem.DailyReward);
                            RowDataContainer.Reward.DataSegment[] rewardTable = TableManager.GetRewardByRewardIndex(DailyQuestRewardTable.RewardID);

                            foreach (RowDataContainer.Reward.DataSegment data in rewardTable)
                            {
                                System.Action processDelegate = delegate
                                {
                                    Singleton<GameManager>.instance.QuestManager.DailyQuestReward(item.dailyQuestItem.Index);
                                };

                                if (Singleton<GameManager>.instance.NetdataManager.CheckMaxCurrencyPopup(data.Type, data.Count, processDelegate) == false)
                                {
                                    return;
                                }
                            }

                            RecieveList.Add(item.dailyQuestItem.Index);
                            break;
                        }
                    case QUEST_STATE_DEFINE.QUEST_INCOMPLETE:
                        break;
                    case QUEST_STATE_DEFINE.QUEST_RECEIVED:
                        break;
                }
            }
        }

        // All collected indexes go out together in a single DailyQuestReward call.
        Singleton<GameManager>.instance.QuestManager.DailyQuestReward(RecieveList.ToArray());
    }

    /// <summary>
    /// 감추기.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        // Unsubscribing here balances the registration made in Init.
        EventListener.RemoveEvent(RefreshDailyQuestList);
    }
}
