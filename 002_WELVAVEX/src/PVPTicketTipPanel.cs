/*
 * Shows a tip on PVP ticket recharging: the charge interval, current count, stack maximum, time to
 * the next charge and time until full. SetDesc fills one label; Init, the registered event handler
 * and the once-a-second Update all call it.
 */
using UnityEngine;
using System;

public class PVPTicketTipPanel : BasePanel 
{
	public UILabel descLabel;
		
	public GameObject BackCollider;
	
	private float LastUpdateTime = 0.0f;
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data) 
	{ 
		// Returns before base.Init when no relay data is given, so nothing is bound or registered.
		if (data == null)
			return;
		
		base.Init(panel, data);
				
		UIEventListener.Get(BackCollider).onClick = delegate(GameObject go) {
			CloseClick();
		};
				
		SetDesc();
		
		EventListener.RegistEvent(UpdatePVPTicketTime);
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
		
		EventListener.RemoveEvent(UpdatePVPTicketTime);
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}
	
	private void SetDesc ()
	{
		//충전 주기 체크
		int chargeTime = TableManager.GetCurrencyChargeByCurrencyID((int)Currency.C_PVPTICKET).Charge_Time;
					
		// 티켓
		int currencyChargeCount = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)Currency.C_PVPTICKET);
		int chargeMax = TableManager.GetCurrencyChargeByCurrencyID((int)Currency.C_PVPTICKET).Stack_Max;
		
		float remainChargeLeftTime = -1.0f;				
		// Uses the remaining time of the SetPVPTicketChargeTime timer when that layer is an
		// LDLabelTimeLayer; otherwise the -1 value keeps the stored charge time.
		if (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetPVPTicketChargeTime") is LDLabelTimeLayer) {
			remainChargeLeftTime = (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetPVPTicketChargeTime") as LDLabelTimeLayer).fRemainIntervalTime;
		}
		
		TimeSpan chargeTimeSpan = new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((int)Currency.C_PVPTICKET));
		
		if (remainChargeLeftTime >= 0) {			
			chargeTimeSpan = System.TimeSpan.FromSeconds(remainChargeLeftTime);
		}
		
		// Hours come from TotalHours, so 3725 seconds reads 01:02:05 and spans of over a day keep
		// counting past 24.
		string chargeTimeValueStr = ((int)chargeTimeSpan.TotalHours).ToString("00") + ":" + chargeTimeSpan.Minutes.ToString("00") + ":" + chargeTimeSpan.Seconds.ToString("00");
		
		TimeSpan chargeMaxTimeSpan = new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax((int)Currency.C_PVPTICKET));
		string chargeMaxTimeValueStr = ((int)chargeMaxTimeSpan.TotalHours).ToString("00") + ":" + chargeMaxTimeSpan.Minutes.ToString("00") + ":" + chargeMaxTimeSpan.Seconds.ToString("00");
		
		descLabel.text = "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Common_UI_20", false), new object[] { chargeTime.ToString(), currencyChargeCount.ToString(), chargeMax.ToString(), chargeTimeValueStr, chargeMaxTimeValueStr });
	}
	
	private void UpdatePVPTicketTime ()
	{
		SetDesc ();
	}
	
	
	private void Update ()
	{
		// Rebuilds the text only when more than a second has passed since the last rebuild.
		if (Time.time - LastUpdateTime > 1.0f) {
			LastUpdateTime = Time.time;
			SetDesc();
		}
	}
}
