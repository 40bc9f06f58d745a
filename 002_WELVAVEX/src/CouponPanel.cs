using UnityEngine;
using WELVAVEX;

/// <summary>
/// Coupon 입력 창.
/// </summary>
public class CouponPanel : BasePanel
{
    /// <summary>
    /// 입력칸.
    /// </summary>
    public UIInput input;

    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="panel">패널</param>
    /// <param name="data">데이터</param>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        ShowPanel();
    }

    /// <summary>
    /// 화면 표시.
    /// </summary>
    void ShowPanel()
    {

    }

    /// <summary>
    /// OK 클릭.
    /// </summary>
    public void SelectOK()
    {
        string code = input.value;
        // Hyphens are stripped first, so "AAAA-BBBB-CCCC-DDDD" becomes 16 characters and passes;
        // only codes shorter than 16 are rejected locally, longer ones go to the server.
        code = code.Replace("-", string.Empty);
        if (code.Length < 16)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("UNKNOWN_COUPON", (object[])null);
            return;
        }

        WELVAVEX.EFUseCoupon.Req reqUseCoupon = new WELVAVEX.EFUseCoupon.Req();
        reqUseCoupon.code = code;
        reqUseCoupon.SetCallBack(UseCouponAck);
        // The request carries the code without hyphens; the panel stays open until the ack
        // arrives.
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqUseCoupon, false);
    }

    /// <summary>
    /// 쿠폰 이용.
    /// </summary>
    /// <param name="data">data</param>
    void UseCouponAck(string data)
    {
        WELVAVEX.EFUseCoupon.Ack ack = NJson.Decode<WELVAVEX.EFUseCoupon.Ack>(data);
        // The reward list and ack index go to the reward display; the panel is hidden only after
        // the rewards are handed over.
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 4, ack.idx);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.COUPON_PANEL);
    }

    /// <summary>
    /// Close Click.
    /// </summary>
    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.COUPON_PANEL);
    }

    /// <summary>
    /// OnEscape.
    /// </summary>
    public override void OnEscape()
    {
        // Escape goes through the base close path rather than SelectClose.
        CloseClick();
    }
}
