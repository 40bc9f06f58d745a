/*
 * Coupon entry panel. Set downloads the banner. SelectUse removes hyphens from the typed code,
 * rejects it with a popup if fewer than 16 characters remain, and otherwise sends it. The ack
 * records the rewards and hides the coupon panel.
 */
using UnityEngine;
using static WELVAVEX.Event;

public class EventInfoCoupon : EventInfoBase {
	
	public GameObject urlTexture;
	
	public UIInput input;

	public override void Init() {
		base.Init();
	}
	
	public override void Set( Item eventItem ) {
		base.Set( eventItem );
		
		Singleton<GameManager>.instance.UIManager.DownloadTexture( urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl( eventItem.desc.ImageIdx ) );
	}
	
	public void SelectUse() {
		string code = input.value;
		
		code = code.Replace( "-", string.Empty );		
		// Only a lower bound is checked. For example, 1234-5678-9012-345 leaves 15 characters and
		// is rejected locally, while anything of 16 or more characters is sent as is.
		if( code.Length < 16 ) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "UNKNOWN_COUPON", ( object[] )null, ( System.Action )null, ( System.Action )null, true );
			
			return;
		}
		
		WELVAVEX.EFUseCoupon.Req req = new WELVAVEX.EFUseCoupon.Req();
		req.code = code;
		req.SetCallBack( UseCouponAck );
		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
	}
	
	void UseCouponAck( string data ) {
		WELVAVEX.EFUseCoupon.Ack ack = NJson.Decode<WELVAVEX.EFUseCoupon.Ack>( data );
		
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo( ack.rewards, 3, 0, 4, ack.idx );

		Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.COUPON_PANEL );
	}
}
