/*
 * Fills a stage-fail advice card that points at a character class and an enemy attribute, and
 * sends its button to the place that advice refers to. adviceType chooses both the text and the
 * layout. Types 5, 7 and 12 give the defense square the tall height, and other types give it to
 * the attack square; types 12 and 13 replace the title and description with a class-only message.
 * On click, the base class records the end info first, and then types 5–6, 7–8 and 12–13 each
 * reserve a different lobby panel before GameLoading loads.
 */
using UnityEngine;

#pragma warning disable

public class StageFailCharacterItem : StageFailItem {

    public UILabel ButtonLabel;

    public UISprite AttackSquareSprite;
    public UISprite DefenseSquareSprite;

    public UISprite BackgroundSprite;
    public UISprite CharacterIcon;

    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);

        // 상대 속성이 adviceValue1, 캐릭터Class가 adviceValue2
        int attribute = adviceValue1;
        // The class value is what the character property is built from. That property supplies the
        // square icon and the class name.
        int classValue = adviceValue2;

        LDCharacterProperty lDCharacterProperty = new LDCharacterProperty(classValue);

        if (lDCharacterProperty == null)
        {
            return;
        }
        
        Color lightAttribute = StageFailAttributeItem.GetAttributeBgColor(attribute);
        // The card background takes the attribute's RGB and keeps its own alpha.
        BackgroundSprite.color = Variable.GetColor(lightAttribute.r, lightAttribute.g, lightAttribute.b, BackgroundSprite.alpha);

        myGM.UIManager.SetIcon(CharacterIcon, lDCharacterProperty.CharacterIcon_Sq);

        // Types 5, 7 and 12 make the defense square 175 high and the attack square 60 high; the
        // else branch swaps these heights.
        if (adviceType == 5 || adviceType == 7 || adviceType == 12)
        {
            // 캐릭터 Class가 맞지 않음.
            AttackSquareSprite.SetDimensions((int)AttackSquareSprite.localSize.x, 60);
            DefenseSquareSprite.SetDimensions((int)DefenseSquareSprite.localSize.x, 175);
                
            titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_09"),
                Util.GetAttriduteString((ATTRIBUTE)attribute));
            descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_10"),
                    StageFailAttributeItem.GetAttributeTextString(attribute, lDCharacterProperty.ClassName),
                    StageFailAttributeItem.GetAttributeTextString(attribute, Util.GetAttriduteString((ATTRIBUTE)attribute)));

            // Type 12 replaces the title and description just set with ones built from the class
            // name alone.
            if (adviceType == 12)
            {
                titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_16"), lDCharacterProperty.ClassName);
                descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_17"), StageFailAttributeItem.GetAttributeTextString(attribute, lDCharacterProperty.ClassName));
            }
        }
        else
        {
            // 캐릭터 Class가 맞지 않음.
            AttackSquareSprite.SetDimensions((int)AttackSquareSprite.localSize.x, 175);
            DefenseSquareSprite.SetDimensions((int)DefenseSquareSprite.localSize.x, 60);

            titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_11"),
                Util.GetAttriduteString((ATTRIBUTE)attribute));
            descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_10"),
                StageFailAttributeItem.GetAttributeTextString(attribute, lDCharacterProperty.ClassName),
                StageFailAttributeItem.GetAttributeTextString(attribute, Util.GetAttriduteString((ATTRIBUTE)attribute)));

            // Type 13 does the same replacement in this branch, with StageHelp_UI_18 as the
            // description.
            if (adviceType == 13)
            {
                titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_16"), lDCharacterProperty.ClassName);
                descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_18"), StageFailAttributeItem.GetAttributeTextString(attribute, lDCharacterProperty.ClassName));
            }
        }

        // Button text is set only for types 5 to 8, 12 and 13. For any other type the label keeps
        // its existing text.
        if (adviceType == 5 || adviceType == 6)
        {
            ButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_Button_05"),
                Util.GetAttriduteString((ATTRIBUTE)attribute));
        }
        else if(adviceType == 7 || adviceType == 8)
        {
            ButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_Button_06"),
                Util.GetAttriduteString((ATTRIBUTE)attribute));
        }
        else if (adviceType == 12 || adviceType == 13)
        {
            ButtonLabel.text = TableManager.ParseUICode("StageHelp_Button_04");
        }
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        if (adviceType == 5 || adviceType == 6)
        {
            // Types 5 and 6 lead to the heroes tower map.
            myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.HEROES_TOWER_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
            myGM.SceneManager.LoadLevel("GameLoading");
        }
        else if(adviceType == 7 || adviceType == 8)
        {
            // The lucky box panel gets 40 plus adviceValue1; e.g. an adviceValue1 of 3 gives floor
            // 43.
            int floor = 40+adviceValue1;

            myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.LUCKY_BOX_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY,null,floor);
            myGM.SceneManager.LoadLevel("GameLoading");
        }
        else if (adviceType == 12 || adviceType == 13)
        {
            int DungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

            // Types 12 and 13 lead back to team select.
            myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.TEAM_SELECT_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
            myGM.SceneManager.LoadLevel("GameLoading");
        }
    }
}
