/*
 * Schedules and cancels local push notifications through NativeUtil, and gives each kind a fixed
 * slot index: 1 energy, 2 lucky box, 3 comeback, 4 training, 6 jewel tree, 7 skill point, and 8
 * upward for hot time. Each setter works out a delay in seconds from game state or tables and
 * passes it to SetNoti. SetNoti does nothing unless the platform is WELMEZA and pushes are
 * enabled, and it moves night-time alerts to a morning hour when night pushes are off.
 * RegistAllNoti runs every setter, and RemoveAllNoti clears slots 1 to 4, 6, 7 and 8 to 28 plus
 * the badge.
 */
using UnityEngine;
using System;

public class LDNotiManager
{
    public static void SetHotTimePush()
    {
        var datas = Singleton<GameManager>.instance.QuestManager.GetDailyQuestDataByType(3100);

        // Minutes since local midnight, and minutes left until the next midnight; each quest's
        // Condition1 is used as a minute of the day.
        int allMin = Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Hour * 60 + Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Minute;
        int aDayMin = 24 * 60;
        int remainDayMin = aDayMin - allMin;        

        // Hot-time slots start at 8 and advance once per scheduled alert, separately from the 8 +
        // i text key. An entry scheduled today takes seven slots and one scheduled later takes
        // six, so three entries fit in the 21 slots RemoveAllNoti clears.
        int alertIndex = 8;

        if (datas != null)
        {
            for (int i = 0; i < datas.Length; ++i)
            {
                if (datas[i] != null)
                {
                    // Today's alert is set only if its minute has not passed yet. Example: at
                    // 10:00 (600) with Condition1 720, the delay is 120 minutes, or 7200 seconds.
                    if (allMin < datas[i].Condition1)
                    {
                        SetNoti(TableManager.ParseUICode("Local_Push_Title_" + (8 + i)),
                                TableManager.ParseUICode("Local_Push_Desc_" + (8 + i)),
                                (datas[i].Condition1 - allMin) * 60,
                                alertIndex); alertIndex++;
                    }

                    // Six more alerts follow on the next days: Condition1 + remainDayMin reaches
                    // that minute tomorrow, and each j adds one more day. Continuing the example,
                    // 720 + 840 = 1560 minutes lands tomorrow at 12:00.
                    for (int j = 0; j < 6; ++j)
                    {
                        SetNoti(TableManager.ParseUICode("Local_Push_Title_" + (8 + i)),
                            TableManager.ParseUICode("Local_Push_Desc_" + (8 + i)),
                            (datas[i].Condition1 + remainDayMin + (aDayMin * j)) * 60,
                            alertIndex); alertIndex++;
                    }
                }
            }
        }
    }

    public static void SetDiaLuckyBoxPush()
    {
        RemoveNoti(2);

        // The left time is truncated to whole seconds and used directly as the delay.
        var alertTime = (int)Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(9);

        SetNoti(TableManager.ParseUICode("Local_Push_Title_4"),
                TableManager.ParseUICode("Local_Push_Desc_4"),
                alertTime, 2);
    }

    public static void SetComeBackUserPush()
    {
        RemoveNoti(3);

        // LOGIN_PUSH_TERM counts days; for example, 3 days becomes 259200 seconds.
        var alertTime = (int)TableManager.GetFixCByParameter("LOGIN_PUSH_TERM").Value * 24 * 60 * 60;

        SetNoti(TableManager.ParseUICode("Local_Push_Title_3"),
                TableManager.ParseUICode("Local_Push_Desc_3"),                
                alertTime, 3);
    }

    public static void SetLocalPushSkillPoint()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            int currMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax(37);

            // A zero result cancels the slot, and any other value is passed through as the delay
            // in seconds; SetLocalPushEnergy does the same for slot 1.
            if (currMax == 0)
            {
                RemoveNoti(7);
            }
            else
            { 
                SetNoti(TableManager.ParseUICode("Local_Push_Title_7"),
                        TableManager.ParseUICode("Local_Push_Desc_7"),
                        currMax, 7);
            }
        }
    }

    public static void SetLocalPushJewelTree()
    {        
        RemoveNoti(6);

        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {         
            // Int32.MaxValue marks that no tree qualifies. Only enabled trees with a positive
            // remaining time compete, and the shortest wins; if none qualify, slot 6 stays
            // cleared.
            int minLeft = Int32.MaxValue;

            foreach (var jewelTree in Singleton<GameManager>.instance.NetdataManager.GetAccount().jewelTrees.Values)
            {
                if (Singleton<GameManager>.instance.NetdataManager.IsEnableJewelTree(jewelTree.idx) == true)
                {
                    int left = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeMaxObtainLeftSecond(jewelTree.idx);

                    if (left > 0)
                    {
                        if (minLeft > left)
                            minLeft = left;
                    }
                }
            }

            if (minLeft != Int32.MaxValue)
            {
                SetNoti(TableManager.ParseUICode("Local_Push_Title_6"),
                       TableManager.ParseUICode("Local_Push_Desc_6"),
           minLeft, 6); 
            }
        }
    }

    public static void SetLocalPushTraining()
    {
        RemoveNoti(4);

        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetTrainingCount() > 0)
            {
                int minLeft = Int32.MaxValue;

                foreach (var trainingSlot in Singleton<GameManager>.instance.NetdataManager.GetTrainingSlot().Values)
                {
                    if(trainingSlot.charGrp != 0)
                    {
                        // Slots with charGrp 0 are skipped. The target is the accumulated EXP for
                        // the next account level in the character's EXP group, so diffEnd is the
                        // EXP still needed.
                        LDCharacterProperty kTarget = new LDCharacterProperty(trainingSlot.charGrp, Singleton<GameManager>.instance.NetdataManager.GetCharacter(trainingSlot.charGrp).grade, 0);
                        RowDataContainer.Char_EXP.DataSegment targetExpTableSegment = TableManager.GetCharExpData(kTarget.EXPGroup, Singleton<GameManager>.instance.NetdataManager.GetAccLevel() + 1);

                        long diffEnd = targetExpTableSegment.AccEXP - Singleton<GameManager>.instance.NetdataManager.GetCharacter(trainingSlot.charGrp).exp;                        

                        if (diffEnd < 0)  //또 이상한게 들어올 수 있다?(캐릭방어)
                        {
                            continue;
                        }

                        // Training steps needed, rounded up, times the step period. Example: 250
                        // EXP short at 100 EXP per step with period 60 gives 3 steps, or 180
                        // seconds.
                        int left = Mathf.CeilToInt((float)diffEnd / (float)TableManager.GetTraingByLevle(trainingSlot.level).Training_EXP) * TableManager.GetTraingByLevle(trainingSlot.level).Training_EXP_Period;

                        // A character already at the target yields 0 and is ignored.
                        if (left == 0)
                            continue;

                        if (minLeft > left)
                            minLeft = left;
                    }
                }

                if (minLeft != Int32.MaxValue)
                {
                    // Uses the text keys numbered 2 but schedules in slot 4, the slot cleared at
                    // the top of this method.
                    SetNoti(TableManager.ParseUICode("Local_Push_Title_2"),
                           TableManager.ParseUICode("Local_Push_Desc_2"),
                           minLeft, 4);
                }
            }         
        }
    }

    public static void SetLocalPushEnergy()
    {        
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            int currMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax(8);

            if (currMax == 0)
            {
                RemoveNoti(1);
            } else { 
                SetNoti(TableManager.ParseUICode("Local_Push_Title_1"),
                        TableManager.ParseUICode("Local_Push_Desc_1"),
                        currMax, 1);
            }
        }
    }

    public static void RegistAllNoti()
    {
        SetLocalPushEnergy();
        SetLocalPushTraining();
        SetLocalPushJewelTree();
        SetLocalPushSkillPoint();

        SetDiaLuckyBoxPush();
        SetComeBackUserPush();

        SetHotTimePush();
    }

    public static void RemoveAllNoti()
    {
        RemoveNoti(1);
        RemoveNoti(2);
        RemoveNoti(3);
        RemoveNoti(4);        
        RemoveNoti(6);
        RemoveNoti(7);

        for (int i = 8; i <= 28; ++i)
            RemoveNoti(i);

        RemoveAllBadge();
    }

    public static void SetNoti(string title, string message, int alertTime, int alertIndex)
    {
        Debug.Log("SetNoti : " + title+ " alertTime ="+ alertTime + ", alertIndex =" + alertIndex);
        // The log line above runs before this check, so calls are logged even when nothing gets
        // scheduled.
        if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA && Singleton<GameManager>.instance.OptionManager.bPushStatus == true)
        {
            if(Singleton<GameManager>.instance.OptionManager.bNightPushStatus == false)
            {
                // Night rule: the fire time is now plus alertTime. Example with limits 21 and 8:
                // 23:30 moves to 08:00 the next day, 03:00 moves to 08:00 the same day, and the
                // new delay is measured from now.
                DateTime alerTime = DateTime.Now;
                alerTime = alerTime.AddSeconds(alertTime);

                if(alerTime.Hour >= TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_1").Value)
                {
                    //두번짜 시간
                    DateTime endOfTheDayTime = new DateTime(alerTime.Year, alerTime.Month, alerTime.Day, (int)TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value, 0, 0);
                    //하루 추가
                    endOfTheDayTime = endOfTheDayTime.AddDays(1);
                    
                    var remainTime = endOfTheDayTime - DateTime.Now;

                    alertTime = (int)remainTime.TotalSeconds;
                }
                else if(alerTime.Hour <= TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value)
                {
                    DateTime endOfTheDayTime = new DateTime(alerTime.Year, alerTime.Month, alerTime.Day, (int)TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value, 0, 0);

                    var remainTime = endOfTheDayTime - DateTime.Now;

                    alertTime = (int)remainTime.TotalSeconds;
                }
            }
            NativeUtil.SetNoti(title, message, alertTime, alertIndex);
        }
    }

    public static void RemoveNoti(int alertIndex)
    {
        Debug.Log("RemoveNoti : alertIndex =" + alertIndex);
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            NativeUtil.RemoveNoti(alertIndex);     
        }
    }

    public static void RemoveAllBadge()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            NativeUtil.RemoveAllBadge();
        }
    }
}
