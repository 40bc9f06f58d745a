/*
 * Side panel on the team setup screen that shows what the player will face in the last selected
 * dungeon stage. Set reads the dungeon and stage from GamedataManager, hides every mode group and
 * empties the monster list, then switches on the dungeon type. Depending on that type it shows
 * monster cards, an opponent team with battle points, a story with an attribute icon, a boss with
 * HP and buffs, or one featured monster. ReSet rewinds the open-button tweens and shows the
 * monster group before calling Set again, and SelectLeftSlot and SelectRightSlot step the list one
 * cell, clamped to the content edges.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSet_AttributeGroup : MonoBehaviour
{
    public UISprite background;
    public TweenPosition panelTP;
    
    public UILabel monsterButtonLabel;
    public GameObject[] buttonGroup;

    public UIScrollView monsterListScrollView;
    public UIGrid monsterListRoot;
    public GameObject characterPref;

    /// <summary>
    /// Scroll arrows; shown only when a built list holds more than maxMonsterListCount cards.
    /// </summary>
    public GameObject arrowGroup;

    public GameObject attributeGroup;
    public GameObject monsterGroup;
    
    public GameObject normalDungeonGroup;
    public GameObject PVPGroup;
    public GameObject immotalGroup;
    public GameObject guildDungeonGroup;
        
    public UILabel PVPBattlePointLabel;

    public UILabel storyLabel;
    public UISprite attributeIcon;

    public GameObject bossCharInfoRoot;

    public UIPanel buffIconUIScrollView;
    public UIGrid buffIconGrid;
    public GameObject buffIconPref;
    
    /// <summary>
    /// Stage cached by Set and read by the boss, buff and recommend-character helpers, so Set must
    /// run before them.
    /// </summary>
    RowDataContainer.StageInfo.DataSegment stageData;
    /// <summary>
    /// Cards visible without scrolling; a list of 6 or more turns the arrows on.
    /// </summary>
    int maxMonsterListCount = 5;

    public GameObject heroesBattleGroup;
    public GameObject heroesBattleCharInfoRoot;
    public UILabel heroesBattleNameLabel;
    public UILabel heroesBattleStoryLabel;
    // Use this for initialization
    void Start()
    {
        // Builds the panel when the component first starts; later refreshes go through ReSet.
        Set();
    }

    public void ReSet()
    {
        // Includes inactive children, so tweens on hidden targets are rewound too; targets without
        // a UITweener are skipped.
        foreach (UIPlayTween ut in OpenButton.GetComponentsInChildren<UIPlayTween>(true))
        {
            if (ut.tweenTarget.GetComponent<UITweener>() != null)
                ut.tweenTarget.GetComponent<UITweener>().ResetToBeginning();
        }
        // Shows the monster group and hides the attribute group before the rebuild.
        SelectGroupButton(monsterGroup, buttonGroup[0]);
        Set();
    }

    /// <summary>
    /// Root whose child UIPlayTweens ReSet rewinds.
    /// </summary>
    public GameObject OpenButton;

    public void Set()
    {
        // The dungeon and the stage come from the same last-selected record.
        RowDataContainer.DungeonInfo.DataSegment dungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
        stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        // Both scrolling panels are set one depth above this panel so they draw over it.
        monsterListScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        buffIconUIScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;

        // Every mode group is hidden first so only the one chosen below stays visible, and the
        // list is emptied so cards from an earlier Set don't pile up.
        normalDungeonGroup.SetActive(false);
        PVPGroup.SetActive(false);
        immotalGroup.SetActive(false);
        guildDungeonGroup.SetActive(false);
        heroesBattleGroup.SetActive(false);
        NGUITools.RemoveAllChild(monsterListRoot.gameObject);

        // A type with no case leaves every mode group hidden but still gets the position reset at
        // the end.
        switch (dungeonData.Type)
        {
            // 일반 던전
            case 1:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                {
                    // Each appear-info link row becomes one card at 65% scale, with press and drag
                    // routed to that card's own handlers.
                    RowDataContainer.LinkInfo.DataSegment [] linkInfo = TableManager.GetLikInfosByStageID_AppearInfo(stageData.StageID);
                    for (int i = 0; i < linkInfo.Length; i++)
                    {
                        GameObject go = NGUITools.AddChild(monsterListRoot.gameObject, characterPref);
                        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo[i]);
                        go.transform.localScale = go.transform.localScale * 0.65f;

                        UIEventListener.Get(go).onPress = go.GetComponent<Common_Character>().CharInfoOnPress;
                        UIEventListener.Get(go).onDrag = go.GetComponent<Common_Character>().CharInfoOnDrag;
                    }
                    // Example: 7 rows gives 7 > 5, so the arrows show; 5 rows hides them.
                    arrowGroup.SetActive(linkInfo.Length > maxMonsterListCount);
                    monsterListRoot.Reposition();
                    // The cards are laid out first, then the scroll view returns to its start.
                    monsterListScrollView.ResetPosition();
                }
                break;
            // 이벤트 던전(경험치/마나), 이벤트 던전(레벨)
            case 1001:
            // Builds the same list as the first case.
            case 3001:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                {
                    RowDataContainer.LinkInfo.DataSegment[] linkInfo = TableManager.GetLikInfosByStageID_AppearInfo(stageData.StageID);
                    for (int i = 0; i < linkInfo.Length; i++)
                    {
                        GameObject go = NGUITools.AddChild(monsterListRoot.gameObject, characterPref);
                        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo[i]);
                        go.transform.localScale = go.transform.localScale * 0.65f;

                        UIEventListener.Get(go).onPress = go.GetComponent<Common_Character>().CharInfoOnPress;
                        UIEventListener.Get(go).onDrag = go.GetComponent<Common_Character>().CharInfoOnDrag;
                    }
                    arrowGroup.SetActive(linkInfo.Length > maxMonsterListCount);
                    monsterListRoot.Reposition();
                    monsterListScrollView.ResetPosition();
                }
                break;
            // PVP
            case 1701:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);
                monsterButtonLabel.text = TableManager.ParseUICode("PVP_Info_UI_1");

                // With no chosen opponent the method returns here, which also skips the panel
                // position reset at the end.
                if (PVPReadyPanel.selectPVPMember == null)
                    return;

                SetAttributeGroupOpponent(PVPReadyPanel.selectPVPMember.teams.slots);
                PVPBattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + PVPReadyPanel.selectPVPMember.teamBP.ToString();
                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;
            // MULTI_PVP
            case 1901:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);
                // The label is prefixed with the selected team index, which as a string also keys
                // the opponent's teams below.
                monsterButtonLabel.text = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + " " + TableManager.ParseUICode("PVP_Info_UI_1");

                // Same early return as the single PVP case, again skipping the position reset.
                if (MultiPVPReadyPanel.selectPVPMember == null)
                    return;

                SetAttributeGroupOpponent(MultiPVPReadyPanel.selectPVPMember.teams[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots, false);
                PVPBattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + MultiPVPReadyPanel.selectPVPMember.teams[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].teamBP.ToString();
                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;
            case 4001:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);
                monsterButtonLabel.text = TableManager.ParseUICode("PVP_Info_UI_1");

                // Precondition: GetSpiritSanctumLickAck returns a record with an opponent, as both
                // are dereferenced.
                SetAttributeGroupOpponent(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams.slots);
                PVPBattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teamBP.ToString();
                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;
            case 1101:
                monsterGroup.SetActive(true);
                immotalGroup.SetActive(true);

                // No monster cards are built; this group shows only the stage story and an
                // attribute icon.
                storyLabel.text = TextInterpretor.LDStringParser.Format(stageData.Explanation);
                // The stage's StageOrder is cast to ATTRIBUTE to choose the icon.
                attributeIcon.spriteName = Util.GetAttributeIconName((ATTRIBUTE)stageData.StageOrder);
                break;
            // 클랜 던전
            case 2001:
                monsterGroup.SetActive(true);
                guildDungeonGroup.SetActive(true);
                SetBossInfo();
                // Tapping the buff grid opens the guild boss info popup; each Set assigns the
                // handler again rather than adding to it.
                UIEventListener.Get(buffIconGrid.gameObject).onClick = (GameObject go) =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
                };
                break;
            // 친구 릴레이 레이드
            case 1401:
                monsterGroup.SetActive(true);
                guildDungeonGroup.SetActive(true);
                // Same layout as the clan boss, but HP is always shown full.
                SetFriendBossInfo();
                UIEventListener.Get(buffIconGrid.gameObject).onClick = (GameObject go) =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
                };
                break;
            case 3101:
                monsterGroup.SetActive(true);
                heroesBattleGroup.SetActive(true);

                // Shows one featured monster and the stage story instead of a list.
                SetHeroesBattleInfo();
                break;
        }
        // Puts the panel at its tween's start position once the content is built.
        this.transform.localPosition = panelTP.from;
    }

    /// <summary>
    /// Adds one card at 65% scale per opponent character with its grade scroll view removed; press
    /// info is wired only when the character's level is not 0, so level-0 slots don't respond to
    /// press.
    /// </summary>
    void SetAttributeGroupOpponent(List<WELVAVEX.Opponent.Character> characterList, bool bResize = true)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            Common_Character cc = NGUITools.AddChild(monsterListRoot.gameObject, characterPref).GetComponent<Common_Character>();
            cc.gameObject.transform.localScale = cc.gameObject.transform.localScale * 0.65f;
            cc.SetAttribute_Grade_BotInfo(characterList[i]);
            cc.DestoryGradeScrollView();

            if(characterList[i].level != 0)
                UIEventListener.Get(cc.gameObject).onPress = cc.CharInfoOnPress;
        }
        // Same arrow rule as the dungeon list: more than maxMonsterListCount cards.
        arrowGroup.SetActive(characterList.Count > maxMonsterListCount);
    }

    /// <summary>
    /// Hides both tab groups, then shows go, so go may be one of them or any other object.
    /// </summary>
    public void SelectGroupButton(GameObject go, GameObject button)
    {
        attributeGroup.SetActive(false);
        monsterGroup.SetActive(false);
        go.SetActive(true);
    }

    /// <summary>
    /// Opens the recommend panel with the stage cached by the last Set.
    /// </summary>
    public void SelectRecommendCharacter()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RECOMMEND_CHARACTER_PANEL, new BaseUIRelayData(UI_PANEL.RECOMMEND_CHARACTER_PANEL, stageData));
    }

    void SetFriendBossInfo()
    {
        // Uses only the first link row, so the stage must have at least one.
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID(stageData.StageID)[0];
        
        // Children are found by name under guildDungeonGroup, so these names must match the scene
        // objects.
        UILabel bossNameLabel = guildDungeonGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        UILabel hpLabel = guildDungeonGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        UISlider hpValue = guildDungeonGroup.transform.FindChild("Slider").GetComponent<UISlider>();

        LDCharacterProperty monster = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank);
        NGUITools.RemoveAllChild(bossCharInfoRoot);
        GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        go.transform.localScale = go.transform.localScale * 0.68f;

        bossNameLabel.text = monster.ClassName;
        hpLabel.text = "100%";
        hpValue.value = 1;

        // Buffs are gathered from all of the stage's link rows, not just the first one.
        SetBossBuff();
    }

    void SetHeroesBattleInfo()
    {
        // Picks this stage's link row whose monster grade is 5.
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(stageData.StageID, 5);
        LDCharacterProperty monster = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank);
        NGUITools.RemoveAllChild(heroesBattleCharInfoRoot);
        GameObject apearGo = NGUITools.AddChild(heroesBattleCharInfoRoot, characterPref);
        apearGo.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        apearGo.transform.localScale = apearGo.transform.localScale * 0.68f;

        // The name comes from Util.GetCharacterName, while the boss views use ClassName.
        heroesBattleNameLabel.text = Util.GetCharacterName(monster);
        heroesBattleStoryLabel.text = TextInterpretor.LDStringParser.Format(stageData.Explanation);
    }

    public void SetBossInfo()
    {
        // A null detail is handled the same as any state other than 1.
        WELVAVEX.EFClanDungeonDetail.Ack clanDungeonDetail = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();    
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID(stageData.StageID)[0];

        UILabel bossNameLabel = guildDungeonGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        UILabel bossRaidTimeLabel = guildDungeonGroup.transform.FindChild("BossRaidTimeLabel").GetComponent<UILabel>();
        UILabel hpLabel = guildDungeonGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        UISlider hpValue = guildDungeonGroup.transform.FindChild("Slider").GetComponent<UISlider>();

        LDCharacterProperty monster = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank);        
        NGUITools.RemoveAllChild(bossCharInfoRoot);
        GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        // The boss card's collider is turned off, so it takes no input, unlike the friend-raid
        // card.
        go.collider.enabled = false;
        go.transform.localScale = go.transform.localScale * 0.68f;

        bossNameLabel.text = monster.ClassName;

        // When the state is not 1, a stage already in the clan stage map shows the UI_25 text with
        // an empty bar; otherwise it shows 100% with a full bar.
        if (clanDungeonDetail == null || clanDungeonDetail.state != 1)
        {
            bossRaidTimeLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_1");
            if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageData.StageID))
            {
                hpLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_25");
                hpValue.value = 0;
            }
            else
            {
                hpLabel.text = "100%";
                hpValue.value = 1;
            }
        }
        else
        {
            // Max HP comes from stats generated from the link row's grade, level and rank.
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(monster, linkInfo.Monster_Grade, linkInfo.MonsterLevel, linkInfo.Monster_Rank, -1);
            Debug.Log(clanDungeonDetail.health.ToString());
            Debug.Log(statInfo.GetBasicMaxHP().ToString());

            // The health-to-max-HP ratio is multiplied by 100 and truncated by the int cast; the
            // slider takes the same ratio unscaled.
            hpLabel.text = ((int)((clanDungeonDetail.health / statInfo.GetBasicMaxHP()) * 100)).ToString() + "%";
            // Elapsed time is the server time minus the open date, formatted to minute precision
            // into the UI_5 text.
            bossRaidTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_Dungeon_UI_5", false), Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - clanDungeonDetail.openDate, Util.REMAINTIME_LIMIT.LIMIT_MINUTE));

            hpValue.value = (clanDungeonDetail.health / statInfo.GetBasicMaxHP());
        }

        SetBossBuff();



    }

    /// <summary>
    /// Gathers distinct buffs from the aura skills of every link row of the stage, then shows one
    /// icon for each buff that has one.
    /// </summary>
    void SetBossBuff()
    {
        NGUITools.RemoveAllChild(buffIconGrid.gameObject);
        // Keyed by buff ID, so a buff shared by several monsters or auras appears once and the
        // first one found is kept.
        Dictionary<long, LDBuffProperty> buffDic = new Dictionary<long, LDBuffProperty>();

        RowDataContainer.LinkInfo.DataSegment[] linkInfo = TableManager.GetLinkInfosByStageID(stageData.StageID);
        foreach (RowDataContainer.LinkInfo.DataSegment data in linkInfo)
        {
            foreach (long index in data.Monster_Aura.Keys)
            {
                // The Monster_Aura value is passed along with its key to build both the aura and
                // each of its buffs.
                LDAuraSkillProperty auraSkill = new LDAuraSkillProperty(index, data.Monster_Aura[index]);
                if (auraSkill != null)
                {
                    // Only AURA_BUFF auras give icons; each Value entry is parsed as a buff ID
                    // with long.Parse, which throws on a non-numeric entry.
                    if (auraSkill.Type == "AURA_BUFF")
                    {
                        if (auraSkill.Value.Count > 0)
                        {
                            for (int i = 0; i < auraSkill.Value.Count; i++)
                            {
                                LDBuffProperty buffProperty = new LDBuffProperty(long.Parse(auraSkill.Value[i]), data.Monster_Aura[index]);

                                if (!buffDic.ContainsKey(buffProperty.BuffID))
                                {
                                    buffDic.Add(buffProperty.BuffID, buffProperty);
                                }
                            }
                        }
                    }
                }
            }                
        }

        foreach(LDBuffProperty buffProperty in buffDic.Values)
        {
            // A buff whose icon is empty, null or "0" is skipped.
            if (buffProperty.BuffIcon == "0" || string.IsNullOrEmpty(buffProperty.BuffIcon))
                continue;

            GameObject buffGo = NGUITools.AddChild(buffIconGrid.gameObject, buffIconPref);
            // Icons are made pixel-perfect at 1.25 scale, and the count label is blanked.
            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(buffGo.GetComponent<IngameBuffItem>().IconSprite, buffProperty.BuffIcon, 1.25f);
            buffGo.GetComponent<IngameBuffItem>().CountLabel.text = string.Empty;
        }
        buffIconGrid.Reposition();
    }

    /// <summary>
    /// Moves the list content one cell width right to reveal cards further left, clamping x at half
    /// the content width minus half the view width; e.g. content 800 wide in a 500 view clamps at
    /// 150.
    /// </summary>
    public void SelectLeftSlot()
    {
        Vector3 pos;
        pos = Variable.GetVector3(monsterListScrollView.transform.localPosition.x + monsterListRoot.cellWidth, monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        if (pos.x > monsterListScrollView.bounds.size.x / 2 - monsterListScrollView.panel.GetViewSize().x / 2)
        {
            pos = Variable.GetVector3(monsterListScrollView.bounds.size.x / 2 - monsterListScrollView.panel.GetViewSize().x / 2, monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        }
        // SpringPanel animates to the target instead of jumping; the strength of 8 replaces the 13
        // passed to Begin.
        SpringPanel springPanel = SpringPanel.Begin(monsterListScrollView.gameObject, pos, 13);
        springPanel.strength = 8f;
    }

    /// <summary>
    /// Mirror of SelectLeftSlot: moves content one cell left and clamps at the negative of the same
    /// bound, -150 in that example.
    /// </summary>
    public void SelectRightSlot()
    {
        Vector3 pos;
        pos = Variable.GetVector3(monsterListScrollView.transform.localPosition.x - monsterListRoot.cellWidth, monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        if (pos.x < -(monsterListScrollView.bounds.size.x / 2 - monsterListScrollView.panel.GetViewSize().x / 2))
        {
            pos = Variable.GetVector3(-(monsterListScrollView.bounds.size.x / 2 - monsterListScrollView.panel.GetViewSize().x / 2), monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        }
        SpringPanel springPanel = SpringPanel.Begin(monsterListScrollView.gameObject, pos, 13);
        springPanel.strength = 8f;
    }
}
