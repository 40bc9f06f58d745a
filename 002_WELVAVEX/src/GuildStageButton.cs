/*
 * Draws one clan dungeon stage button in one of three states. SetStageButton first calls Init to
 * reset the groups, collider and count label, then stores the stage row in ExtraObjectScript. It
 * shows a disabled icon when the stage cannot be entered, a closed icon when it is not open, and
 * otherwise the boss icon and the remaining entry count.
 */
using UnityEngine;

public class GuildStageButton : MonoBehaviour {

	public GameObject characterGroup;
	public GameObject npcGroup;

	public UISprite stageIcon;
	public UISprite stageDifficutyIcon;
	public UILabel dungeonIDLabel;
	public UILabel stageIDLabel;
	public UILabel countLabel;

	public void Init()
	{		
		characterGroup.SetActive(false);
		npcGroup.SetActive(false);
		
		base.gameObject.collider.enabled = true;
		base.gameObject.GetComponent<UIButton>().EnableColor(true);
		
		countLabel.gameObject.SetActive(false);
	}
	
	public void SetStageButton(RowDataContainer.StageInfo.DataSegment stageInfoData)
	{	
		Init();
		
		base.gameObject.GetComponent<ExtraObjectScript>().data = stageInfoData;
		Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, stageInfoData.Icon);
		base.gameObject.GetComponent<UIButton>().normalSprite = stageInfoData.Icon;
		stageDifficutyIcon.color = Util.GetDifficultyStageButtonIconColor(stageInfoData.StageDifficulty);
		
		// The enter check runs before the open check, so a stage that fails both shows the
		// disabled icon.
		if(!Util.EnterAbleClanStageCheck(stageInfoData))
		{		
			Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, "button_map_disable");
			base.gameObject.GetComponent<UIButton>().normalSprite = "button_map_disable";
		}
		else if(!Util.OpenClanStageCheck(stageInfoData))
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(stageIcon, "button_map_close");
			base.gameObject.GetComponent<UIButton>().normalSprite = "button_map_close";
		}
		else
		{
			npcGroup.SetActive(true);
			
			Singleton<GameManager>.instance.UIManager.SetIcon(npcGroup.transform.FindChild("CharacterIcon").GetComponent<UISprite>(), stageInfoData.BossIcon);
			
			countLabel.gameObject.SetActive(true);
			
			// With no entry for this stage in the clan stage data, the table's Count is shown;
			// otherwise the count is GUILD_DUNGEON_JOIN_COUNT minus joinNum. For example, a limit
			// of 3 and a joinNum of 1 give "2/3". The denominator is always the fixed limit.
			int count = (int)(!Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageInfoData.StageID) ? stageInfoData.Count : TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[stageInfoData.StageID].joinNum);
			countLabel.text = count.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value).ToString();
		}
	}
}
