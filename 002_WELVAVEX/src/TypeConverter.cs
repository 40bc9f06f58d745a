using System;
using UnityEngine;

/// <summary>
/// Stat, buff and condition ids, read from table text (Parameter, Main_Status, StatC...) by name.
/// The member names are the table codes; ParameterLimitCheck looks limits up by the name too.
/// </summary>
public static class TypeConverter
{
	public enum TYPE
	{
		NONE,
		UNDIFINED,
		NORMAL,

		// Basic stats.
		ATK,
		DEF,
		HP,
		MP,
		CUR_HP,
		CUR_MP,
		STARTMP,
		ACC,
		ACC_RAT,
		AVD,
		AVD_RAT,
		ATKSPD,
		CRI_RAT,
		CRIDM_RAT,
		CRI_AVOID,
		CRI_DEF,
		FINAL_ACC_RAT,
		FINAL_CRI_RAT,
		DEF_PEN,
		DR,
		ADD_DMG,
		TRUE_DMG,
		VAMP,
		HEAL_ADD,
		HEAL_ADD_RAT,
		COMING_HEAL,
		HP_PER_HIT,
		MP_PER_HIT,
		HP_REGEN_PER_TICK,
		MP_REGEN_PER_TICK,
		COOLTIME_RATE,
		MANACOST_RATE,
		GIVE_DOT_RAT,
		TAKE_DOT_RAT,
		SHIELD,
		TARGET_ORDER,

		// Attribute stats.
		ATT_BONUS,
		ATT_PENAL,
		TO_ATTRIBUTE_WEAKEN,
		ME_1_ATK,
		ME_1_DEF,
		ME_2_ATK,
		ME_2_DEF,
		ME_3_ATK,
		ME_3_DEF,
		ME_4_ATK,
		ME_4_DEF,
		ME_5_ATK,
		ME_5_DEF,
		ME_6_ATK,
		ME_6_DEF,
		YOU_1_ATK,
		YOU_1_DEF,
		YOU_1_CRI_RAT,
		YOU_1_CRIDM_RAT,
		YOU_2_ATK,
		YOU_2_DEF,
		YOU_2_CRI_RAT,
		YOU_2_CRIDM_RAT,
		YOU_3_ATK,
		YOU_3_DEF,
		YOU_3_CRI_RAT,
		YOU_3_CRIDM_RAT,
		YOU_4_ATK,
		YOU_4_DEF,
		YOU_4_CRI_RAT,
		YOU_4_CRIDM_RAT,
		YOU_5_ATK,
		YOU_5_DEF,
		YOU_5_CRI_RAT,
		YOU_5_CRIDM_RAT,
		YOU_6_ATK,
		YOU_6_DEF,
		YOU_6_CRI_RAT,
		YOU_6_CRIDM_RAT,

		// Conditions.
		STUN,
		STUN_AFTER,
		STONE,
		STONE_AFTER,
		SHOCK,
		SHOCK_AFTER,
		FREEZE,
		FREEZE_AFTER,
		STOP,
		SILENCE,
		BLIND,
		CONFUSION,
		IMMORTAL,
		BLEED,
		POISON,
		IGNITE,
		DISEASE,

		// Resistances.
		DEBUFF_IMMUNE,
		DAMAGE_IMMUNE,
		DOT_IMMUNE,
		ALLSTUN_IMMUNE,
		STUN_IMMUNE,
		STONE_IMMUNE,
		SHOCK_IMMUNE,
		FREEZE_IMMUNE,
		SILENCE_IMMUNE,
		BLIND_IMMUNE,
		CONFUSION_IMMUNE,
		BLEED_IMMUNE,
		POISON_IMMUNE,
		IGNITE_IMMUNE,
		DISEASE_IMMUNE,
	}

	/// <summary>
	/// Table code to id: empty text gives NONE and a code that is not a member gives UNDIFINED.
	/// </summary>
	public static TYPE ConvertType(string strType)
	{
		if (string.IsNullOrEmpty(strType))
			return TYPE.NONE;

		TYPE enType;
		if (Enum.TryParse<TYPE>(strType.Trim(), false, out enType) && Enum.IsDefined(typeof(TYPE), enType))
			return enType;
		return TYPE.UNDIFINED;
	}

	/// <summary>
	/// Display text of a stat value. Ratio codes (names holding "RAT") are stored as fractions and
	/// shown as percents: CRI_RAT 0.05 gives "5%"; other codes give whole numbers with thousands
	/// separators. bPlusSign puts "+" before positive values.
	/// </summary>
	public static string GetValToTypeString(string strType, float fValue, bool bPlusSign = true)
	{
		string strValue;
		if (!string.IsNullOrEmpty(strType) && strType.Contains("RAT"))
			strValue = (fValue * 100f).ToString("#,##0.#") + "%";
		else
			strValue = Mathf.RoundToInt(fValue).ToString("#,##0");

		if (bPlusSign && fValue > 0f)
			strValue = "+" + strValue;
		return strValue;
	}
}
