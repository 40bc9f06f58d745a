/*
 * Lists the rewards of the bingo-level event. On Init the panel reads the matching
 * weekly-character rows, adds one item per row to the grid and lays the grid out. Escape closes it
 * through the base close handler.
 */
using System;
using UnityEngine;
using ASMetaLibrary;
using EF.Sound;

public class BingoRewardPanel : BasePanel
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPref;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
        base.Init(panel, data);

		Show();
	}


    void Show()
	{
		RowDataContainer.WeeklyCharacter.DataSegment[] segment = TableManager.GetWeeklyCharacterByEvent_Type((int)EVENT_TYPE.EVENT_BINGO_LEVEL);
		for(int i=0; i<segment.Length; i++)
		{
			GameObject item = NGUITools.AddChild(this.grid.gameObject, listItemPref);
			item.GetComponent<Common_Item>().SetCurrency(segment[i].Type, segment[i].Count, (int)segment[i].Value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false);
		}

		// The grid is laid out before the scroll view resets, so the view measures the children at
		// their final positions.
		this.grid.Reposition();
		this.scrollView.ResetPosition();
	}

    public override void OnEscape()
    {
        this.CloseClick();
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BINGO_REWARD_PANEL);
    }
}
