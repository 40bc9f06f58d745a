/*
 * Static helpers for a Unity game that uses NGUI. They cover scene-graph chores (destroying
 * children, recursive layer and render-queue assignment, reparenting), reflection field access,
 * stat values built from TableManager rows plus upgrade rows, NGUI color strings for item grades,
 * stash-capacity checks that raise popups, and dungeon and stage entry rules. Most methods read
 * live account state through the Singleton<GameManager>.instance managers and static data through
 * TableManager. Stat helpers come in pairs: a Get...ResultValue computes the float, and a
 * Get...String formats it as "name: value". Jewel stash expansion runs from CheckJewelEnoughStash
 * through a buy popup and a network request whose reply is handled by JewelInventoryAdd.
 */
using UnityEngine;
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using RowDataContainer;

using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using WELVAVEX;
using UnityEngine.SocialPlatforms.GameCenter;

public partial class Util
{
	/// <summary>
	/// Unix epoch shifted by nine hours. NowUnixTime subtracts it from local DateTime.Now, so its
	/// count matches Unix seconds when the local clock is UTC+9.
	/// </summary>
	static DateTime origin = new DateTime(1970, 1, 1, 9, 0, 0, 0);
	// #783 #787  論已排序後的依舊可升級裝備類型
	static List<int> EvolAblePartList = new List<int>();
	static Dictionary<int, bool> equipAbleJewelSlotDic = null;

	protected static ResourceSheet kVariationFontSheet;

	/// <summary>
	/// With isImmediate false, the child count is captured first and the loop always targets index
	/// 0. This relies on each destroyed child leaving index 0 before the next pass. With
	/// isImmediate true, the loop simply repeats until no child is left, because DestroyImmediate
	/// removes the child at once.
	/// </summary>
	public static void RemoveAllChild(GameObject go, bool isImmediate = false)
	{
		if (!isImmediate)
		{
			int childCount = go.transform.childCount;
			for( int i = 0; i < childCount; ++i )
			{
				NGUITools.Destroy(go.transform.GetChild(0).gameObject);
			}
		}
		else
		{
			while (go.transform.childCount != 0)
			{
				GameObject.DestroyImmediate(go.transform.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Looks up a public field by name on the runtime type. It returns null both when no such field
	/// exists and when the field itself holds null, so callers cannot tell the two apart. A null
	/// obj throws.
	/// </summary>
	public static object GetValue( object obj, string fieldName )
	{
		FieldInfo fieldInfo = obj.GetType().GetField(fieldName);
		if (fieldInfo == null)
			return null;
		return fieldInfo.GetValue(obj);
	}

	/// <summary>
	/// Unlike GetValue, there is no missing-field check here, so an unknown name throws when
	/// SetValue is called on the null FieldInfo.
	/// </summary>
	public static void SetValue( object obj, string fieldName, object setValue )
	{
		FieldInfo fieldInfo = obj.GetType().GetField(fieldName);
		fieldInfo.SetValue(obj, setValue);
	}

	/// <summary>
	/// Walks the hierarchy depth-first and adds one to the queue per level, so siblings share a
	/// value. For example, a root at 3000 gives its children 3001 and its grandchildren 3002.
	/// Objects without a renderer or material are skipped, but their children are still visited.
	/// </summary>
	public static void SetRenderQueue(GameObject go, int renderQueue)
	{
		if( go.transform.gameObject.renderer != null && go.transform.gameObject.renderer.material != null )
		{
			go.gameObject.renderer.material.renderQueue = renderQueue;
		}

		for (int i = 0; i < go.transform.childCount; ++i)
		{
			SetRenderQueue( go.transform.GetChild(i).gameObject, renderQueue + 1);
		}
	}

	/// <summary>
	/// NameToLayer yields -1 for an unknown layer name, and that value is passed on unchanged.
	/// </summary>
	public static void SetLayer(GameObject go, string layer)
	{
		SetLayer(go, LayerMask.NameToLayer(layer));
	}

	/// <summary>
	/// Applies the layer to the object and its whole subtree, recursing into every child.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for ( int i = 0, imax = t.childCount; i < imax; ++i)
		{
			Transform child = t.GetChild(i);
			SetLayer(child.gameObject, layer);
		}
	}

	/// <summary>
	/// GetComponents(type) also returns components derived from type, so these are removed too. The
	/// immediate variant below differs only in calling ResourceManager.DestroyImmediate.
	/// </summary>
	public static void RemoveComponents(GameObject go, Type type)
	{
		Component[] components = go.GetComponents(type);
		foreach( Component component in components )
		{
			ResourceManager.Destroy(component);
		}
	}
	public static void RemoveComponentsImmediate(GameObject go, Type type)
	{
		Component[] components = go.GetComponents(type);
		foreach (Component component in components)
		{
			ResourceManager.DestroyImmediate(component);
		}
	}

	/// <summary>
	/// Floors the elapsed seconds before the int cast, so partial seconds never round up.
	/// </summary>
	public static int NowUnixTime()
	{
		TimeSpan diff = DateTime.Now - origin;
		return (int)Math.Floor(diff.TotalSeconds);
	}

	public static void AttatchChild(GameObject child, GameObject parent)
	{
		AttatchChild(child, parent, Vector3.one);
	}

	/// <summary>
	/// The parent is set first so that the zeroed position, identity rotation and given scale are
	/// relative to the new parent. The child then takes the parent's layer across its whole subtree
	/// through SetLayer.
	/// </summary>
	public static void AttatchChild(GameObject child, GameObject parent, Vector3 scale)
	{
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = scale;

		SetLayer(child, parent.layer);
	}
	/// <summary>
	/// Maps a stat code to the matching *_C field of the character row. Note that "ACC" reads
	/// HIT_C. Null, empty or unrecognised codes give 0.
	/// </summary>
	public static int GetEquipPartDataStatValue(LDCharacterProperty characterData, string statC)
	{
		if(string.IsNullOrEmpty(statC))
			return 0;

		switch (statC)
		{
		case "ATK":
			return characterData.ATK_C;
		case "DEF":
			return characterData.DEF_C;
		case "HP":
			return characterData.HP_C;
		case "MP":
			return characterData.MP_C;
		case "ACC":
			return characterData.HIT_C;
		case "AVD":
			return characterData.AVD_C;
		}

		return 0;
	}

	/// <summary>
	/// Equipped items are keyed by the category number as a string (category 3 gives key "3"). A
	/// missing slot is computed as grade 1, level 1.
	/// </summary>
	public static float GetEquipPartDataResultValue(WELVAVEX.Character characterInfo, int partsCategory, int statValue, int upgradeIndex)
	{
		if (characterInfo.items.ContainsKey(partsCategory.ToString()))
			return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, characterInfo.items[partsCategory.ToString()].grade, characterInfo.items[partsCategory.ToString()].level);
		else
			return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, 1, 1);

	}

	public static float GetEquipPartDataResultValue(WELVAVEX.Opponent.Character characterInfo, int partsCategory, int statValue, int upgradeIndex)
	{
		if (characterInfo.items.ContainsKey(partsCategory.ToString()))
			return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, characterInfo.items[partsCategory.ToString()].grade, characterInfo.items[partsCategory.ToString()].level);
		else
			return GetEquipPartDataResultValue(partsCategory, statValue, upgradeIndex, 1, 1);
	}

	/// <summary>
	/// The result is the Equipment_Status Value for (category, stat, grade), plus the UpgradeValue
	/// of the upgrade row for upgradeIndex at this level. With level 0 (the default) only the base
	/// is returned. Example: base 100 and an upgrade row of 25 at level 5 give 125. A missing
	/// status row makes partsStatus null, and the Value read then throws.
	/// </summary>
	public static float GetEquipPartDataResultValue(int partsCategory, int statValue, int upgradeIndex, int grade, int level = 0)
	{
		float retValue = 0f;
		Equipment_Status.DataSegment partsStatus = TableManager.GetPartStatus(partsCategory, statValue, grade);

		retValue = partsStatus.Value;

		if (level > 0)
		{
			ItemUpgradeValue.DataSegment itemUpgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(upgradeIndex, level);
			if (itemUpgradeValue != null)
				retValue += itemUpgradeValue.UpgradeValue;
		}

		return retValue;
	}

	/// <summary>
	/// Builds an NGUI inline color tag from the row's components. For example, 255, 128, 0 becomes
	/// "[FF8000]".
	/// </summary>
	public static string GetNGUILabelColorByLDColorData(LDColor.DataSegment ItemColorData)
	{
		string retString = string.Format("[{0:X2}{1:X2}{2:X2}]", ItemColorData.Red, ItemColorData.Green, ItemColorData.Blue);

		return retString;
	}

	/// <summary>
	/// An advance of -1 hides the square and every edge sprite. Any other value below 1 is treated
	/// as 1. The square is only shown and tinted when the grade row and its BGColor color row both
	/// exist. Edges follow LineImageType: 0 hides them, 1 and 2 show them with one of two edge
	/// icons, and any other value leaves them as they were.
	/// </summary>
	public static void SetAdvanceSprite(UISprite squre, UISprite[] edgeArr, int advance)
	{
		if (advance == -1)
		{
			if (squre != null)
			{
				squre.gameObject.SetActive(false);
			}
			for (int i = 0; edgeArr != null && i < edgeArr.Length; ++i)
			{
				if (edgeArr[i] != null)
				{
					edgeArr[i].gameObject.SetActive(false);
				}
			}
			return;
		}
		else
		{
			if (advance < 1)
				advance = 1;

			Equipment_Grade.DataSegment gradeData = TableManager.GetEquipmentGradeByGrade(advance);
			LDColor.DataSegment colorData = gradeData != null ? TableManager.GetLDColorByID(gradeData.BGColor) : null;

			if (squre != null && colorData != null)
			{
				squre.gameObject.SetActive(true);
				squre.color = GetLDColor(colorData);
			}
			if (edgeArr != null && gradeData != null)
			{
				for (int i = 0; i < edgeArr.Length; ++i)
				{
					if( edgeArr[i] == null)
						continue;
					if (gradeData.LineImageType == 0)
					{
						edgeArr[i].gameObject.SetActive(false);
					}
					if (gradeData.LineImageType == 1)
					{
						edgeArr[i].gameObject.SetActive(true);
						Singleton<GameManager>.instance.UIManager.SetIcon(edgeArr[i], "equpment_edge_01");
					}
					if (gradeData.LineImageType == 2)
					{
						edgeArr[i].gameObject.SetActive(true);
						Singleton<GameManager>.instance.UIManager.SetIcon(edgeArr[i], "equpment_edge_02");
					}
				}
			}
		}


	}
	/// <summary>
	/// Advance 0 is shown as grade 1. The color tag, both grade texts and NGUI's "[-]" color reset
	/// are passed to Variable.GetString. It returns empty when the grade row or its color row is
	/// missing.
	/// </summary>
	public static string GetItemAdvanceFullString(int itemAdvance)
	{
		if (itemAdvance == 0)
			itemAdvance = 1;
		
		Equipment_Grade.DataSegment gradeData = TableManager.GetEquipmentGradeByGrade(itemAdvance != 0 ? itemAdvance : 1);
		LDColor.DataSegment colorData = gradeData != null ? TableManager.GetLDColorByID(gradeData.BGColor) : null;

		if (gradeData == null || colorData == null)
			return string.Empty;

		return Variable.GetString(GetNGUILabelColorByLDColorData(colorData), gradeData.GradeText, gradeData.GradeText2, "[-]");
	}

	/// <summary>
	/// Same lookup as GetItemAdvanceFullString, but only GradeText2 is used, and a GradeText2 of
	/// "0" yields an empty string.
	/// </summary>
	public static string GetItemAdvanceString(int itemAdvance)
	{
		if (itemAdvance == 0)
			itemAdvance = 1;
		
		Equipment_Grade.DataSegment gradeData = TableManager.GetEquipmentGradeByGrade(itemAdvance != 0 ? itemAdvance : 1);
		LDColor.DataSegment colorData = gradeData != null ? TableManager.GetLDColorByID(gradeData.BGColor) : null;

		if (gradeData == null || colorData == null || gradeData.GradeText2 == "0")
			return string.Empty;

		return Variable.GetString(GetNGUILabelColorByLDColorData(colorData), gradeData.GradeText2, "[-]");
	}

	/// <summary>
	/// Reads Value2 of the status row, unlike GetEquipPartDataResultValue, which reads Value. Any
	/// exception, such as a missing row, is logged and yields 0.
	/// </summary>
	public static float GetEquipAdvanceDataResultValue(int partsCategory, int statValue, int grade)
	{
		float retValue = 0f;
		try
		{
			Equipment_Status.DataSegment partsStatus = TableManager.GetPartStatus(partsCategory, statValue, grade);
			retValue = partsStatus.Value2;
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("GetEquipAdvanceDataResultValue : {0}", e.Message));
		}
		return retValue;
	}

	/// <summary>
	/// An itemAdvance of 0 is looked up as grade 1. The Opponent overload below does the same.
	/// </summary>
	public static float GetEquipAdvanceResultValue(WELVAVEX.Character characterInfo, int partsCategory, int statValue)
	{
		int grade = characterInfo.itemAdvance != 0 ? characterInfo.itemAdvance : 1;
		return GetEquipAdvanceDataResultValue(partsCategory, statValue, grade);
	}

	public static float GetEquipAdvanceResultValue(WELVAVEX.Opponent.Character characterInfo, int partsCategory, int statValue)
	{
		int grade = characterInfo.itemAdvance != 0 ? characterInfo.itemAdvance : 1;
		return GetEquipAdvanceDataResultValue(partsCategory, statValue, grade);
	}

	/// <summary>
	/// With IsAbleOverlap true, the stash counts as full once the spirit count reaches the limit.
	/// Otherwise it checks room for AddToSize more. For example, with limit 50 and count 48,
	/// AddToSize 2 passes and AddToSize 3 fails (51 &gt; 50). Each failure shows the
	/// "Spirit_Stash_Max" popup.
	/// </summary>
	public static bool CheckSpiritEnoughStash(bool IsAbleOverlap = true, int AddToSize = 0)
	{
		int accSpiritStash = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();
		int accSpiritCount = Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList().Count;

		if (IsAbleOverlap && accSpiritStash <= accSpiritCount)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Stash_Max");
			return false;
		}

		if(!IsAbleOverlap && accSpiritStash < accSpiritCount + AddToSize)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Stash_Max");
			return false;
		}

		return true;
	}
	/// <summary>
	/// Uses the same capacity test as CheckSpiritEnoughStash, with accSpiritCount holding the jewel
	/// count. On failure it shows a plain max message if the limit already reaches
	/// MAX_JEWEL_INVEN_SIZE. Otherwise it offers to buy the first JewelSlotExtend goods at its
	/// price, with (count, limit) as message arguments. Either way it returns false at once.
	/// Confirming the purchase only sends the request, so a caller must check again after
	/// JewelInventoryAdd has run.
	/// </summary>
	public static bool CheckJewelEnoughStash(bool IsAbleOverlap = true, int AddToSize = 0)
	{
		int accJewelStash = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
		int maxJewelStash = (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value;
		int accSpiritCount = Singleton<GameManager>.instance.NetdataManager.GetAccJewelList().Count;
		if (IsAbleOverlap)
		{
			if (accJewelStash <= accSpiritCount)
			{
				RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory((int)Common.GoodsCategory.JewelSlotExtend)[0];
				int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
				if (maxJewelStash <= accJewelStash)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Jewel_Stash_Max", new object[] { accSpiritCount, accJewelStash });
				}
				else
				{
					Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Jewel_Stash", goodsData.Currency, goodsPrice, new object[] { accSpiritCount, accJewelStash }, () =>
						{
							EFInventoryAdd.Req param = new EFInventoryAdd.Req();
							param.type = (int)Common.InventoryType.Jewel;
							param.SetCallBack(JewelInventoryAdd);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, param );
						});
				}

				return false;
			}
			return true;
		}
		else
		{
			if (accJewelStash < accSpiritCount + AddToSize)
			{
				RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory((int)Common.GoodsCategory.JewelSlotExtend)[0];
				int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
				if (maxJewelStash <= accJewelStash)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Jewel_Stash_Max", new object[] { accSpiritCount, accJewelStash });
				}
				else
				{
					Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Jewel_Stash", goodsData.Currency, goodsPrice, new object[] { accSpiritCount, accJewelStash }, () =>
						{
							EFInventoryAdd.Req param = new EFInventoryAdd.Req();
							param.type = (int)Common.InventoryType.Jewel;
							param.SetCallBack(JewelInventoryAdd);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, param );
						});
				}

				return false;
			}
			return true;
		}

	}

	/// <summary>
	/// Reply handler for the jewel inventory expansion. It applies the returned assets and the new
	/// jewel limit, then fires "UpdateJewelInvenCount" so listeners can refresh their displays.
	/// </summary>
	public static void JewelInventoryAdd(string data)
	{
		EFInventoryAdd.Ack result = NJson.Decode<EFInventoryAdd.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(result.asset, true);
		Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel(result.size);
		
		EventListener.TriggerEvent("UpdateJewelInvenCount");
	}


	// spirit

	public static string GetJeweDataMainString(string main_Status, long jewelIdx, int jewelLevel)
	{
		// Formats "stat name: value" for a jewel's main stat, using TypeConverter to render the
		// value by stat type.
		return GetStatValueString(main_Status) + ": " + TypeConverter.GetValToTypeString(main_Status, GetJewelDataMainResultValue(jewelIdx, jewelLevel), true);
	}

	/// <summary>
	/// The result is Main_Value plus the UpgradeValue of the row for this jewel's Upgrade_Index at
	/// the given upgrade level. An unknown jewel gives 0.
	/// </summary>
	public static float GetJewelDataMainResultValue(long jewelIdx, int upgrade)
	{
		JewelStatus.DataSegment jewelStatus = TableManager.GetJewelStatusByIndex(jewelIdx);
		if (jewelStatus == null)
			return 0f;

		float retValue = jewelStatus.Main_Value;
		ItemUpgradeValue.DataSegment itemUpgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(jewelStatus.Upgrade_Index, upgrade);

		if (itemUpgradeValue != null)
			retValue += itemUpgradeValue.UpgradeValue;
		
		return retValue;
	}

	public static string GetJewelDataSubString(string jewelAbility, long jewelIdx, int superGrade = 0)
	{
		return GetStatValueString(jewelAbility) + ": " + TypeConverter.GetValToTypeString(jewelAbility, GetJewelDataSubResultValue(jewelIdx, superGrade), true);
	}

	/// <summary>
	/// Ability_Value is indexed by superGrade, so the sub stat comes from a fixed per-grade table
	/// and not from a base plus an upgrade. An index past the end gives 0.
	/// </summary>
	public static float GetJewelDataSubResultValue(long jewelIdx, int superGrade)
	{
		JewelStatus.DataSegment jewelStatus = TableManager.GetJewelStatusByIndex(jewelIdx);
		if (jewelStatus == null)
			return 0f;

		float retValue = 0f;
		if(jewelStatus.Ability_Value.Length > superGrade)
			retValue += jewelStatus.Ability_Value[superGrade];
		return retValue;
	}

	/// <summary>
	/// Builds a bit mask of JEWEL_STATE flags. EMPTY is returned alone for a null jewel or idx 0.
	/// With no candidate list, MAX_LEVEL comes from the current level. With a list, it comes from
	/// GetJewelLevelPercent over the jewel and that list; the else branch also runs with a null
	/// list when the level is below the cap.
	/// </summary>
	public static int GetJewelState(WELVAVEX.Jewel jewelInfo, List<long> UseJewelInfoGIDList = null)
	{
		int state = 0;
		if(jewelInfo == null || jewelInfo.idx == 0)
		{
			return state | (int)Common.JEWEL_STATE.EMPTY;
		}

		if (TableManager.IsShineJewel(jewelInfo.idx))
		{
			state |= (int)Common.JEWEL_STATE.SHINE;
		}

		if ( UseJewelInfoGIDList == null && jewelInfo.level >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
		{
			state |= (int)Common.JEWEL_STATE.MAX_LEVEL;
		}
		else if(TableManager.GetJewelLevelPercent(jewelInfo, UseJewelInfoGIDList) >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
		{
			state |= (int)Common.JEWEL_STATE.MAX_LEVEL;
		}

		// MAX_SUPERGRADE is set at the transcendence cap, or one step below it when the candidate
		// list holds at least the required shine-jewel count; -1 means no requirement row.
		// Example: with cap 5, superGrade 4, a requirement of 2 and a list of 3, the flag is set.
		if(jewelInfo.superGrade >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_TRANSCENDENCE").Value)
		{
			state |= (int)Common.JEWEL_STATE.MAX_SUPERGRADE;
		}
		else if (jewelInfo.superGrade == (int)TableManager.GetFixCByParameter("JEWEL_MAX_TRANSCENDENCE").Value - 1 && UseJewelInfoGIDList != null)
		{
			int needShineJewelCount = TableManager.GetJewelTranscendenceNeedShineCount(jewelInfo.superGrade + 1);
			if (needShineJewelCount != -1 && UseJewelInfoGIDList.Count >= needShineJewelCount)
			{
				state |= (int)Common.JEWEL_STATE.MAX_SUPERGRADE;
			}
		}

		return state;
	}


	public static string GetSpiritDataMainString(string main_Status, int group, int grade, int level)
	{
		return GetStatValueString(main_Status) + ": " + TypeConverter.GetValToTypeString(main_Status, GetSpiritDataMainResultValue(group, grade, level), true); 
	}

	/// <summary>
	/// The result is Main_Value of the spirit row for (group, grade), plus the upgrade row for
	/// Main_Upgrade_Index at upgradeLevel. An unknown row gives 0.
	/// </summary>
	public static float GetSpiritDataMainResultValue(int group, int grade, int upgradeLevel)
	{
		RowDataContainer.Spirit.DataSegment SpiritData = TableManager.GetSpiritByGroup_Grade(group, grade);
		if (SpiritData == null)
			return 0f;

		float retValue = SpiritData.Main_Value;
		ItemUpgradeValue.DataSegment itemUpgradeValue = TableManager.GetItemUpgradeValueByUpgradeIndex(SpiritData.Main_Upgrade_Index, upgradeLevel);

		if (itemUpgradeValue != null)
			retValue += itemUpgradeValue.UpgradeValue;
		return retValue;
	}

	public static string GetSpiritDataSubString(string sub_Status, int group, int grade)
	{
		return GetStatValueString(sub_Status) + ": " + TypeConverter.GetValToTypeString(sub_Status, GetSpiritDataSubResultValue(group, grade), true);
	}

	/// <summary>
	/// Sub and awaken-ability values come straight from their rows, with no upgrade added, and give
	/// 0 when the row is missing.
	/// </summary>
	public static float GetSpiritDataSubResultValue(int group, int grade)
	{
		RowDataContainer.Spirit.DataSegment SpiritData = TableManager.GetSpiritByGroup_Grade(group, grade);
		if (SpiritData == null)
			return 0f;

		float retValue = SpiritData.Sub_Value;
		return retValue;
	}

	public static string GetSpiritDataAbilityString(string ability_Status, int abilityIndex)
	{
		return GetStatValueString(ability_Status) + ": " + TypeConverter.GetValToTypeString(ability_Status, GetSpiritDataAbilityResultValue(abilityIndex), true);
	}

	public static float GetSpiritDataAbilityResultValue(int abilityIndex)
	{
		SpiritAwakenAbility.DataSegment awakenAbilityData = TableManager.GetSpiritAwakenAbilityByIndex(abilityIndex);
		if (awakenAbilityData == null)
			return 0f;

		float retValue = awakenAbilityData.Awaken_Ability_Value;
		return retValue;
	}

	/// <summary>
	/// Works the same way as GetJewelState for spirits: EMPTY for null or group 0, and
	/// MAX_SPIRIT_LEVEL from the level or from GetSpiritLevelPercent with a candidate list.
	/// MAX_SPIRIT_GRADE depends only on the current grade.
	/// </summary>
	public static int GetSpiritState(WELVAVEX.Spirit spiritInfo, List<long> UseSpiritInfoGIDList = null)
	{
		int state = 0;
		if (spiritInfo == null || spiritInfo.group == 0)
		{
			return state | (int)Common.SPIRIT_STATE.EMPTY;
		}

		if (UseSpiritInfoGIDList == null && spiritInfo.level >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value)
		{
			state |= (int)Common.SPIRIT_STATE.MAX_SPIRIT_LEVEL;
		}
		else if(TableManager.GetSpiritLevelPercent(spiritInfo,UseSpiritInfoGIDList) >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value)
		{
			state |= (int)Common.SPIRIT_STATE.MAX_SPIRIT_LEVEL;
		}

		if (spiritInfo.grade >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_GRADE").Value)
		{
			state |= (int)Common.SPIRIT_STATE.MAX_SPIRIT_GRADE;
		}

		return state;
	}

	/// <summary>
	/// The integer part of expPercent is compared against SPIRIT_MAX_LEVEL, and the fractional
	/// part, truncated, is shown as a percent. Example: 12.37 shows "37%" and 12.999 shows "99%".
	/// At or above the cap it shows "100%".
	/// </summary>
	public static string GetSpiritExpString(float expPercent)
	{
		if((int)expPercent >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value)
		{
			return "100%";
		}

		return ((int)((expPercent%1) * 100)).ToString() + "%";
	}
	/// <summary>
	/// Uses the same split as GetSpiritExpString, giving a 0 to 1 slider fill that is pinned at 1
	/// once the cap is reached.
	/// </summary>
	public static float GetSpiritExpSliderValue( float expPercent)
	{
		if((int)expPercent >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value)
		{
			return 1f;
		}

		return (expPercent%1);
	}
	/// <summary>
	/// Levels at or above SPIRIT_MAX_LEVEL are shown as the cap value.
	/// </summary>
	public static string GetSpiritLevelString(int spiritLevel)
	{
		if (spiritLevel >= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value)
		{
			return "Lv."+((int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value).ToString();
		}

		return "Lv." + spiritLevel.ToString();
	}

	/// <summary>
	/// Copies only idx and count into a new Item; any other field keeps its default.
	/// </summary>
	public static WELVAVEX.Item DeepCopyClass(WELVAVEX.Item item)
	{
		WELVAVEX.Item retVal = new WELVAVEX.Item();
		retVal.idx = item.idx;
		retVal.count = item.count;
		return retVal;
	}

	/// <summary>
	/// Copies the dungeons of the given type, sorts them by ascending ID and returns the ID after
	/// dungeonID. Example: table order 3, 1, 2 sorts to 1, 2, 3; 2 gives 3, while 3 (the last) or
	/// an absent ID gives dungeonID back.
	/// </summary>
	public static long GetNextDungeonID(long dungeonID, int type)
	{
		List<DungeonInfo.DataSegment> DungeonList = new List<DungeonInfo.DataSegment>();
		foreach (DungeonInfo.DataSegment item in TableManager.GetDungeonInfoByType(type))
			DungeonList.Add(item);

		DungeonList.Sort((a, b) => a.DungeonID.CompareTo(b.DungeonID));

		for (int i = 0; i < DungeonList.Count; i++)
			if (DungeonList[i].DungeonID == dungeonID && i + 1 < DungeonList.Count)
				return DungeonList[i + 1].DungeonID;
		return dungeonID;
	}

	/// <summary>
	/// True only when the clan stage data holds this stage with state 1.
	/// </summary>
	public static bool OpenClanStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageData.StageID) && Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[stageData.StageID].state == 1)
			return true;
		return false;
	}

	/// <summary>
	/// Returns -1 when a dungeon has no stage rows. Since stage counts are never negative,
	/// comparisons against it then fail.
	/// </summary>
	public static int MaxStageCount(long DungeonID)
	{
		StageInfo.DataSegment[] tempObj = TableManager.GetStageInfoByDungeonID(DungeonID);
		if (tempObj == null)
			return -1;
		return tempObj.Length;
	}

	/// <summary>
	/// Takes the type from the dungeon's own row. When there is no next dungeon it returns
	/// long.MinValue, unlike the typed overload, which returns the input.
	/// </summary>
	public static long GetNextDungeonID(long dungeonID)
	{
		DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		List<DungeonInfo.DataSegment> DungeonList = new List<DungeonInfo.DataSegment>();
		foreach (DungeonInfo.DataSegment item in TableManager.GetDungeonInfoByType(dungeonData.Type))
			DungeonList.Add(item);

		DungeonList.Sort((a, b) => a.DungeonID.CompareTo(b.DungeonID));

		for (int i = 0; i < DungeonList.Count; i++)
			if (DungeonList[i].DungeonID == dungeonID && i + 1 < DungeonList.Count)
				return DungeonList[i + 1].DungeonID;
		return long.MinValue;
	}

	/// <summary>
	/// A dungeon already in the account data is enterable. Otherwise it is enterable when dungeon
	/// ID - 1 is recorded with as many stages as its table rows, or when it is the first NORMAL
	/// dungeon in table order. This assumes that consecutive IDs mean progression.
	/// </summary>
	public static bool EnterAbleDungeonCheck(long dungeonID)
	{
		if (!Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(dungeonID))
		{
			if (Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(dungeonID - 1) && Singleton<GameManager>.instance.NetdataManager.GetDungeon()[dungeonID - 1].stages.Count == MaxStageCount(dungeonID - 1))
				return true;
			else if (TableManager.GetDungeonInfoByType((int)Common.DUNGEON_TYPE.NORMAL)[0].DungeonID == dungeonID)
				return true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// A clan stage opens when it is order 1 at difficulty 1, when it is already cleared (clearIdx
	/// &gt;= StageID), or when it is the next ID. When clearIdx + 1 has no stage row, the cleared
	/// dungeon's last stage has been reached, and the first stage of dungeon DungeonID + 1 opens
	/// instead.
	/// </summary>
	public static bool EnterAbleClanStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		if ((stageData.StageOrder == 1 && stageData.StageDifficulty == 1) ||
			(Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx != 0 && Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx >= stageData.StageID) ||
			Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx + 1 == stageData.StageID
			)
			return true;
		if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx != 0)
		{
			StageInfo.DataSegment tempIndex = TableManager.GetStageInfoByStageID(Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx + 1);
			if (tempIndex == null)
			{
				StageInfo.DataSegment tempIndex1 = TableManager.GetStageInfoByStageID(Singleton<GameManager>.instance.NetdataManager.GetClanStage().clearIdx);
				StageInfo.DataSegment[] next = TableManager.GetStageInfoByDungeonID(tempIndex1.DungeonID + 1);
				if (next != null && next[0].StageID == stageData.StageID)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Dispatches on the dungeon type; any other type, or an unknown dungeon, is not enterable.
	/// </summary>
	public static bool EnterAbleStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
		if (dungeonData == null)
			return false;

		if (dungeonData.Type == (int)Common.DUNGEON_TYPE.NORMAL )
		{
			return EnterAbleNormalStageCheck(stageData);
		}
		else if (dungeonData.Type == (int)Common.DUNGEON_TYPE.HERODUNGEON)
		{
			return EnterAbleHeroStageCheck(stageData);
		}
		else if (dungeonData.Type == (int)Common.DUNGEON_TYPE.WEEKLY)
		{
			return EnterAbleWeeklyStageCheck(stageData);
		}
		return false;
	}

	/// <summary>
	/// A dungeon gated by Need_Stage first requires that stage's first clear. Then, for this week's
	/// daily rows at the stage's difficulty, Value is matched against the dungeon ID. A matching
	/// stage opens up to one past the tower clearIdx, or as the first stage at difficulty 1 when no
	/// tower record exists.
	/// </summary>
	public static bool EnterAbleHeroStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
		if ( dungeonData != null && dungeonData.Need_Stage != 0 )
		{
			if (!Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(dungeonData.Need_Stage))
				return false;
		}

		Dictionary<long, WELVAVEX.Tower> towerData = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
		DailyStage.DataSegment[] dailyStageDatas = TableManager.GetDailyStageByWeekAndDifficulty(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), stageData.StageDifficulty);
		foreach (DailyStage.DataSegment item in dailyStageDatas)
		{
			if (stageData.DungeonID == item.Value)
			{
				var temp = TableManager.GetStageInfoByDungeonID(stageData.DungeonID);
				if ((towerData.ContainsKey(stageData.DungeonID) && towerData[stageData.DungeonID].clearIdx + 1 >= stageData.StageID)
					||
					(!towerData.ContainsKey(stageData.DungeonID) && stageData.StageDifficulty == 1 && temp[0].StageID == stageData.StageID))
				{
					return true;
				}
				else if(stageData.StageDifficulty != 1)
				{
					DailyStage.DataSegment zip = TableManager.GetDailyStageByAttributeAndDifficulty(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), item.Attribute, item.Difficulty - 1);
					StageInfo.DataSegment[] result = TableManager.GetStageInfoByDungeonID(zip.Value);
					if (towerData.ContainsKey(zip.Value) && towerData[zip.Value].clearIdx == result[result.Length - 1].StageID && temp[0].StageID == stageData.StageID)
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Requires the weekly content to be open. Only the dungeon of the first type-3 daily row for
	/// the current week is enterable.
	/// </summary>
	public static bool EnterAbleWeeklyStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		if (!ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_WEELKY_DUNGEON))
			return false;

		List<DailyStage.DataSegment> weeklyList = TableManager.GetDailyStageByTypeAndAvailable_Day(3, Singleton<GameManager>.instance.NetdataManager.GetWeekID());
		if (weeklyList.Count == 0)
			return false;

		if (stageData.DungeonID == weeklyList[0].Value)
			return true;

		return false;
	}

	/// <summary>
	/// Scans the recorded NORMAL dungeons, keeping the highest dungeon ID in lastClearStageId, and
	/// allows any dungeon already recorded. With none recorded, only dungeon 1 opens. Otherwise the
	/// ID after the highest opens once all of its stages are recorded. Example: with 1, 2 and 3
	/// recorded and 10 of 10 stages in dungeon 3, dungeon 4 opens.
	/// </summary>
	public static bool EnterAbleNormalDungeonCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		if (stageData == null)
		{
			return false;
		}
		long lastClearStageId = -1;
		foreach (WELVAVEX.Dungeon data in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
		{
			DungeonInfo.DataSegment _dungeonData = TableManager.GetDungeonInfoByDungeonID(data.dgIdx);
			if (_dungeonData != null && _dungeonData.Type == (int)Common.DUNGEON_TYPE.NORMAL)
			{
				if (lastClearStageId < _dungeonData.DungeonID)
				{
					lastClearStageId = _dungeonData.DungeonID;
				}
				if (stageData.DungeonID == data.dgIdx)
				{
					return true;
				}
			}
		}

		if (lastClearStageId == -1)
		{
			if (stageData.DungeonID == 1)
				return true;
		}
		else if ((lastClearStageId + 1 == stageData.DungeonID) && Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(lastClearStageId).stages.Count == MaxStageCount(lastClearStageId))
		{
			return true;
		}

		return false;
	}
}
