/*
 * Drives one button on the normal-stage map from a StageInfo row: its sprite, difficulty effect,
 * star grade, player marker, reward hints and a timed guide arrow. SetStageButton resets the
 * button through Init and then derives everything from two facts read from game data: whether the
 * stage can be entered and whether it is already cleared. Update shows the guide arrow over the
 * next stage to beat after an idle period with no popup open. Every panel shown through UIManager
 * restarts that timer via the handler that Start subscribes and OnDestroy removes.
 */
using UnityEngine;




#pragma warning disable
public class StageButton : MonoBehaviour
{
    protected GameManager myGM { get { return Singleton<GameManager>.instance; } }


    /// <summary>
    /// Matches the Type column of the stage row; IsBossStage compares against BOSS only.
    /// </summary>
    enum STAGETPYE
    {
        NORMAL = 0,
        BOSS = 1
    }

    public GameObject characterGroup;
    public UISprite stageIcon;
    public GameObject stageDifficutyEffRoot;

    public GameObject starGroup;
    public GameObject starGroupBackground;

    public GameObject RewardIconGroup;
    public UISprite RewardIcon;

    public GameObject LeftRewardInfoGroup;
    public UILabel LeftRewardInfoLabel;

    public GameObject RightRewardInfoGroup;
    public UILabel RightRewardInfoLabel;

    /// <summary>
    /// True only for a stage that can be entered but is not yet cleared; no other button ever shows
    /// the guide arrow.
    /// </summary>
    bool bLastStage = false;

    public GameObject GuideArrowRoot;
    /// <summary>
    /// Time.time at which the idle wait for the guide arrow began; Init and OnShowPanel reset it.
    /// </summary>
    float GuideCheckStartTime = 0;

    RowDataContainer.StageInfo.DataSegment stageInfoData;

    /// <summary>
    /// Puts the button back to its default look, with the collider enabled, all hint groups hidden
    /// and no row stored, so SetStageButton starts from the same state each time.
    /// </summary>
    public void Init()
    {
        characterGroup.SetActive(false);
        RewardIconGroup.SetActive(false);
        LeftRewardInfoGroup.SetActive(false);
        RightRewardInfoGroup.SetActive(false);

        gameObject.collider.enabled = true;
        gameObject.GetComponent<UIButton>().EnableColor(true);

        starGroup.GetComponent<GradeGroup>().Init();
        starGroupBackground.SetActive(false);

        bLastStage = false;

        GuideCheckStartTime = Time.time;
        GuideArrowRoot.SetActive(false);

        stageInfoData = null;
    }

    public void SetStageButton(RowDataContainer.StageInfo.DataSegment _stageInfoData)
    {
        Init();

        stageInfoData = _stageInfoData;
        gameObject.GetComponent<ExtraObjectScript>().data = stageInfoData;

        bool bEnterAbleStage = Util.EnterAbleNormalStageCheck(_stageInfoData);
        bLastStage = (bEnterAbleStage && !IsClearStage());

        gameObject.name = stageInfoData.StageID.ToString();

        RewardIconGroup.SetActive(false);
        LeftRewardInfoGroup.SetActive(false);
        RightRewardInfoGroup.SetActive(false);

        string typeString = "normal";
        if (IsBossStage())
        {
            typeString = "boss";
        }

        string moveAbleString = "disable";
        if (bEnterAbleStage)
        {
            if (IsClearStage())
            {
                moveAbleString = "clear";
            }
            else
            {
                moveAbleString = "able";
            }
        }

        // The sprite name is built from the type and the reachability; e.g. a reachable, uncleared
        // boss stage becomes btn_boss_able, and an unreachable normal stage becomes
        // btn_normal_disable.
        string buttonSpriteName = Variable.GetString("btn", "_", typeString, "_", moveAbleString);
        myGM.UIManager.SetIcon(stageIcon, buttonSpriteName);
        // The same sprite is set as the UIButton's normal sprite so the button's state changes
        // return to it.
        gameObject.GetComponent<UIButton>().normalSprite = buttonSpriteName;

        // e.g. a normal stage gets eff_map_btn_normal_ followed by the English difficulty name
        // that Util.GetDifficultyEngString returns.
        string stageDifficutyEffName = Variable.GetString("eff_map_btn_", typeString, "_", Util.GetDifficultyEngString(stageInfoData.StageDifficulty));



        // The earlier effect is removed first so repeated calls do not stack effects.
        Util.RemoveAllChild(stageDifficutyEffRoot, false);

        UIDirectionManager.ShowUIEff(stageDifficutyEffRoot,
            ResourceManager.LoadPrefap("UI/Effect/" + stageDifficutyEffName), Vector3.zero, Vector3.zero);

        // Unreachable stages ignore clicks and show the button's disabled color.
        if (bEnterAbleStage == false)
        {
            gameObject.collider.enabled = false;
            gameObject.GetComponent<UIButton>().EnableColor(false);
        }

        if (IsClearStage())
        {

            // A cleared stage means the dungeon's stage list has at least StageOrder entries.
            // StageOrder is 1-based, so order 3 reads the stars of stages[2].
            WELVAVEX.Dungeon dungeonData = myGM.NetdataManager.GetStageByDungeonID((int)stageInfoData.DungeonID);
            starGroupBackground.SetActive(true);
            // 클리어한 스테이지
            starGroup.GetComponent<GradeGroup>().SetGrade(dungeonData.stages[stageInfoData.StageOrder - 1].stars);
        }

        // 나의 위치
        if (long.Parse(myGM.GamedataManager.GetLastEnterNormalStageID()) == stageInfoData.StageID)
        {
            // The marker is shown on the stage whose ID equals the last entered normal stage ID,
            // which is stored as a string and parsed as a long.
            characterGroup.SetActive(true);
            SetMyCharacterGroup();
        }

        // 앞으로 돌파해야할 스테이지 정보.

        if (IsClearStage() == false)
        {
            // Reward hints for an uncleared stage come from the row, and an empty value or "0"
            // means none. Stage orders 1 to 4 put the label on the left and later orders put it on
            // the right.
            if (!string.IsNullOrEmpty(stageInfoData.Reward_Info_Name) && stageInfoData.Reward_Info_Name != "0")
            {
                if (stageInfoData.StageOrder <= 4)
                {
                    LeftRewardInfoGroup.SetActive(true);
                    LeftRewardInfoLabel.text = TextInterpretor.LDStringParser.Format(stageInfoData.Reward_Info_Name);
                }
                else
                {
                    RightRewardInfoGroup.SetActive(true);
                    RightRewardInfoLabel.text = TextInterpretor.LDStringParser.Format(stageInfoData.Reward_Info_Name);
                }
            }

            if (!string.IsNullOrEmpty(stageInfoData.Reward_Info_Icon) && stageInfoData.Reward_Info_Icon != "0")
            {
                RewardIconGroup.SetActive(true);
                myGM.UIManager.SetIcon(RewardIcon, stageInfoData.Reward_Info_Icon);
            }
        }
        else
        {
            // A cleared stage shows the bonus icon from the StageItem table instead, with the same
            // empty-or-"0" rule.
            RowDataContainer.StageItem.DataSegment stageItemData = TableManager.GetStageItemByStageID(stageInfoData.StageID);
            if (!string.IsNullOrEmpty(stageItemData.BonusIcon) && stageItemData.BonusIcon != "0")
            {
                RewardIconGroup.SetActive(true);
                myGM.UIManager.SetIcon(RewardIcon, stageItemData.BonusIcon);
            }
        }
    }

    void SetMyCharacterGroup()
    {
        // Relies on children named CharacterIcon and Background under the character group.
        UISprite iconSprite = characterGroup.transform.FindChild("CharacterIcon").GetComponent<UISprite>();
        UISprite iconBgSprite = characterGroup.transform.FindChild("Background").GetComponent<UISprite>();

        myGM.UIManager.SetIcon(iconBgSprite, "account_bg");
        myGM.UIManager.SetAccountIcon(iconSprite, iconBgSprite, myGM.NetdataManager.GetDelegatee());
    }


    // Use this for initialization
    void Start()
    {
        // The subscription lasts for the object's lifetime; OnDestroy removes it.
        myGM.UIManager.OnShowPanel += OnShowPanel;
    }

    void OnShowPanel(BasePanel.PANEL_TYPE pType)
    {
        // Skipped once OnDestroy or OnApplicationQuit has set bDestroy.
        if (!bDestroy)
        {
            GuideCheckStartTime = Time.time;
            GuideArrowRoot.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 마지막 도전 스테이지, 켜진 상태가 아니면서,
        // 대여성(?) 을 제외한 모든 UI 가 꺼진 상태에서. 특정 시간 넘었을때.
        if (bLastStage &&
            myGM.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL_2").Value &&
            (Time.time - GuideCheckStartTime) > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value &&
            myGM.UIManager.GetEndingPopupPanel() == null &&
            myGM.UIManager.GetPopupPanel() == null &&
            myGM.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL) == null &&
            GuideArrowRoot.activeSelf == false)
        {
            // Reached only when every clause holds. This is the stage to beat, the account level
            // is at most GUIDE_LIMIT_LEVEL_2, and more than GUIDE_SHOW_TIME seconds have passed
            // since the last reset. No ending popup, popup or asset subpage is open, and the arrow
            // is not already on.
            GuideArrowRoot.SetActive(true);

            // The arrow is placed relative to the nearest UIPanel above this button.
            myGM.UIManager.ShowGuideArrow(GuideArrowRoot.transform,
                NGUITools.FindInParents<UIPanel>(transform).transform);


        }
    }

    bool bDestroy = false;
    void OnDestroy()
    {
        // bDestroy makes the unsubscription run at most once. On application quit it is set
        // beforehand, so the handler is not removed then.
        if (!bDestroy)
        {
            bDestroy = true;

            if (GameManager.instance != null)
            {
                myGM.UIManager.OnShowPanel -= OnShowPanel;
            }
        }
    }
    void OnApplicationQuit()
    {
        bDestroy = true;
    }
    /// <summary>
    /// The stage counts as cleared when the dungeon's stage list reaches its StageOrder; e.g. three
    /// entries mean orders 1 to 3 are cleared and order 4 is not. No dungeon data means not
    /// cleared.
    /// </summary>
    bool IsClearStage()
    {
        WELVAVEX.Dungeon dungeonData = myGM.NetdataManager.GetStageByDungeonID((int)stageInfoData.DungeonID);

        if (dungeonData != null &&
            dungeonData.stages.Count >= stageInfoData.StageOrder)
        {
            return true;
        }
        return false;
    }

    bool IsBossStage()
    {
        if (stageInfoData.Type == (int)STAGETPYE.BOSS)
            return true;

        return false;
    }
}
