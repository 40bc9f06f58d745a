/*
 * Shows the hero tower map, with one button per attribute tower. A button appears only when its
 * attribute is available for the current week ID and its unlock stage has been cleared. Init wires
 * the info button, adds a close action that hides every button and drops its effect, and registers
 * SetHereosTowerMap with EventListener so the map is rebuilt on events. Hide removes that
 * registration again. SetHereosTowerMap first hides all buttons, then shows today's towers with an
 * effect and a new-label marker, then hides the locked ones. SelectTower stores the clicked
 * button's name, parsed as an attribute number, and opens the tower panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroesTowerMapPanel : BasePanel
{
    /// <summary>
    /// Indexed by attribute minus one (attribute 1 is TowerButton[0]). Each button's name must
    /// parse as an int, because SelectTower passes it on as the attribute.
    /// </summary>
    public GameObject[] TowerButton;
    /// <summary>
    /// Parallel to TowerButton: effectPref[attribute - 1] is the effect for that tower.
    /// </summary>
    public GameObject[] effectPref;
    public GameObject TowerInfoButton;

    /// <summary>
    /// Effects created by the last refresh, kept so SelectTower can hide them. An entry may already
    /// be destroyed, which is why it is null-checked.
    /// </summary>
    List<GameObject> todayButtonEff = new List<GameObject>();

    void Update()
    {
        
    }

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel,data);

        UIEventListener.Get(TowerInfoButton).onClick = (GameObject go) =>
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_TODAY_PANEL);
        };

        closeDirectionStartActionList.Add(() => {
            for(int i = 0; i < TowerButton.Length; ++i)
            {
                TowerButton[i].SetActive(false);
                if(TowerButton[i].transform.FindChild("effect") != null)
                    NGUITools.Destroy(TowerButton[i].transform.FindChild("effect").gameObject);
            }
        });

        // Registered here and removed in Hide, so the refresh runs only while the panel is shown.
        EventListener.RegistEvent(SetHereosTowerMap);
        SetHereosTowerMap();
        
	}

    public override void Hide()
    {
        base.Hide();

        EventListener.RemoveEvent(SetHereosTowerMap);
    }

    public void SetHereosTowerMap()
    {
        Debug.Log("week:" + Singleton<GameManager>.instance.NetdataManager.GetWeekID().ToString());
        var todayAttribute = TableManager.GetDailyStageInAttributeByAvailable_Day(1, Singleton<GameManager>.instance.NetdataManager.GetWeekID());
        // The method reruns on every event, so old buttons and "effect" children are cleared
        // first; otherwise a second refresh would stack another effect on each button.
        for (int i = 0; i < TowerButton.Length; ++i)
        {
            TowerButton[i].SetActive(false);
            if (TowerButton[i].transform.FindChild("effect") != null)
                NGUITools.Destroy(TowerButton[i].transform.FindChild("effect").gameObject);
        }
        todayButtonEff.Clear();

        foreach (var attribute in todayAttribute)
        {
            // Attribute values are 1-based: attribute 3 activates TowerButton[2] and uses
            // effectPref[2].
            TowerButton[attribute - 1].SetActive(true);

            GameObject eff =  NGUITools.AddChild(TowerButton[attribute - 1], effectPref[attribute-1]);
            // The name "effect" is what the reset loop and the close action search for.
            eff.name = "effect";
            todayButtonEff.Add(eff);
            
            // The new-label marker hangs on the button's TitleGroup child, at a fixed scale and
            // offset.
            if (Util.CheckTowerNewLabel((ATTRIBUTE)attribute))
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(TowerButton[attribute - 1].transform.FindChild("TitleGroup").gameObject, 0.8f, -110f, 35f, 0, false);
            }
        }

        // The rows are copied into a local list, so sorting them does not reorder the table's own
        // collection.
        List<RowDataContainer.DungeonInfo.DataSegment> towerInfos = new List<RowDataContainer.DungeonInfo.DataSegment>();
        towerInfos.AddRange(TableManager.GetDungeonInfoByType((int)EnterDungeonType.heroesTower));
        // Sorted by ascending DungeonID. The i-th dungeon is matched to TowerButton[i], so the
        // button order must follow dungeon ID order.
        towerInfos.Sort((RowDataContainer.DungeonInfo.DataSegment x, RowDataContainer.DungeonInfo.DataSegment y) => { return x.DungeonID.CompareTo(y.DungeonID); });
        for (int i = 0; i < towerInfos.Count; ++i)
        {
            var index = i;
            // A Need_Stage of 0 means no requirement. Otherwise the tower stays hidden, even on
            // its day, until that stage is first-cleared.
            if (towerInfos[i].Need_Stage != 0 && 
                !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(towerInfos[i].Need_Stage))
            {
                TowerButton[index].SetActive(false);
                if (TowerButton[index].transform.FindChild("effect") != null)
                    NGUITools.Destroy(TowerButton[index].transform.FindChild("effect").gameObject);
            }
        }
    }

    public void SelectTower(GameObject go)
    {
        // Effects are only hidden here; the next refresh destroys them.
        for(int i = 0; i < todayButtonEff.Count; ++i)
        {
            if (todayButtonEff[i] != null)
                todayButtonEff[i].SetActive(false);
        }
        Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(int.Parse(go.name));
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);
    }

}
