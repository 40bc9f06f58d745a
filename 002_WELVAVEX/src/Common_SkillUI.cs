/*
 * Drives one skill slot icon in the hero screens. Each Set method fills the slot for an active
 * skill (type 1) or a passive skill (type 2), and every one of them calls Init first to clear
 * state from an earlier use. RegistSkillToolTip or RegistUnUseSkillToolTip then hooks the press
 * handler. Update polls the two press timers each frame, so a tooltip appears after a 0.6 second
 * hold. The tooltip reads the charSkillType and skillID left by the last Set call, plus either
 * charInfo or the stored noneCharInfo values, and UpdateLevel and UpdateNewLabel refresh the level
 * text and the new marker without re-running a Set method.
 */
using UnityEngine;
using AssemblyCSharp;

public class Common_SkillUI : MonoBehaviour {

    public UISprite skilIconSprite;
    public UILabel skillLevelLabel;
    public UISprite selectSprite;
    public UISprite selectPassiveSprite;
    public GameObject checkSprite;                                  //  스킬 액티브일때 체크박스
    public GameObject checkPassiveSprite;                           //  스킬 패시브일때 체크박스
    public GameObject lockGroup;
    public GameObject acquireGradeGroup;
    public UILabel acquireGradeLabel;
    public GameObject gradeEffGroup;
    public GameObject gradePassiveEffGroup;
    public GameObject focusEff;
    public UISprite SpecialSkillIconSprite;

    [HideInInspector] public long skillID;                      //  현재 껴있는 스킬ID
    [HideInInspector] public int charSkillType;                 //  사용 스킬 속성 (1:액티브, 2:패시브)
    [HideInInspector] private int noneCharInfo_CharGroupIdx;   //  미사용일때 최신 툴팁을 보여주기 위한 값(CharGroup)
    [HideInInspector] private int noneCharInfo_CharGrade;       //  미사용일때 최신 툴팁을 보여주기 위한 값(CharGroup -> Grade)
    [HideInInspector] private int noneCharInfo_CharLevel;       //  미사용일때 최신 툴팁을 보여주기 위한 값(CharGroup -> Level)
    [HideInInspector] private int noneCharInfo_SkillLevel;      //  미사용일때 최신 툴팁을 보여주기 위한 값(Skill Level)
    /// <summary>
    /// Only RegistSkillToolTip sets this; CheckDelayPress reads charGrp, grade, costume, passive
    /// and itemAdvance from it when a hold completes.
    /// </summary>
    [HideInInspector] public WELVAVEX.Character charInfo;    
    /// <summary>
    /// Set when a press starts on the registered-character path and cleared on release or once the
    /// tooltip is shown; pressStartTime holds the Time.time of that press.
    /// </summary>
    private bool isDelayPress = false;
    float pressStartTime = 0;

    /// <summary>
    /// Cached in Awake; it is the tooltip anchor and its local scale sizes the tooltip.
    /// </summary>
    private Transform CachedTrans;

    /// <summary>
    /// The same pair as isDelayPress and pressStartTime, but for the handler set by
    /// RegistUnUseSkillToolTip, so the two press paths keep separate timers.
    /// </summary>
    private bool NoneCharInfoIsDelayPress = false;
    float NoneCharInfoPressStartTime = 0;

    void Awake() {
        CachedTrans = transform;
    }

    //  슬롯 초기화
    void Init() {
        // Init leaves focusEff, both check boxes, charSkillType and any registered press handler
        // as they were; only the objects listed here are reset.
        skillLevelLabel.text = string.Empty;
        skilIconSprite.alpha = 1;
        // The acquire-grade text is filled for every slot, but it shows only where a setter turns
        // acquireGradeGroup on (SetUnUseSkill and SetUnUseAura).
        acquireGradeLabel.text = TableManager.ParseUICode("Hero_UI_64");
        selectSprite.gameObject.SetActive(false);
        selectPassiveSprite.gameObject.SetActive(false);
        lockGroup.SetActive(false);
        acquireGradeGroup.SetActive(false);
        gradeEffGroup.SetActive(false);
        gradePassiveEffGroup.SetActive(false);
        skillID = 0;
        SpecialSkillIconSprite.gameObject.SetActive (false);
    }

    //  파라미터에 따른 액티브 스킬 세팅
    public void SetSkill(LDSkillProperty skillData, int level = 0) {
        Init();
        skillID = skillData.ID;
        // Renames the GameObject to the ID, so ID 10021 gives the name "10021"; only the two
        // SetSkill overloads do this.
        gameObject.name = skillID.ToString();
        charSkillType = 1;

        // A special-type skill turns on the extra marker sprite that Init hid.
        if (skillData.Type == SKILL_TYPE.SKILL_SPECIAL)
        {
            SpecialSkillIconSprite.gameObject.SetActive (true);
        }

        GameManager.instance.UIManager.SetIcon(skilIconSprite, skillData.Icon);
        
        // The level shows only when the table max level is not 1 and the level is positive. With
        // max 5 and level 3 the label reads "Lv.3"; a max of 1 or a level of 0 leaves it blank.
        if (TableManager.GetSkillMaxLevel(skillID) != 1 && level > 0) {
            skillLevelLabel.text = "Lv." + level;
        } else {
            skillLevelLabel.text = string.Empty;
        }
    }

    //  파라미터에 따른 패시브 스킬 세팅
    public void SetSkill(LDAuraSkillProperty skillData, int level = 0) {
        Init();
        skillID = skillData.ID;
        gameObject.name = skillID.ToString();
        charSkillType = 2;

        GameManager.instance.UIManager.SetIcon(skilIconSprite, skillData.Icon);

        // Same label rule as the active overload, checked against the aura table's max level.
        if (TableManager.GetAuraMaxLevel(skillID) != 1 && level > 0) {
            skillLevelLabel.text = "Lv." + level;
        } else {
            skillLevelLabel.text = string.Empty;
        }
    }

    //  파라미터에 따른 액티브 스킬 세팅 - 등급별 사용가능한 스킬
    public void SetGradeUpSkill(LDSkillProperty skillData) {
        Init();
        skillID = skillData.ID;
        charSkillType = 1;
        // Highlights a skill unlocked by grade; the level label stays blank from Init.
        gradeEffGroup.SetActive(true);
        GameManager.instance.UIManager.SetIcon(skilIconSprite, skillData.Icon);
    }

    //  파라미터에 따른 액티브 스킬 세팅(교체 테두리) - 등급별 사용가능한 스킬
    public void SetGradeUpSkillEdge(LDSkillProperty skillData) {
        Init ();
        skillID = skillData.ID;
        charSkillType = 1;
        // Init does not hide focusEff, so it stays on for this slot until other code turns it off.
        focusEff.SetActive (true);
        selectSprite.gameObject.SetActive (true);
        GameManager.instance.UIManager.SetIcon (skilIconSprite, skillData.Icon);
    }

    //  파라미터에 따른 액티브 스킬 세팅 - 아직 사용하지 못하는 스킬
    public void SetUnUseSkill(LDSkillProperty skillData, long charGroupIdx) {
        Init();
        skillID = skillData.ID;
        charSkillType = 1;

        // Half alpha dims the icon of a skill that cannot be used yet.
        skilIconSprite.alpha = 0.5f;
        GameManager.instance.UIManager.SetIcon(skilIconSprite, skillData.Icon);
        acquireGradeGroup.SetActive(true);
    }

    //  파라미터에 따른 패시브 스킬 세팅
    public void SetAura(LDAuraSkillProperty auraData, int level = 0) {
        // Same as the passive SetSkill overload except that the GameObject name is left unchanged.
        Init();
        skillID = auraData.ID;
        charSkillType = 2;
        GameManager.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);

        if (TableManager.GetAuraMaxLevel(skillID) != 1 && level > 0) {
            skillLevelLabel.text = "Lv." + level;
        } else {
            skillLevelLabel.text = string.Empty;
        }
    }

    //  파라미터에 따른 패시브 스킬 세팅 - 등급별 사용가능한 스킬
    public void SetGradeUpAura(LDAuraSkillProperty auraData) {
        Init();
        skillID = auraData.ID;
        charSkillType = 2;
        gradePassiveEffGroup.SetActive(true);
        GameManager.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
    }

    //  파라미터에 따른 패시브 스킬 세팅(교체 테두리) - 등급별 사용가능한 스킬
    public void SetGradeUpAuraEdge(LDAuraSkillProperty auraData) {
        Init ();
        skillID = auraData.ID;
        charSkillType = 2;
        focusEff.SetActive (true);
        selectPassiveSprite.gameObject.SetActive (true);
        GameManager.instance.UIManager.SetIcon (skilIconSprite, auraData.Icon);
    }

    //  파라미터에 따른 패시브 스킬 세팅 - 아직 사용하지 못하는 스킬
    public void SetUnUseAura(LDAuraSkillProperty auraData, int charGroupIdx) {
        Init();
        skillID = auraData.ID;
        charSkillType = 2;

        skilIconSprite.alpha = 0.5f;
        GameManager.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
        // Shows the acquire-grade text that Init prepared.
        acquireGradeGroup.SetActive(true);
    }

    //  최신 캐릭터 툴팁을 보여주기 위한 정보 전달(사용한 스킬 - UseSkillIcon으로 사용해서 일단 뭐...)
    public void RegistSkillToolTip(WELVAVEX.Character charInfo) {
        this.charInfo = charInfo;
        // Assigning onPress replaces any earlier handler, so calling this after
        // RegistUnUseSkillToolTip, or the reverse, moves the slot to the other tooltip path.
        UIEventListener.Get(gameObject).onPress = SkillOnPress;
    }

    //  최신 캐릭터 툴팁을 보여주기 위한 정보 전달(아직 사용하지 못하는 스킬 - Acquire Grid아래만 넣으면 툴팁이 추가로 처리됨)
    public void RegistUnUseSkillToolTip(int charGroupIdx, int charGrade, int charLevel, int skillLevel) {
        // These values take the place of a character instance when NoneCharInfoCheckDelayPress
        // builds its tooltip.
        noneCharInfo_CharGroupIdx = charGroupIdx;
        noneCharInfo_CharGrade = charGrade;
        noneCharInfo_CharLevel = charLevel;
        noneCharInfo_SkillLevel = skillLevel;

        UIEventListener.Get(gameObject).onPress = NoneCharInfoSkillOnPress;
    }

    //  비어있는 스킬 아이콘 세팅 (1액티브, 2패시브)
    public void SetEmptySkill(int charSkillType) {
        // The parameter hides the field of the same name: the field charSkillType keeps its old
        // value, and a value other than 1 or 2 leaves the icon that was set before.
        Init();
        switch (charSkillType) {
            case 1:
                GameManager.instance.UIManager.SetIcon(skilIconSprite, "button_no_skill_square_box");
                break;
            case 2:
                GameManager.instance.UIManager.SetIcon(skilIconSprite, "button_no_skill_circle_box");
                break;
        }
    }

    /* 상단 캐릭터 보유 스킬 아이콘에서 세팅하는건 캐릭터의 SkillType에 맞게 세팅해서 Acitve or Passive 타입 안에서 계산할 필요없이 바로 SetSelectSprite(isOn)로 넘김 */
    public void SetSelectSprite(bool isOn) {
        // Both frames are hidden first so that only the frame matching charSkillType can end up
        // visible; a slot of neither type shows none.
        selectSprite.gameObject.SetActive(false);
        selectPassiveSprite.gameObject.SetActive(false);

        if(charSkillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {
            selectSprite.gameObject.SetActive(isOn);
        }
        if(charSkillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {
            selectPassiveSprite.gameObject.SetActive(isOn);
        }
	}

    public void SetCheckSprite(bool isOn) {
        // Same pattern as SetSelectSprite, applied to the check-box objects.
        checkSprite.gameObject.SetActive(false);
        checkPassiveSprite.gameObject.SetActive(false);

        if (charSkillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {
            checkSprite.gameObject.SetActive(isOn);
        }
        if (charSkillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {
            checkPassiveSprite.gameObject.SetActive(isOn);
        }
    }

    void Update() {
        // Both timers are polled every frame; each does nothing unless its own press flag is set.
        CheckDelayPress();
        NoneCharInfoCheckDelayPress();
	}

    //  툴팁을 delay하게 보여주기 위한 체크
    void CheckDelayPress() {
        // Fires once per hold: after 0.6 seconds of Time.time the flag is cleared before the
        // tooltip is built, so later frames do not show it again.
        if (isDelayPress && pressStartTime + 0.6f < Time.time) {
            isDelayPress = false;

            // The size vector passed to ShowToolTip is the icon size times this slot's local scale
            // plus 10; a 100-unit icon at scale 0.8 gives 90.
            float width = skilIconSprite.localSize.x * CachedTrans.localScale.x + (10f);
            float height = skilIconSprite.localSize.y * CachedTrans.localScale.y + (10f);

            if (charSkillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {

                var skillTable = TableManager.GetSkillBySkillID(skillID);
                // The level comes from the player's own data for charInfo's group, so charInfo
                // must be set by RegistSkillToolTip before a hold completes.
                int skilLevel = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
                LDSkillProperty skillData = PropertyGenerator.GenerateSkillProperty(skillTable, skilLevel);
                LDCharacterProperty charProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
                // The title is wrapped in NGUI color markup and closed with [-].
                string title = Variable.GetString("[623F23]", skillTable.Name, " Lv.", skilLevel.ToString(), "[-]");
                LDPawnStatInfo charStatInfo = CharacterGenerator.GenerateStatInfo(charProperty, charInfo);

                // The stats given to the description parser include the passive and item-advance
                // bonuses.
                Util.AddStatInfoByPassive(charStatInfo, charInfo.passive, charProperty.Evolution_Group_Index, charInfo.itemAdvance);
                
                string desc = LDStringWrapper.ParseSkillDescription(skillData, charStatInfo);

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(width, height, 1f), title, desc);
            }
            else if (charSkillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {

                // The passive branch mirrors the active one but reads the aura level and builds
                // LDAuraSkillProperty directly.
                int auraLevl = GameManager.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
                LDAuraSkillProperty auraData = new LDAuraSkillProperty(skillID, auraLevl);
                string title = Variable.GetString("[623F23]", auraData.Name, " Lv.", auraLevl.ToString(), "[-]");
                LDCharacterProperty charProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
                LDPawnStatInfo charStatInfo = CharacterGenerator.GenerateStatInfo(charProperty, charInfo);

                Util.AddStatInfoByPassive(charStatInfo, charInfo.passive, charProperty.Evolution_Group_Index, charInfo.itemAdvance);
                
                string desc = LDStringWrapper.ParseAuraDescription(auraData, auraLevl, charStatInfo);

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(width, height, 1f), title, desc);
            }
        }
    }

    public void SkillOnPress(GameObject go, bool State) {
        // On release the tooltip is hidden and the timer stopped.
        if (State == false) {
			GameManager.instance.UIManager.HideToolTip(go.transform);
            isDelayPress = false;

            // If the hold lasted past 0.6 seconds, UICamera is told not to deliver this release as
            // a click, so a long press shows only the tooltip.
            if(pressStartTime + 0.6f < Time.time) {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }

        } else {
            // Timing starts only when no press is pending, so repeated press events keep the first
            // start time.
            if (isDelayPress == false) {
                if (State == true) {
                   pressStartTime = Time.time;
                    isDelayPress = true;
                }
            }
        }
    }

    void NoneCharInfoCheckDelayPress() {
        // The same 0.6 second hold as CheckDelayPress, built only from the values given to
        // RegistUnUseSkillToolTip.
        if (NoneCharInfoIsDelayPress && NoneCharInfoPressStartTime + 0.6f < Time.time) {
            NoneCharInfoIsDelayPress = false;

            float width = skilIconSprite.localSize.x * CachedTrans.localScale.x + (10f);
            float height = skilIconSprite.localSize.y * CachedTrans.localScale.y + (10f);

            if (charSkillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {
                var skillTable = TableManager.GetSkillBySkillID(skillID);
                int skillLevel = noneCharInfo_SkillLevel;
                LDSkillProperty skillData = PropertyGenerator.GenerateSkillProperty(skillTable, skillLevel);
                // Stats come from the group, grade and level alone, with no passive or item
                // bonuses added.
                LDCharacterProperty charProperty = new LDCharacterProperty(noneCharInfo_CharGroupIdx, noneCharInfo_CharGrade);
                string title = Variable.GetString("[623F23]", skillTable.Name, " Lv.", skillLevel.ToString(), "[-]");
                string desc = LDStringWrapper.ParseSkillDescription(skillData, CharacterGenerator.GenerateStatInfo(charProperty, noneCharInfo_CharGrade, noneCharInfo_CharLevel));

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(width, height, 1f), title, desc);
            } else if (charSkillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {

                int auraLevl = noneCharInfo_SkillLevel;
                LDAuraSkillProperty auraData = new LDAuraSkillProperty(skillID, auraLevl);
                string title = Variable.GetString("[623F23]", auraData.Name, " Lv.", auraLevl.ToString(), "[-]");
                LDCharacterProperty charProperty = new LDCharacterProperty(noneCharInfo_CharGroupIdx, noneCharInfo_CharGrade);
                string desc = LDStringWrapper.ParseAuraDescription(auraData, auraLevl, CharacterGenerator.GenerateStatInfo(charProperty, noneCharInfo_CharGrade, noneCharInfo_CharLevel));

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(width, height, 1f), title, desc);
            }
        }
    }

    /// <summary>
    /// Same press and release handling as SkillOnPress, using its own timer fields.
    /// </summary>
    public void NoneCharInfoSkillOnPress(GameObject go, bool State) {
        if (State == false) {
			GameManager.instance.UIManager.HideToolTip(go.transform);
            NoneCharInfoIsDelayPress = false;

            if (NoneCharInfoPressStartTime + 0.6f < Time.time) {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }

        } else {
            if (NoneCharInfoIsDelayPress == false) {
                if (State == true) {
                    NoneCharInfoPressStartTime = Time.time;
                    NoneCharInfoIsDelayPress = true;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes only the level label, using the same rule as the Set methods; skillID and
    /// charSkillType stay unchanged, and an unknown type leaves the label as it is.
    /// </summary>
    public void UpdateLevel(int _skillType, long _skillID, int _level) {

        if (_skillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {
            if (TableManager.GetSkillMaxLevel(_skillID) != 1 && _level > 0) {
                skillLevelLabel.text = "Lv." + _level;
            } else {
                skillLevelLabel.text = string.Empty;
            }
        }
        else if (_skillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {
            if (TableManager.GetAuraMaxLevel(_skillID) != 1 && _level > 0) {
                skillLevelLabel.text = "Lv." + _level;
            } else {
                skillLevelLabel.text = string.Empty;
            }
        }	
	}

    /// <summary>
    /// Adds the slot to the UIManager's new-marker set while the skill can still level, meaning
    /// below its table max and below the character's level. With max 10, level 4 and character
    /// level 6 the slot is added; level 6 at character level 6 removes it.
    /// </summary>
    public void UpdateNewLabel(int _skillType, long _skillID, int _level, WELVAVEX.Character charInfo) {
        if (_skillType == (int)CHARACTER_SKILL_TYPE.ACTIVE) {
            if (_level < TableManager.GetSkillMaxLevel(_skillID) && _level < charInfo.level) {
                GameManager.instance.UIManager.AddNewObj(gameObject);
            }
            else {
                GameManager.instance.UIManager.RemoveNewObj(gameObject);
            }
        }
        else if (_skillType == (int)CHARACTER_SKILL_TYPE.PASSIVE) {
            if (_level < TableManager.GetAuraMaxLevel(_skillID) && _level < charInfo.level) {
                GameManager.instance.UIManager.AddNewObj(gameObject);
            }
            else {
                GameManager.instance.UIManager.RemoveNewObj(gameObject);
            }
        }    

    }
}
