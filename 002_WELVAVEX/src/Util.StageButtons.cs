using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TextInterpretor;

public partial class Util
{
    /// <summary>
    /// 정령 이펙트 생성. 
    /// </summary>
    public static LDPawnSpirit GenerateSpiritPawn(WELVAVEX.Spirit kSpirit, LDPawn kSpiritOwner)
    {
        LDPawnSpirit kPawnSpirit = null;

        if (kSpirit != null && kSpiritOwner != null)
        {
            RowDataContainer.Spirit.DataSegment dtSpirit = TableManager.GetSpiritByGroup_Grade(kSpirit.group, kSpirit.grade);

            if (dtSpirit != null)
            {
                GameObject kSpiritObject = LDResourceManager.LoadBundlePrefab("Effects/Sharing/spirit/"+ dtSpirit.Effect );

                if (kSpiritObject != null)
                {
                    kPawnSpirit = kSpiritObject.GetComponent<LDPawnSpirit>();
                    if (kPawnSpirit != null)
                    {
                        kPawnSpirit.SetSpiritOwner(kSpiritOwner);
                    }
                }
            }
        }

        return kPawnSpirit;
    }

    /// <summary>
    /// 던전 구분 이름. 
    /// NORMAL = 1,
    /// DEFENSE = 1001,
    /// WEEKLY = 1101
    /// BOSS = 3001,
    /// PVP = 1701,
    /// PVE = 1901,
    /// SPIRIT = 4001,
    /// CHALLENGE = 3101,
    /// COLOSSUS = 1401 
    /// </summary>
    /// <param name="type">던전 타입</param>
    public static string GetDungeonTypeString(int type)
    {
        string sText = string.Empty;
        switch (type)
        {
            case (int)DungeonType.NORMAL:
                sText = TableManager.ParseUICode("Dungeon_Type_0001");
                break;
            case (int)DungeonType.DEFENSE:
                sText = TableManager.ParseUICode("Dungeon_Type_1001");
                break;
            case (int)DungeonType.WEEKLY:
                sText = TableManager.ParseUICode("Dungeon_Type_1101");
                break;
            case (int)DungeonType.TOWER:
                sText = TableManager.ParseUICode("Dungeon_Type_3001");
                break;
            case (int)DungeonType.PVP:
                sText = TableManager.ParseUICode("Dungeon_Type_1701");
                break;
            case (int)DungeonType.PVP_TAG:
                sText = TableManager.ParseUICode("Dungeon_Type_1901");
                break;
            case (int)DungeonType.SPIRIT:
                sText = TableManager.ParseUICode("Dungeon_Type_4001");
                break;
            case (int)DungeonType.CHALLENGE:
                sText = TableManager.ParseUICode("Dungeon_Type_3101");
                break;
            case (int)DungeonType.COLOSSUS:
                sText = TableManager.ParseUICode("Dungeon_Type_1401");
                break;
        }
        return sText;
    }
    
    /// <summary>
    /// 데미지/딜레이/중첩 값 보정용.
    /// 지정된 오프셋(Str_TranscendenceLimit_01) 값을 넘어가는 경우 제한을 걸어주기 위해 사용됨.
    /// 최종 공식(N = 기준점 값(Str_TranscendenceLimit_01) 이상이면):
    ///      기준치 * (1 + 기준치)^(초과분의 기준치 정수배수) * (1 + 현재수치%기준치)
    /// </summary>
    /// <param name="LimitKey">기준치를 조회할 파라미터 키</param>
    /// <param name="CurrentValue">제한을 걸려고 하는 값 (ex: delay: 200, attackSpeed: 15.6f)</param>
    public static float CalcReduceModify(string LimitKey, float CurrentValue)
    {
        if (TableManager.GetFixCByParameter(LimitKey) == null ||
            CurrentValue < TableManager.GetFixCByParameter(LimitKey).Value)
        {
            return CurrentValue;
        }
        else
        {
            return TableManager.GetFixCByParameter(LimitKey).Value * Mathf.Pow(1 + TableManager.GetFixCByParameter(LimitKey).Value, (int)((CurrentValue - TableManager.GetFixCByParameter(LimitKey).Value) /  TableManager.GetFixCByParameter(LimitKey).Value)) 
                    * (1 + (CurrentValue % TableManager.GetFixCByParameter(LimitKey).Value));
        }
    }

    /// <summary>
    /// 랜덤 테이블의 인덱스 기반의 랜덤값 구하기.
    /// 게임 실행 시점에 얻을 수 있는 랜덤테이블의 값을 기반으로 계산됨.
    /// </summary>
    public static int GetRandomValue(int Min, int Max)
    {
        WELVAVEX.GameRandom random = Singleton<GameManager>.instance.GamedataManager.GetIndexBasedRandom();
        if (random != null)
        {
            return Mathf.FloorToInt(Mathf.Lerp(Min, Max, Convert.ToSingle(random.DoubleValue)));
        }
        else
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }

    public static float GetRandomValue(float Min, float Max)
    {
        WELVAVEX.GameRandom random = Singleton<GameManager>.instance.GamedataManager.GetIndexBasedRandom();
        if (random != null)
        {
            return Mathf.Lerp(Min, Max, Convert.ToSingle(random.DoubleValue));
        }
        else
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }

    /// <summary>
    /// 순서 문자열 구하기.
    /// </summary>
    /// <param name="number">숫자</param>
    public static string GetOrdinal(int number)
    {
        LANGUAGE_TYPE eLanguageType = GetLanguage();
        if (eLanguageType == LANGUAGE_TYPE.ENG)
        {
            string sOrdinal = string.Empty;

            int n1 = number % 10;
            int n2 = (int)Math.Floor(number / 10m) % 10;

            if (n2 == 1)
            {
                sOrdinal = "th";
            }
            else
            {
                switch (n1)
                {
                    case 1:
                        sOrdinal = "st"; 
                        break;
                    case 2:
                        sOrdinal = "nd";
                        break;
                    case 3:
                        sOrdinal = "rd";
                        break;
                    default:
                        sOrdinal = "th";
                        break;
                }
            }

            return sOrdinal;
        }

        return TableManager.ParseUICode("PVP_UI_15");
    }

    /// <summary>
    /// 버튼 그룹에서 이름으로 버튼을 찾고, 없으면 생성
    /// </summary>
    public static GameObject GetStageButton(GameObject buttonGroup, GameObject commonCurrencyButton, string name)
    {
        GameObject obj;

        if (buttonGroup.transform.Find(name) == null)
        {
            obj = NGUITools.AddChild(buttonGroup, commonCurrencyButton);
        }
        else
        {
            obj = buttonGroup.transform.Find(name).gameObject;
        }
        obj.name = name;

        return obj;
    }

    /// <summary>
    /// 생성 - 던전 자동 진행 버튼
    /// </summary>
    public static void CreateStageAutoButton(GameObject buttonGroup, GameObject commonCurrencyButton, RowDataContainer.StageInfo.DataSegment SelectStageData, UIEventListener.VoidDelegate SelectAutoPlay)
    {
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(SelectStageData.DungeonID);
        if (dungeonData == null)
        {
            return;
        }

        switch (dungeonData.Type)
        {
            case (int)DungeonType.NONE:
            case (int)DungeonType.NORMAL:
                if (AbleSkipStageCheck(SelectStageData)) // N_StageIndex보다 StageIndex값이 작아야함
                {
                    List<CurrencyGroup.CurrencySet> currencySetList = new List<CurrencyGroup.CurrencySet>();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend));
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.GENERAL_GOLD, SelectStageData.ContinueGoldSpend));

                    GameObject AutoButton = GetStageButton(buttonGroup, commonCurrencyButton, "AutoButton");
                    AutoButton.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(TableManager.ParseUICode("Auto_Play_UI_01"), currencySetList.ToArray(), SelectAutoPlay, (int)CURRENCY_BUTTON_SORT_NUMBER.first);
                }
                break;
        }
    }

    /// <summary>
    /// 생성 - 일반 게임 시작 버튼.
    /// 보스/PVP/PVE/길드/콜로서스 던전일 경우 각자의 게임 시작 버튼이 생성됨.
    /// </summary>
    public static void CreateStageEnterButton(GameObject buttonGroup, GameObject commonCurrencyButton, RowDataContainer.StageInfo.DataSegment SelectStageData, UIEventListener.VoidDelegate SelectEnter)
    {
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(SelectStageData.DungeonID);
        if (dungeonData == null)
        {
            return;
        }

        switch (dungeonData.Type)
        {
            case (int)DungeonType.PVP: // PVP
                if (PVPReadyPanel.selectPVPMember != null)
                {
                    GameObject EnterButton = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                    if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((int)AssetType.FREE_PVPTICKET) > 0)
                    {
                        EnterButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("PVP_UI_44"), new CurrencyGroup.CurrencySet((int)AssetType.FREE_PVPTICKET, 1), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);

                        string sCount = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((int)AssetType.FREE_PVPTICKET).ToString() + "/" +
                            Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)AssetType.FREE_PVPTICKET).ToString();
                        EnterButton.GetComponent<Common_CurrencyButton>().ChangeCurrencyCountLabel(1, 1, sCount);
                    }
                    else
                    {
                        RowDataContainer.Goods.DataSegment[] goodsData = TableManager.GetGoodsByCategory((int)GOODS_CATEGORY_TYPE.GC_PVPENTERTICKET_PRICE);
                        EnterButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("PVP_UI_44"), new CurrencyGroup.CurrencySet(goodsData[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData[0])), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);

                    }
                }
                break;
            case (int)DungeonType.PVP_TAG: // PVE
                if (MultiPVPReadyPanel.selectPVPMember != null)
                {
                    GameObject EnterButton = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                    if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((int)AssetType.FREE_PVETICKET) > 0)
                    {
                        EnterButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("PVP_UI_44"), new CurrencyGroup.CurrencySet((int)AssetType.FREE_PVETICKET, 1), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);

                        string sCount = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((int)AssetType.FREE_PVETICKET).ToString() + "/" +
                            Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)AssetType.FREE_PVETICKET).ToString();
                        EnterButton.GetComponent<Common_CurrencyButton>().ChangeCurrencyCountLabel(1, 1, sCount);
                    }
                    else
                    {
                        RowDataContainer.Goods.DataSegment[] goodsData = TableManager.GetGoodsByCategory((int)GOODS_CATEGORY_TYPE.GC_PVETICKET_PRICE);
                        EnterButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("PVP_UI_44"), new CurrencyGroup.CurrencySet(goodsData[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData[0])), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);

                    }
                }
                break;
            case (int)DungeonType.GUILD: // 길드
                int iRemainJoinCnt = Singleton<GameManager>.instance.NetdataManager.GetJoinClanStageCount(SelectStageData.StageID);
                GameObject EnterButton_Guild = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                EnterButton_Guild.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("PVP_UI_44"), new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);
                EnterButton_Guild.GetComponent<Common_CurrencyButton>().ChangeCurrencyIcon(1, 1, "icon_guild");
                EnterButton_Guild.GetComponent<Common_CurrencyButton>().ChangeCurrencyCountLabel(1, 1, iRemainJoinCnt + "/" + (int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value);

                break;
            case (int)DungeonType.SPIRIT: // 정령의 보금자리(특수 계산 스테이지)
                GameObject EnterButton_SpiritSanctum = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                EnterButton_SpiritSanctum.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("PVP_UI_44"), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second, false);

                break;
            case (int)DungeonType.TOWER: // 보스(특수 계산 스테이지)
                GameObject EnterButton_Tower = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                EnterButton_Tower.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_19"), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second, false);
                break;
            case (int)DungeonType.CHALLENGE: // 도전(특수 계산 스테이지)
                GameObject EnterButton_Challenge = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                EnterButton_Challenge.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_19"), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second, false);
                break;
            case (int)DungeonType.COLOSSUS: // 선슈타인 거대강철(특수 계산 스테이지)
                GameObject EnterButton_Colosseum = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                EnterButton_Colosseum.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_19"), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second, false);
                break;
            default: // 일반
                GameObject EnterButton_general = GetStageButton(buttonGroup, commonCurrencyButton, "EnterButton");
                if (SelectStageData.EnergySpend > 0)
                {
                    EnterButton_general.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("N_D_UI_19"), new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second);
                }
                else
                {
                    EnterButton_general.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_19"), SelectEnter, (int)CURRENCY_BUTTON_SORT_NUMBER.second, false);
                }
                break;
        }
    }

    /// <summary>
    /// 생성 - 스테이지 스킵 버튼
    /// </summary>
    public static void CreateStageSkipButton(GameObject buttonGroup, GameObject commonCurrencyButton, RowDataContainer.StageInfo.DataSegment SelectStageData, UIEventListener.VoidDelegate SelectSkip, UIEventListener.VoidDelegate SelectMultiSkip)
    {
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(SelectStageData.DungeonID);
        if (dungeonData == null)
        {
            return;
        }

        switch (dungeonData.Type)
        {
            case (int)DungeonType.NORMAL:
                if (AbleSkipStageCheck(SelectStageData)) // N_StageIndex보다 StageIndex값이 작아야함
                {
                    List<CurrencyGroup.CurrencySet> currencySetList = new List<CurrencyGroup.CurrencySet>();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend));
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.STAGE_SKIP_TICKET, 1));

                    GameObject MarkReleaseButton = GetStageButton(buttonGroup, commonCurrencyButton, "SkipButton");
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(TableManager.ParseUICode("N_D_UI_18"), currencySetList.ToArray(), SelectSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);

                    currencySetList.Clear();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend * (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value));
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.STAGE_SKIP_TICKET, (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value));

                    GameObject MarkReleaseButton_10multi = GetStageButton(buttonGroup, commonCurrencyButton, "MultiSkipButton");
                    MarkReleaseButton_10multi.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(LDStringParser.Format(TableManager.ParseUICode("Skip_UI_1", false), TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value.ToString("0")), currencySetList.ToArray(), SelectMultiSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);
                }
                break;
            case (int)DungeonType.DEFENSE:
                if (AbleSkipStageCheck(SelectStageData)) // N_StageIndex보다 StageIndex값이 작아야함
                {
                    int iRemainJoinCnt = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, SelectStageData.StageID);
                    List<CurrencyGroup.CurrencySet> currencySetList = new List<CurrencyGroup.CurrencySet>();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend));
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.STAGE_SKIP_TICKET, 1));

                    GameObject MarkReleaseButton = GetStageButton(buttonGroup, commonCurrencyButton, "SkipButton");
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(TableManager.ParseUICode("N_D_UI_18"), currencySetList.ToArray(), SelectSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);

                    currencySetList.Clear();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend * iRemainJoinCnt));
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.STAGE_SKIP_TICKET, iRemainJoinCnt));

                    GameObject MarkReleaseButton_10multi = GetStageButton(buttonGroup, commonCurrencyButton, "MultiSkipButton");
                    MarkReleaseButton_10multi.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(LDStringParser.Format(TableManager.ParseUICode("Skip_UI_1", false), iRemainJoinCnt.ToString("0")), currencySetList.ToArray(), SelectMultiSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);
                }
                break;
            case (int)DungeonType.TOWER:
            case (int)DungeonType.CHALLENGE:
                if (AbleSkipStageCheck(SelectStageData))
                {
                    List<CurrencyGroup.CurrencySet> currencySetList = new List<CurrencyGroup.CurrencySet>();
                    currencySetList.Add(new CurrencyGroup.CurrencySet(SelectStageData.Skip_Price_Type, SelectStageData.Skip_Price_Count));

                    GameObject MarkReleaseButton = GetStageButton(buttonGroup, commonCurrencyButton, "SkipButton");
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(TableManager.ParseUICode("N_D_UI_18"), currencySetList.ToArray(), SelectSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);

                }
                break;
            case (int)DungeonType.GUILD:
                if (AbleSkipStageCheck(SelectStageData))
                {
                    int iRemainJoinCnt = Singleton<GameManager>.instance.NetdataManager.GetJoinClanStageCount(SelectStageData.StageID);
                    List<CurrencyGroup.CurrencySet> currencySetList = new List<CurrencyGroup.CurrencySet>();
                    currencySetList.Add(new CurrencyGroup.CurrencySet((int)AssetType.DUNGEON_ENERGY, SelectStageData.EnergySpend));
                    currencySetList.Add(new CurrencyGroup.CurrencySet(SelectStageData.Skip_Price_Type, SelectStageData.Skip_Price_Count));

                    GameObject MarkReleaseButton = GetStageButton(buttonGroup, commonCurrencyButton, "SkipButton");
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().SetCurrencyMulti(TableManager.ParseUICode("N_D_UI_18"), currencySetList.ToArray(), SelectSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().ChangeCurrencyIcon(2, 1, "icon_guild");
                    MarkReleaseButton.GetComponent<Common_CurrencyButton>().ChangeCurrencyCountLabel(2, 1, iRemainJoinCnt + "/" + (int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value);
                }
                break;
            case (int)DungeonType.SPIRIT:
                int mPriceType = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_CURRENCY").Value;
                int mPriceCount = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + SelectStageData.StageOrder).Value;

                GameObject SkipButton = GetStageButton(buttonGroup, commonCurrencyButton, "SkipButton");                
                SkipButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Immortal_UI_30"), new CurrencyGroup.CurrencySet(mPriceType, mPriceCount), SelectSkip, (int)CURRENCY_BUTTON_SORT_NUMBER.first);
                break;
        }
    }

    /// <summary>
    /// 에픽 장비 진화 가능 상태 
    /// return 0== 레벨 부족, 1== 재료 부족, 2 == 가능, 3== 완료
    /// </summary>
    /// <param name="characterGroupIndex">캐릭터 인덱스</param>
    /// <param name="parts">장비 파트</param>
    public static int GetEquipmentEvolutionState(int characterGroupIndex, int parts)
    {
        WELVAVEX.Character.Equip charEquip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(characterGroupIndex, parts);
        WELVAVEX.Character cInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterGroupIndex);

        if (cInfo == null)
        {
            return 1;
        }
        RowDataContainer.Equipment_Improvement.DataSegment nextImprovementData = TableManager.GetEquipmentImprovement(cInfo.charGrp, parts, charEquip.grade);
        if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charEquip.grade, cInfo.itemAdvance)) // 진화 완료
        {
            return 3;
        }
        else if (cInfo.level < nextImprovementData.CharLevel) // 레벨 부족
        {
            return 0;
        }
        else if (EquipmentEvolutionAbleCheack(characterGroupIndex, parts, charEquip.grade, charEquip.level, true)) // 보유 재료 확인
        {
            return 2;
        }

        return 1; // 재료 부족
    }

    /// <summary>
    /// 에픽 장비 진화 가능 상태 확인해서 개수 구하기
    /// </summary>
    public static int GetEquipmentEvolutionStateCount(int characterGroupIndex, int state)
    {
        int iCount = 0;
        for (int i = (int)PARTS_TYPE.PARTS_WEAPON; i < (int)PARTS_TYPE.PARTS_LIGHT_WING; i++)
        {
            if (GetEquipmentEvolutionState(characterGroupIndex, i) == state)
            {
                iCount++;
            }
        }
        return iCount;
    }

    //장비에서 가장 좋은 등급 반환
    public static int GetEquipmentGrade(WELVAVEX.Character charInfo)
    {
        int bestEquipmentGrade = 0;

        foreach (KeyValuePair<string, WELVAVEX.Character.Equip> kvp in charInfo.items)
        {
            if (kvp.Value.grade > bestEquipmentGrade)          
            {
                bestEquipmentGrade = kvp.Value.grade;
            }
        }

        return bestEquipmentGrade;
    }

    /// <summary>
    /// 스킬 타입 구분 이름
    /// SKILL_TYPE_BASIC = 1,
    /// SKILL_TYPE_ACTIVE = 2,
    /// </summary>
    public static string GetSkillTypeString(int type, int skillType = 0)
    {
        switch (type)
        {
            case (int)SKILL_TYPE.SKILL_TYPE_BASIC: // 기본 스킬
                if (skillType == (int)Skill_Type.SpiritActive)
                {
                    return TableManager.ParseUICode("N_D_UI_45");
                }
                else
                {
                    return TableManager.ParseUICode("N_D_UI_22");
                }                
            case (int)SKILL_TYPE.SKILL_TYPE_ACTIVE: // 특수 스킬
                return TableManager.ParseUICode("Hero_UI_27");
        }
        return string.Empty;
    }

    /// <summary>
    /// 공격 결과로 변경
    /// </summary>
    public static ReplayEvent_PlayerDamage.DamageResult ConvDamageResultToEventResult(LDDamageResult tResult)
    {
        ReplayEvent_PlayerDamage.DamageResult replayResult =
            new ReplayEvent_PlayerDamage.DamageResult(tResult.Damage,
                                                        tResult.bCritical,
                                                        tResult.bHit,
                                                        tResult.bMiss,
                                                        tResult.nHitAttributeType,
                                                        tResult.LinkParameter,
                                                        tResult.bReflect);

        return replayResult;
    }

    public static LDDamageResult ConvEventResultToDamageResult(ReplayEvent_PlayerDamage.DamageResult tResult)
    {
        LDDamageResult tAffectResult = new LDDamageResult();

        tAffectResult.Damage = tResult.fDamage;
        tAffectResult.bCritical = tResult.bCritical;
        tAffectResult.bHit = tResult.bHit;
        tAffectResult.bMiss = tResult.bMiss;
        tAffectResult.nHitAttributeType = tResult.iHitAttributeType;
        tAffectResult.LinkParameter = tResult.strLinkParameter;
        tAffectResult.bReflect = tResult.bReflect;

        return tAffectResult;
    }

    #region [Copy GameObject]
    /// <summary>
    /// 자식까지 복사됨
    /// 2020-10-26 옵션 추가시 원본 자식 활성화 상태만 복사됨 
    /// </summary>
    /// <param name="bUseActiveInfo">원본 게임오브젝트와 자식들 활성화 상태를 복사할지 여부</param>
    public static GameObject CopyGameObject(GameObject OriginGameObject, bool bUseActiveInfo = false)
    {
        GameObject CopiedGameObject = UnityEngine.Object.Instantiate(OriginGameObject) as GameObject;

        if (bUseActiveInfo)
        {
            CopyActiveInfo(OriginGameObject.transform, CopiedGameObject.transform);
        }

        return CopiedGameObject;
    }

    /// <summary>
    /// 자식까지 복사됨
    /// 2020-10-26 옵션 추가시 원본 자식 활성화 상태만 복사됨 
    /// </summary>
    /// <param name="bUseActiveInfo">원본 게임오브젝트와 자식들 활성화 상태를 복사할지 여부</param>
    public static GameObject CopyGameObject(GameObject OriginGameObject, Vector3 position, Quaternion rotation, bool bUseActiveInfo = false)
    {
        GameObject CopiedGameObject = UnityEngine.Object.Instantiate(OriginGameObject, position, rotation) as GameObject;

        if (bUseActiveInfo)
        {
            CopyActiveInfo(OriginGameObject.transform, CopiedGameObject.transform);
        }

        return CopiedGameObject;
    }

    public static void CopyActiveInfo(Transform Origin, Transform Target)
    {
        for (int i = 0; i < Origin.childCount; ++i)
        {
            Target.GetChild(i).gameObject.SetActive(Origin.GetChild(i).gameObject.activeSelf);

            if (Origin.GetChild(i).childCount > 0)
            {
                CopyActiveInfo(Origin.GetChild(i), Target.GetChild(i));
            }
        }
    }
    #endregion

    public class CharBattlePoints : BasePoolObject
    {
        public LDCharacterProperty charData;
        public WELVAVEX.Character charInfo;
        public int BattlePoints = 0;

        public override void OnInitialize()
        {
            base.OnInitialize();

            charData = null;
            charInfo = null;
            BattlePoints = 0;
        }

        public override void OnReturnPool()
        {
            base.OnReturnPool();

            charData = null;
            charInfo = null;
        }
    }

    public enum REMAINTIME_LIMIT : int
    {
        LIMIT_DAY = 0,
        LIMIT_HOUR = 1,
        LIMIT_MINUTE = 2,
        LIMIT_SECOND = 3,
    }

    /// <summary>
    /// 승급시 다음 장비로 승급되는 것 경고 후 진행
    /// </summary>
    public void CheckImportantJewel(List<long> UseJewelInfoGIDList, Action callback)
    {
        bool bShowWarningPopup = false;

        for (int i = 0; UseJewelInfoGIDList != null && i < UseJewelInfoGIDList.Count; i++)
        {
            WELVAVEX.Jewel jewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(UseJewelInfoGIDList[i]);

            if (jewel != null && (GetJewelState(jewel) & (int)LDJewelState.NEXTGRADE) == (int)LDJewelState.NEXTGRADE)
            {
                bShowWarningPopup = true;
                break;
            }
        }

        if (bShowWarningPopup)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Upgrade_Warning", null, callback, null, true);
        }
        else
        {
            callback.Invoke();
        }
    }

#if UNITY_EDITOR || UNITY_ANDROID

    /// <summary>
    /// 안드로이드 SDK 버전 확인해서 리턴 / 어드민도 쓰일소지가 있어서 유틸로 뺀
    /// </summary>
    public static int GetSDKLevel()
    {
        int sdkInt = 0;

        IntPtr version = AndroidJNI.FindClass("android.os.Build$VERSION");
        //Get value of a static int variable SDK_INT 
        IntPtr SDK_INT = AndroidJNI.GetStaticFieldID(version, "SDK_INT", "I");
        sdkInt = AndroidJNI.GetStaticIntField(version, SDK_INT);
        return sdkInt;
    }
#endif




    #region [util functions]

    /// <summary>
    /// 공용 www 오류 표시 함수
    /// </summary>
    public static void ShowWWWError(string wwwError, int wwwErrorPopupType = 0)
    {
        string sErrorPopupCode = string.Empty; ;

        switch(wwwErrorPopupType)
        {
            case (int)WWW_ErrorPopupType.ONLY_POPUP:
                sErrorPopupCode = "Public_Error_Popup_Only";
                break;
            case (int)WWW_ErrorPopupType.RESTART:
                sErrorPopupCode = "Public_Error_Popup_Restart";
                break;
            case(int)WWW_ErrorPopupType.QUIT:
                sErrorPopupCode = "Public_Error_Popup_Quit";
                break;

        }

        Debug.LogWarning("wwwError: " + wwwError);

        if(wwwErrorPopupType != (int)WWW_ErrorPopupType.NOPOPUP)
        {
            bool isShowPopup = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(sErrorPopupCode, new object[] {wwwError}, null, null, true);
            if(!isShowPopup)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", GetLanguage()), string.Empty, true);
            }
        }
    }
    #endregion

    private static int CompareByStartGrade(LDCharacterProperty a, LDCharacterProperty b)
    {
        return a.Start_Grade.CompareTo(b.Start_Grade);
    }
}
