/*
 * Advice entry shown after a failed stage that advertises a purchase offer. Set takes the first
 * induction-payment row registered for the stage-fail start type, downloads its small image and,
 * when that row's goods entry exists, fills the title and description from it. ButtonClick
 * reserves a lobby load to the main panel with ShowInductionPayment as a callback, so the offer
 * check runs once the lobby is reached.
 */
using UnityEngine;

public class StageFailPackageItem : StageFailItem
{
    public UITexture urlTexture;

    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);

        // Precondition: at least one row exists for DATE_STAGE_FAIL, since index 0 is read
        // directly.
        RowDataContainer.InductionPayment.DataSegment inductionPaymentData = Singleton<GameManager>.instance.inductionPaymentManager.GetInductionPaymentList(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL })[0];
        Singleton<GameManager>.instance.UIManager.DownloadTexture(urlTexture.gameObject, Singleton<GameManager>.instance.inductionPaymentManager.GetUrl() + Singleton<GameManager>.instance.inductionPaymentManager.GetSmallImageURL(inductionPaymentData));

        long index = inductionPaymentData.GoodsID1;
        RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByIndex((int)index);
        // If no goods row matches, the title and description keep whatever the base Set wrote.
        if (goods != null)
        {
            titleLabel.color = Color.white;
            titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_19", false), goods.Name);
            descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_20", false), TextInterpretor.LDStringParser.Format(goods.Description));
        }
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        Singleton<GameManager>.instance.AppStateManager.SetReserve(
            AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                "Lobby",
                UI_PANEL.MAIN_PANEL,
            GameLoadingPanel.LoadType.TYPE_LOBBY,
            null,
            new System.Action(ShowInductionPayment)
            );
        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }

    /// <summary>
    /// Asks the manager to start the offer flow for the same stage-fail start type that Set used.
    /// </summary>
    void ShowInductionPayment()
    {
        Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL });
    }
}
