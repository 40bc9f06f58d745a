/// <summary>
/// Compares two LDUsableSlotAgent skill slots for sorting and fits the shape of a
/// Comparison&lt;LDUsableSlotAgent&gt;, where a negative result puts A first. SortBySkillType ranks
/// SKILL_HEAL slots first and SKILL_SUMMON slots second. Slots that tie on those checks and both
/// have no instance effect compare equal. Otherwise SortByInstanceEffect breaks the tie by reading
/// the effect table and each slot's buffs.
/// </summary>
public class AutoSkillHelper
{
	public AutoSkillHelper()
	{
	}

	/// <summary>
	/// Each pair of checks only decides when exactly one side matches. For example, heal against
	/// heal passes both heal checks and moves on to the summon checks.
	/// </summary>
	public static int SortBySkillType(LDUsableSlotAgent A, LDUsableSlotAgent B)
	{
		if (A.kLDProperty.GetSkillProperty().Skill_Type == "SKILL_HEAL" && B.kLDProperty.GetSkillProperty().Skill_Type != "SKILL_HEAL") return -1;
		if (A.kLDProperty.GetSkillProperty().Skill_Type != "SKILL_HEAL" && B.kLDProperty.GetSkillProperty().Skill_Type == "SKILL_HEAL") return 1;

		if (A.kLDProperty.GetSkillProperty().Skill_Type == "SKILL_SUMMON" && B.kLDProperty.GetSkillProperty().Skill_Type != "SKILL_SUMMON") return -1;
		if (A.kLDProperty.GetSkillProperty().Skill_Type != "SKILL_SUMMON" && B.kLDProperty.GetSkillProperty().Skill_Type == "SKILL_SUMMON") return 1;

		// If only one side has an instance effect, SortByInstanceEffect puts that side first at
		// its opening check.
		if (A.kLDProperty.GetSkillProperty().Skills_InstanceEffect == 0 && B.kLDProperty.GetSkillProperty().Skills_InstanceEffect == 0) return 0;

		return SortByInstanceEffect(A, B);
	}

	/// <summary>
	/// Checks run in a fixed chain, and the first check that differs decides the order: having an
	/// effect, a BUFFID effect type, a CUR_HP buff, a BuffIFF 0 buff, a BuffIFF 0 entry in
	/// AddBuffList, a non-"0" Condition_Type, and then a non-empty AddBuffList. Reached from
	/// SortBySkillType, both IDs are nonzero by this point.
	/// </summary>
	public static int SortByInstanceEffect(LDUsableSlotAgent A, LDUsableSlotAgent B)
	{
		// 1. 버프 > 범위스킬 > 공격력
		if (A.kLDProperty.GetSkillProperty().Skills_InstanceEffect != 0 && B.kLDProperty.GetSkillProperty().Skills_InstanceEffect == 0) return -1;
		if (A.kLDProperty.GetSkillProperty().Skills_InstanceEffect == 0 && B.kLDProperty.GetSkillProperty().Skills_InstanceEffect != 0) return 1;

		// Both lookups are used without a null check, so each effect ID must exist in the table.
		RowDataContainer.Skills_InstanceEffect.DataSegment EffectA = TableManager.GetInstanceEffectByID(A.kLDProperty.GetSkillProperty().Skills_InstanceEffect);
		RowDataContainer.Skills_InstanceEffect.DataSegment EffectB = TableManager.GetInstanceEffectByID(B.kLDProperty.GetSkillProperty().Skills_InstanceEffect);

		if (EffectA.EffectType == "BUFFID" && EffectB.EffectType != "BUFFID") return -1;
		if (EffectA.EffectType != "BUFFID" && EffectB.EffectType == "BUFFID") return 1;

		bool A_Beneficial = false;
		bool B_Beneficial = false;
		if (EffectA.EffectType == "BUFFID" && EffectB.EffectType == "BUFFID")
		{
			bool A_Hp = false;
			for (int i = 0; i < EffectA.EffectValue.Length; i++)
			{
				// Empty and "0" entries are skipped. Every other entry is parsed as a buff ID with
				// long.Parse, which throws on text that is not a number.
				if (string.IsNullOrEmpty(EffectA.EffectValue[i]) == true || EffectA.EffectValue[i] == "0") continue;

				LDBuffProperty kBuffProperty = new LDBuffProperty(long.Parse(EffectA.EffectValue[i]), A.kLDProperty.GetSkillProperty().Level);

				// A buff whose Parameter is CUR_HP sets the HP flag and is not also tested for
				// BuffIFF.
				if (kBuffProperty.Parameter == TypeConverter.TYPE.CUR_HP.ToString()) 
					A_Hp = true;
				else if (kBuffProperty.BuffIFF == 0) 
					A_Beneficial = true;
			}

			bool B_Hp = false;
			for (int i = 0; i < EffectB.EffectValue.Length; i++)
			{
				if (string.IsNullOrEmpty(EffectB.EffectValue[i]) == true || EffectB.EffectValue[i] == "0") continue;

				LDBuffProperty kBuffProperty = new LDBuffProperty(long.Parse(EffectB.EffectValue[i]), B.kLDProperty.GetSkillProperty().Level);

				if (kBuffProperty.Parameter == TypeConverter.TYPE.CUR_HP.ToString()) 
					B_Hp = true;
				else if (kBuffProperty.BuffIFF == 0) 
					B_Beneficial = true;
			}

			// An HP buff outranks a BuffIFF 0 buff, which is checked only when both or neither
			// side has an HP buff.
			if (A_Hp && B_Hp == false) return -1;
			if (A_Hp == false && B_Hp) return 1;

			if (A_Beneficial && B_Beneficial == false) return -1;
			if (A_Beneficial == false && B_Beneficial) return 1;
		}

		// The flags are reset so this stage compares only the slots' added buffs, not the effect
		// buffs counted above.
		A_Beneficial = false;
		B_Beneficial = false;
		for (int i = 0; i < A.AddBuffList.Count; i++)
		{
			LDBuffProperty kBuffProperty = new LDBuffProperty(A.AddBuffList[i].BuffID, A.AddBuffList[i].BuffLevel);
			if (kBuffProperty.BuffIFF == 0) A_Beneficial = true; 
		}
		for (int i = 0; i < B.AddBuffList.Count; i++)
		{
			LDBuffProperty kBuffProperty = new LDBuffProperty(B.AddBuffList[i].BuffID, B.AddBuffList[i].BuffLevel);
			if (kBuffProperty.BuffIFF == 0) B_Beneficial = true; 
		}

		if (A_Beneficial && B_Beneficial == false) return -1;
		if (A_Beneficial == false && B_Beneficial) return 1;

		// A slot whose effect has any Condition_Type other than "0" ranks ahead of one with "0".
		if (EffectA.Condition_Type != "0" && EffectB.Condition_Type == "0") return -1;
		if (EffectA.Condition_Type == "0" && EffectB.Condition_Type != "0") return 1;

		// 3. 효과 > 범위스킬
		if (A.AddBuffList.Count > 0 && B.AddBuffList.Count <= 0) return -1;
		// Mirror of the check above: the slot with any added buff comes first.
		if (A.AddBuffList.Count <= 0 && B.AddBuffList.Count > 0) return 1;

		// All checks tied, so the sort may place these two in either order.
		return 0;
	}
}
