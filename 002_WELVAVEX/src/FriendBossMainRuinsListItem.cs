/*
 * Shows one friend boss entry in the panel's list and exposes counts derived from the boss's joins
 * map. InitPropertys stores the boss data, chooses the open or closed layout from
 * GetDungeonStatus, and starts a countdown until the boss's ttl. Update writes the remaining time
 * each frame. When the countdown ends, OnFinished_RemainTime raises the Callback_OnLimitTime event
 * with this item so the panel can refresh its selection, and OnDestroy removes a timer that is
 * still running.
 */
using UnityEngine;

/* 친구 보스 방에 대한 스크립트
 * */
public class FriendBossMainRuinsListItem : MonoBehaviour 
{
    // 스프라이트 리소스 속성
    public UISprite kBackgroundSprite;
    public UISprite kOpenAttributeSheetSprite;
    public UISprite kOpenRuinsBoxSprite;
    public UISprite kOpenAttributeSprite;
    // 레이블 리소스 속성
    public UILabel kLeftTimeLabel;
    public UILabel kOpenTopStatusLabel;
    public UILabel kOpenRuinsCountLabel;
    public UILabel kOpenNameLabel;
    public UILabel kCloseDescriptionLabel;
    public UILabel kCloseNameLabel;
    // UI Game Object Root
    public GameObject kOpenStatusRoot;
    public GameObject kCloseStatusRoot;
    // 유틸 속성
    protected UIWidget kBindedWidgetUtil = null;
    /// <summary>
    /// Non-null only while the countdown runs. It is cleared when the countdown finishes or on
    /// destroy.
    /// </summary>
    protected TimerLayer kTimerLayer = null;
    // 캐쉬 속성
    protected WELVAVEX.EFFriendBossList.Boss kSectionData = null;

    // 상수 속성
    public enum DungeonStatus
    {
        /// <summary>
        /// Derived from the player's own join count: no data, 0, exactly 1, or more than 1.
        /// </summary>
        Status_NotFound = 0,
        Status_NotEnter = 1,
        Status_NotRetry = 2,
        Status_Finished = 3,
    }


    /* CALLBACK FUNCTIONS *********************************************************************************************/
    public void Awake()
    {
        kBindedWidgetUtil = GetComponent<UIWidget>();
    }

    /// <summary>
    /// Destory 이벤트시 호출됩니다.
    /// </summary>
    public void OnDestroy()
    {
        // Removes the timer by its layer name only if it has not already finished, and only while
        // the game manager and its time modulator still exist.
        if (kTimerLayer != null && Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.timeModulator != null)
        {
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, kTimerLayer.strLayerName);
        }
        kBindedWidgetUtil = null;
        kSectionData = null;
        kTimerLayer = null;
    }

    /// <summary>
    /// 멤버 변수: 연결된 섹션 데이터를 조회합니다.
    /// </summary>
    public WELVAVEX.EFFriendBossList.Boss GetSectionData()
    {
        return kSectionData;
    }

    /// <summary>
    /// 연결된 서버 데이터로부터 던전의 상태를 조회합니다.
    /// </summary>
    /// <returns></returns>
    public DungeonStatus GetDungeonStatus()
    {
        // Example: a join count of 0 gives NotEnter, 1 gives NotRetry, and 2 or more gives
        // Finished.
        if (kSectionData == null)
        {
            return DungeonStatus.Status_NotFound;
        }
        if (GetOwnerJoinCount() == 0)
        {
            return DungeonStatus.Status_NotEnter;
        }
        if (GetOwnerJoinCount() > 1)
        {
            return DungeonStatus.Status_Finished;
        }
        return DungeonStatus.Status_NotRetry;
    }

    /* CUSTOM FUNCTIONS ***********************************************************************************************/
    /// <summary>
    /// 리스트 아이템 정보에 따라 자료를 변경합니다.
    /// </summary>
    public void InitPropertys(WELVAVEX.EFFriendBossList.Boss kDungeonData)
    {
        // Localizes the closed-layout title from its current text code. The Finished branch below
        // may replace it.
        kCloseNameLabel.text = TableManager.ParseUICode(kCloseNameLabel.text, true);
        kSectionData = kDungeonData;
        // No data gives the closed layout without time or description, and no timer is started.
        if (kSectionData == null)
        {
            kOpenStatusRoot.SetActive(false);
            kCloseStatusRoot.SetActive(true);
            kLeftTimeLabel.gameObject.SetActive(false);
            kCloseDescriptionLabel.gameObject.SetActive(false);
            return;
        }
        RowDataContainer.StageInfo.DataSegment segStageInfo = 
            TableManager.GetStageInfoByStageID(kDungeonData.idx);
        // If the stage row is missing, the layouts and timer are left untouched.
        if (segStageInfo != null)
        {
            DungeonStatus kDungeonStatus = GetDungeonStatus();

            // Finished bosses use the closed layout. The countdown further down still starts for
            // both layouts, keyed by stage idx and owner uid, for the seconds left until ttl.
            kOpenStatusRoot.SetActive(kDungeonStatus != DungeonStatus.Status_Finished);
            kCloseStatusRoot.SetActive(kDungeonStatus == DungeonStatus.Status_Finished);

            if (kDungeonStatus == DungeonStatus.Status_Finished)
            {
                kCloseNameLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_29", true);
                kCloseDescriptionLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_5", false),
                    GetRuinsCount().ToString());
                kLeftTimeLabel.gameObject.SetActive(false);
            }
            else
            {
                kLeftTimeLabel.gameObject.SetActive(true);

                kOpenNameLabel.text = segStageInfo.StageName;
                kOpenRuinsCountLabel.text = "+" + GetRuinsCount().ToString();
                // The stage order is cast to ATTRIBUTE to choose both attribute icons.
                Singleton<GameManager>.instance.UIManager.SetIcon(kOpenAttributeSprite.atlas, kOpenAttributeSprite,
                    Util.GetAttributeIconName((ATTRIBUTE)segStageInfo.StageOrder));
                Singleton<GameManager>.instance.UIManager.SetIcon(kOpenAttributeSheetSprite.atlas, kOpenAttributeSheetSprite,
                    Util.GetRuinsAttributeIconName((ATTRIBUTE)segStageInfo.StageOrder));

                // Cleared first, so statuses other than NotRetry and NotEnter show no top text.
                kOpenTopStatusLabel.text = string.Empty;
                if (kDungeonStatus == DungeonStatus.Status_NotRetry)
                {
                    kOpenTopStatusLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_28", true);
                }
                else if (kDungeonStatus == DungeonStatus.Status_NotEnter)
                {
                    kOpenTopStatusLabel.text = "NEW";
                }
            }

            // 타이머 등록
            SetRemainTimeBySeconds(kDungeonData.idx.ToString() + "_" + kDungeonData.owner.uid,
                System.Convert.ToSingle((kDungeonData.ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds));

        }
    }

    /// <summary>
    /// 던전의 오너 시도 횟수를 조회합니다.
    /// </summary>
    /// <returns></returns>
    public int GetOwnerJoinCount()
    {
        if (kSectionData == null || kSectionData.joins == null)
        {
            return 0;
        }
        WELVAVEX.EFFriendBossList.Join kJoinData = null;
        // Looked up with the account uid as a string key. A missing entry counts as 0.
        if (!kSectionData.joins.TryGetValue(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString(), out kJoinData))
        {
            return 0;
        }

        return kJoinData.num;
    }

    /// <summary>
    /// 획득 가능한 유물 아이템 갯수를 조회합니다.
    /// </summary>
    /// <returns></returns>
    public int GetRuinsCount()
    {
        if (kSectionData == null || kSectionData.joins == null)
        {
            return 0;
        }
        int iRuinsCount = 0;
        int iUserCount = 0;
        int iOverCount = 0;
        System.Collections.IDictionaryEnumerator iter = (System.Collections.IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
        while (iter.MoveNext())
        {
            WELVAVEX.EFFriendBossList.Join kSectionJoin = iter.Value as WELVAVEX.EFFriendBossList.Join;
            if (kSectionJoin == null)
            {
                continue;
            }
            // Example: join counts 1, 3, 2 and 0 give 3 users and (3-1)+(2-1) = 3 extra tries.
            if (kSectionJoin.num >= 1)
            {
                iUserCount++;
            }
            if (kSectionJoin.num > 1)
            {
                iOverCount += kSectionJoin.num - 1;
            }
        }
        // Each part is an integer division by its table value, so remainders are dropped. With
        // both values at 2, the example above gives 3/2 + 3/2 = 1 + 1 = 2.
        iRuinsCount = (iUserCount / (int)TableManager.GetFixCByParameter("FRIENDS_DUNGEON_USER").Value) 
            + (iOverCount / (int)TableManager.GetFixCByParameter("FRIENDS_DUNGEON_RETRY_USER").Value);
        return iRuinsCount;
    }

    /// <summary>
    /// 던전에 도전한 인원수를 조회합니다.
    /// </summary>
    /// <param name="bRetryOnly"></param>
    /// <returns></returns>
    public int GetChallengerCount(bool bRetryOnly = false)
    {
        if (kSectionData == null || kSectionData.joins == null)
        {
            return 0;
        }
        int iChallengerCount = 0;
        System.Collections.IDictionaryEnumerator iter = (System.Collections.IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
        while (iter.MoveNext())
        {
            WELVAVEX.EFFriendBossList.Join kSectionJoin = iter.Value as WELVAVEX.EFFriendBossList.Join;
            // Counts joins with at least one try, or with at least two when bRetryOnly is set.
            if (kSectionJoin == null
                || (kSectionJoin != null && (kSectionJoin.num <= 0
                || (bRetryOnly && kSectionJoin.num <= 1))))
            {
                continue;
            }
            iChallengerCount++;
        }
        return iChallengerCount;
    }

    /// <summary>
    /// 특정 시간만큼 카운팅 합니다.
    /// </summary>
    /// <param name="strTimerKey"></param>
    /// <param name="fSeconds"></param>
    public void SetRemainTimeBySeconds(string strTimerKey, float fSeconds)
    {
        // The returned layer is kept so Update can read its remaining time and OnDestroy can
        // remove it.
        kTimerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer(OnFinished_RemainTime, strTimerKey, fSeconds);
    }

    /// <summary>
    /// 시간 카운팅이 끝났을경우  
    /// </summary>
    /// <param name="strTimerKey"></param>
    public void OnFinished_RemainTime(string strTimerKey)
    {
        // Passes this item as the instigator, which the panel's Callback_OnLimitTime requires
        // before it refreshes.
        EventListener.TriggerEvent("Callback_OnLimitTime", this);
        kTimerLayer = null;   // 자동 소멸 타이머어는 NULL 값 입니다.
        kLeftTimeLabel.text = "00:00";
        // Also clears the NEW or retry text, since the entry can no longer be entered.
        kOpenTopStatusLabel.text = string.Empty;
    }

    /// <summary>
    /// 매프레임마다 갱신되는 함수 입니다.
    /// </summary>
    public void Update()
    {
        if (kTimerLayer != null)
        {
            kLeftTimeLabel.text = kTimerLayer.BuildTimeFormatFromRemainSec(TimerLayer.FormatType.Format_HourMinute, string.Empty, string.Empty);
            // While the timer is still running, a formatted 00:00 is shown as 00:01. The final
            // 00:00 is set only by OnFinished_RemainTime.
            if (kLeftTimeLabel.text == "00:00")
            {
                kLeftTimeLabel.text = "00:01";
            }
        }
    }
}
