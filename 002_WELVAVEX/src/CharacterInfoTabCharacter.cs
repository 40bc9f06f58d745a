/*
 * Character tab of the character info panel: it shows attribute, position, level and experience,
 * battle power, and soul stone progress. A single action button either opens the evolution panel
 * for an owned character or sends a recruit request to the game server. FirstEvolutionCallback
 * stores the returned character, informs the UI and chat managers, plays the acquisition panel,
 * and refreshes the whole info panel through SetData. Set depends on base.Set having filled the
 * shared fields first.
 */
using UnityEngine;
using WELVAVEX;
using TextInterpretor;

public class CharacterInfoTabCharacter : CharacterInfoTabBase
{
    public UISprite attributeIcon;
    public UILabel attributeLabel;
    public UISprite positionIcon;
    public UILabel positionLabel;
    public UILabel levelLabel;
    public UIProgressBar expBar;
    public UILabel expLabel;
    public UILabel BPLabel;
    public UIProgressBar soulStoneBar;
    public UILabel soulStoneLabel;
    public UIButton button;
    public UILabel buttonLabel;

    public override void Set()
    {
        // Fills charInfo, charProperty, charListData and characterInfoPanel, which everything
        // below reads.
        base.Set();

        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIcon, Util.GetAttributeIconName((ATTRIBUTE)charListData.Attribute));
        attributeLabel.text = Util.GetAttriduteString((ATTRIBUTE)charListData.Attribute);
        Singleton<GameManager>.instance.UIManager.SetIcon(positionIcon, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charListData.Position));
        positionLabel.text = Util.GetPositionString((CHARACTER_POSITION)charListData.Position);

        // 레벨, 경험치 연결
        levelLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_5", false), charInfo.level.ToString());

        // Progress is measured within the current level: exp minus this level's AccEXP, over the
        // next level's EXP; AccEXP 1000, exp 1300 and next EXP 500 give 0.6 and "EXP 300 / 500".
        RowDataContainer.Char_EXP.DataSegment curLevelSeg = TableManager.GetCharExpData(charListData.EXPGroup, charInfo.level);
        RowDataContainer.Char_EXP.DataSegment nextLevelSeg = TableManager.GetCharExpData(charListData.EXPGroup, charInfo.level + 1);

        if (nextLevelSeg == null)
        {
            // No row for the next level means the bar is full and only the gained amount is shown.
            expBar.value = 1f;
            expLabel.text = "EXP " + (charInfo.exp - curLevelSeg.AccEXP);
        }
        else
        {
            expBar.value = (float)(charInfo.exp - curLevelSeg.AccEXP) / nextLevelSeg.EXP;
            expLabel.text = "EXP " + (charInfo.exp - curLevelSeg.AccEXP) + " / " + nextLevelSeg.EXP;
        }

        // 전투력 연결
        LDPawnStatInfo pawnStatInfo = CharacterGenerator.GenerateStatInfo(charProperty, charInfo);
        // Stats are generated from the property and character together before the strength value
        // is computed.
        BPLabel.text = TableManager.ParseUICode("Battle_Point_2") + " : " + Util.GetCharacterStatStrength(charInfo, charProperty, pawnStatInfo).ToString();


        int evolGrade = charInfo.grade;
        int nextGrade = charInfo.grade + 1;
        int nextNeedStone = 0;

        // An owned character needs the next grade's evolution cost; otherwise the count needed is
        // the recruit cost at the start grade.
        if (characterInfoPanel.curState == CharacterInfoPanel.STATE.HAVE_CHARACTER)
        {
            // 다음 진화에 필요한 소울스톤 개수 계산
            if (TableManager.GetEvolution_GradeByGrade(nextGrade) == null)
            {
                nextNeedStone = 1;
            }
            else
            {
                nextNeedStone = TableManager.GetEvolution_GradeByGrade(nextGrade).EvolSoulStone;
            }
        }
        else
        {
            evolGrade = TableManager.GetChar_ListByCharGroupIndex(charInfo.charGrp).Start_Grade;
            nextGrade = evolGrade;
            nextNeedStone = TableManager.GetEvolution_GradeByGrade(nextGrade).GetSoulStone;
        }

        // evolGrade is the start grade for a character that is not owned, so the max-grade check
        // can match even before recruiting.
        if (evolGrade == TableManager.GetCharMaxGrade(charProperty.Evolution_Group_Index))
        {
            soulStoneBar.value = 1f;
            soulStoneLabel.text = charInfo.soulStone + " / " + TableManager.ParseUICode("Hero_UI_82");
        }
        else
        {
            // 소울스톤 연결
            soulStoneBar.value = (float)charInfo.soulStone / nextNeedStone;
            soulStoneLabel.text = charInfo.soulStone + " / " + nextNeedStone.ToString("0");
        }


        // 버튼 활성화 관련
        if (characterInfoPanel.curState == CharacterInfoPanel.STATE.HAVE_CHARACTER)
        {
            buttonLabel.text = TableManager.ParseUICode("Hero_UI_7"); // 진화

            button.isEnabled = true;

            // An owned character can open evolution at any grade below the group's max, whatever
            // its stone count.
            if (TableManager.GetCharMaxGrade(charProperty.Evolution_Group_Index) == charInfo.grade)
            {
                button.isEnabled = false;
            }
            else
            {
                button.isEnabled = true;
            }
        }
        else
        {
            buttonLabel.text = TableManager.ParseUICode("Hero_UI_67"); // 영입

            // Recruiting is enabled only when the stones cover the start grade's GetSoulStone
            // count.
            if (nextNeedStone <= charInfo.soulStone)
            {
                button.isEnabled = true;
            }
            else
            {
                button.isEnabled = false;
            }
        }

        // The FrameEff highlight shows only below max grade, with a need of at least 1 that the
        // stones cover; for example, a need of 50 with 60 stones shows it.
        button.transform.Find("FrameEff").gameObject.SetActive( TableManager.GetCharMaxGrade(charProperty.Evolution_Group_Index) != charInfo.grade && nextNeedStone >= 1 && nextNeedStone <= charInfo.soulStone );
    }

    public void SelectCharacterInfo()
    {
        // The sub panel is hidden before each of these panels is shown.
        characterInfoPanel.HideSubPanel();
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL, new BaseUIRelayData(UI_PANEL.SUPPORT_BOARD_PANEL, charProperty));
    }

    public void SelectCharacterDetail()
    {
        characterInfoPanel.HideSubPanel();
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL, new BaseUIRelayData(UI_PANEL.SUPPORT_BOARD_PANEL, charProperty));
    }

    public void SelectCharacterSoulStoneSearch()
    {
        characterInfoPanel.HideSubPanel();
        // SetData is called on the panel returned by ShowPanel, so its list is built for this
        // character.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL, charProperty)).GetComponent<CharacterInfoSoulStoneSearchPanel>().SetData(charProperty);
    }


    public void SelectButton()
    {
        if (characterInfoPanel.curState == CharacterInfoPanel.STATE.HAVE_CHARACTER)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_EVOLUTION_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_EVOLUTION_PANEL, charProperty, charInfo));
        }
        else
        {
            // 영입하는 것은 서버로 Req
            EFCharacterEvol.Req firstEvolReq = new EFCharacterEvol.Req();
            // The recruit request carries only the character group; the result arrives in
            // FirstEvolutionCallback.
            firstEvolReq.charGrp = charInfo.charGrp;
            firstEvolReq.SetCallBack(FirstEvolutionCallback);

            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, firstEvolReq, false);
        }
    }

    void FirstEvolutionCallback(string data)
    {
        EFCharacterEvol.Ack ack = NJson.Decode<EFCharacterEvol.Ack>(data);

        // The character is stored first so the SetData refresh at the end sees it as owned.
        Singleton<GameManager>.instance.NetdataManager.SetCharacter(ack.character);
        Singleton<GameManager>.instance.UIManager.AddEvolutionCharacter(ack.character);
        Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(ack.character.charGrp, ack.character.grade);

        // The trailing arguments 0 and 2 are passed to the acquisition panel unchanged.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, ack.character.charGrp, 0, 2));

        characterInfoPanel.SetData(charProperty);
    }
}
