/*
 * Fills a compact jewel list entry: name, icon, level, background, main and sub stat text, plus
 * select and check markers. An entry is filled either from an owned jewel, which sets JewelInfo,
 * or from a table index alone, which leaves JewelInfo null. Awake registers UpdateAccJewel with
 * EventListener and OnDestroy removes it. When that event carries a jewel with the same gid as the
 * shown one, the entry redraws with the new jewel and keeps its current state.
 */
using UnityEngine;
using WELVAVEX;
using RowDataContainer;

public class Common_JewelSimple : MonoBehaviour 
{
	public enum State { NONE, SELECTED, CHECK, SELECTABLE }

	public UISprite JewelIcon;
	public UILabel JewelLevelLabel;
	public UILabel JewelNameLabel;
	public UILabel MainStats;
	public UILabel SubStats;

	public GameObject SelectGroup;
	public GameObject CheckGroup;

	public UISprite Background;
	public GameObject RecommendGroup;

	[HideInInspector]
	public WELVAVEX.Jewel JewelInfo;
	[HideInInspector]
	public RowDataContainer.ItemList.DataSegment ItemJewelData;
	[HideInInspector]
	public State CurrentState;

	void Awake ()
	{
		CheckGroup.SetActive(false);
		SelectGroup.SetActive(false);
		RecommendGroup.SetActive(false);

		// Paired with the RemoveEvent in OnDestroy, so the registration lasts exactly as long as
		// the object.
		EventListener.RegistEvent(UpdateAccJewel);
	}

	void OnDestroy()
	{
		EventListener.RemoveEvent(UpdateAccJewel);
	}

	void UpdateAccJewel(object _newJewelInfo)
	{
		WELVAVEX.Jewel newJewelInfo = _newJewelInfo as WELVAVEX.Jewel;

		if(newJewelInfo != null && JewelInfo != null && newJewelInfo.gid == JewelInfo.gid)
			SetData(newJewelInfo, CurrentState);
	}

	public void SetData(WELVAVEX.Jewel jewelInfo)
	{
		JewelInfo = jewelInfo;
		// JewelInfo must be non-null here, since its idx is read for each lookup.
		ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
		// Any previous jewel effect is removed from the reused icon before the new icon is set.
		Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
		
		JewelNameLabel.text = Util.GetJewelName(jewelInfo);
		Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(JewelInfo));
		JewelLevelLabel.text = Util.GetJewelLevelString(JewelInfo);

		RowDataContainer.JewelStatus.DataSegment jewelStat = TableManager.GetJewelStatusByIndex(JewelInfo.idx);
		if (JewelInfo.superGrade > 0)
			Singleton<GameManager>.instance.UIManager.SetIcon(Background, "scrollviewitem_jewel_03");

		if (TableManager.IsShineJewel(JewelInfo.idx))
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(Background, "scrollviewitem_jewel_02");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(Background, "scrollviewitem_jewel_01");
		}

		MainStats.text = Util.GetJeweDataMainString(jewelStat.Main_Status, JewelInfo.idx, JewelInfo.level);
		SubStats.text = Util.GetJewelDataSubString(jewelStat.Ability, JewelInfo.idx, JewelInfo.superGrade);
	}

	/// <summary>
	/// Previews a jewel from a table index without an owned jewel, so the stats are shown at level
	/// 1 and grade 0.
	/// </summary>
	public void SetData(long jewelIdx)
	{
		JewelInfo = null;
		ItemJewelData = TableManager.GetItemListByItemID(jewelIdx);
		Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
		
		JewelNameLabel.text = Util.GetJewelName(ItemJewelData, 0);

		JewelStatus.DataSegment jewelStat = TableManager.GetJewelStatusByIndex(jewelIdx);
		Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(jewelStat.JewelType, jewelStat.IsShine));
		JewelLevelLabel.text = Util.GetJewelLevelString(JewelInfo);

		if (TableManager.IsShineJewel(jewelIdx))
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(Background, "scrollviewitem_jewel_02");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(Background, "scrollviewitem_jewel_01");
		}

		MainStats.text = Util.GetJeweDataMainString(jewelStat.Main_Status, jewelIdx, 1);
		SubStats.text = Util.GetJewelDataSubString(jewelStat.Ability, jewelIdx, 0);
	}

	public void SetData(WELVAVEX.Jewel jewelInfo, State state, bool isRecommandCheck, int charGrp)
	{
		SetData(jewelInfo, state);

		if (isRecommandCheck)
		{
			RecommendGroup.SetActive(false);

			// RecommendGroup is hidden on both branches. The lookup by charGrp only decides
			// whether to return early.
			RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charGrp);
			if (charList == null)
				return;
		}
		else
		{
			RecommendGroup.SetActive(false);
		}
	}

	public void SetData(WELVAVEX.Jewel jewelInfo, State state, bool isRecommandCheck = false)
	{
		SetData(jewelInfo);
		
		ChangeState(state);
	}

	/// <summary>
	/// Both markers are hidden first, so at most one shows: SelectGroup for SELECTED, CheckGroup
	/// for CHECK.
	/// </summary>
	public void ChangeState(State state)
	{
		CheckGroup.SetActive(false);
		SelectGroup.SetActive(false);

		switch (state)
		{
			case State.NONE:
				CurrentState = State.NONE;
				break;

			case State.SELECTED:
				CurrentState = State.SELECTED;
				SelectGroup.SetActive(true);
				break;

			case State.SELECTABLE:
				CurrentState = State.SELECTABLE;
				break;

			case State.CHECK:
				CurrentState = State.CHECK;
				CheckGroup.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// The reward row's Value is used as the jewel table index.
	/// </summary>
	public void SetData(RowDataContainer.Reward_Jewel.DataSegment rewardCharacterData)
	{
		SetData(rewardCharacterData.Value);
	}

	/// <summary>
	/// Toggles CheckGroup directly without changing CurrentState.
	/// </summary>
	public void SetSelectSpriteActive(bool bActive)
	{
		CheckGroup.SetActive(bActive);
	}
}
