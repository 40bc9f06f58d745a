using System;
using System.Collections.Generic;
using UnityEngine;

public class Common_Character : MonoBehaviour
{
    #region Enum
    public enum Type
    {
        Attribute,
        Attribute_Grade_BotInfo_Exp
    }
    #endregion

    #region UI Variables
    #if UNITY_EDITOR
    [Header("생성될 타입에 따른 그룹 변수들")]
    #endif
    #region Direct_Group_Union 
    public LDAdvence advanceGroup;
    public GameObject characterGroup;
    public UISprite characterBackgroundSprite;
    public UISprite characterIconSprite;
    public UISprite selectBackgroundSprite;
    public GameObject selectCheckGroup;
    public UILabel monsterLevelLabel;
    public GameObject characterNameGroup;
    public UILabel characterNameLabel; // UIKey String Variable(UiLabel L51, L52, L53, L54)
    public GameObject attributeGroup;
    public UISprite attributeBackgroundSprite;
    public UISprite attributeIconSprite;
    public GameObject monsterGradeGroup;
    public UISprite monsterGradeIconSprite;
    public GameObject attributeArrowGroup;
    public UISprite attributeArrowSprite;
    public GameObject gradeGroup;
    public GameObject botInfoGroup;
    public UISprite botInfoBgSprite;
    public UILabel botInfoLevelLabel;
    public UISprite botInfoCharTypeSprite; // 캐릭터 속성 (icon_type_speed, icon_type_attack, icon_type_defense, icon_type_support)
    public UISprite botInfoPosTypeSprite; // 캐릭터 포지션 (Img_01, Img_02, Img_03, Img_04)
    public GameObject expGroup;
    public UISlider expSlider;
    public UILabel expLabel;
    public GameObject expLevelUpObj;
    public GameObject skillGroup;
    public GameObject skillPref;
    public GameObject touchEmptyGroup;
    public GameObject emptyGroup;
    public GameObject SpwanGroup;
    public GameObject LabelGroup;
    public UILabel LabelGroupLabel;
    public GameObject ComingSoonGroup;
    public UILabel ComingSoonLabel;
    public GameObject FocusImage;
    public GameObject levelUpSprite;
    public GameObject maxLevelLabel;
    public GameObject OtherTeamGroup;
    public UILabel OtherTeamLabel;
    // 영혼석
    public GameObject SoulStoneGroup;
    public UIProgressBar SoulStoneSlider;
    public UILabel SoulStoneLabel;
    public GameObject AddSoulStoneDirGroup;
    public GameObject SparkGroup;
    public GameObject ShortageGroup;

    public GameObject collectionGroup;
    public UILabel collectionLabel;
    #endregion

    #if UNITY_EDITOR
    [Header("생성될 타입에 따른 데이터 변수들")]
    #endif
    [HideInInspector]
    public WELVAVEX.Character characterInfo = null;
    [HideInInspector]
    public LDCharacterProperty characterData = null;
    [HideInInspector]
    public RowDataContainer.LinkInfo.DataSegment linkData = null;
    [HideInInspector]
    public int characterLevel = 1;
    #endregion

    float LastUpdateTime = 0;
    Transform CachedTrans;

    #region Delegate Event Method
    void Awake()
    {
        this.CachedTrans = transform;

        ShortageGroup.SetActive(false);

    }

    // Common Character Init
    void Init()
    {
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName(CHARACTER_TYPE.MONSTER));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
        characterGroup.SetActive(true);
        monsterLevelLabel.gameObject.SetActive(false);
        characterNameGroup.SetActive(false);
        selectBackgroundSprite.gameObject.SetActive(false);
        attributeGroup.SetActive(false);
        monsterGradeGroup.SetActive(false);
        attributeArrowGroup.SetActive(false);
        gradeGroup.SetActive(false);
        botInfoGroup.SetActive(false);
        expGroup.SetActive(false);
        expLevelUpObj.SetActive(false);
        skillGroup.SetActive(false);
        touchEmptyGroup.SetActive(false);
        emptyGroup.SetActive(false);
        selectCheckGroup.SetActive(false);
        SpwanGroup.SetActive(false);
        LabelGroup.SetActive(false);
        FocusImage.SetActive(false);
        ComingSoonGroup.SetActive(false);
        SoulStoneGroup.SetActive(false);
        SparkGroup.SetActive(false);
        advanceGroup.gameObject.SetActive(false);

        OtherTeamGroup.SetActive(false);

        collectionGroup.SetActive(false);

        NGUITools.RemoveAllChild(skillGroup);

        var multipleLineValues = transform.GetComponentsInChildren<UILabel>(true);
        foreach (var multiVal in multipleLineValues)
        {
            if (!string.IsNullOrEmpty(multiVal.text))
            {
                multiVal.text = TableManager.ParseUICode(multiVal.text, true);
            }
        }
    }

    void Start()
    {
        EventListener.RegistEvent(UpdateCharInfo);
    }

    void OnDestroy()
    {
        EventListener.RemoveEvent(UpdateCharInfo);
    }
    #endregion

    void UpdateCharInfo(object Param)
    {
        int index = (int)Param;
        if (characterInfo != null && index == characterInfo.charGrp)
        {
            var newCharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(index);
            float per = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(newCharInfo.charGrp, newCharInfo.grade, (int)newCharInfo.exp);
            expLabel.text = per.ToString("N0") + "%";
            expSlider.value = per / 100f;
            botInfoLevelLabel.text = newCharInfo.level.ToString();
        }
    }
    #region 타입에 따른 UI Set 함수
    public void SetTouchEmpty(int iSlot)
    {
        Init();

        characterGroup.SetActive(false);
        touchEmptyGroup.SetActive(true);
        if (Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Count >= iSlot + 1)
            FocusImage.SetActive(true);
    }

    public void SetEmpty(int iSlot)
    {
        Init();

        characterGroup.SetActive(false);
        emptyGroup.SetActive(true);
    }

    public void SetCharcterIcon(WELVAVEX.Character characterInfo)
    {
        Init();

        this.characterInfo = characterInfo;
        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);
    }

    public void SetCharcterIcon(RowDataContainer.Char_List.DataSegment charList)
    {
        Init();

        characterData = new LDCharacterProperty(charList.Evolution_Group_Index, charList.Start_Grade, 0);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
    }

    public void SetCollectionCharcterIcon(RowDataContainer.Char_List.DataSegment charList, WELVAVEX.Character charInfo)
    {
        Init();

        characterData = new LDCharacterProperty(charList.Evolution_Group_Index, charList.Start_Grade, 0);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)charList.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        collectionGroup.SetActive(true);
        collectionLabel.text = TableManager.ParseUICode("Collection_UI_11", false);

        if (charInfo == null || charInfo.grade == 0)
        {
            collectionGroup.SetActive(false);
            characterIconSprite.isGray = true;
            characterBackgroundSprite.isGray = true;

            ComingSoonLabel.text = string.Empty;
        }
    }

    public void SetAttributeType(LDCharacterProperty _characterData)// StageSelectCharacterListPanel Attribute Type
    {
        Init();
        
        characterData = _characterData;

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
    }

    public void SetAttributeType(string charSpriteName, string attributeSpriteName)// StageSelectCharacterListPanel Attribute Type
    {
        Init();

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, charSpriteName);
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, attributeSpriteName);

        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
    }

    public void SetAttributeType(WELVAVEX.Character characterInfo)// StageSelectCharacterListPanel Attribute Type With Need Mat
    {
        this.characterInfo = characterInfo;

        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);

        Init();

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
    }

    public void SetAttribute_Grade_BotInfo_ExpType(WELVAVEX.Character characterInfo, int addExp = 0, int addLevel = 0)
    {
        this.characterInfo = characterInfo;

        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);
        expGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade);

        botInfoLevelLabel.text = characterInfo.level.ToString();
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));

        expLevelUpObj.SetActive(addLevel > 0);

        LDCharacterProperty charPropertyData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);
        RowDataContainer.Char_EXP.DataSegment expData = TableManager.GetCharExpData(charPropertyData.EXPGroup, characterInfo.level + 1);
        if (expData != null && characterInfo.level >= TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit && expData.AccEXP == characterInfo.exp + addExp)
        {
            float baseValue = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp - addExp) / 100f;
            if (addExp > 0)
            {
                var percentValue = 1.0f + Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp) / 100.0f;
                baseValue = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp - addExp) / 100f;
                float value = (float)addLevel + percentValue;

                UIDirectionManager.StartSliderSmoothValue(expSlider, baseValue, value, 2f, true);
            }
            else
            {
                expSlider.value = 1f;
            }
            expLabel.text = "100%";
        }
        else
        {
            float baseValue = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp - addExp) / 100f;
            if (addExp > 0)
            {
                float percentValue = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp) / 100f;
                baseValue = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp - addExp) / 100f;
                float value = (float)addLevel + percentValue;

                UIDirectionManager.StartSliderSmoothValue(expSlider, baseValue, value, 2f, false);
            }
            else
            {
                expSlider.value = baseValue;
            }
            expLabel.text = ((int)Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp)).ToString() + "%";
        }

    }

    public void SetAttribute_Pos_Grade_BotInfo(WELVAVEX.Character characterInfo)
    {
        SetAttribute_Grade_BotInfo(characterInfo);

        characterNameGroup.SetActive(true);
        characterNameLabel.text = TableManager.ParseUICode(Util.GetPositionLabelName((CHARACTER_POSITION)characterData.Position), true);
        characterNameGroup.transform.FindChild("BackgroundSprite").GetComponent<UISprite>().color = Util.GetPositionLabelColor((CHARACTER_POSITION)characterData.Position);
    }

    public void SetAttribute_Grade_BotInfo(WELVAVEX.Character characterInfo)
    {
        this.characterInfo = characterInfo;

        RowDataContainer.Char_List.DataSegment charName = TableManager.GetChar_ListByCharGroupIndex(characterInfo.charGrp);
        int curGrade = characterInfo.grade == 0 ? charName.Start_Grade : characterInfo.grade;
        characterData = new LDCharacterProperty(characterInfo.charGrp, curGrade, characterInfo.costume.id);

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade);

        botInfoLevelLabel.text = characterInfo.level.ToString();
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));

        if (characterInfo.grade == 0)
        {
            botInfoLevelLabel.text = "1";
        }
    }

    public void SetAttribute_Grade_BotInfo(WELVAVEX.Opponent.Character characterInfo)
    {
        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);
        characterLevel = characterInfo.level;

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, !string.IsNullOrEmpty(characterData.CharacterIcon_Sq) && characterInfo.level != 0 ? characterData.CharacterIcon_Sq : "face_Questionman_01_01");
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);

        if(characterData.Attribute == (int)ATTRIBUTE.NONE)
        {
            attributeGroup.SetActive(false);
            attributeIconSprite.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, "grey_label");
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        }

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterInfo.level != 0 ? characterData.Evolution_Grade : 0);

        botInfoLevelLabel.text = characterInfo.level != 0 ? characterInfo.level.ToString() : "";

        if (characterData.Position == (int)CHARACTER_POSITION.ALL)
        {
            botInfoPosTypeSprite.gameObject.SetActive(false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));
        }
    }

    public void SetAttribute_Grade_BotInfo(WELVAVEX.Account.Team.Character characterInfo)
    {
        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);
        characterLevel = characterInfo.level;

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, !string.IsNullOrEmpty(characterData.CharacterIcon_Sq) && characterInfo.level != 0 ? characterData.CharacterIcon_Sq : "face_Questionman_01_01");
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);

        if (characterData.Attribute == (int)ATTRIBUTE.NONE)
        {
            attributeGroup.SetActive(false);
            attributeIconSprite.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, "grey_label");
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        }

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterInfo.level != 0 ? characterData.Evolution_Grade : 0);

        botInfoLevelLabel.text = characterInfo.level != 0 ? characterInfo.level.ToString() : "";

        if (characterData.Position == (int)CHARACTER_POSITION.ALL)
        {
            botInfoPosTypeSprite.gameObject.SetActive(false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));
        }
    }

    public void SetAttribute_Grade_BotInfo(LDCharacterProperty characterData, WELVAVEX.Character charInfo = null)
    {
        this.characterData = characterData;

        Init();

        advanceGroup.gameObject.SetActive(true);
        if (charInfo != null)
        {
            advanceGroup.SetCharacterInfoItemAdvence(charInfo.itemAdvance);
        }

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        if (charInfo == null)
        {
            gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Start_Grade);
        }
        else
        {
            gradeGroup.GetComponent<LDGrade>().SetGrade(charInfo.grade);
        }
        botInfoLevelLabel.text = charInfo != null ? charInfo.level.ToString() : string.Empty;
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));
    }

    public void SetAttribute_Name_Grade_BotInfo_Skill(WELVAVEX.Character characterInfo, long[] activeSkillList)
    {
        this.characterInfo = characterInfo;

        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        characterNameGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);
        skillGroup.SetActive(true);

        characterNameLabel.text = TableManager.ParseUICode(Util.GetPositionLabelName((CHARACTER_POSITION)characterData.Position), true);
        characterNameGroup.transform.FindChild("BackgroundSprite").GetComponent<UISprite>().color = Util.GetPositionLabelColor((CHARACTER_POSITION)characterData.Position);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade);

        botInfoLevelLabel.text = characterInfo.level.ToString();
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));


        foreach (long skillIndex in activeSkillList)
        {
            if (skillIndex != 0)
            {
                LDSkillProperty skillProperty = PropertyGenerator.GenerateSkillProperty(skillIndex, characterInfo.active.ContainsKey(skillIndex.ToString()) == true ? characterInfo.active[skillIndex.ToString()].level : 1);
                if (skillProperty != null)
                {
                    GameObject skillObj = NGUITools.AddChild(skillGroup, skillPref);
                    skillObj.GetComponent<Common_SkillUI>().SetSkill(skillProperty);
                    skillObj.transform.localScale = Vector3.one * 0.4f;
                }
            }
        }
        skillGroup.GetComponent<UIGrid>().Reposition();
    }

    public void SetAttribute_Name_Grade_BotInfo_Skill(WELVAVEX.Account.Team.Character characterInfo)
    {
        characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);

        Init();

        advanceGroup.gameObject.SetActive(true);
        advanceGroup.SetCharacterInfoItemAdvence(characterInfo.itemAdvance);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        gradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);
        skillGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade);

        botInfoLevelLabel.text = characterInfo.level.ToString();
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));

        RowDataContainer.Char_Skill.DataSegment[] charSkillList = TableManager.GetCharSkillsByBelowItemAdvance(characterInfo.charGrp, characterInfo.itemAdvance);

        foreach (RowDataContainer.Char_Skill.DataSegment skill in charSkillList)
        {
            if (skill.SkillType == 1)
            {
                LDSkillProperty LdSkillData = PropertyGenerator.GenerateSkillProperty(skill.skill_index, 1);
                if (LdSkillData.Type == SKILL_TYPE.SKILL_ACTIVE || LdSkillData.Type == SKILL_TYPE.SKILL_SPECIAL)
                    continue;
                GameObject skillObj = NGUITools.AddChild(skillGroup, skillPref);
                skillObj.GetComponent<Common_SkillUI>().SetSkill(LdSkillData);
                skillObj.transform.localScale = Vector3.one * 0.4f;
            }
        }

        skillGroup.GetComponent<UIGrid>().Reposition();
    }

    public void SetAppearInfo(RowDataContainer.LinkInfo.DataSegment _linkData)
    {
        Init();

        linkData = _linkData;

        characterData = new LDCharacterProperty(linkData.MonsterGroupID, linkData.Monster_Rank, 0);

        Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
        Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
        characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
        selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);

        attributeGroup.SetActive(true);
        monsterGradeGroup.SetActive(true);
        botInfoGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

        if (linkData.Monster_Rank <= 2)
        {
            monsterGradeGroup.SetActive(false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(monsterGradeIconSprite, Util.GetMonsterGradeSpriteName(Util.GetMonsterType(linkData.Monster_Rank)));
        }

        botInfoLevelLabel.text = linkData.MonsterLevel.ToString();
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));
    }

    public void SetAttributeRelation(LastDungeonData dungeonData, StageAttributeInfo stageAttributeInfo)
    {
        var charSkill = TableManager.GetRecoSkillByStage(dungeonData.StageData.RecommSkill);

        if (charSkill != null && charSkill.Length > 0)
        {
            var skillList = TableManager.GetCharSkillsByBelowItemAdvance(characterInfo.charGrp, characterInfo.itemAdvance);
            List<long> lList = new List<long>();
            List<long> sList = new List<long>();
            foreach (var data in skillList)
            {
                if (data.SkillType == 1)
                {
                    lList.Add(data.skill_index);
                }
                else if (data.SkillType == 2)
                {
                    sList.Add(data.skill_index);
                }
            }

            for (int i = 0; i < charSkill.Length; ++i)
            {
                if (charSkill[i].SkillType == 1 && lList.Contains(charSkill[i].SkillId) || charSkill[i].SkillType == 2 && sList.Contains(charSkill[i].SkillId))
                {
                    attributeArrowGroup.gameObject.SetActive(true);
                    attributeArrowSprite.spriteName = "icon_attribute_up";
                    return;
                }
            }
        }

        if (dungeonData.DungeonData.Type == 1 || dungeonData.DungeonData.Type == 1001 || dungeonData.DungeonData.Type == 1101 || dungeonData.DungeonData.Type == 2001 || dungeonData.DungeonData.Type == 3101 || dungeonData.DungeonData.Type == 1401)
        {
            ATTRIBUTE_RELATION attributeRelation = Util.GetAttributeRelation(dungeonData, characterData, stageAttributeInfo);

            switch (attributeRelation)
            {
                case ATTRIBUTE_RELATION.UP:
                    attributeArrowGroup.gameObject.SetActive(true);
                    attributeArrowSprite.spriteName = "icon_attribute_up";
                    break;
                case ATTRIBUTE_RELATION.DOWN:
                    attributeArrowGroup.gameObject.SetActive(true);
                    attributeArrowSprite.spriteName = "icon_attribute_down";
                    break;
            }
        }
    }
    #endregion

    #region Base UI Set Function
    public void SetSpwanButton()
    {
        SpwanGroup.SetActive(true);
        SpwanGroup.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode(SpwanGroup.transform.FindChild("Label").GetComponent<UILabel>().text, true);
    }

    public void SelectItem(bool selectFrag)
    {
        selectCheckGroup.SetActive(selectFrag);
    }

    public void SetDiedCharacter()
    {
        characterIconSprite.alpha = 0.2f;
    }

    public void SetLevelUp()
    {
        levelUpSprite.SetActive(true);

        levelUpSprite.GetComponent<TweenPosition>().ResetToBeginning();
        levelUpSprite.GetComponent<TweenPosition>().PlayForward();
    }

    public void HideLevelUp()
    {
        levelUpSprite.SetActive(false);
    }

    public void SetMaxLevel(bool state)
    {
        maxLevelLabel.SetActive(state);
    }
    #endregion

    #region Tooltip 처리
    void Update()
    {
        if(Time.time - LastUpdateTime > 0.1f)
        {
            LastUpdateTime = Time.time;

            CharInfoCheckDelayPress();
        }

        expLabel.text = Variable.GetString((expSlider.value * 100f).ToString("N0"), "%");
    }

    bool CharInfoIsDelayPress = false;
    float CharInfoPressStartTime;

    void CharInfoCheckDelayPress()
    {
        if (CharInfoIsDelayPress && 0.6f + CharInfoPressStartTime < Time.time)
        {
            if (characterData != null)
            {
                var childRect = this.characterBackgroundSprite.localSize;
                float showPositionRight = childRect.x * CachedTrans.localScale.x + 10f;
                float showPositionTop = childRect.y * CachedTrans.localScale.y + 10f;

                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL) != null)
                {
                    var panelRelayData = new BaseUIRelayData(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new object[] { characterData.Evolution_Group_Index, characterData.Evolution_Grade, 1 });

                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, panelRelayData);
                }
                else if (characterInfo != null)
                {
                    Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, Variable.GetVector3(showPositionRight, showPositionTop, 1), new object[] { false, characterInfo.charGrp, characterInfo.grade, characterInfo.level });
                }
                else if (linkData != null && linkData.MonsterGroupID != 0)
                {
                    LDCharacterProperty data = new LDCharacterProperty(linkData.MonsterGroupID, linkData.Monster_Rank, 0);
                    Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, Variable.GetVector3(showPositionRight, showPositionTop, 1), new object[] { true, linkData.MonsterGroupID, data.Evolution_Grade, linkData.MonsterLevel });
                }
                else
                {
                    // StageInfoPanel 메시지
                    Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, Variable.GetVector3(showPositionRight, showPositionTop, 1), new object[] { false, characterData.Evolution_Group_Index, characterData.Evolution_Grade, characterLevel });
                }

                CharInfoIsDelayPress = false;
            }
        }
    }

    public void CharInfoOnPress(GameObject go, bool State)
    {
        if (State == false)
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL);
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            CharInfoIsDelayPress = false;
            if (CharInfoPressStartTime + 0.6f < Time.time)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
        }
        else if (CharInfoIsDelayPress == false)
        {
            if (State == true)
            {
                CharInfoPressStartTime = Time.time;
                CharInfoIsDelayPress = true;
            }
        }
    }

    public void CharInfoOnDrag(GameObject go, Vector2 delta)
    {
        CharInfoOnPress(go, false);
    }
    #endregion

    public void UpdateExpAndLevel(WELVAVEX.Character characterInfo)
    {
        this.characterInfo = characterInfo;
        botInfoLevelLabel.text = characterInfo.level.ToString();

        LDCharacterProperty charPropertyData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade, characterInfo.costume.id);
        RowDataContainer.Char_EXP.DataSegment expData = TableManager.GetCharExpData(charPropertyData.EXPGroup, characterInfo.level + 1);

        if (expData != null && characterInfo.level >= TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit && expData.AccEXP <= characterInfo.exp)
        {
            expSlider.value = 1f;
            expLabel.text = "100%";
        }
        else
        {
            float value = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp) / 100f;
            expSlider.value = value;
            expLabel.text = ((int)Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp)).ToString() + "%";
        }
    }

    string GetBotBgSpriteName(ATTRIBUTE Attribute)
    {
        switch (Attribute)
        {
            case ATTRIBUTE.FIRE:
                return "red_label";
            case ATTRIBUTE.EARTH:
                return "brown_label";
            case ATTRIBUTE.AQUA:
                return "blue_label";
            case ATTRIBUTE.LIGHT:
                return "yellow_label";
            case ATTRIBUTE.WIND:
                return "green_label";
            case ATTRIBUTE.DARK:
                return "dark_label";
            default:
                return string.Empty;
        }
    }

    public void SetSoulStoneCount(int addedCount = 0, int selectCharNeedTransCount = 0)
    {
        SoulStoneGroup.SetActive(true);

        int grade = characterInfo != null ? characterInfo.grade : 0;
        int setGrade = grade != 0 ? characterInfo.grade + 1 : characterData.Start_Grade; // 등급업을 하기 때문에 현재 하나 낮은 soulStone을 가져와야 한다.
        int ownCnt = characterInfo != null ? characterInfo.soulStone : 0;

        if (TableManager.GetCharMaxGrade(characterData.Evolution_Group_Index) == grade)
        {
            SoulStoneSlider.value = 1;
            SoulStoneLabel.text = (ownCnt + addedCount).ToString();
        }
        else
        {
            int tableCnt = grade != 0 ? TableManager.GetEvolution_GradeByGrade(setGrade).EvolSoulStone : TableManager.GetEvolution_GradeByGrade(setGrade).GetSoulStone;
            SoulStoneSlider.value = (float)(ownCnt + addedCount) / (float)tableCnt;
            SoulStoneLabel.text = (ownCnt + addedCount).ToString() + "/" + tableCnt.ToString();
        }

        if (ownCnt + addedCount - selectCharNeedTransCount < 0)
        {
            ShortageGroup.SetActive(true);
        }
        else
        {
            ShortageGroup.SetActive(false);
        }
    }

    public void ShowAddSoulStoneDir(int addCount = 0)
    {
        AddSoulStoneDirGroup.SetActive(true);
        AddSoulStoneDirGroup.GetComponent<UIPanel>().depth = gradeGroup.GetComponent<LDGrade>().scrollView.GetComponent<UIPanel>().depth + 1;

        UISprite spriteGroup = AddSoulStoneDirGroup.transform.FindChild("Sprite").GetComponent<UISprite>();
        UILabel labelGroup = AddSoulStoneDirGroup.transform.FindChild("Label").GetComponent<UILabel>();

        spriteGroup.alpha = spriteGroup.GetComponent<TweenAlpha>().from;
        labelGroup.alpha = labelGroup.GetComponent<TweenAlpha>().from;
        labelGroup.transform.localPosition = labelGroup.GetComponent<TweenPosition>().from;

        UITweener[] tweens = AddSoulStoneDirGroup.GetComponentsInChildren<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        if (addCount != 0)
        {
            labelGroup.text = addCount > 0 ? "+" : string.Empty;
            labelGroup.text += addCount.ToString();
        }
        else
        {
            labelGroup.text = string.Empty;
        }
    }

    public void ShowSparkEff(float delay, int addCount)
    {
        SparkGroup.SetActive(true);
        TweenAlpha ta = SparkGroup.transform.FindChild("Sprite").GetComponent<TweenAlpha>();
        ta.GetComponent<UISprite>().alpha = ta.from;
        ta.delay = delay;

        ta.ResetToBeginning();
        ta.PlayForward();

        SparkGroup.transform.FindChild("UpDirGroup").gameObject.SetActive(false);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
        {
            if (SparkGroup == null)
                return;

            UIDirectionManager.ShowGetUpgradeEff(gameObject, 0f, 0f, -500, string.Empty);
            ta.gameObject.SetActive(false);

            GameObject go = SparkGroup.transform.FindChild("UpDirGroup").gameObject;
            go.SetActive(true);
            if (addCount > 0)
            {
                go.transform.FindChild("Label").GetComponent<UILabel>().text = "+" + addCount.ToString();
            }
            else
            {
                go.transform.FindChild("Label").GetComponent<UILabel>().text = addCount.ToString();
            }

            UITweener[] tweens = go.GetComponents<UITweener>();
            foreach (UITweener tween in tweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }, "CommonCharShowSparkEff", ta.delay + ta.duration);
    }

    public void ShowIsSummon(bool isSummon)
    {
        if (isSummon)
        {
            LabelGroup.SetActive(false);
        }
        else
        {
            LabelGroup.SetActive(true);
            LabelGroupLabel.text = TableManager.ParseUICode("SoulStone_Absorb_08", true); ;  // 변신재료
            LabelGroupLabel.transform.localPosition = Variable.GetVector3(0, 18, 0);
            botInfoLevelLabel.text = "1";

        }
    }

    public void DestoryGradeScrollView()
    {
        GameObject scrollview = gradeGroup.GetComponent<LDGrade>().scrollView.gameObject;
        if (scrollview.GetComponent<UIScrollView>() != null)
        {
            GameObject.Destroy(scrollview.GetComponent<UIScrollView>());
        }

        if (scrollview.GetComponent<UIPanel>() != null)
        {
            GameObject.Destroy(scrollview.GetComponent<UIPanel>());
        }
    }
}
