/*
 * Decides from the player's network data and the static tables whether stages can be entered,
 * cleared or skipped, and whether characters and their six equipment parts can evolve, level up or
 * show new labels. The stage checks scan the dungeon dictionary from NetdataManager and consider
 * only dungeons that have a table row of type NORMAL. The equipment checks read an
 * Equipment_Improvement row by character group, part and grade, then weigh its Material map
 * against owned counts. AddNeedMaterialEvolDic expands any shortfall recursively through
 * Materials_Improvement recipes into a per-item ledger, which the evolution, price and label
 * methods then read. GetEquipmentAllEvolutionPartsList fills a list kept on Util and returns that
 * same list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public partial class Util
{
	/// <summary>
	/// A stage is enterable when its order is within its dungeon's recorded stages, or is exactly
	/// one past them while the dungeon is not yet full. Otherwise, order 1 of the dungeon right
	/// after the highest recorded normal dungeon opens once that dungeon is full. Example: 4 of 10
	/// stages recorded, so order 5 is true and order 6 is false.
	/// </summary>
	public static bool EnterAbleNormalStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		if(stageData == null)
		{
			return false;
		}
		
		// -1 means no recorded normal dungeon was seen, which sends the method to the first-stage
		// rule below.
		long maxDungeonId = -1;
		
		foreach(WELVAVEX.Dungeon dungeon in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
		{
			RowDataContainer.DungeonInfo.DataSegment dungeonDs = TableManager.GetDungeonInfoByDungeonID(dungeon.dgIdx);
			
			if(dungeonDs == null)
			{
				continue;
			}
			
			if(dungeonDs.Type != (int)DUNGEON_TYPE.NORMAL)
			{
				continue;
			}
			
			if(maxDungeonId < dungeonDs.DungeonID)
			{
				maxDungeonId = dungeonDs.DungeonID;
			}
			
			if(stageData.DungeonID == dungeon.dgIdx)
			{
				if(stageData.StageOrder <= dungeon.stages.Count)
				{
					return true;
				}
				else if(dungeon.stages.Count != Util.MaxStageCount(stageData.DungeonID) && dungeon.stages.Count + 1 == stageData.StageOrder)
				{
					return true;
				}
			}
		}
		
		if(maxDungeonId == -1)
		{
			if(stageData.DungeonID == 1 && stageData.StageOrder == 1)
			{
				return true;
			}
		}
		else if(maxDungeonId + 1 == stageData.DungeonID && Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(maxDungeonId).stages.Count == Util.MaxStageCount(maxDungeonId) && stageData.StageOrder == 1)
		{
			return true;
		}
		else
		{
			return false;
		}
		
		// Reached only when no normal dungeon is recorded and the stage is not dungeon 1, order 1.
		return false;
	}
	
	public static bool ClearStageCheck(RowDataContainer.StageInfo.DataSegment stageData, int attribute)
	{
		// Tower progress is a clear index per dungeon, so this compares StageID values directly
		// rather than stage order.
		Dictionary<long, WELVAVEX.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
		
		if(towerDic.ContainsKey(stageData.DungeonID) && towerDic[stageData.DungeonID].clearIdx >= stageData.StageID)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True only when the stage's dungeon is a recorded NORMAL dungeon and its StageOrder is at
	/// most the number of recorded stages. Stages of other dungeon types always give false here.
	/// </summary>
	public static bool ClearStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		long maxDungeonId = -1;

		foreach(WELVAVEX.Dungeon dungeon in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
		{
			RowDataContainer.DungeonInfo.DataSegment dungeonDs = TableManager.GetDungeonInfoByDungeonID(dungeon.dgIdx);

			if(dungeonDs == null)
			{
				continue;
			}

			if(dungeonDs.Type != (int)DUNGEON_TYPE.NORMAL)
			{
				continue;
			}

			if(maxDungeonId < dungeonDs.DungeonID)
			{
				maxDungeonId = dungeonDs.DungeonID;
			}

			if(stageData.DungeonID == dungeon.dgIdx)
			{
				if(stageData.StageOrder <= dungeon.stages.Count)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	public static bool AbleSkipStageCheck(RowDataContainer.StageInfo.DataSegment stageData)
	{
		// The dungeon row must exist, since its Type is read with no null check.
		RowDataContainer.DungeonInfo.DataSegment dungeonDs = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
		
		switch (dungeonDs.Type)
		{
		case (int)DUNGEON_TYPE.TOWER:
			Dictionary<long, WELVAVEX.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
			// Tower skip needs a per-stage record with exactly 3 stars, looked up by StageID.
			if (towerDic.ContainsKey (stageData.DungeonID) && towerDic [stageData.DungeonID].stages.ContainsKey (stageData.StageID) && towerDic [stageData.DungeonID].stages [stageData.StageID].stars == 3) {
				return true;
			}
			return false;
		case (int)DUNGEON_TYPE.SELECT_DUNGEON:
			// Weekly select dungeons keep star counts on the server data, so only a count of
			// exactly 3 allows a skip.
			int stageCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyStageStarCount(stageData.DungeonID, stageData.StageID);
			if (stageCount == 3) {
				return true;
			}
			return false;
		case (int)DUNGEON_TYPE.ORIENTATIONAL_PATTLE:
			// This record is keyed by the StageID as a string, not as a number.
			if (Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages.ContainsKey (stageData.StageID.ToString ()) && Singleton<GameManager>.instance.NetdataManager.GetAccount ().stDungeons.stages [stageData.StageID.ToString ()].stars == 3) {
				return true;
			}
			return false;
		case (int)DUNGEON_TYPE.CLAN:
			WELVAVEX.EFClanDungeonDetail.Ack detailAck = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();
			// Clan skip needs only a score entry keyed by this account's UID string, whatever the
			// score.
			if (detailAck.scores.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString())) {
				return true;
			}
			return false;
		default:
			
			// Normal dungeons: the stages list is indexed by order minus one. Example: order 3
			// reads stages[2], and only 3 stars there allow a skip.
			long maxDungeonId = -1;
			
			foreach(WELVAVEX.Dungeon dungeon in Singleton<GameManager>.instance.NetdataManager.GetDungeon().Values)
			{
				RowDataContainer.DungeonInfo.DataSegment dungeonDsTmp = TableManager.GetDungeonInfoByDungeonID(dungeon.dgIdx);
				
				if(dungeonDsTmp == null)
				{
					continue;
				}
				
				if(dungeonDsTmp.Type != (int)DUNGEON_TYPE.NORMAL)
				{
					continue;
				}
				
				if(maxDungeonId < dungeonDsTmp.DungeonID)
				{
					maxDungeonId = dungeonDsTmp.DungeonID;
				}
				
				if(stageData.DungeonID == dungeon.dgIdx)
				{
					if(stageData.StageOrder <= dungeon.stages.Count && dungeon.stages[stageData.StageOrder - 1].stars == 3)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Starts from the attributes the table lists for today's server weekday (DayOfWeek as an int,
	/// so Sunday is 0). It then removes attribute i+1 for each TOWER dungeon row i whose Need_Stage
	/// has not been first-cleared. Example: the second tower row is still locked, so attribute 2 is
	/// removed. A Need_Stage of 0 means no requirement, and Remove does nothing when the attribute
	/// is absent.
	/// </summary>
	public static List<int> GetDailyStageAttributeList()
	{
		List<int> attributeList = TableManager.GetDailyStageInAttributeByAvailable_Day(1, (int)Singleton<GameManager>.instance.NetdataManager.GetServerTime().DayOfWeek);
		
		List<RowDataContainer.DungeonInfo.DataSegment> DailyStageDungeonInfoList = new List<RowDataContainer.DungeonInfo.DataSegment>();
		DailyStageDungeonInfoList.AddRange(TableManager.GetDungeonInfoByType((int)DUNGEON_TYPE.TOWER));
		
		for(int i = 0; i < DailyStageDungeonInfoList.Count; i++)
		{
			int index = i;
			
			if(DailyStageDungeonInfoList[i].Need_Stage != 0 && Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(DailyStageDungeonInfoList[i].Need_Stage) == false)
			{
				attributeList.Remove((int)(index + 1));
			}
		}
		
		return attributeList;
	}
	
	public static bool CharavcterEvolutionAbleAbleCheack(WELVAVEX.Character charInfo)
	{
		// The next grade must exist in the evolution table. The property built below for that
		// grade, with the current costume, must have a nonzero Evolution_Group_Index.
		if(TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1) == null)
		{
			return false;
		}
		
		LDCharacterProperty property = new LDCharacterProperty(charInfo.charGrp, charInfo.grade + 1, charInfo.costume.id);
		if(property.Evolution_Group_Index == 0)
		{
			return false;
		}
		
		// Example: the next grade needs 50 soul stones. Holding 60 gives true and holding 49 gives
		// false.
		if(charInfo.soulStone >= TableManager.GetEvolution_GradeByGrade(charInfo.grade + 1).EvolSoulStone)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Gates come first: the item advance count must reach the grade, the character must be owned
	/// with a grade above 0, and its level must meet the row's CharLevel. With isCheckChild false,
	/// each material is compared with stock directly. With true, shortfalls may be covered by
	/// crafting from owned sub-materials.
	/// </summary>
	public static bool EquipmentEvolutionAbleCheack(int charGrp, int partsCategory, int grade, int level, bool isCheckChild = false)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charGrp) < grade)
		{
			return false;
		}
		
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		// The row is used without a null check, so one must exist for this group, part and grade.
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).level < equipmentImprovement.CharLevel)
		{
			return false;
		}

		if(isCheckChild == false)
		{
			foreach(long itemListID in equipmentImprovement.Material.Keys)
			{
				int needCount = equipmentImprovement.Material[itemListID];
				WELVAVEX.Item materialData = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListID);
				int ownmaterialCount = (materialData != null ? materialData.count : 0);

				if(ownmaterialCount < needCount)
				{
					return false;
				}
			}
		}
		else
		{
			// One ledger holds every material of the row, so a sub-material needed by several
			// recipes is counted once against stock in total.
			Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();

			foreach(long itemListID in equipmentImprovement.Material.Keys)
			{
				int needCount = equipmentImprovement.Material[itemListID];

				Util.AddNeedMaterialEvolDic(MaterialEvolDic, itemListID, needCount);
			}

			foreach(long itemListID in MaterialEvolDic.Keys)
			{
				int ownmaterialCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListID);

				// For items with a recipe, the ledger never lets useCount exceed stock, because
				// the rest goes to needEvolCount. A failure here therefore comes from an item that
				// has no recipe. Example: 5 needed of a base item, 3 owned, gives false.
				if(MaterialEvolDic[itemListID].useCount > ownmaterialCount)
				{
					return false;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Two passes. The first keeps parts 1 to 6 that pass the child-crafting evolution check on
	/// their own. The second drops parts below NeedUpgradeValue, then hands out materials greedily
	/// in part order, so a later part only sees stock that earlier kept parts left. The same list
	/// object is returned on each call and is cleared by the next one.
	/// </summary>
	public static List<int> GetEquipmentAllEvolutionPartsList(int charGrp)
	{
		EvolAblePartList.Clear();

		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return EvolAblePartList;
		}
		
		for(int i = 1; i <= 6; i++)
		{
			WELVAVEX.Character.Equip myEquipmentInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charGrp, i);

			if(Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charGrp) >= myEquipmentInfo.grade && Util.EquipmentEvolutionAbleCheack(charGrp, i, myEquipmentInfo.grade, myEquipmentInfo.level, true))
			{
				EvolAblePartList.Add(i);
			}
		}

		if(EvolAblePartList.Count == 0)
		{
			return EvolAblePartList;
		}
		
		Dictionary<long, int> useMaterialList = new Dictionary<long, int>();

		for(int p = 0; p < EvolAblePartList.Count; p++)
		{
			WELVAVEX.Character.Equip myEquipmentInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charGrp, EvolAblePartList[p]);

			RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, EvolAblePartList[p], myEquipmentInfo.grade);

			if(myEquipmentInfo.level < equipmentImprovement.NeedUpgradeValue)
			{
				// The index goes back after RemoveAt so the element that shifted into p is still
				// checked.
				EvolAblePartList.RemoveAt(p);
				p--;

				continue;
			}

			Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();

			foreach(long itemListID in equipmentImprovement.Material.Keys)
			{
				int needCount = equipmentImprovement.Material[itemListID];

				Util.AddNeedMaterialEvolDic(MaterialEvolDic, itemListID, needCount);
			}

			bool evolEnableable = true;

			foreach(long itemListID in MaterialEvolDic.Keys)
			{
				int ownmaterialCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListID);

				// Subtracts what earlier accepted parts already claimed. Example: 10 owned, 6
				// claimed, this part uses 5, so only 4 remain and the part is dropped.
				if(useMaterialList.ContainsKey(itemListID))
				{
					ownmaterialCount -= useMaterialList[itemListID];
				}

				if(MaterialEvolDic[itemListID].useCount > ownmaterialCount)
				{
					evolEnableable = false;
				}
			}

			// Only accepted parts add their usage to the running totals, so a rejected part holds
			// back nothing from the parts after it.
			if(evolEnableable)
			{
				foreach(MaterialItem materialItem in MaterialEvolDic.Values)
				{
					if(useMaterialList.ContainsKey(materialItem.materialItemID))
					{
						useMaterialList[materialItem.materialItemID] += materialItem.useCount;
					}
					else
					{
						useMaterialList.Add(materialItem.materialItemID, materialItem.useCount);
					}
				}
			}
			else
			{
				EvolAblePartList.RemoveAt(p);
				p--;
			}
		}

		return EvolAblePartList;
	}
	
	/// <summary>
	/// True when the part can level up. Otherwise true when some material is short, the shortfall
	/// cannot be crafted from child stock, IsSearchAbleByChilds holds for it, and the part's level
	/// has reached NeedUpgradeValue. A character that is not owned, or has grade 0, gives false.
	/// </summary>
	public static bool CheckSubNewLabel(int charGrp, int partsCategory, int grade, int level)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		if(EquipmentLevelUpAbleCheack(charGrp, partsCategory, grade, level))
		{
			return true;
		}
		
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		foreach(long itemListID in equipmentImprovement.Material.Keys)
		{
			int needCount = equipmentImprovement.Material[itemListID];
			WELVAVEX.Item materialData = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListID);
			int ownmaterialCount = (materialData != null ? materialData.count : 0);
			
			if(ownmaterialCount < needCount && Util.IsAbleMaterialEvolByChilds(itemListID, needCount - ownmaterialCount) == false && Util.IsSearchAbleByChilds(itemListID) && Util.CheckUpgradeNeedLevel(charGrp, partsCategory, grade, level))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Lists each material short for this evolution with its shortfall. Example: 4 needed and 1
	/// owned gives an entry of 3. When the direct children cannot cover those crafts, the deeper
	/// shortfalls are appended first, so each branch lists sub-materials before their parent.
	/// </summary>
	public static List<MaterialNeedCount> GetEquipmentFastEvolMaterialList(int charGrp, int partsCategory, int grade)
	{
		List<MaterialNeedCount> FastEvolMaterialList = new List<MaterialNeedCount>();

		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);

		foreach(long itemListID in equipmentImprovement.Material.Keys)
		{
			int needCount = equipmentImprovement.Material[itemListID];
			WELVAVEX.Item materialData = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListID);
			int ownMaterialCount = (materialData != null ? materialData.count : 0);

			if(ownMaterialCount < needCount)
			{
				if(Util.IsAbleMaterialEvolByOnce(itemListID, needCount - ownMaterialCount))
				{
					MaterialNeedCount mateiral = new MaterialNeedCount();
					mateiral.materialItemID = itemListID;
					mateiral.needCount = needCount - ownMaterialCount;
					FastEvolMaterialList.Add(mateiral);
				}
				else
				{
					SetFastEvolMaterialList(FastEvolMaterialList, itemListID, needCount - ownMaterialCount);

					MaterialNeedCount material = new MaterialNeedCount();
					material.materialItemID = itemListID;
					material.needCount = needCount - ownMaterialCount;
					FastEvolMaterialList.Add(material);
				}
			}
		}

		return FastEvolMaterialList;
	}
	
	public static void SetFastEvolMaterialList(List<MaterialNeedCount> FastEvolMaterialList, long itemListID, int needCount)
	{
		// Items with no recipe add nothing, which ends the recursion.
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		
		if(materialsImprovement == null)
		{
			return;
		}

		foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
		{
			int needCountTmp = materialsImprovement.Material[matarial_ItemListID];
			
			WELVAVEX.Item materialData = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(matarial_ItemListID);
			int matarialCount = (materialData != null ? materialData.count : 0);
			
			// Each child requirement is per craft multiplied by the number of crafts. Example: 2
			// per craft times 3 crafts is 6, and with 4 owned the shortfall is 2. Repeated items
			// are appended as separate entries rather than merged.
			if(matarialCount < needCountTmp * needCount)
			{
				if(Util.IsAbleMaterialEvolByOnce(matarial_ItemListID, needCountTmp * needCount - matarialCount))
				{
					MaterialNeedCount mateiral = new MaterialNeedCount();
					mateiral.materialItemID = matarial_ItemListID;
					mateiral.needCount = needCountTmp * needCount - matarialCount;
					FastEvolMaterialList.Add(mateiral);
					
				}
				else
				{
					SetFastEvolMaterialList(FastEvolMaterialList, matarial_ItemListID, needCountTmp * needCount - matarialCount);

					MaterialNeedCount material = new MaterialNeedCount();
					material.materialItemID = matarial_ItemListID;
					material.needCount = needCountTmp * needCount - matarialCount;
					FastEvolMaterialList.Add(material);
				}
			}
		}
	}
	
	/// <summary>
	/// Sums the crafting gold for evolving this part. It expands the row's materials into one
	/// ledger and adds Gold times needEvolCount for each crafted item. Example: 3 crafts at 100
	/// gold adds 300.
	/// </summary>
	public static int GetGoldEquipmentEvolutionByChilds(int charGrp, int partsCategory, int grade, int level)
	{
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();
		
		foreach(long itemListID in equipmentImprovement.Material.Keys)
		{
			int needCount = equipmentImprovement.Material[itemListID];
			
			Util.AddNeedMaterialEvolDic(MaterialEvolDic, itemListID, needCount);
		}

		int price = 0;
		
		foreach(long itemListID in MaterialEvolDic.Keys)
		{
			// needEvolCount grows only in the recipe branch of AddNeedMaterialEvolDic, so a recipe
			// row exists for any item passing this test.
			if(MaterialEvolDic[itemListID].needEvolCount > 0)
			{
				RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
				price += materialsImprovement.Gold * MaterialEvolDic[itemListID].needEvolCount;
			}
		}
		
		return price;
	}
	
	/// <summary>
	/// Records in the ledger how needCount of an item is met. Items with no recipe add the full
	/// need to useCount even past stock, so callers compare it with stock. Items with a recipe take
	/// what stock is left and record the rest as crafts, then recurse into their children. The
	/// recipe table must have no cycles, or this recursion does not end.
	/// </summary>
	public static void AddNeedMaterialEvolDic(Dictionary<long, MaterialItem> MaterialEvolDic, long itemListID, int needCount)
	{
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		
		if(materialsImprovement == null)
		{
			if(MaterialEvolDic.ContainsKey(itemListID))
			{
				MaterialEvolDic[itemListID].useCount += needCount;
			}
			else
			{
				MaterialItem materialItem = new MaterialItem();
				materialItem.materialItemID = itemListID;
				materialItem.useCount = needCount;
				
				MaterialEvolDic.Add(itemListID, materialItem);
			}
			
			return;
		}
		
		MaterialItem materialData = null;
		
		if(MaterialEvolDic.ContainsKey(itemListID))
		{
			materialData = MaterialEvolDic[itemListID];
		}
		else
		{
			materialData = new MaterialItem();
			materialData.materialItemID = itemListID;
			
			MaterialEvolDic.Add(itemListID, materialData);
		}
		
		int myCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListID);
		
		// The shortfall counts what earlier calls already took from stock. Example: 5 owned, 2
		// already used, 6 needed gives 6+2-5=3, so useCount rises by 3 to 5, needEvolCount rises
		// by 3, and each child is requested at 3 times its per-craft amount.
		int materialrestCount = needCount + materialData.useCount - myCount;
		
		if(materialrestCount > 0)
		{
			// needCount minus materialrestCount is exactly the stock still free, so useCount for a
			// recipe item ends at or below the owned count.
			materialData.useCount += (needCount - materialrestCount);
			materialData.needEvolCount += materialrestCount;
			
			foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
			{
				int itemSubCount = materialsImprovement.Material[matarial_ItemListID];
				
				Util.AddNeedMaterialEvolDic(MaterialEvolDic, matarial_ItemListID, itemSubCount * materialrestCount);
			}
		}
		else
		{
			materialData.useCount += needCount;
		}
	}

	/// <summary>
	/// True when needCount crafts of the item can be built from current stock at any depth of
	/// crafting. False when the item has no recipe. Each child is scaled by needCount into a fresh
	/// ledger, and every ledger entry must fit in stock.
	/// </summary>
	public static bool IsAbleMaterialEvolByChilds(long itemListID, int needCount)
	{
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);

		if(materialsImprovement == null)
		{
			return false;
		}

		Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();

		foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
		{
			int itemSubCount = materialsImprovement.Material[matarial_ItemListID];
			
			Util.AddNeedMaterialEvolDic(MaterialEvolDic, matarial_ItemListID, itemSubCount * needCount);
		}
		
		foreach(long itemListIDTmp in MaterialEvolDic.Keys)
		{
			int ownmaterialCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListIDTmp);

			if(MaterialEvolDic[itemListIDTmp].useCount > ownmaterialCount)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Starts from the row's NeedGold and returns 0 when no row exists. Materials with ID 0 are
	/// skipped. For each short material that has a recipe, its shortfall crafts are expanded, and
	/// each ledger item used beyond stock adds the outer material's Gold times that excess.
	/// </summary>
	public static int GetEquipmentEvolutionPrice(int groupIndex, int parts, int grade)
	{
		int price = 0;

		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(groupIndex, parts, grade);
		
		if(equipmentImprovement == null)
		{
			return price;
		}

		price += equipmentImprovement.NeedGold;

		foreach(long itemListID in equipmentImprovement.Material.Keys)
		{
			if(itemListID == 0)
			{
				continue;
			}

			int needCount = equipmentImprovement.Material[itemListID];
			WELVAVEX.Item materialData = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListID);
			int ownmaterialCount = (materialData != null ? materialData.count : 0);
			
			if(needCount > ownmaterialCount)
			{
				RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);

				if(materialsImprovement == null)
				{
					continue;
				}

				Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();

				foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
				{
					int itemSubCount = materialsImprovement.Material[matarial_ItemListID];

					Util.AddNeedMaterialEvolDic(MaterialEvolDic, matarial_ItemListID, itemSubCount * (needCount - ownmaterialCount));
				}

				foreach(long itemListIDTmp in MaterialEvolDic.Keys)
				{
					int ownItemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListIDTmp);

					if(MaterialEvolDic[itemListIDTmp].useCount > ownItemCount)
					{
						RowDataContainer.Materials_Improvement.DataSegment materialsImprovementTmp = TableManager.GetMaterialsImprovementByParts(itemListID);
						
						// The rate is the Gold of the outer material, itemListID, not of the
						// ledger item. Example: A needs 4 with 1 owned, A's recipe takes 2 B per
						// craft, and 4 B are owned. B's useCount is then 6, so 2 times A's Gold is
						// added.
						price += materialsImprovementTmp.Gold * (MaterialEvolDic[itemListIDTmp].useCount - ownItemCount);
					}
				}
			}
		}

		return price;
	}

	/// <summary>
	/// The price is one craft's Gold, plus Gold times every child ledger item's excess over stock
	/// once needCount crafts are expanded. An item with no recipe gives 0, and a negative needCount
	/// returns the base Gold alone. A needCount of 0 expands to zero use, so only the base Gold is
	/// returned.
	/// </summary>
	public static int GetItemMakePrice(long itemListID, int needCount)
	{
		int price = 0;
		
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);

		if(materialsImprovement == null)
		{
			return price;
		}

		price += materialsImprovement.Gold;

		if(needCount < 0)
		{
			return price;
		}

		Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();
		
		foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
		{
			int itemSubCount = materialsImprovement.Material[matarial_ItemListID];
			
			Util.AddNeedMaterialEvolDic(MaterialEvolDic, matarial_ItemListID, itemSubCount * needCount);
		}
		
		foreach(long itemListIDTmp in MaterialEvolDic.Keys)
		{
			int ownItemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListIDTmp);
			
			if(MaterialEvolDic[itemListIDTmp].useCount > ownItemCount)
			{
				RowDataContainer.Materials_Improvement.DataSegment materialsImprovementTmp = TableManager.GetMaterialsImprovementByParts(itemListID);

				price += materialsImprovementTmp.Gold * (MaterialEvolDic[itemListIDTmp].useCount - ownItemCount);
			}
		}
		
		return price;
	}
	
	/// <summary>
	/// Checks needCount crafts' worth of direct children against stock, with no deeper crafting.
	/// </summary>
	public static bool IsAbleMaterialEvolByOnce(long itemListID, int needCount)
	{
		// Each child is checked on its own against stock. Example: 2 per craft for 3 crafts needs
		// 6, and owning 5 gives false. When a recipe exists, a needCount of 0 passes.
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		
		if(materialsImprovement == null)
		{
			return false;
		}
		
		foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
		{
			int subItemCount = materialsImprovement.Material[matarial_ItemListID];
			int myItemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(matarial_ItemListID);
			
			if(subItemCount * needCount > myItemCount)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Collects the distinct item IDs of the whole recipe tree into the caller's list. Each child
	/// is added and then expanded, and an item with no recipe adds itself, so a root with no recipe
	/// yields just the root. Contains keeps out duplicates. The recipe table must have no cycles
	/// for the recursion to end.
	/// </summary>
	public static void GetMaterialList(List<long> MaterialItemList, long itemListID)
	{
		RowDataContainer.Materials_Improvement.DataSegment materialsImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);

		if(materialsImprovement == null)
		{
			if(MaterialItemList.Contains(itemListID) == false)
			{
				MaterialItemList.Add(itemListID);
			}

			return;
		}

		foreach(long matarial_ItemListID in materialsImprovement.Material.Keys)
		{
			if(MaterialItemList.Contains(matarial_ItemListID) == false)
			{
				MaterialItemList.Add(matarial_ItemListID);
			}

			GetMaterialList(MaterialItemList, matarial_ItemListID);
		}
	}

	/// <summary>
	/// True when the part's level is below both the character's level and the row's
	/// NeedUpgradeValue. Example: character level 30, threshold 25, part level 20 gives true, and
	/// part level 25 gives false.
	/// </summary>
	public static bool EquipmentLevelUpAbleCheack(int charGrp, int partsCategory, int grade, int level)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);

		if(equipmentImprovement == null)
		{
			return false;
		}

		if(level < Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).level && level < equipmentImprovement.NeedUpgradeValue)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True when the part's level has reached the row's NeedUpgradeValue. The row is read with no
	/// null check, so one must exist.
	/// </summary>
	public static bool CheckUpgradeNeedLevel(int charGrp, int partsCategory, int grade, int level)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		if(level >= equipmentImprovement.NeedUpgradeValue)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True when some skill returned for the character's item advance is below its max level and
	/// below the character's level. Skills already at their max are passed over.
	/// </summary>
	public static bool SkillLevelUpAbleCheack(WELVAVEX.Character charInfo)
	{
		RowDataContainer.Char_Skill.DataSegment[] skillData = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance, 1);
		
		foreach(RowDataContainer.Char_Skill.DataSegment skill in skillData)
		{
			int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skill.skill_index);
			int skillMaxLevel = TableManager.GetSkillMaxLevel(skill.skill_index);
			
			if(skillLevel == skillMaxLevel)
			{
				continue;
			}
			
			if(charInfo.level > skillLevel)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// A grade-0 character never gets a label. The checks run in order: equipment advance, skill
	/// point max, character evolution, then each of the six parts that cannot advance one by one,
	/// tested for evolution with child crafting. The items map is keyed by the part number as a
	/// string, and a missing part is tested as grade 1, level 1.
	/// </summary>
	public static bool CheckCharacterNewLabel(WELVAVEX.Character charData)
	{
		if(charData.grade == 0)
		{
			return false;
		}
		
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charData.charGrp) == true)
		{
			return true;
		}
		
		if(Util.IsSkillPointMax() == true)
		{
			return true;
		}
		
		if(Util.CharavcterEvolutionAbleAbleCheack(charData) == true)
		{
			return true;
		}

		for(int i = 1; i < 7; i++)
		{
			if(charData.items.ContainsKey(i.ToString()))
			{
				if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(charData.charGrp, i) == false)
				{
					if(Util.EquipmentEvolutionAbleCheack(charData.charGrp, i, charData.items[i.ToString()].grade, charData.items[i.ToString()].level, true))
					{
						return true;
					}
				}
			}
			else
			{
				if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(charData.charGrp, i) == false)
				{
					if(Util.EquipmentEvolutionAbleCheack(charData.charGrp, i, 1, 1, true))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the part-level sub-label check for each of the six parts, using grade 1, level 1 for
	/// parts absent from the items map. A grade-0 character gives false.
	/// </summary>
	public static bool CheckCharacterSubNewLabel(WELVAVEX.Character charData)
	{
		if(charData.grade == 0)
		{
			return false;
		}
		
		for(int i = 1; i < 7; i++)
		{
			if(charData.items.ContainsKey(i.ToString()))
			{
				if(Util.CheckSubNewLabel(charData.charGrp, i, charData.items[i.ToString()].grade, charData.items[i.ToString()].level))
				{
					return true;
				}
			}
			else
			{
				if(Util.CheckSubNewLabel(charData.charGrp, i, 1, 1))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true at the first character, in the list SortCharacterInfo returns for this
	/// position, that has a new label.
	/// </summary>
	public static bool CheckNewLabel(CHARACTER_POSITION postion)
	{
		List<WELVAVEX.Character> charList = SortCharacterInfo(postion, SortOptionType1.AscendingOrder, SortOptionType2.DARK, false, -1);

		foreach(WELVAVEX.Character charInfo in charList)
		{
			if(Util.CheckCharacterNewLabel(charInfo))
			{
				return true;
			}
		}
		
		return false;
	}

	public static bool CheckCollectionNewLabel()
	{
		// Any count above zero from CompleteAchievementCount(3) turns the label on.
		int achenevementCount = 0;
		achenevementCount = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount(3);

		if(achenevementCount > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Passes IsNewJewel through unchanged.
	/// </summary>
	public static bool CheckJewelNewLabel(){
		if (Singleton<GameManager>.instance.NetdataManager.IsNewJewel ()) {
			return true;
		} else {
			return false;
		}
	}
}
