/*
 * Places one guild dungeon map object from the dungeon and stage-design tables and fills it with
 * stage buttons. The buttons come from a pool that Set reuses on each call: missing buttons are
 * created, used ones are refilled, and extra ones are hidden. Clicking a button stores that
 * stage's data and opens the dungeon enter panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildMapPref : MonoBehaviour
{
    public GameObject stageButtonRoot;
    public GameObject stageButtonPref;

    /// <summary>
    /// The pool only ever grows; buttons beyond the current stage count are deactivated, not
    /// destroyed.
    /// </summary>
    private List<GameObject> stageButtonList = new List<GameObject>();

    public void Set(long dungeonID)
    {
        var dungeonTable = TableManager.GetDungeonInfoByDungeonID(dungeonID);
        // An unknown dungeon ID leaves the object and its buttons unchanged.
        if (dungeonTable != null)
        {
            // MapData에 데이터 셋팅
            gameObject.GetComponent<ExtraObjectScript>().data = dungeonTable;

            var stageTable = TableManager.GetStageDesignByBackground(dungeonTable.DungeonID.ToString());
            if (stageTable != null)
            {
                // Position is a comma-separated "x,y" string. The current z is kept.
                string[] xy = stageTable.Position.Split(',');
                gameObject.transform.localPosition = Variable.GetVector3(float.Parse(xy[0]), float.Parse(xy[1]),
                    gameObject.transform.localPosition.z);

                var stageData = TableManager.GetStageInfoByDungeonID(dungeonTable.DungeonID);
                for (int i = 0; i < stageData.Length; i++)
                {
                    // Creates a button only when none exists yet at this index; existing buttons
                    // are reused.
                    if (i >= stageButtonList.Count)
                    {
                        stageButtonList.Add(NGUITools.AddChild(stageButtonRoot, stageButtonPref));
                        // The click handler is attached only when a button is created, so reusing
                        // a button never adds a second handler.
                        UIEventListener.Get(stageButtonList[i]).onClick = SelectAdventure;
                    }

                    stageButtonList[i].SetActive(true);
                    stageButtonList[i].GetComponent<GuildStageButton>().SetStageButton(stageData[i]);

                    // Icon_Position is indexed by stage index, so it needs at least
                    // stageData.Length entries.
                    string[] iconXY = stageTable.Icon_Position[i].Split(',');
                    stageButtonList[i].transform.localPosition = Variable.GetVector3(float.Parse(iconXY[0]),
                        float.Parse(iconXY[1]), stageButtonList[i].transform.localPosition.z);
                }

                // Hides leftover buttons from a dungeon that had more stages. Reused buttons are
                // set active again in the loop above.
                for (int i = stageData.Length; i < stageButtonList.Count; i++)
                {
                    stageButtonList[i].SetActive(false);
                }
            }
        }
    }

    private void SelectAdventure(GameObject go)
    {
        // Expects the clicked button's ExtraObjectScript.data to hold a StageInfo row, which it
        // casts directly.
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(
            (RowDataContainer.StageInfo.DataSegment)go.GetComponent<ExtraObjectScript>().data);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL);
    }
}
