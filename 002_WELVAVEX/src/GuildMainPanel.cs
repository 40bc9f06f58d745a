/*
 * Shows one guild's main screen: a top info block, buttons that depend on the local player's role,
 * and a right-hand area holding a member list, a management list or skill text. Init accepts
 * either a ClanSummary, for a read-only view, or a Clan, in which case the cached clan from
 * NetdataManager is shown. When that cached clan is the player's own, the joined-clan data is
 * refreshed from the server first and the panel is drawn in the reply. ShowPanel always runs
 * CheckType, SetInfo, SetButton and SetRight in that order, because the later steps read curType,
 * which CheckType sets. Button handlers either change curPageType and call ShowPanel again, or
 * send requests whose replies update NetdataManager and the panel stack.
 */
using UnityEngine;

public class GuildMainPanel : BasePanel
{
    public UILabel nameLabel; // 길드 이름 레이블

    public UISprite iconSprite; // 길드 아이콘 

    public GameObject emblemChangeButton; // 문장 변경 버튼

    public UILabel masterNameLabel; // 길드장 이름 레이블

    public UILabel joinTypeLabel; // 가입형식 레이블

    public GameObject joinTypeButton; // 가입 형식 버튼

    public UILabel rankingLabel; // 랭킹 이름 레이블

    public UILabel pointLabel; // 포인트 레이블

    public UILabel levelLabel; // 레벨 레이블

    public UISlider expBar; // 경험치 바

    public UIButton noticeButton; // 전체 공지 버튼
    public UILabel noticeLabel; // 전체 공지 레이블

    public UIButton button00; // 멤버 버튼
    public UILabel button00Label;

    public UIButton button01; // 스킬 버튼
    public UILabel button01Label;

    public UIButton button02; // 가입 신청 || 가입 || 길드원 목록 버튼
    public UILabel button02Label;

    public UIButton findButton; // 길드 찾기 버튼
    public UIButton dungeonButton;
    public UIButton battleButton; // 길드 전쟁 버튼

    public UILabel memberCountLabel; // 멤버 수 레이블

    public GameObject scrollGroup; // 멤버 목록 그룹

    public UIScrollView scrollView; // 스크롤뷰

    public UIGrid grid; // 그리드

    public GameObject memberListItemPref; // 멤버 목록 프리팹 (정보본페이지)
    public GameObject memberManagerListItemPref; // 멤버 목록 프리팹 (길드원 관리 페이지)

    public GameObject skillGroup; // 스킬 목록 그룹

    public UILabel curLevel;
    public UILabel curSkillDesc;

    public UILabel nextLevel;
    public UILabel nextSkillDesc;

    /// <summary>
    /// The local player's role toward the shown guild. Only CheckType writes it; SetButton and
    /// SelectButton02 branch on it.
    /// </summary>
    private TYPE curType;
    /// <summary>
    /// Neither Init nor InitPanel resets this, so a new Init keeps the page that was last chosen
    /// (NORMAL by default).
    /// </summary>
    public PAGE_TYPE curPageType; // 멤버 목록 혹은 스킬 목록

    /// <summary>
    /// Init sets exactly one of these two and nulls the other, and most methods branch on
    /// clanSummary != null to pick their data source.
    /// </summary>
    private WELVAVEX.ClanSummary clanSummary;
    private WELVAVEX.Clan clan;

    /// <summary>
    /// Chooses the right-hand content: NORMAL is the member list, SKILL is buff text, and MANAGE is
    /// the wait list plus members drawn with management list items.
    /// </summary>
    public enum PAGE_TYPE
    {
        NORMAL,
        SKILL,
        MANAGE,
    }

    /// <summary>
    /// VISIT covers both the summary view and a clan the player has not joined; the other values
    /// mirror the joined clan's member grade.
    /// </summary>
    enum TYPE
    {
        VISIT,
        MASTER,
        ADMIN,
        NORMAL,
        WAIT
    }

    /// <summary>
    /// relayValue must be non-null, because GetType is called on it. If it is neither type, no
    /// field is set and ShowPanel is not called, so the panel keeps whatever it showed before.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        InitPanel();

        if (data.relayValue.GetType().Equals(typeof(WELVAVEX.ClanSummary)))
        {
            // Only the summary view changes panelType; the Clan branch leaves it as it was.
            panelType = BasePanel.PANEL_TYPE.NOT_STACK_PAGE;

            clanSummary = (WELVAVEX.ClanSummary)data.relayValue;
            clan = null;
            // The summary view draws at once, since it needs no server data.
            ShowPanel();
        }
        else if (data.relayValue.GetType().Equals(typeof(WELVAVEX.Clan)))
        {
            clanSummary = null;
            // The relayed Clan object is only used for its type; the data shown comes from
            // NetdataManager's cached clan.
            clan = Singleton<GameManager>.instance.NetdataManager.GetClan();

            // 자신의 길드일 경우 정보 갱신
            if (clan.gid.Equals(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid))
            {
                // This branch draws nothing yet: base.Init below runs first, and ShowPanel runs
                // later in GetClanInfoAck.
                WELVAVEX.EFClanMyInfo.Req req = new WELVAVEX.EFClanMyInfo.Req();
                req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                req.SetCallBack(GetClanInfoAck);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
            }
            else
            {
                // Another guild's Clan data is drawn directly, and CheckType will set VISIT for
                // it.
                ShowPanel();
            }
        }

        // Runs for every relay type, after any synchronous ShowPanel call above.
        base.Init(panel, data);
    }

    /// <summary>
    /// Stores the refreshed joined clan before ShowPanel, so CheckType and SetButton read the
    /// current gid and grade. The dungeon check runs only on this own-clan path.
    /// </summary>
    void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanMyInfo.Ack res = NJson.Decode<WELVAVEX.EFClanMyInfo.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetJoinClan(res.joinClan);
        ShowPanel();
        CheckGuildNewLabel();
    }

    /// <summary>
    /// Hides both right-hand groups so that only the one SetRight picks ends up active.
    /// </summary>
    private void InitPanel()
    {
        scrollGroup.SetActive(false);
        skillGroup.SetActive(false);
    }

    /// <summary>
    /// The order matters: CheckType must run first because SetButton reads curType, and SetInfo and
    /// SetRight read curPageType.
    /// </summary>
    public void ShowPanel()
    {
        CheckType();
        SetInfo();
        SetButton();
        SetRight();
    }

    private void CheckGuildNewLabel()
    {
        // Asks for the joined clan's dungeon stages in order to decide whether the dungeon button
        // gets a new-marker.
        WELVAVEX.EFClanDungeonList.Req req = new WELVAVEX.EFClanDungeonList.Req();
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        req.SetCallBack(ClanDungeonListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Adds the marker when any stage has state 1 and still has joins left. For example, with
    /// GUILD_DUNGEON_JOIN_COUNT 3 and joinNum 2, 3 - 2 = 1 &gt; 0, so the marker is added; with
    /// joinNum 3 the result is 0 and no marker is added.
    /// </summary>
    void ClanDungeonListAck(string data)
    {
        WELVAVEX.EFClanDungeonList.Ack res = NJson.Decode<WELVAVEX.EFClanDungeonList.Ack>(data);
        foreach (WELVAVEX.EFClanDungeonList.Ack.Stage stage in res.stages.Values)
        {
            if (stage.state == 1 && TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - stage.joinNum > 0.0f)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(dungeonButton.gameObject, 0.8f, -75.0f, 30.0f);
                // Stops after the first match, so the marker is added at most once per reply.
                break;
            }
        }
    }

    /// <summary>
    /// The summary view, or any clan whose gid differs from the joined clan's gid, becomes VISIT.
    /// Otherwise the joined grade is mapped. The switch has no default, so an unlisted grade leaves
    /// curType at its previous value.
    /// </summary>
    private void CheckType()
    {
        if (clanSummary != null)
        {
            // The summary view is always VISIT, even when it shows the player's own guild;
            // SetButton handles that case separately.
            curType = TYPE.VISIT;
            return;
        }
        else
        {
            // 길드 정보 확인
            if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != clan.gid)
            {
                // 가입한 길드가 없거나 보고 있는 길드와 다를 경우 비회원
                curType = TYPE.VISIT;
                return;
            }

            // 타입 결정
            switch ((WELVAVEX.Clan.eMemGrade)Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade)
            {
                case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
                    curType = TYPE.MASTER;
                    break;
                case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
                    curType = TYPE.ADMIN;
                    break;
                case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
                    curType = TYPE.NORMAL; // 일반 멤버로 초기화
                    break;
                case WELVAVEX.Clan.eMemGrade.eGRD_WAIT:
                    curType = TYPE.WAIT;
                    break;
            }
        }
    }

    // 화면 표시
    // 상단 정보
    private void SetInfo()
    {
        // 자신이 가입한 정보가 아닐 경우 기본 정보만 표시함.
        if (clanSummary != null)
        {
            // The summary view shows the same fields as the clan view, but the notice stays
            // read-only.
            nameLabel.text = clanSummary.name;
            masterNameLabel.text = clanSummary.master;
            joinTypeLabel.text = Util.GetGuildJoinTypeString(clanSummary.joinType);
            rankingLabel.text = "0위";
            pointLabel.text = clanSummary.points.ToString();
            levelLabel.text = "Lv." + clanSummary.level.ToString();
            // The bar shows progress within the current level: (exp - accumulated exp at this
            // level) / exp needed for the next level. For example, with exp 650, Guild_AccExp 500
            // and a next-level Guild_Exp of 300, the value is (650 - 500) / 300 = 0.5. It reads
            // the table row for level + 1.
            expBar.value = (float)(clanSummary.exp - TableManager.GetGuildMain(clanSummary.level).Guild_AccExp) / (float)TableManager.GetGuildMain(clanSummary.level + 1).Guild_Exp;
            // Turning off the collider makes the notice button ignore clicks.
            noticeButton.collider.enabled = false;
            noticeLabel.text = clanSummary.notice;
        }
        else
        {
            nameLabel.text = clan.name;
            masterNameLabel.text = clan.master;
            joinTypeLabel.text = Util.GetGuildJoinTypeString(clan.joinType);
            rankingLabel.text = "0위";
            pointLabel.text = clan.points.ToString();
            levelLabel.text = "Lv." + clan.level.ToString();
            // Same progress formula as the summary branch, using the cached clan's level and exp.
            expBar.value = (float)(clan.exp - TableManager.GetGuildMain(clan.level).Guild_AccExp) / (float)TableManager.GetGuildMain(clan.level + 1).Guild_Exp;

            // 마스터이면 공지 버튼 변경
            if (curPageType == PAGE_TYPE.MANAGE && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 1)
            {
                // The notice becomes clickable only on the MANAGE page and only when the joined
                // grade is 1. This reads the joined clan's grade directly, not curType.
                noticeButton.collider.enabled = true;
            }
            else
            {
                noticeButton.collider.enabled = false;
            }
            noticeLabel.text = clan.notice;
        }
    }

    // 버튼 세팅
    private void SetButton()
    {
        // Every button is first reset to a default state, so switching roles or pages between
        // calls leaves nothing enabled or marked from the earlier call. The MASTER/ADMIN path may
        // add button02's marker back.
        emblemChangeButton.SetActive(false);
        joinTypeButton.SetActive(false);
        Singleton<GameManager>.instance.UIManager.RemoveNewObj(button02.gameObject);
        button02.isEnabled = true;
        dungeonButton.isEnabled = false;
        // No branch below re-enables battleButton, so it stays disabled in every case.
        battleButton.isEnabled = false;
        switch (curType)
        {
            case TYPE.VISIT:
                // 가입한 길드가 없을 경우
                if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
                {
                    // With no joined guild, button02 stays enabled and SelectButton02 sends a join
                    // request.
                    button02Label.text = TableManager.ParseUICode("Guild_UI_35");
                }
                else if(clanSummary != null && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == clanSummary.gid && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 9)
                {
                    // This case only matches in the summary view: the viewed guild is the joined
                    // one and the joined grade is 9. The button stays enabled and SelectButton02
                    // sends a leave request.
                    button02Label.text = TableManager.ParseUICode("Guild_UI_36");
                }
                else
                {
                    // A player already in another guild sees the button but cannot press it.
                    button02Label.text = TableManager.ParseUICode("Guild_UI_35");
                    button02.isEnabled = false;
                }
                break;
            // MASTER has no statements of its own, so it falls through to ADMIN.
            case TYPE.MASTER:

            case TYPE.ADMIN:
                // 문장 변경 버튼, 가입 버튼 활성화
                emblemChangeButton.SetActive(true);
                joinTypeButton.SetActive(true);

                // 상태에 따른 길드 가입 버튼 변경
                switch (curPageType)
                {
                    case PAGE_TYPE.NORMAL:
                    case PAGE_TYPE.SKILL:
                        // On both the NORMAL and SKILL pages, button02 switches to the MANAGE
                        // page.
                        button02Label.text = TableManager.ParseUICode("Guild_UI_20");
                        button02.isEnabled = true;

                        // 신청자가 있는 경우 new 표시
                        if (clan.waitList.Count > 0)
                        {
                            // Marks button02 when the clan has pending applicants. RemoveNewObj at
                            // the top clears the mark again on the next redraw.
                            Singleton<GameManager>.instance.UIManager.AddNewObj(button02.gameObject, 0.8f, -70.0f, 30.0f);
                        }
                        break;
                    case PAGE_TYPE.MANAGE:
                        // On the MANAGE page, the same button opens the notice popup instead.
                        button02Label.text = TableManager.ParseUICode("Guild_UI_33");
                        button02.isEnabled = true;
                        break;
                }

                dungeonButton.isEnabled = true;
                break;
            case TYPE.NORMAL:
                // 탈퇴 버튼만 활성화
                button02Label.text = TableManager.ParseUICode("Guild_UI_26");
                dungeonButton.isEnabled = true;
                break;
            case TYPE.WAIT:
                // In WAIT the dungeon button stays disabled, and button02 sends a leave request
                // directly.
                button02Label.text = TableManager.ParseUICode("Guild_UI_36");
                break;
        }


    }

    // 우측 화면 갱신
    private void SetRight()
    {

        // NORMAL and MANAGE share the scroll group; SetScrollList then decides which list to
        // build.
        switch (curPageType)
        {
            case PAGE_TYPE.NORMAL:
            case PAGE_TYPE.MANAGE:
                scrollGroup.SetActive(true);
                skillGroup.SetActive(false);

                SetScrollList();
                break;
            case PAGE_TYPE.SKILL:

                scrollGroup.SetActive(false);
                skillGroup.SetActive(true);

                SetSkill();
                break;
        }

    }

    // ScrollList 활성화
    private void SetScrollList()
    {
        // Clears old items first, so repeated ShowPanel calls rebuild the grid instead of adding
        // to it.
        NGUITools.RemoveAllChild(grid.gameObject);

        switch (curPageType)
        {
            case PAGE_TYPE.NORMAL:
                // 길드 멤버 명단 생성
                // 좌측 정보 페이지
                if (clanSummary != null)
                {
                    // The count text is members / cap, then the UI text. For example, 12 members
                    // and a GUILD_MAX_MEMBER of 30 give "12/30" plus the Guild_UI_37 text; the int
                    // cast drops any fraction in the cap.
                    memberCountLabel.text = clanSummary.members.Count.ToString() + "/"
                                                                                 +
                                                                                 ((int)
                                                                                     TableManager
                                                                                     .GetFixCByParameter(
                                                                                         "GUILD_MAX_MEMBER").Value)
                                                                                 .ToString()
                                                                                 +
                                                                                 TableManager.ParseUICode("Guild_UI_37");
                    // 길드원 명단
                    foreach (WELVAVEX.ClanMember member in clanSummary.members.Values)
                    {
                        //생성
                        GameObject go = NGUITools.AddChild(grid.gameObject, memberListItemPref.gameObject);
                        //초기화
                        go.GetComponent<GuildMemberListItem>().Set(member);
                    }
                }
                    // 생성된 길드 명단에서 넘어오는 경우
                else
                {
                    // The summary view above adds members in dictionary order. This branch adds
                    // the player's own entry first and then skips it in the loop.
                    memberCountLabel.text = clan.members.Count.ToString() + "/"
                                            +
                                            ((int)
                                                TableManager
                                                .GetFixCByParameter(
                                                    "GUILD_MAX_MEMBER").Value)
                                            .ToString()
                                            +
                                            TableManager.ParseUICode("Guild_UI_37");

                    // 내 정보가 가장 위에 있어야함
                    GameObject myGo = NGUITools.AddChild(grid.gameObject, memberListItemPref);
                    // The player's own row comes from NetdataManager.GetClanMember, not from
                    // clan.members.
                    myGo.GetComponent<GuildMemberListItem>().Set(Singleton<GameManager>.instance.NetdataManager.GetClanMember(
                        Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));

                    // 길드원 명단
                    foreach (WELVAVEX.ClanMember member in clan.members.Values)
                    {
                        // Skips the player's own uid so that the entry added above is not listed
                        // twice.
                        if (member.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
                        {
                            continue;
                        }

                        //생성
                        GameObject go = NGUITools.AddChild(grid.gameObject, memberListItemPref);
                        //초기화
                        go.GetComponent<GuildMemberListItem>().Set(member);
                    }
                }
                break;
            case PAGE_TYPE.MANAGE:
                // The MANAGE count is the wait list size over GUILD_WAIT_MAX, printed after the
                // Guild_UI_8 text and a line break.
                memberCountLabel.text = TableManager.ParseUICode("Guild_UI_8") + "\n" + clan.waitList.Count.ToString() +
                                        "/" +
                                        ((int)
                                            TableManager.GetFixCByParameter(
                                                "GUILD_WAIT_MAX").Value).ToString() +
                                        TableManager.ParseUICode("Guild_UI_37");

                // 가입 신청자 명단
                foreach (WELVAVEX.Clan.ClanWaitMem member in clan.waitList.Values)
                {
                    //생성
                    GameObject go = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
                    //초기화
                    go.GetComponent<GuildMemberManagerListItem>().Set(member);
                }

                // 내 정보가 가장 위에 있어야함
                GameObject myGo_manage = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
                // Items are created in this order: applicants, then the player's own entry, then
                // the other members.
                myGo_manage.GetComponent<GuildMemberManagerListItem>()
                    .Set(Singleton<GameManager>.instance.NetdataManager.GetClanMember(
                        Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));
                // 길드원 명단
                foreach (WELVAVEX.ClanMember member in clan.members.Values)
                {
                    // The player's own uid is skipped here for the same reason as in the NORMAL
                    // list.
                    if (member.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
                    {
                        continue;
                    }

                    //생성
                    GameObject go = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
                    //초기화
                    go.GetComponent<GuildMemberManagerListItem>().Set(member);
                }

                break;

        }

        // Resets the scroll position and lays out the grid only after all children exist, then
        // plays the scale tween on the grid.
        scrollView.ResetPosition();
        grid.Reposition();

        UIDirectionManager.SetAnimation(grid.gameObject, UIDirectionManager.ANIMAIONTYPE.TWEEN_SCALE_X);
    }

    // 스킬 정보 보이기
    // 길드 정보 페이지
    private void SetSkill()
    {
        // Both branches read Guild_Buff rows for the current level and level + 1; curGuild is used
        // without a null check. Skill values 1, 2, 3 and 5 are scaled to whole percents, so 0.05
        // becomes "5". Skill 4 is treated as seconds and formatted as remaining time, limited at
        // minutes.
        RowDataContainer.Guild_Buff.DataSegment curGuild;
        RowDataContainer.Guild_Buff.DataSegment nextGuild;
        if (clanSummary != null)
        {
            curGuild = TableManager.GetGuildBuffByGuildLevel(clanSummary.level);
            nextGuild = TableManager.GetGuildBuffByGuildLevel(clanSummary.level + 1);
            curLevel.text = TableManager.ParseUICode("Hero_UI_29") + "(Lv." + clanSummary.level.ToString() + ")";
            curSkillDesc.text = TextInterpretor.LDStringParser.Format(curGuild.Guild_Skill_Description,
                (curGuild.Guild_Skill_1 * 100.0f).ToString("0"),
                (curGuild.Guild_Skill_2 * 100.0f).ToString("0"),
                (curGuild.Guild_Skill_3 * 100.0f).ToString("0"), Util.ParseRemainTime(System.TimeSpan.FromSeconds(curGuild.Guild_Skill_4), Util.REMAINTIME_LIMIT.LIMIT_MINUTE),
                (curGuild.Guild_Skill_5 * 100.0f).ToString("0"));
            // A missing next-level row means the guild is at the last buff level, so the
            // next-level labels are cleared.
            if (nextGuild != null)
            {
                nextLevel.text = TableManager.ParseUICode("Hero_UI_30") + "(Lv." + (clanSummary.level + 1).ToString() + ")";
                nextSkillDesc.text = TextInterpretor.LDStringParser.Format(nextGuild.Guild_Skill_Description,
                    (nextGuild.Guild_Skill_1 * 100.0f).ToString("0"),
                    (nextGuild.Guild_Skill_2 * 100.0f).ToString("0"),
                    (nextGuild.Guild_Skill_3 * 100.0f).ToString("0"), Util.ParseRemainTime(System.TimeSpan.FromSeconds(nextGuild.Guild_Skill_4), Util.REMAINTIME_LIMIT.LIMIT_MINUTE),
                    (nextGuild.Guild_Skill_5 * 100.0f).ToString("0"));
            }
            else // 다음 스킬이 없을 경우
            {
                nextLevel.text = string.Empty;
                nextSkillDesc.text = string.Empty;
            }
        }
        else
        {
            // Same lookups as the summary branch, but using the cached clan's level.
            curGuild = TableManager.GetGuildBuffByGuildLevel(clan.level);
            nextGuild = TableManager.GetGuildBuffByGuildLevel(clan.level + 1);

            curLevel.text = TableManager.ParseUICode("Hero_UI_29") + clan.level.ToString();
            curSkillDesc.text = TextInterpretor.LDStringParser.Format(curGuild.Guild_Skill_Description,
                (curGuild.Guild_Skill_1 * 100.0f).ToString("0"),
                (curGuild.Guild_Skill_2 * 100.0f).ToString("0"),
                (curGuild.Guild_Skill_3 * 100.0f).ToString("0"), Util.ParseRemainTime(System.TimeSpan.FromSeconds(curGuild.Guild_Skill_4), Util.REMAINTIME_LIMIT.LIMIT_MINUTE),
                ((curGuild.Guild_Skill_5 * 100.0f).ToString("0")));
            if (nextGuild != null)
            {
                // Unlike the summary branch, the level number is appended directly after the UI
                // text.
                nextLevel.text = TableManager.ParseUICode("Hero_UI_30") + (clan.level + 1).ToString();
                nextSkillDesc.text = TextInterpretor.LDStringParser.Format(nextGuild.Guild_Skill_Description,
                    (nextGuild.Guild_Skill_1 * 100.0f).ToString("0"),
                    (nextGuild.Guild_Skill_2 * 100.0f).ToString("0"),
                    (nextGuild.Guild_Skill_3 * 100.0f).ToString("0"), Util.ParseRemainTime(System.TimeSpan.FromSeconds(nextGuild.Guild_Skill_4), Util.REMAINTIME_LIMIT.LIMIT_MINUTE),
                    (nextGuild.Guild_Skill_5 * 100.0f).ToString("0"));
            }
            else // 다음 스킬이 없을 경우
            {
                nextLevel.text = string.Empty;
                nextSkillDesc.text = string.Empty;
            }
        }
    }

    #region Btn

    public void SelectEmblemChange()
    {
    }

    // 가입 타입 버튼 선택
    public void SelectJoinType()
    {
        // Flips the cached clan's joinType between 0 and 1. Only those two values are handled.
        WELVAVEX.EFClanSetJoinType.Req req = new WELVAVEX.EFClanSetJoinType.Req();
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().joinType == 1)
        {
            req.joinType = 0;
        }
        else if (Singleton<GameManager>.instance.NetdataManager.GetClan().joinType == 0)
        {
            req.joinType = 1;
        }
        req.SetCallBack(ClanSetJoinTypeAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void ClanSetJoinTypeAck(string data)
    {
        WELVAVEX.EFClanSetJoinType.Ack res = NJson.Decode<WELVAVEX.EFClanSetJoinType.Ack>(data);
        // The reply's joinType is written back to the cached clan and the label; the rest of the
        // panel is not redrawn.
        Singleton<GameManager>.instance.NetdataManager.GetClan().joinType = res.joinType;
        joinTypeLabel.text = Util.GetGuildJoinTypeString(res.joinType);
    }

    // 도움말 버튼 선택
    public void SelectHelp()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(20);
    }

    // Btn0 버튼 선택
    public void SelectButton00()
    {
        // Returns early so that pressing the already-active tab does not rebuild the list.
        if (curPageType == PAGE_TYPE.NORMAL)
            return;

        curPageType = PAGE_TYPE.NORMAL;
        ShowPanel();
    }

    // Btn1 버튼 선택
    public void SelectButton01()
    {
        // Unlike SelectButton00, this always redraws, even when SKILL is already active.
        curPageType = PAGE_TYPE.SKILL;
        ShowPanel();
    }

    // Btn2 버튼 선택
    public void SelectButton02()
    {
        // Dispatches on curType in the same way SetButton chose button02's label, so each label's
        // action matches.
        switch (curType)
        {
            case TYPE.VISIT:

                if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
                {
                    // 길드 가입 신청
                    WELVAVEX.EFClanJoin.Req req = new WELVAVEX.EFClanJoin.Req();
                    // The gid comes from clanSummary in a summary view and from clan otherwise. The
                    // joined-gid check matches the label that SetButton showed.
                    if (clanSummary != null)
                        req.clanGid = clanSummary.gid;
                    else
                        req.clanGid = clan.gid;
                    req.SetCallBack(ClanJoinAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }
                else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == clanSummary.gid &&
                         Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 9)
                {
                    // This leave request is sent from the summary view of the player's own guild,
                    // using the gid and grade 9 checked above.
                    WELVAVEX.EFClanOut.Req req = new WELVAVEX.EFClanOut.Req();
                    req.clanGid = clanSummary.gid;
                    req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
                    req.SetCallBack(ClanOutAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }
                break;
            case TYPE.MASTER:

            case TYPE.ADMIN:
                switch (curPageType)
                {
                    case PAGE_TYPE.NORMAL:
                    case PAGE_TYPE.SKILL:
                        if (curPageType == PAGE_TYPE.MANAGE)
                            return;

                        // Moves to the management page; ShowPanel then relabels button02 and fills
                        // the wait list.
                        curPageType = PAGE_TYPE.MANAGE;
                        ShowPanel();
                        break;
                    case PAGE_TYPE.MANAGE:
                        // On the MANAGE page the button opens the notice popup instead of changing
                        // pages.
                        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
                        break;
                }
                break;
            case TYPE.NORMAL:
                // 탈퇴

                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null, () =>
                {
                    // The leave request is built only inside the callback passed to the message
                    // popup, not directly on the click.
                    WELVAVEX.EFClanOut.Req req = new WELVAVEX.EFClanOut.Req();
                    req.clanGid = clan.gid;
                    req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
                    req.SetCallBack(ClanOutAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);


                });
                break;

            case TYPE.WAIT:
                // In WAIT, the leave request is sent without a popup.
                WELVAVEX.EFClanOut.Req req2 = new WELVAVEX.EFClanOut.Req();
                // curType is WAIT only in the clan branch, where clanSummary is null, so the gid
                // comes from clan.
                req2.clanGid = clan.gid;
                req2.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
                req2.SetCallBack(ClanOutAck);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
                break;
        }
    }

    /// <summary>
    /// Copies the reply's gid, name and grade into the cached joined clan. With grade 3, it
    /// connects chat, removes the create and main panels from the stack and opens the guild panel.
    /// Any other grade calls ShowPanel, which redraws using the updated joined data.
    /// </summary>
    void ClanJoinAck(string data)
    {
        WELVAVEX.EFClanJoin.Ack res = NJson.Decode<WELVAVEX.EFClanJoin.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid = res.clanGid;
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name = res.name;
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = res.grade;

        if (res.grade == 3)
        {
            Singleton<GameManager>.instance.ChatManager.ConnectChannel(true);
            Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_CREATE_PANEL);
            Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_MAIN_PANEL);
            Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
        }
        else
        {
            ShowPanel();
        }
    }

    void ClanOutAck(string data)
    {
        // The reply body is not read: the joined clan is reset, both guild pages are removed from
        // the stack, and the create panel is shown.
        Singleton<GameManager>.instance.NetdataManager.ResetJoinClan();
        Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_MAIN_PANEL);
        Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_CREATE_PANEL);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_CREATE_PANEL);
    }

    void SetClanNoticeAck(string data)
    {

    }
    #endregion

    // 길드 찾기 버튼 선택
    public void SelectFind()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
    }

    public void SelectGuildDungeon()
    {
        // Checks the account level against GUILD_DUNGEON_LEVEL_LIMIT. For example, with a limit of
        // 20, a level-19 account gets a popup showing "20", while a level-20 account opens the
        // dungeon map.
        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <
            TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Dungeon_Need_Levelup",
                new object[]{TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0")});

            return;
        }

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
    }

    public void SelectGuildBettle()
    {
    }
}
