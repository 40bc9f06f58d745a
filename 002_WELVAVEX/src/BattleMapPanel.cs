using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMapPanel : BasePanel
{
    // 좌우 배경 텍스처
    public UITexture LeftBgSprite;
    public UITexture RightBgSprite;

    // 스크롤뷰
    public UIScrollView ScrollView;

    // 드래그 할 스크롤뷰
    public UIDragScrollView DragObj;

    // 버튼들
    public GameObject[] ArrButton;

    // 좌측 New 프레임
    public GameObject LeftAddObj;

    // 우측 New 프레임
    public GameObject RightAddObj;

    // 길안내 화살표 표시 오브젝트
    public GameObject GuideArrowRoot;

    // 길안내 체크를 위해 시간 체크
    private float GuideCheckStartTime;

    // 업데이트 완료 시간 체크용
    private float LastUpdateTime;

    // 현재 버튼 표시에 들어온 New 체크 오브젝트 리스트
    private List<Transform> IsInNewObjCheckList = new List<Transform>();

	// 숨김 완료되었나
	private bool HideAction = false;

    // 리스트 내에 들어옴 Check
    void Update()
    {
        // Runs at most once every 0.1 seconds, so the child lookups and the corner checks below do
        // not run every frame.
        if (Time.time - LastUpdateTime > 0.1f && ArrButton != null && ArrButton.Length > 0)
        {
            LastUpdateTime = Time.time;

            // The list is rebuilt on each pass because "NewObject" children come and go as rewards
            // change.
            IsInNewObjCheckList.Clear();

            for (int i = 0; i < ArrButton.Length; i++)
            {
                // Only buttons that currently carry a "NewObject" child count toward the side
                // hints. Hidden buttons are included too, since their activity is not checked
                // here.
                if (ArrButton[i].transform.FindChild("NewObject") != null)
                {
                    IsInNewObjCheckList.Add(ArrButton[i].transform.FindChild("NewObject").transform);
                }
            }

            // When no button has a new flag, both hints keep whatever state the last pass gave
            // them.
            if (IsInNewObjCheckList.Count > 0)
            {
                // Both hints are reset first, so each one stays lit only while at least one
                // flagged button lies beyond that edge.
                LeftAddObj.SetActive(false);
                RightAddObj.SetActive(false);

                // NGUI panel world corners run bottom-left, top-left, top-right, bottom-right.
                // That makes [0].x the left clip edge and [2].x the right one.
                Vector3[] corners = ScrollView.panel.worldCorners;

                for (int i = 0; i < IsInNewObjCheckList.Count; i++)
                {
                    // A flag left of the visible area lights the left hint. A flag right of it
                    // lights the right hint. Both can be on at once.
                    if (IsInNewObjCheckList[i].position.x < corners[0].x)
                    {
                        LeftAddObj.SetActive(true);
                    }

                    if (IsInNewObjCheckList[i].position.x > corners[2].x)
                    {
                        RightAddObj.SetActive(true);
                    }
                }
            }

            // 친구보스 체크
            CheckFriendBossNewLabel();
        }

        //================================================================//
        // 길안내 유저 캐릭에 보여질 곳이면 일정 시간마다 길안내 처리

        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL_2").Value &&           // 길안내 제한 레벨 이하의 캐릭

            (Time.time - GuideCheckStartTime) > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value &&                                             // 길안내 체크 시간이 지남

            Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null &&                                                                  // 엔딩 패널이 안켜저 있음

            Singleton<GameManager>.instance.UIManager.GetPopupPanel() == null &&                                                                        // Popup 패널이 안켜져 있음

            Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL, UI_PANEL.STAGE_MAP_ENTER_PAENL) == null &&                  // 서브 패널이 안켜져 있음

           !GuideArrowRoot.activeSelf)                                                                                                                  // 길안내 패널이 안켜저 있음
        {
            // Activating the root first makes the !activeSelf condition fail on later frames, so
            // ShowGuideArrow is called only once until something deactivates the root again.
            GuideArrowRoot.SetActive(true);

            // This is shown only to accounts at or below GUIDE_LIMIT_LEVEL_2, after
            // GUIDE_SHOW_TIME seconds with no ending, popup or listed sub panel open.
            Singleton<GameManager>.instance.UIManager.ShowGuideArrow(GuideArrowRoot.transform, transform);
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="panel"></param>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // 버튼 이벤트 셋팅
        for (int i = 0; i < ArrButton.Length; i++)
        {
            // Press, drag and wheel events are forwarded to DragObj, so the row still scrolls when
            // a gesture starts on a button.
            UIEventListener.Get(ArrButton[i]).onPress = ObjPress;
            UIEventListener.Get(ArrButton[i]).onDrag = ObjDrag;
            UIEventListener.Get(ArrButton[i]).onScroll = ObjScroll;
        }

        // 어드벤쳐
        UIEventListener.Get(ArrButton[0]).onClick = SelectAdventure;

        // 퇴마사
        UIEventListener.Get(ArrButton[1]).onClick = SelectImmortal;

        // 친구보스
        UIEventListener.Get(ArrButton[2]).onClick = SelectFriend;

        // 요괴성
        UIEventListener.Get(ArrButton[3]).onClick = SelectClanDungeon;

        // 영웅의 탑
        UIEventListener.Get(ArrButton[4]).onClick = SelectHeroesTower;

        // PVP
        UIEventListener.Get(ArrButton[5]).onClick = SelectPVP;

        // 용사들의 탑
        UIEventListener.Get(ArrButton[6]).onClick = SelectHeroesBattle;

        // 소탕전
        UIEventListener.Get(ArrButton[7]).onClick = SelectWeekly;

        // 보석의 숲
        UIEventListener.Get(ArrButton[8]).onClick = SelectJewel;

        // 도깨비 소환지
        UIEventListener.Get(ArrButton[9]).onClick = SelectSpiritSanctum;

        // 마도의탑
        UIEventListener.Get(ArrButton[10]).onClick = SelectMultiPVP;

        // 버튼 활성화
        for (int i = 0; i < ArrButton.Length; i++)
		{
			// Visibility is set before the lock and label passes, which read the same content
			// state.
			ArrButton[i].gameObject.SetActive(IsActiveBtn(i));
		}

        // 버튼 잠금 처리
        CheckEnterAbleBtn();

		// 버튼 Label 처리
		CheckNewLabelBtn();

        // 친구보스 입장가능 끗
        if (IsFriendBossEnter() == true)
        {
            // A request goes out only when the friend boss list is not cached yet. Otherwise the
            // cached list is used right away.
            FriendBossListReq();
        }

        // 리스트에서 특정 버튼의 위치로 이동
        if (data != null && data.relayValue != null)
        {
            // relayValue is cast straight to a BTN_TYPE index, so it must be a boxed int between 0
            // and 10.
            SetFocus((int)data.relayValue);
        }

        // 길안내 중복 처리 방지용 로직
        GuideCheckStartTime = Time.time;
        // The guide timer restarts and the arrow hides each time the panel opens, so a fresh delay
        // passes before the arrow appears.
        GuideArrowRoot.SetActive(false);

        // 패널이 열릴때 정보를 받아서.. 길안내 체크를 해주자
        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
	}

    /// <summary>
    /// This runs whenever any panel is shown. It restarts the guide delay, so the arrow waits for
    /// the screen to settle again.
    /// </summary>
    private void OnShowPanel(BasePanel.PANEL_TYPE pType)
    {
		// The handler can still fire after destruction until it is unsubscribed, and bDestroy
		// keeps it from touching GuideArrowRoot then.
		if(!bDestroy)
		{
        	GuideCheckStartTime = Time.time;
        	GuideArrowRoot.SetActive(false);
		}
    }

	/// <summary>
	/// 버튼 잠금 체크
	/// </summary>
	void CheckEnterAbleBtn()
	{
		for (int i = 0; i < ArrButton.Length; i++)
		{
            // Locked buttons stay visible at 60% label alpha with a lock icon. Each button must
            // have "Label" and "LockIcon" children.
            ArrButton[i].transform.FindChild("Label").GetComponent<UILabel>().alpha = (IsAbleBtn(i) == true) ? 1.0f : 0.6f;
            ArrButton[i].transform.FindChild("LockIcon").gameObject.SetActive(!IsAbleBtn(i));
		}
	}

	/// <summary>
	/// 카운트 레이블 체크
	/// </summary>
	void CheckNewLabelBtn()
	{
		for (int i = 0; i < ArrButton.Length; i++)
		{
            // The friend boss button at index 2 is skipped here. Its flag is handled by
            // CheckFriendBossNewLabel on every Update pass and after the list response.
            bool isNew = false;

            // 친구보스는 파티(Show_Party_Panel) 패널안에서 AddNewObj를 하므로 스킵한다
            if (i == 2)
                continue;

            isNew = IsNewLabel(i);

            if (isNew == true)
            {
                // The values 0.8, -70 and 30 match those used for the friend boss flag, so every
                // badge looks the same.
                Singleton<GameManager>.instance.UIManager.AddNewObj(ArrButton[i], 0.8f, -70.0f, 30.0f);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(ArrButton[i]);
            }
		}
	}

    /// <summary>
    /// NEW 라벨 체크
    /// </summary>
    /// <param name="btnType"></param>

    private bool IsNewLabel(int btnType)
    {
        // A locked or hidden mode never shows a new flag, whatever its reward state.
        if (IsAbleBtn(btnType) == false)
            return false;

        switch (btnType)
        {
            case BTN_TYPE.HEROES_TOWER:     // 영웅의 탑
                return Util.CheckTowerNewLabel();
            case BTN_TYPE.PVP:              // PVP
                return CheckPVPNewLabel();
            case BTN_TYPE.MULTI_PVP:        // 마도의 탑
                return CheckMultiPVPNewLabel();
            case BTN_TYPE.GUILD:            // 요괴성
                return CheckGuildNewLabel();
            case BTN_TYPE.JEWEL:            // 보석의 숲
                return Util.CheckForestNewLabel();
            case BTN_TYPE.SPIRIT_SANCTUM:   // 도깨비 소환지
                return Util.CheckSpiritSanctumNewLabel();  
        }

        // Modes without a case here, such as adventure, immortal and weekly, never get a flag.
        return false;
    }

    /// <summary>
    /// 해당 컨텐츠 버튼 진입가능여부 체크 (잠금 해제 조건)
    /// </summary>
    /// <returns></returns>
    public static bool IsAbleBtn(int btnType)
    {
        // A hidden button is always treated as locked.
        if (IsActiveBtn(btnType) == false)
            return false;

        switch (btnType)
        {
            case BTN_TYPE.ADVNETURE:        // 어드벤쳐
                return true;
            case BTN_TYPE.IMMORTAL:         // 퇴마사
                return ContentOpenManager.IsUseableContennt(ContentType.IMMORTAL_TEMPLE_STAGE, false);
            case BTN_TYPE.GUILD:            // 요괴성
                return IsGuildDungeonEnter();
            case BTN_TYPE.FRIEND:           // 친구보스
                return IsFriendBossEnter();
            case BTN_TYPE.HEROES_TOWER:     // 영웅의 탑
                return ContentOpenManager.IsUseableContennt(ContentType.TOWER, false);
            case BTN_TYPE.PVP:              // PVP
                return ContentOpenManager.IsUseableContennt(ContentType.CHALLENGE, false);
            case BTN_TYPE.TRAINNING_TICKET: // 용사들의 탑
                return ContentOpenManager.IsUseableContennt(ContentType.HEROS_BATTLE, false);
            case BTN_TYPE.WEEKLY:           // 소탕전
                return ContentOpenManager.IsUseableContennt(ContentType.WEEKLY, false);
            case BTN_TYPE.JEWEL:            // 보석의 숲
                return ContentOpenManager.IsUseableContennt(ContentType.JEWEL, false);
            case BTN_TYPE.SPIRIT_SANCTUM:   // 도깨비 소환지
                return ContentOpenManager.IsUseableContennt(ContentType.SPIRIT_SANCTUM, false);
            case BTN_TYPE.MULTI_PVP:        // 마도의 탑
                return ContentOpenManager.IsUseableContennt(ContentType.ARENA, false);
            default:
                // Indices outside 0 to 10 are reported as locked.
                return false;
        }
    }

    /// <summary>
    /// 해당 컨텐츠 버튼 활성화 여부 체크 (컨텐츠 오픈 조건)
    /// </summary>
    /// <returns>True : 표시, False : 숨김 (버튼이 배치 되어있는 화면에서만 체크된다)</returns>
    public static bool IsActiveBtn(int btnType)
    {
        // Friend boss and guild have no case, so they always fall to the default and stay visible.
        // Only their lock state changes.
        switch (btnType)
        {
            case BTN_TYPE.ADVNETURE:        // 어드벤쳐
                return true;

            case BTN_TYPE.IMMORTAL:         // 퇴마사
                return ContentOpenManager.IsActiveContennt(ContentType.IMMORTAL_TEMPLE_STAGE);

            case BTN_TYPE.HEROES_TOWER:     // 영웅의 탑
                return ContentOpenManager.IsActiveContennt(ContentType.TOWER);

            case BTN_TYPE.PVP:              // PVP
                return ContentOpenManager.IsActiveContennt(ContentType.CHALLENGE);

            case BTN_TYPE.TRAINNING_TICKET: // 용사들의 탑
                return ContentOpenManager.IsActiveContennt(ContentType.HEROS_BATTLE);

            case BTN_TYPE.WEEKLY:           // 소탕전
                return ContentOpenManager.IsActiveContennt(ContentType.WEEKLY);

            case BTN_TYPE.JEWEL:            // 보석의 숲
                return ContentOpenManager.IsActiveContennt(ContentType.JEWEL);

            case BTN_TYPE.SPIRIT_SANCTUM:   // 도깨비 소환지
                return ContentOpenManager.IsActiveContennt(ContentType.SPIRIT_SANCTUM);
           
            case BTN_TYPE.MULTI_PVP:        // 마도의 탑
                return ContentOpenManager.IsActiveContennt(ContentType.ARENA);

            default:
                return true;
        }        
    }

    #region ################# 버튼 On #################
    /// <summary>
    /// 어드벤쳐 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectAdventure(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_PANEL);
    }

    /// <summary>
    /// 퇴마사 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectImmortal(GameObject go)
    {
        // The click handlers pass true where the static checks pass false. Apart from that flag,
        // the gate matches IsAbleBtn.
        if (ContentOpenManager.IsUseableContennt(ContentType.IMMORTAL_TEMPLE_STAGE, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL);
    }

    /// <summary>
    /// 친구보스 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectFriend(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.FRIEND_BOSS, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL);
    }

    /// <summary>
    /// 요괴성 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectClanDungeon(GameObject go)
    {
        if (IsGuildDungeonEnter() == false)
        {
            // A player who meets the level limit but cannot enter is shown the guild message.
            // Below the limit, the level-up message shows the limit formatted with no decimals.
            if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Guild", null, null, null);
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Dungeon_Need_Levelup", new object[] { TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0") }, null, null);
            }

            return;
        }

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
    }

    /// <summary>
    /// 영웅의 탑
    /// </summary>
    /// <param name="go"></param>
    private void SelectHeroesTower(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.TOWER, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_MAP_PANEL);
    }

    /// <summary>
    /// PVP 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectPVP(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.CHALLENGE, true) == false)
            return;

        PVPBattleListPanel.pvpBattleList = null;
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL);
    }

    /// <summary>
    /// 연습모드 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectHeroesBattle(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.HEROS_BATTLE, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_BATTLE_MAIN_PANEL);
    }

    /// <summary>
    /// 소탕전 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectWeekly(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.WEEKLY, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL);
    }

    /// <summary>
    /// 보석의 숲 버튼
    /// </summary>
    /// <param name="go"></param>
    private void SelectJewel(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.JEWEL, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL);
    }

    /// <summary>
    /// 도깨비 소환지
    /// </summary>
    /// <param name="go"></param>
    private void SelectSpiritSanctum(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.SPIRIT_SANCTUM, true) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
    }

    /// <summary>
    /// 마도의 탑
    /// </summary>
    /// <param name="go"></param>
    private void SelectMultiPVP(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(ContentType.ARENA, true) == false)
            return;

        MultiPVPBattleListPanel.MultiPVPData = null;
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
    }

    #endregion

    #region ################# 친구보스 #################

    /// <summary>
    /// 친구보스 입장 가능 여부 체크
    /// </summary>
    /// <returns></returns>
    public static bool IsFriendBossEnter()
    {
        bool ret = ContentOpenManager.IsUseableContennt(ContentType.FRIEND_BOSS, false);

        return ret;
    }

    /// <summary>
    /// 친구보스 정보 요청
    /// </summary>
    private void FriendBossListReq()
    {
        // A null list means it has not been fetched yet, and the response caches it in
        // GamedataManager.
        if (Singleton<GameManager>.instance.GamedataManager.GetFriendBossList() == null)
        {
            WELVAVEX.EFFriendBossList.Req req = new WELVAVEX.EFFriendBossList.Req();
            req.SetCallBack(FriendBossListAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else
        {
            CheckFriendBossNewLabel();
        }
    }

    /// <summary>
    /// 친구보스 정보 응답
    /// </summary>
    /// <param name="data"></param>
    private void FriendBossListAck(string data)
    {
        var ack =NJson.Decode<WELVAVEX.EFFriendBossList.Ack>(data);

        Singleton<GameManager>.instance.GamedataManager.SetFriendBossList(ack);

        CheckFriendBossNewLabel();
    }
	
	/// <summary>
	/// 친구보스 new 라벨 체크
	/// </summary>
	private void CheckFriendBossNewLabel()
	{
		// 친구보스 new 라벨
		var isNew = Singleton<GameManager>.instance.GamedataManager.IsFriendBossNewLabel();
		if(isNew == true)
		{
			// ArrButton must hold at least 3 entries, because index 2 is used directly.
			Singleton<GameManager>.instance.UIManager.AddNewObj(ArrButton[BTN_TYPE.FRIEND], 0.8f, -70.0f, 30.0f);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(ArrButton[BTN_TYPE.FRIEND]);
		}
	}

    #endregion

    /// <summary>
    /// PVP New 라벨 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckPVPNewLabel()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 마도의 탑 New 라벨 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckMultiPVPNewLabel()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().rewards > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 요괴성 New 라벨 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckGuildNewLabel()
    {
        // A guildNewLabel value of 2 turns the guild flag off entirely.
        if (Singleton<GameManager>.instance.UIManager.guildNewLabel == 2)
            return false;
        // A gid of 0 means the player is in no clan. Grade 9 members never get the flag.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
            return false;
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 9)
            return false;
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage() == null)
            return false;

        foreach (WELVAVEX.EFClanDungeonList.Ack.Stage stage in Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.Values)
        {
            if (stage.state == 1)
            {
                // The flag shows if any stage in state 1 still has joins left. For example, with
                // GUILD_DUNGEON_JOIN_COUNT at 3, joinNum 2 leaves 1 and lights the flag, while
                // joinNum 3 leaves 0 and does not.
                if (TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - stage.joinNum > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // 요괴성 입장 조건 체크
    private static bool IsGuildDungeonEnter()
    {
        // Entry needs a clan, a grade from 1 to 3, and an account level at or above
        // GUILD_DUNGEON_LEVEL_LIMIT.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 &&
                Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && 
                Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3 &&
                Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
            return true;

        return false;
    }

    #region ################# 스크롤 이벤트 #################

    /// <summary>
    /// 버튼의 Press 체크
    /// </summary>
    /// <param name="GO"></param>
    /// <param name="pressed">true : 버튼 눌림 , false : 버튼 떼짐</param>
    private void ObjPress(GameObject GO, bool pressed)
    {
        // 버튼에 터치 했을때 스크롤 중지 처리
        DragObj.gameObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 버튼의 Drag 체크
    /// </summary>
    /// <param name="GO"></param>
    /// <param name="delta"></param>
    private void ObjDrag(GameObject GO, Vector2 delta)
    {
        // 버튼에서 Drag 했을때 스크롤 처리
        DragObj.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 버튼에서 마우스 휠 체크
    /// </summary>
    /// <param name="GO"></param>
    /// <param name="delta"></param>
    private void ObjScroll(GameObject GO, float delta)
    {
        // 버튼 위에서 마우스 휠을 돌렸을때 스크롤 처리
        DragObj.gameObject.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
    }

    #endregion

    #region ################# 스크롤 위치 셋팅 #################
    /// <summary>
    /// 해당 버튼의 위치로 스크롤 뷰가 이동함
    /// </summary>
    /// <param name="BattleMapBtnType"></param>
    public void SetFocus(int BattleMapBtnType)
    {
        // The counter tracks focus coroutines that are still pending. OnShowAnimationEnd fires
        // only after the last one finishes.
        ShowAnimationCount++;

        StartCoroutine(WaitFrameFocus(BattleMapBtnType));
    }


    /// <summary>
    /// 1프레임 돌고 난 후 SetDragAmount를 하여 화면이 보여진 후 초기 포커스가 적용되게 함
    /// </summary>
    /// <param name="BattleMapBtnType"></param>
    /// <returns></returns>
    private IEnumerator WaitFrameFocus(int BattleMapBtnType)
    {
        // Two end-of-frame waits let NGUI lay out the panel and the scroll bounds before the drag
        // amount is set.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        var back = LeftBgSprite.localSize;
        // For example, with both backgrounds 1000 wide, fullWidth is 1996. A button at local x 498
        // gives a position of 1496 and a ratio of about 0.75.
        var fullWidth = back.x + RightBgSprite.localSize.x - 4;    
        var curBtnWidthPos = ArrButton[BattleMapBtnType].transform.localPosition.x + LeftBgSprite.localSize.x - 2;            

        // Lerp clamps its t value to between 0 and 1, so the amount stays between -0.5 and 1.5.
        // The 0.75 ratio above maps to about 1.0.
        var amountX = Mathf.Lerp(-0.5f, 1.5f, curBtnWidthPos / fullWidth);

        ScrollView.SetDragAmount(amountX, 0, false);
        ShowAnimationCount--;

        if (ShowAnimationCount <= 0 && OnShowAnimationEnd != null)
        {
            OnShowAnimationEnd();
            // The callback is cleared so it runs only once per batch of focus requests.
            OnShowAnimationEnd = null;
        }
    }
    #endregion

    /// <summary>
    /// 소멸자에서 이벤트 끊음
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

		// HideAction makes sure the handler is removed only once, whether Hide or Destroy comes
		// first. HasReferences skips the removal when the GameManager singleton is already gone.
		if(HideAction == false && Singleton<GameManager>.HasReferences())
		{
            HideAction = true;

        	Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
		}
    }

    /// <summary>
    /// 숨김 함수
    /// </summary>
    public override void Hide()
    {
        base.Hide();

		if(HideAction == false)
		{
			HideAction = true;

        	Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
		}
    }

    /// <summary>
    /// These values are the fixed positions in ArrButton that Init wires by hand. MAX is the
    /// expected array length.
    /// </summary>
    public struct BTN_TYPE
    {
        public const int ADVNETURE = 0;
        public const int IMMORTAL = 1;
        public const int FRIEND = 2;
        public const int GUILD = 3;
        public const int HEROES_TOWER = 4;
        public const int PVP = 5;
        public const int TRAINNING_TICKET = 6;
        public const int WEEKLY = 7;
        public const int JEWEL = 8;
        public const int SPIRIT_SANCTUM = 9;
        public const int MULTI_PVP = 10;
        public const int MAX = 11;
    }
}
