/*
 * Runs a forest screen where one tree is placed per table row, gained jewels fly from a tree into
 * a sliding list, and a mileage reward can be claimed. Init resets the UI, loads the tree table
 * and sends the tree info request, and the callback stores the server data and spawns a tree item
 * per root slot, handing each item this panel. StartGainAnimation, called with a 1-based tree
 * index, spawns effect items and chains timers: when the rise ends, ToEndPos runs, and when the
 * flight ends, AddJewelInfo runs. AddJewelInfo puts the jewel at the front of GainJewelInfoList
 * and refreshes the wrap content. Each inventory count refresh, including the one on the event
 * registered in Start, also redraws the mileage group.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class JewelForestPanel : BasePanel {
    public GameObject[] JewelTreeRootArray;
    public GameObject CommonJewelTreeItem;

    /// <summary>
    /// Filled in Init from the table. The callback pairs entry i with root i, so the table order
    /// decides which tree sits in which slot.
    /// </summary>
    private RowDataContainer.JewelTree.DataSegment[] JewelTreeDataList;

    public GameObject GainScrollGroup;
    public UIScrollView ScrollView;
    public EFUIWrapContent WrapContent;
    /// <summary>
    /// Newest first: index 0 is the latest gain, and OnInitializeItem reads rows from it by
    /// realIndex.
    /// </summary>
    private List<WELVAVEX.Jewel> GainJewelInfoList = new List<WELVAVEX.Jewel>();
    public GameObject CommonJewelSimplePrefab;

    public GameObject JewelInvenButton;
    public GameObject OKButton;
    public GameObject GainEffEndRoot;
    public GameObject CommonJewelTreeGainEffItem;

    public GameObject SparkBg;          
    public GameObject SparkRect;

    public GameObject GuildSkillInfoGroup;
    public UILabel GuildSkillInfoLabel;

    public GameObject RareJewelGainGroup;

    public GameObject NpcRoot;
    public GameObject NpcPref;
    GameObject NpcObj;

    public UILabel MileageCountLabel;
    public UIProgressBar MileageBar;
    public GameObject MileageReceiveButton;
    public GameObject MileageHelpButton;

    /// <summary>
    /// Z offset added to both the rise target and the end position of every gain effect.
    /// </summary>
    float zDepthEff = -600;
    
    public override void Init(UI_PANEL panel, BaseUIRelayData data) {
        base.Init(panel, data);

        SetGuildSkillInfo();
        ShineJewelGainInfoHide();
        // Cleared before any server reply, so a re-initialised panel starts with an empty gain
        // list.
        GainJewelInfoList.Clear();

        JewelTreeDataList = TableManager.GetJewelTreeArray();

        // Parks the gain group at hidden x = -236. GainScrollGroupShow only slides it in while x <
        // -230, so this position lets the first gain reveal it.
        GainScrollGroup.transform.localPosition = Variable.GetVector3(-236, -29, -950 );

        UIEventListener.Get(OKButton).onClick = OkClick;

        UIEventListener.Get(JewelInvenButton).onClick = (go)=>
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, InvenPanel.InvenType.JEWEL));
        };

        // Puts the effect root 50 depth steps above this panel, and NGUI draws higher depths on
        // top.
        GainEffEndRoot.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 50;

        // Trees are only built in JewelTreeInfoListCallback, so the roots stay empty until the
        // reply arrives.
        WELVAVEX.EFJewelTreeInfo.Req req = new WELVAVEX.EFJewelTreeInfo.Req();
        req.SetCallBack(JewelTreeInfoListCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

        SetNpc();
        SetMileageGroup();
    }

    /// <summary> 마일리지 보상</summary>
    void SetMileageGroup() {
        // The maximum is read as a table value and cast to int. It is both the label's right side
        // and the bar's denominator.
        int mileageMax = (int)TableManager.GetFixCByParameter("JEWEL_TREE_MILEAGE_MAX").Value;
        
        // When mileage is claimable, the button is enabled and the bar is full. Otherwise the
        // button is disabled and the bar shows the ratio, e.g. 30 of 100 gives 0.3.
        if (Singleton<GameManager>.instance.NetdataManager.IsGainJewelTreeMileage()) {

            MileageReceiveButton.GetComponent<Collider>().enabled = true;
            MileageReceiveButton.GetComponent<UIButton>().EnableColor(true);

            MileageCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeMileage().ToString() + " / " + mileageMax.ToString();
            MileageBar.value = 1.0f;
        } else {
            MileageReceiveButton.GetComponent<Collider>().enabled = false;
            MileageReceiveButton.GetComponent<UIButton>().EnableColor(false);
            MileageCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeMileage().ToString() + " / " + mileageMax.ToString();
            // Dividing by a float keeps the fraction; 30 / 100 in integers would give 0.
            MileageBar.value = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeMileage() / (float)mileageMax;
        }

        // Assigning onClick replaces the handler, so the repeated calls from UpdateJewelInvenCount
        // never stack handlers.
        UIEventListener.Get(MileageReceiveButton).onClick = MileageRecieveClick;
        UIEventListener.Get(MileageHelpButton).onClick = MileageHelpClick;
        
    }

    /// <summary>
    /// Npc 세팅
    /// </summary>
    void SetNpc() {

            // Removes the previous NPC instance before adding a new one, so a second Init leaves a
            // single NPC, which then gets the "Start" trigger.
            Util.RemoveAllChild(NpcRoot, false);
            NpcObj = NGUITools.AddChild(NpcRoot, NpcPref);
        NpcObj.GetComponent<Animator>().SetTrigger("Start");
    }

    void SetGuildSkillInfo() {
        // Hidden by default. It is shown only with a joined clan, a buff row for its level, and a
        // positive duration or rate.
        GuildSkillInfoGroup.SetActive(false);
        if(Singleton<GameManager>.instance.NetdataManager.IsJoinClan()) {

            int guildLevel = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level;
            RowDataContainer.Guild_Buff.DataSegment GuildBuffInfo =
                TableManager.GetGuildBuffByGuildLevel( guildLevel );

            if( GuildBuffInfo != null ) {
                int duration = 0;
                float rate = 0f;

                // Guild_Skill_4 is rounded to whole seconds for the time text. Guild_Skill_5 is
                // shown as a percent, e.g. 0.125 becomes "12.5".
                duration = Mathf.RoundToInt(GuildBuffInfo.Guild_Skill_4);
                rate = GuildBuffInfo.Guild_Skill_5;

                if ((duration > 0) || (rate > 0)) {
                    GuildSkillInfoGroup.SetActive(true);
                    string GuildSkillInfoString = string.Empty;

                    GuildSkillInfoString += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_21", false), Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level.ToString()) + "[-]" + "\n";

                    // A zero duration shows a fixed line instead of a formatted time.
                    if (duration > 0) {
                        GuildSkillInfoString += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_24", false), Util.ParseRemainTime(System.TimeSpan.FromSeconds(duration), Util.REMAINTIME_LIMIT.LIMIT_SECOND)) + "[-]" + "\n"; ;
                    } else {
                        GuildSkillInfoString += "[FFFF3C]" + TableManager.ParseUICode("Jewel_Forest_UI_16") + "[-]" + "\n"; ;
                    }

                    if (rate > 0)
                        GuildSkillInfoString += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_20", false), (rate * 100.0f).ToString("0.0")) + "[-]" + "\n"; ;

                    //마지막 줄바꿈 제거
                    GuildSkillInfoString = GuildSkillInfoString.Remove(GuildSkillInfoString.Length - 1, 1);

                    GuildSkillInfoLabel.text = GuildSkillInfoString;
                }
            }
        }
    }

    void JewelTreeInfoListCallback(string data)
    {
        // Every tree entry from the reply is stored before the tree items are created below.
        WELVAVEX.EFJewelTreeInfo.Ack ack = NJson.Decode<WELVAVEX.EFJewelTreeInfo.Ack>(data);

        foreach (JewelTree info in ack.items.Values) {
            Singleton<GameManager>.instance.NetdataManager.SetJewelTreeInfo(info);
        }
        
        // Bounded by both arrays. With 4 roots and 6 rows, only 4 trees are made.
        for (int i = 0; i < JewelTreeRootArray.Length && i < JewelTreeDataList.Length; i++ )
        {
            Common_JewelTreeItem tree = NGUITools.AddChild(JewelTreeRootArray[i], CommonJewelTreeItem).GetComponent<Common_JewelTreeItem>();
            // Passes the table row's Index, not the loop counter.
            tree.SetJewelTreeItem((int) JewelTreeDataList[i].Index, this);
        }

        UpdateJewelInvenCount();

        //보석나무 - 푸쉬 설정
        LDNotiManager.SetLocalPushJewelTree();
    }


    public override void Start() {
        base.Start();

        // Registered here and removed in OnDestroy, so no callback reaches a destroyed panel.
        EventListener.RegistEvent(UpdateJewelInvenCount);
    }

    public override void OnDestroy() {
        base.OnDestroy();
        EventListener.RemoveEvent(UpdateJewelInvenCount);
    }

    /// <summary>
    /// InsertRange keeps the array's order at the front: inserting [a, b] before [c] gives [a, b,
    /// c]. Unlike AddJewelInfo, it plays no spark or sound.
    /// </summary>
    public void AddJewelInfoList( Jewel[] JewelInfoArray) {

        GainJewelInfoList.InsertRange(0, JewelInfoArray);

        // Five recycled rows are created on first use only. The wrap content reuses them for any
        // list length.
        if (WrapContent.transform.childCount <= 0) {
            for (int i = 0; i < 5; i++) {
                NGUITools.AddChild(WrapContent.gameObject, CommonJewelSimplePrefab);
            }

            WrapContent.SortBasedOnScrollMovement();
        }

        WrapContent.onInitializeItem = OnInitializeItem;
        // The index range follows the list length, then the refresh calls redraw the rows so row 0
        // shows the newest jewel.
        WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
        WrapContent.UpdateChildren();
        WrapContent.ResetClipping();
        WrapContent.WrapContent();

        UpdateJewelInvenCount();

        
    }


    /// <summary>
    /// Single-jewel insert, called by the ToEndPos timer for each arriving effect and by the
    /// mileage reward callback. Each call restarts the spark tweens from their beginning and plays
    /// a sound.
    /// </summary>
    public void AddJewelInfo(Jewel JewelInfo) {

        GainJewelInfoList.Insert(0, JewelInfo);

        if (WrapContent.transform.childCount <= 0) {
            for (int i = 0; i < 5; i++) {
                NGUITools.AddChild(WrapContent.gameObject, CommonJewelSimplePrefab);
            }

            WrapContent.SortBasedOnScrollMovement();
        }

        WrapContent.onInitializeItem = OnInitializeItem;
        WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
        WrapContent.UpdateChildren();
        WrapContent.ResetClipping();
        WrapContent.WrapContent();

        UpdateJewelInvenCount();

        foreach (UITweener tweener in SparkBg.GetComponents<UITweener>()) {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        foreach (UITweener tweener in SparkRect.GetComponents<UITweener>()) {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }


        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)LDUISoundEnums.LDEter_Get_Change]);
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        // Mathf.Abs maps a negative realIndex, e.g. -2, to entry 2. Rows past the end of the list
        // are deactivated.
        if (GainJewelInfoList.Count > Mathf.Abs(realIndex)) {
            go.SetActive(true);
            go.GetComponent<Common_JewelSimple>().SetData(GainJewelInfoList[Mathf.Abs(realIndex)]);
        } else {
            go.SetActive(false);
        }

        
    }

    public override void Hide() {
        base.Hide();

        // Deactivates every tree root and the NPC root.
        for (int i = 0; i < JewelTreeRootArray.Length; i++ ) {
            JewelTreeRootArray[i].SetActive(false);
        }

        NpcRoot.SetActive(false);
    }

    void GainScrollGroupShow() {
        // x < -230 means the group is parked at -236. It then slides to x 203 over 0.6 s and the
        // list is emptied. While it is shown, or while a hide tween is still above -230, the call
        // does nothing, so gains keep adding up.
        if (GainScrollGroup.transform.localPosition.x < -230) {
            GainScrollGroup.transform.localPosition = Variable.GetVector3(-236, -29, -950);
            TweenPosition tp = TweenPosition.Begin(GainScrollGroup, 0.6f, Variable.GetVector3(203, -29, -950));
            tp.from = Variable.GetVector3(-236, -29, -950);
            GainJewelInfoList.Clear();
            WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
            WrapContent.UpdateChildren();
            WrapContent.ResetClipping();
            WrapContent.WrapContent();

        }
        
    }

    /// <summary>
    /// JewelTreeIndex is 1-based: index 1 uses JewelTreeRootArray[0].
    /// </summary>
    public void StartGainAnimation( int JewelTreeIndex, Jewel[] JewelInfoArray ) {
        GainScrollGroupShow();
        
        Vector3 TreePosition = JewelTreeRootArray[JewelTreeIndex - 1].transform.position;
        Vector3 GainEffEndRootPosition = GainEffEndRoot.transform.position;

        //보석 나무 재화 터지는 애니메이
        UIDirectionManager.ShowGetGoldEnergyEff(gameObject, JewelTreeRootArray[ JewelTreeIndex - 1 ].transform.localPosition.x, JewelTreeRootArray[ JewelTreeIndex - 1 ].transform.localPosition.y, -700);

        // count starts at 1 for the first jewel, so three jewels start after 0.45, 0.9 and 1.35 s.
        int count = 0;
        foreach (var JewelInfo in JewelInfoArray) {
            count++;

            GameObject eff = NGUITools.AddChild(GainEffEndRoot, CommonJewelTreeGainEffItem);
            eff.GetComponent<ExtraObjectScript>().data = JewelInfo;

            //시간차를 두고 효과
            float timeDelay = count * 0.45f;
            eff.transform.position = JewelTreeRootArray[0].transform.parent.position;

            #region 보석 이펙트 커지는 이펙트

            // Grows from zero to a random 1.6–2.0 scale in 0.1 s, once its delay has passed.
            eff.transform.localScale = Vector3.zero;

            float timeSec_Jewel_forest_scale = 0.1f;
            float BiggistScaleRate = Random.Range(1.6f, 2.0f);
            TweenScale tweenScale = TweenScale.Begin(eff, timeSec_Jewel_forest_scale, Vector3.one * BiggistScaleRate);
            tweenScale.from = Vector3.zero;
            tweenScale.delay = timeDelay;

            #endregion

            #region 보석 이펙트 Upper로 움직임

            Vector3 PosUpEndOffset = Variable.GetVector3(Random.Range(-60, 60), Random.Range(-60, 60), zDepthEff);

            //원위치로 다시 돌아오라!!
            eff.transform.position = TreePosition;
            // Reading localPosition right after setting the world position converts the tree's
            // world position into the effect root's local space.
            Vector3 PosUpStartLocalPos = eff.transform.localPosition;

            //다시 이모션 시작할 위치로 가자!!
            eff.transform.position = GainEffEndRootPosition;
            // The same conversion gives the end root's own position in local space, pushed by
            // zDepthEff.
            Vector3 localEndPos = eff.transform.localPosition + Variable.GetVector3(0, 0, zDepthEff);

            eff.transform.localPosition = PosUpStartLocalPos;


            //위치로 업쓰로로로로로르르 올라가는 스토리 
            eff.transform.localPosition = PosUpStartLocalPos;

            float timeSec_Jewel_forest_up = timeSec_Jewel_forest_scale;

            //올라가는 위치
            Vector3 PosUpEndPos = PosUpStartLocalPos + Variable.GetVector3( Random.Range(-30, 40), Random.Range(30, 50), zDepthEff);

            eff.transform.localPosition = PosUpStartLocalPos;
            // Rises from the tree by a random x of -30..39 and y of 30..49 (the int Random.Range
            // excludes its maximum) over 0.1 s after the delay.
            TweenPosition tP = TweenPosition.Begin(eff, timeSec_Jewel_forest_up, PosUpEndPos);
            tP.from = PosUpStartLocalPos;
            tP.delay = timeDelay;

            // Fires when the rise tween ends (rise time plus delay). It returns early when
            // bDestroy is true.
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
                // 중도에 파괴돼 버린 오브젝트라면
                if( bDestroy == true)
                    return;
                    
                ToEndPos(eff, PosUpEndPos, localEndPos, BiggistScaleRate);
            }, "POSITION UP ANI", timeSec_Jewel_forest_up + timeDelay, false);

            #endregion
        }
    }

    void ToEndPos(GameObject eff, Vector3 StartPos, Vector3 EndPos, float StartScale) {

        // The int Random.Range gives 150..329. The lerp maps it to a follow time of 0.35–0.55 s,
        // e.g. 240 gives t = 0.5 and 0.45 s.
        float duration = Random.Range(150, 330);
        float GainEffectToStartFollowTime = Mathf.Lerp(0.35f, 0.55f, (duration - 150) / 180.0f);
        eff.transform.localPosition = StartPos;
        eff.GetComponent<Common_JewelTreeGainEff>().StartAni(StartPos, EndPos, GainEffectToStartFollowTime, duration);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
            if (bDestroy == true)
                return;

            //Destroy는 기존 방식과 동일하게 사용 한다
            AddJewelInfo(eff.GetComponent<ExtraObjectScript>().data as Jewel);
            // The jewel is read from the effect before the effect is destroyed.
            Destroy(eff);

        }, "ToEndPos", GainEffectToStartFollowTime, false);
    
    }

    private void OkClick(GameObject go) {
        // Slides the group back from 203 to -236 over 0.6 s. Once it lands below -230, the next
        // gain shows it again and clears the list.
        GainScrollGroup.transform.localPosition = Variable.GetVector3(203, -29, -950);
        TweenPosition tp = TweenPosition.Begin(GainScrollGroup, 0.6f, Variable.GetVector3(-236, -29, -950));
        tp.from = Variable.GetVector3(203, -29, -950);
        
    }

    private void UpdateJewelInvenCount() {
        int stashMax = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
        int invenSize = Singleton<GameManager>.instance.NetdataManager.GetAccJewelList().Count;
        // Finds the child named "CountLabel" under the button and shows size over limit, e.g. "37
        // / 200". The mileage group is redrawn after it.
        JewelInvenButton.transform.FindChild("CountLabel").GetComponent<UILabel>().text = invenSize.ToString() + " / " + stashMax.ToString();

        SetMileageGroup();
    }

    public void ShineJewelGainInfoHide() {
        // Returns the rare gain group to its tween's start position and unit scale, then hides it.
        RareJewelGainGroup.transform.localPosition = RareJewelGainGroup.GetComponent<TweenPosition>().from;
        RareJewelGainGroup.transform.localScale = Vector3.one;
        RareJewelGainGroup.SetActive(false);
    }

    void MileageRecieveClick(GameObject go) {
        // The reward request is only sent when CheckJewelEnoughStash(true, 0) passes.
        if (Util.CheckJewelEnoughStash(true, 0)) {

            WELVAVEX.EFJewelTreeMileageReward.Req req = new WELVAVEX.EFJewelTreeMileageReward.Req();
            req.SetCallBack(MileageRecieveCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
    }

    void MileageRecieveCallback(string data) {
        WELVAVEX.EFJewelTreeMileageReward.Ack ack = NJson.Decode<WELVAVEX.EFJewelTreeMileageReward.Ack>(data);

        // Shows the group first, which clears the list if it was hidden. Each reward is then added
        // on its own, so each one sparks and plays a sound.
        GainScrollGroupShow();
        foreach (Jewel info in ack.rewards.jewels) {
            AddJewelInfo(info);
        }

        // Stores the new mileage before SetMileageGroup so the button and bar use it.
        // UpdateJewelInvenCount redraws the group once more.
        Singleton<GameManager>.instance.NetdataManager.SetJewelTreeMileage(ack.mileage);
        
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
        SetMileageGroup();


        UpdateJewelInvenCount();
    }

    void MileageHelpClick(GameObject go) {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(28, null);
    }
}
