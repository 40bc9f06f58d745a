/*
 * Static lookups over game data sheets held in the GameManager singleton's repository: character
 * experience and categories, skills, buffs and auras, account levels and profile visuals, quests
 * and achievements. Most methods follow one path. They check that the repository exists, fetch a
 * named sheet from a table group, cast it to its row-container type, run that container's query,
 * and turn a non-empty result chunk into one row or a typed array, returning null at any failed
 * step. Level-ranged methods such as GetBuff and FindSkillUseLevelInfos build on the array getters
 * and bracket a level with the nearest rows at or below it and at or above it. Other helpers
 * derive values from several rows, such as account level from total experience, summed upgrade
 * points, quest text sorted by Index, and fallback images and colours. This class keeps no
 * results, so each call queries the repository again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RowDataContainer;
public partial class TableManager
	{
		/// <summary>
		/// Returns the Char_EXP rows of one experience group, in the order the container's query
		/// gives them. Returns null when the repository or sheet is missing or the group matches no
		/// rows.
		/// </summary>
		public static Char_EXP.DataSegment[] GetCharExpByExpGroup(int ExpGroupID)
		{
			// A repository that is not loaded yet gives null instead of an exception. The same
			// guard opens each repository lookup below.
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				// The as cast turns a missing sheet, or a sheet of another type, into null, which
				// the next check catches.
				Char_EXP kExp = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_EXP") as Char_EXP;
				if (kExp == null)
					return null;

				ResultDataChunk kResultDataChunk = kExp.GetCharExpByExpGroup(ExpGroupID);
				// A null chunk and an empty chunk both fall through to the final return null, so
				// callers only need to test for null.
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Char_EXP.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan of the group that returns the first row whose Level equals the argument.
		/// Returns null when the group or the level is absent, and duplicate levels resolve to the
		/// earliest row.
		/// </summary>
		public static Char_EXP.DataSegment GetCharExpData(int ExpGroupID, int Level)
		{
			Char_EXP.DataSegment[] kCharExpArray = GetCharExpByExpGroup(ExpGroupID);
			if (kCharExpArray == null)
				return null;
			for(int i = 0; i < kCharExpArray.Length; ++ i)
			{
				if(kCharExpArray[i].Level == Level)
				{
					return kCharExpArray[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Picks the row for an accumulated experience value by scanning for the first row whose
		/// AccEXP exceeds exp and returning the row before it. For example, with AccEXP values 0,
		/// 100, 300 and exp 150, index 2 (300) is the first to exceed, so the row at index 1 is
		/// returned.
		/// </summary>
		public static Char_EXP.DataSegment GetCharExpDataByInclusionExp(int ExpGroupID, int exp)
		{
			Char_EXP.DataSegment[] kCharExpArray = GetCharExpByExpGroup(ExpGroupID);
			if (kCharExpArray == null)
				return null;
			// The scan starts at index 1 so that i - 1 is always a valid index. With exp below the
			// second row's AccEXP, the first row is returned even if exp is also below that row's
			// AccEXP.
			for (int i = 1; i < kCharExpArray.Length; ++i)
			{
				if (kCharExpArray[i].AccEXP > exp)
				{
					return kCharExpArray[i - 1];
				}
			}
			// No row exceeds exp, as with exp 500 in the example above, so the last row is
			// returned. A single-row group also lands here because the loop never runs.
			return kCharExpArray[kCharExpArray.Length - 1];
		}
		/// <summary>
		/// Fetches the group twice, once directly and once inside GetCharExpData, to seed the level
		/// 1 row.
		/// </summary>
		public static Char_EXP.DataSegment GetCharExpDataMaxLevel(int ExpGroupID)
		{
			Char_EXP.DataSegment[] kCharExpArray = GetCharExpByExpGroup(ExpGroupID);
			// The scan starts from the level 1 row when there is one, and every row with a greater Level replaces
			// it. Table order therefore does not matter.
			Char_EXP.DataSegment max = GetCharExpData(ExpGroupID, 1);
			for (int i = 0; i < kCharExpArray.Length; ++i)
			{
				// The strict comparison keeps the first row met among rows of equal Level.
				if (max == null || max.Level < kCharExpArray[i].Level)
				{
					max = kCharExpArray[i];
				}
			}
			return max;
		}

		/// <summary>
		/// Returns the Char_List rows matched by the container's category query, or null on any
		/// missing step or an empty result.
		/// </summary>
		public static Char_List.DataSegment[] GetCharListByCharacterCategory(int category)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Char_List kCharList = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_List") as Char_List;
				if (kCharList == null)
					return null;

				ResultDataChunk kResultDataChunk = kCharList.GetChar_ListByCharacterCategory(category);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Char_List.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Returns every row of the Char_Category sheet without filtering. The row count is read
		/// from the sheet container itself instead of a query chunk.
		/// </summary>
		public static Char_Category.DataSegment[] GetCharCategoty()
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Char_Category kCharCategory = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Category") as Char_Category;
				if (kCharCategory == null)
					return null;

				if (kCharCategory != null && kCharCategory.GetDataUnitCount() > 0)
				{
					return kCharCategory.GetDataUnitsToArrayByType<Char_Category.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Takes only the first row of the result, so further rows sharing the index are ignored.
		/// </summary>
		public static Char_Change.DataSegment GetChar_ChangeByEvolution_Group_Index(int index)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Char_Change kChar_Change = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Change") as Char_Change;
				if (kChar_Change == null)
					return null;

				ResultDataChunk kResultDataChunk = kChar_Change.GetChar_ChangeByEvolution_Group_Index(index);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Char_Change.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the Char_Change_Image row for an image file that suits the client's current
		/// language and the server market.
		/// </summary>
		public static Char_Change_Image.DataSegment GetChar_Change_ImageByImageFile(string image, string language)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Char_Change_Image kChar_Change_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Character, "Char_Change_Image") as Char_Change_Image;
				if (kChar_Change_Image == null)
					return null;

				ResultDataChunk kResultDataChunk = kChar_Change_Image.GetChar_Change_ImageByImageFile(image);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					Char_Change_Image.DataSegment[] kChar_Change_ImageArray = kResultDataChunk.GetDataUnitsToArrayByType<Char_Change_Image.DataSegment>();
					foreach (Char_Change_Image.DataSegment kChar_Change_Image_Temp in kChar_Change_ImageArray)
					{
						// The filter compares with Util.GetLanguageString(), not the language
						// argument, so the argument does not affect which row is chosen.
						if(kChar_Change_Image_Temp.Language.Equals(Util.GetLanguageString()))
						{
							// A Market of 0 matches any server market. Otherwise the row must
							// match the server market type. The first qualifying row in result
							// order wins, so a market-0 row listed before a market-specific row
							// shadows it.
							if (kChar_Change_Image_Temp.Market == 0)
							{
								return kChar_Change_Image_Temp;
							}
							else if (kChar_Change_Image_Temp.Market == Util.GetServerMarketTpye())
							{
								return kChar_Change_Image_Temp;
							}
						}
						
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Returns all Buffs rows sharing the ID, typically one per Buff_Level, or null when
		/// nothing matches.
		/// </summary>
		public static Buffs.DataSegment[] GetBuffByBuffID(long BuffID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Buffs kBuf = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Buffs") as Buffs;
				if (kBuf == null)
					return null;

				ResultDataChunk kResultDataChunk = kBuf.GetBuffsByBuffID(BuffID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Buffs.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Brackets a level with two rows: [0] has the greatest Buff_Level at or below Level, and
		/// [1] has the smallest Buff_Level at or above it. With levels 1, 5 and 10, Level 7 gives
		/// rows 5 and 10, and Level 5 gives row 5 in both slots.
		/// </summary>
		public static Buffs.DataSegment[] GetBuff(long BuffID, int Level)
		{
			Buffs.DataSegment kLowerbound = null;
			Buffs.DataSegment kUpperbound = null;
			Buffs.DataSegment[] kBuffs = GetBuffByBuffID(BuffID);
			if (kBuffs != null)
			{
				foreach (Buffs.DataSegment kBuff in kBuffs)
				{
					// The two tests are independent, so a row with Buff_Level equal to Level fills
					// both bounds.
					if (kBuff.Buff_Level <= Level)
					{
						// Strict comparisons keep the first row met when two rows share a
						// Buff_Level.
						if (kLowerbound == null || kLowerbound.Buff_Level < kBuff.Buff_Level)
							kLowerbound = kBuff;
					}

					if (kBuff.Buff_Level >= Level)
					{
						if (kUpperbound == null || kUpperbound.Buff_Level > kBuff.Buff_Level)
							kUpperbound = kBuff;
					}
				}
			}

			// Above the highest row, as with Level 12 in the example, the upper slot repeats the
			// lower row (10). Below the lowest row, as with Level 0, [0] stays null while [1]
			// holds row 1.
			if(kUpperbound == null)
				kUpperbound = kLowerbound;

			// The array is always two elements long, even when no rows were found. In that case
			// both elements are null, so callers must check the elements, not the array.
			return new Buffs.DataSegment[]{ kLowerbound, kUpperbound };
		}

		/// <summary>
		/// Returns the first Skills row for the ID, or null when the repository, sheet or row is
		/// missing.
		/// </summary>
		public static Skills.DataSegment GetSkillBySkillID(long SkillID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills kSkill = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills") as Skills;
				if (kSkill == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkill.GetSkillsByID(SkillID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first Skills_Apply row for the apply ID, or null on any missing step.
		/// </summary>
		public static Skills_Apply.DataSegment GetSkillApplyByApplyID(long ApplyID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Apply kSkillApply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Apply") as Skills_Apply;
				if (kSkillApply == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillApply.GetSkills_ApplyByApplyID(ApplyID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills_Apply.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns every Skills_Use row sharing the use index, one per level as used by
		/// FindSkillUseLevelInfos, or null when none exist.
		/// </summary>
		public static Skills_Use.DataSegment[] GetSkillUseByUseIndex(int UseIndex)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Use kSkillUse = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Use") as Skills_Use;
				if (kSkillUse == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillUse.GetSkillUseByUseIndex(UseIndex);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Skills_Use.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Same bracketing as GetBuff, applied to the Level field of Skills_Use rows: [0] is the
		/// nearest row at or below Level, and [1] is the nearest at or above it, or a repeat of [0]
		/// when none is higher.
		/// </summary>
		public static Skills_Use.DataSegment[] FindSkillUseLevelInfos(int UseIndex, int Level)
		{
			Skills_Use.DataSegment kLowerbound = null;
			Skills_Use.DataSegment kUpperbound = null;
			Skills_Use.DataSegment[] kSkillUses = GetSkillUseByUseIndex(UseIndex);
			if(kSkillUses != null)
			{
				for(int i = 0; i < kSkillUses.Length; ++ i)
				{
					if (kSkillUses[i].Level <= Level)
					{
						if (kLowerbound == null || kLowerbound.Level < kSkillUses[i].Level)
							kLowerbound = kSkillUses[i];
					}

					if (kSkillUses[i].Level >= Level)
					{
						if (kUpperbound == null || kUpperbound.Level > kSkillUses[i].Level)
							kUpperbound = kSkillUses[i];
					}
				}
			}
            // Both elements are null when the use index has no rows. A level below every row
            // leaves only [0] null.
            if (kUpperbound == null)
                kUpperbound = kLowerbound;

			return new Skills_Use.DataSegment[]{ kLowerbound, kUpperbound };
		}

		/// <summary>
		/// Returns the first Skills_Target row for the target index, or null on any missing step.
		/// </summary>
		public static Skills_Target.DataSegment GetSkillTargetByTargetIndex(int TargetIndex)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Target kSkillTargt = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Target") as Skills_Target;
				if (kSkillTargt == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillTargt.GetSkillTargetByTargetIndex(TargetIndex);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills_Target.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// The argument is passed to the container's apply-ID query, and all matching
		/// Skills_TypeLevel rows are returned.
		/// </summary>
		public static Skills_TypeLevel.DataSegment[] GetSkillTypeLevelBySkillID(long ApplyID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_TypeLevel kSkillTypeLevel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_TypeLevel") as Skills_TypeLevel;
				if (kSkillTypeLevel == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillTypeLevel.GetSkillTypeLevelByApplyID(ApplyID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Skills_TypeLevel.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Same lower and upper bracketing as GetBuff over Skills_TypeLevel rows, keyed by apply ID
		/// and Level.
		/// </summary>
		public static Skills_TypeLevel.DataSegment[] FindSkillTypeLevelInfos(long ApplyID, int Level)
		{
			Skills_TypeLevel.DataSegment kLowerbound = null;
			Skills_TypeLevel.DataSegment kUpperbound = null;
			Skills_TypeLevel.DataSegment[] kSTypeLevels = GetSkillTypeLevelBySkillID(ApplyID);
			if (kSTypeLevels != null)
			{
				for (int i = 0; i < kSTypeLevels.Length; ++i)
				{
					if (kSTypeLevels[i].Level <= Level)
					{
						if (kLowerbound == null || kLowerbound.Level < kSTypeLevels[i].Level)
							kLowerbound = kSTypeLevels[i];
					}

					if (kSTypeLevels[i].Level >= Level)
					{
						if (kUpperbound == null || kUpperbound.Level > kSTypeLevels[i].Level)
							kUpperbound = kSTypeLevels[i];
					}
				}
			}
            if (kUpperbound == null)
                kUpperbound = kLowerbound;

			return new Skills_TypeLevel.DataSegment[]{ kLowerbound, kUpperbound };
		}

		/// <summary>
		/// Unlike its neighbours, this lookup logs to the crash log and the Unity console when the
		/// repository is missing or the index matches no row. A missing sheet returns null early
		/// without logging.
		/// </summary>
		public static Skills_Aura.DataSegment GetSkillAuraByAuraIndex(long AuraIndex)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Aura kSkillAura = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Aura") as Skills_Aura;
				if (kSkillAura == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillAura.GetSkillsAuraByID(AuraIndex);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills_Aura.DataSegment;
				}
			}
			// Reaching this line means the repository was null or the query found no rows.
			Util.AddCrashLog("GetSkillAuraByAuraIndex NotFount AuraIndex: " + AuraIndex.ToString());
			Debug.LogError("NotFount AuraIndex: " + AuraIndex.ToString());

			return null;
		}

		/// <summary>
		/// Returns all Skills_Aura_Apply rows for the aura ID, usually one per Level, or null when
		/// none exist.
		/// </summary>
		public static Skills_Aura_Apply.DataSegment[] GetAuraApplyBySkillID(long AuraID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Aura_Apply kSkill_Aura_Apply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Aura_Apply") as Skills_Aura_Apply;
				if (kSkill_Aura_Apply == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkill_Aura_Apply.GetSkills_Aura_ApplyByApplyID(AuraID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Skills_Aura_Apply.DataSegment>();
				}
			}
			return null;
		}

		/// <summary>
		/// Same two-element lower and upper bracketing as GetBuff, built on GetAuraApplyBySkillID
		/// and keyed on Level.
		/// </summary>
		public static Skills_Aura_Apply.DataSegment[] FindAuraApplys(long AuraID, int Level)
		{
			Skills_Aura_Apply.DataSegment kLowerbound = null;
			Skills_Aura_Apply.DataSegment kUpperbound = null;
			Skills_Aura_Apply.DataSegment[] kAuraApplys = GetAuraApplyBySkillID(AuraID);
			if (kAuraApplys != null)
			{
				for (int i = 0; i < kAuraApplys.Length; ++i)
				{
					if (kAuraApplys[i].Level <= Level)
					{
						if (kLowerbound == null || kLowerbound.Level < kAuraApplys[i].Level)
							kLowerbound = kAuraApplys[i];
					}

					if (kAuraApplys[i].Level >= Level)
					{
						if (kUpperbound == null || kUpperbound.Level > kAuraApplys[i].Level)
							kUpperbound = kAuraApplys[i];
					}
				}
			}
            if (kUpperbound == null)
                kUpperbound = kLowerbound;

			return new Skills_Aura_Apply.DataSegment[]{ kLowerbound, kUpperbound };
		}

		/// <summary>
		/// Runs the same query as GetAuraApplyBySkillID but keeps only the first row. When several
		/// level rows share the ID, the row returned depends on result order.
		/// </summary>
		public static Skills_Aura_Apply.DataSegment GetSkillAuraApplyByApplyID(long applyID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_Aura_Apply kSkill_Aura_Apply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Aura_Apply") as Skills_Aura_Apply;
				if (kSkill_Aura_Apply == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkill_Aura_Apply.GetSkills_Aura_ApplyByApplyID(applyID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills_Aura_Apply.DataSegment;
				}
			}
			return null;
		}

        /// <summary>
        /// Returns the Skills_Upgrade row for one skill level, or null when that level has no row.
        /// </summary>
        public static Skills_Upgrade.DataSegment GetSkillsUpgradeBySkillsLevel(int SkillLevel)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                Skills_Upgrade kSkillsUpgrade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_Upgrade") as Skills_Upgrade;
                if (kSkillsUpgrade == null)
                    return null;

                ResultDataChunk kResultDataChunk = kSkillsUpgrade.GetSkillsUpgradeByLevel(SkillLevel);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnit(0) as Skills_Upgrade.DataSegment;
                }
            }
            return null;
        }

        /// <summary>
        /// Sums Upgrade_Point over every level from StartLevel to EndSkillLevel inclusive. For
        /// example, 3 to 5 adds the points of levels 3, 4 and 5. Levels without a row add nothing,
        /// and a StartLevel above EndSkillLevel gives 0.
        /// </summary>
        public static int GetSkillsTotalUpgradePointBySkills(int StartLevel, int EndSkillLevel)
        {
            int iTotalUpgradePoint = 0;
            for(int i = StartLevel; i <= EndSkillLevel; ++i)
            {
                // Each level repeats the full repository lookup, so cost grows linearly with the
                // width of the range.
                Skills_Upgrade.DataSegment kSkillsUpgrade = GetSkillsUpgradeBySkillsLevel(i);
                if (kSkillsUpgrade != null)
                    iTotalUpgradePoint += kSkillsUpgrade.Upgrade_Point;
            }

            return iTotalUpgradePoint;
        }

		/// <summary>
		/// Returns the first Skill_Summon row for the summon index, or null on any missing step.
		/// </summary>
		public static Skill_Summon.DataSegment GetSkillSummonByIndex(long SummonIndex)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skill_Summon kSkillSummon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skill_Summon") as Skill_Summon;
				if (kSkillSummon == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillSummon.GetSkill_SummonByIndex(SummonIndex);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skill_Summon.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first Skills_InstanceEffect row for the effect ID, or null on any missing
		/// step.
		/// </summary>
		public static Skills_InstanceEffect.DataSegment GetInstanceEffectByID(long lInstEffectID)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Skills_InstanceEffect kSkillInstanceEffectData = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_Skill, "Skills_InstanceEffect") as Skills_InstanceEffect;
				if (kSkillInstanceEffectData == null)
					return null;

				ResultDataChunk kResultDataChunk = kSkillInstanceEffectData.GetSkillInstanceEffectBySkills_InstanceEffect(lInstEffectID);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Skills_InstanceEffect.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the Account_Level row for an exact level, or null when that level has no row.
		/// </summary>
		public static Account_Level.DataSegment GetAccountLevelByLevel(int Level)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_Level kAccount_Level = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_Level") as Account_Level;
				if (kAccount_Level == null)
					return null;

				ResultDataChunk kResultDataChunk = kAccount_Level.GetAccountLevelByLevel(Level);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnit(0) as Account_Level.DataSegment;
				}
			}
			return null;
		}

		/// <summary>
		/// Derives an account level from total experience by scanning every Account_Level row,
		/// without any query.
		/// </summary>
		public static Account_Level.DataSegment GetAccountLevelExp(int TotalExp)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_Level kAccount_Level = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_Level") as Account_Level;
				if (kAccount_Level == null)
					return null;

				Account_Level.DataSegment[] kAccountLevelArray = kAccount_Level.GetDataUnitsToArrayByType<Account_Level.DataSegment>();
				int iMaxLevel = 0;
				// iMin starts at int.MaxValue so that the first qualifying row always replaces it.
				int iMin =int.MaxValue;
				foreach (Account_Level.DataSegment kLevelt in kAccountLevelArray)
				{
					// Tracks the highest Level in the sheet as the fallback result.
					if (iMaxLevel <= kLevelt.Level)
						iMaxLevel = kLevelt.Level;
					
					// Keeps the lowest Level whose AccEXP is at least TotalExp. With AccEXP values
					// 100, 250 and 450 for levels 1 to 3 and TotalExp 200, levels 2 and 3 qualify,
					// so iMin becomes 2.
					if( iMin > kLevelt.Level && TotalExp  <= kLevelt.AccEXP )
					{
						iMin = kLevelt.Level;
					}
				}
				// The result is the level after iMin: level 3 in the example, and level 2 for
				// TotalExp 100. When no row qualifies, iMin + 1 wraps to int.MinValue under
				// default unchecked arithmetic.
				Account_Level.DataSegment returnLevel = GetAccountLevelByLevel(iMin + 1);
				if (null == returnLevel)
				{
					// A level past the end of the sheet, or the wrapped value, finds no row, so
					// the highest level is returned instead.
					return GetAccountLevelByLevel(iMaxLevel);
				}
				return returnLevel;
			}
			return null;
		}

		/// <summary>
		/// Returns every Account_Image row with no filtering, or null when the repository or sheet
		/// is missing.
		/// </summary>
		public static Account_Image.DataSegment[] GetAccountImgTotalList()
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_Image kAccount_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_Image") as Account_Image;
				if (kAccount_Image == null)
					return null;


				return kAccount_Image.GetDataUnitsToArrayByType<Account_Image.DataSegment>();
			}
			return null;
		}

		/// <summary>
		/// Returns the first Account_Image row for the index, or null on any missing step.
		/// </summary>
		public static Account_Image.DataSegment GetAccountImgByIndex(long index)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_Image kAccount_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_Image") as Account_Image;
				if (kAccount_Image == null)
					return null;

				// The cast narrows the long index to int, so only its low 32 bits reach the
				// lookup.
				ResultDataChunk kResultDataChunk = kAccount_Image.GetAccountImageByIndex((int)index);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Account_Image.DataSegment>()[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves an account image name. When the index has no row, it falls back to the image
		/// whose index is the Value of the DEFAULT_ACCOUNT_IMAGE fixed parameter.
		/// </summary>
		public static string GetAccountImgString(long index)
		{
			Account_Image.DataSegment indexImg = GetAccountImgByIndex(index);
			if (null != indexImg)
			{
				return indexImg.Image;
			}
			else
			{
				// The fallback result is dereferenced directly, so this path depends on the
				// default index having a row in Account_Image.
				return GetAccountImgByIndex((int)(GetFixCByParameter("DEFAULT_ACCOUNT_IMAGE").Value)).Image;
			}
		}

		/// <summary>
		/// Returns every Account_BGColor row with no filtering, or null when the repository or
		/// sheet is missing.
		/// </summary>
		public static Account_BGColor.DataSegment[] GetAccountBgColorTotalList()
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_BGColor kAccount_BGColor = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_BGColor") as Account_BGColor;
				if (kAccount_BGColor == null)
					return null;


				return kAccount_BGColor.GetDataUnitsToArrayByType<Account_BGColor.DataSegment>();
			}
			return null;
		}

		/// <summary>
		/// Returns the first Account_BGColor row for the index, or null on any missing step.
		/// </summary>
		public static Account_BGColor.DataSegment GetAccountBGcolorByIndex(int bgIndex)
		{
			if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
			{
				Account_BGColor kAccount_BGColor = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Account_BGColor") as Account_BGColor;
				if (kAccount_BGColor == null)
					return null;

				ResultDataChunk kResultDataChunk = kAccount_BGColor.GetAccountBgColorByIndex(bgIndex);
				if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
				{
					return kResultDataChunk.GetDataUnitsToArrayByType<Account_BGColor.DataSegment>()[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Converts a background colour row's R, G and B through Variable.GetColor. A missing row
		/// falls back to components 0, 0, 0 instead of returning null.
		/// </summary>
		public static Color GetAccountBGColor(int bgIndex)
		{
			Account_BGColor.DataSegment indexBgColor = GetAccountBGcolorByIndex(bgIndex);
			if (null != indexBgColor)
			{
				return Variable.GetColor( indexBgColor.R, indexBgColor.G, indexBgColor.B);
			}
			return Variable.GetColor(0, 0, 0);
		}

        /// <summary>
        /// Returns the first Quest row for the quest index, or null on any missing step.
        /// </summary>
        public static Quest.DataSegment GetQuestByIndex(int QuestIndex)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                Quest kQuest = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Quest") as Quest;
                if (kQuest == null)
                    return null;

                ResultDataChunk kResultDataChunk = kQuest.GetQuestByIndex(QuestIndex);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnit(0) as Quest.DataSegment;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the whole Questtex sheet as a typed array, or null when the repository or sheet
        /// is missing.
        /// </summary>
        public static Questtex.DataSegment[] GetQuesttexArray()
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                Questtex kQuesttex = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Questtex") as Questtex;
                if (kQuesttex == null)
                    return null;

                return kQuesttex.GetDataUnitsToArrayByType<Questtex.DataSegment>();
            }
            return null;
        }

        /// <summary>
        /// Returns all Questtex rows of one quest pack, across every step, or null when the pack
        /// has none.
        /// </summary>
        public static Questtex.DataSegment[] GetQuesttexByPack(int QuestIndex)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                Questtex kQuesttex = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "Questtex") as Questtex;
                if (kQuesttex == null)
                    return null;

                ResultDataChunk kResultDataChunk = kQuesttex.GetQuesttexByPack(QuestIndex);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnitsToArrayByType<Questtex.DataSegment>();
                }
            }
            return null;
        }

        /// <summary>
        /// Filters a quest pack's text rows to one Step and returns them sorted by ascending Index
        /// using insertion into a list. A pack with rows but none at that Step returns an empty
        /// array, not null.
        /// </summary>
        public static Questtex.DataSegment[] GetQuesttex(int QuestIndex, int Step)
        {
            Questtex.DataSegment[] kQuesttexByPacks = GetQuesttexByPack(QuestIndex);
            if (kQuesttexByPacks != null)
            {
                // New Sort Set
                List<Questtex.DataSegment> kQuesttexList = new List<Questtex.DataSegment>();
                for(int i = 0; i < kQuesttexByPacks.Length; ++ i)
                {
                    if (kQuesttexByPacks[i].Step == Step)
                    {
                        // bInsert records whether the row was placed before an existing one. When
                        // it was not, the row belongs at the end.
                        bool bInsert = false;
                        for(int j = 0; j < kQuesttexList.Count; ++ j)
                        {
                            // The first existing element with a greater Index marks the insert
                            // position. For example, Indexes 30, 10, 20 give [30], then [10, 30],
                            // then [10, 20, 30].
                            if(kQuesttexList[j].Index > kQuesttexByPacks[i].Index)
                            {
                                bInsert = true;
                                kQuesttexList.Insert(j, kQuesttexByPacks[i]);
                                break;
                            }
                        }
                        // Only a strictly greater Index triggers insertion, so rows with equal
                        // Index keep their pack order and new ones go after earlier equals.
                        if(false == bInsert)
                        {
                            kQuesttexList.Add(kQuesttexByPacks[i]);
                        }
                    }
                }
                return kQuesttexList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns every DailyQuest row, or null when the repository or sheet is missing.
        /// </summary>
        public static DailyQuest.DataSegment[] GetDailyQuesttexArray()
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                DailyQuest kDailyQuest = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "DailyQuest") as DailyQuest;
                if (kDailyQuest == null)
                    return null;

                return kDailyQuest.GetDataUnitsToArrayByType<DailyQuest.DataSegment>();
            }
            return null;
        }

        /// <summary>
        /// Returns all DailyQuestReward rows sharing the reward ID, or null when none exist.
        /// </summary>
        public static DailyQuestReward.DataSegment[] GetDailyQuestRewardByDailyRewardID(int DailyRewardID)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                DailyQuestReward kDailyQuestReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "DailyQuestReward") as DailyQuestReward;
                if (kDailyQuestReward == null)
                    return null;

                ResultDataChunk kResultDataChunk = kDailyQuestReward.GetDailyQuestRewardByDailyReward(DailyRewardID);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnitsToArrayByType<DailyQuestReward.DataSegment>();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first AchievementType row for the ID, typed by the chunk's generic accessor,
        /// or null on any missing step.
        /// </summary>
        public static AchievementType.DataSegment GetAchievementTypeByID(int AchievementID)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                AchievementType kAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "AchievementType") as AchievementType;
                if (kAchievementType == null)
                    return null;
                ResultDataChunk kResultDataChunk = kAchievementType.GetAchievementTypeByID(AchievementID);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnitByType<AchievementType.DataSegment>(0);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every AchievementType row, or null when the repository or sheet is missing.
        /// </summary>
        public static AchievementType.DataSegment[] GetAchievementTypeArray()
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                AchievementType kAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "AchievementType") as AchievementType;
                if (kAchievementType == null)
                    return null;

                return kAchievementType.GetDataUnitsToArrayByType<AchievementType.DataSegment>();
            }
            return null;
        }

        /// <summary>
        /// Returns all AchievementType rows in one category, or null when the category has none.
        /// </summary>
        public static AchievementType.DataSegment[] GetAchievementTypeByCategory(int Category)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                AchievementType kAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "AchievementType") as AchievementType;
                if (kAchievementType == null)
                    return null;

                ResultDataChunk kResultDataChunk = kAchievementType.GetAchievementTypeByCategory(Category);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnitsToArrayByType<AchievementType.DataSegment>();
                }
            }
            return null;
        }

        /// <summary>
        /// The int parameter named AchievementType hides the type of the same name inside this
        /// method, so the type must be written with its full RowDataContainer name here.
        /// </summary>
        public static AchievementType.DataSegment[] GetAchievementTypeByType(int AchievementType)
        {
            if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
            {
                RowDataContainer.AchievementType kAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_SubSystems, "AchievementType") as RowDataContainer.AchievementType;
                if (kAchievementType == null)
                    return null;

                ResultDataChunk kResultDataChunk = kAchievementType.GetAchievementTypeByType(AchievementType);
                if (kResultDataChunk != null && kResultDataChunk.GetDataUnitCount() > 0)
                {
                    return kResultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.AchievementType.DataSegment>();
                }
            }
            return null;
        }
}
