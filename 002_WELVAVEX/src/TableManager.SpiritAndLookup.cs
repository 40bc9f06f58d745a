/*
 * Static lookups over spreadsheet-style tables held in the game manager's repository. Each
 * accessor fetches a named sheet by table type and name, casts it to its row-container type and
 * runs a keyed query. Depending on the accessor, it returns the first row, every row, or null when
 * the repository, the sheet or the result is missing. The filtering helpers call a base query and
 * scan the returned array in order. Other methods load a lookup table and a compressed payload
 * into static state, turn spirit experience into a fractional level, and reset cached static
 * collections in Clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using WELVAVEX;
using RowDataContainer;
using UnityEngine;
using Spirit = RowDataContainer.Spirit;

public partial class TableManager
{
  /// <summary>
  /// Orders link rows by rank descending, then by level ascending within the same rank. For
  /// example, a rank 3 row sorts before a rank 2 row, and at equal rank a level 5 row sorts before
  /// a level 7 row.
  /// </summary>
  public class CompareOfLinkInfo : IComparer<LinkInfo.DataSegment>
  {
    public int Compare(LinkInfo.DataSegment linkInfo1, LinkInfo.DataSegment linkInfo2)
    {
      // A smaller rank returns 1, which places linkInfo1 after linkInfo2, so higher ranks come
      // first.
      if (linkInfo1.Monster_Rank == linkInfo2.Monster_Rank)
      {
        if (linkInfo1.MonsterLevel == linkInfo2.MonsterLevel)
          return 0;
        else if (linkInfo1.MonsterLevel > linkInfo2.MonsterLevel)
          return 1;
        else
          return -1;
      }
      else if (linkInfo1.Monster_Rank < linkInfo2.Monster_Rank)
        return 1;
      else
        return -1;
    }
  }

  #region Intro

  public static Intro.DataSegment[] GetIntrosArray()
  {
    // A missing repository falls through to the final null, so callers must treat null as "no
    // table loaded".
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Intro dataTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(
        Repository.TableType.Table_Intro, "Intro") as Intro;
      if (dataTable == null)
        return null;

      // Returns every intro row without filtering.
      return dataTable.GetDataUnitsToArrayByType<Intro.DataSegment>();
    }
    return null;
  }

  public static Tutorial_Intro_ChaData.DataSegment GetTutorialIntroChaDataByClassID(int GroupIdx)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Tutorial_Intro_ChaData dataTable =
        Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Intro,
          "Tutorial_Intro_ChaData") as Tutorial_Intro_ChaData;
      if (dataTable == null)
        return null;

      // Only the first row matching the group index is returned, even if the query yields several.
      ResultDataChunk QueryResult = dataTable.GetTutorialIntroChaDataByEvolution_Group_Index(GroupIdx);
      if (QueryResult != null)
      {
        if (QueryResult.GetDataUnitCount() > 0)
          return QueryResult.GetDataUnit(0) as Tutorial_Intro_ChaData.DataSegment;
      }
    }
    return null;
  }

  public static Tutorial_Intro_ChaData.DataSegment[] GetTutorialIntroChaDatasArray()
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Tutorial_Intro_ChaData dataTable =
        Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Intro,
          "Tutorial_Intro_ChaData") as Tutorial_Intro_ChaData;
      if (dataTable == null)
        return null;

      return dataTable.GetDataUnitsToArrayByType<Tutorial_Intro_ChaData.DataSegment>();
    }
    return null;
  }

  #endregion


  #region StoreService

  public static StoreService.DataSegment[] GetStoreServiceByType(int type)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      StoreService dataTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(
        Repository.TableType.Table_StoreService, "StoreService") as StoreService;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetStoreServiceByType(type);
      if (QueryResult != null)
      {
        // An empty result gives null rather than an empty array, so callers cannot tell "no rows"
        // from "no table".
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnitsToArrayByType<StoreService.DataSegment>();
      }
    }
    return null;
  }

  public static StoreService.DataSegment GetStoreServiceByTypeAndCondition(int type, long condition)
  {
    // Reuses the type query, so a missing table or empty type also ends here as null.
    StoreService.DataSegment[] storeDataArray = TableManager.GetStoreServiceByType(type);
    if (storeDataArray == null)
      return null;

    foreach(StoreService.DataSegment storeData in storeDataArray)
    {
      // Both the condition and StoreType 0 must match, so a row with the right condition but
      // another store type is skipped. The first such row in query order wins.
      if (storeData.Condition == condition && storeData.StoreType == 0)
      {
        return storeData;
      }
    }

    return null;
  }
  #endregion

  #region RecoProperty

  public static RecoProperty.DataSegment[] GetRecoPropertyByMobType(int mobType)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      RecoProperty dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_GameData, "RecoProperty") as RecoProperty;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetRecoPropertyByMobType(mobType);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnitsToArrayByType<RecoProperty.DataSegment>();
      }
    }
    return null;
  }

  public static RecoProperty.DataSegment GetRecoPropertyByMobTypeMobProperty(int mobType, int mobProperty)
  {
    // Narrows the mob-type rows to the first one whose MobProperty matches, or null.
    RecoProperty.DataSegment[] recoPropertyArray = GetRecoPropertyByMobType(mobType);
    if (recoPropertyArray == null)
      return null;

    foreach (RecoProperty.DataSegment data in recoPropertyArray)
    {
      if (data.MobProperty == mobProperty)
        return data;
    }
    return null;
  }

  public static RecoSkill.DataSegment[] GetRecoSkillByStage(int stage)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      RecoSkill dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_GameData, "RecoSkill") as RecoSkill;
      if (dataTable == null)
        return null;

      // Same pattern as the other array lookups: null for a missing sheet or zero matches.
      ResultDataChunk QueryResult = dataTable.GetRecoSkillByStage(stage);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnitsToArrayByType<RecoSkill.DataSegment>();
      }
    }
    return null;
  }
  #endregion

  #region Popup_Image_URL

  public static InductionPayment_IMAGE_URL.DataSegment GetInductionPayment_IMAGE_URLByImageFile(string image, string language)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      InductionPayment_IMAGE_URL dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Shop, "InductionPayment_IMAGE_URL") as InductionPayment_IMAGE_URL;
      if (dataTable == null)
        return null;

      // Rows are matched by image file first, then filtered by the client's current language
      // string.
      ResultDataChunk QueryResult = dataTable.GetInductionPayment_IMAGE_URLByImageFile(image);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
        {
          InductionPayment_IMAGE_URL.DataSegment[] segmentsRet = QueryResult.GetDataUnitsToArrayByType<InductionPayment_IMAGE_URL.DataSegment>();
          foreach(InductionPayment_IMAGE_URL.DataSegment data in segmentsRet)
          {
            if (data.Language.Equals(Util.GetLanguageString()))
            {
              // Market 0 accepts any market, otherwise the row must match the server market. Rows
              // are checked in array order, so a market-0 row listed before a market-specific row
              // for the same language is the one returned.
              if (data.Market == 0)
              {
                return data;
              }
              else if(data.Market == Util.GetServerMarketTpye())
              {
                return data;
              }
            }
          }
        }
      }
    }
    return null;
  }
  #endregion

  #region Evolution_Grade_Bonus

  public static Evolution_Grade_Bonus.DataSegment[] GetEvolutionBonusDatas(int EvolutionType)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Evolution_Grade_Bonus dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Character, "Evolution_Grade_Bonus") as Evolution_Grade_Bonus;
      if (dataTable == null)
        return null;

      // Returns every bonus row of the given bonus type. The grade overload below filters this
      // result.
      ResultDataChunk QueryResult = dataTable.GetEvolutionGradeBonusByBonusType(EvolutionType);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnitsToArrayByType<Evolution_Grade_Bonus.DataSegment>();
      }
    }
    return null;
  }

  public static Evolution_Grade_Bonus.DataSegment[] GetEvolutionBonusDatas(int EvolutionType, int Grade)
  {
    var Items = GetEvolutionBonusDatas(EvolutionType);

    // A null base result stays null, but rows with no matching Evolution_Grade give an empty
    // array. For example, type rows at grades 1, 1 and 2 queried with grade 1 return two rows.
    if (Items != null)
    {
      List<Evolution_Grade_Bonus.DataSegment> ReturnItems = new List<Evolution_Grade_Bonus.DataSegment>();

      for (int i = 0; i < Items.Length; ++i)
      {
        if (Items[i].Evolution_Grade == Grade)
        {
          ReturnItems.Add(Items[i]);
        }
      }

      return ReturnItems.ToArray();
    }
    return null;
  }
  #endregion

  /// <summary>
  /// Replaces the static lookup table and rebuilds ShopCategoryEventDic from it. A category becomes
  /// true when any shop key with a non-empty basicGoods list resolves to a goods row in that
  /// category.
  /// </summary>
  public static void LoadLookupTable(LookUpTable NewLookupTable)
  {
    CharacterGetTable = NewLookupTable;

    // Cleared first so categories from a previous table do not persist.
    ShopCategoryEventDic.Clear();
    foreach (string key in CharacterGetTable.shops.Keys)
    {
      LookUpTable.Goods goods = CharacterGetTable.shops[key];

      if (goods.basicGoods != null && 0 < goods.basicGoods.Count)
      {
        // Shop keys are parsed as goods indices, so a non-numeric key throws a FormatException. A
        // key with no goods row is skipped.
        Goods.DataSegment goodsSegment = GetGoodsByIndex(int.Parse(key));
        if (goodsSegment != null)
        {
          // Entries are only ever set to true here, so both branches leave the category marked.
          if (false == ShopCategoryEventDic.ContainsKey(goodsSegment.Category))
          {
            ShopCategoryEventDic.Add(goodsSegment.Category, true);
          }
          else
          {
            ShopCategoryEventDic[goodsSegment.Category] = true;
          }
        }
      }
    }
  }

  public static bool IsCheckShopCategoryEvent(int ShopCategory)
  {
    // False when the dictionary is null, the category is absent, or its stored value is false.
    return (ShopCategoryEventDic != null && ShopCategoryEventDic.ContainsKey(ShopCategory) && ShopCategoryEventDic[ShopCategory]);
  }

  /// <summary>
  /// Turns a server string into BpTable by AES-decrypting it with the network manager,
  /// Base64-decoding, gunzipping, dropping zero bytes, decoding as UTF-8 and parsing as JSON.
  /// </summary>
  public static void LoadBpTable(string NewBpData)
  {
    string encodedText = Singleton<GameManager>.instance.NetworkManager.DecryptAES(NewBpData);
    byte[] encodedBytes = new Byte[encodedText.Length];
    // The array allocated above is replaced by the decoded bytes.
    encodedBytes = Convert.FromBase64String(encodedText);
    MemoryStream ms = new MemoryStream();
    ms = new MemoryStream(encodedBytes);
    GZipInputStream g = new GZipInputStream(ms);

    // Output space is fixed at 100 times the compressed size. For example, 2,000 compressed bytes
    // give a 200,000-byte buffer. Output beyond that is not read.
    var unzippedBytes = new byte[encodedBytes.Length * 100];

    int offset = 0;
    int totalCount = unzippedBytes.Length;
    while (true)
    {
      // Each read writes at the current offset and asks for at most the remaining space, so
      // successive chunks land back to back.
      var bytesRead = g.Read(unzippedBytes, offset, totalCount);
      if (bytesRead <= 0)
      {
        break;
      }
      offset += bytesRead;
      totalCount -= bytesRead;

      // Stops once the buffer is full, even if the stream still has data.
      if (totalCount <= 0)
      {
        break;
      }
    }

    List<byte> tmpList = new List<byte>();
    tmpList.AddRange(unzippedBytes);
    // The unfilled tail of the buffer is zeros. Removing every zero byte trims it, along with any
    // zero bytes inside the decompressed data, before text decoding.
    tmpList.RemoveAll(item => (item == 0));

    encodedText = System.Text.Encoding.UTF8.GetString(tmpList.ToArray());

    BpTable = NJson.Decode<BpRef>(encodedText);
  }


  public static Spirit.DataSegment GetSpiritByIndex(long index)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Spirit dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "Spirit") as Spirit;
      if (dataTable == null)
        return null;

      // Only the first row with the ID is returned.
      ResultDataChunk QueryResult = dataTable.GetSpiritByID(index);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnit(0) as Spirit.DataSegment;
      }
    }
    return null;
  }

  public static Spirit.DataSegment GetSpiritByGroup_Grade(int group, int grade)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      Spirit dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "Spirit") as Spirit;
      if (dataTable == null)
        return null;

      // Queries by group, then returns the first row in that group whose Grade equals the
      // argument.
      ResultDataChunk QueryResult = dataTable.GetSpiritByGroup(group);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
        {
          Spirit.DataSegment[] array = QueryResult.GetDataUnitsToArrayByType<Spirit.DataSegment>();
          foreach (Spirit.DataSegment data in array)
          {
            if (data.Grade == grade)
            {
              return data;
            }
          }
        }          
      }
    }

    return null;
  }

  public static SpiritAwakenAbility.DataSegment GetSpiritAwakenAbilityByIndex(int index)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      SpiritAwakenAbility dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "SpiritAwakenAbility") as SpiritAwakenAbility;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetSpiritAwakenAbilityByAbilityIndex(index);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
        {
          // Takes element 0 of the converted array. This is safe only because the count check
          // above guarantees at least one row.
          return QueryResult.GetDataUnitsToArrayByType<SpiritAwakenAbility.DataSegment>()[0];
        }
      }
    }

    return null;
  }

  public static SpiritAwaken.DataSegment GetSpiritAwakenByAwakeGrade(int awakeGrade)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      SpiritAwaken dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "SpiritAwaken") as SpiritAwaken;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetSpiritAwakenByGradeIndex(awakeGrade);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
        {
          return QueryResult.GetDataUnitsToArrayByType<SpiritAwaken.DataSegment>()[0];
        }
      }
    }

    return null;
  }

  public static int GetMaxSpiritAwakeGrade()
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      SpiritAwaken dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "SpiritAwaken") as SpiritAwaken;
      if (dataTable == null)
        return 0;

      // Scans all awaken rows rather than querying, taking the largest Index as the maximum grade.
      SpiritAwaken.DataSegment[] AwakenDataArray = dataTable.GetDataUnitsToArrayByType<SpiritAwaken.DataSegment>();

      if (AwakenDataArray == null)
        return 0;

      // Starts at Int32.MinValue, so a sheet with zero rows returns Int32.MinValue. A missing
      // repository, sheet or array returns 0 instead.
      int maxGradeIndex = System.Int32.MinValue;
      foreach (SpiritAwaken.DataSegment data in AwakenDataArray)
      {
        maxGradeIndex = Mathf.Max(maxGradeIndex, data.Index);
      }

      return maxGradeIndex;
    }

    return 0;
  }

  public static SpiritEvolution.DataSegment GetSpiritEvolutionByGrade(int curGrade)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      SpiritEvolution dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "SpiritEvolution") as SpiritEvolution;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetSpiritEvolutionByGrade(curGrade);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
        {
          return QueryResult.GetDataUnitsToArrayByType<SpiritEvolution.DataSegment>()[0];
        }
      }
    }

    return null;
  }

  public static bool IsEmptySpirit(WELVAVEX.Spirit spiritInfo)
  {
    return (null == spiritInfo);
  }

  /// <summary>
  /// Returns the integer level plus progress toward the next level. Progress comes from cumulative
  /// experience, optionally raised by the EXP values of spirits about to be consumed. The level
  /// walk is capped at 100 steps.
  /// </summary>
  public static float GetSpiritLevelPercent(WELVAVEX.Spirit spiritInfo, List<long> addSpiritGidList = null)
  {
    if (null == spiritInfo)
      return 0.0f;

    float spiritLevel = spiritInfo.level;
    long spiritTotalExp = spiritInfo.exp;

    // A null list means no extra spirits. Gids that do not resolve to an account spirit, or that
    // have no level/grade data row, add nothing.
    for (int i = 0; null != addSpiritGidList && i < addSpiritGidList.Count; i++)
    {
      WELVAVEX.Spirit spirit = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(addSpiritGidList[i]);
      if (null == spirit)
        continue;

      SpiritData.DataSegment dataInfo = GetSpiritGradeDataByUpgradeLevel_Grade(spirit.level, spirit.grade);
      if (null == dataInfo)
        continue;

      spiritTotalExp += dataInfo.EXP;
    }

    const int LoopMax = 100;
    for (int i = 0; i < LoopMax; i++)
    {
      SpiritData.DataSegment spiritDataCurrent = GetSpiritGradeDataByUpgradeLevel_Grade(Mathf.FloorToInt(spiritLevel), spiritInfo.grade);
      SpiritData.DataSegment spiritDataNext = GetSpiritGradeDataByUpgradeLevel_Grade(Mathf.FloorToInt(spiritLevel) + 1, spiritInfo.grade);

      // With no data row for the current level, the bare level is returned without a fraction.
      if (null == spiritDataCurrent)
        return spiritLevel;

      // With no row for the next level, the spirit is at the top of the table, and the value is
      // shown as just under the next whole level.
      if (null == spiritDataNext)
        return spiritLevel + 0.99999f;

      // If the total has not reached the next level's cumulative requirement, the answer is inside
      // this level. For example, level 3 with 250 total exp, a current Accum_Need_Exp of 200, and
      // a next row with Accum_Need_Exp 300 and Need_Exp 100 gives 3 + 50/100 = 3.5.
      if (spiritDataNext.Accum_Need_Exp > spiritTotalExp)
      {
        long curLevelNeedExp = spiritTotalExp - spiritDataCurrent.Accum_Need_Exp;
        return spiritLevel + (curLevelNeedExp / (float)spiritDataNext.Need_Exp);
      }

      // Otherwise enough experience was gathered to pass this level, so the walk moves up one
      // level and tests again.
      spiritLevel++;
    }

    // Reached only after 100 levels are passed without hitting a bound.
    return 1000.0f;
  }

  public static SpiritData.DataSegment GetSpiritGradeDataByUpgradeLevel_Grade(int upgradeLevel, int grade)
  {
    // Loads every row for the grade and scans them linearly for the Upgrade level. Callers in a
    // loop repeat this query on each call.
    SpiritData.DataSegment[] spiritGradeData = GetSpiritGradeDataByGrade(grade);
    if (null == spiritGradeData)
      return null;

    foreach (SpiritData.DataSegment data in spiritGradeData)
    {
      if (data.Upgrade == upgradeLevel)
        return data;
    }

    return null;
  }

  public static SpiritData.DataSegment[] GetSpiritGradeDataByGrade(int grade)
  {
    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
    {
      SpiritData dataTable = Singleton<GameManager>.instance.LDRepository.kRepository
        .GetSheetData(Repository.TableType.Table_Spirit, "SpiritData") as SpiritData;
      if (dataTable == null)
        return null;

      ResultDataChunk QueryResult = dataTable.GetSpiritGradeDataByGrade(grade);
      if (QueryResult != null)
      {
        if (0 < QueryResult.GetDataUnitCount())
          return QueryResult.GetDataUnitsToArrayByType<SpiritData.DataSegment>();
      }
    }

    return null;
  }

  /// <summary>
  /// Loads the localization prefab on first use and caches its component in kExtLocalizeTable.
  /// Clear resets the cache, so the next call loads it again.
  /// </summary>
  public static string GetExternalLocalizeString(string strLocalizeKey, LANGUAGE_TYPE enLanguage)
  {
    if (kExtLocalizeTable == null)
    {
      GameObject localizeTable = ResourceManager.LoadPrefap("UI/ExternalLocalizeTexts");
      if (localizeTable != null)
        kExtLocalizeTable = localizeTable.GetComponent<ExternalLocalizeTable>();

    }
    // Relies on the component having been found above.
    return kExtLocalizeTable.GetLocalizeString(strLocalizeKey, enLanguage);
  }

  /// <summary>
  /// Drops cached tables and empties the static collections so data can be reloaded from scratch.
  /// </summary>
  public static void Clear()
  {
    kExtLocalizeTable = null;

    LoadedStatValues.Clear();
    MonsterParametersDic.Clear();
    EquipmentStatusDic.Clear();
    ProhibitDic.Clear();
    LoadedFixcValue.Clear();

    if (CharacterGetTable != null)
    {
      // The drop list is emptied before the table reference is released, so any other holder of
      // that list also sees it empty.
      CharacterGetTable.dropSoulStone.Clear();
    }

    CharacterGetTable = null;
    ShopCategoryEventDic.Clear();
    CurrencyDicData.Clear();

    // The nested improvement caches are emptied from the innermost lists outward. Null entries at
    // any level are skipped, and the outer dictionary is cleared last.
    foreach (Dictionary<int, Dictionary<int, List<Equipment_Improvement.DataSegment>>> subLvTypeDic in LoadedEquipment_Improvement.Values)
    {
      if (null == subLvTypeDic)
        continue;

      foreach (Dictionary<int, List<Equipment_Improvement.DataSegment>> subTypeDic in subLvTypeDic.Values)
      {
        if (null == subTypeDic)
          continue;

        foreach (List<Equipment_Improvement.DataSegment> dataList in subTypeDic.Values)
        {
          if (null == dataList)
            continue;

          dataList.Clear();
        }

        subTypeDic.Clear();
      }

      subLvTypeDic.Clear();
    }
    LoadedEquipment_Improvement.Clear();

    GuideDicByGuideGrade.Clear();
  }
}
