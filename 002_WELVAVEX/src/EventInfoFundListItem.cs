/*
 * Shows one fund row with its reward icons and claim state. Condition_Value 1 shows "!" with its
 * own description, and other values show the number. In state 0 all status groups stay hidden.
 * Otherwise the row is compared with the claimed fund value and the account level to show
 * complete, claimable or progress. SelectReward sends a claim for the fund ID. GainCallback stores
 * the new fund value, records rewards, raises refresh events and shows a popup when the fund state
 * becomes 3.
 */
using UnityEngine;
using static WELVAVEX.Event;

public class EventInfoFundListItem : BaseUIObject {

	public UILabel levelLabel;
	
	public UILabel descLabel;
	
	public UIScrollView scrollView;
	
	public UIGrid grid;
	
	public GameObject listItemPrefab;
	
	public GameObject ingGroup;
	public UILabel ingValueLabel;
	
	public GameObject rewardGroup;

	public GameObject completeGroup;

	private RowDataContainer.Goods.DataSegment goods;

	public void Set( int state, RowDataContainer.Goods.DataSegment goods, RowDataContainer.Fund.DataSegment fundData ) {
		this.goods = goods;

		// The nested scroll panel sits 100 above the event main panel so the reward icons draw
		// above it.
		scrollView.GetComponent<UIPanel>().depth = Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.EVENT_MAIN_PAENL ).GetComponent<UIPanel>().depth + 100;
		
		if( fundData.Condition_Value == 1 ) {
			levelLabel.text = "!";
			descLabel.text = TableManager.ParseUICode( "Irel_Fund_21" );
		} else {
			levelLabel.text = fundData.Condition_Value.ToString();
			descLabel.text = TableManager.ParseUICode( "Irel_Fund_04" );
		}

		NGUITools.RemoveAllChild( grid.gameObject );
		RowDataContainer.Reward.DataSegment[] rewardList = TableManager.GetRewardByRewardIndex( fundData.Reward );
		if( rewardList == null ) {
			// A null reward table returns here, so the scroll reset and status groups below are
			// skipped and keep their earlier settings.
			return;
		}
		foreach( RowDataContainer.Reward.DataSegment rewardData in rewardList ) {
			GameObject gameObject = NGUITools.AddChild( grid.gameObject, listItemPrefab );
			Common_Item commonItem = gameObject.GetComponent<Common_Item>();
			commonItem.SetCurrency( rewardData.Type, ( int )rewardData.Count, rewardData.Value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false );
			commonItem.itemNameGroup.SetActive( false );
			commonItem.transform.localScale = Variable.GetVector3( 0.7f, 0.7f, 0.7f );
		}

		scrollView.ResetPosition();
		grid.Reposition();

		switch( state ) {
		case 0: {
			ingGroup.SetActive( false );
			rewardGroup.SetActive( false );
			completeGroup.SetActive( false );
			break;
		}
		default: {
			int value = Singleton<GameManager>.instance.NetdataManager.GetFundValue( ( int )goods.ID );
			
			// Example: claimed value 20, next value 30, level 35. Rows 10 and 20 show complete,
			// row 30 is claimable, and row 40 shows progress as 35 / 40.
			if( fundData.Condition_Value <= value ) {
				ingGroup.SetActive( true );
				rewardGroup.SetActive( false );
				completeGroup.SetActive( true );
			} else if( fundData.Condition_Value <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel() && fundData.Condition_Value == Singleton<GameManager>.instance.NetdataManager.GetNextFundValue( ( int )goods.ID ) ) {
				ingGroup.SetActive( false );
				rewardGroup.SetActive( true );
				completeGroup.SetActive( false );
			} else if( fundData.Condition_Value > value ) {
				ingGroup.SetActive( true );
				// The progress text uses GetAccount().level, while the checks above use
				// GetAccLevel.
				ingValueLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccount().level.ToString() + " / " + ( fundData.Condition_Value ).ToString();
				rewardGroup.SetActive( false );
				completeGroup.SetActive( false );
			}
			break;
		}
		}
	}

	public void SelectReward() {
		WELVAVEX.EFInvestFundReward.Req req = new WELVAVEX.EFInvestFundReward.Req();
		req.fundId = ( int )goods.ID;
		req.SetCallBack( GainCallback );
		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
	}

	void GainCallback( string data ) {
		WELVAVEX.EFInvestFundReward.Ack ack = NJson.Decode<WELVAVEX.EFInvestFundReward.Ack>( data );
		
		Singleton<GameManager>.instance.NetdataManager.SetFundValue( ack.fundId, ack.value );
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo( ack.rewards, 3, 0, 0, 0 );
		
		// Raises two named events for registered listeners to refresh. This row does not redraw
		// itself here.
		EventListener.TriggerEvent( "UpdateEventInfo" );
		EventListener.TriggerEvent( "FundInfoUpdate" );
		
		if( Singleton<GameManager>.instance.NetdataManager.GetFundState( Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods() ) == 3 ) {//가입완료
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Irel_Fund_JoinSuccess", ( object[] )null, ( System.Action )null, ( System.Action )null, true );
		}
	}
}
