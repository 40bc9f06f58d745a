/*
 * Shows one jewel slot either locked, with the level the slot table requires, or filled with the
 * jewel's icon and a number.
 */
using UnityEngine;
using WELVAVEX;
using RowDataContainer;

public class Common_JewelSlot : MonoBehaviour 
{
	public GameObject jewelGroup;
	public GameObject lockGroup;
	
	private int slotNum;
	private WELVAVEX.Jewel jewelInfo;

	public void Set(int _slotNum, WELVAVEX.Jewel _jewelInfo)
	{
		slotNum = _slotNum;
		jewelInfo = _jewelInfo;

		jewelGroup.SetActive(false);
		lockGroup.SetActive(false);

		// The lock view is chosen when the jewel state has the B_SHOW bit set.
		if ((Util.GetJewelState(jewelInfo) & (int)E_JewelState.B_SHOW) == (int)E_JewelState.B_SHOW)
		{
			lockGroup.SetActive(true);
			RowDataContainer.JewelSlot.DataSegment jewelSlotData = TableManager.GetJewelSlotByIndex(slotNum);
			lockGroup.transform.Find("LevelLabel").GetComponent<UILabel>().text = "LV." + jewelSlotData.NeedLevel.ToString();
		}
		else
		{
			jewelGroup.SetActive(true);
			Singleton<GameManager>.instance.UIManager.SetIcon(jewelGroup.transform.Find("Icon").GetComponent<UISprite>(), Util.GetJewelIconName(jewelInfo));
			jewelGroup.transform.Find("LevelLabel").GetComponent<UILabel>().text = jewelInfo.level.ToString();

			// A grade above zero replaces the level in the same label, so a jewel at level 7 and
			// grade 2 shows "2".
			if(jewelInfo.superGrade > 0)
				jewelGroup.transform.Find("LevelLabel").GetComponent<UILabel>().text = jewelInfo.superGrade.ToString();
		}
	}
}
