/*
 * Shows the account's jewel inventory as a scrolling list. It also has sort dropdowns, colour
 * toggles and a button that buys more inventory space. SetJewelInven must run first. It creates a
 * fixed pool of slot objects, wires their clicks to JewelClicked and hooks OnInitializeItem. It
 * then restores the toggles and calls SetJewelList. SetJewelList reloads JewelInfoList from
 * NetdataManager, resizes the wrap content and refreshes the extend button and counts.
 * OnInitializeItem then maps pooled slots onto list entries while scrolling. The extend flow
 * confirms the purchase and checks currency. Then it sends a network request whose callback stores
 * the new limit and redraws the button.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using RowDataContainer;
using LDConstDefine;
using WELVAVEX;

public class CharacterListJewelInven : MonoBehaviour {

    /// <summary>
    /// Number of pooled slot objects the wrap content recycles while scrolling, not a cap on how
    /// many jewels can be listed.
    /// </summary>
    private const int MaxJewelList = 12;

    public SortOptionType1 CurrentSortOption1;
    public JewelSort CurrentSortOption2;


    public UIPopupList SortList1;
    public UIPopupList SortList2;
    public UIToggle[] ColorSortList;


    //top
    public UILabel JewelCount;
    public UILabel JewelMaxCount;

    //midlist
    public GameObject EmptyLabel;
    public EFUIWrapContent JewelListParent;
    [HideInInspector]
    public List<WELVAVEX.Jewel> JewelInfoList = new List<Jewel>();

    public GameObject JewelSimplePrefab;


    //extend
    public GameObject ExtendButton;
    public UISprite ExtendCurrencyIconSprite;
    public UILabel ExtendCurrencyCountLabel;

    /// <summary>
    /// Static, so toggle states outlive this component and are restored the next time SetJewelInven
    /// runs. Its size of 3 matches the ColorSort indices, so ColorSortList must not hold more than
    /// three toggles.
    /// </summary>
    private static bool[] IsOnColorSortList = new bool[3];

    public enum JewelSort
    {
        GRADE,
    }

    struct ColorSort
    {
        public const int RED = 0;
        public const int GREEN = 1;
        public const int BLUE = 2;
    }

    /// <summary>
    /// Item order matters: the sort handlers convert a dropdown index straight into SortOptionType1
    /// or JewelSort. Adding or reordering items changes which option an index selects.
    /// </summary>
    void PopupListInit()
    {
        //정렬1
        SortList1.Clear();
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));


        //정렬2
        SortList2.Clear();
        SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));



    }


    public void SetJewelInven()
{
        Singleton<GameManager>.instance.NetdataManager.SetNewJewelState(false);
        PopupListInit();

	JewelInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccJewelList());

        for (int i = 0; i < MaxJewelList; ++i)
        {
            GameObject go = NGUITools.AddChild(JewelListParent.gameObject, JewelSimplePrefab);
            Common_JewelSimple slot = go.GetComponent<Common_JewelSimple>();

           UIEventTrigger eventTrigger = go.GetComponent<UIEventTrigger>();

                if (null != eventTrigger && null != slot)
                {
                    // Setting the target by method name lets NGUI build the parameter list from
                    // JewelClicked's single argument. Index 0 then exists and is bound to this
                    // slot, so each click reports its own slot.
                    EventDelegate eDlg = new EventDelegate();
                    eDlg.Set(this, "JewelClicked");
                   EventDelegate.Parameter param = new EventDelegate.Parameter(slot, string.Empty);

                    eDlg.parameters[0] = param;
                    eventTrigger.onClick.Add(eDlg);
                }


        }

	JewelListParent.SortBasedOnScrollMovement();

        // Assigned after the pool exists and before SetJewelList resizes the list, so every slot
        // is filled through this callback.
        JewelListParent.onInitializeItem = OnInitializeItem;

        CurrentSortOption1 = SortOptionType1.AscendingOrder;
        CurrentSortOption2 = JewelSort.GRADE;

        UILabel sortLable = SortList1.GetComponentInChildren<UILabel>();
        if (null != sortLable)
        {
            sortLable.text = SortList1.items[(int)CurrentSortOption1];
        }

        UILabel sortLable2 = SortList2.GetComponentInChildren<UILabel>();
        if (null != sortLable2)
        {
            // SortList2 has a single item, so its label always shows the first entry.
            sortLable2.text = SortList2.items[(int)0];
        }

        for (int i = 0; i < ColorSortList.Length; i++)
        {
            // Pushes the saved static states back onto the toggles before SetJewelList reads them
            // again.
            ColorSortList[i].Set(IsOnColorSortList[i]);
        }


        SetJewelList();

    }

    private void ExtendButtonSet()
    {
        
        UIEventListener.Get(ExtendButton).onClick = ExtendButtonClicked;
        int limit = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();

        // Takes the first goods row of the jewel-extension category for both the price and the
        // currency; an empty category would throw here.
        Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory((int)GOODS_TYPE.JEWEL_INVEN_EXTENSION)[0];
        int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);

        // At or above the configured maximum, the button is disabled, the currency icon is hidden
        // and the label reads MAX instead of a price.
        if (limit >= (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value)
        {
            ExtendButton.collider.enabled = false;
            ExtendButton.GetComponent<UIButton>().EnableColor(false);
            ExtendCurrencyIconSprite.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(ExtendCurrencyCountLabel);
            ExtendCurrencyCountLabel.text = "MAX";
	}
        else
        {
            ExtendButton.collider.enabled = true;
            ExtendButton.GetComponent<UIButton>().EnableColor(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(ExtendCurrencyIconSprite, Util.GetCurrencyIconSpriteName(extendGoods.Currency));
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(ExtendCurrencyCountLabel, extendGoods.Currency, price);
        }
        JewelCount.text = JewelInfoList.Count.ToString();
        // The custom format puts the number after a literal prefix, so a limit of 40 displays as "
        // / 40".
        JewelMaxCount.text = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel().ToString(" / 0");
    }

    public void SetJewelList()
    {
        // Rebuilt from NetdataManager on every call, so changes made elsewhere show up after any
        // refresh.
        JewelInfoList.Clear();
	JewelInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccJewelList());

        //ColorSortList

        bool ColorAllOff = true;
        for (int i = ColorSort.RED; i < ColorSortList.Length; i++)
        {
            // Saves each toggle into the static array. ColorAllOff stays true only when every
            // toggle is off.
            IsOnColorSortList[i] = ColorSortList[i].value;
            if (ColorSortList[i].value) ColorAllOff = false;
        }

        for (int i = 0; i < JewelInfoList.Count; i++)
        {
            if (ColorAllOff == true) break;

        }


        if (JewelInfoList.Count == 0)
        {
            EmptyLabel.SetActive(true);
        }
        else
        {
            EmptyLabel.SetActive(false);
        }

        JewelListParent.SetMinMaxIndex(JewelInfoList.Count);
        JewelListParent.UpdateChildren();
        JewelListParent.ResetClipping();
        JewelListParent.SortBasedOnScrollMovement();
        // Runs last, so the count label reflects the list just loaded.
        ExtendButtonSet();

    }


    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Slots past the end of the list, or with no slot component or a null jewel, are hidden.
        // With 5 jewels, real indices 5 and up stay hidden.
        if (JewelInfoList.Count > realIndex)
        {
            go.SetActive(true);
            Common_JewelSimple slot = go.GetComponent<Common_JewelSimple>();

            if (null != slot && JewelInfoList[Mathf.Abs(realIndex)] != null)
            {
		slot.SetData(JewelInfoList[Mathf.Abs(realIndex)]);
            }
            else
            {
                go.SetActive(false);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList dropDown = gob.GetComponent<UIPopupList>();


        // Choosing the option already active does nothing; otherwise the list is rebuilt and the
        // dropdown label updated.
        if (null != dropDown && (int)CurrentSortOption1 != dropDown.items.IndexOf(select))
        {
            CurrentSortOption1 = (SortOptionType1)dropDown.items.IndexOf(select);
            SetJewelList();

            UILabel sortLable = dropDown.GetComponentInChildren<UILabel>();
            if (null != sortLable)
            {
                sortLable.text = select;
            }
        }
    }

    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList dropDown = gob.GetComponent<UIPopupList>();

        if (null != dropDown && (int)CurrentSortOption2 != dropDown.items.IndexOf(select))
        {
            CurrentSortOption2 = (JewelSort)dropDown.items.IndexOf(select);
            SetJewelList();

            UILabel sortLable = dropDown.GetComponentInChildren<UILabel>();
            if (null != sortLable)
            {
                sortLable.text = select;
            }
        }
    }


    public void JewelClicked(Common_JewelSimple com)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UISoundType.UI_CLICK]);
        // Sets CharacterListPanel.IsMustJewelInven before the jewel admin panel opens with the
        // clicked slot's jewel.
        CharacterListPanel.IsMustJewelInven = true;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, com.JewelInfo));
    }


    private void ExtendButtonClicked(GameObject go)
    {

        // Price and goods are read again at click time rather than reused from ExtendButtonSet.
        Goods.DataSegment jewelExtendGoods = TableManager.GetGoodsByCategory((int)GOODS_TYPE.JEWEL_INVEN_EXTENSION)[0];
        int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(jewelExtendGoods);
        
	Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Expand_Jewel_Stash", jewelExtendGoods.Currency, extendPrice, new object[] { jewelExtendGoods.Count_Max }, () =>
        {
            // Runs only after the purchase popup is confirmed. If currency is short, a message
            // offers the shop for that currency; otherwise a JEWEL inventory-add request goes to
            // the game server.
            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(jewelExtendGoods.Currency, extendPrice))
            {
                //재화부족 - 재화타입 - 이동위치
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(jewelExtendGoods.Currency), Util.GetCurrencyName(jewelExtendGoods.Currency) }, () =>
                {
                    Util.ShowCurrencyShop(jewelExtendGoods.Currency);
                });
            }
            else
            {
                WELVAVEX.EFInventoryAdd.Req r = new WELVAVEX.EFInventoryAdd.Req();
                r.type = INVEN_ADD_TYPE.JEWEL;
                r.SetCallBack(ExtendCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, r);
            }
        });



    }

    void ExtendCallback(string data)
    {
        WELVAVEX.EFInventoryAdd.Ack ack = NJson.Decode<WELVAVEX.EFInventoryAdd.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
        // The new limit is stored before ExtendButtonSet reads it, so reaching the maximum
        // switches the button to its MAX state.
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel(ack.size);

	ExtendButtonSet();
    }

}
