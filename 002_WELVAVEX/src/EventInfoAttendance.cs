/*
 * Fills the attendance event panel. It shows the event period and banner, and shows the name and
 * owned/next count of the first reward whose type is 9. It builds one AttendanceListItem per outer
 * entry of the event's conditions and formats the description with the event's sequence number.
 */
using UnityEngine;
using static WELVAVEX.Event;

using System.Collections.Generic;

public class EventInfoAttendance : EventInfoBase {

	public UILabel timeLabel;
	
	public UILabel rewardNameLabel;
	
	public GameObject urlTexture;
	
	public UILabel rewardTypeLabel;
	
	public UILabel rewardCountLabel;
	
	public UIScrollView scrollView;
	
	public UIGrid grid;
	
	public GameObject listItemPrefab;

	public UILabel descLabel;

	public override void Init() {
		base.Init();
	}

	public override void Set ( Item eventItem ) {
		base.Set ( eventItem );

		timeLabel.text = TableManager.ParseUICode( "Event_UI_03" ) + Util.ParseDateTimeYMDHM( eventItem.date.start ) + " ~ " + Util.ParseDateTimeYMDHM( eventItem.date.end );

		Singleton<GameManager>.instance.UIManager.DownloadTexture( urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl( eventItem.desc.ImageIdx ) );

		List<Reward> rewardList = Singleton<GameManager>.instance.EventManager.GetEventRewardList( eventItem, -1, -1 );
		foreach( Reward reward in rewardList ) {
			// Only the first type-9 reward fills these labels. If there is none, they keep their
			// previous text.
			if( reward.type == 9 ) {
				rewardNameLabel.text = Util.GetCurrencyName( reward.type, reward.value );
				rewardTypeLabel.text = Util.GetCurrencyName( reward.type );
				// Shown as owned count, a slash, then the next count for that reward value.
				rewardCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetMySoulStoneCount( reward.value ).ToString() + "/" + Singleton<GameManager>.instance.NetdataManager.GetNextSoulStoneCount( reward.value ).ToString();
				break;
			}
		}

		NGUITools.RemoveAllChild( grid.gameObject );
		// Each outer entry gives exactly one row. Only the first condition its inner dictionary's
		// enumerator yields is passed on, and the rest are not shown.
		foreach( KeyValuePair<string, Dictionary<string, Item.Cond>> conDict in eventItem.conditions ) {
			Dictionary<string, Item.Cond>.Enumerator enumerator = conDict.Value.GetEnumerator();
			enumerator.MoveNext();
			GameObject gameObject = NGUITools.AddChild( grid.gameObject, listItemPrefab );
			gameObject.GetComponent<AttendanceListItem>().Set( enumerator.Current.Value );
		}

		scrollView.ResetPosition();
		grid.Reposition();

		// The description is filled with the event's sequence number as text.
		descLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Event_UI_04", false ), Singleton<GameManager>.instance.EventManager.GetEventSeqNo( eventItem ).ToString() );
	}
}
