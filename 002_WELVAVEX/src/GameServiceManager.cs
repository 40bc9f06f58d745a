/*
 * Sends game progress to the Dradevo play-games SDK: leaderboard scores from achievement net data,
 * achievement progress for stage clears and character grades, quest event increments, and quest
 * milestone claims. Each public entry point looks up rows in TableManager's StoreService table,
 * picks the SDK operation that matches, and passes a function name plus boxed arguments to
 * CallDradevoGameService. That method either dispatches through CallDradevoFunction or parks the
 * request in ReserveList. Each SDK callback must end with DradevoCallBack so that the next parked
 * request runs. Because ReserveList and bRequestService are static and shared, requests from
 * different entry points go through one queue and run one at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Welmeza.PlayGameService;
using LDSystem;
using WELVAVEX;
using RowDataContainer;

/// <summary>
/// Static bridge to the Dradevo play-games service. Calls are serialized: at most one SDK request is
/// in flight, and later calls wait in a FIFO queue until the running request's callback releases
/// the gate.
/// </summary>
public class GameServiceManager {

    #region Class 
    /// <summary>
    /// Each entry is {function name, argument array}; entries are replayed in insertion order by
    /// DradevoCallBack.
    /// </summary>
    static List<object[]> ReserveList = new List<object[]>();
    /// <summary>
    /// True from the moment a request is dispatched until its callback calls DradevoCallBack. If a
    /// callback path skips DradevoCallBack, this stays true and every later call only queues.
    /// </summary>
    static bool bRequestService = false;
    #endregion
    #region Call Methods
    /// <summary>
    /// Entry point for every SDK request in this class. While a request is in flight, the function
    /// name and the already-built argument array are stored together, so the callback delegate
    /// travels with its arguments and fires only when the entry is later replayed. Example: if the
    /// SDK answers asynchronously, three ReportScore calls made in one UpdateAchievement loop
    /// dispatch the first and queue the other two.
    /// </summary>
    static void CallDradevoGameService(string FunctionName,params object[] Params){
        if (bRequestService) {
            ReserveList.Add (new object[2]{ FunctionName, Params});
        } else {
            CallDradevoFunction (FunctionName, Params);
        }
    }
    /// <summary>
    /// Maps a function name to one SDK call, unboxing Params by position. Each argument must be
    /// boxed as exactly the type cast here, because an unboxing cast to long or double throws
    /// InvalidCastException for a boxed int. A name that no case matches dispatches nothing and
    /// leaves bRequestService unchanged.
    /// </summary>
    static void CallDradevoFunction(string FunctionName, params object[] Params){
        switch (FunctionName) {
        case "ReportScore": 
            // The gate is closed before the SDK call, so a callback that fires synchronously
            // inside that call still finds it set and releases it; setting it afterwards would
            // leave it stuck at true.
            bRequestService = true;
            // Params order: score, id string from the table row's GID, completion callback.
            DradevoPlayGameService.ReportScore ((long)Params [0], (string)Params [1], (LDAction<bool, DradevoException>)Params [2]);
            break;

        case "ReportProgress":
            bRequestService = true;
            // Params order: id string, progress amount as double, completion callback.
            DradevoPlayGameService.ReportProgress ((string)Params [0], (double)Params [1], (LDAction<bool, DradevoException>)Params [2]); 
            break;
        case "Fetch": 
            bRequestService = true;
            // Params order: data source, quest id, callback receiving the response status and the
            // quest.
            DradevoPlayGameService.Fetch ((DataSource)Params [0], (string)Params [1], (LDAction<ResponseStatus, IQuest>)Params [2]);
            break;
        case "ClaimMilestone": 
            bRequestService = true;
            // Params order: the milestone to claim, callback receiving the claim status, the quest
            // and the milestone.
            DradevoPlayGameService.ClaimMilestone ((IQuestMilestone)Params [0], (LDAction<QuestClaimMilestoneStatus, IQuest, IQuestMilestone>)Params [1]);
            break;
        }
    }
    /// <summary>
    /// Must be called once at the end of every request's callback. It reopens the gate and then
    /// dispatches at most one queued entry, whose own callback continues the chain. On an empty
    /// queue it only reopens the gate.
    /// </summary>
    static void DradevoCallBack(){
        bRequestService = false;
        if (ReserveList.Count > 0) {
            // The entry is removed before dispatch, so a synchronous callback from this dispatch
            // moves on to the next entry.
            object[] next = ReserveList [0];
            ReserveList.RemoveAt (0);
            CallDradevoFunction ((string)next [0], ((object[])next [1]));
        } 
    }
    #endregion

    #region Common
    /// <summary>
    /// Reports a leaderboard score for each Google leaderboard row whose achievement exists in the
    /// local net data. Does nothing unless the platform is WELMEZA and the player is authenticated.
    /// </summary>
    public static void UpdateAchievement() {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA &&
            DradevoPlayGameService.IsAuthenticated())
        {
            // Takes every StoreService row of the Leaderboard type; a null result ends the method
            // without any request.
            RowDataContainer.StoreService.DataSegment[] arrStoreServiceData = TableManager.GetStoreServiceByType((int)StoreService_Type.Leaderboard);

            if (arrStoreServiceData != null)
            {
                Debug.LogWarning("StoreService LeaderBoard");
                foreach (RowDataContainer.StoreService.DataSegment item in arrStoreServiceData)
                {
                    // Only rows whose GoogleType equals 3 and whose StoreType is Google are
                    // reported; all other rows are skipped silently.
                    if (item.GoogleType == 3)
                    {
                        if (item.StoreType != (int) StoreType.Google)
                            continue;

                        // The row's Condition selects which achievement record to read; a null
                        // record means no score is sent for that row.
                        WELVAVEX.Achievement info = Singleton<GameManager>.instance.NetdataManager.GetAchievement((int)item.Condition);
                        Debug.Log("PGS achievementInfo : " + info);
                        if (info != null)
                        {
                            Debug.Log("PGS achievementInfo : idx=" + info.idx + ", value=" + info.value + ", level=" + info.level);
                            // info.value is sent as the score and item.GID as the target id.
                            // CallDradevoFunction unboxes the score as long, so it must be a long.
                            // Every qualifying row queues one ReportScore, and each waits for the
                            // previous one's callback.
                            CallDradevoGameService("ReportScore", 
                                info.value,
                                item.GID,
                                    new LDAction<bool, DradevoException>(
                                    (success, exception) =>
                                    {
                                        if (success)
                                        {
                                            Debug.Log("ReportScore success!");
                                        }
                                        else
                                        {
                                            Debug.Log("ReportScore Failed ");
                                        }
                                        if (exception != null) {
                                            Debug.Log("exception.Message : " + exception.Message);
                                        }
                                        // Runs after logging on both success and failure, so a
                                        // failed report still lets the next queued request
                                        // proceed.
                                        DradevoCallBack ();
                                    }));

                        }
                    }
                }
            }

        }
    

    }
    #endregion

    #region Achivement

    /// <summary>
    /// Reports achievement progress for a cleared stage, then advances the quest linked to the
    /// dungeon type. The stage row is found by StageID and the quest row by DungeonType. Each part
    /// queues its own request, so the Fetch runs after any ReportProgress queued here. ClearCount
    /// is the amount the quest event is incremented by.
    /// </summary>
    public static void UpdateGameData(long StageID,int DungeonType, int ClearCount = 1) {
        Debug.Log("======UpdateGameData ::: stageID : "+StageID+" , DungeonType : "+DungeonType+" , clearCount : "+ClearCount);

        // Nothing below runs, not even the quest lookup, unless the platform is WELMEZA and the
        // player is authenticated.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA &&
            DradevoPlayGameService.IsAuthenticated())
        {
            
            StoreService.DataSegment StoreService_AchieveStageData = null;

            try
            {
                #region Achieve Stage Data
                // Looks up the Stage-type row whose condition equals StageID; null means no
                // achievement is linked to this stage, and the quest part still runs.
                StoreService_AchieveStageData = TableManager.GetStoreServiceByTypeAndCondition((int)StoreService_Type.Stage, StageID);
                Debug.Log("Achieve Data : " + StoreService_AchieveStageData);

                if (StoreService_AchieveStageData != null)
                {
                    Debug.Log("SubType : " + StoreService_AchieveStageData.SubType + " , GoogleType : " +
                                 StoreService_AchieveStageData.GoogleType);

                    // A Claer row of the Achieve Google type sends progress 100d in one report.
                    if (StoreService_AchieveStageData.SubType == (int)StoreService_Subtype.Claer && StoreService_AchieveStageData.GoogleType == (int)StoreService_GoogleType.Achieve) //클리어
                    {
                        Debug.Log("Android CallDradevoGameService");
                        CallDradevoGameService("ReportProgress", 
                            StoreService_AchieveStageData.GID,
                            100d,
                            new LDAction<bool, DradevoException>(
                                       (success, exception) =>
                                       {
                                           if (success)
                                           {
                                               Debug.Log("Social.ReportProgress success!");
                                           }
                                           else
                                           {
                                               Debug.Log("Social.ReportProgress Failed ");
                                           }
                                           DradevoCallBack();
                                       }));
                    }

                    // A MultiClear row sends 1d per call, so each clear of this stage queues one
                    // more report; this test runs independently of the Claer test on the same row.
                    if (StoreService_AchieveStageData.SubType == (int)StoreService_Subtype.MultiClear && StoreService_AchieveStageData.GoogleType == (int)StoreService_GoogleType.Achieve) //단계증가
                    {
                        CallDradevoGameService("ReportProgress", 
                            StoreService_AchieveStageData.GID,
                            1d,
                            new LDAction<bool, DradevoException>(
                                       (success, exception) =>
                                       {
                                           if (success)
                                           {
                                               Debug.Log("Social.ReportProgress success!");
                                           }
                                           else
                                           {
                                               Debug.Log("Social.ReportProgress Failed ");
                                           }
                                           DradevoCallBack();
                                       }));

                    }
                }

                #endregion
            }
            catch (System.Exception e)
            {
                // Exceptions from the lookup or the queueing are logged and recorded with
                // Util.AddCrashLog, and the quest part below still runs.
                Debug.Log("CheckGameEndPGS Exception : " + e.Message);
                Util.AddCrashLog("CheckGameEndPGS Exception : " + e.Message);
            }

            Debug.Log("================= Dungeon Type : " + DungeonType + "=================");
            // This lookup sits outside both try blocks, so an exception thrown here propagates to
            // the caller.
            StoreService.DataSegment StoreService_QuestData = TableManager.GetStoreServiceByTypeAndCondition((int)StoreService_Type.Quest, DungeonType);

            try
            {
                #region Quest Data
                if (StoreService_QuestData != null)
                {
                    Debug.Log("Do Fetch : " + StoreService_QuestData.GID);
                    // Reads from the network only, so the milestone state is current.
                    CallDradevoGameService("Fetch",
                    DataSource.ReadNetworkOnly,
                    StoreService_QuestData.GID,
                            new LDAction<ResponseStatus, IQuest>(
                                   (success, quest) =>
                                   {
                                       Debug.Log("//////////////////////////////// End Fetch ////////////////////////////////");
                                       Debug.Log("ResponseStatus : " + success);
                                       Debug.Log("Fetch IQuest :: " + quest);  //IQuest

                                       // && binds tighter than ||, so this reads as (status is
                                       // neither Success nor SuccessWithStale) or quest is null.
                                       // For example, SuccessWithStale with a quest passes, and
                                       // Success with a null quest fails. The failure path
                                       // releases the gate before returning so that queued
                                       // requests continue.
                                       if (success != ResponseStatus.Success && success != ResponseStatus.SuccessWithStale || quest == null)
                                       {
                                           Util.AddCrashLog("<PGS Error> : CheckGameEndPGS - QuestID : " + StoreService_QuestData.GID + ",(ResponseStatus : " + success + " , IQuest : " + quest);
                                           DradevoCallBack();
                                           return;
                                       }

                                       if(quest != null)
                                       {
                                           Debug.Log("Fetch IQuest.id :: " + quest.Id);
                                           Debug.Log("Fetch IQuest.Name :: " + quest.Name);
                                           Debug.Log("Fetch IQuest.BannerUrl :: " + quest.BannerUrl);
                                           Debug.Log("Fetch IQuest.IconUrl :: " + quest.IconUrl);
                                           Debug.Log("Fetch IQuest.StartTime :: " + quest.StartTime);
                                           Debug.Log("Fetch IQuest.ExpirationTime :: " + quest.ExpirationTime);
                                           Debug.Log("Fetch IQuest.AcceptedTime :: " + quest.AcceptedTime);
                                           Debug.Log("Fetch IQuest.Milestone :: " + quest.Milestone);//IQuestMilestone
                                           Debug.Log("Fetch IQuest.State :: " + quest.State);

                                           if(quest.Milestone != null)
                                           {
                                               Debug.Log("Fetch IQuest.IQuestMilestone.Id :: " + quest.Milestone.Id);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.EventId :: " + quest.Milestone.EventId);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.QuestId :: " + quest.Milestone.QuestId);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.CurrentCount :: " + quest.Milestone.CurrentCount);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.TargetCount :: " + quest.Milestone.TargetCount);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.CompletionRewardData :: " + quest.Milestone.CompletionRewardData);
                                               Debug.Log("Fetch IQuest.IQuestMilestone.State :: " + quest.Milestone.State);
                                           }
                                       }

                                       // Only a milestone that is still NotCompleted has its event
                                       // incremented by ClearCount; completed or claimed
                                       // milestones are left alone.
                                       if(quest != null &&
                                          quest.Milestone != null &&
                                          quest.Milestone.State == MilestoneState.NotCompleted)
                                       {
                                           Debug.Log("Do IncrementEvent");
                                           // IncrementEvent is called directly rather than through
                                           // the queue and takes no callback, so it never sets
                                           // bRequestService. The gate taken by Fetch is released
                                           // on the next line. ClearCount must be non-negative,
                                           // because in the default unchecked context (uint)-1
                                           // becomes 4294967295.
                                           DradevoPlayGameService.IncrementEvent(quest.Milestone.EventId, (uint)ClearCount);
                                       }
                                       DradevoCallBack();
                                   }));
                }
                #endregion
            }
            catch (System.Exception e)
            {
                Debug.Log("CheckGameEndPGS Exception : " + e.Message);
                Util.AddCrashLog("CheckGameEndPGS Exception : " + e.Message);
                // This catch only covers the synchronous queueing call. Running DradevoCallBack
                // here assumes a request was in flight.
                DradevoCallBack();
            }
        }
    }
    #endregion

    #region Character Achivement

    /// <summary>
    /// Reports achievement progress for every Google Character row whose Condition equals the given
    /// grade. Each matching row queues its own ReportProgress, with 100d for a Claer row and 1d for
    /// a MultiClear row. The same platform and authentication guard used by the other reporting
    /// methods applies.
    /// </summary>
    public static void UpdateCharacterGrade(int Grade)
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA &&
            DradevoPlayGameService.IsAuthenticated())
        {
            StoreService.DataSegment[] arrStoreServiceData = TableManager.GetStoreServiceByType((int)StoreService_Type.Character);
            if (arrStoreServiceData != null)
            {
                foreach (RowDataContainer.StoreService.DataSegment item in arrStoreServiceData)
                {
                    // Rows for other stores or other grades are skipped; several rows may match
                    // one grade, and each queues its own request.
                    if (item.StoreType == (int)StoreType.Google && item.Condition == Grade)
                    {
                        if (item.SubType == (int)StoreService_Subtype.Claer && item.GoogleType == (int)StoreService_GoogleType.Achieve)
                        {
                            CallDradevoGameService("ReportProgress",
                                item.GID,
                                100d,
                                    new LDAction<bool, DradevoException>(
                                    (success, exception) =>
                                    {
                                        if (success)
                                        {
                                            Debug.Log("Social.ReportProgress success!");
                                        }
                                        else
                                        {
                                            Debug.Log("Social.ReportProgress Failed ");
                                        }
                                        DradevoCallBack();
                                    }));
                        }
                        if (item.SubType == (int)StoreService_Subtype.MultiClear && item.GoogleType == (int)StoreService_GoogleType.Achieve)
                        {
                            CallDradevoGameService("ReportProgress",
                                item.GID,
                                1d,
                                     new LDAction<bool, DradevoException>(
                                     (success, exception) =>
                                     {
                                         if (success)
                                         {
                                             Debug.Log("Social.ReportProgress success!");
                                         }
                                         else
                                         {
                                             Debug.Log("Social.ReportProgress Failed ");
                                         }
                                         DradevoCallBack();
                                     })
                            );
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Quest

    /// <summary>
    /// Fetches a quest from the network and claims its milestone if it is completed but not yet
    /// claimed. This method has no platform or authentication check, so it queues a Fetch whenever
    /// it is called.
    /// </summary>
    public static void QuestRewardClaim(string QuestID)
    {
        Debug.Log("Do Fetch");
        CallDradevoGameService("Fetch",
            DataSource.ReadNetworkOnly,
            QuestID,
                new LDAction<ResponseStatus, IQuest>(
                       (success, quest) =>
                       {
                           Debug.Log("End Fetch");
                           Debug.Log("ResponseStatus : " + success);
                           Debug.Log("Fetch IQuest :: " + quest);  //IQuest

                           // Same test as in UpdateGameData: a successful but stale fetch counts
                           // as success.
                           if (success != ResponseStatus.Success && success != ResponseStatus.SuccessWithStale || quest == null)
                           {
                               Util.AddCrashLog("<PGS Error> : PGSRewardAck - QuestID : " + QuestID + " , (ResponseStatus : " + success + " , IQuest : " + quest);
                               DradevoCallBack();
                               return;
                           }

                           if (quest != null)
                           {
                               Debug.Log("Fetch IQuest.id :: " + quest.Id);
                               Debug.Log("Fetch IQuest.Name :: " + quest.Name);
                               Debug.Log("Fetch IQuest.BannerUrl :: " + quest.BannerUrl);
                               Debug.Log("Fetch IQuest.IconUrl :: " + quest.IconUrl);
                               Debug.Log("Fetch IQuest.StartTime :: " + quest.StartTime);
                               Debug.Log("Fetch IQuest.ExpirationTime :: " + quest.ExpirationTime);
                               Debug.Log("Fetch IQuest.AcceptedTime :: " + quest.AcceptedTime);
                               Debug.Log("Fetch IQuest.Milestone :: " + quest.Milestone);//IQuestMilestone
                               Debug.Log("Fetch IQuest.State :: " + quest.State);

                               if (quest.Milestone != null)
                               {
                                   Debug.Log("Fetch IQuest.IQuestMilestone.Id :: " + quest.Milestone.Id);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.EventId :: " + quest.Milestone.EventId);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.QuestId :: " + quest.Milestone.QuestId);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.CurrentCount :: " + quest.Milestone.CurrentCount);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.TargetCount :: " + quest.Milestone.TargetCount);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.CompletionRewardData :: " + quest.Milestone.CompletionRewardData);
                                   Debug.Log("Fetch IQuest.IQuestMilestone.State :: " + quest.Milestone.State);
                               }
                           }

                           // The Fetch's gate is released before the claim is requested. If other
                           // entries are queued, DradevoCallBack dispatches the oldest one and the
                           // claim queues behind it; with an empty queue, the claim dispatches at
                           // once.
                           DradevoCallBack();
                           // Only a CompletedNotClaimed milestone is claimed; for any other state
                           // the method ends after the fetch, with nothing further queued.
                           if (quest != null &&
                               quest.Milestone != null &&
                               quest.Milestone.State == MilestoneState.CompletedNotClaimed)
                           {
                               Debug.Log("Do ClaimMilestone");
                               CallDradevoGameService("ClaimMilestone",
                                       quest.Milestone,
                                       new LDAction<QuestClaimMilestoneStatus, IQuest, IQuestMilestone>(
                                              (claimRewardSuccess, claimQuest, claimMilestone) =>
                                              {
                                                  Debug.Log("End ClaimMilestone");
                                                  Debug.Log("QuestClaimMilestoneStatus : " + claimRewardSuccess);
                                                  Debug.Log("ClaimMilestone IQuest :: " + claimQuest); 
                                                  // Any status other than Success, or a null quest or
                                                  // milestone, is recorded as an error along with the
                                                  // quest id, and the gate is released before
                                                  // returning.
                                                  if (claimRewardSuccess != QuestClaimMilestoneStatus.Success || claimQuest == null || claimMilestone == null)
                                                  {
                                                      Util.AddCrashLog("<PGS Error> : PGSRewardAck - QuestID : " + QuestID + " , (QuestClaimMilestoneStatus : " + claimRewardSuccess + " , IQuest : " + claimQuest + " , IQuestMilestone : " + claimMilestone);
                                                      DradevoCallBack();
                                                      return;
                                                  }

                                                  if (claimQuest != null)
                                                  {
                                                      Debug.Log("ClaimMilestone IQuest.id :: " + claimQuest.Id);
                                                      Debug.Log("ClaimMilestone IQuest.Name :: " + claimQuest.Name);
                                                      Debug.Log("ClaimMilestone IQuest.BannerUrl :: " + claimQuest.BannerUrl);
                                                      Debug.Log("ClaimMilestone IQuest.IconUrl :: " + claimQuest.IconUrl);
                                                      Debug.Log("ClaimMilestone IQuest.StartTime :: " + claimQuest.StartTime);
                                                      Debug.Log("ClaimMilestone IQuest.ExpirationTime :: " + claimQuest.ExpirationTime);
                                                      Debug.Log("ClaimMilestone IQuest.AcceptedTime :: " + claimQuest.AcceptedTime);
                                                      Debug.Log("ClaimMilestone IQuest.Milestone :: " + claimQuest.Milestone);//IQuestMilestone
                                                      Debug.Log("ClaimMilestone IQuest.State :: " + claimQuest.State);

                                                      if (claimQuest.Milestone != null)
                                                      {
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.Id :: " + claimQuest.Milestone.Id);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.EventId :: " + claimQuest.Milestone.EventId);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.QuestId :: " + claimQuest.Milestone.QuestId);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.CurrentCount :: " + claimQuest.Milestone.CurrentCount);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.TargetCount :: " + claimQuest.Milestone.TargetCount);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.CompletionRewardData :: " + claimQuest.Milestone.CompletionRewardData);
                                                          Debug.Log("ClaimMilestone IQuest.IQuestMilestone.State :: " + claimQuest.Milestone.State);
                                                      }
                                                  }

                                                  Debug.Log("ClaimMilestone IQuestMilestone : " + claimMilestone);  //IQuestMilestone
                                                  if (claimMilestone != null)
                                                  {
                                                      Debug.Log("ClaimMilestone IQuestMilestone.Id :: " + claimMilestone.Id);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.EventId :: " + claimMilestone.EventId);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.QuestId :: " + claimMilestone.QuestId);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.CurrentCount :: " + claimMilestone.CurrentCount);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.TargetCount :: " + claimMilestone.TargetCount);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.CompletionRewardData :: " + claimMilestone.CompletionRewardData);
                                                      Debug.Log("ClaimMilestone IQuestMilestone.State :: " + claimMilestone.State);
                                                  }

                                                  // Releases the gate taken by ClaimMilestone, which
                                                  // ends this two-request sequence.
                                                  DradevoCallBack();

                                              }));
                           }

                       }));
    }
    #endregion
}
