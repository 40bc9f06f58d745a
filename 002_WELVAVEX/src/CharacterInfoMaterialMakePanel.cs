/*
 * Shows one craftable material: its icon, how many the player owns against how many are needed,
 * and the sub-materials listed for it in the improvement table, each with its own owned and
 * required counts. Clicking a sub-material either opens the search panel for it or redraws this
 * panel for that sub-material. The make button sends a direct-make or auto-make request. The
 * callbacks write the returned gain, costs and asset into local data, redraw this panel and, half
 * a second later, the character info panel. ItemAutoMakeStart flies copies of the sub-material
 * icons into the main icon, and its last tween calls ItemAutoMakeStartEnd and starts the direction
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterInfoMaterialMakePanel : BasePanel 
{
    public GameObject MaterialItemParent;
    public GameObject MaterialItemPrefab;
    public UILabel MaterialName;
    public UILabel MaterialCount;
    public UIButton MakeButton;
    public UILabel PriceLabel;

    /// <summary>
    /// Main material icon, created on the first SetData and reused on every later call.
    /// </summary>
    Common_Item MaterialItem = null;

    /// <summary>
    /// Pool of three sub-material slots, built once; SetData moves the slots it does not fill out
    /// of the grid.
    /// </summary>
    List<Common_Item> ChildMaterialItemList = new List<Common_Item>();

    /// <summary>
    /// Resting scale of a sub-material slot, reapplied on every SetData.
    /// </summary>
    Vector3 UnSelectMaterialItemScale = new Vector3(0.72f, 0.72f, 0.72f);
    public UIGrid ChildMaterialItemGrid;

    LDCharacterProperty CharData = null;
    RowDataContainer.ItemList.DataSegment ItemListData = null;
    /// <summary>
    /// Required count of the shown material, kept so the callbacks can redraw with the same
    /// arguments and auto-make can work out the shortfall.
    /// </summary>
    int NeedCount = 0;

    WELVAVEX.Character.Equip EquipInfo = null;
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
    }


    /// <summary>
    /// Must run before any click or callback, because those read the fields stored here. Each call
    /// redraws the whole panel, which is why the callbacks and CommonItemClicked reuse it as a
    /// refresh.
    /// </summary>
    public void SetData(LDCharacterProperty charData, WELVAVEX.Character.Equip equipInfo, RowDataContainer.ItemList.DataSegment itemListData,int needCount)
    {
        CharData = charData;
        EquipInfo = equipInfo;
        ItemListData = itemListData;
        NeedCount = needCount;
        
        MaterialName.text = TableManager.ParseUICode(itemListData.Name, true) + " " + TableManager.ParseUICode("Hero_UI_22", true);
        MaterialName.color = Variable.GetColor(255, 38, 38);
        int needItemCount = needCount;
        WELVAVEX.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListData.ID);
        // A missing item record counts as zero owned.
        int haveItemCount = item != null ? item.count : 0;

        // 재료 아이템
        if (null == MaterialItem)
        {
            GameObject go = NGUITools.AddChild(MaterialItemParent, MaterialItemPrefab);
            MaterialItem = go.GetComponent<Common_Item>();
            UIEventListener.Get(MaterialItem.gameObject).onClick = MaterialItemClick;
        }
        MaterialItem.SetItemDataNoNameAndColorBG(itemListData, string.Empty, false);

        string strCount = string.Empty;
        // The red color tag is added only when the player is short; [FFFFFF] switches back before
        // the slash. Example: have 2, need 5 gives "[FF2626]2 [FFFFFF]/ 5".
        if(haveItemCount < needItemCount)
            strCount = "[FF2626]";
        MaterialCount.text = strCount + haveItemCount.ToString() + " [FFFFFF]/ " + needItemCount.ToString();


        // 하위 재료 아이템 테이블
        if (ChildMaterialItemList.Count == 0)
        {
            // The three slots are created on the first call only.
            for (int i = 0; i < 3; i++)
            {
                GameObject go = NGUITools.AddChild(ChildMaterialItemGrid.gameObject, MaterialItemPrefab);
                go.transform.localScale = new Vector3(0.72f,0.72f,0.72f);
                Common_Item com = go.GetComponent<Common_Item>();
                ChildMaterialItemList.Add(com);
                UIEventListener.Get(go).onClick = CommonItemClicked;
            }
        }
        // Resets every slot and parks it under the panel itself, so the grid's Reposition and
        // childCount only see the slots filled below.
        foreach (Common_Item com in ChildMaterialItemList)
        {
            com.gameObject.SetActive(false);
            com.transform.localScale = UnSelectMaterialItemScale;
            com.transform.parent = gameObject.transform;

        }
        RowDataContainer.Materials_Improvement.DataSegment materialsData = TableManager.GetMaterialsImprovementByParts(itemListData.ID);

        if (materialsData != null)
        {
            int index = 0;
            // Slots are filled from index 0 in key order, so the filled slots are the first
            // entries of ChildMaterialItemList. ItemAutoMakeStart relies on this when it indexes
            // the list by grid child count.
            foreach (long matID in materialsData.Material.Keys)
            {
                // A zero key is skipped and uses no slot.
                if (matID == 0)
                    continue;

                int itemCount = materialsData.Material[matID];
                WELVAVEX.Item childItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(matID);
                int haveItemNum = childItem != null ? childItem.count : 0;

                string strCnt = (haveItemNum >= itemCount) ? string.Empty : "[FF2626]";

                ChildMaterialItemList[index].transform.parent = ChildMaterialItemGrid.transform;
                ChildMaterialItemList[index].gameObject.SetActive(true);

                ChildMaterialItemList[index].SetItemDataNameAndColorBG(TableManager.GetItemListByItemID(matID),
                                                                                        strCnt + haveItemNum.ToString() +
                                                                                        " [FFFFFF]/ " + itemCount.ToString());
                // The required count is stored on the slot. CommonItemClicked passes it on as the
                // next need count, and ItemAutoMakeStart uses it as the number of icon copies to
                // fly.
                ChildMaterialItemList[index].GetComponent<ExtraObjectScript>().data = itemCount;

                Singleton<GameManager>.instance.UIManager.RemoveNewObj(ChildMaterialItemList[index].gameObject);

                // The marker is shown only when the player is short, the shortfall cannot be built
                // from this material's own sub-materials, and the item can be searched for.
                // Example: need 4, have 1 checks a shortfall of 3.
                if(haveItemNum < itemCount && !Util.IsAbleMaterialEvolByChilds(matID, itemCount - haveItemNum) && Util.IsSearchAbleByChilds(matID))
                {
                   Singleton<GameManager>.instance.UIManager.AddNewObj(ChildMaterialItemList[index].gameObject, 1.0f, -55, 55);
                }else
                {
                    Singleton<GameManager>.instance.UIManager.RemoveNewObj(ChildMaterialItemList[index].gameObject);
                }
                
                
                index++;
            }
        }
        
        // Repositions after the reparenting above, so only filled slots are laid out.
        ChildMaterialItemGrid.Reposition();
        // The price is for one unit, matching the count of 1 that SelectImteMake sends.
        int itemPrice = Util.GetItemMakePrice(itemListData.ID, 1);

        Util.RegistCurrencyButton(1, itemPrice, 0, MakeButton.gameObject, SelectImteMake, null);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(PriceLabel, 1, itemPrice);
        // The button is enabled only if one unit can be built from sub-materials.
        MakeButton.isEnabled = Util.IsAbleMaterialEvolByChilds(ItemListData.ID, 1);
    }



    // 현재 재료아이템 클릭 시
    void MaterialItemClick(GameObject go)
    {
    
    }

    // 하위 재료 아이템 클릭
    public void CommonItemClicked(GameObject go)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

        Common_Item com = go.GetComponent<Common_Item>();
        // Sub-materials that cannot be made open the search panel. Those that can be made redraw
        // this panel for the sub-material, one level down, with the slot's required count as the
        // new need count.
        if (!Util.IsMakeAbleItem(com.itemListData.ID))
        {
            CharacterInfoMaterialSearchPanel searchPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL, CharData)).GetComponent<CharacterInfoMaterialSearchPanel>();
            searchPanel.SetData(CharData, EquipInfo, com.itemListData, (int)com.GetComponent<ExtraObjectScript>().data);
        }
        else
        {
            SetData(CharData, EquipInfo, com.itemListData, (int)com.GetComponent<ExtraObjectScript>().data);
        }
    }




    // 상위 재료 만들 수 있는지 체크
    bool IsMakeAble(long itemListID)
    {
        // 상위 재료 리스트
        RowDataContainer.Materials_Improvement.DataSegment materialsData = TableManager.GetMaterialsImprovementByParts(itemListID);
        // Here "makeable" only means the improvement table has a row for the item.
        if (materialsData == null)
            return false;

        return true;
    }



    // 현재 선택한 재료 조합
    public void SelectImteMake(GameObject go)
    {
        // 하위 재료가 없을 때
        // 제작 창고와 경험치로만 만들 수 있을 때
        if (Util.IsAbleMaterialEvolByOnce(ItemListData.ID, 1))
        {
            // Direct make of one unit, when the check above passes without needing sub-materials
            // to be built. If neither check passes, no request is sent.
            WELVAVEX.EFItemMake.Req req = new WELVAVEX.EFItemMake.Req();
            req.itemId = ItemListData.ID;
            req.count = 1;
            req.SetCallBack(this.ItemMakeCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req); 
        }
        else if (Util.IsAbleMaterialEvolByChilds(ItemListData.ID, 1))
        {
            // Auto-make of one unit, building it through its sub-materials.
            WELVAVEX.EFItemAutoMake.Req req = new WELVAVEX.EFItemAutoMake.Req();
            req.itemId = ItemListData.ID;
            req.count = 1;
            req.SetCallBack(this.ItemAutoMakeCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req); 
        }

    }

    void ItemMakeCallback(string data)
    {
        WELVAVEX.EFItemMake.Ack ack = NJson.Decode<WELVAVEX.EFItemMake.Ack>(data);
        // Applies the server result to local data, then redraws this panel and schedules the
        // character panel refresh.
        System.Action FinishCallback = () =>
        {
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(ack.gain);
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(ack.costs);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

            SetData(CharData, EquipInfo, ItemListData, NeedCount);
            StartCoroutine(this.DelayCharacterInfoPanelSetData());    
           
        };
        // For a direct make the refresh runs at once, before the direction panel opens in mode 2.
        FinishCallback();        
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, 2, null));
    }

    void ItemAutoMakeCallback(string data)
    {
        WELVAVEX.EFItemAutoMake.Ack ack = NJson.Decode<WELVAVEX.EFItemAutoMake.Ack>(data);

        // Same refresh as the direct make plus an effect, but held back so it can be handed to the
        // direction panel.
        System.Action FinishCallback = () =>
            {
                Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(ack.gain);
                Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(ack.costs);
                Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

                SetData(CharData, EquipInfo, ItemListData, NeedCount);
                
                UIDirectionManager.ShowCommonEff(gameObject, Variable.GetVector3(175.0f, 65.0f, -200.0f),
                                                    TableManager.ParseUICode("Hero_UI_70"), 20, gameObject.GetComponent<UIPanel>().depth + 90);
                StartCoroutine(this.DelayCharacterInfoPanelSetData());
            };
        
        List<MaterialNeedCount> matNeetCountList = new List<MaterialNeedCount>();        
        // Read before FinishCallback applies the ack, so this is the local count from before this
        // result.
        int haveItemNum = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(ItemListData.ID);
        // Shortfall is need minus owned, with a minimum of 1. Example: NeedCount 5 and have 2
        // gives 3; have 6 gives 1.
        if(NeedCount - haveItemNum <= 0)
        {
            Util.SetFastEvolMaterialList(matNeetCountList, ItemListData.ID, 1);
        }else
        {
            Util.SetFastEvolMaterialList(matNeetCountList, ItemListData.ID, NeedCount - haveItemNum);
        }
        
                
        // With no materials to show, refreshes immediately and opens the direction panel in mode
        // 2, as a direct make does.
        if (matNeetCountList.Count == 0)
        {
            FinishCallback();
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, 2, null));

            return;
        }

        // Otherwise the direction panel gets FinishCallback and the material list in mode 4, so
        // the refresh is left to it.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, 4, FinishCallback, CharData ,EquipInfo, NeedCount ,matNeetCountList));
    }

    IEnumerator  DelayCharacterInfoPanelSetData()
    {
        // Waits 0.5 s, then redraws the character info panel only if it is open, using that
        // panel's own stored property.
        yield return new WaitForSeconds(0.5f);
        GameObject characterPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL);

        if (characterPanel != null)
        {
            characterPanel.GetComponent<CharacterInfoPanel>().SetData(characterPanel.GetComponent<CharacterInfoPanel>().charProperty);
        }
    }

    public void ItemAutoMakeStart(MaterialNeedCount materialNeedCount)
    {
        // Hides the make button while the animation plays.
        MakeButton.gameObject.SetActive(false);
        
        MaterialCount.text = "0 / " + materialNeedCount.needCount.ToString();
        RowDataContainer.Materials_Improvement.DataSegment materialsData = TableManager.GetMaterialsImprovementByParts(materialNeedCount.materialItemID);
        // The grid's child count equals the number of filled slots, because SetData moved the
        // unused slots out and the filled ones come first in the list.
        int childCount = (int)ChildMaterialItemGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Common_Item itemGet = ChildMaterialItemList[i];
            // Slots with no required count, or a count of zero, get no animation.
            if(itemGet.gameObject.GetComponent<ExtraObjectScript>().data == null ||
                (int)itemGet.gameObject.GetComponent<ExtraObjectScript>().data == 0)
                continue;

            int itemCount = materialsData.Material[itemGet.itemListData.ID];
            WELVAVEX.Item childItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemGet.itemListData.ID);
            int haveItemNum = childItem != null ? childItem.count : 0;

            // When short, the slot label shows the full required count, as if the shortfall were
            // covered.
            if (haveItemNum < itemCount)
            {
                itemGet.MaterialCount.text = itemCount.ToString() + " / " + itemCount.ToString();
            }
            

            // One flying copy per required unit; a requirement of 3 sends three copies.
            for(int j =0 ; j <  (int)itemGet.gameObject.GetComponent<ExtraObjectScript>().data ; ++j)
            {
                // Each copy goes under the main icon's parent, gets a tail effect, and has its
                // name and count hidden.
                GameObject  gob = NGUITools.AddChild(MaterialItemParent.gameObject, itemGet.gameObject);    
                NGUITools.AddChild(gob, (GameObject)ResourceManager.ResourcesLoad("UI/Effect/eff_UI_compose_item_tail"));
                gob.GetComponent<Common_Item>().HideMaterialNameLabelAndCount();

                float duration = 0.17f;
                // Copies are staggered 0.01 s apart: j=0 starts at 0.05 s and j=2 at 0.07 s, and
                // each tween lasts 0.17 s.
                float delay = 0.01f * j + 0.05f;

                gob.transform.localScale = itemGet.transform.localScale;
                // Scales from the slot's scale to the scale of the main icon's parent.
                TweenScale scale = TweenScale.Begin(gob, duration, MaterialItemParent.transform.localScale);
                scale.from = itemGet.transform.localScale;
                scale.delay = delay;


                // The world position is copied from the slot so the tween starts where the slot is
                // shown, then moves to local zero, the parent's origin.
                gob.transform.position = itemGet.transform.position;
                TweenPosition position = TweenPosition.Begin(gob, duration, Vector3.zero);
                position.from = gob.transform.localPosition;
                position.delay = delay;
                // The curve starts flat and ends with a slope of 3, so the copy speeds up into the
                // target.
                position.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0,0), new Keyframe(1, 1, 3, 0));
                
                

                // Only the last copy of the last grid slot ends the sequence. When bDestroy is
                // false, it updates the counts, starts the direction panel and removes itself.
                if(j == (int)itemGet.gameObject.GetComponent<ExtraObjectScript>().data - 1 && i ==childCount - 1)
                    position.onFinished.Add(new EventDelegate(delegate(){
                    {
                        if (bDestroy == false)
                        {
                            ItemAutoMakeStartEnd(materialNeedCount);
                            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.UI_DIRECTION_PANEL).GetComponent<UIDirectionPanel>().StartDirection();
                            GameObject.Destroy(gob);
                        }
                        
                    }}));
                else
                {
                    // Every other copy just destroys itself when it arrives.
                    position.onFinished.Add(new EventDelegate(delegate(){
                    {
                         GameObject.Destroy(gob);
                    }}));
                }                
            }
        }
    }

    void ItemAutoMakeStartEnd(MaterialNeedCount materialNeedCount)
    {
        // Returns if the label is gone; Unity's null test also matches destroyed objects.
        if(MaterialCount == null)
            return;

        // Shows the main material count as complete.
        MaterialCount.text = materialNeedCount.needCount.ToString() + " / " + materialNeedCount.needCount.ToString();

        // The effect is placed 200 units in front of this panel's local z.
        UIDirectionManager.ShowCommonEff(MaterialItemParent, Variable.GetVector3(0.0f, 0.0f, this.transform.localPosition.z - 200),
                TableManager.ParseUICode("Hero_UI_70"), 20, gameObject.GetComponent<UIPanel>().depth + 90);

        RowDataContainer.Materials_Improvement.DataSegment materialsData = TableManager.GetMaterialsImprovementByParts(materialNeedCount.materialItemID);
        int childCount = (int)ChildMaterialItemGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Common_Item itemGet = ChildMaterialItemList[i];
            if(itemGet.gameObject.GetComponent<ExtraObjectScript>().data == null ||
                (int)itemGet.gameObject.GetComponent<ExtraObjectScript>().data == 0)
                continue;

            int itemCount = materialsData.Material[itemGet.itemListData.ID];
            WELVAVEX.Item childItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemGet.itemListData.ID);
            int haveItemNum = childItem != null ? childItem.count : 0;
            
            // Shows what remains after the required amount is used: have 5 and need 3 gives "2 /
            // 3"; have 1 gives "0 / 3".
            int lastRemainCount = haveItemNum - itemCount;
            if(lastRemainCount < 0)
            {
                 itemGet.MaterialCount.text = "0" + " / " + itemCount.ToString();    
            }else
            {
            itemGet.MaterialCount.text = (haveItemNum - itemCount).ToString() + " / " + itemCount.ToString();
            }
            

        }
        // The reward sound closes the sequence.
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);
    }
}
