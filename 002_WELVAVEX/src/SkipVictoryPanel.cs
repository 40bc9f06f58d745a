/*
 * Plays the panel's shape tweens from the start and reveals the OK button after a one-second
 * timer, unless the panel has been destroyed by then. OK and Escape both close the panel.
 */
using System;
using UnityEngine;

public class SkipVictoryPanel : BasePanel
{
	public GameObject ShapeGroup;
	public GameObject OkButton;

	private Action destoryCallback;

	public override void  Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		this.destoryCallback = data.relayValue as Action;

		OkButton.SetActive(false);
		
		GameManager.instance.timeModulator.CreateTimer((obj)=>{
			if ( bDestroy )
				return;
			OkButton.SetActive(true);

		},"CarveInInvenReq", 1f);

	 

		var tweens = ShapeGroup.GetComponentsInChildren<UITweener>();
		foreach ( var tween in tweens ) {
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		UIEventListener.Get(OkButton).onClick = (go) => {
			CloseClick();
		};
	}



	/// <summary>
	/// The relay callback runs on destroy and is then cleared, so a second OnDestroy does not call
	/// it again.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		if ( this.destoryCallback != null ) {
			this.destoryCallback();
			this.destoryCallback = null;
		}
	}



	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick ();
	}

 

 





	
}
