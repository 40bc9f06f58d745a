/*
 * Shows the account's spirit inventory beside a detail view of one selected spirit. Init reads the
 * optional starting spirit, fills both sort popups and calls ShowSpiritInfoPanel, which refreshes
 * the detail view, the recycled grid and the bottom buttons. ShowSpiritInfoPanel is also
 * registered as an event handler, so outside events rerun it. selectSpiritInfo and spiritInfoList
 * are shared by the grid callbacks, the buttons and UpdateAccSpirit, which swaps in updated spirit
 * objects by gid. The bottom buttons open the reforge, evolution, awaken and break panels for the
 * selected spirit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpiritInfoPanel : BasePanel
{
    public GameObject SpiritDescRoot;
    public GameObject CommonSpiritDescPref;
    Common_SpiritDesc commonSpiritDesc;

    public UILabel CurStashCountLabel;
    public UILabel MaxStashCountLabel;

    public UIPanel PopupListPanel;
    public UIPopupList SortPopup1;
    public UIPopupList SortPopup2;

    public EFUIWrapContent SpiritWarpcotent;
    public GameObject commonSpiritSimplePref;
    public UILabel SpiritEmptyLabel;

    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject PieceButton;

    /// <summary>
    /// Current sorted view, rebuilt from Util on every UpdateSpiritList call, so edits made in
    /// place last only until the next sort.
    /// </summary>
    List<WELVAVEX.Spirit> spiritInfoList;
    /// <summary>
    /// May be null when the panel opens with no relayed spirit. The grid highlight compares against
    /// it by reference.
    /// </summary>
    WELVAVEX.Spirit selectSpiritInfo;

    /// <summary>
    /// Enum values double as indexes into the popup items, so the AddItem order in Init must match
    /// the enum order.
    /// </summary>
    SortOptionType1 SortType1 = SortOptionType1.DescendingOrder;
    SpiritSortOptionType SortType2 = SpiritSortOptionType.GRADE;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        selectSpiritInfo = data.relayValue as WELVAVEX.Spirit;
        UIEventListener.Get(PieceButton).onClick = SelectBreakButton;

        // Raises the popup list panel's depth by 10 so its dropdown draws above panels of lower
        // depth.
        PopupListPanel.depth += 10;
        SortPopup1.onSelectionChange = ChangeSortOptionBySort1;
        SortPopup2.onSelectionChange = ChangeSortOptionBySort2;

        SortPopup1.Clear();
        SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
        SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14"));
        SortPopup2.Clear();
        SortPopup2.AddItem(TableManager.ParseUICode("Info_UI_7"));
        SortPopup2.AddItem(TableManager.ParseUICode("Hero_UI_72"));

        SortPopup1.isUseStart = false;
        SortPopup2.isUseStart = false;
        // Each popup's starting label is picked by using the default enum value as an index.
        SortPopup1.value = SortPopup1.items[(int)SortType1];
        SortPopup2.value = SortPopup2.items[(int)SortType2];

        ShowSpiritInfoPanel();
    }

    public override void Start()
    {
        base.Start();
        // Handlers are registered in Start and removed in Destroy. Because ShowSpiritInfoPanel is
        // one of them, an outside event reruns the full refresh.
        EventListener.RegistEvent(UpdateAccSpirit);
        EventListener.RegistEvent(ShowSpiritInfoPanel);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventListener.RemoveEvent(UpdateAccSpirit);
        EventListener.RemoveEvent(ShowSpiritInfoPanel);
    }

    void ShowSpiritInfoPanel()
    {
        // The spirit shown was broken: the page goes back to the inventory.
        if (selectSpiritInfo != null && Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(selectSpiritInfo.gid) == null)
        {
            BackClick();
            return;
        }
        UpdateSpiritDesc();
        UpdateSpiritList(true);
        UpdateBotButton();
    }

    void ChangeSortOptionBySort1(string val)
    {
        // Turns the chosen label back into the enum by its position in items; a label that is not
        // in the list gives IndexOf -1.
        SortType1 = (SortOptionType1)SortPopup1.items.IndexOf(val);
        UpdateSpiritList(true);
    }

    void ChangeSortOptionBySort2(string val)
    {
        SortType2 = (SpiritSortOptionType)SortPopup2.items.IndexOf(val);
        UpdateSpiritList(true);
    }

    void UpdateSpiritDesc()
    {
        if (null == commonSpiritDesc)
        {
            // The description prefab is created once and reused; later calls only change its
            // spirit and mode.
            commonSpiritDesc = NGUITools.AddChild(SpiritDescRoot, CommonSpiritDescPref).GetComponent<Common_SpiritDesc>();
            commonSpiritDesc.SetShape(Common_SpiritDesc.ShapeType.SPIRIT_INFO_PANEL);
        }

        commonSpiritDesc.SetSpiritInfo(selectSpiritInfo);
        commonSpiritDesc.SetDesc(Common_SpiritDesc.DescType.INFO);
    }

    void UpdateSpiritList(bool isReposition = false)
    {
        // Re-sorts on every call. The 16 pooled grid items are created only when the wrap content
        // has no children; after that, the wrap content recycles them through OnInitializeItem.
        spiritInfoList = Util.SortSpiritInfo(SortType1, SortType2);
        if (SpiritWarpcotent.transform.childCount <= 0)
        {
            for (int i = 0; i < 16; ++i)
            {
                GameObject go = NGUITools.AddChild(SpiritWarpcotent.gameObject, commonSpiritSimplePref);
                go.transform.localScale = Vector3.one;
                UIEventListener.Get(go).onClick = SelectSpirit;
            }

            SpiritWarpcotent.onInitializeItem = OnInitializeItem;
        }
        // The wrap content receives the current item count before its children are updated.
        SpiritWarpcotent.SetMinMaxIndex(spiritInfoList.Count);
        SpiritWarpcotent.UpdateChildren();
        SpiritWarpcotent.SortBasedOnScrollMovement();

        if (isReposition == true)
            SpiritWarpcotent.ResetClipping();

        // The empty label shows only when the sorted list has no spirits.
        SpiritEmptyLabel.gameObject.SetActive(spiritInfoList.Count == 0);
        UpdateCountLabel();
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex can be negative, so its absolute value is used; for example, -3 shows item 3.
        // Items past the end of the list are hidden rather than left showing stale data.
        if (spiritInfoList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);

            Common_SpiritSimple scriptUI = go.GetComponent<Common_SpiritSimple>();
            if (null != scriptUI && spiritInfoList[Mathf.Abs(realIndex)] != null)
            {
                // This is a reference comparison, which is why UpdateAccSpirit replaces both the
                // selection and the list entry with the same updated object.
                if (selectSpiritInfo != null && selectSpiritInfo == spiritInfoList[Mathf.Abs(realIndex)])
                    scriptUI.SetData(spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSimple.State.SELECTED);
                else
                    scriptUI.SetData(spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSimple.State.NONE);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    void SelectSpirit(GameObject go)
    {
        // The clicked item's own spirit becomes the selection. The grid is then refreshed so the
        // highlight can move, and the description and buttons update after it.
        WELVAVEX.Spirit info = go.GetComponent<Common_SpiritSimple>().spiritInfo;
        selectSpiritInfo = info;

        SpiritWarpcotent.SetMinMaxIndex(spiritInfoList.Count);
        SpiritWarpcotent.UpdateChildren();

        UpdateSpiritDesc();
        UpdateBotButton();
    }

    void UpdateBotButton()
    {
        // The left button is re-enabled each time so that an earlier maximum-grade selection does
        // not leave it disabled.
        UILabel leftLabel = LeftButton.transform.Find("Label").GetComponent<UILabel>();
        LeftButton.collider.enabled = true;
        LeftButton.GetComponent<UIButton>().EnableColor(true);

        int info = Util.GetSpiritState(selectSpiritInfo, null);
        // The state is a bit mask, and MAX_GRADE is tested first. A spirit at both maximum grade
        // and maximum level therefore gets the evolution label on a disabled button. Maximum level
        // alone enables evolution; otherwise the button reforges.
        if ((info & SPIRIT_STATE.MAX_GRADE) == SPIRIT_STATE.MAX_GRADE)
        {
            UIEventListener.Get(LeftButton).onClick = SelectEvolutionButton;
            leftLabel.text = TableManager.ParseUICode("Hero_UI_7");

            LeftButton.collider.enabled = false;
            LeftButton.GetComponent<UIButton>().EnableColor(false);
        }
        else if ((info & SPIRIT_STATE.MAX_LEVEL) == SPIRIT_STATE.MAX_LEVEL)
        {
            UIEventListener.Get(LeftButton).onClick = SelectEvolutionButton;
            leftLabel.text = TableManager.ParseUICode("Hero_UI_7");
        }
        else
        {
            UIEventListener.Get(LeftButton).onClick = SelectReforgeButton;
            leftLabel.text = TableManager.ParseUICode("Hero_UI_13");
        }

        UILabel rightLabel = RightButton.transform.Find("Label").GetComponent<UILabel>();
        rightLabel.text = TableManager.ParseUICode("Spirit_UI_29");
        // The awaken button gets the same label and handler for every selection, including none.
        UIEventListener.Get(RightButton).onClick = SelectAwakenButton;

        // The piece label is set only when a spirit is selected.
        if (selectSpiritInfo != null)
        {
            UILabel pieceLabel = PieceButton.transform.Find("Label").GetComponent<UILabel>();
            pieceLabel.text = TableManager.ParseUICode("Spirit_UI_31");
        }
    }

    void SelectReforgeButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.REFORGE_INVEN, selectSpiritInfo));
    }

    void SelectEvolutionButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.EVOLUTION_INVEN, selectSpiritInfo));
    }

    void SelectAwakenButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_AWAKE_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_AWAKE_PANEL, SpiritAwakePanel.Type.AWAKE_INVEN, selectSpiritInfo));
    }

    void SelectBreakButton(GameObject go)
    {
        // With no selection, the break panel opens without relay data.
        if (selectSpiritInfo != null)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_BREAK_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_BREAK_PANEL, selectSpiritInfo));
        else
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_BREAK_PANEL);
    }

    void UpdateAccSpirit(object data)
    {
        // Ignores any payload that is not a spirit, including null.
        if (data is WELVAVEX.Spirit == false)
            return;

        WELVAVEX.Spirit updateInfo = data as WELVAVEX.Spirit;
        // Only objects with the same gid are replaced. No redraw happens here, so the grid picks
        // up the new objects the next time its items are initialized.
        if (selectSpiritInfo != null && selectSpiritInfo.gid == updateInfo.gid)
            selectSpiritInfo = updateInfo;

        for (int i = 0; null != spiritInfoList && i < spiritInfoList.Count; ++i )
        {
            if (spiritInfoList[i].gid == updateInfo.gid)
                spiritInfoList[i] = updateInfo;
        }

    }

    void UpdateCountLabel()
    {
        int maxStashCount = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();
        CurStashCountLabel.text = spiritInfoList.Count.ToString();
        // The custom format prints a literal " / " followed by the number; for example, 150
        // becomes " / 150".
        MaxStashCountLabel.text = maxStashCount.ToString(" / 0");
    }
}
