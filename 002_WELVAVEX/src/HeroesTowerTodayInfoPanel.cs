/*
 * Shows which attribute towers open on each day of the week, with a countdown to the next reset.
 * Init shows the arrow on the button for the current week ID and selects that button. Selecting a
 * day turns the previously selected button grey and the new one gold, then switches on the stone
 * buttons of the attributes available that day. WeekGroup is indexed directly by week ID, and each
 * button's name must parse as that day's number.
 */
using UnityEngine;

using System;

public class HeroesTowerTodayInfoPanel : BasePanel
{
	
	public GameObject[] WeekGroup;
	public GameObject[] TowerStoneGroup;
	public UILabel timeLabel;

    private GameObject SelectDayButton;

    void Update()
    {
        // Same countdown as the tower panel, but it keeps running past zero because nothing stops
        // it.
        TimeSpan remainTime = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1d) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
        timeLabel.text = string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
        if ((int)((remainTime).TotalSeconds / 60 / 60) == 0)
        {
            timeLabel.color = Color.red;
        }
        else if ((int)((remainTime).TotalSeconds / 60 / 60) != 0 && timeLabel.color == Color.red)
            timeLabel.color = Color.white;
    }
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data){
		base.Init(panel,data);
        // The week ID is used directly as the index, so WeekGroup needs one entry for each
        // possible ID.
        WeekGroup[Singleton<GameManager>.instance.NetdataManager.GetWeekID()].transform.FindChild("Arrow").gameObject.SetActive(true);
		SelectWeekButton(WeekGroup[Singleton<GameManager>.instance.NetdataManager.GetWeekID()]);
        SetTowerStoneInfo(Singleton<GameManager>.instance.NetdataManager.GetWeekID());
	}
	
	public void SelectWeekButton(GameObject go)
	{
        if (SelectDayButton != null)
        {
            SelectDayButton.transform.FindChild("Background").GetComponent<UISprite>().color = new Color(93f / 255f, 93f / 255f, 93f / 255f);
            SelectDayButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(93f / 255f, 93f / 255f, 93f / 255f);
        }
		
        go.transform.FindChild("Background").GetComponent<UISprite>().color = new Color(198f / 255f, 162f / 255f, 82f / 255f);
        go.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(198f / 255f, 162f / 255f, 82f / 255f);

        SelectDayButton = go;
		SetTowerStoneInfo(int.Parse(go.name));
	}

    private void SetTowerStoneInfo(int dayOfWeek)
    {
        // All stones are switched off first, then today's attributes are switched on; attribute n
        // is TowerStoneGroup[n-1].
        for (int i = 0; i < TowerStoneGroup.Length; ++i)
            TowerStoneGroup[i].GetComponent<TodayStoneButton>().Off();

        var todayAttribute = TableManager.GetDailyStageInAttributeByAvailable_Day(1, dayOfWeek);
        for(int i = 0; i < todayAttribute.Count; ++i)
            TowerStoneGroup[todayAttribute[i] - 1].GetComponent<TodayStoneButton>().On();
    }

	/// <summary>
	/// Escape closes the panel.
	/// </summary>
	public override void OnEscape ()
    {
        base.OnEscape();
        CloseClick();
    }
}
