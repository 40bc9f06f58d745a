/*
 * Shows one clan dungeon stage that was chosen before the panel opened. It draws the boss model,
 * HP and time, the aura buff icons, the player's remaining attempts, scores and rank, the clan
 * score list, and either an open (reset) button or an enter button. Init hides both buttons and
 * requests clan info, and that reply stores the clan and calls ShowEnterPanel. If the cached clan
 * stage table holds this stage, ShowEnterPanel requests its details, and the reply updates the
 * cache before every section is drawn from server data; otherwise the sections are drawn from
 * table values alone. ShowEnterPanel is registered with EventListener in Init and removed in Hide,
 * and a successful open runs it again.
 */
using LightDatas;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildDungeonEnterPanel : BasePanel
{

    /// <summary>
    /// Pairs a clan member uid with that member's score so the detail reply's score dictionary can
    /// be sorted and ranked; list items receive it through SetGuildDungeonRankData.
    /// </summary>
    public class ScoreData
    {
        public string uid;//클랜원의 uid;
        public long score;//해당 uid의 점수;
    }

    public UILabel titleLabel;
    public GameObject bossInfoGroup;
    public GameObject bossCharInfoRoot;
    public GameObject characterPref;
    public UIGrid buffIconGrid;
    public GameObject buffIconPref;

    public GameObject challengeGroup;//도전 그룹


    public UIScrollView rankingScrollView;
    public GameObject rankingListRoot;
    public GameObject rankingListItem;
    public UILabel rankingDiscLabel;//점령 문구를 출력할 레이블

    public UIButton resetButton;
    public UILabel priceLabel;
    public UIButton enterButton;

    /// <summary>
    /// Stage row read from GamedataManager in Init; every section reads it, so Init must run before
    /// any other method here.
    /// </summary>
    private RowDataContainer.StageInfo.DataSegment SelectStage = null;

    /// <summary>
    /// Player's rank from the last SetChallengeInfo call, or 0 when no reply exists or the player
    /// has no score among current members; SelectReward passes it to the reward panel.
    /// </summary>
    private long myRanking = 0;

    private void Update()
    {
       
    }

    public override void Hide()
    {
        base.Hide();
        // Undoes the registration made in Init, so a hidden panel no longer rebuilds itself when
        // the event fires.
        EventListener.RemoveEvent(ShowEnterPanel);
    }


    //==============================================================================

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        EventListener.RegistEvent(ShowEnterPanel);
        SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        titleLabel.text = SelectStage.StageName;
        // Both buttons stay hidden until SetButton runs at the end of either drawing path, which
        // then shows exactly one of them.
        resetButton.gameObject.SetActive(false);
        enterButton.gameObject.SetActive(false);
        // Starts the request chain; the sections are drawn only after the clan, whose member list
        // filters the score rankings, has been stored again.
        GetClanInfoReq();
        
        // A click anywhere on the buff icon grid opens the boss info popup, not a per-icon view.
        UIEventListener.Get(this.buffIconGrid.gameObject).onClick=(go=>{
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
        });
    }
    
    //요청 정보 ↓
    private void GetClanInfoReq()
    {
        WELVAVEX.EFClanInfoGet.Req req = new WELVAVEX.EFClanInfoGet.Req();//클랜 정보를 요청함
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        req.SetCallBack(GetClanInfoAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanInfoGet.Ack ack =NJson.Decode<WELVAVEX.EFClanInfoGet.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);
        ShowEnterPanel();
    }

    private void ShowEnterPanel()
    {
        // Picks the data source: a stage in the cached clan stage table has server details to
        // fetch, while an absent stage is drawn from table values only and SetRank is skipped,
        // leaving the ranking list as it was.
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
        {
            //해당 클랜던전의 정보에 대해서 요청함
            WELVAVEX.EFClanDungeonDetail.Req req = new WELVAVEX.EFClanDungeonDetail.Req();
            req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            req.stageIdx = SelectStage.StageID;
            req.SetCallBack(ClanDungeonDetailCallBack);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else
        {
            SetChallengeInfo();
            SetBossInfo();
            SetButton();
        }
    }

    private void ClanDungeonDetailCallBack(string data)
    {
        WELVAVEX.EFClanDungeonDetail.Ack ack = NJson.Decode<WELVAVEX.EFClanDungeonDetail.Ack>(data);
        // The detail reply is copied into a dungeon-list Stage entry so the cached stage table
        // holds the fresh state, health and join count before SetChallengeInfo and SetButton read
        // it.
        WELVAVEX.EFClanDungeonList.Ack.Stage item = new WELVAVEX.EFClanDungeonList.Ack.Stage(); 

        item.idx = ack.stageIdx;
        item.state = ack.state;
        item.health = ack.health;
        item.joinNum = ack.joinNum;
        Singleton<GameManager>.instance.NetdataManager.SetClanStageByStage(item);
        Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(ack.stageIdx, ack.joinNum);
        // SetBossInfo hands the reply to GamedataManager first, and SetButton runs last, after the
        // cache and labels are current.
        SetBossInfo(ack);
        SetRank(ack);
        SetChallengeInfo(ack);
        SetButton();
    }


    //도전 정보 세팅
    private void SetChallengeInfo(WELVAVEX.EFClanDungeonDetail.Ack ack=null)
    {
        // Labels are found by child path under challengeGroup, so renaming or moving these
        // children in the prefab breaks the lookups.
        UILabel challengeLabel = challengeGroup.transform.FindChild("ChallengeGroup/ChallengeCountLabel").GetComponent<UILabel>();
        UILabel latelyScoreLabel = challengeGroup.transform.FindChild("LatelyScoreGroup/LatelyScoreLabel").GetComponent<UILabel>();
        UILabel bestScoreLabel = challengeGroup.transform.FindChild("BestScoreGroup/BestScoreLabel").GetComponent<UILabel>();
        UILabel rankLabel = challengeGroup.transform.FindChild("RankGroup/RankLabel").GetComponent<UILabel>();

        challengeLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_19", true) + " : ";
        // For a stage not yet in the cache the table's Count is shown; otherwise the attempts left
        // are the GUILD_DUNGEON_JOIN_COUNT parameter minus the cached joinNum, e.g. 5 − 2 shows
        // "3".
        challengeLabel.text += !Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID) ? SelectStage.Count.ToString()
            : (TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[SelectStage.StageID].joinNum).ToString();


        // A last score of 0 is shown as "-", the same as having no reply at all.
        latelyScoreLabel.text = ((ack == null || ack.last == 0) ? "-" : ack.last.ToString()) as string;


        // Score keys are strings, so the account uid is converted with ToString for the lookup; a
        // missing key or a score of 0 shows "-".
        bestScoreLabel.text = (ack != null && ack.scores.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString())
       && ack.scores[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()] != 0 ? ack.scores[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()].ToString() : "-") as string; 


        //랭킹을 구해옴
        List<ScoreData> temp = new List<ScoreData>();

        // With no reply the list stays empty, so the rank below falls through to "-".
        if (ack != null)
        {
            foreach (string uid in ack.scores.Keys)
            {
                // Scores from uids that are no longer in the clan member list are dropped, so they
                // take no rank places.
                if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(uid))
                {  
                    ScoreData score = new ScoreData();
                    score.uid = uid;
                    score.score = ack.scores[uid];
                    temp.Add(score);
                }
            }
            // Sorts by descending score; List.Sort is not stable, so tied members may come in any
            // order, but the rank computed below depends only on the score.
            temp.Sort(delegate(ScoreData x, ScoreData y)
            {
                return y.score.CompareTo(x.score);
            });
            
        }
        // Competition ranking: tied scores share a rank and the next distinct score takes its
        // 1-based position, so scores 900, 900, 700 give ranks 1, 1, 3.
        long rank = 1;
        bool contain=false;
        for (int i = 0; i < temp.Count; i++)
        {
            if (i > 0 && temp[i].score != temp[i - 1].score)
                rank = i + 1;
            // The loop stops at the player's own entry, leaving rank at that entry's rank.
            if (temp[i].uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString())
            {
                contain = true;
                break;
            }
        }
        if (contain)
        {
            this.myRanking = rank;
            rankLabel.text = rank.ToString();
        }
        else
        {
            this.myRanking = 0;
            rankLabel.text = "-";
        }


        // When EnterAbleClanStageCheck fails, the UI_23 text is shown; otherwise the label is
        // empty, or shows the stage toll when the stage is not yet in the clan stage table.
        if (!Util.EnterAbleClanStageCheck(SelectStage))
        {
            rankingDiscLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_23", true);
        }
        else
        {
            rankingDiscLabel.text = string.Empty;
            if (!Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
            {
                rankingDiscLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_Dungeon_UI_12", false), new object[] { this.SelectStage.Guild_D_Toll.ToString() });
            }
        }
    }

    //보스 정보에 대해서 세팅
    private void SetBossInfo(WELVAVEX.EFClanDungeonDetail.Ack bossData=null)
    {
        Singleton<GameManager>.instance.GamedataManager.SetClanDetailInfo(bossData);

        // Only the stage's first link row drives the boss model, name and stats; SetBossBuff reads
        // every row.
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID(SelectStage.StageID)[0];

        //보스명
        UILabel bossNameLabel = (UILabel)bossInfoGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        GameObject titlebackground = bossInfoGroup.transform.FindChild("TitleBackgroud").gameObject;

        //보스 잔여 시간
        UILabel bossRaidTimeLabel = (UILabel)bossInfoGroup.transform.FindChild("BossRaidTimeLabel").GetComponent<UILabel>();

        //체력치
        UILabel hpLabel = (UILabel)bossInfoGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        //체력 빠
        UISlider hpSlider = (UISlider)bossInfoGroup.transform.FindChild("Slider").GetComponent<UISlider>();


        //캐릭터 프리팹 생성
        LDCharacterProperty property = new LDCharacterProperty((int)linkInfo.MonsterGroupID, (int)linkInfo.Monster_Rank, 0);
        // Earlier boss models are cleared first because this runs again after each refresh event.
        NGUITools.RemoveAllChild(bossCharInfoRoot);
        // The model is shrunk to 0.68 of its prefab scale, and its collider is turned off so it
        // does not take clicks.
        GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        go.collider.enabled=false;
        go.transform.localScale = go.transform.localScale * 0.68f;
        bossNameLabel.text = property.ClassName;

        // The live view with HP and timer is drawn only for a reply whose state is 1, the value
        // ClanDungeonOpenCallBack caches after an open. Otherwise the panel shows the UI_25 text
        // and an empty bar for a cached stage, or 100% and a full bar for an unopened one.
        if (bossData == null || bossData.state != 1)
        {
            titlebackground.SetActive(true);
            bossRaidTimeLabel.color = Color.white;
            hpLabel.applyGradient = false;

            bossRaidTimeLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_1", true);

            if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
            {
                hpLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_25", true);
                hpSlider.value = 0;
            }
            else
            {
                hpLabel.text = "100%";
                hpSlider.value = 1;
            }
        }
        else
        {
            // The boss's basic max HP comes from stats generated from the first link row's monster
            // group, grade, level and rank; the reported health over that max sets both the
            // percent label and the slider.
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, linkInfo.Monster_Grade, linkInfo.MonsterLevel, (int)linkInfo.Monster_Rank, -1);
            UnityEngine.Debug.Log(bossData.health.ToString());
            UnityEngine.Debug.Log(statInfo.GetBasicMaxHP().ToString());
            hpLabel.text = ((int)((bossData.health / statInfo.GetBasicMaxHP() )* 100)).ToString() + "%";
            // The time text is built by Util.ParseRemainTime from the server time minus the
            // stage's openDate, with a minute limit.
            bossRaidTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_Dungeon_UI_5", false), new object[] { Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - bossData.openDate, Util.REMAINTIME_LIMIT.LIMIT_MINUTE) });
            hpSlider.value = bossData.health / statInfo.GetBasicMaxHP();
            titlebackground.SetActive(false);
            bossRaidTimeLabel.color = Color.red;
            hpLabel.applyGradient = true;
        }
        // Buff icons are rebuilt on every call, in both branches.
        SetBossBuff();
    }

    private void SetRank(WELVAVEX.EFClanDungeonDetail.Ack bossData = null)
    {
        List<ScoreData> temp = new List<ScoreData>();
        foreach (string uid in bossData.scores.Keys)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(uid))
            {
                ScoreData score = new ScoreData();
                score.uid = uid;
                score.score = bossData.scores[uid];
                temp.Add(score);
            }
        }
        temp.Sort(delegate(ScoreData x, ScoreData y)
        {
            return y.score.CompareTo(x.score);
        });
        // Old rows are removed before new ones are added, so repeated refreshes do not stack
        // duplicates; ranks use the same tie rule as SetChallengeInfo.
        NGUITools.RemoveAllChild(this.rankingListRoot);
        int rank = 1;
        for (int i=0;i<temp.Count;i++)
        {
            if (i > 0 && temp[i].score != temp[i-1].score)
                rank = i + 1;
            GameObject go = NGUITools.AddChild(rankingListRoot, rankingListItem);
            go.GetComponent<PVPUserListItem>().SetGuildDungeonRankData(rank, temp[i]);
            go.transform.localScale = Variable.GetVector3(1.1f, 1.1f, 1.1f);
        }
        // Runs after all rows are added so the scroll view and grid lay out the new list.
        rankingScrollView.ResetPosition();
        rankingListRoot.GetComponent<UIGrid>().Reposition();
    }

    private void SetButton()
    {
        // Exactly one of the two buttons is shown; the enter button can be shown but disabled when
        // the stage is not open.
        if (this.IsResetButtonActive())
        {
            resetButton.gameObject.SetActive(true);
            enterButton.gameObject.SetActive(false);
            // The open cost shown is the stage's Guild_D_Toll, the same value SelectReset checks
            // against clan points.
            priceLabel.text = SelectStage.Guild_D_Toll.ToString() as string;
        }
        else
        {
            resetButton.gameObject.SetActive(false);
            enterButton.gameObject.SetActive(true);
            enterButton.isEnabled = IsEnterButtonActive();
        }
    }

    //오픈 버튼 활성화 , 입장 버튼 비 활성화
    private bool IsResetButtonActive()
    {
        // The open button is offered only for a stage that is enterable but not yet open, and only
        // to a player whose joined-clan grade is 1 or 2; everyone else gets the enter button.
        if (!Util.OpenClanStageCheck(SelectStage)
            && Util.EnterAbleClanStageCheck(SelectStage))
        {
            if ( Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 1||  Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 2)
            {
                return true;
            }
        }
        return false;
    }

    //입장 버튼 !  활성화  ,  오픈 , 비활성화
    private bool IsEnterButtonActive()
    {
        if (Util.OpenClanStageCheck(SelectStage))
        {
            return true;
        }
        return false;
    }
    //==========================================
    public void SelectReward()
    {
        GameObject go = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);
        // A myRanking of 0 is passed when the player has no rank.
        go.GetComponent<GuildDungeonRewardPanel>().Set(SelectStage.StageID,(int)myRanking);
    }

    //순위
    public void SelectRank()
    {
        // Asks for the clan-dungeon ranker list keyed by this stage's id; the reply is handed to
        // the rank panel as relay data.
        WELVAVEX.EFClanRankerList.Req req = new WELVAVEX.EFClanRankerList.Req();
        req.rankType =(int) WELVAVEX.ClanRankerListType.CLAN_DUNGEON;
        req.subKey =(int) this.SelectStage.StageID;
        req.SetCallBack(ClanRankerListCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);


    }

    
    //클랜 보스 순위 팝업 출력용 콜백 함수 
    private void ClanRankerListCallBack(string data)
    {
        WELVAVEX.EFClanRankerList.Ack ack = NJson.Decode<WELVAVEX.EFClanRankerList.Ack>(data);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_DUNGEON_RANK_PANEL, ack));
    }

    public void SelectEnter()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
    }

    public void SelectReset()
    {
        // Clan points are checked locally before any request is sent; if they fall short, a
        // message naming the currency from Util.GetCurrencyName is shown instead.
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().points>= SelectStage.Guild_D_Toll)
        {
                //입장 요청을 할꺼임
                WELVAVEX.EFClanDungeonOpen.Req req = new WELVAVEX.EFClanDungeonOpen.Req();
                req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                req.stageIdx = SelectStage.StageID;
                req.SetCallBack(ClanDungeonOpenCallBack);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[]
									{
										Util.GetCurrencyName(10)
									});
        }
    }

    private void ClanDungeonOpenCallBack(string data)
    {
          WELVAVEX.EFClanDungeonOpen.Ack ack = NJson.Decode<WELVAVEX.EFClanDungeonOpen.Ack>(data);
          // The server's remaining points replace the cached value, and UpdateAccInfo is fired so
          // other views can refresh them.
          Singleton<GameManager>.instance.NetdataManager.GetClan().points = ack.points;
          EventListener.TriggerEvent("UpdateAccInfo");


          // Caching a state-1 entry for this stage makes ShowEnterPanel now find it and fetch
          // details, which switches the buttons and boss view to the opened state; health and join
          // count come from that detail reply.
          WELVAVEX.EFClanDungeonList.Ack.Stage item = new WELVAVEX.EFClanDungeonList.Ack.Stage(); 
          item.idx= SelectStage.StageID;
          item.state = 1;
          Singleton<GameManager>.instance.NetdataManager.SetClanStageByStage(item);
          ShowEnterPanel();
    }

    public void SelectGuildShop()
    {
        Util.ShowShop_CategoryGroup(8);
    }

    private void SetBossBuff()
    {
        // Icons from an earlier call are removed before rebuilding.
        Util.RemoveAllChild(this.buffIconGrid.gameObject, true);

        // Keyed by buff id so a buff granted by several auras or link rows is shown once; the
        // first one found is kept.
        Dictionary<long, LDBuffProperty> dic = new Dictionary<long, LDBuffProperty>();

        RowDataContainer.LinkInfo.DataSegment[] linkInfo = TableManager.GetLinkInfosByStageID(SelectStage.StageID);
        foreach (RowDataContainer.LinkInfo.DataSegment data in linkInfo)
        {
            foreach (long aura in data.Monster_Aura.Keys)
            {
                LDAuraSkillProperty skill = new LDAuraSkillProperty(aura,(int)data.Monster_Aura[aura]);
                // Only auras of type AURA_BUFF with at least one value yield buffs; each value is
                // parsed as a buff id and paired with that aura's level from Monster_Aura.
                if (skill != null && skill.Type == "AURA_BUFF" && skill.Value.Count>0)
                {
                    for (int j = 0; j < skill.Value.Count; j++)
                    {
                        LDBuffProperty buff = new LDBuffProperty(long.Parse(skill.Value[j]), (int)data.Monster_Aura[aura
                            ]);
                        if (!dic.ContainsKey(buff.BuffID))
                            dic.Add(buff.BuffID, buff);
                    }
                }
            }
        }
        
         foreach (LDBuffProperty buff in dic.Values)
                    {
                        // Buffs with an icon name of "0" or an empty one are skipped, and the
                        // icon's count label is cleared.
                        if (buff.BuffIcon == "0" || string.IsNullOrEmpty(buff.BuffIcon))
                            continue;
                        GameObject go = NGUITools.AddChild(this.buffIconGrid.gameObject, buffIconPref);
                        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(go.GetComponent<IngameBuffItem>().IconSprite, buff.BuffIcon, 1.25f);
                        go.GetComponent<IngameBuffItem>().CountLabel.text = string.Empty;
                    }
                    this.buffIconGrid.Reposition();
    }
}
