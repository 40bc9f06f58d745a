/*
 * Shows one selected jewel's description, a sortable recycled list of account jewels, stash counts
 * and one action button chosen from the jewel's state bits. Init takes the selection from the
 * relay data, fills both sort popups and calls ShowJewelInfoPanel, which refreshes the
 * description, the list and the button. Clicking a row changes the selection and redraws the rows
 * so the match is marked. The bottom button either opens the admin panel or sends a promotion
 * request, and its reply replaces the selected jewel. Events registered in Start keep the list
 * entries and the selection in step with jewel updates.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using System;

public class JewelInfoPanel : BasePanel {

    public GameObject JewelDescRoot;
    public GameObject CommonJewelDescPref;
    Common_JewelDesc commonJewelDesc;

    public UILabel CurStashCountLabel;
    public UILabel MaxStashCountLabel;

    public UIPanel PopupListPanel;
    public UIPopupList SortPopup1;
    public UIPopupList SortPopup2;
    /// <summary>
    /// Starts at the enum's zero value. It is used as an index into SortPopup2.items, so the enum
    /// order must match the AddItem order.
    /// </summary>
    JEWEL_TYPE SortType2;
    SortOptionType1 SortType1 = SortOptionType1.DescendingOrder;

    public UIScrollView JewelScrollView;
    public EFUIWrapContent JewelWarpcotent;

    public GameObject commonJewelSimplePref;

    public UILabel JewelEmptyLabel;

    public UIGrid ButtonGrid;
    public GameObject commonCurrencyButtonPref;

    /// <summary>
    /// Rebuilt by Util.SortJewelInfo on every UpdateJewelList call, and null before the first one.
    /// </summary>
    List<WELVAVEX.Jewel> jewelInfoList;
    WELVAVEX.Jewel selectJewelInfo;
    
    public override void Init(UI_PANEL panel, BaseUIRelayData data) {
        base.Init(panel, data);

        // The relay value is cast with as, so a non-Jewel value leaves no selection. The row and
        // button code check for null before comparing.
        selectJewelInfo = data.relayValue as WELVAVEX.Jewel;

        PopupListPanel.depth = PopupListPanel.depth + 10;

        SortPopup1.onSelectionChange = ChangeSortOptionBySort1;
        SortPopup2.onSelectionChange = ChangeSortOptionBySort2;
        SortPopup1.Clear();

        SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
        SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14"));

        SortPopup2.Clear();
        SortPopup2.AddItem(TableManager.ParseUICode("N_D_UI_9"));
        SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_3"));
        SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_5"));
        SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_4"));

        SortPopup1.isUseStart = false;
        SortPopup2.isUseStart = false;

        // Each popup shows the item whose index equals its enum value; the change handlers map
        // back with IndexOf.
        SortPopup1.value = SortPopup1.items[(int)SortType1];
        SortPopup2.value = SortPopup2.items[(int)SortType2];

        ShowJewelInfoPanel();
    }

    public override void Start()
    {
        base.Start();
        EventListener.RegistEvent(UpdateAccJewel);
        EventListener.RegistEvent(ShowJewelInfoPanel);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventListener.RemoveEvent(UpdateAccJewel);
        EventListener.RemoveEvent(ShowJewelInfoPanel);
    }
    
    void ShowJewelInfoPanel() {
        UpdateJewelDesc();
        UpdateJewelList(true);

        UpdateBotButton();
    }

    void ChangeSortOptionBySort1(string val) {
        // IndexOf gives -1 for text not in the list, and that value is cast to the enum as it is.
        SortType1 = (SortOptionType1)SortPopup1.items.IndexOf(val);
        UpdateJewelList(true);
    }

    void ChangeSortOptionBySort2(string val) {

        SortType2 = (JEWEL_TYPE)SortPopup2.items.IndexOf(val);
        UpdateJewelList(true);
    }

    void UpdateJewelDesc() {
        // The description widget is created once and reused for every selection.
        if (commonJewelDesc == null) {
            commonJewelDesc = NGUITools.AddChild(JewelDescRoot, CommonJewelDescPref).GetComponent<Common_JewelDesc>();
            commonJewelDesc.SetShape(3);
        }

            commonJewelDesc.SetJewelInfo(selectJewelInfo, null);
    }

    void UpdateJewelList(bool isReposition = false) {
        jewelInfoList = Util.SortJewelInfo(SortType1, SortType2, true);

        // Sixteen recycled rows are created on first use only, each wired to SelectJewel. The item
        // callback is set once with them.
        if (JewelWarpcotent.transform.childCount <= 0) {
            for (int i = 0; i < 16; i++) {
                GameObject go = NGUITools.AddChild(JewelWarpcotent.gameObject, commonJewelSimplePref);
                go.transform.localScale = Vector3.one;

                UIEventListener.Get(go).onClick = SelectJewel;

            }

            JewelWarpcotent.onInitializeItem = OnInitializeItem;

        }
            JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
            JewelWarpcotent.UpdateChildren();
            JewelWarpcotent.SortBasedOnScrollMovement();
            // Every caller shown passes true, so each sort change also resets the clipping.
            if (isReposition)
                JewelWarpcotent.ResetClipping();

        JewelEmptyLabel.gameObject.SetActive(jewelInfoList.Count == 0);

        UpdateCountLabel();
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        // The bound check uses realIndex as is, but the lookups use Mathf.Abs, so a negative index
        // reads the matching positive entry.
        if (jewelInfoList.Count > realIndex) {
            go.SetActive(true);
            Common_JewelSimple radio = go.GetComponent<Common_JewelSimple>();
            if (radio != null && jewelInfoList[Mathf.Abs(realIndex)] != null) {
                // Compares references, so a row is marked only for the same object. UpdateAccJewel
                // puts one new object in both places, which keeps the match.
                if (selectJewelInfo != null && selectJewelInfo == jewelInfoList[Mathf.Abs(realIndex)]) {
                    radio.SetData(jewelInfoList[Mathf.Abs(realIndex)], Common_JewelSimple.State.SELECTED);
                }else {
                    radio.SetData(jewelInfoList[Mathf.Abs(realIndex)], Common_JewelSimple.State.NONE);
                }
            }

        } else {
            go.SetActive(false);
        }
    }

    void SelectJewel(GameObject go) {
        WELVAVEX.Jewel info = go.GetComponent<Common_JewelSimple>().JewelInfo;
        selectJewelInfo = info;
        // Redraws the rows to move the highlight without resetting the scroll clipping.
        JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
        JewelWarpcotent.UpdateChildren();
        UpdateJewelDesc();
        UpdateBotButton();
    }

    void UpdateBotButton() {
        Util.RemoveAllChild(ButtonGrid.gameObject, false);
        // State bits: 0x4 shows no button. 0x1 with 0x2 offers SelectSuperGrade. 0x1 alone offers
        // a priced promotion. Anything else offers reforge. E.g. 3 gives super grade, 1 gives
        // promotion, 2 gives reforge, and 6 gives none.
        int ret = Util.GetJewelState(selectJewelInfo);

        if ((ret & 0x4) == 0x4 ) {
            //초월 맥스
        }else if ((ret & 0x3) == 0x3) {
            GameObject button = GetBotButton("ReforgeButton");
            button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Jewel_5"), SelectSuperGrade, 4);
        } else if ((ret & 0x1) == 0x1) {
            //초월~ 프로모션 가능성
            RowDataContainer.Goods.DataSegment data = TableManager.GetGoodsByCategory(((int)LDBaseEnums.Goods_Category.JEWEL_PROMOTION))[0];
            // The price comes from the first goods row of the promotion category; SelectPromotion
            // reads the same row again.
            int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(data);
            CurrencyGroup.CurrencySet set = new CurrencyGroup.CurrencySet(data.Currency, price);

            GameObject button = GetBotButton("ReforgeButton");
            button.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Jewel_Craft_08"), set, SelectPromotion, 4);
        } else {
            GameObject button = GetBotButton("ReforgeButton");
            button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Hero_UI_13"), SelectReforgeButton, 4);
        }
        ButtonGrid.Reposition();
    }

    void SelectSuperGrade(GameObject go) {
        //초월
        int LevelLimit = TableManager.GetJewelTranscendenceNeedAccountLevel(selectJewelInfo.superGrade + 1);
        // A limit of -1 skips the level check. Otherwise the error shows the next grade and the
        // level needed.
        if (LevelLimit != -1 && LevelLimit > Singleton<GameManager>.instance.NetdataManager.GetAccount().level) {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[] { (selectJewelInfo.superGrade + 1).ToString(), LevelLimit.ToString() });
        } else {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, 6, selectJewelInfo));
        }
    }

    void SelectReforgeButton(GameObject go) {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, 5, selectJewelInfo));
    }

    void SelectPromotion(GameObject go) {
        // 프로모션
        RowDataContainer.Goods.DataSegment promotionGoodsData = TableManager.GetGoodsByCategory(((int)LDBaseEnums.Goods_Category.JEWEL_PROMOTION))[0];
        int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);

        // With enough currency, a buy confirmation sends the request for the jewel's gid.
        // Otherwise a message offers that currency's shop.
        if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(promotionGoodsData.Currency, price)) {

            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Promotion", promotionGoodsData.Currency, price, null, () => {

                EFJewelPromotionInInven.Req req = new EFJewelPromotionInInven.Req();
                req.target = selectJewelInfo.gid;
                req.SetCallBack(JewelPromotion);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

            });
        } else {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop",
                new object[] { Util.GetCurrencyName(promotionGoodsData.Currency), Util.GetCurrencyName(promotionGoodsData.Currency) }, () =>
                {
                    Util.ShowCurrencyShop(promotionGoodsData.Currency);
                });
        }
    }

    void JewelPromotion(string data) {
        EFJewelPromotionInInven.Ack ack = NJson.Decode<EFJewelPromotionInInven.Ack>(data);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)LDUISoundEnums.LDEter_Reward]);

        // Stores the returned jewel and assets, then makes it the selection. The list itself is
        // not redrawn here.
        Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.jewel);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

        selectJewelInfo = ack.jewel;
        UpdateJewelDesc();
        UpdateBotButton();
    }


    GameObject GetBotButton(string name) {
        GameObject go;
        // Reuses a child with this name or instantiates a new one. Renaming it makes a later Find
        // succeed.
        if (ButtonGrid.transform.Find(name) == null) {
            go = NGUITools.AddChild(ButtonGrid.gameObject, commonCurrencyButtonPref);
        } else {
            go = ButtonGrid.transform.Find(name).gameObject;
        }
        go.transform.localScale = Vector3.one * 1.2f;
        go.name = name;
        return go;
    }

    void UpdateAccJewel(object data) {
        // Ignores non-Jewel payloads. It matches by gid and replaces the selection and list
        // entries in place without redrawing.
        if (!(data is WELVAVEX.Jewel))
            return;
        WELVAVEX.Jewel info = data as WELVAVEX.Jewel;

        if (selectJewelInfo != null && selectJewelInfo.gid == info.gid) {
            selectJewelInfo = info;
        }

        for (int i = 0; jewelInfoList != null && i < jewelInfoList.Count; i++) {
            if (jewelInfoList[i].gid == info.gid) {
                jewelInfoList[i] = info;
            }
        }
    }

    void UpdateCountLabel() {
            int StashMaxCount = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
            CurStashCountLabel.text = jewelInfoList.Count.ToString();
            // The custom format prints " / " and then the number, e.g. 200 becomes " / 200".
            MaxStashCountLabel.text = StashMaxCount.ToString(" / 0");
    }
}
