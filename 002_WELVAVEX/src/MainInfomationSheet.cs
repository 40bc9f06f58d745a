/*
 * Fills the information panel for the ruins section held by a FriendBossMainRuinsListItem:
 * localized titles, the owner's nickname, accumulated and challenger counts against a fixed limit,
 * the stage description and a monster portrait. It also records the fixed dungeon and the
 * section's stage as the selected dungeon and stage in GamedataManager, so later steps that read
 * that selection use this section.
 */
using UnityEngine;

public class MainInfomationSheet : MonoBehaviour
{
    public UILabel                  kRuinsInfoLabel;
    public UILabel                  kRuinsDescLabel;
    public UILabel                  kFoundInfoLabel;
    public UILabel                  kFoundDescLabel;
    public UILabel                  kAccumCountLabel;
    public UILabel                  kChallengerCountLabel;
    public UILabel                  kRetryChallengerCountLabel;
    public GameObject               kMonsterPortraitGroup;
    public GameObject               kpfCommonCharacter;

    private string                  m_strRuinsInfoCode;
    private string                  m_strFoundInfoCode;

    public void InitPropertys(FriendBossMainRuinsListItem kRuinsListItem)
    {
        // Old portraits are removed before the null check, so a section without data leaves the
        // portrait group empty.
        NGUITools.RemoveAllChild(kMonsterPortraitGroup.gameObject);

        WELVAVEX.EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();
        if (kSectionData == null) return;

        // ParseUICode replaces the label's text with its result. The original code is kept so a
        // second call parses the code again.
        if (m_strRuinsInfoCode == null) m_strRuinsInfoCode = kRuinsInfoLabel.text;
        if (m_strFoundInfoCode == null) m_strFoundInfoCode = kFoundInfoLabel.text;
        kRuinsInfoLabel.text = TableManager.ParseUICode(m_strRuinsInfoCode, true);
        kFoundInfoLabel.text = TableManager.ParseUICode(m_strFoundInfoCode, true);
        kFoundDescLabel.text = kSectionData.owner.nick;

        kAccumCountLabel.text           = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_5", false), new object[] { kRuinsListItem.GetRuinsCount().ToString() });
        // Both counts use FRIENDS_DUNGEON_LIMIT as the maximum. GetChallengerCount(false) fills
        // this label and GetChallengerCount(true) fills the retry label below.
        kChallengerCountLabel.text      = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_6", false), new object[] { kRuinsListItem.GetChallengerCount(false).ToString(), System.Convert.ToInt32(TableManager.GetFixCByParameter("FRIENDS_DUNGEON_LIMIT").Value).ToString() });
        kRetryChallengerCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_7", false), new object[] { kRuinsListItem.GetChallengerCount(true).ToString(), System.Convert.ToInt32(TableManager.GetFixCByParameter("FRIENDS_DUNGEON_LIMIT").Value).ToString() });

        RowDataContainer.StageInfo.DataSegment kStageInfo = TableManager.GetStageInfoByStageID(kSectionData.idx);
        // With no stage row, the description keeps whatever text it held before.
        if (kStageInfo != null)
        {
            kRuinsDescLabel.text = TextInterpretor.LDStringParser.Format(kStageInfo.Explanation);
        }

        GameObject kPortraitObject = NGUITools.AddChild(kMonsterPortraitGroup, kpfCommonCharacter);

        if (kPortraitObject != null)
        {
            Common_Character kCharObj = kPortraitObject.GetComponent<Common_Character>();
            // Uses the first link info for the stage; when there is none, the portrait object is
            // still added but left unset.
            if (kCharObj != null && TableManager.GetLinkInfosByStageID(kSectionData.idx).Length > 0)
            {
                kCharObj.SetAppearInfo(TableManager.GetLinkInfosByStageID(kSectionData.idx)[0]);
            }
        }

        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1401L));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(kSectionData.idx));
    }

    public void Callback_ShowTipDialog()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_POPUP.FRIEND_DUNGEON, null);
    }
}
