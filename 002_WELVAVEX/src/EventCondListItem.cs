/*
 * Renders one event condition row and lets the player claim its reward or jump to a related
 * screen. Set stores the condition, asks EventManager for its state (1, 2 or 3), shows the
 * matching group, sets the background and icon alpha, and rebuilds the reward icons. SelectReward
 * sends a claim request. Its ack records the rewards, stores the updated event item and calls Set
 * again with the same condition, so the row redraws from the new state. SelectQuickMove and
 * SelectReward read cond, so Set must run first.
 */
using UnityEngine;
using static WELVAVEX.Event;


public class EventCondListItem : BaseUIObject {
	
	
	public UILabel titleLabel;
	
	public UIScrollView scrollView;

	public UIGrid grid;
	
	public GameObject commonItemPrefab;
	
	public GameObject ingGroup;
	
	public UIButton quickMoveButton;
	
	public GameObject rewardGroup;
	
	public GameObject rewardButton;
	
	public GameObject completeGroup;
	
	/// <summary>
	/// Public so the panel that builds these rows can read each row's condition and find the first
	/// one in state 2.
	/// </summary>
	public Item.Cond cond;
	
	public UISprite[] backGround = new UISprite[ 3 ];
	
	public void Set( Item.Cond cond ) {

		this.cond = cond;

		// The nested scroll panel is placed 100 above the event main panel's depth so the reward
		// icons draw above it.
		scrollView.GetComponent<UIPanel>().depth = Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.EVENT_MAIN_PAENL ).GetComponent<UIPanel>().depth + 100;
		
		// States other than 1, 2 and 3 hide all three groups and match no case below, so the
		// background alpha keeps whatever an earlier call set.
		int state =  Singleton<GameManager>.instance.EventManager.GetEventCondDetailState( cond );
		
		ingGroup.SetActive( state == 1 );
		// The quick-move button depends only on DirectionType being non-zero, not on the state.
		quickMoveButton.gameObject.SetActive( cond.DirectionType != 0 );
		rewardGroup.SetActive( state == 2 );
		completeGroup.SetActive( state == 3 );
		
		switch ( state ) {
		case 1: {
			// State 2 adds a marker to rewardButton through AddNewObj; states 1 and 3 remove it,
			// so the redraw after a claim clears it.
			Singleton<GameManager>.instance.UIManager.RemoveNewObj( rewardButton );
			
			foreach( UISprite background in backGround ) {
				// Alpha is forced back to 1 while RGB is kept, because an earlier state-3 call may
				// have halved it on this reused row.
				background.color = Variable.GetColor( background.color.r, background.color.g, background.color.b, 1f );
			}
			
			break;
		}
		case 2: {
			Singleton<GameManager>.instance.UIManager.AddNewObj( rewardButton, 0.8f, -80f, 20f, 0, false );
			
			foreach( UISprite background in backGround ) {
				background.color = Variable.GetColor( background.color.r, background.color.g, background.color.b, 1f );
			}
			
			break;
		}
		case 3: {
			Singleton<GameManager>.instance.UIManager.RemoveNewObj( rewardButton );
			
			foreach( UISprite background in backGround ) {
				// A finished condition is dimmed to half opacity.
				background.color = Variable.GetColor( background.color.r, background.color.g, background.color.b, 0.5f );
			}
			
			break;
		}
		}

		titleLabel.text = Singleton<GameManager>.instance.EventManager.GetRewardString( Singleton<GameManager>.instance.EventManager.GetEventItem( cond.idx ), cond );

		// The grid is cleared first so repeated Set calls, such as the one from EventRewardAck, do
		// not stack duplicate icons.
		NGUITools.RemoveAllChild( grid.gameObject );

		foreach( Reward reward in cond.rewards ) {
			GameObject gameObject = NGUITools.AddChild( grid.gameObject, commonItemPrefab );
			Common_Item commonItem = gameObject.GetComponent<Common_Item>();
			// Pressing an icon calls the shared asset-info handler.
			UIEventListener.Get( commonItem.gameObject ).onPress = Common_Item.AssetInfoOnPress;
			commonItem.SetCurrency( reward.type, reward.count, reward.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false );
			commonItem.itemNameGroup.SetActive( false );
			commonItem.transform.localScale = Variable.GetVector3( 0.7f, 0.7f, 0.7f );
			
			// Icons follow the same dimming as the backgrounds, 0.5 for state 3 and 1 otherwise.
			if( state == 3 ) {
				commonItem.itemRoot.GetComponent<UIWidget>().alpha = 0.5f;
			} else {
				commonItem.itemRoot.GetComponent<UIWidget>().alpha = 1f;
			}
		}

		// Scroll and layout are reset only after all children are added.
		scrollView.ResetPosition();
		grid.Reposition();
	}
	
	public void SelectQuickMove() {
		Singleton<GameManager>.instance.UIManager.QuickMove( ( QUICK_DIRECTION_TYPE )cond.DirectionType, cond.DirectionValue, cond.DirectionValue2 );
	}
	
	public void SelectReward() {

		//reward 통신.
		WELVAVEX.EFEventReward.Req req = new WELVAVEX.EFEventReward.Req();
		// The request's idx is taken from the event item looked up by cond.idx, not from the
		// condition itself.
		req.idx = ( int )Singleton<GameManager>.instance.EventManager.GetEventItem( cond.idx ).idx;
		req.seqNo = cond.seqNo;
		req.num = cond.num;
		req.SetCallBack( EventRewardAck );
		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
	}

	void EventRewardAck( string data ) {
		WELVAVEX.EFEventReward.Ack ack = NJson.Decode<WELVAVEX.EFEventReward.Ack>( data );

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo( ack.rewards, 3, 0, 4, ack.item.idx );

		Singleton<GameManager>.instance.EventManager.SetEventInfo( ack.item );

		// Redraws with the same condition, whose state is now read from the updated event info.
		Set( cond );
	}
}
