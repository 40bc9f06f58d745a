/*
 * Static lookups over the game's sheet tables, all reached through
 * Singleton<GameManager>.instance.LDRepository.kRepository and fetched by table category and sheet
 * name with GetSheetData. Most single-row getters take the first row of a query chunk and return
 * null when the repository is absent, the sheet is missing or the chunk is empty. The
 * list-building helpers filter those arrays further and usually return empty collections instead.
 * Four static caches are shared state filled on demand: ParameterLimitDic, LoadedStatValues and
 * MonsterParametersDic are loaded whole when empty, and CurrencyDicData gains one entry per
 * successful currency lookup. The reward methods chain GetCharSkills and
 * GetCharSkillsByBelowItemAdvance to find the skills newly gained at the current advance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RowDataContainer;

using WELVAVEX;

public partial class TableManager
{
	#region ParameterLimit
	/// <summary>
	/// Loads the whole limit table only when the dictionary is empty. If loading leaves it empty,
	/// the load is tried again on every call. An unknown name returns null.
	/// </summary>
	public static ParameterLimit.DataSegment GetParameterLimitByParameterName(string ParameterName)
	{
		if(ParameterLimitDic.Count <= 0)
			LoadParameterLimit();
		
		if(ParameterLimitDic.ContainsKey(ParameterName))
			return ParameterLimitDic[ParameterName];
		
		return null;
	}
	
	/// <summary>
	/// Runs in two steps. Six rate-like stats are first reduced by Util.CalcReduceModify, each
	/// under its own limit key. Then any stat that has a limit row is clamped to that row's bounds,
	/// so the bounds apply to the reduced value. Other stats skip the reduction, and a stat with no
	/// row is returned unclamped.
	/// </summary>
	public static float ParameterLimitCheck(TypeConverter.TYPE Parameter, float CheckValue)
	{
		switch(Parameter)
		{
		case TypeConverter.TYPE.ACC_RAT:
			CheckValue = Util.CalcReduceModify("LIMIT_HIT_RAT", CheckValue);
			break;
		case TypeConverter.TYPE.AVD_RAT:
			CheckValue = Util.CalcReduceModify("LIMIT_AVOID_RAT", CheckValue);
			break;
		case TypeConverter.TYPE.CRI_RAT:
			CheckValue = Util.CalcReduceModify("LIMIT_CRI_RAT", CheckValue);
			break;
		case TypeConverter.TYPE.CRI_AVOID:
			CheckValue = Util.CalcReduceModify("LIMIT_CRI_DEF_RAT", CheckValue);
			break;
		case TypeConverter.TYPE.ATKSPD:
			CheckValue = Util.CalcReduceModify("LIMIT_ATK_SPEED", CheckValue);
			break;
		case TypeConverter.TYPE.COOLTIME_RATE:
			CheckValue = Util.CalcReduceModify("LIMIT_SKILL_COOLTIME", CheckValue);
			break;
		}
		
		// The row is looked up by the enum member's own name, so ATKSPD is found under the key
		// "ATKSPD". Renaming an enum member therefore breaks its link to the table row.
		ParameterLimit.DataSegment Limit = GetParameterLimitByParameterName(Parameter.ToString());
		if(Limit != null)
		{
			// With Parameter_Min 0 and Parameter_Max 100, a value of 130 becomes 100 and -5
			// becomes 0.
			CheckValue = Mathf.Clamp(CheckValue, Limit.Parameter_Min, Limit.Parameter_Max);
		}
		
		return CheckValue;
	}
	
	#endregion
	
	#region Tip
	
	/// <summary>
	/// Returns every tip row for the given type, 0 by default. It returns null rather than an empty
	/// array when the repository, the sheet or the matching rows are missing.
	/// </summary>
	public static Tip.DataSegment[] GetTipByType(int iType = 0)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Tip pTip = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "Tip") as Tip;
            if (pTip == null) return null;
            ResultDataChunk pResChunk = pTip.GetTipByType(iType);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                Tip.DataSegment[] tipsegment = pResChunk.GetDataUnitsToArrayByType<Tip.DataSegment>();
				
				return tipsegment;
			}
		}
		return null;
	}
	
	#endregion
	
	#region Loading
	
	/// <summary>
	/// Returns the whole Loading sheet with no filtering. It gives null only when the repository or
	/// the sheet is absent.
	/// </summary>
	public static Loading.DataSegment[] GetLoadings()
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Loading pLoadings = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "Loading") as Loading;
            if (pLoadings == null) return null;
			
            return pLoadings.GetDataUnitsToArrayByType<Loading.DataSegment>();
		}
		return null;
	}
	
	#endregion
	
	#region Currency_Charge
	
	/// <summary>
	/// Serves repeat lookups from CurrencyDicData, but the cache is read only while the repository
	/// exists. Only hits are cached, so an unknown id queries the sheet again on every call. Only
	/// the first matching row is stored.
	/// </summary>
	public static Currency_Charge.DataSegment GetCurrencyChargeByCurrencyID(int CurrencyID)
	{
		// The sheet is fetched before the cache is checked, so this step runs even when the cached
		// entry is used.
		Currency_Charge _Charge = Singleton<GameManager>.instance.LDRepository.kRepository != null ? Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "Currency_Charge") as Currency_Charge : null;
		
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
			if(CurrencyDicData.ContainsKey(CurrencyID))
                return CurrencyDicData[CurrencyID];

            if (_Charge == null) return null;
			
			ResultDataChunk pResChunk = _Charge.GetCurrencyChargeByCurrencyID(CurrencyID);
			if(pResChunk == null) return null;
			
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
				// The ContainsKey check above means the key is absent here, so Add does not meet
				// an existing entry.
				CurrencyDicData.Add(CurrencyID, pResChunk.GetDataUnit(0) as Currency_Charge.DataSegment);
                return pResChunk.GetDataUnit(0) as Currency_Charge.DataSegment;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same result as GetCurrencyChargeByCurrencyID, with the currency type used as the currency
	/// id.
	/// </summary>
	public static Currency_Charge.DataSegment GetCurrencyInfo(int currencyType)
	{
		return GetCurrencyChargeByCurrencyID(currencyType);
	}
	
	#endregion
	
	#region LinkInfo
	
	/// <summary>
	/// Unlike the other lookups here, LinkInfo is read from the Table_GameData category. Rows keep
	/// the order of the query result, and null is returned when nothing matches.
	/// </summary>
	public static LinkInfo.DataSegment[] GetLinkInfosByStageID(long StageID)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            LinkInfo pLInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "LinkInfo") as LinkInfo;
            if (pLInfo == null) return null;
            ResultDataChunk pResChunk = pLInfo.GetLinkInfoByStageID(StageID);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                LinkInfo.DataSegment[] linkInfoDatas = pResChunk.GetDataUnitsToArrayByType<LinkInfo.DataSegment>();
				return linkInfoDatas;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first row, in query order, whose Monster_Rank equals the grade, or null if the
	/// stage has none.
	/// </summary>
	public static LinkInfo.DataSegment GetLinkInfosByStageID_MonsterGrade(long StageID, int Monster_Grade)
	{
		LinkInfo.DataSegment[] linkInfoDatas = GetLinkInfosByStageID(StageID);
		if(linkInfoDatas != null)
		{
			for(int i = 0; i < linkInfoDatas.Length; i++)
			{
				if(linkInfoDatas[i].Monster_Rank == Monster_Grade)
				{
					return linkInfoDatas[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Never returns null; a stage with no rows gives an empty array. Rows are deduplicated on the
	/// triple MonsterGroupID, Monster_Rank and MonsterLevel, and the first occurrence is kept. The
	/// survivors are then ordered by CompareOfLinkInfo.
	/// </summary>
	public static LinkInfo.DataSegment[] GetLikInfosByStageID_AppearInfo(long StageID)
	{
		LinkInfo.DataSegment[] linkInfoDatas = GetLinkInfosByStageID(StageID);
		if(linkInfoDatas == null) return new LinkInfo.DataSegment[0];
		List<LinkInfo.DataSegment> sortedInfo = new List<LinkInfo.DataSegment>();
		for(int i = 0; i < linkInfoDatas.Length; i++)
		{
			// This is a linear scan of the rows kept so far, so the whole pass grows with the
			// square of the row count.
			bool isHave = false;
			for(int j = 0; j < sortedInfo.Count; j++)
			{
				if(sortedInfo[j].MonsterGroupID == linkInfoDatas[i].MonsterGroupID // 중복 방지
					&& sortedInfo[j].Monster_Rank == linkInfoDatas[i].Monster_Rank
					&& sortedInfo[j].MonsterLevel == linkInfoDatas[i].MonsterLevel)
				{
					isHave = true;
					break;
				}
			}
			if(isHave == false)
				sortedInfo.Add(linkInfoDatas[i]);
		}
		
		sortedInfo.Sort(new CompareOfLinkInfo());
		
		return sortedInfo.ToArray();
	}
	
	/// <summary>
	/// Collects the distinct MonsterGroupID values in first-seen order. It never returns null, and
	/// the list is empty when the stage has no rows.
	/// </summary>
	public static List<long> GetLinkInfoInMonsterIDBystageID(long StageID)
	{
		List<long> monsterIDsInStageID = new List<long>();
		
		LinkInfo.DataSegment[] monsterInfos = GetLinkInfosByStageID(StageID);
		if(monsterInfos != null && monsterInfos.Length > 0 )
		{
			foreach(LinkInfo.DataSegment monster in monsterInfos)
			{
				if(!monsterIDsInStageID.Contains(monster.MonsterGroupID))
				{
					monsterIDsInStageID.Add(monster.MonsterGroupID);
				}
			}
		}
		
		return monsterIDsInStageID;
	}
	
	#endregion
	
	#region CharacterCostume
	
	/// <summary>
	/// Returns the first Char_Type_ID row for the type id, or null.
	/// </summary>
	public static Char_Type_ID.DataSegment GetCharTypeIDByTypeID(int TypeID)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Char_Type_ID pTypeID = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Type_ID") as Char_Type_ID;
            if (pTypeID == null) return null;
            ResultDataChunk pResChunk = pTypeID.GetCharTypeIDByTypeID(TypeID);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnit(0) as Char_Type_ID.DataSegment;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first costume row with this id, or null.
	/// </summary>
	public static CharacterCostume.DataSegment GetCharacterCostumeByCostumeID(int costumeID)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            CharacterCostume pCostume = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "CharacterCostume") as CharacterCostume;
            if (pCostume == null) return null;
            ResultDataChunk pResChunk = pCostume.GetCharacterCostumeByCostumeID(costumeID);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnit(0) as CharacterCostume.DataSegment;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The long id is narrowed to int before the query. The fallback to the group's default costume
	/// is taken when the repository is null or no row matches. A missing sheet returns null before
	/// reaching that fallback.
	/// </summary>
	public static CharacterCostume.DataSegment GetCharacterCostumeByCostumeID(int groupIndex, long costumeID)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            CharacterCostume pCostume = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "CharacterCostume") as CharacterCostume;
            if (pCostume == null) return null;
            ResultDataChunk pResChunk = pCostume.GetCharacterCostumeByCostumeID((int)costumeID);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnit(0) as CharacterCostume.DataSegment;
			}
        }
		// Reaches GetCharacterDefaultCostumeByGroupIndex, which itself yields null when the
		// repository is missing or the group has no Costume_Type 0 row.
		return GetCharacterDefaultCostumeByGroupIndex(groupIndex);
	}
	
	/// <summary>
	/// Returns every costume row of the group, or null when none exist.
	/// </summary>
	public static CharacterCostume.DataSegment[] GetCharacterCostumeByGroupIndex(int groupIndex)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            CharacterCostume pCostume = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "CharacterCostume") as CharacterCostume;
            if (pCostume == null) return null;
            ResultDataChunk pResChunk = pCostume.GetCharacterCostumeByEvolution_Group_Index(groupIndex);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnitsToArrayByType<CharacterCostume.DataSegment>();
			}
		}
		return null;
	}
	
	/// <summary>
	/// The default costume is the first row of the group with Costume_Type 0. Null is returned when
	/// the group has no rows or no such row.
	/// </summary>
	public static CharacterCostume.DataSegment GetCharacterDefaultCostumeByGroupIndex(int groupIndex)
	{
		List<CharacterCostume.DataSegment> costumeDatas = new List<CharacterCostume.DataSegment>();
		CharacterCostume.DataSegment[] charCostumeDatas = GetCharacterCostumeByGroupIndex(groupIndex);
		if(charCostumeDatas == null) return null;
		for(int i = 0; i < charCostumeDatas.Length; ++i)
		{
			if(charCostumeDatas[i].Costume_Type == 0)
				return charCostumeDatas[i];
		}
		return null;
		
	}
	
	/// <summary>
	/// Never returns null; an unknown group or type yields an empty list.
	/// </summary>
	public static List<CharacterCostume.DataSegment> GetCharacterCostumeByGroupIndex_CostumeType(int groupIndex, int costumeType)
	{
		List<CharacterCostume.DataSegment> costumeDatas = new List<CharacterCostume.DataSegment>();
		CharacterCostume.DataSegment[] charCostumeDatas = GetCharacterCostumeByGroupIndex(groupIndex);
		if(charCostumeDatas == null) return costumeDatas;
		for(int i = 0; i < charCostumeDatas.Length; ++i)
		{
			if(charCostumeDatas[i].Costume_Type == costumeType)
				costumeDatas.Add(charCostumeDatas[i]);
		}
		return costumeDatas;
	}
	
	/// <summary>
	/// Returns every costume row of the given Costume_Type across all groups, or null when none
	/// exist.
	/// </summary>
	public static CharacterCostume.DataSegment[] GetCharacterCostumeByCostumeType(int costumeType)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            CharacterCostume pCostume = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "CharacterCostume") as CharacterCostume;
            if (pCostume == null) return null;
            ResultDataChunk pResChunk = pCostume.GetCharacterCostumeByCostume_Type(costumeType);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnitsToArrayByType<CharacterCostume.DataSegment>();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Builds the shop list from costumes of Costume_Type 1. A row with "0" in either sell date is
	/// always listed, so a "0" begin date ignores the end date. Other rows are listed only while
	/// the local time lies inside the sell window, with both ends inclusive.
	/// </summary>
	public static List<CharacterCostume.DataSegment> GetCostumeShopList()
	{
		List<CharacterCostume.DataSegment> costumeDatas = new List<CharacterCostume.DataSegment>();
		CharacterCostume.DataSegment[] charCostumeDatas = GetCharacterCostumeByCostumeType(1);
		if(charCostumeDatas == null) return costumeDatas;
		for(int i = 0; i < charCostumeDatas.Length; ++i)
		{
			if(charCostumeDatas[i].Costume_Sell_BeginDate.Equals("0") || charCostumeDatas[i].Costume_Sell_EndDate.Equals("0"))
			{
				costumeDatas.Add(charCostumeDatas[i]);
			}
			else
			{
				// DateTime.Parse uses the current culture and throws FormatException on a string
				// it cannot read.
				DateTime sellBeginDate = DateTime.Parse(charCostumeDatas[i].Costume_Sell_BeginDate);
				DateTime sellEndDate = DateTime.Parse(charCostumeDatas[i].Costume_Sell_EndDate);
				// GetLocalTime is read separately for each bound, so the two comparisons may use
				// slightly different moments.
				if(sellBeginDate <= Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && sellEndDate >= Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
					costumeDatas.Add(charCostumeDatas[i]);
			}
		}
		return costumeDatas;
	}
	#endregion
	
	#region InGameCharacter
	/// <summary>
	/// Returns the group's Final_Grade, or 0 when the group has no Char_List row.
	/// </summary>
	public static int GetCharMaxGrade(int GroupIndex)
	{
		Char_List.DataSegment charInfo = GetChar_ListByCharGroupIndex(GroupIndex);
		
		if(charInfo != null)
			return charInfo.Final_Grade;
		else
			return 0;
	}
	#endregion
	#region InGameCharacter
	
	/// <summary>
	/// Looks up by Evolution_Group_Index and returns the first matching row, or null.
	/// </summary>
	public static Char_List.DataSegment GetChar_ListByCharGroupIndex(int charGroupIndex)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Char_List pCharList = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_List") as Char_List;
            if (pCharList == null) return null;
            ResultDataChunk pResChunk = pCharList.GetChar_ListByEvolution_Group_Index(charGroupIndex);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnit(0) as Char_List.DataSegment;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns every Char_List row with the given open type, or null when none match.
	/// </summary>
	public static Char_List.DataSegment[] GetChar_ListByOpen(int OpenType)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Char_List pCharList = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_List") as Char_List;
            if (pCharList == null) return null;
            ResultDataChunk pResChunk = pCharList.GetChar_ListByOpen(OpenType);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnitsToArrayByType<Char_List.DataSegment>();
			}
		}
		return null;
	}

	/// <summary>
	/// Prefers an exact grade match. Failing that, it returns the highest grade strictly below the
	/// request. With grades 1, 2, 3 and 5, a request for 4 yields 3 and a request for 9 yields 5. A
	/// request for 0 finds nothing lower and returns null.
	/// </summary>
	public static Evolution_Grade.DataSegment GetEvolution_GradeByGrade(int Grade)
	{
		if(Singleton<GameManager>.instance.LDRepository.kRepository != null)
		{
			Evolution_Grade pEvolution_Grade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData (Repository.TableType.Table_Character, "Evolution_Grade") as Evolution_Grade;
			if(pEvolution_Grade == null) return null;

			ResultDataChunk pResChunk = pEvolution_Grade.GetEvolution_GradeByEvolution_Grade(Grade);
			if(pResChunk != null && pResChunk.GetDataUnitCount() > 0)
			{
				return pResChunk.GetDataUnit(0) as Evolution_Grade.DataSegment;
			}

			if(pEvolution_Grade.GetDataUnitCount() > 0)
			{
				Evolution_Grade.DataSegment maxGrade = null;
			
				Evolution_Grade.DataSegment[] grades = pEvolution_Grade.GetDataUnitsToArrayByType<Evolution_Grade.DataSegment>();
				foreach(Evolution_Grade.DataSegment grad in grades)
				{
					if(grad.Evolution_Grade < Grade)
					{
						if(maxGrade == null || maxGrade.Evolution_Grade < grad.Evolution_Grade)
						{
							maxGrade = grad;
						}
					}
				}

				if(maxGrade != null)
				{
					return maxGrade;
				}
			}
		}
		return null;
	}
	
	#endregion
	
	#region MonsterParameter
	
	#region Stat
	
	/// <summary>
	/// Groups the Char_Stat rows by the pair of ConstantStat, parsed from the Stat name, and
	/// Stat_C. Each pair gets a list of level and value pairs in sheet order. Rows with a null or
	/// empty Stat are skipped. A repeated level is appended rather than replaced, and lookups see
	/// only its first entry.
	/// </summary>
	private static void LoadStatData()
	{
		if(Singleton<GameManager>.instance.LDRepository.kRepository != null)
		{
			Char_Stat pStat = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Stat") as Char_Stat;
			if(pStat == null)
				return;
			
			Char_Stat.DataSegment[] statList = pStat.GetDataUnitsToArrayByType<Char_Stat.DataSegment>();
			foreach(Char_Stat.DataSegment stat in statList)
			{
				if(stat == null || string.IsNullOrEmpty(stat.Stat))
					continue;
				
				List<KeyValuePair<int, int>> levelValues;
				// The TryGetValue and Add pair ensures each stat and constant pair gets one list,
				// which later rows keep extending.
				if(LoadedStatValues.TryGetValue(EnumUtility.GetEnumTypeByName<ConstantStat>(stat.Stat), stat.Stat_C, out levelValues) == false)
				{
					levelValues = new List<KeyValuePair<int, int>>();
					LoadedStatValues.Add(EnumUtility.GetEnumTypeByName<ConstantStat>(stat.Stat), stat.Stat_C, levelValues);
				}
				levelValues.Add(new KeyValuePair<int, int>(stat.Level, stat.Value));
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when the repository is null, when the stat and constant pair is unknown, or when
	/// the level is absent. A stored value of 0 therefore cannot be told apart from a miss. The
	/// table is loaded on the first call that finds the cache empty.
	/// </summary>
	public static int GetStatConstantValue(ConstantStat enStatKind, int iStatConstant, int iLevel)
	{
		if(Singleton<GameManager>.instance.LDRepository.kRepository == null)
			return 0;
		
		if(LoadedStatValues.MajorKeyCount <= 0)
			LoadStatData();
		
		List<KeyValuePair<int, int>> levelValues = null;
		if(LoadedStatValues.TryGetValue(enStatKind, iStatConstant, out levelValues) == false)
			return 0;
		
		// This is a linear search over the pair's level list. It takes the first entry whose Key
		// equals the level.
		int index = levelValues.FindIndex(x => x.Key == iLevel);
		
		if(index < 0)
			return 0;
		
		return levelValues[index].Value;
	}
	
	#endregion
	
	/// <summary>
	/// Queries the sheet directly and returns its first row for the type. It does not use
	/// MonsterParametersDic.
	/// </summary>
	public static MonsterParameter.DataSegment GetMonsterParameterByMonsterType(int MonsterType)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            MonsterParameter pMonsterParameter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "MonsterParameter") as MonsterParameter;
            if (pMonsterParameter == null) return null;
            ResultDataChunk pResChunk = pMonsterParameter.GetMonsterParameterByMonsterType(MonsterType);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnit(0) as MonsterParameter.DataSegment;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Builds MonsterParametersDic as a nested map from type to grade to level. The inner
	/// dictionaries are created on first need. A repeated type, grade and level combination keeps
	/// the row that comes last in the sheet.
	/// </summary>
	private static void LoadMonsterParameter()
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            MonsterParameter pMonsterParameter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "MonsterParameter") as MonsterParameter;
            if (pMonsterParameter == null) return;
            MonsterParameter.DataSegment[] pDataSegments = pMonsterParameter.GetDataUnitsToArrayByType<MonsterParameter.DataSegment>();
			foreach(MonsterParameter.DataSegment _Parameter in pDataSegments)
			{
				if(!MonsterParametersDic.ContainsKey(_Parameter.MonsterType))
				{
					MonsterParametersDic.Add(_Parameter.MonsterType, new Dictionary<int, Dictionary<int, MonsterParameter.DataSegment>>());
				}
				
				if(!MonsterParametersDic[_Parameter.MonsterType].ContainsKey(_Parameter.MonsterGrade))
				{
					MonsterParametersDic[_Parameter.MonsterType].Add(_Parameter.MonsterGrade, new Dictionary<int, MonsterParameter.DataSegment>());
				}
				
				if(!MonsterParametersDic[_Parameter.MonsterType][_Parameter.MonsterGrade].ContainsKey(_Parameter.MonsterLevel))
				{
					MonsterParametersDic[_Parameter.MonsterType][_Parameter.MonsterGrade].Add(_Parameter.MonsterLevel, _Parameter);
				}
				else
				{
					MonsterParametersDic[_Parameter.MonsterType][_Parameter.MonsterGrade][_Parameter.MonsterLevel] = _Parameter;
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the nested map when it is empty. Null is returned if any of the three keys is missing.
	/// </summary>
	public static MonsterParameter.DataSegment GetMonsterParameter(int MonsterType, int MonsterGrade, int MonsterLevel)
	{
		if(MonsterParametersDic.Count <= 0)
			LoadMonsterParameter();
		
		if(MonsterParametersDic.ContainsKey(MonsterType) && MonsterParametersDic[MonsterType].ContainsKey(MonsterGrade) && MonsterParametersDic[MonsterType][MonsterGrade].ContainsKey(MonsterLevel))
			return MonsterParametersDic[MonsterType][MonsterGrade][MonsterLevel];
		
		return null;
	}
	
	#endregion
	
	#region Char_Skill
	
	/// <summary>
	/// Returns every skill row of the character group, or null when none exist.
	/// </summary>
	public static Char_Skill.DataSegment[] GetCharSkillByGroupID(int GroupID)
	{
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            Char_Skill pCharSkill = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Skill") as Char_Skill;
            if (pCharSkill == null) return null;
            ResultDataChunk pResChunk = pCharSkill.GetCharSkillByGroupIndex(GroupID);
            if (pResChunk != null && pResChunk.GetDataUnitCount() > 0)
            {
                return pResChunk.GetDataUnitsToArrayByType<Char_Skill.DataSegment>();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns Start_Level of the first skill row at the given grade, or 0 when the group or grade
	/// has none.
	/// </summary>
	public static int GetCharStart_LevlBySkill_Index(int GroupID, int Grade)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkillByGroupID(GroupID);
		if (charSkills == null) return 0;
		for(int i = 0; i < charSkills.Length; ++i)
		{
			if(charSkills[i].Grade == Grade)
				return charSkills[i].Start_Level;
		}
		return 0;
	}
	
	/// <summary>
	/// A row must match both the skill index and the skill type. Otherwise the result is null.
	/// </summary>
	public static Char_Skill.DataSegment GetCharSkillByGroupID_SkillID(int GroupID, long SkillID, int CharSkillType)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkillByGroupID(GroupID);
		if (charSkills == null) return null;
		for(int i = 0; i < charSkills.Length; ++i)
		{
			if(charSkills[i].skill_index == SkillID && charSkills[i].SkillType == CharSkillType)
				return charSkills[i];
		}
		return null;
	}
	
	/// <summary>
	/// Keeps only rows whose Grade equals the advance exactly. It never returns null.
	/// </summary>
	public static Char_Skill.DataSegment[] GetCharSkills(int GroupID, int ItemAdvance)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkillByGroupID(GroupID);
		List<Char_Skill.DataSegment> sortedResult = new List<Char_Skill.DataSegment>();
		if(charSkills != null)
		{
			for(int i = 0; i < charSkills.Length; ++i)
			{
				if(charSkills[i].Grade == ItemAdvance)
					sortedResult.Add(charSkills[i]);
			}
		}
		return sortedResult.ToArray();
	}
	
	/// <summary>
	/// A Type of -1 keeps every skill at that advance. Any other value must equal SkillType.
	/// </summary>
	public static Char_Skill.DataSegment[] GetCharSkills(int GroupID, int ItemAdvance, int Type)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkills(GroupID, ItemAdvance);
		List<Char_Skill.DataSegment> sortedResult = new List<Char_Skill.DataSegment>();
		if(charSkills != null)
		{
			for(int i = 0; i < charSkills.Length; ++i)
			{
				if(Type == -1 || charSkills[i].SkillType == Type)
					sortedResult.Add(charSkills[i]);
			}
		}
		return sortedResult.ToArray();
	}
	
	/// <summary>
	/// Keeps every row with Grade at or below the advance, which is the cumulative skill set up to
	/// that advance.
	/// </summary>
	public static Char_Skill.DataSegment[] GetCharSkillsByBelowItemAdvance(int GroupID, int ItemAdvance)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkillByGroupID(GroupID);
		List<Char_Skill.DataSegment> sortedResult = new List<Char_Skill.DataSegment>();
		if(charSkills != null)
		{
			for(int i = 0; i < charSkills.Length; ++i)
			{
				if(charSkills[i].Grade <= ItemAdvance)
					sortedResult.Add(charSkills[i]);
			}
		}
		return sortedResult.ToArray();
	}
	
	/// <summary>
	/// The type must match exactly here; -1 is not treated as a wildcard in this overload.
	/// </summary>
	public static Char_Skill.DataSegment[] GetCharSkillsByBelowItemAdvance(int GroupID, int ItemAdvance, int Type)
	{
		Char_Skill.DataSegment[] charSkills = GetCharSkillsByBelowItemAdvance(GroupID, ItemAdvance);
		List<Char_Skill.DataSegment> sortedResult = new List<Char_Skill.DataSegment>();
		if(charSkills != null)
		{
			for(int i = 0; i < charSkills.Length; ++i)
			{
				if(charSkills[i].SkillType == Type)
					sortedResult.Add(charSkills[i]);
			}
		}
		return sortedResult.ToArray();
	}
	
	#endregion
	
	#region Skill
	/// <summary>
	/// Finds the skill, then its Skills_TypeLevel rows by ApplyID, and returns the largest Level,
	/// never below 1. Levels 1, 3 and 2 give 3, and no rows give 1.
	/// </summary>
	public static int GetSkillMaxLevel(long SkillID)
	{
		int MaxLevel = 1;
		Skills.DataSegment skillData = GetSkillBySkillID(SkillID);
		Skills_TypeLevel.DataSegment[] typeLevelData = GetSkillTypeLevelBySkillID(skillData.ApplyID);
		if(typeLevelData == null)
			return MaxLevel;
		for(int i = 0; i < typeLevelData.Length; ++i)
		{
			if(MaxLevel < typeLevelData[i].Level)
				MaxLevel = typeLevelData[i].Level;
		}
		return MaxLevel;
	}
	#endregion
	#region Aura
	/// <summary>
	/// Works like GetSkillMaxLevel for auras, reading the Skills_Aura_Apply rows by the aura's
	/// ApplyID. It never returns less than 1.
	/// </summary>
	public static int GetAuraMaxLevel(long SkillID)
	{
		int MaxLevel = 1;
		Skills_Aura.DataSegment skillData = GetSkillAuraByAuraIndex(SkillID);
		Skills_Aura_Apply.DataSegment[] typeLevelData = GetAuraApplyBySkillID(skillData.ApplyID);
		if(typeLevelData == null)
			return MaxLevel;
		for(int i = 0; i < typeLevelData.Length; ++i)
		{
			if(MaxLevel < typeLevelData[i].Level)
				MaxLevel = typeLevelData[i].Level;
		}
		return MaxLevel;
	}
	#endregion
	#region Reward
	
	/// <summary>
	/// At grade 1 the result is every active skill up to the current advance. At other grades it is
	/// only the active skills of exactly this advance that were absent at any lower advance. With
	/// skills {101, 102} below advance 3 and {102, 103} at 3, only 103 is returned. Properties are
	/// built at level 1, and those of Type 2 are dropped.
	/// </summary>
	public static LDSkillProperty[] GetRewardSkillDataListByCurGrade(WELVAVEX.Character charInfo)
	{
		List<LDSkillProperty> rewardSkillList = new List<LDSkillProperty>();
		if(charInfo.grade == 1)
		{
			List<long> addGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkillBelow = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance, (int)SkillType.ACTIVE);
			for(int i = 0; i < charSkillBelow.Length; i++)
			{
				addGradeSkillIdxList.Add (charSkillBelow[i].skill_index);
			}
			
			for(int i = 0; i < addGradeSkillIdxList.Count; i ++)
			{
				LDSkillProperty rewardSkill = PropertyGenerator.GenerateSkillProperty(addGradeSkillIdxList[i], 1);
				if (rewardSkill.Type == 2)
					continue;				
				rewardSkillList.Add(rewardSkill);
			}
		}
		else
		{
			List<long> belowGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkillBelow = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance - 1, (int)SkillType.ACTIVE);
			for(int i = 0; i < charSkillBelow.Length; i++)
			{
				belowGradeSkillIdxList.Add (charSkillBelow[i].skill_index);
			}
			
			List<long> addGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkill = TableManager.GetCharSkills(charInfo.charGrp, charInfo.itemAdvance, (int)SkillType.ACTIVE);
			for(int i = 0; i < charSkill.Length; i++)
			{
				addGradeSkillIdxList.Add (charSkill[i].skill_index);
			}
			
			for(int i = 0; i < addGradeSkillIdxList.Count; i ++)
			{
				LDSkillProperty rewardSkill = PropertyGenerator.GenerateSkillProperty(addGradeSkillIdxList[i], 1);
				if (rewardSkill.Type == 2)
					continue;
				// Find returns the matching id, or 0 when none matches, so a non-zero result means
				// the skill was already present below this advance. An id of 0 reads as absent.
				if(belowGradeSkillIdxList.Find(x=>x == addGradeSkillIdxList[i]) != 0)
					continue;
				
				rewardSkillList.Add(rewardSkill);
			}
		}
		return rewardSkillList.ToArray();
	}
	
	/// <summary>
	/// Mirrors GetRewardSkillDataListByCurGrade for aura skills. Each property is built directly at
	/// level 1, with no Type filter.
	/// </summary>
	public static LDAuraSkillProperty[] GetRewardAuraDataListByCurGrade(WELVAVEX.Character charInfo)
	{
		List<LDAuraSkillProperty> rewardSkillList = new List<LDAuraSkillProperty>();
		if(charInfo.grade == 1)
		{
			List<long> addGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkillBelow = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance, (int)SkillType.AURA);
			for(int i = 0; i < charSkillBelow.Length; i++)
			{
				addGradeSkillIdxList.Add (charSkillBelow[i].skill_index);
			}
			
			for(int i = 0; i < addGradeSkillIdxList.Count; i ++)
			{
				LDAuraSkillProperty rewardSkill = new LDAuraSkillProperty(addGradeSkillIdxList[i], 1);
				rewardSkillList.Add(rewardSkill);
			}
		}
		else
		{
			List<long> belowGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkillBelow = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance - 1, (int)SkillType.AURA);
			for(int i = 0; i < charSkillBelow.Length; i++)
			{
				belowGradeSkillIdxList.Add (charSkillBelow[i].skill_index);
			}
			
			List<long> addGradeSkillIdxList = new List<long>();
			RowDataContainer.Char_Skill.DataSegment[] charSkill = TableManager.GetCharSkills(charInfo.charGrp, charInfo.itemAdvance, (int)SkillType.AURA);
			for(int i = 0; i < charSkill.Length; i++)
			{
				addGradeSkillIdxList.Add (charSkill[i].skill_index);
			}
			
			for(int i = 0; i < addGradeSkillIdxList.Count; i ++)
			{
				// As in the active-skill version, a non-zero Find result marks an aura already
				// held below the current advance, and such auras are skipped.
				if(belowGradeSkillIdxList.Find(x=>x == addGradeSkillIdxList[i]) != 0)
					continue;
				
				LDAuraSkillProperty rewardSkill = new LDAuraSkillProperty(addGradeSkillIdxList[i], 1);
				rewardSkillList.Add(rewardSkill);
			}
		}
		return rewardSkillList.ToArray();
	}
	
	#endregion
}
