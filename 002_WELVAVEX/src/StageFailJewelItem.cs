/*
 * Fills a stage-fail advice card that points to a jewel dungeon chosen by adviceValue1. A value of
 * 1 uses the Common_UI_4 text and the immortal temple map, and a value of 2 uses the
 * Jewel_Forest_UI_04 text and the jewel forest panel.
 */
using UnityEngine;

#pragma warning disable

public class StageFailJewelItem : StageFailItem {

    public UILabel ButtonLabel;
    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);
        string dungeonType = string.Empty;
        // For any other value, the dungeon name stays empty in both formatted strings, and a click
        // only records the end info.
        if(adviceValue1 == 1)
        {
            dungeonType = TableManager.ParseUICode("Common_UI_4");
        }
        else if (adviceValue1 == 2)
        {
            dungeonType = TableManager.ParseUICode("Jewel_Forest_UI_04");
        }

        descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_13"), dungeonType);
        ButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_Button_08"), dungeonType);
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        if (adviceValue1 == 1)
        {
            myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
            myGM.SceneManager.LoadLevel("GameLoading");
        }
        else if (adviceValue1 == 2)
        {
            myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.JEWEL_FOREST_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
            myGM.SceneManager.LoadLevel("GameLoading");
        }
    }

}
