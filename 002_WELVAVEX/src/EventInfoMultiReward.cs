/*
 * Multi-condition reward panel. It shows the event period and banner, builds one EventCondListItem
 * per condition from EventManager, then scrolls to the first row whose condition state is 2.
 */
using UnityEngine;
using System.Collections.Generic;
using static WELVAVEX.Event;

public class EventInfoMultiReward : EventInfoBase {
	
	public UILabel timeLabel;
	
	public GameObject urlTexture;
	
	public UIScrollView scrollView;
	
	public UIGrid grid;
	
	public GameObject listItemPrefab;

	public override void Init() {		
		base.Init();
	}
	
	public override void Set ( Item eventItem ) {		
		base.Set ( eventItem );

		timeLabel.text = TableManager.ParseUICode( "Event_UI_03" ) + Util.ParseDateTimeYMDHM( eventItem.date.start ) + " ~ " + Util.ParseDateTimeYMDHM( eventItem.date.end );
		
		Singleton<GameManager>.instance.UIManager.DownloadTexture( urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl( eventItem.desc.ImageIdx ) );

		// Cleared first so calling Set again does not duplicate rows.
		NGUITools.RemoveAllChild( grid.gameObject );
		List<Item.Cond> condList = Singleton<GameManager>.instance.EventManager.GetEventConditionList( eventItem.idx );
		for( int i = 0; i < condList.Count; i++ ) {
			GameObject gameObject = NGUITools.AddChild( grid.gameObject, listItemPrefab );
			EventCondListItem eventCondListItem = gameObject.GetComponent<EventCondListItem>();
			eventCondListItem.Set( condList[ i ] );
		}

		scrollView.ResetPosition();
		grid.Reposition();

		// Child order matches condList order, so index i is both the grid child and the focus
		// target. If no row is in state 2, the position set by ResetPosition stays.
		for( int i = 0; i < grid.transform.childCount; i++ ) {
			if( Singleton<GameManager>.instance.EventManager.GetEventCondDetailState( grid.GetChild( i ).GetComponent<EventCondListItem>().cond ) == 2 ) {
				scrollView.SetFocus( i );
				break;
			}
		}
	}
}
