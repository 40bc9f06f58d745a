/*
 * Shows the account's spirits in a recycled, scrollable list sorted by level, and lets the player
 * buy more spirit slots. SetSpiriteInven sets up the sort popups, a pool of 12 list items and the
 * default sort, then calls SetSpiriteList. SetSpiriteList refetches and sorts spiritInfoList and
 * refreshes the scroll view and the extend button. OnInitializeItem fills each recycled item from
 * spiritInfoList, and clicking an item opens the spirit admin panel. The extend button asks for
 * confirmation, checks the currency, and sends an inventory add request whose reply stores the new
 * limit and redraws the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterListSpiritInven : MonoBehaviour 
{
    public UILabel countLabel;
    public UILabel maxCoutLabel;
    public GameObject extendButton;
    public UISprite extendCurrencyIconSprite;
    public UILabel extendCurrencyCountLabel;
    public UIPopupList sortList1;
    public UIPopupList sortList2;
    public GameObject emptyLabel;
    public EFUIWrapContent spriteListParent;
    public GameObject spiriteSimplePrefab;
    /// <summary>
    /// Reset to ascending order by level in SetSpiriteInven. The popup handlers compare against
    /// these values before re-sorting.
    /// </summary>
    public SortOptionType1 CurrentSortOption1;
    public SpiritSort CurrentSortOption2;

    [HideInInspector]
    public List<WELVAVEX.Spirit> spiritInfoList = new List<WELVAVEX.Spirit>();


    //UI Popup List 초기화
    void PopupListInit()
    {
        // The popups are cleared before items are added, so repeated setup does not duplicate
        // items. Item order must match SortOptionType1 and SpiritSort.
        sortList1.Clear();
        sortList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
        sortList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));

        sortList2.Clear();
        sortList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
        sortList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
    }

    public void SetSpiriteInven()
    {
        PopupListInit();
        // This fill is discarded, because SetSpiriteList clears the list and fetches it again.
        spiritInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList());
        // A pool of 12 items that the wrap content reuses while scrolling.
        for (int i = 0; i < 12; ++i)
        {
            GameObject temObj = NGUITools.AddChild(spriteListParent.gameObject, spiriteSimplePrefab);

            Common_SpiritSimple simple = temObj.GetComponent<Common_SpiritSimple>();
            UIEventTrigger touchcam = temObj.GetComponent<UIEventTrigger>();
            if (null != touchcam && null != simple)
            {
                EventDelegate temp = new EventDelegate();
                // Each item's click calls SpiriteClicked on this component with that item's
                // Common_SpiritSimple.
                temp.Set(this, "SpiriteClicked");
                EventDelegate.Parameter tempParam = new EventDelegate.Parameter(simple, string.Empty);
                temp.parameters[0] = tempParam;
                touchcam.onClick.Add(temp);
            }
        }

        spriteListParent.SortBasedOnScrollMovement();
        spriteListParent.onInitializeItem = OnInitializeItem;

        CurrentSortOption1 = SortOptionType1.AscendingOrder;
        CurrentSortOption2 = SpiritSort.LEVEL;

        UILabel com = sortList1.GetComponentInChildren<UILabel>();
        if (null != com)
        {
            com.text = sortList1.items[(int)CurrentSortOption1];
        }

        UILabel com1 = sortList2.GetComponentInChildren<UILabel>();
        if (null != com1)
        {
            // Index 0 matches SpiritSort.LEVEL, the default set just above.
            com1.text = sortList2.items[(int)0];
        }

        SetSpiriteList();
    }

    //정렬순서에 따른 캐릭터 리스트 저장 및 ScrollView Min/min 
    public void SetSpiriteList()
    {
        // Refetching discards the previous order, so each call sorts fresh account data.
        spiritInfoList.Clear();
        spiritInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList());

        switch(CurrentSortOption2)
        {
            case SpiritSort.LEVEL:
                if (CurrentSortOption1 == SortOptionType1.DescendingOrder)
                {
                    // Descending by level: for levels 3, 7 and 5 the order becomes 7, 5, 3.
                    // List.Sort is not stable, so spirits of equal level may appear in any order.
                    spiritInfoList.Sort(
                        delegate(WELVAVEX.Spirit x, WELVAVEX.Spirit y)
                        {
                            return y.level.CompareTo(x.level);
                        }
                    );
                }
                else if(CurrentSortOption1 == SortOptionType1.AscendingOrder)
                {
                    spiritInfoList.Sort(
                        delegate(WELVAVEX.Spirit x, WELVAVEX.Spirit y)
                        {
                            return x.level.CompareTo(y.level);
                        }
                    );
                }
                break;
            // GRADE leaves the list in the order the account data returned.
            case SpiritSort.GRADE:
                break;
        }

        if(spiritInfoList.Count == 0)
        {
            emptyLabel.SetActive(true);
        }
        else
        {
            emptyLabel.SetActive(false);
        }
        // The scroll range is set before the children are refreshed, clipping is reset and items
        // are reordered.
        spriteListParent.SetMinMaxIndex(spiritInfoList.Count);
        spriteListParent.UpdateChildren();
        spriteListParent.ResetClipping();
        spriteListParent.SortBasedOnScrollMovement();

        // Also refreshes the count labels, which depend on the list just fetched.
        ExtendButtonSet();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Entries are hidden past the list end or when the slot is null. Otherwise entries are
        // read at the absolute value of realIndex.
        if (spiritInfoList.Count > realIndex)
        {
            go.SetActive(true);
            Common_SpiritSimple spirit = go.GetComponent<Common_SpiritSimple>();
            if (null != spirit && null != spiritInfoList[Mathf.Abs(realIndex)])
            {
                spirit.SetData(spiritInfoList[Mathf.Abs(realIndex)]);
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

    //정렬 옵션 1
    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList pob = gob.GetComponent<UIPopupList>();
        if(null != pob)
        {
            // Only a different choice re-sorts and updates the label, so picking the current
            // option again does nothing.
            if(CurrentSortOption1 != (SortOptionType1)pob.items.IndexOf(select))
            {
                CurrentSortOption1 = (SortOptionType1)pob.items.IndexOf(select);
                SetSpiriteList();
                UILabel com = pob.GetComponentInChildren<UILabel>();
                if(null != com)
                {
                    com.text = select;
                }
            }
        }
    }

    // 정렬 옵션 2
    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList pob = gob.GetComponent<UIPopupList>();
        if (null != pob)
        {
            // The index cast relies on sortList2 holding LEVEL first and GRADE second.
            if(CurrentSortOption2 != (SpiritSort)pob.items.IndexOf(select))
            {
                CurrentSortOption2 = (SpiritSort)pob.items.IndexOf(select);
                SetSpiriteList();
                UILabel com = pob.GetComponentInChildren<UILabel>();
                if (null != com)
                {
                    com.text = select;
                }
            }
            
        }
    }

    public void SpiriteClicked(Common_SpiritSimple com)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UI_GLOBAL_SOUND_TYPE.EQUIPMENT]);

        // The admin panel receives the tapped item's spirit data directly as its relay value.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, com.spiritInfo));

    }

    //인벤토리 확장 부분
    void ExtendButtonSet()
    {
        // Assignment replaces any earlier handler, so calling this after every refresh never
        // stacks click handlers.
        UIEventListener.Get(extendButton).onClick = ExtendButtonClicked;

        int limitSize = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();

        // The price comes from the first goods row in the spirit inventory category.
        RowDataContainer.Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory((int)GOODS_CATEGORY.E_SPIRIT_INVEN)[0];
        int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);
        // At or above the fixed maximum stash size the button is disabled, greyed and shows MAX
        // instead of a price.
        if(limitSize >= (int)TableManager.GetFixCByParameter("SPIRIT_STASH_MAX").Value)
        {
            extendButton.collider.enabled = false;
            extendButton.GetComponent<UIButton>().EnableColor(false);
            extendCurrencyIconSprite.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(extendCurrencyCountLabel);
            extendCurrencyCountLabel.text = "MAX";
        }
        else
        {
            extendButton.collider.enabled = true;
            extendButton.GetComponent<UIButton>().EnableColor(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(extendCurrencyIconSprite, Util.GetCurrencyIconSpriteName(extendGoods.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(extendCurrencyCountLabel, extendGoods.Currency, extendPrice);

        }
    
        // With 30 spirits and a limit of 50 the labels read "30" and " / 50".
        countLabel.text = spiritInfoList.Count.ToString(); ;
        maxCoutLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize().ToString(" / 0");

    }

    void ExtendButtonClicked(GameObject go)
    {
        RowDataContainer.Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory((int)GOODS_CATEGORY.E_SPIRIT_INVEN)[0];
        int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);
        // The confirmation shows the goods' Count_Max as its argument. The body below runs only
        // when the player confirms.
        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Expand_Spirit_Stash", extendGoods.Currency, extendPrice, new object[] { extendGoods.Count_Max }, () =>
        {
            // Currency is checked after confirmation. If it is short, the player is offered the
            // shop for that currency instead of a request being sent.
            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(extendGoods.Currency, extendPrice))
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop",
                new object[] { Util.GetCurrencyName(extendGoods.Currency), Util.GetCurrencyName(extendGoods.Currency) }, () =>
                {
                    Util.ShowCurrencyShop(extendGoods.Currency);
                });
            }
            else
            {
                WELVAVEX.EFInventoryAdd.Req msg = new WELVAVEX.EFInventoryAdd.Req();
                msg.type = INVEN_ADD_TYPE.SPIRIT;
                // The server reply is handled by ExtendCallback.
                msg.SetCallBack(ExtendCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, msg, false);
            }
        }, null)
        ;


    }

    void ExtendCallback(string data)
    {
        // The reply carries the updated assets and the new stash size.
        WELVAVEX.EFInventoryAdd.Ack msg = NJson.Decode<WELVAVEX.EFInventoryAdd.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(msg.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitSpiritSize(msg.size);
        // Redraws the button and the count labels with the new limit. The spirit list itself is
        // not refetched.
        ExtendButtonSet();
    }


    /// <summary>
    /// Values must stay in the same order as the sortList2 items, because the selected index is
    /// cast to this enum.
    /// </summary>
    public enum SpiritSort
    {
        LEVEL = 0,
        GRADE
    }
}
