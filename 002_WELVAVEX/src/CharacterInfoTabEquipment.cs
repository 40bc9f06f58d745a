/*
 * Shows the equipment tab of a character info screen, either as an evolution view for the selected
 * equipment part or as an advance view when the whole set qualifies. Set takes the selected part
 * from CharacterInfoPanel and picks the view. SetEvolutionGroup and SetMaterial fill in the
 * labels, the material slots and the gold prices. The Select methods send evolve, auto-evolve or
 * advance requests to the game server, and their callbacks update NetdataManager and replay a
 * direction panel. All-evolution works as a chain: each finished step calls SelectAllEvolution
 * again until no part is left, and sendAllEvolution blocks the all-evolution button while the
 * chain runs.
 */
using UnityEngine;
using WELVAVEX;
using System.Collections;
using System.Collections.Generic;

public class CharacterInfoTabEquipment : CharacterInfoTabBase
{
    public GameObject evolutionGroup;
    public GameObject evoItemRoot;
    /// <summary>
    /// Preview item built once in Init from equipmentItemPrefab and refreshed on every
    /// SetEvolutionGroup call.
    /// </summary>
    CharacterInfoEquipmentItem evoItem;
    public UILabel evoNameLabel;
    public UILabel evoValueLabel;
    public UILabel evoPlusLabel;
    public GameObject evoLevelLockGroup;
    public UILabel evoLevelLockLabel;
    public UILabel evoSubTitleLabel;
    public UILabel evoCompleteLabel;
    public UIGrid evoMaterialItemGrid;
    public UIButton evoAllButton;
    public UILabel evoAllPriceLabel;
    public UIButton evoButton;
    public UILabel evoButtonLabel;
    public UILabel evoPriceLabel;

    public GameObject advenceGroup;

    public GameObject commonItemPrefab;
    public GameObject equipmentItemPrefab;

    /// <summary>
    /// Pool of material slots. SetMaterial creates three of them on its first call and then reuses
    /// them, hiding whichever slots the current recipe does not need.
    /// </summary>
    List<Common_Item> evoMaterialItemList = new List<Common_Item>();

    Vector3 UnSelectMaterialItemScale = new Vector3(0.72f, 0.72f, 0.72f);

    CharacterInfoEquipmentItem selectEquipmentItem;
    /// <summary>
    /// True from the moment SelectAllEvolution sends a request until it finds no evolvable part
    /// left. Set clears it, and while it is true SetMaterial keeps the all-evolution button
    /// disabled.
    /// </summary>
    bool sendAllEvolution = false;

    public override void Init()
    {
        base.Init();
        // Only one preview instance is created here, so calling Init more than once would add
        // further children under evoItemRoot.
        evoItem = NGUITools.AddChild(evoItemRoot, equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>();
        evoItem.transform.FindChild("TopSprite").gameObject.SetActive(false);
    }

    public override void Set()
    {
        base.Set();
        // Opening the tab again clears any all-evolution chain flag left over from an earlier
        // visit.
        sendAllEvolution = false;
        // The selected part is owned by CharacterInfoPanel, and this tab reads and briefly changes
        // its equipInfo.
        selectEquipmentItem = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().selectEquipmentItem;
        evolutionGroup.SetActive(false);
        advenceGroup.SetActive(false);

        // The advance view takes priority. The evolution view shows only when the character group
        // cannot advance.
        if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charProperty.Evolution_Group_Index) == true)
        {
            SetAdvenceGroup();
        }
        else
        {
            SetEvolutionGroup();
        }
    }

    public void SetEvolutionGroup()
    {
        advenceGroup.SetActive(false);
        evolutionGroup.SetActive(true);

        // The state drives the whole layout: 0 shows the level lock, 1 and 2 show the stat gain,
        // and 3 shows the completion text without material slots.
        int state = Util.GetEquipmentEvolutionState(charInfo.charGrp, selectEquipmentItem.GetPartType());
        evoItem.Set(charProperty, charInfo, selectEquipmentItem.GetPartType(), false);
        // This lookup happens before the grade is raised, so in state 0 the required character
        // level comes from the row for the current grade.
        RowDataContainer.Equipment_Improvement.DataSegment improvementData = TableManager.GetEquipmentImprovement(charInfo.charGrp, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade);

        if(state != 3)
        {
            // The shared grade is raised for a moment so the name, colour and grade lookups below
            // describe the next grade. It must be lowered again before the stat and material code
            // runs.
            selectEquipmentItem.equipInfo.grade++;
        }

        RowDataContainer.Equipment_Parts.DataSegment equipPartData = TableManager.GetEquipmentPartsByPartID(selectEquipmentItem.GetPartType());
        RowDataContainer.Equipment_Grade.DataSegment equipGradeData = TableManager.GetEquipmentGradeByGrade(selectEquipmentItem.equipInfo.grade);
        RowDataContainer.LDColor.DataSegment equipGradeColorData = TableManager.GetLDColorByID(equipGradeData.BGColor);
        Color equipGradeColor = Util.GetLDColor(equipGradeColorData);

        // In state 0 no value is shown. States 1 and 2 add the plus label, and state 3 swaps the
        // material grid for the completion label.
        evoValueLabel.gameObject.SetActive(state != 0);
        evoPlusLabel.gameObject.SetActive(state == 1 || state == 2);
        evoLevelLockGroup.SetActive(state == 0);
        evoMaterialItemGrid.gameObject.SetActive(state != 3);
        evoCompleteLabel.gameObject.SetActive(state == 3);

        evoNameLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment"), new object[] { equipGradeData.GradeText, equipGradeData.GradeText2, equipPartData.PartsText });
        evoNameLabel.color = equipGradeColor;

        switch (state)
        {
            case 0:
                evoSubTitleLabel.text = TableManager.ParseUICode("Hero_UI_49");
                evoLevelLockLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_95"), new object [] { improvementData.CharLevel.ToString()});

                break;

            case 1:
            case 2:
                evoSubTitleLabel.text = TableManager.ParseUICode("Hero_UI_49");
                break;

            case 3:
                evoSubTitleLabel.text = TableManager.ParseUICode("Hero_UI_63");
                evoCompleteLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_94"), new object[] { Variable.GetString(Util.GetNGUILabelColorByLDColorData(equipGradeColorData), equipGradeData.GradeText), equipGradeData.GradeText2 + "[-]"});
                break;
        }

        if (state != 3)
        {
            // Puts the grade back to its stored value. SetMaterial and the stat values below read
            // it, as do later requests.
            selectEquipmentItem.equipInfo.grade--;
        }

        int statValue = Util.GetEquipPartDataStatValue(charProperty, equipPartData.StatC);

        // The part row is looked up again after the grade is restored. Part lookups take only the
        // part type, so the row is the same one as above.
        equipPartData = TableManager.GetEquipmentPartsByPartID(selectEquipmentItem.GetPartType());
        // Both values use the real grade. For example, with grade 2 the current value is computed
        // at 2 and the next value at 3, and their difference goes into the plus label.
        float curStatValue = Util.GetEquipPartDataResultValue(selectEquipmentItem.GetPartType(), statValue, equipPartData.UpgradeIndex, selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level);
        float nextStatValue = Util.GetEquipPartDataResultValue(selectEquipmentItem.GetPartType(), statValue, equipPartData.UpgradeIndex, (selectEquipmentItem.equipInfo.grade + 1), selectEquipmentItem.equipInfo.level);

        if (state != 3)
        {
            // Before completion the value label previews the next grade. At state 3 it shows the
            // value the part has reached.
            evoValueLabel.text = Util.GetStatValueString(equipPartData.StatC) + ": " + nextStatValue;
        }
        else
        {
            evoValueLabel.text = Util.GetStatValueString(equipPartData.StatC) + ": " + curStatValue;
        }
        // This is always filled in, but the label is visible only in states 1 and 2.
        evoPlusLabel.text = "+" + (nextStatValue - curStatValue) + " ▲";

        SetMaterial();
    }

    void SetMaterial()
    {
        // Slots are created lazily and only once. Each one is wired to CommonItemClicked, with its
        // own Common_Item passed in as the click parameter.
        if (evoMaterialItemList.Count == 0)
        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject newObj = NGUITools.AddChild(evoMaterialItemGrid.gameObject, commonItemPrefab);
                Common_Item item = newObj.GetComponent<Common_Item>();

                UIEventTrigger trigger = newObj.GetComponent<UIEventTrigger>();
                if (null != trigger && null != item)
                {
                    EventDelegate del = new EventDelegate();
                    del.Set (base.gameObject.GetComponent<CharacterInfoTabEquipment>(), "CommonItemClicked");

                    // The parameter holds the slot's own Common_Item, so CommonItemClicked knows
                    // which material was tapped.
                    EventDelegate.Parameter paramItemData = new EventDelegate.Parameter(item, string.Empty);
                    del.parameters[0] = paramItemData;

                    trigger.onClick.Add(del);
                }

                evoMaterialItemList.Add(item);
            }
        }

        foreach (Common_Item item in evoMaterialItemList)
        {
            item.gameObject.SetActive(false);
            item.transform.localScale = UnSelectMaterialItemScale;
            // Each slot is parked under the tab object, outside the grid. Only the slots moved
            // back below take part in Reposition.
            item.transform.parent = base.gameObject.transform;
        }

        // The improvement row for the current grade lists the material item ids and the count
        // needed of each.
        RowDataContainer.Equipment_Improvement.DataSegment improvementData = TableManager.GetEquipmentImprovement(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade);

        int curIdx = 0;
        foreach (long itemId in improvementData.Material.Keys)
        {
            // An item id of zero is skipped and takes no slot.
            if (itemId == 0)
                continue;
            int nItemCount = improvementData.Material[itemId];
            WELVAVEX.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemId);
            int hasItemCout = null != item ? item.count : 0;
            // Any shortfall turns the owned count red. For example, owning 3 of 5 gives "[FF2626]3
            // [FFFFFF]/ 5", while owning 5 of 5 gives "5 [FFFFFF]/ 5".
            string cntColorStr = (hasItemCout >= nItemCount) ? string.Empty : "[FF2626]";
             
            evoMaterialItemList[curIdx].transform.parent = evoMaterialItemGrid.transform;
            evoMaterialItemList[curIdx].gameObject.SetActive(true);
            evoMaterialItemList[curIdx].SetItemDataNameAndColorBG(TableManager.GetItemListByItemID(itemId), cntColorStr + hasItemCout + " [FFFFFF]/ " + nItemCount);
            // The needed count is stored on the slot so CommonItemClicked can pass it to the
            // search or make panel.
            evoMaterialItemList[curIdx].GetComponent<ExtraObjectScript>().data = nItemCount;

            // The new marker goes on only when the player is short, the shortfall cannot be made
            // from child materials, and the item can be searched for. Otherwise the marker is
            // removed, so a marker from an earlier refresh does not stay.
            if ((hasItemCout < nItemCount) &&  (!Util.IsAbleMaterialEvolByChilds(itemId, nItemCount - hasItemCout)) && (Util.IsSearchAbleByChilds (itemId) == true))
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(evoMaterialItemList[curIdx].gameObject);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj (evoMaterialItemList[curIdx].gameObject);
            }

            ++curIdx;
        }

        evoMaterialItemGrid.Reposition();

        List <int>  evoList = Util.GetEquipmentAllEvolutionPartsList(charProperty.Evolution_Group_Index);
        // The all-evolution price is the sum over every evolvable part, computed in
        // GetAllEvolPrice.
        int allEvolPrice = GetAllEvolPrice(evoList);

        if (evoList.Count > 0 && sendAllEvolution == false)
        {
            evoAllButton.isEnabled = true;
        }
        else
        {
            evoAllButton.isEnabled = false;
        }

        Util.RegistCurrencyButton((int)ITEM_TYPE.ITEM_Gold, allEvolPrice, 0, evoAllButton.gameObject, SelectAllEvolution, null);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(evoAllPriceLabel, (int)ITEM_TYPE.ITEM_Gold, allEvolPrice);

        int priceGold = improvementData.NeedGold;
        // The evolution button follows the same order as SelectEvolution. It first tries a plain
        // evolve, which costs NeedGold. If that fails it tries the check with the extra flag,
        // which allows auto-evolution and adds the gold needed to craft child materials. If both
        // fail the button is disabled.
        if (Util.EquipmentEvolutionAbleCheack(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level) == true)
        {
            evoButton.isEnabled = true;
            evoButtonLabel.text = TableManager.ParseUICode("Hero_UI_12");
            priceGold = improvementData.NeedGold;
        }
        else if (Util.EquipmentEvolutionAbleCheack(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level, true) == true)
        {
            evoButton.isEnabled = true;
            evoButtonLabel.text = TableManager.ParseUICode("Hero_UI_79");
            priceGold = improvementData.NeedGold + Util.GetGoldEquipmentEvolutionByChilds(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level);
        }
        else
        {
            evoButton.isEnabled = false;
            priceGold = improvementData.NeedGold;
        }

        Util.RegistCurrencyButton((int)ITEM_TYPE.ITEM_Gold, priceGold, 0, evoButton.gameObject, SelectEvolution, null);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(evoPriceLabel, (int)ITEM_TYPE.ITEM_Gold, priceGold);
    }

    void MaterialItemClick(GameObject go)
    {}

    void CommonItemClicked (Common_Item com) {

        // The sound plays before either panel opens.
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UISOUND_TYPE.SELECT]);
        GameObject ret;
        // Items that cannot be made open the search panel, and items that can be made open the
        // make panel. Both panels get the needed count that SetMaterial stored.
        if (Util.IsMakeAbleItem(com.itemListData.ID) == false)
        {
            ret = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL, charProperty));
            ret.GetComponent<CharacterInfoMaterialSearchPanel>().SetData (charProperty, selectEquipmentItem.equipInfo, com.itemListData, (int)com.GetComponent<ExtraObjectScript>().data);
        }
        else
        {
            ret = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL, charProperty));
            ret.GetComponent<CharacterInfoMaterialMakePanel>().SetData (charProperty, selectEquipmentItem.equipInfo, com.itemListData, (int)com.GetComponent<ExtraObjectScript>().data);
        }
    }

    public void SelectEvolution(GameObject go)
    {
        // The check is repeated at send time with the same two conditions SetMaterial used for the
        // button. If neither passes, no request is sent.
        if (Util.EquipmentEvolutionAbleCheack(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level) == true)
        {
            EFItemEvol.Req req = new EFItemEvol.Req();
            req.charGrp = charProperty.Evolution_Group_Index;
            req.parts = selectEquipmentItem.GetPartType();
            req.SetCallBack(ItemEvolutionCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else if (Util.EquipmentEvolutionAbleCheack(charProperty.Evolution_Group_Index, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade, selectEquipmentItem.equipInfo.level, true) == true)
        {
            EFItemAutoEvol.Req req = new EFItemAutoEvol.Req();
            req.charGrp =  charProperty.Evolution_Group_Index;
            req.parts = selectEquipmentItem.GetPartType();

            // The material dictionary below is built only to write a debug log of owned and needed
            // counts. The request carries only the character group and the part.
            RowDataContainer.Equipment_Improvement.DataSegment improvementData = TableManager.GetEquipmentImprovement(charInfo.charGrp, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade);
            Dictionary<long, MaterialItem> needMaterialitemDic = new Dictionary<long, MaterialItem>();
            foreach (long itemId in improvementData.Material.Keys)
            {
                int nItemCount = improvementData.Material[itemId];
                Util.AddNeedMaterialEvolDic(needMaterialitemDic, itemId, nItemCount);
            }

            string resultTxt = "EFItemAutoEvol Start!!\n";
            foreach (long materialItemId in needMaterialitemDic.Keys)
            {
                // Entries with a use count of zero are left out of the log.
                if (needMaterialitemDic[materialItemId].useCount == 0) continue;
                int hasItemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(materialItemId);
                resultTxt +=  "ItemID: " + materialItemId.ToString() + "  ItemName: " + TableManager.GetItemListByItemID(materialItemId).Name + "  HasCount: " + hasItemCount.ToString () + "  NeedCount: " + needMaterialitemDic[materialItemId].useCount.ToString () + "\n";
            }
            Debug.Log(resultTxt);

            req.SetCallBack(ItemFastEvolutionCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req);
        }
    }

    /// <summary>
    /// Rebuilds the panel around the evolved part: it refreshes the part's item, selects it again,
    /// and redraws this tab. The completion effect is optional so the fast-evolution paths can play
    /// it later.
    /// </summary>
    void EvolAckEffect (int parts, bool isEffect = true)
    {
        // The refresh runs only if the character info panel is still open.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL) != null)
        {
            //1.현재 보고 있었던 화면으로 갱신
            characterInfoPanel.SetEquipmentItem(parts);
            characterInfoPanel.SelectEquipmentItem(characterInfoPanel.GetCharInfoEquipItem(parts).gameObject);

            //2. SetEvolutionGroup를 호출 주면 해야함.
            SetEvolutionGroup();

            //3. 완료 이팩트
            if (isEffect == true)
            {
                UIDirectionManager.ShowCommonEff(base.gameObject, Variable.GetVector3(175f, 65f, -200f), TableManager.ParseUICode("Hero_UI_63"),  20, characterInfoPanel.GetComponent<UIPanel>().depth + 100);
            }
        }
    }

    void ItemEvolutionCallback(string data)
    {
        EFItemEvol.Ack ack = NJson.Decode<EFItemEvol.Ack> (data);
        // The animation start grade is read from the selected item before SetItemEvolution stores
        // the result.
        characterInfoPanel.ChangeEqipmentAniStart (ack.parts, selectEquipmentItem.equipInfo.grade, ack.grade);


        Singleton<GameManager>.instance.NetdataManager.SetItemEvolution (ack);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (ack.asset);


        // The panel is refreshed after the new data is stored, so SetEvolutionGroup shows the
        // evolved grade.
        EvolAckEffect(ack.parts);

        System.Action skipAction = () =>
        {
            characterInfoPanel.SetData(charProperty);
        };

        // The direction panel gets the type, the action for when it ends or is skipped, and a 0.7
        // value that the all-evolution path does not pass.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, new object[] { UIDirectionPanel.TYPE.EQUIP_MAKE, skipAction, 0.7f }));
    }

    void ItemAllEvolutionCallback(string data)
    {
        EFItemEvol.Ack ack = NJson.Decode<EFItemEvol.Ack> (data);
        // During all-evolution the evolved part need not be the selected one, so the start grade
        // is taken as one below the new grade. For example, ack.grade 4 animates from 3 to 4.
        characterInfoPanel.ChangeEqipmentAniStart (ack.parts, ack.grade - 1, ack.grade);

        Singleton<GameManager>.instance.NetdataManager.SetItemEvolution (ack);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (ack.asset);

        EvolAckEffect(ack.parts);

        System.Action skipAction = () =>
        {
            // The skip action keeps the chain going by evolving the next part in line. The chain
            // stops when SelectAllEvolution finds an empty list.
            SelectAllEvolution(null);
            characterInfoPanel.SetData(charProperty);
        };

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, new object[] { UIDirectionPanel.TYPE.EQUIP_MAKE, skipAction }));
    }

    void ItemFastEvolutionCallback(string data)
    {
        EFItemAutoEvol.Ack itemEvolAck = NJson.Decode<EFItemAutoEvol.Ack>(data);
        // A nonzero lackItem index means the server refused for missing items. The lack data is
        // stored, a message is shown, and nothing else from the reply is applied.
        if (itemEvolAck.lackItem.idx != 0)
        {
            Singleton<GameManager>.instance.NetdataManager.SetRecieveLackItem(itemEvolAck.lackItem);
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Item_Need_Refresh");
            return;
        }

        // The panel is refreshed without the effect. The evolution result is stored only when the
        // direction panel runs evolAction.
        EvolAckEffect(itemEvolAck.parts, false);

        System.Action evolAction = () =>
        {
            //성급완료
            UIDirectionManager.ShowCommonEff(base.gameObject, Variable.GetVector3(175f, 65f, -200f), TableManager.ParseUICode("Hero_UI_63"), 20, characterInfoPanel.GetComponent<UIPanel>().depth + 100);
            // The start grade comes from the panel's item, which still has the old grade because
            // SetItemEvolution runs on the next line.
            characterInfoPanel.ChangeEqipmentAniStart(itemEvolAck.parts, characterInfoPanel.GetCharInfoEquipItem(itemEvolAck.parts).equipInfo.grade, itemEvolAck.grade);
            Singleton<GameManager>.instance.NetdataManager.SetItemEvolution(itemEvolAck);
            // Auto-evolution reports gained and spent items and the changed assets separately. All
            // of them are stored before the panel is refreshed.
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(itemEvolAck.gain);
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(itemEvolAck.costs);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(itemEvolAck.assets);

            //효과
            characterInfoPanel.SetData(charProperty);
        };

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, new object[] { UIDirectionPanel.TYPE.EQUIP_FAST_EVOL, evolAction, charProperty, itemEvolAck.parts, characterInfoPanel.GetCharInfoEquipItem(itemEvolAck.parts).equipInfo }));
    }

    void ItemAllFastEvolutionCallback(string data)
    {
        EFItemAutoEvol.Ack itemEvolAck = NJson.Decode<EFItemAutoEvol.Ack>(data);
        if (itemEvolAck.lackItem.idx != 0)
        {
            Singleton<GameManager>.instance.NetdataManager.SetRecieveLackItem(itemEvolAck.lackItem);
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Item_Need_Refresh");
            return;
        }
        // Same refusal handling and refresh as ItemFastEvolutionCallback, but this one continues
        // the all-evolution chain.
        EvolAckEffect(itemEvolAck.parts, false);

        System.Action evolAction = () =>
        {
            //성급완료
            UIDirectionManager.ShowCommonEff(base.gameObject, Variable.GetVector3(175f, 65f, -200f), TableManager.ParseUICode("Hero_UI_63"), 20, characterInfoPanel.GetComponent<UIPanel>().depth + 100);

            characterInfoPanel.ChangeEqipmentAniStart(itemEvolAck.parts, characterInfoPanel.GetCharInfoEquipItem(itemEvolAck.parts).equipInfo.grade, itemEvolAck.grade);
            Singleton<GameManager>.instance.NetdataManager.SetItemEvolution(itemEvolAck);
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(itemEvolAck.gain);
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(itemEvolAck.costs);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(itemEvolAck.assets);
            //효과

            StartCoroutine(DelayCharacterInfoPanelSetData());
        };

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, new object[] { UIDirectionPanel.TYPE.EQUIP_FAST_EVOL, evolAction, charProperty, itemEvolAck.parts, characterInfoPanel.GetCharInfoEquipItem(itemEvolAck.parts).equipInfo }));
    }

    IEnumerator DelayCharacterInfoPanelSetData()
    {
        // Half a second passes before the next all-evolution step is sent.
        yield return new WaitForSeconds(0.5f);
        // The chain step is skipped if this tab has been destroyed or the character info panel has
        // closed in the meantime, which ends the chain.
        if (this.bDestroy == false)
        {
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL) != null)
			{
				SelectAllEvolution(null);
				characterInfoPanel.SetData(charProperty);
			}
        }
    }

    public void SelectAllEvolution(GameObject go)
    {
        // Parts are evolved one at a time, always the first entry of the current list. The list is
        // fetched again on every step, so it shrinks as parts finish.
        List<int> evoList = Util.GetEquipmentAllEvolutionPartsList(charProperty.Evolution_Group_Index);

        if (evoList.Count > 0)
        {
            // Setting the flag here keeps the all-evolution button disabled through the whole
            // chain.
            sendAllEvolution = true;
            WELVAVEX.Character.Equip equip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charProperty.Evolution_Group_Index, evoList[0]);
            // The first part is sent as a plain evolve if it qualifies. Otherwise it is sent as an
            // auto-evolve, with no second check.
            if (Util.EquipmentEvolutionAbleCheack(charProperty.Evolution_Group_Index, evoList[0], equip.grade, equip.level) == true)
            {
                EFItemEvol.Req req = new EFItemEvol.Req();
                req.charGrp = charProperty.Evolution_Group_Index;
                req.parts = evoList[0];
                req.SetCallBack(ItemAllEvolutionCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req);
            }
            else
            {
                EFItemAutoEvol.Req req = new EFItemAutoEvol.Req();
                req.charGrp = charProperty.Evolution_Group_Index;
                req.parts = evoList[0];

                // As in SelectEvolution, the material dictionary feeds only the debug log. It uses
                // the improvement row of the selected item.
                RowDataContainer.Equipment_Improvement.DataSegment improvementData = TableManager.GetEquipmentImprovement(charInfo.charGrp, selectEquipmentItem.GetPartType(), selectEquipmentItem.equipInfo.grade);
                Dictionary<long, MaterialItem> needMaterialitemDic = new Dictionary<long, MaterialItem>();
                foreach (long itemId in improvementData.Material.Keys)
                {
                    int nItemCount = improvementData.Material[itemId];
                    Util.AddNeedMaterialEvolDic(needMaterialitemDic, itemId, nItemCount);
                }

                string resultTxt = "EFItemAutoEvol Start!!\n";
                foreach (long materialItemId in needMaterialitemDic.Keys)
                {
                    if (needMaterialitemDic[materialItemId].useCount == 0) continue;
                    int hasItemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(materialItemId);
                    resultTxt += "ItemID: " + materialItemId.ToString() + "  ItemName: " + TableManager.GetItemListByItemID(materialItemId).Name + "  HasCount: " + hasItemCount.ToString() + "  NeedCount: " + needMaterialitemDic[materialItemId].useCount.ToString() + "\n";
                }
                Debug.Log(resultTxt);

                req.SetCallBack(ItemAllFastEvolutionCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req);
            }
        }
        else
        {
            // An empty list ends the chain and lets SetMaterial enable the all-evolution button
            // again.
            sendAllEvolution = false;
        }
    }


    public void SelectAdvenceInfo()
    {
        // The info panel gets the character property and info in an object array.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_ADVENCE_INFO_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_ADVENCE_INFO_PANEL, new object[] { charProperty, charInfo }));
    }

    public void SetAdvenceGroup()
    {
        evolutionGroup.SetActive(false);
        advenceGroup.SetActive(true);
        // The advance view is filled in by CharacterAdvenceInfoScript on this same object.
        base.gameObject.GetComponent<CharacterAdvenceInfoScript>().SetData(charProperty, charInfo);
    }

    public void SelectAdvence()
    {
        // If advancing is possible, only the character group is sent. Otherwise the code explains
        // what is missing.
        if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charProperty.Evolution_Group_Index) == true)
        {
            EFItemAdvance.Req req = new EFItemAdvance.Req();
            req.charGrp = charProperty.Evolution_Group_Index;
            req.SetCallBack(ItemAdvanceCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else
        {
            int advenceCount = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charProperty.Evolution_Group_Index);
            // At the top grade nothing happens and no message is shown.
            if (TableManager.GetMaxEquipmentGrade() == advenceCount)
            {
                return;
            }

            RowDataContainer.Equipment_Grade.DataSegment nextData = TableManager.GetEquipmentGradeByGrade(advenceCount + 1);
            RowDataContainer.LDColor.DataSegment ldColorData = TableManager.GetLDColorByID(nextData.BGColor);
            // Without a colour row for the next grade, no message is shown.
            if (ldColorData == null)
            {
                return;
            }

            string parts = string.Empty;
            List <int> partsList = Singleton<GameManager>.instance.NetdataManager.GetPartsListByUnAbleAdvance(charProperty.Evolution_Group_Index);
            // Builds a list of parts that cannot advance yet. Each name is bold and coloured with
            // the next grade's colour, and every entry except the last ends with ", ".
            for (int i = 0; i < partsList.Count; ++i)
            {
                RowDataContainer.Equipment_Parts.DataSegment equipPartsData = TableManager.GetEquipmentPartsByPartID(partsList[i]);
                if (i + 1 == partsList.Count)
                {
                    parts += Variable.GetString("[b]", Util.GetNGUILabelColorByLDColorData(ldColorData), equipPartsData.PartsText, "[-][/b]");
                }
                else
                {
                    parts += Variable.GetString("[b]", Util.GetNGUILabelColorByLDColorData(ldColorData), equipPartsData.PartsText, "[-][/b], ");
                }
            }
            // The message code gets the coloured next grade text in two of its arguments and the
            // parts list in the third.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Item_Need_Craft", new object[] { Variable.GetString(Util.GetNGUILabelColorByLDColorData(ldColorData), nextData.GradeText, "[-]"), Variable.GetString(Util.GetNGUILabelColorByLDColorData(ldColorData), nextData.GradeText, "[-]"), parts });
        }
    }

    void ItemAdvanceCallback(string data)
    {
        EFItemAdvance.Ack ack = NJson.Decode<EFItemAdvance.Ack> (data);
        // The new advance count is stored before the equipment items are refreshed, so the refresh
        // shows it.
        Singleton<GameManager>.instance.NetdataManager.SetItemAdvanceCount(ack.charGrp, ack.itemAdvance);
        characterInfoPanel.SetEquipmentItem();
        System.Action skipAction = () =>
        {
            // The result panel opens only when the direction ends or is skipped, and it gets the
            // updated character from NetdataManager.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_ADVENCE_RESULT_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_ADVENCE_RESULT_PANEL, new object[] { charProperty, Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.charGrp) }));
            characterInfoPanel.SetData(charProperty);
        };

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.UI_DIRECTION_PANEL, new object[] { UIDirectionPanel.TYPE.ADVANCE_UP, skipAction }));
    }

    /// <summary>
    /// Adds up, for each evolvable part, the NeedGold of its current grade plus the gold to craft
    /// child materials. For example, parts needing 100 and 200 gold with child costs of 0 and 50
    /// give 350. An empty list gives 0.
    /// </summary>
    int GetAllEvolPrice(List <int> partsTypeList)
    {
        int priceSum = 0;
        for (int i = 0; i < partsTypeList.Count; ++i)
        {
            WELVAVEX.Character.Equip equip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charProperty.Evolution_Group_Index, partsTypeList[i]);
            RowDataContainer.Equipment_Improvement.DataSegment improvementData = TableManager.GetEquipmentImprovement(charProperty.Evolution_Group_Index, partsTypeList[i], equip.grade);
            priceSum += improvementData.NeedGold;
            priceSum += Util.GetGoldEquipmentEvolutionByChilds(charProperty.Evolution_Group_Index, partsTypeList[i], equip.grade, equip.level);
        }
        return priceSum;
    }
}
