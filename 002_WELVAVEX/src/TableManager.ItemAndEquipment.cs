/*
 * Static lookups over data sheets held by GameManager.instance.LDRepository.kRepository. Each
 * getter fetches a sheet by table type and sheet name and casts it with as. It then runs the
 * sheet's own keyed query and returns the first row, all rows, or a sentinel (null, -1,
 * long.MinValue, empty string) when the repository, sheet or matching rows are missing. Some
 * results are memoised in static dictionaries shared across the partial class: equipment status by
 * part, stat and grade; improvement rows by grade, position and attribute; and the materials rows.
 * The need-item region keeps two mirrored maps, character group to needed item IDs and item ID to
 * character groups, which UpdateCharGrp_NeedItemList rewrites together for one group at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RowDataContainer;

public partial class TableManager
{
	#region GroundQuest

	/// <summary>
	/// Returns every Achievement row for the master ID, or null when the repository or sheet is
	/// missing or the query yields no rows, so callers never see an empty array.
	/// </summary>
	public static Achievement.DataSegment[] GetAchievementByMstID(int MstID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Achievement table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Achievement") as Achievement;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetAchievementByMstID(MstID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<RowDataContainer.Achievement.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Picks the row whose Level equals the requested one. Failing that, it falls back to the
	/// highest Level seen in the whole array, not the nearest lower one. Example: levels {1, 3, 2}
	/// with Level 2 returns the level-2 row, while Level 5 or Level 0 returns the level-3 row.
	/// Returns null only when no rows exist.
	/// </summary>
	public static RowDataContainer.Achievement.DataSegment	GetAchievementByMstID(int MstID, int Level)
	{
		Achievement.DataSegment[] Array = GetAchievementByMstID(MstID);
		Achievement.DataSegment beforeLevelData = null;

		if (Array != null) {
			for(int seg = 0; seg < Array.Length; seg++) {
				// An exact match returns at once, so rows after it are never compared.
				if(Array[seg].Level == Level) {
					return Array[seg];
				} else if(beforeLevelData == null || beforeLevelData.Level < Array[seg].Level){
					beforeLevelData = Array[seg];
				}
			}
		}
		return beforeLevelData;
	}

	#endregion

	#region ButtonIcon
	/// <summary>
	/// Only the first matching row is used; any further rows for the same button type are ignored.
	/// </summary>
	private static ButtonIcon.DataSegment GetButtonIconByType(int buttonType)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			ButtonIcon table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "ButtonIcon") as ButtonIcon;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetButtonIconByType(buttonType);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<RowDataContainer.ButtonIcon.DataSegment>()[0];
			}
		}
		return null;
	}

	/// <summary>
	/// The language enum's integer value indexes the row's Data array directly. Example: with three
	/// strings, a language cast to 2 returns Data[2], while a value of 3 or more falls through to
	/// an empty string. A missing row also gives an empty string, never null.
	/// </summary>
	public static string GetButtonIconStringByCurLanguage(int buttonIconType, LANGUAGE_TYPE eLanguageType)
	{
		ButtonIcon.DataSegment sheetData = GetButtonIconByType(buttonIconType);
		if(sheetData == null){
			return string.Empty;
		}

		if(sheetData.Data.Length > (int)eLanguageType){
			return sheetData.Data[(int)eLanguageType];
		}
		return string.Empty;
	}
	#endregion

	#region Item
	/// <summary>
	/// getItem列表by id.
	/// </summary>
	/// <returns>The item list by identifier.</returns>
	/// <param name="ItemID">Item identifier.</param>
	public static ItemList.DataSegment	GetItemListByItemID(long ItemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			ItemList table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ItemList") as ItemList;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetItemListByID(ItemID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				// Keeps only the first row for this ID; the as cast yields null if that row is of
				// another type.
				return chunk.GetDataUnit(0) as ItemList.DataSegment;
			}
		}
		return null;
	}

	#endregion

	#region EquipmentParts
	/// <summary>
	/// Gets the equipment parts.
	/// </summary>
	/// <returns>The equipment parts.</returns>
	public static Equipment_Parts.DataSegment[]	GetEquipmentPartsArray()
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Parts table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Parts") as Equipment_Parts;
			if (table == null) {
				return null;
			}
			// Returns every row of the sheet without filtering; null only when the repository or
			// sheet is missing.
			return table.GetDataUnitsToArrayByType<Equipment_Parts.DataSegment>();
		}
		return null;
	}

	public static Equipment_Parts.DataSegment	GetEquipmentPartsByPartID(int PartID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Parts table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Parts") as Equipment_Parts;
			if (table == null) {
				return null;
			}
			// Looks up by part ID and keeps the first row, as the other single-row getters do.
			ResultDataChunk chunk = table.GetEquipmentPartsByParts(PartID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnit(0) as Equipment_Parts.DataSegment;
			}
		}
		return null;
	}
	#endregion

	#region EquipmentStatusData
	/// <summary>
	/// Gets the part status.
	/// </summary>
	/// <returns>The part status.</returns>
	/// <param name="PartID">Part I.</param>
	public static Equipment_Status.DataSegment	GetEquipmentStatusByPartID(int PartID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Status table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Status") as Equipment_Status;
			if (table == null) {
				return null;
			}
			// Uses the sheet's query keyed on part only, so it cannot tell rows of different stat
			// or grade apart; GetPartStatus covers that finer lookup.
			ResultDataChunk chunk = table.GetEquipmentStatusByParts(PartID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnit(0) as Equipment_Status.DataSegment;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills EquipmentStatusDic as Parts -&gt; Stat_Value -&gt; Grade -&gt; row, creating each
	/// inner dictionary on first sight. When two rows share all three keys, the later row replaces
	/// the earlier one, so the last duplicate wins.
	/// </summary>
	private static void	LoadEquipmentStatus()
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Status table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Status") as Equipment_Status;
			if (table == null) {
				return;
			}
			Equipment_Status.DataSegment[] data = table.GetDataUnitsToArrayByType<Equipment_Status.DataSegment>();
			for(int ind = 0; ind < data.Length; ind++){
				if(!EquipmentStatusDic.ContainsKey(data[ind].Parts)){
					EquipmentStatusDic.Add(data[ind].Parts,new Dictionary<int, Dictionary<int, Equipment_Status.DataSegment>>());
				}
				if(!EquipmentStatusDic[data[ind].Parts].ContainsKey(data[ind].Stat_Value)){
					EquipmentStatusDic[data[ind].Parts].Add(data[ind].Stat_Value,new Dictionary<int, Equipment_Status.DataSegment>());
				}
				if(!EquipmentStatusDic[data[ind].Parts][data[ind].Stat_Value].ContainsKey(data[ind].Grade)){
					EquipmentStatusDic[data[ind].Parts][data[ind].Stat_Value].Add(data[ind].Grade,data[ind]);
				} else {
					EquipmentStatusDic[data[ind].Parts][data[ind].Stat_Value][data[ind].Grade] = data[ind];
				}
			}
		}
	}

	/// <summary>
	/// Loads the cache lazily on the first call. An empty cache, including one left empty because
	/// the sheet was missing or had no rows, is reloaded on every call. Returns null unless all
	/// three keys exist.
	/// </summary>
	public static Equipment_Status.DataSegment GetPartStatus(int PartID, int StatValue, int Grade)
	{
		if(EquipmentStatusDic.Count <= 0){
			LoadEquipmentStatus();
		}
		if(EquipmentStatusDic.ContainsKey(PartID) 
		   && EquipmentStatusDic[PartID].ContainsKey(StatValue)
		   && EquipmentStatusDic[PartID][StatValue].ContainsKey(Grade)){
			return EquipmentStatusDic[PartID][StatValue][Grade];
		}
		return null;
	}
	#endregion

	#region EquipmentGrade

	/// <summary>
	/// Starts from int.MinValue, so a missing or empty grade sheet yields int.MinValue rather than
	/// 0. Callers need to treat that value as "no grades".
	/// </summary>
	public static int GetMaxEquipmentGrade()
	{
		Equipment_Grade.DataSegment[] equipmentGrade = GetEquipmentGradeArray();
		int MaxGrade = int.MinValue;
		for(int ind = 0; equipmentGrade != null && ind < equipmentGrade.Length; ind++){
			if(MaxGrade < equipmentGrade[ind].Grade){
				MaxGrade = equipmentGrade[ind].Grade;
			}
		}
		return MaxGrade;
	}

	/// <summary>
	/// Gets the equipment grade table.
	/// </summary>
	/// <returns>The equipment grade table.</returns>
	public static Equipment_Grade.DataSegment[]	GetEquipmentGradeArray()
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Grade table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Grade") as Equipment_Grade;
			if (table == null) {
				return null;
			}
			return table.GetDataUnitsToArrayByType<Equipment_Grade.DataSegment>();
		}
		return null;
	}

	public static Equipment_Grade.DataSegment	GetEquipmentGradeByGrade(int Grade)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Grade table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Grade") as Equipment_Grade;
			if (table == null) {
				return null;
			}
			// Queries by grade through the sheet's method named for parts, and keeps the first
			// row.
			ResultDataChunk chunk = table.GetEquipmentGradeByParts(Grade);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnit(0) as Equipment_Grade.DataSegment;
			}
		}
		return null;
	}

	#endregion

	#region EquipmentUpgradeValue

	/// <summary>
	/// Returns every upgrade row sharing the index, typically one per level, or null when none
	/// exist.
	/// </summary>
	public static ItemUpgradeValue.DataSegment[] GetItemUpgradeValueByUpgradeIndex(int UpgradeIndex)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			ItemUpgradeValue table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ItemUpgradeValue") as ItemUpgradeValue;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetItemUpgradeValueByUpgradeIndex(UpgradeIndex);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<ItemUpgradeValue.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Scans for an exact Level match only. Unlike the Achievement variant, there is no fallback,
	/// and a missing level returns null.
	/// </summary>
	public static RowDataContainer.ItemUpgradeValue.DataSegment GetItemUpgradeValueByUpgradeIndex(int UpgradeIndex, int Level)
	{
		RowDataContainer.ItemUpgradeValue.DataSegment[] UpgradeValues = GetItemUpgradeValueByUpgradeIndex(UpgradeIndex);
		
		if (UpgradeValues != null) {
			for(int ind = 0; ind < UpgradeValues.Length; ind++){
				if (UpgradeValues[ind].Level == Level){
					return UpgradeValues[ind];
				}
			}
		}

		return null;
	}
	#endregion

	#region NeedItemList

	/// <summary>
	/// Debug dump of one group's needed items. The group must already be a key of
	/// charEquipNeedItemDic, or indexing throws KeyNotFoundException. A null row from either lookup
	/// would also throw when Name or ClassName is read.
	/// </summary>
	public static void ShowItemList(int charGrp)
	{
		Debug.LogWarning("=========" + GetChar_ListByCharGroupIndex(charGrp).ClassName + "=========");
		for (int ind = 0; ind < charEquipNeedItemDic[charGrp].Count; ind++) {
			Debug.LogWarning(GetItemListByItemID(charEquipNeedItemDic[charGrp][ind]).Name);
		}
	}

	/// <summary>
	/// Debug dump in the reverse direction. The item must be a key of itemNeedCharGrpDic.
	/// </summary>
	public static void ShowCharGrpList(long ItemID)
	{
		Debug.LogWarning("=========" + GetItemListByItemID(ItemID).Name + "=========");
		for (int ind = 0; ind < itemNeedCharGrpDic[ItemID].Count; ind++) {
			Debug.LogWarning(GetChar_ListByCharGroupIndex(itemNeedCharGrpDic[ItemID][ind]).ClassName);
		}
	}

	/// <summary>
	/// Missing and empty entries both map to null, so callers test null only. A non-null result is
	/// the live list stored in the map, not a copy.
	/// </summary>
	public static List<int> GetCharGrpListByNeedEquipItemID(long itemID)
	{
		if (!itemNeedCharGrpDic.ContainsKey(itemID)) {
			return null;
		}

		if (itemNeedCharGrpDic[itemID].Count == 0) {
			return null;
		}

		return itemNeedCharGrpDic[itemID];
	}

	/// <summary>
	/// Rebuilds the set of material item IDs that one character group still needs for its next
	/// equipment advance. It replaces the group's old entries in both maps. It returns early,
	/// leaving both maps untouched, when the character is not owned (grade 0), its Char_List row is
	/// closed, or no improvement rows exist for its attribute, position and advance count.
	/// </summary>
	public static void UpdateCharGrp_NeedItemList(int charGrp)
	{
		WELVAVEX.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp);
		if (charInfo == null || charInfo.grade == 0) {
			return;
		}

		RowDataContainer.Char_List.DataSegment charData = GetChar_ListByCharGroupIndex(charGrp);
		if (charData == null || charData.Open == 0) {
			return;
		}

		int charGrade = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charGrp);

		List<Equipment_Improvement.DataSegment> needEquipImproveMent = GetEquipmentImprovementByAttributePositionGrade(charData.Attribute, charData.Position, charGrade);
		if (needEquipImproveMent == null || needEquipImproveMent.Count == 0) {
			return;
		}

		// Sorting orders the materials by part. It works in place on the list cached in
		// LoadedEquipment_Improvement, so the cached order changes for every later caller too.
		needEquipImproveMent.Sort(delegate(Equipment_Improvement.DataSegment x, Equipment_Improvement.DataSegment y) {
			return x.Parts.CompareTo(y.Parts);
		});

		List<long> oldNeedItemList = null;
		if (charEquipNeedItemDic.ContainsKey(charGrp)) {
			oldNeedItemList = charEquipNeedItemDic[charGrp];
		}

		List<long> newNeedItemList = new List<long>();
		for (int ind = 0; ind < needEquipImproveMent.Count; ind++) {
			// Parts that already pass the advance check contribute no materials.
			if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(charInfo, needEquipImproveMent[ind].Parts)) {
				continue;
			}

			List<long> needMaterials = GetNeedEquipMaterialList(needEquipImproveMent[ind]);
			for (int list = 0; list < needMaterials.Count; list++) {
				// Each item ID is added once even when several parts need it.
				if (!newNeedItemList.Contains(needMaterials[list]) && charInfo.level != 0 && charInfo.grade != 0) {
					newNeedItemList.Add(needMaterials[list]);
				}
			}
		}

		// Unlinks the group from every item it needed before, so items it no longer needs stop
		// pointing at it. Clearing the old list also empties the instance stored in
		// charEquipNeedItemDic until the assignment below replaces it.
		if (oldNeedItemList != null) {
			foreach (long itemID in oldNeedItemList) {
				RemoveNeedItem_CharGrpList(itemID, charGrp);
			}
			oldNeedItemList.Clear();
		}

		foreach (long itemID in newNeedItemList) {
			AddNeedItem_CharGrpList(itemID, charGrp);
		}

		// Stored only after the reverse map is updated, so both maps describe the same set once
		// the method returns.
		charEquipNeedItemDic[charGrp] = newNeedItemList;
	}

	/// <summary>
	/// Flattens one improvement row into its full material tree. Each direct material is added and
	/// then expanded through Materials_Improvement. Example: if the row needs A, A is crafted from
	/// B and C, and B from D, the result is [A, B, D, C]. A direct key already present is skipped
	/// entirely, including its expansion.
	/// </summary>
	private static List<long> GetNeedEquipMaterialList(Equipment_Improvement.DataSegment EquipImproveMentData)
	{
		List<long> MaterialItemList = new List<long>();

		foreach (long itemListID in EquipImproveMentData.Material.Keys) {
			if (!MaterialItemList.Contains(itemListID)) {
				MaterialItemList.Add(itemListID);
				GetNeedMaterialList(MaterialItemList, itemListID);
			}
		}

		return MaterialItemList;
	}

	/// <summary>
	/// Depth-first expansion. An item with no Materials_Improvement row is a leaf and is added if
	/// absent. Otherwise each sub-material is added if absent and then expanded in turn. Every node
	/// reached is appended, not only leaves, and the list doubles as the set of already-collected
	/// IDs.
	/// </summary>
	private static void	GetNeedMaterialList(List<long> MaterialItemList, long itemListID)
	{
		Materials_Improvement.DataSegment linkItemMaterialData = GetMaterialsImprovementByParts(itemListID);
		if (linkItemMaterialData == null) {
			if (!MaterialItemList.Contains(itemListID)) {
				MaterialItemList.Add(itemListID);
			}
		} else {
			foreach (long linkItemID in linkItemMaterialData.Material.Keys) {
				if (!MaterialItemList.Contains(linkItemID)) {
					MaterialItemList.Add(linkItemID);
				}
				GetNeedMaterialList(MaterialItemList, linkItemID);
			}
		}
	}

	/// <summary>
	/// Adds the group to the item's list, creating the list on first use and ignoring duplicates.
	/// </summary>
	private static void AddNeedItem_CharGrpList(long itemID, int charGrp)
	{
		if (itemNeedCharGrpDic.ContainsKey(itemID)) {
			if (!itemNeedCharGrpDic[itemID].Contains(charGrp)) {
				itemNeedCharGrpDic[itemID].Add(charGrp);
			}
		} else {
			List<int> charGrpList = new List<int>();
			charGrpList.Add(charGrp);
			itemNeedCharGrpDic.Add(itemID, charGrpList);
		}
	}

	/// <summary>
	/// A no-op when the item or the group is absent. The list is left in the map even when it
	/// becomes empty, which is why GetCharGrpListByNeedEquipItemID treats an empty list as absent.
	/// </summary>
	private static void RemoveNeedItem_CharGrpList(long itemID, int charGrp)
	{
		if (itemNeedCharGrpDic.ContainsKey(itemID) && itemNeedCharGrpDic[itemID].Contains(charGrp)) {
			itemNeedCharGrpDic[itemID].Remove(charGrp);
		}
	}

	/// <summary>
	/// Recomputes every group that needs this item.
	/// </summary>
	public static void UpdateNeedItem_CharGrpList(long itemID)
	{
		if (itemNeedCharGrpDic.ContainsKey(itemID)) {
			// Iterates over a copy, because UpdateCharGrp_NeedItemList removes and re-adds groups
			// in this very list. Walking the live list by index would skip or repeat groups as it
			// shifts.
			List<int> needCharGrps = new List<int>(itemNeedCharGrpDic[itemID].ToArray());

			for (int ind = 0; ind < needCharGrps.Count; ind++) {
				UpdateCharGrp_NeedItemList(needCharGrps[ind]);
			}
		}
	}

	/// <summary>
	/// Finds the first Materials_Improvement row made from exactly one material equal to the child,
	/// and returns that row's ItemID. long.MinValue is the not-found value. Rows with two or more
	/// materials never match even if they contain the child.
	/// </summary>
	public static long GetParentItemIDByOneMaterialChild(long childItemListID)
	{
		if (MaterailImprovementDataList == null) {
			if (GameManager.instance.LDRepository.kRepository != null) {
				Materials_Improvement matImprove = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as Materials_Improvement;
				if (matImprove == null) {
					return long.MinValue;
				}
				// The row list is built once and kept for all later calls.
				MaterailImprovementDataList = new List<Materials_Improvement.DataSegment>(matImprove.GetDataUnitsToArrayByType<Materials_Improvement.DataSegment>());
			}
		}

		for (int list = 0; list < MaterailImprovementDataList.Count; list++) {
			if (MaterailImprovementDataList[list].Material.Count == 1) {
				foreach (long itemListID in MaterailImprovementDataList[list].Material.Keys) {
					if (itemListID == childItemListID) {
						return MaterailImprovementDataList[list].ItemID;
					}
				}
			}
		}

		return long.MinValue;
	}

	public static Materials_Improvement.DataSegment	GetMaterialsImprovementByParts(long itemListID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Materials_Improvement table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as Materials_Improvement;
			if (table == null) {
				return null;
			}
			// The item ID is narrowed to int for the sheet's query.
			ResultDataChunk chunk = table.GetMaterialsImprovementByItemID((int)itemListID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnit(0) as Materials_Improvement.DataSegment;
			}
		}
		return null;
	}
	#endregion

	#region EquipmentImprovement
	/// <summary>
	/// Gets the equipment improvement by attribute.
	/// </summary>
	/// <returns>The equipment improvement by attribute.</returns>
	/// <param name="attribute">Attribute.</param>
	public static Equipment_Improvement.DataSegment[] GetEquipmentImprovementByAttribute(int attribute)
	{		
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Equipment_Improvement table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement") as Equipment_Improvement;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetEquipmentImprovementByAttribute(attribute);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<Equipment_Improvement.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Memoises the rows matching attribute, position and grade in LoadedEquipment_Improvement,
	/// keyed Grade -&gt; Position -&gt; Attribute. The three branches differ only in how many
	/// dictionary levels they must create before storing. An empty result is cached too, and the
	/// cached list instance itself is returned, so caller changes persist.
	/// </summary>
	public static List<Equipment_Improvement.DataSegment> GetEquipmentImprovementByAttributePositionGrade(int Attribute, int Position, int Grade)
	{
		// The sheet is queried even on a cache hit, and a null result here returns null without
		// reading the cache.
		Equipment_Improvement.DataSegment[] equImprovement = GetEquipmentImprovementByAttribute(Attribute);
		if (equImprovement != null) {
			if (LoadedEquipment_Improvement.ContainsKey(Grade)) {
				if (LoadedEquipment_Improvement[Grade].ContainsKey(Position)) {
					if (LoadedEquipment_Improvement[Grade][Position].ContainsKey(Attribute)) {
						return LoadedEquipment_Improvement[Grade][Position][Attribute];
					} else {
						List<Equipment_Improvement.DataSegment> equipmentList = new List<Equipment_Improvement.DataSegment>();
						foreach (var data in equImprovement) {
							if (data.Attribute == Attribute && data.Position == Position && data.Grade == Grade) {
								equipmentList.Add(data);
							}
						}
						LoadedEquipment_Improvement[Grade][Position].Add(Attribute, equipmentList);
						return equipmentList;
					}
				} else {
					List<Equipment_Improvement.DataSegment> equipmentList = new List<Equipment_Improvement.DataSegment>();
					foreach (var data in equImprovement) {
						if (data.Attribute == Attribute && data.Position == Position && data.Grade == Grade) {
							equipmentList.Add(data);
						}
					}
					
					Dictionary<int, List<Equipment_Improvement.DataSegment>> Dic = new Dictionary<int, List<Equipment_Improvement.DataSegment>>();
					Dic.Add(Attribute, equipmentList);
					LoadedEquipment_Improvement[Grade].Add(Position, Dic);
					return equipmentList;
				}
			} else {
				List<Equipment_Improvement.DataSegment> equipmentList = new List<Equipment_Improvement.DataSegment>();
				foreach (var data in equImprovement) {
					if (data.Attribute == Attribute && data.Position == Position && data.Grade == Grade) {
						equipmentList.Add(data);
					}
				}
				
				Dictionary<int, List<Equipment_Improvement.DataSegment>> Dic = new Dictionary<int, List<Equipment_Improvement.DataSegment>>();
				Dic.Add(Attribute, equipmentList);
				
				Dictionary<int, Dictionary<int, List<Equipment_Improvement.DataSegment>>> Dicc = new Dictionary<int, Dictionary<int, List<Equipment_Improvement.DataSegment>>>();
				Dicc.Add(Position, Dic);
				
				LoadedEquipment_Improvement.Add(Grade, Dicc);
				
				return equipmentList;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Gets the equipment improvement.
	/// </summary>
	/// <returns>The equipment improvement.</returns>
	/// <param name="evolution_Group_Index">Evolution group index.</param>
	/// <param name="parts">Parts.</param>
	/// <param name="grade">Grade.</param>
	public static Equipment_Improvement.DataSegment GetEquipmentImprovement(int evolution_Group_Index, int parts, int grade)
	{
		// Resolves the group's attribute and position, then searches that grade's rows for the
		// requested part. A miss is written to the crash log and the Unity error log before
		// returning null.
		Char_List.DataSegment data = GetChar_ListByCharGroupIndex(evolution_Group_Index);
		List<Equipment_Improvement.DataSegment> equImprovement = GetEquipmentImprovementByAttributePositionGrade(data.Attribute, data.Position, grade);
		if (equImprovement != null) {
			for (int i = 0; i < equImprovement.Count; i++) {
				if (equImprovement[i].Parts == parts) {
					return equImprovement[i];
				}
			}
		}
		Util.AddCrashLog("Can't Find Equipment_Improvement!!!!  evolution_Group_Index: " + evolution_Group_Index.ToString() + "   parts: " + parts.ToString() + "   grade: " + grade.ToString());
		Debug.LogError("Can't Find Equipment_Improvement!!!!  evolution_Group_Index: " + evolution_Group_Index.ToString() + "   parts: " + parts.ToString() + "   grade: " + grade.ToString());
		return null;
	}
	#endregion

	#region Box
	/// <summary>
	/// Gets the box by item I.
	/// </summary>
	/// <returns>The box by item I.</returns>
	/// <param name="itemID">Item I.</param>
	public static Box.DataSegment[] GetBoxByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			Box table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Box") as Box;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetBoxByItemID(itemID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<Box.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Gathers all Box rows of every goods entry in the category, in goods order. Returns null
	/// rather than an empty array when nothing is found.
	/// </summary>
	public static Box.DataSegment[] GetBoxByCategoryType(int categoryType)
	{
		List<Box.DataSegment> listRet = new List<Box.DataSegment>();
		Goods.DataSegment[] arrGoods = GetGoodsByCategory(categoryType);
		foreach (Goods.DataSegment goods in arrGoods) {
			Box.DataSegment[] arrBox = GetBoxByItemID(goods.ID);
			if (arrBox != null) {
				listRet.AddRange(arrBox);
			}
		}

		if (listRet.Count > 0) {
			return listRet.ToArray();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Gets the box sum rate.
	/// </summary>
	/// <returns>The box sum rate.</returns>
	/// <param name="itemID">Item I.</param>
	public static float	GetBoxSumRate(long itemID)
	{
		float rate = 0.0f;
		Box.DataSegment[] data = GetBoxByItemID(itemID);
		for (int ind = 0; data != null && ind < data.Length; ind ++) {
			rate += data[ind].Rate;
		}
		return rate;
	}

	/// <summary>
	/// Gets the box rate.
	/// </summary>
	/// <returns>The box rate.</returns>
	/// <param name="itemID">Item I.</param>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	public static float	GetBoxRate(long itemID, int type, long value)
	{
		float rate = 0.0f;
		Box.DataSegment[] data = GetBoxByItemID(itemID);
		for (int ind = 0; data != null && ind < data.Length; ind ++) {
			if (data[ind].Type == type && data[ind].Value == value) {
				rate += data[ind].Rate;
			}
		}
		return rate;
	}
	#endregion Box
	#region ShopBox
	public static ShopBox.DataSegment[] GetShopBoxByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			ShopBox table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ShopBox") as ShopBox;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetShopBoxByItemID(itemID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<ShopBox.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Same gathering as GetBoxByCategoryType, applied to the ShopBox sheet.
	/// </summary>
	public static ShopBox.DataSegment[] GetShopBoxByCategoryType(int categoryType)
	{
		List<ShopBox.DataSegment> listRet = new List<ShopBox.DataSegment>();
		Goods.DataSegment[] arrGoods = GetGoodsByCategory(categoryType);
		foreach (Goods.DataSegment goods in arrGoods) {
			ShopBox.DataSegment[] arrBox = GetShopBoxByItemID(goods.ID);
			if (arrBox != null) {
				listRet.AddRange(arrBox);
			}
		}
		
		if (listRet.Count > 0) {
			return listRet.ToArray();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Two-step lookup: each goods ID is mapped to its BoxInBox rows, and each row's BoxID is
	/// mapped to ShopBox rows. Goods without BoxInBox rows are skipped. Returns null when nothing
	/// is collected.
	/// </summary>
	public static ShopBox.DataSegment[] GetShopBoxInBoxInBoxInGoodsByCategory(int categoryType) // 재화가 Box라면 Box 속의 Box에서 ShopBox를 찾아서 리턴해준다
	{
		List<ShopBox.DataSegment> listRet = new List<ShopBox.DataSegment>();
		Goods.DataSegment[] arrGoods = GetGoodsByCategory(categoryType);		
		foreach (Goods.DataSegment goods in arrGoods) {
			BoxInBox.DataSegment[] arrBoxInBox = GetBoxInBoxByItemID(goods.ID);
			if (arrBoxInBox == null) {
				continue;
			}
			foreach (BoxInBox.DataSegment boxInBox in arrBoxInBox) {
				ShopBox.DataSegment[] arrBox = GetShopBoxByItemID(boxInBox.BoxID);
				if (arrBox != null) {
					listRet.AddRange(arrBox);
				}
			}
		}
		
		if (listRet.Count > 0) {
			return listRet.ToArray();
		} else {
			return null;
		}
	}
	#endregion
	#region BoxInBox
	public static BoxInBox.DataSegment[] GetBoxInBoxByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			BoxInBox table = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "BoxInBox") as BoxInBox;
			if (table == null) {
				return null;
			}
			ResultDataChunk chunk = table.GetBoxInBoxByItemID(itemID);
			if (chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<BoxInBox.DataSegment>();
			}
		}
		return null;
	}
	#endregion
	#region JewelTranscendence
	/// <summary>
	/// Returns -1 when the sheet or the transcendence row is missing, so -1 means unknown rather
	/// than zero shine.
	/// </summary>
	public static int GetJewelTranscendenceNeedShineCount(int SuperGrade)
	{
		if(GameManager.instance.LDRepository.kRepository != null)
		{
			JewelTranscendence table = GameManager.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Jewel, "JewelTranscendence") as JewelTranscendence;
			if(table == null){
				return -1;
			}
			ResultDataChunk chunk = table.GetJewelTranscendenceByIndex(SuperGrade);
			if(chunk != null && chunk.GetDataUnitCount() > 0)
			{
				// Only the first row for this super grade is read.
				return chunk.GetDataUnitsToArrayByType<JewelTranscendence.DataSegment>()[0].NeedShine;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same lookup as the shine count, reading the account level, with -1 again meaning not found.
	/// </summary>
	public static int GetJewelTranscendenceNeedAccountLevel(int SuperGrade)
	{
		if(GameManager.instance.LDRepository.kRepository != null)
		{
			JewelTranscendence table = GameManager.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Jewel, "JewelTranscendence") as JewelTranscendence;
			if(table == null){
				return -1;
			}
			ResultDataChunk chunk = table.GetJewelTranscendenceByIndex(SuperGrade);
			if(chunk != null && chunk.GetDataUnitCount() > 0)
			{
				return chunk.GetDataUnitsToArrayByType<JewelTranscendence.DataSegment>()[0].NeedAccountLevel;
			}
		}
		return -1;	
	}
	#endregion
	#region JewelStatus
	/// <summary>
	/// A jewel counts as shining only when IsShine is exactly 1. Any other value, or a missing row,
	/// gives false.
	/// </summary>
	public static bool IsShineJewel(long jewelIdx)
	{
		RowDataContainer.JewelStatus.DataSegment data = GetJewelStatusByIndex(jewelIdx);
		if(data == null){
			return false;
		}
		return (data.IsShine == 1);
	}
	#endregion
}
