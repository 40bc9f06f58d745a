using System;
using System.Collections.Generic;
using WELVAVEX;

/// <summary>
/// Characters with their equipment, skills, jewels, spirits and costumes, the jewel and spirit
/// inventories, and the training slots.
/// </summary>
public partial class NetDataManager
{
	#region Characters

	/// <summary>
	/// The player's characters as EFCharacterDetail sends them, keyed by character group.
	/// </summary>
	public void SetCharacterList(Dictionary<string, Character> dicCharacter)
	{
		netData.dicCharacter = dicCharacter ?? new Dictionary<string, Character>();
	}

	public void SetCharacter(Character kCharacter)
	{
		netData.dicCharacter[kCharacter.charGrp.ToString()] = kCharacter;
	}

	/// <summary>
	/// Forgets the characters (the intro's borrowed team).
	/// </summary>
	public void ClearCharacter()
	{
		netData.dicCharacter.Clear();
	}

	/// <summary>
	/// A character of the player, null for one never met; grade 0 means only its soul stones are
	/// held.
	/// </summary>
	public Character GetCharacter(int iCharGrp)
	{
		Character kCharacter;
		return netData.dicCharacter.TryGetValue(iCharGrp.ToString(), out kCharacter) ? kCharacter : null;
	}

	public List<Character> GetCharacterList()
	{
		return new List<Character>(netData.dicCharacter.Values);
	}

	/// <summary>
	/// The characters the player owns (grade above 0).
	/// </summary>
	public Dictionary<string, Character> GetUseAbleCharacterList()
	{
		Dictionary<string, Character> dicUsable = new Dictionary<string, Character>();
		foreach (KeyValuePair<string, Character> kv in netData.dicCharacter)
		{
			if (kv.Value.grade > 0)
			{
				dicUsable.Add(kv.Key, kv.Value);
			}
		}
		return dicUsable;
	}

	public bool IsHasCharacter(int iCharGrp)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		return kCharacter != null && kCharacter.grade > 0;
	}

	/// <summary>
	/// The account's character groups, as the account lists them.
	/// </summary>
	public int[] GetCharacterGroupIndexList()
	{
		return netData.kAccount.charGrps.ToArray();
	}

	/// <summary>
	/// How far exp has come through its level, in percent, by the character's Char_EXP group.
	/// </summary>
	public float GetCharExpPercent(int iCharGrp, int iGrade, int iExp)
	{
		LDCharacterProperty kProperty = new LDCharacterProperty(iCharGrp, iGrade, 0L);
		RowDataContainer.Char_EXP.DataSegment kLevel = TableManager.GetCharExpDataByInclusionExp(kProperty.EXPGroup, iExp);
		RowDataContainer.Char_EXP.DataSegment kNext = kLevel == null ? null : TableManager.GetCharExpData(kProperty.EXPGroup, kLevel.Level + 1);
		if (kNext == null || kNext.AccEXP <= kLevel.AccEXP)
		{
			return 100f;
		}
		return (iExp - kLevel.AccEXP) * 100f / (kNext.AccEXP - kLevel.AccEXP);
	}

	public int GetMySoulStoneCount(long lCharGrp)
	{
		return GetCurrency(CURRENCY.SOUL_STONE, lCharGrp);
	}

	/// <summary>
	/// Soul stones the next step takes: getting the character, then each evolution.
	/// </summary>
	public int GetNextSoulStoneCount(long lCharGrp)
	{
		Character kCharacter = GetCharacter((int)lCharGrp);
		RowDataContainer.Evolution_Grade.DataSegment kGrade;
		if (kCharacter == null || kCharacter.grade <= 0)
		{
			RowDataContainer.Char_List.DataSegment kChar = TableManager.GetChar_ListByCharGroupIndex((int)lCharGrp);
			kGrade = kChar == null ? null : TableManager.GetEvolution_GradeByGrade(kChar.Start_Grade);
			return kGrade == null ? 0 : kGrade.GetSoulStone;
		}
		kGrade = TableManager.GetEvolution_GradeByGrade(kCharacter.grade + 1);
		return kGrade == null ? kCharacter.soulStone : kGrade.EvolSoulStone;
	}

	#endregion

	#region Equipment

	/// <summary>
	/// A character's equipment part; an empty part reads as grade 1, level 1.
	/// </summary>
	public Character.Equip GetCharacterEquip(int iCharGrp, int iParts)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		Character.Equip kEquip;
		if (kCharacter != null && kCharacter.items.TryGetValue(iParts.ToString(), out kEquip))
		{
			return kEquip;
		}
		kEquip = new Character.Equip();
		kEquip.grade = 1;
		kEquip.level = 1;
		return kEquip;
	}

	public int GetItemAdvanceCount(int iCharGrp)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		return kCharacter == null ? 0 : kCharacter.itemAdvance;
	}

	public void SetItemAdvanceCount(int iCharGrp, int iItemAdvance)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter != null)
		{
			kCharacter.itemAdvance = iItemAdvance;
		}
	}

	/// <summary>
	/// An equipment evolution: the part's new grade and the materials it used (the quick evolution's
	/// callers apply its costs themselves).
	/// </summary>
	public void SetItemEvolution(EFItemEvol.Ack kAck)
	{
		SetEquipGrade(kAck.charGrp, kAck.parts, kAck.grade);
		SetCItemInfoList(kAck.materials);
	}

	public void SetItemEvolution(EFItemAutoEvol.Ack kAck)
	{
		SetEquipGrade(kAck.charGrp, kAck.parts, kAck.grade);
	}

	void SetEquipGrade(int iCharGrp, int iParts, int iGrade)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter == null)
		{
			return;
		}
		Character.Equip kEquip;
		if (!kCharacter.items.TryGetValue(iParts.ToString(), out kEquip))
		{
			kEquip = new Character.Equip();
			kEquip.level = 1;
			kCharacter.items[iParts.ToString()] = kEquip;
		}
		kEquip.grade = iGrade;
	}

	/// <summary>
	/// A part has evolved past the character's advance: nothing more until the character advances.
	/// </summary>
	public bool IsAbleAdvanceEquipment(int iEquipGrade, int iItemAdvance)
	{
		return iEquipGrade > iItemAdvance;
	}

	public bool IsAbleAdvanceEquipmentOne(int iCharGrp, int iParts)
	{
		return IsAbleAdvanceEquipment(GetCharacterEquip(iCharGrp, iParts).grade, GetItemAdvanceCount(iCharGrp));
	}

	public bool IsAbleAdvanceEquipmentOne(Character kCharacter, int iParts)
	{
		return kCharacter != null && IsAbleAdvanceEquipmentOne(kCharacter.charGrp, iParts);
	}

	/// <summary>
	/// The parts not yet evolved past the character's advance.
	/// </summary>
	public List<int> GetPartsListByUnAbleAdvance(int iCharGrp)
	{
		List<int> ltParts = new List<int>();
		for (int iParts = PART_TYPE.PART_WEAPON; iParts <= PART_TYPE.PART_MAX; iParts++)
		{
			if (!IsAbleAdvanceEquipmentOne(iCharGrp, iParts))
			{
				ltParts.Add(iParts);
			}
		}
		return ltParts;
	}

	/// <summary>
	/// The character can advance: it is owned, below the top equipment grade and every part has
	/// evolved past its current advance.
	/// </summary>
	public bool IsAbleAdvanceEquipment(int iCharGrp)
	{
		return IsHasCharacter(iCharGrp) && GetItemAdvanceCount(iCharGrp) < TableManager.GetMaxEquipmentGrade()
			&& GetPartsListByUnAbleAdvance(iCharGrp).Count == 0;
	}

	#endregion

	#region Skills

	public int GetMyCharacterSkillLevel(int iCharGrp, long lSkillIndex)
	{
		return GetSkillLevel(iCharGrp, lSkillIndex, false);
	}

	public int GetMyCharacterAuraLevel(int iCharGrp, long lSkillIndex)
	{
		return GetSkillLevel(iCharGrp, lSkillIndex, true);
	}

	int GetSkillLevel(int iCharGrp, long lSkillIndex, bool bAura)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		Character.Skill kSkill;
		if (kCharacter != null && (bAura ? kCharacter.passive : kCharacter.active).TryGetValue(lSkillIndex.ToString(), out kSkill))
		{
			return kSkill.level;
		}
		return 0;
	}

	/// <summary>
	/// A skill's new level; type 2 is an aura, the others active skills.
	/// </summary>
	public void SetSkillsLevel(int iCharGrp, long lSkillIndex, int iType, int iLevel)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter == null)
		{
			return;
		}
		Dictionary<string, Character.Skill> dicSkill = iType == 2 ? kCharacter.passive : kCharacter.active;
		Character.Skill kSkill;
		if (!dicSkill.TryGetValue(lSkillIndex.ToString(), out kSkill))
		{
			kSkill = new Character.Skill();
			dicSkill[lSkillIndex.ToString()] = kSkill;
		}
		kSkill.level = iLevel;
	}

	#endregion

	#region Jewels

	public List<Jewel> GetAccJewelList()
	{
		return new List<Jewel>(netData.dicJewel.Values);
	}

	public Jewel GetAccJewel(long lGid)
	{
		Jewel kJewel;
		return netData.dicJewel.TryGetValue(lGid, out kJewel) ? kJewel : null;
	}

	/// <summary>
	/// A jewel in the inventory, new or changed; a new one marks the inventory as new.
	/// </summary>
	public void SetAccJewel(Jewel kJewel)
	{
		if (kJewel == null || kJewel.gid == 0)
		{
			return;
		}
		if (!netData.dicJewel.ContainsKey(kJewel.gid))
		{
			netData.bNewJewel = true;
		}
		netData.dicJewel[kJewel.gid] = kJewel;
		EventListener.TriggerEvent("UpdateAccJewel", kJewel);
	}

	public void RemoveAccJewel(long lGid)
	{
		netData.dicJewel.Remove(lGid);
	}

	public void RemoveAccJewel(List<long> ltGid)
	{
		foreach (long lGid in ltGid)
		{
			RemoveAccJewel(lGid);
		}
	}

	public int GetAccLimitJewel()
	{
		return netData.iLimitJewel;
	}

	public void SetAccLimitJewel(int iSize)
	{
		netData.iLimitJewel = iSize;
	}

	public bool IsNewJewel()
	{
		return netData.bNewJewel;
	}

	public void SetNewJewelState(bool bNew)
	{
		netData.bNewJewel = bNew;
	}

	public Jewel GetCharacterJewelSlot(int iCharGrp, int iSlot)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		Jewel kJewel;
		return kCharacter != null && kCharacter.jewels.TryGetValue(iSlot.ToString(), out kJewel) ? kJewel : null;
	}

	public void SetCharacterJewelSlot(int iCharGrp, int iSlot, Jewel kJewel)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter == null)
		{
			return;
		}
		if (kJewel == null || kJewel.idx == 0)
		{
			kCharacter.jewels.Remove(iSlot.ToString());
		}
		else
		{
			kCharacter.jewels[iSlot.ToString()] = kJewel;
		}
		EventListener.TriggerEvent("UpdateJewelSlot", kJewel);
	}

	/// <summary>
	/// A jewel slot opens at the character level the JewelSlot table names.
	/// </summary>
	public bool IsUseAbleJewelSlot(int iCharGrp, int iSlot)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		RowDataContainer.JewelSlot.DataSegment kSlot = TableManager.GetJewelSlotByIndex(iSlot);
		return kCharacter != null && kSlot != null && kCharacter.level >= kSlot.NeedLevel;
	}

	/// <summary>
	/// Asks before shine jewels are used up; callback goes on with the use.
	/// </summary>
	public void CheckImportantJewel(List<long> ltGid, Action callback)
	{
		new Util().CheckImportantJewel(ltGid, callback);
	}

	#endregion

	#region Spirits

	public List<Spirit> GetAccSpiritList()
	{
		return new List<Spirit>(netData.dicSpirit.Values);
	}

	public Spirit GetAccSpirit(long lGid)
	{
		Spirit kSpirit;
		return netData.dicSpirit.TryGetValue(lGid, out kSpirit) ? kSpirit : null;
	}

	/// <summary>
	/// A spirit in the inventory, new or changed; gained spirits are announced with where they came
	/// from.
	/// </summary>
	public void SetSpiritInfo(Spirit kSpirit, int actingType = 0, long placeType = 0, long placeValue = 0)
	{
		if (kSpirit == null || kSpirit.gid == 0)
		{
			return;
		}
		netData.dicSpirit[kSpirit.gid] = kSpirit;
		EventListener.TriggerEvent("UpdateAccSpirit", kSpirit);
		if (placeType != 0)
		{
			Singleton<GameManager>.instance.ChatManager.GainSpiritNotice(kSpirit.gid, (int)placeType, (int)placeValue);
		}
	}

	public void RemoveAccSpirit(long lGid)
	{
		netData.dicSpirit.Remove(lGid);
	}

	public int GetAccLimitSpiritSize()
	{
		return netData.iLimitSpiritSize;
	}

	public void SetAccLimitSpiritSize(int iSize)
	{
		netData.iLimitSpiritSize = iSize;
	}

	/// <summary>
	/// The character's spirit, null when none is equipped.
	/// </summary>
	public Spirit GetCharacterSpirit(int iCharGrp)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		return kCharacter == null || kCharacter.spirit == null || kCharacter.spirit.gid == 0 ? null : kCharacter.spirit;
	}

	public void SetCharacterSpirit(int iCharGrp, Spirit kSpirit)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter != null)
		{
			kCharacter.spirit = kSpirit ?? new Spirit();
			EventListener.TriggerEvent("UpdateCharacterSpirit");
		}
	}

	/// <summary>
	/// Asks before spirits of the top grade are used up; callback goes on with the use.
	/// </summary>
	public void CheckImportantSpirit(List<long> ltGid, Action callback)
	{
		foreach (long lGid in ltGid)
		{
			Spirit kSpirit = GetAccSpirit(lGid);
			if (kSpirit != null && (Util.GetSpiritState(kSpirit) & (int)Common.SPIRIT_STATE.MAX_SPIRIT_GRADE) != 0)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Upgrade_Warning", null, callback, null, true);
				return;
			}
		}
		callback();
	}

	#endregion

	#region Costumes

	/// <summary>
	/// A costume the answers tell is owned: bought, or taken off.
	/// </summary>
	public void AddCostume(int iCostumeID)
	{
		netData.setCostume.Add(iCostumeID);
	}

	/// <summary>
	/// 0 not owned and not on sale, 1 worn with time left (id 0 wears the default), 3 worn with its
	/// time ended or owned (the character's own, not sold, or one bought), 5 on sale and its
	/// conditions met, 6 on sale with conditions unmet.
	/// </summary>
	public int GetCostumeState(int iCharGrp, int iCostumeID)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter != null && TableManager.GetCharacterCostumeByCostumeID(iCharGrp, kCharacter.costume.id).CostumeID == iCostumeID)
		{
			return kCharacter.costume.expire == 0 || GetCostumeExpireDate(kCharacter.costume) > GetServerTime() ? 1 : 3;
		}
		RowDataContainer.CharacterCostume.DataSegment kCostume = TableManager.GetCharacterCostumeByCostumeID(iCostumeID);
		if (kCharacter != null && kCostume != null && (kCostume.Costume_Type != 1 || netData.setCostume.Contains(iCostumeID)))
		{
			return 3;
		}
		if (kCostume != null && TableManager.GetCostumeShopList().Contains(kCostume))
		{
			return CostumeInfoPanel.CheckShopCostumeCondtion(kCostume) ? 5 : 6;
		}
		return 0;
	}

	static DateTime GetCostumeExpireDate(Costume kCostume)
	{
		return DateTime.SpecifyKind(DateTime.UnixEpoch.AddMilliseconds(kCostume.expire), DateTimeKind.Unspecified);
	}

	/// <summary>
	/// Time left on the worn costume; empty for one that never ends.
	/// </summary>
	public string GetCostumeRemainingTimeStr(int iCharGrp, int iCostumeID)
	{
		Character kCharacter = GetCharacter(iCharGrp);
		if (kCharacter == null || kCharacter.costume.id != iCostumeID || kCharacter.costume.expire == 0)
		{
			return string.Empty;
		}
		return Util.ParseDateTimeRemain(GetCostumeExpireDate(kCharacter.costume) - GetServerTime());
	}

	/// <summary>
	/// Time left of the costume's sale; empty for one always on sale.
	/// </summary>
	public string GetCostumeShopTimeStr(int iCostumeID)
	{
		RowDataContainer.CharacterCostume.DataSegment kCostume = TableManager.GetCharacterCostumeByCostumeID(iCostumeID);
		if (kCostume == null || kCostume.Costume_Sell_EndDate == "0")
		{
			return string.Empty;
		}
		return Util.ParseDateTimeRemain(DateTime.Parse(kCostume.Costume_Sell_EndDate) - GetLocalTime());
	}

	#endregion

	#region Training

	public Dictionary<int, Account.Training> GetTrainingSlot()
	{
		return netData.dicTraining;
	}

	public Account.Training GetTraining(int iSlot)
	{
		Account.Training kTraining;
		return netData.dicTraining.TryGetValue(iSlot, out kTraining) ? kTraining : null;
	}

	public void SetTraining(Account.Training kTraining)
	{
		if (kTraining != null)
		{
			netData.dicTraining[kTraining.idx] = kTraining;
		}
	}

	public int GetTrainingCount()
	{
		return netData.dicTraining.Count;
	}

	/// <summary>
	/// The slot training a character, -1 for none.
	/// </summary>
	public int GetTrainingSlotIndex(int iCharGrp)
	{
		foreach (Account.Training kTraining in netData.dicTraining.Values)
		{
			if (kTraining.charGrp == iCharGrp)
			{
				return kTraining.idx;
			}
		}
		return -1;
	}

	/// <summary>
	/// A slot's level; 0 for a slot not opened.
	/// </summary>
	public int GetTrainingSlotLevel(int iSlot)
	{
		Account.Training kTraining = GetTraining(iSlot);
		return kTraining == null ? 0 : kTraining.level;
	}

	public void SetTrainingIndexCharGrpClear(int iSlot)
	{
		Account.Training kTraining = GetTraining(iSlot);
		if (kTraining != null)
		{
			kTraining.charGrp = 0;
		}
	}

	/// <summary>
	/// When the slot's character last gained exp.
	/// </summary>
	public void SetTrainingUpdateTime(int iSlot, DateTime kDate, DateTime kNext)
	{
		Account.Training kTraining = GetTraining(iSlot);
		if (kTraining != null)
		{
			kTraining.date = kDate;
		}
	}

	/// <summary>
	/// Training tickets held (a currency).
	/// </summary>
	public int GetTrainingTicket()
	{
		return GetCurrency(CURRENCY.TRAIN_TICKET);
	}

	public void SetTrainingTicket(int iCount)
	{
		SetCurrency(CURRENCY.TRAIN_TICKET, iCount, 0);
	}

	#endregion
}
