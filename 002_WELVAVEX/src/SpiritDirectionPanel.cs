/*
 * Plays a short upgrade effect in one of two variants, runs a completion callback and closes. Init
 * reads the relay array (variant, callback), hides both groups and starts the chosen variant; a
 * background click or escape ends it early. Each variant shows its group, spawns the throw effect
 * and plays a sound, then after 0.5 s restarts the spark and arrow tweens. A timer set to the
 * arrow's position tween delay makes the arrow visible, and one set to the alpha tween's duration
 * plus delay runs the callback and closes. Each timer body returns at once if bDestroy is set.
 */
using UnityEngine;

public class SpiritDirectionPanel : BasePanel
{
	/// <summary>
	/// Variant codes for relay element 0; NONE or any other value starts no effect and leaves both
	/// groups hidden.
	/// </summary>
	public struct TYPE
	{
		public const int NONE = 0;
		public const int UPGRADE = 1;
		public const int INVEN_UPGRADE = 2;
	}
	
	public GameObject BgCollider;
	
	public GameObject UpgradeGroup;
	public GameObject UpgradeThrowEffRoot;
	public GameObject UpgradeThrowEffPref;
	public GameObject UpgradeJewelSpark;
	public GameObject UpgradeArrowSprite;
	
	
	public GameObject InvenUpgradeGroup;
	public GameObject InvenUpgradeThrowEffRoot;
	public GameObject InvenUpgradeThrowEffPref;
	public GameObject InvenUpgradeJewelSpark;
	public GameObject InvenUpgradeArrowSprite;
	
	/// <summary>
	/// Stored so a background click or escape can run the completion before the timers do.
	/// </summary>
	System.Action EndCallback;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		// Expected layout: [0] variant as a boxed int, [1] the completion action or null.
		object[] relayDatas = data.relayValue as object[];
		
		UpgradeGroup.SetActive(false);
		InvenUpgradeGroup.SetActive(false);
	
		
		switch((int)relayDatas[0])
		{
			case (int)SpiritDirectionPanel.TYPE.UPGRADE :
			{
				StartUpgradeDirection(relayDatas[1] as System.Action);
			}
			break;
			
			case (int)SpiritDirectionPanel.TYPE.INVEN_UPGRADE :
			{
				StartInvenUpgradeDirection(relayDatas[1] as System.Action);
			}
			break;
		}
		
		// Ends early: runs the stored callback if any, then closes.
		UIEventListener.Get(BgCollider).onClick = delegate(GameObject go){
			if(EndCallback != null)
			{
				EndCallback.Invoke();
			}
			CloseClick();		
		};
	}
	
	
	private void StartInvenUpgradeDirection(System.Action endCallback)
	{
		InvenUpgradeGroup.SetActive(true);
		InvenUpgradeJewelSpark.SetActive(false);
		InvenUpgradeArrowSprite.SetActive(false);
		
		EndCallback = endCallback;
		
		// Clears the previous throw effect so only one instance exists at a time.
		Util.RemoveAllChild(this.InvenUpgradeThrowEffRoot, false);
		NGUITools.AddChild(this.InvenUpgradeThrowEffRoot, InvenUpgradeThrowEffPref);
		
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UISound.ITEM_THROW]);
				
		// The second stage starts after 0.5 s; the bDestroy check keeps the timer from touching a
		// destroyed panel.
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			StartInvenUpgradeDirection_2(endCallback);
		}, "StartInvenUpgradeDirection", 0.5f, false, false );		
	}
	
	private void StartInvenUpgradeDirection_2(System.Action endCallback)
	{
		InvenUpgradeJewelSpark.SetActive(true);
		InvenUpgradeArrowSprite.SetActive(true);
		
		foreach(UITweener tween in this.InvenUpgradeJewelSpark.GetComponents<UITweener>())
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		foreach(UITweener tween in this.InvenUpgradeArrowSprite.GetComponents<UITweener>())
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		
		// The arrow stays transparent until its position tween's delay has passed.
		InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 0.0f;
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 1.0f;				
		}, "StartInvenUpgradeDirection_2Alpha", InvenUpgradeArrowSprite.GetComponent<TweenPosition>().delay, false, false );
			
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			
			if(endCallback != null)
			{
				endCallback.Invoke();
			}
			// Waits the alpha tween's duration plus delay: with 0.3 and 0.2 the panel closes 0.5 s
			// after stage two starts.
			CloseClick();	
		}, "StartInvenUpgradeDirection_2", InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().duration + InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().delay, false, false );
	}
	
	
	/// <summary>
	/// Same sequence as the inventory variant, using the Upgrade objects.
	/// </summary>
	private void StartUpgradeDirection(System.Action endCallback)
	{
		UpgradeGroup.SetActive(true);
		UpgradeJewelSpark.SetActive(false);
		UpgradeArrowSprite.SetActive(false);
		
		EndCallback = endCallback;
		
		Util.RemoveAllChild(this.UpgradeThrowEffRoot, false);
		NGUITools.AddChild(this.UpgradeThrowEffRoot, UpgradeThrowEffPref);
		
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UISound.ITEM_THROW]);
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			
			StartUpgradeDirection_2(endCallback);
		}, "StartUpgradeDirection", 0.5f, false, false );		
	}
	
	private void StartUpgradeDirection_2(System.Action endCallback)
	{
		UpgradeJewelSpark.SetActive(true);
		UpgradeArrowSprite.SetActive(true);
		
		foreach(UITweener tween in this.UpgradeJewelSpark.GetComponents<UITweener>())
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		foreach(UITweener tween in this.UpgradeArrowSprite.GetComponents<UITweener>())
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		
		UpgradeArrowSprite.GetComponent<UISprite>().alpha = 0.0f;
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			UpgradeArrowSprite.GetComponent<UISprite>().alpha = 1.0f;				
		}, "StartUpgradeDirection_2Alpha", UpgradeArrowSprite.GetComponent<TweenPosition>().delay, false, false );
			
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if(bDestroy)
			{
				return;
			}
			
			if(endCallback != null)
			{
				endCallback.Invoke();
			}
			CloseClick();	
		}, "StartUpgradeDirection_2", UpgradeArrowSprite.GetComponent<TweenAlpha>().duration + UpgradeArrowSprite.GetComponent<TweenAlpha>().delay, false, false );
	}
	
	
	public override void OnEscape ()
	{
		base.OnEscape();
		
		// Escape behaves like a background click: callback, then close.
		if(EndCallback != null)
		{
			EndCallback.Invoke();
		}
		CloseClick();	
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
		
		// Drops the callback reference when the panel is destroyed.
		EndCallback = null;
	}
}
