/*
 * Holds one weekly dungeon entry: Set stores the dungeon row and day, fills the icon and labels,
 * and tints the background by day parity.
 */
using UnityEngine;

public class WeeklyDungeonScrollItem : MonoBehaviour
{
	public UISprite bgSprite;
	public UISprite posTypeSprite;
	public UILabel titleLabel;
	public UILabel descLabel;
	public UISprite selectSprite;

	[HideInInspector]
	public RowDataContainer.DungeonInfo.DataSegment dungeonData;
	[HideInInspector]
	public int dayOfWeek = -1;

	public void Set(RowDataContainer.DungeonInfo.DataSegment _dungeonData, int _dayOfWeek)
	{
		dungeonData = _dungeonData;
		dayOfWeek = _dayOfWeek;

		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeSprite, dungeonData.Thumbnail);
		titleLabel.text = TableManager.ParseUICode("DAY_OF_WEEK_" + dayOfWeek.ToString(), true);
		descLabel.text = dungeonData.Name;

		// Odd day numbers get the first color and even ones the second, so neighbouring days
		// alternate.
		bgSprite.color = (dayOfWeek % 2 != 0) ? Variable.GetColor(62, 151, 168) : Variable.GetColor(100, 168, 62);
	}

	public void SelectSpriteActive(bool isActive)
	{
		selectSprite.gameObject.SetActive(isActive);
	}
}
