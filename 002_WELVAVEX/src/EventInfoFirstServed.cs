/*
 * Limited-quantity purchase panel with two item slots. Set hides both slots and asks the server
 * for current purchase counts. The callback stores the ack, and ShowPanel fills up to two slots
 * from the first two conditions. Start begins a coroutine that refreshes the remaining-time label
 * every second. UpdateTime does nothing until Set has stored an event item.
 */
using UnityEngine;
using System.Collections;
using static WELVAVEX.Event;

using System.Collections.Generic;
public class EventInfoFirstServed : EventInfoBase {

	public UILabel timeLabel;
	
	private WELVAVEX.EFEventLimit.Ack eventLimitAck;

	public EventInfoFirstServedItem[] item = new EventInfoFirstServedItem[ 2 ];

	public override void Start() {
		base.Start();
		
		UpdateTime();
		// Each run waits one second, updates the label and starts a fresh instance, so the loop
		// keeps going while the component is active.
		StartCoroutine( "UpdatePerSecond" );
	}

	public override void Init() {
		base.Init();
	}
	
	public override void Set( Item eventItem ) {
		base.Set( eventItem );

		// The slots stay hidden until the server reply arrives, because each slot's Set
		// reactivates it.
		item[ 0 ].gameObject.SetActive( false );
		item[ 1 ].gameObject.SetActive( false );

		WELVAVEX.EFEventLimit.Req req = new WELVAVEX.EFEventLimit.Req();
		req.idx = ( int )eventItem.idx;
		req.SetCallBack( EventLimitCallback );
		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
	}

	void EventLimitCallback( string data ) {
		eventLimitAck = NJson.Decode<WELVAVEX.EFEventLimit.Ack>( data );
		ShowPanel();
	}

	public void ShowPanel() {
		List<Item.Cond> condList = Singleton<GameManager>.instance.EventManager.GetEventConditionList( eventItem.idx );
		if( condList.Count > 0 ) {
			int count = 0;
			// Counts are keyed by the condition's num as a string. A missing key counts as 0
			// purchases.
			if( eventLimitAck.counts.ContainsKey( condList[ 0 ].num.ToString() ) ) {
				count = eventLimitAck.counts[ condList[ 0 ].num.ToString() ];
			}
			item[ 0 ].Set( condList[ 0 ], count );
		}
		
		// Conditions beyond the second are ignored.
		if( condList.Count > 1 ) {
			int count = 0;
			if( eventLimitAck.counts.ContainsKey( condList[ 1 ].num.ToString() ) ) {
				count = eventLimitAck.counts[ condList[ 1 ].num.ToString() ];
			}
			item[ 1 ].Set( condList[ 1 ], count );
		}
	}
	
	private IEnumerator UpdatePerSecond() {
		yield return new WaitForSeconds( 1f );
		
		UpdateTime();
		StartCoroutine( "UpdatePerSecond" );
		
	}
	
	private void UpdateTime() {
		
		if( eventItem != null ) {
			
			System.TimeSpan timeSpan = Singleton<GameManager>.instance.EventManager.GetEventEndDateTime( eventItem ) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		
			// A positive span shows days plus the remaining time. Zero or a negative span shows
			// the ended text instead.
			if( timeSpan.TotalSeconds > 0d ) {
				timeLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Event_UI_54" ), timeSpan.Days + TableManager.ParseUICode( "Date_UI_3" ) +  Util.ParseRemainTime( Singleton<GameManager>.instance.EventManager.GetEventEndDateTime( eventItem ) ) );
			} else {
				timeLabel.text = TableManager.ParseUICode( "Immortal_UI_8" );
			}
		}
	}
}
