using UnityEngine;

/// <summary>
/// Result screen header: the kind of dungeon played and the stage name.
/// </summary>
public class ResultStageNameGroup : MonoBehaviour
{
	public UILabel dungeonTypeLabel;
	public UILabel stageNameLabel;

	/// <summary>
	/// Modes without a stage (PvP and the like) pass no stage data and show no stage name.
	/// </summary>
	public void Set(int iDungeonMode, RowDataContainer.StageInfo.DataSegment kStageData)
	{
		if (dungeonTypeLabel != null)
			dungeonTypeLabel.text = Util.GetDungeonTypeString(iDungeonMode);
		if (stageNameLabel != null)
			stageNameLabel.text = kStageData != null ? kStageData.StageName : string.Empty;
	}
}
