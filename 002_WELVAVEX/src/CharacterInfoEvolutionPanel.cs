/*
 * Shows a hero's evolution preview: a 3D model, strong and weak attribute bonuses, current and
 * next-grade stats and battle power, soul stone progress and a gold-priced evolve button. Init
 * unpacks the property and character from the relay data. SetData stores both before building the
 * model and the text, because every later step reads these fields. SetInfo computes next-grade
 * stats by raising charInfo.grade in place and then restoring it. A click sends an evolution
 * request. The callback stores the server's reply, shows the acquisition panel, refreshes the info
 * panel and hides this one.
 */
using UnityEngine;

public class CharacterInfoEvolutionPanel : BasePanel
{
    public GameObject character3DRoot = null;
    public GameObject character3DPrefab = null;
    /// <summary>
    /// Created from the prefab on first use and reused by later Set3DCharacter calls.
    /// </summary>
    Common_3dCharacter common3dChar = null;

    // 전투력
    public UILabel nowBPLabel = null;
    public UILabel nextBPLabel = null;

    // 속성 오각관계
    public UISprite strongAttributeIcon = null;
    public UILabel strongAttributeLabel = null;
    public UISprite weakAttributeIcon = null;
    public UILabel weakAttributeLabel = null;

    // 스테이터스
    public UILabel atkNowLabel = null;
    public UILabel atkNextLabel = null;
    public UILabel defNowLabel = null;
    public UILabel defNextLabel = null;
    public UILabel hpNowLabel = null;
    public UILabel hpNextLabel = null;
    public UILabel mpNowLabel = null;
    public UILabel mpNextLabel = null;
    public UILabel hitNowLabel = null;
    public UILabel hitNextLabel = null;
    public UILabel advNowLabel = null;
    public UILabel advNextLabel = null;

    public UIProgressBar soulStoneBar = null;
    public UILabel soulStoneLabel = null;
    public UILabel soulStoneDescLabel = null;

    public GameObject evolutionButton = null;
    public UILabel priceLabel = null;

    ///////////////////////////////////////////////////////////////////////

    private LDCharacterProperty charProperty = null;
    /// <summary>
    /// The same object the caller passed in; SetInfo raises its grade temporarily, and
    /// EvolutionClick reads it.
    /// </summary>
    private WELVAVEX.Character charInfo = null;

    ///////////////////////////////////////////////////////////////////////

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must be an object[] with the property at index 0 and the character at index
        // 1; any other shape throws.
        object[] args = data.relayValue as object[];
        SetData((LDCharacterProperty)args[0], (WELVAVEX.Character)args[1]);
    }

    public void SetData(LDCharacterProperty charProperty, WELVAVEX.Character charInfo)
    {
        this.charProperty = charProperty;
        this.charInfo = charInfo;

        Set3DCharacter();
        SetInfo();
    }

    public void Set3DCharacter()
    {
        if (null == common3dChar)
        {
            // NGUITools.AddChild instantiates the prefab under the root, so the panel holds a
            // single model.
            GameObject charObj = NGUITools.AddChild(character3DRoot, character3DPrefab);
            common3dChar = charObj.GetComponent<Common_3dCharacter>();
        }

        // The model is refreshed on every call with the character's current group, grade, costume,
        // level and spirit.
        common3dChar.Set3dCharacter(Common_3dCharacter.Type.TITLE_CHARACTER_INFO_EVOLUTION,
            charInfo.charGrp, charInfo.grade, charInfo.costume.id, charInfo.level, charInfo.spirit, null);
    }

    private void SetInfo()
    {
        // Reads the next grade row; if none exists, the current grade row is used instead.
        RowDataContainer.Evolution_Grade.DataSegment data = TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1) ?? TableManager.GetEvolution_GradeByGrade(charInfo.grade);

        // 속성 오각관계
        Singleton<GameManager>.instance.UIManager.SetIcon(strongAttributeIcon, Util.GetAttributeIconName(Util.GetStrongAttribute((ATTRIBUTE)charProperty.Attribute)));
        // Percentages round the table fractions, for example 0.2 gives 20. At the top grade the
        // fallback row supplies them.
        strongAttributeLabel.text = "[EEC891]" + TableManager.ParseUICode("Hero_UI_96", true) + " [EAEAEA] "
            + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Evolution_UI_04"), Util.GetAttriduteString(Util.GetStrongAttribute((ATTRIBUTE)charProperty.Attribute), false), Mathf.RoundToInt(data.AttributeAttackBonus * 100));

        Singleton<GameManager>.instance.UIManager.SetIcon(weakAttributeIcon, Util.GetAttributeIconName(Util.GetWeakAttribute((ATTRIBUTE)charProperty.Attribute)));
        weakAttributeLabel.text = "[EEC891]" + TableManager.ParseUICode("Hero_UI_97", true) + " [EAEAEA] "
            + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Evolution_UI_05"), Util.GetAttriduteString(Util.GetWeakAttribute((ATTRIBUTE)charProperty.Attribute), false), Mathf.RoundToInt(data.AttributeDefencePenerty * 100));

        int nowGrade = charInfo.grade;
        LDCharacterProperty charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
        // 전투력
        LDPawnStatInfo statInfoNow = CharacterGenerator.GenerateStatInfo(charData, charInfo);
        nowBPLabel.text = TableManager.ParseUICode("Battle_Point_2", true) + ": " + Util.GetCharacterStatStrength(charInfo, charData, statInfoNow, -1);

        atkNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.ATK) + " : " + ((int)statInfoNow.GetBasicAttackDamage()).ToString();
        defNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.DEF) + " : " + ((int)statInfoNow.GetBasicDefence()).ToString();
        hpNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.HP) + " : " + ((int)statInfoNow.GetBasicMaxHP()).ToString();
        mpNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.MP) + " : " + ((int)statInfoNow.GetBasicMaxMP()).ToString();
        hitNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.HIT_VALUE) + " : " + ((int)statInfoNow.HitValue).ToString();
        advNowLabel.text = Util.GetStatValueString(WELVAVEX.Equipment.Property.Effect.AVOID_VALUE) + " : " + ((int)statInfoNow.DodgeValue).ToString();

        // Raising the grade in place lets the same character object produce next-grade stats. The
        // restore below must follow, or every later read of the grade in this method is one too
        // high.
        charInfo.grade++;
        LDCharacterProperty charNextData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
        // 전투력
        LDPawnStatInfo statInfoNext = CharacterGenerator.GenerateStatInfo(charNextData, charInfo);
        nextBPLabel.text = Util.GetCharacterStatStrength(charInfo, charNextData, statInfoNext, charInfo.level) + " ▲";

        atkNextLabel.text = ((int)statInfoNext.GetBasicAttackDamage()).ToString();
        defNextLabel.text = ((int)statInfoNext.GetBasicDefence()).ToString();
        hpNextLabel.text = ((int)statInfoNext.GetBasicMaxHP()).ToString();
        mpNextLabel.text = ((int)statInfoNext.GetBasicMaxMP()).ToString();
        hitNextLabel.text = ((int)statInfoNext.HitValue).ToString();
        advNextLabel.text = ((int)statInfoNext.DodgeValue).ToString();

        // Restores the saved grade; the soul stone and button logic below depend on the real
        // grade.
        charInfo.grade = nowGrade;

        int grade = charInfo.grade;
        int nextGrade = charInfo.grade + 1;
        int soulMax = 0;

        // Example: an unowned hero at grade 0 with start grade 3 uses row 3's GetSoulStone as the
        // target. An owned grade 3 hero uses row 4's EvolSoulStone, or 0 when row 4 is missing.
        if (grade == 0)
        {
            grade = TableManager.GetChar_ListByCharGroupIndex(charInfo.charGrp).Start_Grade;
            nextGrade = grade;

            soulMax = TableManager.GetEvolution_GradeByGrade(nextGrade).GetSoulStone;
        }
        else
        {
            RowDataContainer.Evolution_Grade.DataSegment nextRow = TableManager.GetEvolution_GradeByGrade(nextGrade);
            soulMax = null != nextRow ? nextRow.EvolSoulStone : 0;
        }

        // The bar fill is the owned share of the target; for example 35 of 80 gives 0.4375.
        soulStoneBar.value = (float)charInfo.soulStone / (float)soulMax;

        // At the hero's maximum grade the label shows the count followed by a text code instead of
        // a target number.
        if (grade == TableManager.GetCharMaxGrade(charProperty.Evolution_Group_Index))
        {
            soulStoneLabel.text = charInfo.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82", true);
        }
        else
        {
            // The custom format " / 0" prints a literal " / " before the number, so 35 and 80 give
            // "35 / 80".
            soulStoneLabel.text = charInfo.soulStone + soulMax.ToString(" / 0");
        }

        // When none remain the ready text is shown; otherwise the remaining count is formatted in,
        // for example 80 - 35 = 45.
        if (soulMax - charInfo.soulStone <= 0)
        {
            soulStoneDescLabel.text = TableManager.ParseUICode("Evolution_UI_07");
        }
        else
        {
            soulStoneDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Evolution_UI_06"), soulMax - charInfo.soulStone);

        }

        // 진화 버튼
        if (null != TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1))
        {
            // The button is enabled only when a next-grade row exists. That row's NeedGold becomes
            // both the button's gold cost and the price label.
            evolutionButton.collider.enabled = true;
            evolutionButton.GetComponent<UIButton>().EnableColor(true);

            int goldNow = TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1).NeedGold;
            Util.RegistCurrencyButton(CURRENCY.GOLD, goldNow, 0, evolutionButton, EvolutionClick);
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(priceLabel, CURRENCY.GOLD, goldNow, 0, false);
        }
        else
        {
            evolutionButton.collider.enabled = false;
            evolutionButton.GetComponent<UIButton>().EnableColor(false);
        }
    }

    private void EvolutionClick(GameObject go)
    {
        // Sends nothing at the hero's maximum grade.
        if (TableManager.GetCharMaxGrade(charProperty.Evolution_Group_Index) == charInfo.grade)
        {
            return;
        }

        // Reads the next-grade row's soul stone cost; it is computed before the branch but used
        // only by the owned-hero check.
        int Evolution_GradeSoulstoneMax = TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1).EvolSoulStone;

        // A current grade below the start grade, such as 0 for a hero not yet owned, sends the
        // request with no soul stone check. Both branches send the same request type for the
        // group.
        if (this.charProperty.Start_Grade > this.charInfo.grade)
        {
            // 신규 캐릭터 획득 프로토콜 전송
            WELVAVEX.EFCharacterEvol.Req dataNew = new WELVAVEX.EFCharacterEvol.Req();
            dataNew.charGrp = this.charInfo.charGrp;
            dataNew.SetCallBack(EvolutionCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, dataNew);
        }
        else if (charInfo.soulStone >= Evolution_GradeSoulstoneMax)
        {
            // 진화 프로토콜 전송
            WELVAVEX.EFCharacterEvol.Req data = new WELVAVEX.EFCharacterEvol.Req();
            data.charGrp = this.charInfo.charGrp;
            data.SetCallBack(EvolutionCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data);
        }
        else
        {
            // Too few soul stones shows a message by code and sends nothing.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__character_soul_stone_lack");
        }
    }

    void EvolutionCallback(string data)
    {
        // Decodes the JSON reply and stores its asset and character data before any panel reacts.
        WELVAVEX.EFCharacterEvol.Ack ack = NJson.Decode<WELVAVEX.EFCharacterEvol.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
        Singleton<GameManager>.instance.NetdataManager.SetCharacter(ack.character);
        Singleton<GameManager>.instance.UIManager.AddEvolutionCharacter(ack.character);
        Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(ack.character.charGrp, ack.character.grade);

        // The direction panel receives the group, 0 and the EVOLUTION type as its relay arguments.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL,
            new object[] { ack.character.charGrp, 0, CharacterGetDirectionPanel.TYPE.EVOLUTION }));

        // The info panel is rebuilt from the acknowledged group, grade and costume, and then this
        // panel is hidden.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>()
            .SetData(new LDCharacterProperty(ack.character.charGrp, ack.character.grade, ack.character.costume.id));
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_EVOLUTION_PANEL);
    }
    
    public override void OnEscape()
    {
        base.OnEscape();

        // Escape runs the base handling and then acts like a press of the close button.
        CloseClick();
    }
}
