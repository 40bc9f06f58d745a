/*
 * Fills a jewel detail panel with an icon, name, level, experience bar and a color-tagged
 * description built from table lookups. SetJewelInfo must run before SetDesc, because SetDesc
 * reads the jewel it stored. SetDesc then shows the change from using the listed jewels: the main
 * stat after a level-up, or the sub stat after a grade-up. InitLabel clears the shared labels at
 * the start of each setter, so whichever of SetJewelInfo, SetDesc or SetCenterLabel ran last
 * decides what is shown. SetShape only restyles the backgrounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Common_JewelDesc : BaseUIObject
{
	public struct ShapeType
	{
		public const int CHARINFO_TAB_JEWEL = 1;
		public const int JEWEL_ADMIN_PANEL = 2;
		public const int JEWEL_INFO_PANEL = 3;
	}

	public enum UseJewelType
	{ 
		REFORGE,
		SUPER_GRADE_UP
	}

	public UISprite JewelIcon;
	public UILabel JewelNameLabel;
	public UILabel JewelLevelLabel;
	public UILabel ExpLabel;
	public UIProgressBar ExpBar;

	public UILabel LTLabel;
	public UILabel MidLabel;

	public GameObject ReforgeGroup;

	public UISprite JewelIconBg;
	public UISprite JewelDescBg;

	/// <summary>
	/// Holds the jewel last passed to SetJewelInfo. SetDesc leaves its title and value labels
	/// unfilled while this is null.
	/// </summary>
	private WELVAVEX.Jewel jewelInfo;

	public override void Start()
	{
		base.Start();

		// The panel holding LTLabel is set one depth above the nearest panel above it, so its
		// labels draw over that panel.
		UIPanel lPanel = LTLabel.transform.parent.GetComponent<UIPanel>();
		UIPanel pPanel = lPanel.transform.parent.GetComponentInParent<UIPanel>();
		lPanel.depth = pPanel.depth + 1;

		LTLabel.gameObject.SetActive(true);
		MidLabel.gameObject.SetActive(true);
	}

	void InitLabel()
	{
		LTLabel.text = string.Empty;
		MidLabel.text = string.Empty;
		ReforgeGroup.SetActive(false);
	}

	public void SetJewelInfo(WELVAVEX.Jewel _jewelInfo, List<long> UseJewelInfoGIDList = null)
	{
		jewelInfo = _jewelInfo;

		InitLabel();

		Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(jewelInfo));
		JewelNameLabel.text = Util.GetJewelName(jewelInfo);
		JewelNameLabel.gradientBottom = Util.GetJewelColor(jewelInfo);

		if (jewelInfo == null)
		{
			JewelLevelLabel.text = string.Empty;
			ExpLabel.text = string.Empty;
			ExpBar.value = 0f;
		}
		else
		{
			// The value is rounded to four decimals before use. Its integer part is the level
			// passed to the level string, while the full value drives the experience text and bar.
			// For example, 12.345678 becomes 12.3457 and shows level 12.
			float jewelLevelPercent = (float)decimal.Round(System.Convert.ToDecimal(TableManager.GetJewelLevelPercent(jewelInfo, UseJewelInfoGIDList)), 4);
			JewelLevelLabel.text = Util.GetJewelLevelString((int)jewelLevelPercent, jewelInfo.superGrade);
			ExpLabel.text = Util.GetJewelExpString(jewelLevelPercent);
			ExpBar.value = Util.GetJewelExpSliderValue(jewelLevelPercent);
		}

		string descString = string.Empty;

		if (jewelInfo != null)
			descString = GetJewelDescString(jewelInfo);

		LTLabel.text = descString;
	}

	public static string GetJewelDescString(WELVAVEX.Jewel jewelInfo)
	{
		string returnValue = string.Empty;

		if (jewelInfo != null)
		{
			// The text is a main-stat title and value, then a sub-stat title and value, each
			// wrapped in NGUI color tags.
			RowDataContainer.JewelStatus.DataSegment jewelstatus = TableManager.GetJewelStatusByIndex(jewelInfo.idx);
			returnValue += "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_7") + "[-]\n";
			returnValue += "[EDDBA4]" + Util.GetJeweDataMainString(jewelstatus.Main_Status, jewelInfo.idx, jewelInfo.level) + "[-]\n\n";

			if ((Util.GetJewelState(jewelInfo) & (int)E_JewelState.STUFF & (int)E_JewelState.NORMAL) == 0)
				returnValue += "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_22") + TableManager.ParseUICode("Enchant_UI_24") + "[-]\n";
			else
				returnValue += "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_22") + TableManager.ParseUICode("Enchant_UI_23") + "[-]\n";

			returnValue += "[EDDBA4]" + Util.GetJewelDataSubString(jewelstatus.Ability, jewelInfo.idx, jewelInfo.superGrade) + "[-]\n\n";

			// Drops the trailing "\n\n" appended after the sub stat, so the text ends on the last
			// value.
			returnValue = returnValue.Remove(returnValue.Length - 2, 2);
		}

		return returnValue;
	}
	public void SetDesc(List<long> UseJewelInfoGIDList, UseJewelType useJewelType)
	{
		InitLabel();

		switch (useJewelType)
		{
			case UseJewelType.REFORGE:

			{
				ReforgeGroup.SetActive(true);
				UILabel titleLabel = ReforgeGroup.transform.Find("TitleLabel").GetComponent<UILabel>();
				UILabel valueLabel = ReforgeGroup.transform.Find("ValueLabel").GetComponent<UILabel>();
				UILabel maxStateLabel = ReforgeGroup.transform.Find("MaxStateLabel").GetComponent<UILabel>();

				maxStateLabel.gameObject.SetActive(false);

				if (jewelInfo != null)
				{
					titleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_7") + "[-]";

					// The projected level comes from the same table call as in SetJewelInfo, with
					// the used jewels included. The value text shows the main stat at that level
					// plus its gain: a value of 10 at the current level and 14 at the projected
					// one gives "(+4)".
					float jewelLevel = TableManager.GetJewelLevelPercent(jewelInfo, UseJewelInfoGIDList);
					RowDataContainer.JewelStatus.DataSegment jewelstatus = TableManager.GetJewelStatusByIndex(jewelInfo.idx);

					float resultValue1 = Util.GetJewelDataMainResultValue(jewelInfo.idx, jewelInfo.level);
					float resultValue2 = Util.GetJewelDataMainResultValue(jewelInfo.idx, (int)jewelLevel);

					string diffValue = TypeConverter.GetValToTypeString(jewelstatus.Main_Status, (resultValue2 - resultValue1), false);
					valueLabel.text = Util.GetJeweDataMainString(jewelstatus.Main_Status, jewelInfo.idx, (int)jewelLevel) + "[FFE400](+" + diffValue + ")[-]";

					// MaxStateLabel appears once the projected integer level reaches the table's
					// JEWEL_MAX_LEVEL.
					if((int)jewelLevel >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
						maxStateLabel.gameObject.SetActive(true);
				}

				// A value text 360 units wide or more is capped at 360, moved, and shrunk to fit.
				if (valueLabel.localSize.x >= 360f)
				{
					valueLabel.GetComponent<UILabel>().width = 360;
					valueLabel.transform.localPosition = Variable.GetVector3(-25f, 15f, 0f);
					valueLabel.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
				}

			}
			break;

			case UseJewelType.SUPER_GRADE_UP:
			{
				ReforgeGroup.SetActive(true);
				UILabel titleLabel = ReforgeGroup.transform.Find("TitleLabel").GetComponent<UILabel>();
				UILabel valueLabel = ReforgeGroup.transform.Find("ValueLabel").GetComponent<UILabel>();
				UILabel maxStateLabel = ReforgeGroup.transform.Find("MaxStateLabel").GetComponent<UILabel>();

				maxStateLabel.gameObject.SetActive(false);

				if (jewelInfo != null)
				{
					titleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_22") + TableManager.ParseUICode("Enchant_UI_24") + "[-]";

					// There are three cases. A jewel already at JEWEL_MAX_TRANSCENDENCE shows
					// "(0)" with the max label. Enough used jewels for the next grade shows the
					// gain from superGrade to superGrade+1. Otherwise the value shows "(0)".
					// UseJewelInfoGIDList must be non-null unless the jewel is at the maximum
					// grade, since its Count is read.
					int nextNeedCount = TableManager.GetJewelTranscendenceNeedShineCount(jewelInfo.superGrade + 1);
					if (jewelInfo.superGrade == (int)TableManager.GetFixCByParameter("JEWEL_MAX_TRANSCENDENCE").Value)
					{
						RowDataContainer.JewelStatus.DataSegment jewelstatus = TableManager.GetJewelStatusByIndex(jewelInfo.idx);
						valueLabel.text = Util.GetJewelDataSubString(jewelstatus.Ability, jewelInfo.idx, jewelInfo.superGrade) + "[FFE400](0)[-]";
						maxStateLabel.gameObject.SetActive(true);
					}
					else if (UseJewelInfoGIDList.Count >= nextNeedCount)
					{
						RowDataContainer.JewelStatus.DataSegment jewelstatus = TableManager.GetJewelStatusByIndex(jewelInfo.idx);

						float resultValue1 = Util.GetJewelDataSubResultValue(jewelInfo.idx, jewelInfo.superGrade);
						float resultValue2 = Util.GetJewelDataSubResultValue(jewelInfo.idx, (jewelInfo.superGrade + 1));

						string diffValue = TypeConverter.GetValToTypeString(jewelstatus.Ability, (resultValue2 - resultValue1), false);
						valueLabel.text = Util.GetJewelDataSubString(jewelstatus.Ability, jewelInfo.idx, jewelInfo.superGrade) + "[FFE400](+" + diffValue + ")[-]";

						// The max label also shows when this upgrade would reach the maximum
						// grade, for example grade 4 with a maximum of 5.
						if((int)jewelInfo.superGrade == (int)(TableManager.GetFixCByParameter("JEWEL_MAX_TRANSCENDENCE").Value - 1))
							maxStateLabel.gameObject.SetActive(true);
					}
					else
					{
						RowDataContainer.JewelStatus.DataSegment jewelstatus = TableManager.GetJewelStatusByIndex(jewelInfo.idx);
						valueLabel.text = Util.GetJewelDataSubString(jewelstatus.Ability, jewelInfo.idx, jewelInfo.superGrade) + "[FFE400](0)[-]";
					}
				}

				if (valueLabel.localSize.x >= 360f)
				{
					valueLabel.GetComponent<UILabel>().width = 360;
					valueLabel.transform.localPosition = Variable.GetVector3(-25f, 15f, 0f);
					valueLabel.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
				}
			}
			break;

			default:
				break;
		}
	}

	/// <summary>
	/// Clears the corner text and the reforge group and shows only the given centered text.
	/// </summary>
	public void SetCenterLabel(string text)
	{
		InitLabel();
		MidLabel.text = text;
	}

	public void SetShape(int shapeType)
	{
		// Each shape sets the icon background color and the description background size. Any other
		// value leaves both unchanged.
		switch (shapeType)
		{
			case ShapeType.CHARINFO_TAB_JEWEL:
				JewelIconBg.color = Variable.GetColor(106, 156, 142);
				JewelDescBg.SetDimensions(512, 350);
				break;

			case ShapeType.JEWEL_ADMIN_PANEL:
				JewelIconBg.color = Variable.GetColor(184, 159, 122);
				JewelDescBg.SetDimensions(475, 405);
				break;
				
			case ShapeType.JEWEL_INFO_PANEL:
				JewelIconBg.color = Variable.GetColor(106, 156, 142);
				JewelDescBg.SetDimensions(459, 407);
				break;
		}
	}
}
