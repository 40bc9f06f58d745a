/*
 * Collection detail screen for one character from a list it can page through with wrap-around. The
 * view is built from table data at its starting grade, with a maxed-out Character used only for
 * the skill list. Init reads the index and list from the relay data; SetLeftCharacterInfo and
 * SetCostumeIcon then rebuild the 3D model, labels, skills and costume strip. Costume icons are
 * named by their position and kept in CostumeList in the same order, which the arrow buttons use
 * to step through them.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using RowDataContainer;

public class CollectionDetailPanel : BasePanel
{
    public UILabel StoryLabel;

    public UILabel CharInfoLabel;

    public UILabel CharacterName;

    public UISprite Attridute;
    public UILabel AttriduteValue;

    public UISprite Position;
    public UILabel PositionValue;

    public GameObject Character3DRoot;
    public GameObject Character3DPrefab;

    public UILabel charBattleInfoLabel;
    public UILabel skillInfoLabel;
    public UILabel charInfoLabel;
    public UILabel soulStoneSearchLabel;
    public UILabel Tab02Label01;
    public UILabel Tab02Label02;
    public LDGrade charInfoGrade;

    public GameObject StoryActiveGroup;
    public GameObject StorynNoneActiveGroup;

    public GameObject featureActiveGroup;
    public GameObject featureNoneActiveGroup;

    public GameObject longStoryButton;
    public GameObject longFeatureButton;

    public GameObject CharacterInfomationGroup;
    public GameObject SkillInfomationGroup;

    public GameObject activeSkillRoot;
    public GameObject passiceSkilRoot;
    public GameObject skilPref;

    public GameObject soulStoneSearchButton;

    public GameObject collectionSkillitemObj;
    public UIScrollView collectionSkillScrollView;
    public UIGrid collectionSkillRoot;

    public UIScrollView costumeIconScrollView;
    public UIGrid costumeIconRoot;
    public GameObject costumeIconObj;

    public GameObject costumeTopArrow;
    public GameObject costumeBottomArrow;

    private Char_List.DataSegment charListData;
    private LDCharacterProperty charData;
    private Common_3dCharacter Common3dChar;

    private int charDataListIndex;
    /// <summary>
    /// The list being paged and the position within it. Init and SetPagePanelData store them
    /// together in the same two-item object array.
    /// </summary>
    private List<Char_List.DataSegment> charDataList = new List<Char_List.DataSegment>();

    /// <summary>
    /// Costume ids in the same order as the icons under costumeIconRoot, so CostumeList[n] belongs
    /// to the icon named n.
    /// </summary>
    private List<int> CostumeList = new List<int>();

    private string LongStoryString = string.Empty;
    private string LongFeatureString = string.Empty;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must be an object array holding an int index at [0] and a List of Char_List
        // rows at [1]. Any other shape makes the casts throw.
        object[] oList = data.relayValue as object[];

        charDataListIndex = (int)oList[0];
        charDataList = (List<Char_List.DataSegment>)oList[1];


        charListData = charDataList[charDataListIndex];
        charData = new LDCharacterProperty(charListData.Evolution_Group_Index, charListData.Start_Grade, 0);
        SetLeftCharacterInfo(charData);
        SetCostumeIcon(charData.Evolution_Group_Index);

        // Registered here and removed in Hide, so a hidden panel no longer toggles the 3D model.
        EventListener.RegistEvent(ShowBigCharacterPanel);
        EventListener.RegistEvent(HideBigCharacterPanel);
        UIEventListener.Get(soulStoneSearchButton).onClick = go =>
        {
            var UIPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL, charData));
            UIPanel.GetComponent<CharacterInfoSoulStoneSearchPanel>().SetData(charData);
        };

        UIEventListener.Get(longStoryButton).onClick = LongStoryPopupPanel;
        UIEventListener.Get(longFeatureButton).onClick = LongFeaturePopupPanel;

        UIEventListener.Get(costumeTopArrow).onClick = TopArrowPress;
        UIEventListener.Get(costumeBottomArrow).onClick = BottonArrowPress;

        SetUI();
    }

    void SetUI()
    {
        CharacterInfomationGroup.SetActive(true);
        SkillInfomationGroup.SetActive(false);

        StoryActiveGroup.SetActive(true);
        StorynNoneActiveGroup.SetActive(false);

        featureActiveGroup.SetActive(false);
        featureNoneActiveGroup.SetActive(true);

        charBattleInfoLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Collection_UI_04"));
        skillInfoLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Collection_UI_08"));
        charInfoLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Collection_UI_07"));
        soulStoneSearchLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Collection_UI_09"));
        Tab02Label02.text = Tab02Label01.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Collection_UI_06"));

        longStoryButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Collection_UI_16");
        longFeatureButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Collection_UI_16");
    }

    public override void Hide()
    {
        base.Hide();

        EventListener.RemoveEvent(ShowBigCharacterPanel);
        EventListener.RemoveEvent(HideBigCharacterPanel);
    }

    void ShowBigCharacterPanel()
    {
        Common3dChar.gameObject.SetActive(false);
    }

    void HideBigCharacterPanel()
    {
        Common3dChar.gameObject.SetActive(true);
    }

    void SetLeftCharacterInfo(LDCharacterProperty charData)
    {
        // The old model is destroyed and a new one created on every call, so Common3dChar always
        // points at the current model. Its click handler is attached only once
        // Com3dCharacterLoadDone runs.
        NGUITools.RemoveAllChild(Character3DRoot);
        var charObj = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
        Common3dChar = charObj.GetComponent<Common_3dCharacter>();
        Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, charData.Evolution_Grade, charData.CostumeID, 0, null, Com3dCharacterLoadDone);
        CharacterName.text = Util.GetCharacterName(charData);

        Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
        AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute);

        Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position);
        PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);

        // Builds a display-only character at the level read from ACCOUNT_MAX_LEVEL, with six
        // equipment slots keyed "1" to "6". Each slot's grade is the length of the equipment grade
        // array. Since every slot gets the same grade, maxE and itemAdvance end up equal to that
        // length.
        WELVAVEX.Character charDataAll = new WELVAVEX.Character();
        charDataAll.charGrp = charData.Evolution_Group_Index;
        charDataAll.grade = charData.Evolution_Grade;
        charDataAll.level = (int)TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value;

        int maxE = 0;

        for (int i = 1; i <= 6; ++i)
        {
            var equip = new WELVAVEX.Character.Equip();
            equip.grade = TableManager.GetEquipmentGradeArray().Length;
            if (maxE < equip.grade)
                maxE = equip.grade;
            equip.level = (int)TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value;
            charDataAll.items.Add(i.ToString(), equip);
        }
        charDataAll.itemAdvance = maxE;

        SelectStory();
        SetGrade(charData.Evolution_Grade);
        SetSkill(charDataAll);
    }

    void SetCostumeIcon(int groupIdx)
    {
        // The first icon gets the 0.7 scale used for the selected costume, and the rest get 0.5.
        // Each icon is named by its index ("0", "1", …), which the arrow handlers parse back into
        // a CostumeList position.
        Util.RemoveAllChild(costumeIconRoot.gameObject);
        CostumeList.Clear();
        var costumes = TableManager.GetCharacterCostumeByGroupIndex(groupIdx);
        for (int i=0; i<costumes.Length; ++i)
        {
            var obj = NGUITools.AddChild(costumeIconRoot.gameObject, costumeIconObj);
            obj.name = i.ToString();
            var icon = obj.GetComponent<CollectionCostumeIcon>();
            icon.Init(charData.Evolution_Group_Index, costumes[i].CostumeID);
            CostumeList.Add(costumes[i].CostumeID);
            UIEventListener.Get(obj).onClick = SetCostumeIdx;

            if(i == 0)
            {
                obj.transform.localScale = Vector3.one*0.7f;
            }
            else
            {
                obj.transform.localScale = Vector3.one * 0.5f;
            }
        }
        costumeIconScrollView.ResetPosition();
        costumeIconRoot.repositionNow = true;
    }
    public void SetCostumeIdx(GameObject go)
    {
        // Clicking the costume already shown does nothing. Otherwise the model is rebuilt with the
        // new costume, every icon is reset to 0.5 and the clicked icon is enlarged to 0.7.
        if (charData.CostumeID == go.GetComponent<CollectionCostumeIcon>().costumeIdx)
            return;

        charData.CostumeID = go.GetComponent<CollectionCostumeIcon>().costumeIdx;
        SetLeftCharacterInfo(charData);
        for (int i = 0; i < costumeIconRoot.transform.childCount; ++i)
            costumeIconRoot.transform.GetChild(i).localScale = Vector3.one * 0.5f;
        go.transform.localScale = Vector3.one * 0.7f;
    }
    /// <summary>
    /// Returns null when no icon holds the id. The arrow handlers read .name on the result, so they
    /// require charData.CostumeID to match a listed costume.
    /// </summary>
    GameObject GetGameObjectByCostumeIndex(int costumeIdx)
    {
        foreach (var obj in costumeIconRoot.GetChildList())
            if (obj.GetComponent<CollectionCostumeIcon>().costumeIdx == costumeIdx)
                return obj.gameObject;

        return null;
    }
    void TopArrowPress(GameObject go)
    {
        if (GetGameObjectByCostumeIndex(charData.CostumeID).name == "0")
            return;

        // For example, if the current icon is named "2", the costume at CostumeList[1] is
        // selected. At "0" the method has already returned.
        var ind = int.Parse(GetGameObjectByCostumeIndex(charData.CostumeID).name);
        var newInd = ind - 1;

        SetCostumeIdx(GetGameObjectByCostumeIndex(CostumeList[newInd]));
    }
    void BottonArrowPress(GameObject go)
    {
        // Stops at the last icon, whose name equals the child count minus 1. Otherwise it steps
        // forward one position in CostumeList.
        if (GetGameObjectByCostumeIndex(charData.CostumeID).name == (costumeIconRoot.GetChildList().Count - 1).ToString())
            return;

        var ind = int.Parse(GetGameObjectByCostumeIndex(charData.CostumeID).name);
        var newInd = ind + 1;

        SetCostumeIdx(GetGameObjectByCostumeIndex(CostumeList[newInd]));
    }

    void SetGrade(int grade)
    {
        charInfoGrade.SetGrade(grade, 0.8f, false);
    }

    void SetSkill(WELVAVEX.Character charData)
    {
        Util.RemoveAllChild(collectionSkillRoot.gameObject);
        Char_Skill.DataSegment[] skillSegs = TableManager.GetCharSkillByGroupID(charData.charGrp);

        for (int i = 0; i < skillSegs.Length; ++i)
        {
            // SkillType 1 rows are built through PropertyGenerator, and passive-attack skills
            // among them are left out. SkillType 2 rows become aura skills. Any other type adds no
            // entry. The level argument always evaluates to 1 here.
            if (skillSegs[i].SkillType == 1)
            {
                int skillIndexer = 1;
                LDSkillProperty skillData = PropertyGenerator.GenerateSkillProperty(skillSegs[i].skill_index, (skillIndexer != 0 ? skillIndexer : 1));
                if (skillData.Type == SKILL_TYPE.SKILL_PASSIVEATTACK)
                    continue;
                var skill = NGUITools.AddChild(collectionSkillRoot.gameObject, collectionSkillitemObj).GetComponent<CollectionSkillItem>();
                skill.SetActiveSkillIconAndInfo(charData, skillData);

            }
            else if (skillSegs[i].SkillType == 2)
            {
                int skillIndexer = 1;

                LDAuraSkillProperty skillData = new LDAuraSkillProperty(skillSegs[i].skill_index, (skillIndexer != 0 ? skillIndexer : 1));

                var skill = NGUITools.AddChild(collectionSkillRoot.gameObject, collectionSkillitemObj).GetComponent<CollectionSkillItem>();
                skill.SetAuraSkillIconAndInfo(charData, skillData);
            }
        }
        collectionSkillRoot.Reposition();
        collectionSkillScrollView.ResetPosition();
    }

    public void SelectStory()
    {
        // Both long-text buttons start hidden and are shown again only when their label overflows.
        longStoryButton.SetActive(false);
        longFeatureButton.SetActive(false);

        CharacterInfomationGroup.SetActive(true);
        SkillInfomationGroup.SetActive(false);

        StoryActiveGroup.SetActive(true);
        StorynNoneActiveGroup.SetActive(false);

        featureActiveGroup.SetActive(false);
        featureNoneActiveGroup.SetActive(true);
        
        StoryLabel.text = TextInterpretor.LDStringParser.Format(charListData.Character_Story);
        CharInfoLabel.text = TextInterpretor.LDStringParser.Format(charListData.Type_Explain);
        
        Vector2 storyVec = StoryLabel.printedSize;
        // Printed height divided by font size gives an approximate line count. For example, a
        // 240-unit-high story label at font size 24 gives 10, which is at least 9, so the long
        // story button appears. The formatted text is passed to UIHelpPopupPanel. The feature
        // label uses a threshold of 4.
        if (storyVec.y / StoryLabel.fontSize >= 9f)
        {
            LongStoryString = TextInterpretor.LDStringParser.Format(charListData.Character_Story);
            longStoryButton.SetActive(true);
            UIHelpPopupPanel.SetCollectionStoryLabel(LongStoryString);
        }

        if (CharInfoLabel.printedSize.y / CharInfoLabel.fontSize >= 4f)
        {
            LongFeatureString = TextInterpretor.LDStringParser.Format(charListData.Type_Explain);
            longFeatureButton.SetActive(true);
            UIHelpPopupPanel.SetCollectionFeatureLabel(LongFeatureString);
        }
    }
    public void SelectFeature()
    {
        CharacterInfomationGroup.SetActive(false);
        SkillInfomationGroup.SetActive(true);

        StoryActiveGroup.SetActive(false);
        StorynNoneActiveGroup.SetActive(true);

        featureActiveGroup.SetActive(true);
        featureNoneActiveGroup.SetActive(false);
    }

    public void SelectRightCharacter()
    {
        // Wraps at both ends. With 5 characters, going right from index 4 gives 0;
        // SelectLeftCharacter going left from 0 gives 4.
        if (charDataListIndex == charDataList.Count - 1)
            charDataListIndex = 0;
        else
            ++charDataListIndex;

        charListData = charDataList[charDataListIndex];
        charData = new LDCharacterProperty(charListData.Evolution_Group_Index, charListData.Start_Grade, 0);

        // Stores the new index and list in the same shape that Init reads. The detail, board and
        // soul-stone panels are closed because they were opened with the previous character's
        // charData.
        Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.COLLECTION_DETAIL_PANEL, new object[] { charDataListIndex, charDataList });

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL);

        SetLeftCharacterInfo(charData);
        SetCostumeIcon(charData.Evolution_Group_Index);
    }

    public void SelectLeftCharacter()
    {
        if (charDataListIndex == 0)
            charDataListIndex = charDataList.Count - 1;
        else
            --charDataListIndex;

        charListData = charDataList[charDataListIndex];
        charData = new LDCharacterProperty(charListData.Evolution_Group_Index, charListData.Start_Grade, 0);

        Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.COLLECTION_DETAIL_PANEL, new object[] { charDataListIndex, charDataList });

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL);

        SetLeftCharacterInfo(charData);
        SetCostumeIcon(charData.Evolution_Group_Index);
    }

    public void Com3dCharacterLoadDone()
    {
        // Set3dCharacter calls this when loading finishes, so a click on the model opens the big
        // character panel with the current charData.
        UIEventListener.Get(Common3dChar.gameObject).onClick = OnClick;
    }

    void OnClick(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_BIG_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_BIG_PANEL, charData));
    }

    public void CharacterInfoDetailPanel()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL, charData));
    }

    public void CharacterInfoBoardPanel()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_BOARD_PANEL, charData));
    }


    void LongStoryPopupPanel(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(30);
    }

    void LongFeaturePopupPanel(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(31);
    }
}
