/*
 * Advice entry shown after a failed stage that points the player toward equipment of a given
 * grade. Set looks up the grade row from the first advice value, writes the grade name in that
 * grade's color into the description and tints both backgrounds. ButtonClick reserves a lobby load
 * that opens the character list, then loads the GameLoading scene.
 */
using UnityEngine;

public class StageFailMakeItem : StageFailItem
{
    public UISprite BgSprite;
    public UISprite BgSprite2;
    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);

        RowDataContainer.Equipment_Grade.DataSegment equipmentGrade = TableManager.GetEquipmentGradeByGrade(adviceValue1);

        // The NGUI color prefix opens the colored run and "[-]" closes it, so only the grade name
        // is tinted.
        string textOrange = Util.GetNGUILabelColorByLDColorData(TableManager.GetLDColorByID(equipmentGrade.BGColor)) + equipmentGrade.GradeText + equipmentGrade.GradeText2 + "[-]";
        descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_06", false), textOrange);

        Color col = Util.GetLDColor(TableManager.GetLDColorByID(equipmentGrade.BGColor));
        // Only RGB comes from the grade color; each sprite keeps its own alpha.
        BgSprite.color = Variable.GetColor(col.r, col.g, col.b, BgSprite.alpha);
        BgSprite2.color = Variable.GetColor(col.r, col.g, col.b, BgSprite2.alpha);
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        Singleton<GameManager>.instance.AppStateManager.SetReserve(
            AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                "Lobby",
                UI_PANEL.CHARACTER_LIST_PANEL,
            GameLoadingPanel.LoadType.TYPE_LOBBY
            );
        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }
}
