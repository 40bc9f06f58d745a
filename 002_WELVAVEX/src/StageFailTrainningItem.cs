/*
 * Advice entry shown after a failed stage that suggests training. Set puts the first advice value
 * into the StageHelp_UI_02 text. ButtonClick reserves a lobby load that opens the training panel,
 * then loads the GameLoading scene.
 */
using UnityEngine;

public class StageFailTrainningItem : StageFailItem
{
    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);
        descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_02", false), adviceValue1.ToString());
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        Singleton<GameManager>.instance.AppStateManager.SetReserve(
            AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                "Lobby",
                UI_PANEL.TRAINING_PANEL,
            GameLoadingPanel.LoadType.TYPE_LOBBY
            );
        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }
}
