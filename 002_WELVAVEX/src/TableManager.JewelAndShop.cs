/*
 * Static lookups on the partial TableManager that read jewel, jewel-tree, training, shop and VIP
 * sheets from the repository reached through the GameManager singleton. One method also computes a
 * fractional jewel level from those sheets. Most lookups follow the same pattern: check that the
 * repository exists, fetch a named sheet, cast it to its table type, run one query, and return
 * either every row or only the first. They return null when the repository, the sheet or any rows
 * are missing. Several methods build on others: the level calculation calls the grade lookup
 * repeatedly, the shop-group and category searches go through GetGoodsByCategory, and the
 * lucky-box helpers read the CharacterGetTable shops dictionary, keyed by the goods index written
 * as a string. Each method asks the repository for its sheet again on every call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using WELVAVEX;
using RowDataContainer;
using JewelTree = RowDataContainer.JewelTree;


public partial class TableManager {

    /// <summary>
    /// 보석 레벨과 경험치를 이용하여 레벨 소숫점 계산 해 주는 함수
    /// </summary>
    /// <returns>The jewel level percent.</returns>
    /// <param name="jewelInfo">Jewel info.</param>
    public static float GetJewelLevelPercent(WELVAVEX.Jewel jewelInfo, List<long> addJewelGidList = null) {
        // A null jewel reports level 0 and skips every lookup.
        if (jewelInfo == null) {
            return 0;
        }

        // The level is held as a float so the fraction of progress toward the next level can be
        // added to it at the end; the exp total may grow through the loop below.
        float jewelLevel = jewelInfo.level;
        long jewelExp = jewelInfo.exp;

        // Optional gids of other account jewels. Each one's grade-table EXP, chosen by its own
        // level and shine state, is added to the total, so the result includes the exp those
        // jewels would contribute. Gids that do not resolve to a jewel, or that have no grade row,
        // are skipped silently.
        if (addJewelGidList != null) {
            for (int i = 0; i < addJewelGidList.Count; ++i) {
                Jewel addedJewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(addJewelGidList[i]);
                if (addedJewel == null) continue;
                // The shine state becomes 0 or 1 here to match the IsShine column that
                // GetJewelGradeDataByUpgrade(int, int) filters on.
                RowDataContainer.JewelGradeData.DataSegment tableData = TableManager.GetJewelGradeDataByUpgrade(addedJewel.level, IsShineJewel(addedJewel.idx) ? 1 : 0);
                if (tableData == null) continue;
                jewelExp += tableData.EXP;
            }
        }

        // Each pass climbs one level while the exp total still reaches the next level's
        // accumulated requirement. The cap of 100 passes keeps the walk bounded if the table never
        // yields an exit; running past it falls through to 1000.
        for (int i = 0; i < 100; ++i) {
            RowDataContainer.JewelGradeData.DataSegment gradeData = TableManager.GetJewelGradeDataByUpgrade(Mathf.FloorToInt(jewelLevel), IsShineJewel(jewelInfo.idx) ? 1 : 0);

            RowDataContainer.JewelGradeData.DataSegment nextGradeData = TableManager.GetJewelGradeDataByUpgrade(Mathf.FloorToInt(jewelLevel) + 1, IsShineJewel(jewelInfo.idx) ? 1 : 0);
            // There is no grade row for the current level, so the level is returned without a
            // fraction. After some passes this is the whole-number level reached so far.
            if (gradeData == null) {
                return jewelLevel;
            } else if (nextGradeData == null) {
                // A current row with no next row means the top level. The returned value stays
                // just below the next integer, so flooring it still gives the top level.
                return jewelLevel + 0.99999f;
            } else if (nextGradeData.Accum_Need_EXP > jewelExp) {
                // Exp earned past the current level's accumulated threshold, divided by the next
                // level's Need_EXP, gives the fraction. Example: at level 3 with Accum_Need_EXP
                // 500, a level 4 row with Accum_Need_EXP 800 and Need_EXP 300, and a total of 650,
                // the result is 3 + 150/300 = 3.5.
                long remainExp = jewelExp - gradeData.Accum_Need_EXP;
                return jewelLevel + (float)remainExp / (float)nextGradeData.Need_EXP;
            } else {
                // The total meets or passes the next level's accumulated threshold, so the level
                // moves up one and the next pass re-tests against the following row.
                jewelLevel += 1;
            }

        }

        // Reached only after 100 consecutive level-ups with no row ending the walk.
        return 1000;
    }

    /// <summary>
    /// 강화 레벨을 이용해서 보석 등급 테이블(보석 Info)를 가져 오는 함수
    /// </summary>
    /// <returns>The jewel grade data.</returns>
    /// <param name="upgrade">Upgrade.</param>
    public static RowDataContainer.JewelGradeData.DataSegment GetJewelGradeDataByUpgrade(int upgrade, int IsShine) {
        // Every grade row for this upgrade level comes back, one per shine state. The loop returns
        // the first row whose IsShine equals the requested flag.
        RowDataContainer.JewelGradeData.DataSegment[] resultDatas = TableManager.GetJewelGradeDataByUpgrade(upgrade);

        if (resultDatas == null) {
            return null;
        }

        for (int i = 0;  i < resultDatas.Length; ++i) {
            if (resultDatas[i].IsShine == IsShine) {
                return resultDatas[i];
            }
        }
        // Rows exist for the level, but none of them has the requested shine flag.
        return null;
    }

    /// <summary>
    /// 강화레벨을 이용해서 보석 등급 테이블(보석 Info)을 배열로 가져오는 함수
    /// </summary>
    /// <returns>The jewel grade data by upgrade.</returns>
    /// <param name="upgrade">Upgrade.</param>
    public static RowDataContainer.JewelGradeData.DataSegment[] GetJewelGradeDataByUpgrade(int upgrade) {
        // Without a loaded repository, every path here returns null rather than throwing.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelGradeData jewelgradeTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Jewel, "JewelGradeData") as RowDataContainer.JewelGradeData;
            if (jewelgradeTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = jewelgradeTable.GetJewelGradeDataByUpgrade(upgrade);
            // An empty query result is reported as null, not as an empty array, so callers test
            // only for null.
            if (result != null && result.GetDataUnitCount() > 0) {
                return  result.GetDataUnitsToArrayByType<RowDataContainer.JewelGradeData.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// 인덱스를 이용해서 보석 상태 테이블(보석 Info)를 가져 오는 함수
    /// </summary>
    /// <returns>The jewel status by index.</returns>
    /// <param name="jewelIndex">Jewel index.</param>
    public static RowDataContainer.JewelStatus.DataSegment GetJewelStatusByIndex(long jewelIndex) {
        // Looks up a jewel's status row by its index. When several rows match, only the first is
        // returned.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelStatus jewelStatusTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Jewel, "JewelStatus") as RowDataContainer.JewelStatus;
            if (jewelStatusTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = jewelStatusTable.GetJewelStatusByIndex(jewelIndex);
            if (result != null && result.GetDataUnitCount() > 0) {
                // Indexing element 0 relies on the count check in the same condition.
                return result.GetDataUnitsToArrayByType<RowDataContainer.JewelStatus.DataSegment>()[0];
            }

        }
        return null;
    }

    /// <summary>
    /// 슬롯을 이용해서 슬롯 정보 테이블(보석 Info)을 가져 오는 함수
    /// </summary>
    /// <returns></returns>
    /// <param name="slotNum">Index.</param>
    public static RowDataContainer.JewelSlot.DataSegment GetJewelSlotByIndex(int slotNum) {
        // Looks up slot information by slot number and returns the first matching row, or null
        // when the repository, sheet or row is missing.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelSlot jewelSlotTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Jewel, "JewelSlot") as RowDataContainer.JewelSlot;
            if (jewelSlotTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = jewelSlotTable.GetJewelSlotByIndex(slotNum);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.JewelSlot.DataSegment>()[0];
            }

        }
        return null;
    }


    /// <summary>
    /// LuckayBox에서 사용하는 LookUp테이블에서 EventNum에 charGrp가 있는지 확인하는 함수
    /// </summary>
    /// <returns><c>true</c>, if event char grp by luckay box was ised, <c>false</c> otherwise.</returns>
    /// <param name="goodsIndex">goodsIndex / charGrp.</param>
    public static bool IsEventCharGrpByLuckyBox(int goodsIndex, int charGrp) {

        // True only when the shop entry for this goods index exists and its basicGoods list
        // contains charGrp. The list is scanned in order and the scan stops at the first match. A
        // missing key or an empty list gives false.
        if (TableManager.CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()) && TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0) {
            for (int i = 0; i <TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count; ++i) {
                long gid = TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods[i];
                if (gid == charGrp) {
                    return true;
                }
            }
        }

        return false;
    }



    /// <summary>
    /// 럭키박스에서 이벤트로 당첨 될 수 있는지 없는지 리턴 해주는 함수(성공: true, 실패: false)
    /// </summary>
    /// <returns><c>true</c>, if percent event by luckay box was ised, <c>false</c> otherwise.</returns>
    /// <param name="goodsIndex">Goods index.</param>
    public static bool IsPercentEventByLuckyBox(int goodsIndex) {
        // Only checks that an entry exists for the goods index and that its basicGoods list is
        // non-empty. The contents of the list are not examined.
        if (TableManager.CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()) && TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0) {
            return true;
        } else {
            return false;
        }

    }


    /// <summary>
    /// 럭키박스에서 이벤트로 보여줄 캐릭터 그룹 리턴 해 주는 함수
    /// </summary>
    /// <returns>The show char grp by lucky box.</returns>
    /// <param name="goodsIndex">Goods index.</param>
    public static long GetShowCharGrpByLuckyBox(int goodsIndex) {
        // Picks one id at random from the entry's basicGoods list. Only when that list is empty
        // does it pick from the items list instead. It returns -1 when the key is missing or both
        // lists are empty.
        if (TableManager.CharacterGetTable.shops.ContainsKey(goodsIndex.ToString())) {
            if(TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0) {
                // The integer overload of UnityEngine.Random.Range excludes its upper bound, so
                // for a count of 3 the index is 0, 1 or 2 and always lies within the list.
                int random = UnityEngine.Random.Range(0, TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count);
                return TableManager.CharacterGetTable.shops[goodsIndex.ToString()].basicGoods[random];
            } else {
                if(TableManager.CharacterGetTable.shops[goodsIndex.ToString()].items.Count > 0) {
                    int random = UnityEngine.Random.Range(0, TableManager.CharacterGetTable.shops[goodsIndex.ToString()].items.Count);
                    return TableManager.CharacterGetTable.shops[goodsIndex.ToString()].items[random];
                } else {
                    return -1;
                }
            }
        } else {
            return -1;
        }
    }



    /// <summary>
    /// 마일리지 이벤트 캐릭터(gid)를 반환하는 함수 
    /// </summary>
    /// <returns>The mileage char grp array.</returns>
    /// <param name="goodsIndex">Goods index.</param>
    public static long[] GetMileageCharGrpArray(int goodsIndex) {
        // Returns the entry's specialGoods as a new array built by ToArray. A missing key or an
        // empty list gives null, never an empty array.
        if (TableManager.CharacterGetTable.shops.ContainsKey(goodsIndex.ToString())) {
            if(TableManager.CharacterGetTable.shops[goodsIndex.ToString()].specialGoods.Count > 0) {
                return TableManager.CharacterGetTable.shops[goodsIndex.ToString()].specialGoods.ToArray();
            } else {
                return null;
            }
        } else {
            return null;
        }
    }


    /// <summary>
    /// 성관수 테이블 전부 가져오는 함수
    /// </summary>
    /// <returns>The jewel tree.</returns>
    public static RowDataContainer.JewelTree.DataSegment[] GetJewelTreeArray() {
        // Returns every jewel-tree row from the Table_JewelTree sheet, sorted by Index in
        // ascending order.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelTree jewelTreeTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTree") as RowDataContainer.JewelTree;
            if (jewelTreeTable == null) {
                return null;
            }

            List<RowDataContainer.JewelTree.DataSegment> datas = new List<JewelTree.DataSegment>();
            datas.AddRange(jewelTreeTable.GetDataUnitsToArrayByType<JewelTree.DataSegment>());
            // Sorting here gives callers Index order whatever order the sheet stores its rows in.
            datas.Sort((x, y) => {
                return x.Index.CompareTo(y.Index);
            });

            return datas.ToArray();
        }


        return null;
    }

    /// <summary>
    /// 인덱스를 이용해서 성관수 테이블 가져 오는 함수 
    /// </summary>
    /// <returns>The jewel tree by index.</returns>
    /// <param name="index">Index.</param>
    public static RowDataContainer.JewelTree.DataSegment GetJewelTreeByIndex(int index) {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelTree jewelTreeTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTree") as RowDataContainer.JewelTree;
            if (jewelTreeTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = jewelTreeTable.GetJewelTreeByIndex(index);
            if (result != null && result.GetDataUnitCount() > 0) {
                // Takes the first matching row through an "as" cast, so a row of another type
                // would come back as null.
                return result.GetDataUnit(0) as RowDataContainer.JewelTree.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// 성관수 또는 성유수에 대한 고속생산에 대한 재화 테이블의 데이터를 반환
    /// </summary>
    /// <returns>The jewel tree fast gain goods index.</returns>
    /// <param name="JewelTreeType">성관수(0) 성유수(1)</param>
    public static RowDataContainer.Goods.DataSegment GetJewelTreeFastGainGoodsData(int JewelTreeType) {
        // Searches goods category 50. Tree type 0 is matched to goods ID 1 and tree type 1 to
        // goods ID 2; any other type, or no matching ID, returns null.
        RowDataContainer.Goods.DataSegment[] goodsArray = TableManager.GetGoodsByCategory(50);

        if (goodsArray == null) {
            return null;
        }

        foreach (RowDataContainer.Goods.DataSegment goodData in goodsArray) {
            if (JewelTreeType == 0 && goodData.ID == 1) { // 성관수
                return goodData;
            } else if (JewelTreeType == 1 && goodData.ID == 2) { // 성유수
                return goodData;
            }
        }

        return null;
    }

    /// <summary>
    /// 레벨과 성관수 데이터를 이용하여 성관수 레벨 테이블(Tree Info)를 가져오는 함수
    /// </summary>
    /// <returns>The jewel tree level by level.</returns>
    /// <param name="level">Level.</param>
    /// <param name="jewelTreeType">Jewel tree type.</param>
    public static RowDataContainer.JewelTreeLevel.DataSegment GetJewelTreeLevelByTypeLevel(int jewelTreeType, int level) {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelTreeLevel jewelTreeLevelTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTreeLevel") as RowDataContainer.JewelTreeLevel;
            if (jewelTreeLevelTable == null) {
                return null;
            }

            // The query filters by level only and can return one row per tree type. The loop then
            // returns the first row whose TreeType matches.
            RowDataContainer.ResultDataChunk result = jewelTreeLevelTable.GetJewelTreeLevelByLevel(level);
            if (result != null && result.GetDataUnitCount() > 0) {
                RowDataContainer.JewelTreeLevel.DataSegment[] resultDatas = result.GetDataUnitsToArrayByType<RowDataContainer.JewelTreeLevel.DataSegment>();
                for (int i = 0; i < resultDatas.Length; ++i) {
                    if (resultDatas[i].TreeType == jewelTreeType) {
                        return resultDatas[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 남은 시간(초)을 이용하여 성관수 시간별 가격이 정의된 테이블을 리턴하는 함수
    /// </summary>
    /// <returns>The jewel tree price by left second.</returns>
    /// <param name="leftSecond">Left second.</param>
    public static RowDataContainer.JewelTreePrice.DataSegment GetJewelTreePriceByLeftSecond(int leftSecond) {
        // Sorts the price rows by TimeInterval, converts the remaining seconds to whole minutes,
        // and returns the row just before the first interval larger than those minutes.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.JewelTreePrice jewelTreePriceTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTreePrice") as RowDataContainer.JewelTreePrice;
            if (jewelTreePriceTable == null) {
                return null;
            }

            List<RowDataContainer.JewelTreePrice.DataSegment> datas = new List<JewelTreePrice.DataSegment>(jewelTreePriceTable.GetDataUnitsToArrayByType<RowDataContainer.JewelTreePrice.DataSegment>());
            datas.Sort((x, y) => {
                return x.TimeInterval.CompareTo(y.TimeInterval);
            });

            for (int i = 0; i < datas.Count; ++i) {
                // Integer division drops the partial minute, so 119 seconds counts as 1. Example:
                // with intervals 0, 10 and 30, 900 seconds gives 15 minutes. The loop fails at 0
                // and at 10, stops at 30, and returns the row with interval 10.
                if (leftSecond / 60 < datas[i].TimeInterval) {
                    return datas[i-1];
                }
            }
            // When no interval exceeds the minutes, the second-to-last row is returned, not the
            // last. Example: with intervals 0, 10 and 30, 2400 seconds (40 minutes) returns the
            // row with interval 10.
            if (datas.Count != 0) {
                // 예외 처리, 같은 시간인 경우 처리
                return datas[datas.Count-2];
            }
        }
        return null;
    }

    /// <summary>
    /// 레벨을 이용하여 훈련소 레벨 테이블(시간 훈련소)을 리턴 해주는 함수
    /// </summary>
    /// <returns>The traing by levle.</returns>
    /// <param name="level">Level.</param>
    public static RowDataContainer.Training.DataSegment GetTraingByLevle(int level) {
        // Returns the first Training row for this level, cast with "as". Missing data gives null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Training trainingLevelTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Training, "Training") as RowDataContainer.Training;
            if (trainingLevelTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = trainingLevelTable.GetTrainingByLevel(level);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnit(0) as RowDataContainer.Training.DataSegment;
            }

        }
        return null;
    }

    /// <summary>
    /// GetFundByFundID: 생산소 팩키지 belong = 3일 때 사용하는 함수 
    /// </summary>
    /// <returns>The fund by fund I.</returns>
    /// <param name="fundID">펀드 ID</param>
    public static RowDataContainer.Fund.DataSegment[] GetFundByFundID(int fundID) {
        // Returns every Fund row sharing this fund ID from the Table_Shop sheet, or null when
        // there are none.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Fund fundTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Fund") as RowDataContainer.Fund;
            if (fundTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = fundTable.GetFundByFundID(fundID);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Fund.DataSegment>();
            }

        }
        return null;
    }



    /// <summary>
    /// GetGoodsByShopGroupType: UI 탭 그룹 카테고리 타입을 이용하여 상품타입의 리스트를 가져오는 함수
    /// </summary>
    /// <returns>The goods by shop group type.</returns>
    /// <param name="categoryGroup">Category group.</param>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByShopGroupType(int categoryGroup)
    {
        // Resolves the category group to its shop categories, then concatenates the goods of each
        // category's Category_Type in the order the categories are returned. Null means the group
        // lookup failed; categories with no goods are skipped, so the result can be an empty
        // array.
        RowDataContainer.ShopCategory.DataSegment[] shopCategoryResults = GetShopCategoryByCategoryGroup(categoryGroup);
        if (shopCategoryResults == null)
        {
            return null;
        }

        List<RowDataContainer.Goods.DataSegment> lsTmpGoodsDataSegment = new List<RowDataContainer.Goods.DataSegment>();

        for (int i = 0; i < shopCategoryResults.Length; ++i)
        {
            RowDataContainer.Goods.DataSegment[] shopGoodsResults = GetGoodsByCategory(shopCategoryResults[i].Category_Type);
            if (shopGoodsResults == null)
            {
                continue;
            }
            lsTmpGoodsDataSegment.AddRange(shopGoodsResults);
        }

        return lsTmpGoodsDataSegment.ToArray();
    }

    /// <summary>
    /// GetShopCategoryByCategoryType: 카테고리 타입으로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The shop category by category type.</returns>
    /// <param name="categoryType">Category type.</param>
    public static RowDataContainer.ShopCategory.DataSegment[] GetShopCategoryByCategoryType(int categoryType) {
        // Queries ShopCategory by Category_Type and returns all matching rows, or null when there
        // are none.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.ShopCategory categoryTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "ShopCategory") as RowDataContainer.ShopCategory;
            if (categoryTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = categoryTable.GetShopCategoryByCategory_Type(categoryType);
            if (result != null && result.GetDataUnitCount() > 0) {
                RowDataContainer.ShopCategory.DataSegment[] resultDatas = result.GetDataUnitsToArrayByType<RowDataContainer.ShopCategory.DataSegment>();
                return resultDatas;
            }

        }
        return null;
    }



    /// <summary>
    /// GetShopCategoryByCategoryGroup: 카테고리 그룹으로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The shop category by category group.</returns>
    /// <param name="categoryGroup">Category group.</param>
    public static RowDataContainer.ShopCategory.DataSegment[] GetShopCategoryByCategoryGroup(int categoryGroup) {
        // Queries ShopCategory by Category_Group. GetGoodsByShopGroupType relies on this method,
        // so returning null here makes that method return null too.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.ShopCategory categoryTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "ShopCategory") as RowDataContainer.ShopCategory;
            if (categoryTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = categoryTable.GetShopCategoryByCategory_Group(categoryGroup);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.ShopCategory.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// GetGoodsByIndex: 고유 인덱스로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The goods by index.</returns>
    /// <param name="goodsIndex">Goods index.</param>
    public static RowDataContainer.Goods.DataSegment GetGoodsByIndex(int goodsIndex) {
        // Returns the first goods row for this goods index, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Goods goodsTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (goodsTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = goodsTable.GetGoodsByIndex(goodsIndex);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>()[0];
            }

        }
        return null;
    }




    /// <summary>
    /// GetGoodsByID: 상품의 ID로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The goods by I.</returns>
    /// <param name="goodsID">Goods ID.</param>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByID(long goodsID) {
        // One goods ID can map to several goods rows, so all of them are returned as an array.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Goods goodsTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (goodsTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = goodsTable.GetGoodsByID(goodsID);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// GetGoodsByCategory: 카테고리별 상품 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The goods by category.</returns>
    /// <param name="category">Category.</param>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByCategory(int category) {
        // This is the base query for the category-filtered goods helpers below, and for the tree
        // fast-gain lookup. It returns null when the category has no goods.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Goods goodsTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (goodsTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = goodsTable.GetGoodsByCategory(category);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// GetGoodsByCategory_GoodsID: 카테고리와 상품 ID로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The goods by category G.</returns>
    /// <param name="category">Category.</param>
    /// <param name="goodsID">Goods identifier.</param>
    public static RowDataContainer.Goods.DataSegment GetGoodsByCategory_GoodsID(int category, long goodsID) {
        // Scans the category's goods in the order they are returned and gives the first row whose
        // ID matches. A missing category or no match gives null.
        RowDataContainer.Goods.DataSegment[] goodsDatas = GetGoodsByCategory(category);

        if (goodsDatas == null) {
            return null;
        }

        for (int i = 0; i < goodsDatas.Length; ++i) {
            if (goodsDatas[i].ID == goodsID) {
                return goodsDatas[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Same scan as the ID search above, but it matches the Sorting column. The first matching row
    /// wins if several share the same Sorting value.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetGoodsByCategory_Sorting(int category, int Sorting)
    {
        RowDataContainer.Goods.DataSegment[] goodsDatas = GetGoodsByCategory(category);

        if (goodsDatas == null)
        {
            return null;
        }

        for (int i = 0; i < goodsDatas.Length; ++i)
        {
            if (goodsDatas[i].Sorting == Sorting)
            {
                return goodsDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// GetGoodsByKind_Id: 사용모듈에서 사용하는 유니크 이름(캐릭터, 보석, 스킬등)으로 검색
    /// </summary>
    /// <returns>The goods by kind identifier.</returns>
    /// <param name="kind">Kind.</param>
    /// <param name="id">Identifier.</param>
    public static RowDataContainer.Goods.DataSegment GetGoodsByKind_ID(int kind, int id) {
        // Narrows the goods to one kind, then returns the first row with the given ID. Missing
        // data or no match gives null.
        RowDataContainer.Goods.DataSegment[] resultGoodsArray = GetGoodsByKind(kind);

        if (resultGoodsArray == null) {
            return null;
        }

        for (int i = 0; i < resultGoodsArray.Length; ++i) {
            if (resultGoodsArray[i].ID == id) {
                return resultGoodsArray[i];
            }
        }
        return null;
    }


    /// <summary>
    /// GetGoodsByKind: 종류별 상품 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The goods by kind.</returns>
    /// <param name="kind">Kind.</param>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByKind(int kind) {
        // Queries goods by kind and returns every matching row, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Goods goodsTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (goodsTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = goodsTable.GetGoodsByKind(kind);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }

        }
        return null;
    }

    /// <summary>
    /// GetMarketByGoodsID: 마켓 데이터를 GoodsID로 가져오는 함수
    /// </summary>
    /// <returns>The market by goods I.</returns>
    /// <param name="goodsID">Goods ID.</param>
    public static RowDataContainer.Market.DataSegment[] GetMarketByGoodsID(int goodsID) {
        // Returns every Market row for the goods ID; there is one row per market type.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Market marketTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Market") as RowDataContainer.Market;
            if (marketTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = marketTable.GetMarketByGoodsID(goodsID);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Market.DataSegment>();
            }

        }
        return null;
    }



    /// <summary>
    /// Takes the goods ID's market rows and returns the first whose MarketType is 1. The market
    /// type is fixed here and cannot be passed in, so rows of other types are never returned.
    /// </summary>
    public static RowDataContainer.Market.DataSegment GetMarketByGoodsIDAndMarketType(int goodsID)
    {
        RowDataContainer.Market.DataSegment[] resultDataSegmentArray = GetMarketByGoodsID(goodsID);
        if (resultDataSegmentArray == null)
        {
            return null;
        }

        foreach(RowDataContainer.Market.DataSegment line in resultDataSegmentArray)
        {
            if (line.MarketType != 1) continue;

            return line;
        }
        return null;
    }

    /// <summary>
    /// GetMarketByProductID: 상품 ID를 이용하여 마켓 상품 정보 행을 가져오는 함수
    /// </summary>
    /// <returns>The market by product I.</returns>
    /// <param name="productID">Product ID.</param>
    public static RowDataContainer.Market.DataSegment GetMarketByProductID(string productID) {
        // Looks up the market row by its product ID string and returns the first match, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Market marketTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Market") as RowDataContainer.Market;
            if (marketTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = marketTable.GetMarketByProductID(productID);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Market.DataSegment>()[0];
            }

        }
        return null;
    }


    /// <summary>
    /// GetInductionPaymentByStartType: 유입결제형 타입으로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The induction payment by start type.</returns>
    /// <param name="type1">Type1.</param>
    public static RowDataContainer.InductionPayment.DataSegment[] GetInductionPaymentByStartType(int type1) {
        // Queries the induction-payment table through its Start_Type index and returns all
        // matching rows, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.InductionPayment inductionPaymentTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "InductionPayment") as RowDataContainer.InductionPayment;
            if (inductionPaymentTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = inductionPaymentTable.GetInductionPaymentByStart_Type(type1);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.InductionPayment.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// GetInductionPaymentByCategoryType:유입결제형 테이블 가져오는 함수
    /// </summary>
    /// <returns>The induction payment by category type.</returns>
    /// <param name="category">Category.</param>
    public static RowDataContainer.InductionPayment.DataSegment[] GetInductionPaymentByCategoryType(int category) {
        // Unlike the other lookups, this one loads every induction-payment row and filters on
        // Category in memory. An empty match gives null, not an empty array.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.InductionPayment inductionPaymentTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "InductionPayment") as RowDataContainer.InductionPayment;
            if (inductionPaymentTable == null) {
                return null;
            }

            RowDataContainer.InductionPayment.DataSegment[] datas = inductionPaymentTable.GetDataUnitsToArrayByType<RowDataContainer.InductionPayment.DataSegment>();
            if (datas != null && datas.Length > 0) {
                List<RowDataContainer.InductionPayment.DataSegment> results = new List<InductionPayment.DataSegment>();
                for (int i = 0; i < datas.Length; ++i) {
                    if (datas[i].Category == category) {
                        results.Add(datas[i]);
                    }
                }
                if (results.Count > 0) {
                    return results.ToArray();
                }
            }

        }
        return null;
    }

    /// <summary>
    /// GetFastSaleShopByCategory: 즉시 판매 상점 카테고리으로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The fast sale shop by category type.</returns>
    /// <param name="category">Category type.</param>
    public static RowDataContainer.FastSaleShop.DataSegment GetFastSaleShopByCategory(int category) {
        // The same query as the array version below, but only the first matching row is returned.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.FastSaleShop fastSaleShopTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "FastSaleShop") as RowDataContainer.FastSaleShop;
            if (fastSaleShopTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = fastSaleShopTable.GetFastSaleShopByCategory(category);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.FastSaleShop.DataSegment>()[0];
            }

        }
        return null;
    }


    /// <summary>
    /// GetFastSaleShopArrayByCategory: 즉시 판매 상점 카테고리으로 데이터를 가져오는 함수(배열)
    /// </summary>
    /// <returns>The fast sale shop array by category.</returns>
    /// <param name="category">Category.</param>
    public static RowDataContainer.FastSaleShop.DataSegment[] GetFastSaleShopArrayByCategory(int category) {
        // Returns every FastSaleShop row in the category, or null when there are none.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.FastSaleShop fastSaleShopTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "FastSaleShop") as RowDataContainer.FastSaleShop;

            if (fastSaleShopTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = fastSaleShopTable.GetFastSaleShopByCategory(category);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.FastSaleShop.DataSegment>();
            }

        }
        return null;
    }



    /// <summary>
    /// GetWeeklyCharacterByEvent_Type: 이벤트 타입으로 검색하는 함수
    /// </summary>
    /// <returns>The weekly character by event type.</returns>
    /// <param name="eventType">Event type.</param>
    public static RowDataContainer.WeeklyCharacter.DataSegment[] GetWeeklyCharacterByEvent_Type(int eventType) {
        // Returns all weekly-character rows for the event type, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.WeeklyCharacter weeklyCharacterTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "WeeklyCharacter") as RowDataContainer.WeeklyCharacter;
            if (weeklyCharacterTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = weeklyCharacterTable.GetWeeklyCharacterByEvent_Type(eventType);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.WeeklyCharacter.DataSegment>();
            }

        }
        return null;
    }


    /// <summary>
    /// GetAccount_LimitByAccount_Limit: 계정 제한 인덱스로 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The account limit by account limit.</returns>
    /// <param name="accountLimit">Account limit.</param>
    public static RowDataContainer.Account_Limit.DataSegment GetAccount_LimitByAccount_Limit(int accountLimit) {
        // Looks up the account-limit row by its key and returns the first match, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Account_Limit account_LimitTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Account_Limit") as RowDataContainer.Account_Limit;
            if (account_LimitTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = account_LimitTable.GetAccount_LimitByAccount_Limit(accountLimit);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnitsToArrayByType<RowDataContainer.Account_Limit.DataSegment>()[0];
            }

        }
        return null;
    }


    /// <summary>
    /// GetPromotionDatas: 프로모션 코드 테이블을 가져오는 함수
    /// </summary>
    /// <returns>The promotion data.</returns>
    public static RowDataContainer.Promotion.DataSegment[] GetPromotionDatas() {
        // Returns every promotion row without filtering. GetPromotionCodes depends on this method.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Promotion promotionTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Promotion") as RowDataContainer.Promotion;
            if (promotionTable == null) {
                return null;
            }

            return promotionTable.GetDataUnitsToArrayByType<RowDataContainer.Promotion.DataSegment>();
        }
        return null;
    }


    /// <summary>
    /// GetPromotionCodes: 프로모션 코드 테이블에서 프로모션 코드만 가져오는 함수
    /// </summary>
    /// <returns>The promotion codes.</returns>
    public static List<string> GetPromotionCodes() {
        // The list is created up front, so the method never returns null. It comes back empty when
        // the repository or the promotion data is missing. Codes keep the order of the rows.
        List<string> results = new List<string>();

        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.Promotion.DataSegment[] datas = GetPromotionDatas();
            if (datas != null) {
                for (int i = 0; i < datas.Length; ++i) {
                    results.Add(datas[i].PromotionCode);
                }
            }
        }
        return results;
    }

    /// <summary>
    /// GetVIPByGrade: Grade를 이용하여 VIP 테이블 가져 오는 함수
    /// </summary>
    /// <returns>The VIP by grade.</returns>
    /// <param name="grade">Grade.</param>
    public static RowDataContainer.VIP.DataSegment GetVIPByGrade(int grade) {
        // Returns the first VIP row for this grade, cast with "as", or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.VIP vipTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (vipTable == null) {
                return null;
            }

            RowDataContainer.ResultDataChunk result = vipTable.GetVIPByGrade(grade);
            if (result != null && result.GetDataUnitCount() > 0) {
                return result.GetDataUnit(0) as RowDataContainer.VIP.DataSegment;
            }

        }
        return null;
    }


    /// <summary>
    /// GetMinAbleVipData: 해당 기능이 가능한 최소 VIP 데이터를 가져오는 함수
    /// </summary>
    /// <returns>The minimum able vip data.</returns>
    /// <param name="vipAbleType">Vip ability.</param>
    public static RowDataContainer.VIP.DataSegment GetMinAbleVipData(int vipAbleType) {

        // Walks every VIP row, skips rows whose column for the requested ability is 0, and keeps
        // the lowest Grade among the rest. Ability codes with no branch below, such as 10 or 14,
        // skip no rows, so they give the lowest grade overall. Null means no row qualified or the
        // table is missing.
        RowDataContainer.VIP.DataSegment resultDataSegment = null;

        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.VIP levelTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (levelTable == null) {
                return null;
            }

            RowDataContainer.VIP.DataSegment[] dataSegments = levelTable.GetDataUnitsToArrayByType<RowDataContainer.VIP.DataSegment>();

            foreach (RowDataContainer.VIP.DataSegment tmpDataSegment in dataSegments) {
                // Example: for ability 3, if the grade 0 row has Skip_Ticket_Buy 0 and the grade 1
                // and grade 2 rows have non-zero values, grade 0 is skipped and the grade 1 row is
                // returned.
                if (vipAbleType == 1 && tmpDataSegment.VIP_RandomBox_Buy == 0) {
                    continue;
                } else if (vipAbleType == 2 && tmpDataSegment.Normal_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 3 && tmpDataSegment.Skip_Ticket_Buy == 0) {
                    continue;
                } else if (vipAbleType == 4 && tmpDataSegment.Skip_Ticket_Use == 0) {
                    continue;
                } else if (vipAbleType == 5 && tmpDataSegment.Secret_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 12 && tmpDataSegment.Dark_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 6 && tmpDataSegment.Guild_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 7 && tmpDataSegment.PvP_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 8 && tmpDataSegment.TOH_Re_Enter == 0) {
                    continue;
                } else if (vipAbleType == 9 && tmpDataSegment.Heart_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 11 && tmpDataSegment.Immortal_ReEnter == 0) {
                    continue;
                } else if (vipAbleType == 13 && tmpDataSegment.TeamPvP_Shop_Renew == 0) {
                    continue;
                } else if (vipAbleType == 15 && tmpDataSegment.Skill_point_Buy == 0) {
                    continue;
                }

                // The comparison is strict, so among rows with equal Grade the first one met is
                // kept.
                if (resultDataSegment == null) {
                    resultDataSegment = tmpDataSegment;
                } else if (resultDataSegment.Grade > tmpDataSegment.Grade) {
                    resultDataSegment = tmpDataSegment;
                }
            }
        }

        return resultDataSegment;
    }

    /// <summary>
    /// GetMaxVip: 최대 VIP를 가져오는 함수
    /// </summary>
    /// <returns>The max vip.</returns>
    public static RowDataContainer.VIP.DataSegment GetMaxVip() {
        // Keeps the row with the highest Grade. Among equal grades the first met is kept, and null
        // is returned when the table is missing or has no rows.
        RowDataContainer.VIP.DataSegment resultDataSegment = null;

        if (Singleton<GameManager>.instance.LDRepository.kRepository != null) {
            RowDataContainer.VIP levelTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (levelTable == null) {
                return null;
            }

            RowDataContainer.VIP.DataSegment[] dataSegments = levelTable.GetDataUnitsToArrayByType<RowDataContainer.VIP.DataSegment>();

            foreach (RowDataContainer.VIP.DataSegment tmpDataSegment in dataSegments) {
                if (resultDataSegment == null) {
                    resultDataSegment = tmpDataSegment;
                } else if (resultDataSegment.Grade < tmpDataSegment.Grade) {
                    resultDataSegment = tmpDataSegment;
                }
            }
        }

        return resultDataSegment;
    }

}
