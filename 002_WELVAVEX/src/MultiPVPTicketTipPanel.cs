/*
 * Shows a tip on how multi-PVP tickets recharge: the charge interval, the current count and stack
 * maximum, the time to the next charge and the time until full. SetDesc builds this text and runs
 * on Init, on the registered event, and about once a second from Update.
 */
using UnityEngine;
using System;

public class MultiPVPTicketTipPanel : BasePanel 
{
	public UILabel descLabel;
		
	public GameObject BackCollider;
	
	private float LastUpdateTime = 0.0f;
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data) 
	{ 
		// Without relay data the panel is not initialised, no close handler is bound and no event
		// is registered.
		if (data == null)
			return;
		
		base.Init(panel, data);
				
		UIEventListener.Get(BackCollider).onClick = delegate(GameObject go) {
			CloseClick();
		};
				
		SetDesc();
		
		EventListener.RegistEvent(UpdateMultiPVPTicketTime);
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
		
		EventListener.RemoveEvent(UpdateMultiPVPTicketTime);
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}
	
	private void SetDesc ()
	{
		//충전 주기 체크
		int chargeTime = TableManager.GetCurrencyChargeByCurrencyID((int)Currency.C_MULTIPVPTICKET).Charge_Time;
					
		// 티켓
		int currencyChargeCount = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)Currency.C_MULTIPVPTICKET);
		int chargeMax = TableManager.GetCurrencyChargeByCurrencyID((int)Currency.C_MULTIPVPTICKET).Stack_Max;
		
		float remainChargeLeftTime = -1.0f;				
		// Prefers the live remaining time of the running charge timer layer. The -1 value marks
		// that no such layer exists, and the stored charge time is used instead.
		if (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetMultiPVPTicketChargeTime") is LDLabelTimeLayer) {
			remainChargeLeftTime = (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetMultiPVPTicketChargeTime") as LDLabelTimeLayer).fRemainIntervalTime;
		}
		
		TimeSpan chargeTimeSpan = new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((int)Currency.C_MULTIPVPTICKET));
		
		if (remainChargeLeftTime >= 0) {			
			chargeTimeSpan = System.TimeSpan.FromSeconds(remainChargeLeftTime);
		}
		
		// Total hours are not wrapped at 24: 90061 seconds prints as 25:01:01.
		string chargeTimeValueStr = ((int)chargeTimeSpan.TotalHours).ToString("00") + ":" + chargeTimeSpan.Minutes.ToString("00") + ":" + chargeTimeSpan.Seconds.ToString("00");
		
		TimeSpan chargeMaxTimeSpan = new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax((int)Currency.C_MULTIPVPTICKET));
		string chargeMaxTimeValueStr = ((int)chargeMaxTimeSpan.TotalHours).ToString("00") + ":" + chargeMaxTimeSpan.Minutes.ToString("00") + ":" + chargeMaxTimeSpan.Seconds.ToString("00");
		
		descLabel.text = "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Common_UI_21", false), new object[] { chargeTime.ToString(), currencyChargeCount.ToString(), chargeMax.ToString(), chargeTimeValueStr, chargeMaxTimeValueStr });
	}
	
	private void UpdateMultiPVPTicketTime ()
	{
		SetDesc ();
	}
	
	
	private void Update ()
	{
		// Limits the text rebuild to once per second of game time.
		if (Time.time - LastUpdateTime > 1.0f) {
			LastUpdateTime = Time.time;
			SetDesc();
		}
	}
}
