public partial class Util {
    /// <summary>
    /// Decides whether a VIP-gated action must be blocked, returning false when the player can
    /// still use it and true after showing a blocking popup. Each listed type checks one source: a
    /// remaining count from GetVipInfoLeftValue, a flag on the current VIP row that must equal 1,
    /// the caller's Params[0], or the immortal enter count. Types with no check here, such as 9, 15
    /// and 21, always fall through to the grade checks and are always blocked.
    /// </summary>
    public static bool ShowCannotAbleVipButton(int vipAbleButtonType, params object[] Params) {
        // The row is read once here and used later for Grade. The flag checks below fetch it again
        // for each test.
        RowDataContainer.VIP.DataSegment myVip = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
        if (vipAbleButtonType == 1 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(5) > 0) {
            return false;
        }
        if (vipAbleButtonType == 2 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(6) > 0) {
            return false;
        }
        if (vipAbleButtonType == 3 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Normal_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 5 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Guild_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 7 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Heart_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 4 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Secret_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 17 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Dark_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 6 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 8 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(17) > 0) {
            return false;
        }
        // For types 10, 18 and 16, Params[0] must exist and hold a boxed int. The remaining count
        // is supplied by the caller instead of being read from NetdataManager.
        if (vipAbleButtonType == 10 && (int)Params[0] > 0) {
            return false;
        }
        if (vipAbleButtonType == 18 && (int)Params[0] > 0) {
            return false;
        }
        if (vipAbleButtonType == 11 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Skip_Ticket_Use == 1) {
            return false;
        }
        if (vipAbleButtonType == 12 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Skip_Ticket_Buy == 1) {
            return false;
        }
        if (vipAbleButtonType == 14 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_Buy == 1) {
            return false;
        }
        if (vipAbleButtonType == 13 && Singleton<GameManager>.instance.NetdataManager.GetImmortalEnterAbleCount() > 0) {
            return false;
        }
        if (vipAbleButtonType == 16 && (int)Params[0] > 0) {
            return false;
        }
        if (vipAbleButtonType == 19 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(57) > 0) {
            return false;
        }
        if (vipAbleButtonType == 20 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TeamPvP_Shop_Renew == 1) {
            return false;
        }
        if (vipAbleButtonType == 22 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Skill_point_Buy == 1) {
            return false;
        }
        // If there is no VIP row for the next grade, no upgrade can be offered, so the generic
        // message is shown and the action is blocked.
        if (TableManager.GetVIPByGrade(myVip.Grade + 1) == null) {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Available_Anymore", null, null, null, true);
            return true;
        }
        // This returns the lowest grade that would unlock or raise this action. For shop and flag
        // types it can be at or below the current grade, which means the grade is already high
        // enough but the action is still used up.
        int needGrade = GetGradeNextAbleVipValue(vipAbleButtonType);
        // Example: at grade 3 with needGrade 5, the upgrade prompt is shown. At grade 5 with
        // needGrade 5, the generic "not available" message is shown. The action is blocked in both
        // cases.
        if (myVip.Grade < needGrade) {
            // The message arguments are, in order: the action text, the target grade's name passed
            // twice, and the VIP points needed for that grade, converted to a string. The row for
            // needGrade is assumed to exist.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Low_VIP_Action", new object[]{GetVipAbleButtonActionString(vipAbleButtonType), TableManager.GetVIPByGrade(needGrade).VIP_Grade_Name, TableManager.GetVIPByGrade(needGrade).VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(needGrade).ToString()}, null, null, true);
        } else {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Available_Anymore", null, null, null, true);
        }
        return true;
    }
    /// <summary>
    /// Maps an action type to its localized label through a UI code. For types 1 to 7 the code
    /// suffix is not the type number, for example type 1 uses VIP_ACTION_UI_2 and type 4 uses
    /// VIP_ACTION_UI_6. Keep this mapping in step with the popup text. An unknown type gives an
    /// empty label.
    /// </summary>
    public static string GetVipAbleButtonActionString(int vipAbleButtonType) {
        switch (vipAbleButtonType) {
        case 1:
            return TableManager.ParseUICode("VIP_ACTION_UI_2", true);
        case 2:
            return TableManager.ParseUICode("VIP_ACTION_UI_1", true);
        case 3:
            return TableManager.ParseUICode("VIP_ACTION_UI_3", true);
        case 4:
            return TableManager.ParseUICode("VIP_ACTION_UI_6", true);
        case 5:
            return TableManager.ParseUICode("VIP_ACTION_UI_4", true);
        case 6:
            return TableManager.ParseUICode("VIP_ACTION_UI_7", true);
        case 7:
            return TableManager.ParseUICode("VIP_ACTION_UI_5", true);
        case 8:
            return TableManager.ParseUICode("VIP_ACTION_UI_8", true);
        case 9:
            return TableManager.ParseUICode("VIP_ACTION_UI_9", true);
        case 10:
            return TableManager.ParseUICode("VIP_ACTION_UI_10", true);
        case 11:
            return TableManager.ParseUICode("VIP_ACTION_UI_11", true);
        case 12:
            return TableManager.ParseUICode("VIP_ACTION_UI_12", true);
        case 13:
            return TableManager.ParseUICode("VIP_ACTION_UI_13", true);
        case 14:
            return TableManager.ParseUICode("VIP_ACTION_UI_14", true);
        case 15:
            return TableManager.ParseUICode("VIP_ACTION_UI_15", true);
        case 16:
            return TableManager.ParseUICode("VIP_ACTION_UI_16", true);
        case 17:
            return TableManager.ParseUICode("VIP_ACTION_UI_17", true);
        case 18:
            return TableManager.ParseUICode("VIP_ACTION_UI_18", true);
        case 19:
            return TableManager.ParseUICode("VIP_ACTION_UI_19", true);
        case 20:
            return TableManager.ParseUICode("VIP_ACTION_UI_20", true);
        case 21:
            return TableManager.ParseUICode("VIP_ACTION_UI_21", true);
        case 22:
            return TableManager.ParseUICode("VIP_ACTION_UI_22", true);
        default:
            return string.Empty;
        }
    }
    /// <summary>
    /// Finds the VIP grade at which an action becomes available or improves. Counted types walk the
    /// grade table upward from the current grade. Shop and flag types take the lowest grade from
    /// GetMinAbleVipData for a fixed index. Any other type returns the current grade unchanged.
    /// </summary>
    public static int GetGradeNextAbleVipValue(int vipAbleButtonType) {
        RowDataContainer.VIP.DataSegment vipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
        if (vipAbleButtonType == 1 || vipAbleButtonType == 2 || vipAbleButtonType == 19 || vipAbleButtonType == 13 || vipAbleButtonType == 10 || vipAbleButtonType == 18 || vipAbleButtonType == 8) {
            // Each pass compares one grade row with the next one, not with the starting grade.
            // Example: the current grade 2 has Daily_Gold_Count 3, grade 3 has 3, and grade 4 has
            // 5. The first pass sees 3 against 3 and continues. The second pass sees 3 against 5
            // and stops, so the result is grade 4. If no increase is found before the table ends,
            // the highest existing grade is returned.
            while (TableManager.GetVIPByGrade(vipData.Grade + 1) != null) {
                RowDataContainer.VIP.DataSegment nextVipData = TableManager.GetVIPByGrade(vipData.Grade + 1);
                int currentValue = 0;
                int nextValue = 0;
                if (vipAbleButtonType == 1) {
                    currentValue = vipData.Daily_Gold_Count;
                    nextValue = nextVipData.Daily_Gold_Count;
                } else if (vipAbleButtonType == 2) {
                    currentValue = vipData.Daily_Energy_Count;
                    nextValue = nextVipData.Daily_Energy_Count;
                } else if (vipAbleButtonType == 8) {
                    currentValue = vipData.Training_Ticket_Count;
                    nextValue = nextVipData.Training_Ticket_Count;
                } else if (vipAbleButtonType == 10) {
                    currentValue = vipData.TOH_Re_Enter;
                    nextValue = nextVipData.TOH_Re_Enter;
                } else if (vipAbleButtonType == 13) {
                    currentValue = vipData.Immortal_Count;
                    nextValue = nextVipData.Immortal_Count;
                } else if (vipAbleButtonType == 18) {
                    currentValue = vipData.Ancient_ReEnter;
                    nextValue = nextVipData.Ancient_ReEnter;
                } else if (vipAbleButtonType == 19) {
                    currentValue = vipData.Spirit_Sanctum;
                    nextValue = nextVipData.Spirit_Sanctum;
                }
                // vipData moves forward before the break check, so the grade returned is the one
                // where the value rises, not the grade before it.
                vipData = nextVipData;
                if (currentValue < nextValue) {
                    break;
                }
            }
        }
        // Each shop or flag type maps to a fixed index for GetMinAbleVipData. These indices differ
        // from the type numbers, for example type 3 uses 2 and type 17 uses 12. Type 16 has no
        // flag check in ShowCannotAbleVipButton, but it still resolves its grade here.
        if (vipAbleButtonType == 3) {
            vipData = TableManager.GetMinAbleVipData(2);
        }
        if (vipAbleButtonType == 4) {
            vipData = TableManager.GetMinAbleVipData(5);
        }
        if (vipAbleButtonType == 17) {
            vipData = TableManager.GetMinAbleVipData(12);
        }
        if (vipAbleButtonType == 5) {
            vipData = TableManager.GetMinAbleVipData(6);
        }
        if (vipAbleButtonType == 6) {
            vipData = TableManager.GetMinAbleVipData(7);
        }
        if (vipAbleButtonType == 7) {
            vipData = TableManager.GetMinAbleVipData(9);
        }
        if (vipAbleButtonType == 16) {
            vipData = TableManager.GetMinAbleVipData(11);
        }
        if (vipAbleButtonType == 14) {
            vipData = TableManager.GetMinAbleVipData(1);
        }
        if (vipAbleButtonType == 11) {
            vipData = TableManager.GetMinAbleVipData(4);
        }
        if (vipAbleButtonType == 12) {
            vipData = TableManager.GetMinAbleVipData(3);
        }
        if (vipAbleButtonType == 20) {
            vipData = TableManager.GetMinAbleVipData(13);
        }
        if (vipAbleButtonType == 22) {
            vipData = TableManager.GetMinAbleVipData(15);
        }
        // For counted types whose loop never ran, and for unmapped types, vipData is still the
        // player's own row, so the current grade comes back.
        return vipData.Grade;
    }
    /// <summary>
    /// Returns the image name for one equipment slot of a character group. partType runs from 1 to
    /// 6, giving weapon, armor, pants, acc, gloves and shoes. An unknown group or part type returns
    /// null.
    /// </summary>
    public static string GetCharEquipmentImage(int GroupIndex, int partType) {
        RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(GroupIndex);
        if (charData == null) {
            return null;
        }
        switch (partType) {
        case 1:
            return charData.Image_weapon;
        case 2:
            return charData.Image_armor;
        case 3:
            return charData.Image_pants;
        case 4:
            return charData.Image_acc;
        case 5:
            return charData.Image_gloves;
        case 6:
            return charData.Image_shoes;
        default:
            return null;
        }
    }
    /// <summary>
    /// Sets the button's click handler, replacing any earlier onClick delegate on that listener.
    /// currencyType is captured, so each button keeps the currency it was registered with. If that
    /// currency has a shop, the popup's confirm callback opens it. Otherwise only a "not enough"
    /// notice appears.
    /// </summary>
    public static void RegistAssetLack(UnityEngine.GameObject button, int currencyType) {
        UIEventListener.Get(button).onClick = delegate (UnityEngine.GameObject go) {
            if (go != null) {
                // The click sound plays before any popup, whichever branch is taken.
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
                string currencyName = GetCurrencyName(currencyType, 0L);
                if (IsCurrencyShop(currencyType)) {
                    // The currency name is passed twice because the message takes two arguments.
                    // The lambda runs ShowCurrencyShop only when the popup invokes its callback.
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{currencyName, currencyName}, () => {
                        ShowCurrencyShop(currencyType);
                    }, null, true);
                } else {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[]{currencyName}, null, null, true);
                }
            }
        };
    }
    /// <summary>
    /// Replaces the button's onClick with a handler that only shows the VIP grade message. Nothing
    /// about the player's state is checked when the button is clicked.
    /// </summary>
    public static void RegistVipValueLack(UnityEngine.GameObject button) {
        UIEventListener listener = UIEventListener.Get(button);
        listener.onClick = (UnityEngine.GameObject go) => {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__vip_grade", null, null, null, true);
        };
    }
    /// <summary>
    /// Converts a table color stored as 0–255 channels into Unity's 0–1 range. For example, Red 255
    /// becomes 1.0 and 51 becomes 0.2. A missing row gives white rather than an exception.
    /// </summary>
    public static UnityEngine.Color GetLDColor(RowDataContainer.LDColor.DataSegment colorData) {
        if (colorData == null) {
            return UnityEngine.Color.white;
        }
        return Variable.GetColor(colorData.Red / 255f, colorData.Green / 255f, colorData.Blue / 255f);
    }
    /// <summary>
    /// Background color for a skill type. Only types 1 and 2 have their own colors; every other
    /// value, including 0 and negative numbers, shares the default.
    /// </summary>
    public static UnityEngine.Color GetBgColorSkillType(int charSkillType) {
        switch (charSkillType) {
        case 1:
            return new UnityEngine.Color(0f, 0.46666667f, 0.5568628f);
        case 2:
            return new UnityEngine.Color(0.5137255f, 0.39607844f, 0.07058824f);
        default:
            return new UnityEngine.Color(0.07058824f, 0.07058824f, 0.07058824f);
        }
    }
    /// <summary>
    /// Text color for a skill type, using the same case split as the background colors above.
    /// </summary>
    public static UnityEngine.Color GetTextColorSkillType(int charSkillType) {
        switch (charSkillType) {
        case 1:
            return new UnityEngine.Color(0.4392157f, 0.9490196f, 0.92941177f);
        case 2:
            return new UnityEngine.Color(0.9490196f, 0.8039216f, 0.43529412f);
        default:
            return new UnityEngine.Color(0.70980394f, 0.70980394f, 0.70980394f);
        }
    }
    /// <summary>
    /// Returns an NGUI bracket color tag to put in front of a label's text. Types 1 and 2 have
    /// their own tags, and any other value gets the default tag.
    /// </summary>
    public static string GetTextColorStringSkillType(int charSkillType) {
        switch (charSkillType) {
        case 1:
            return "[70F2ED]";
        case 2:
            return "[F2CD6F]";
        default:
            return "[FFFFFF]";
        }
    }
    /// <summary>
    /// Comparison for List.Sort that orders stages by ascending StageID.
    /// </summary>
    public static int SortStageInfoLowIndex(RowDataContainer.StageInfo.DataSegment a, RowDataContainer.StageInfo.DataSegment b) {
        return a.StageID.CompareTo(b.StageID);
    }
    /// <summary>
    /// Sorts by descending level because b's level is compared with a's. Characters with no owned
    /// record count as level 0, so they fall to the end.
    /// </summary>
    public static int SortCharacterInfoHighLevel(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int levelA = charA != null ? charA.level : 0;
        return (charB != null ? charB.level : 0).CompareTo(levelA);
    }
    /// <summary>
    /// Sorts by descending grade. Characters with no owned record count as grade 0 and sort last.
    /// </summary>
    public static int SortCharacterInfoHighGrade(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int gradeA = charA != null ? charA.grade : 0;
        return (charB != null ? charB.grade : 0).CompareTo(gradeA);
    }
    /// <summary>
    /// These overloads take owned Character objects directly and do not check for null, so every
    /// element must be non-null.
    /// </summary>
    public static int SortCharacterInfoHighLevel(WELVAVEX.Character a, WELVAVEX.Character b) {
        return b.level.CompareTo(a.level);
    }
    public static int SortCharacterInfoHighGrade(WELVAVEX.Character a, WELVAVEX.Character b) {
        return b.grade.CompareTo(a.grade);
    }
    /// <summary>
    /// Sorts by ascending level. Characters with no owned record count as level 0 and come first.
    /// </summary>
    public static int SortCharacterInfoLowLevel(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int levelA = charA != null ? charA.level : 0;
        int levelB = charB != null ? charB.level : 0;
        return levelA.CompareTo(levelB);
    }
    /// <summary>
    /// Sorts by ascending grade. Characters with no owned record are treated as grade 0.
    /// </summary>
    public static int SortCharacterInfoLowGrade(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int gradeA = charA != null ? charA.grade : 0;
        int gradeB = charB != null ? charB.grade : 0;
        return gradeA.CompareTo(gradeB);
    }
    public static int SortCharacterInfoLowLevel(WELVAVEX.Character a, WELVAVEX.Character b) {
        return a.level.CompareTo(b.level);
    }
    public static int SortCharacterInfoLowGrade(WELVAVEX.Character a, WELVAVEX.Character b) {
        return a.grade.CompareTo(b.grade);
    }
    /// <summary>
    /// Builds one score per jewel: superGrade times 1000, plus 100 when bit 2 of GetJewelState is
    /// set, plus level. The list is sorted ascending by that score. Example: superGrade 2, flagged,
    /// level 15 gives 2115, and superGrade 1, unflagged, level 40 gives 1040. The weights keep
    /// superGrade first, then the flag, then level, as long as level stays below 100.
    /// </summary>
    public static int SortJewelInfoHighLevel(WELVAVEX.Jewel a, WELVAVEX.Jewel b) {
        int stateA = (GetJewelState(a, null) & 2) != 2 ? 0 : 1;
        int stateB = (GetJewelState(b, null) & 2) != 2 ? 0 : 1;
        int scoreA = a.superGrade * 1000 + stateA * 100 + a.level;
        int scoreB = b.superGrade * 1000 + stateB * 100 + b.level;
        return scoreA.CompareTo(scoreB);
    }
    /// <summary>
    /// Uses the same score as above but compares b with a, so the order is descending.
    /// </summary>
    public static int SortJewelInfoLowLevel(WELVAVEX.Jewel a, WELVAVEX.Jewel b) {
        int stateA = (GetJewelState(a, null) & 2) != 2 ? 0 : 1;
        int stateB = (GetJewelState(b, null) & 2) != 2 ? 0 : 1;
        int scoreA = a.superGrade * 1000 + stateA * 100 + a.level;
        return (b.superGrade * 1000 + stateB * 100 + b.level).CompareTo(scoreA);
    }
    /// <summary>
    /// Sorts by descending soul stone count. Characters with no owned record count as 0.
    /// </summary>
    public static int SortCharacterInfoHighSoulStone(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int soulStoneA = 0;
        int soulStoneB = 0;
        if (charA == null) {
            soulStoneA = 0;
        } else {
            soulStoneA = charA.soulStone;
        }
        if (charB == null) {
            soulStoneB = 0;
        } else {
            soulStoneB = charB.soulStone;
        }
        return soulStoneB.CompareTo(soulStoneA);
    }
    /// <summary>
    /// Sorts by ascending soul stone count. Characters with no owned record count as 0 and come
    /// first.
    /// </summary>
    public static int SortCharacterInfoLowSoulStone(LDCharacterProperty a, LDCharacterProperty b) {
        WELVAVEX.Character charA = Singleton<GameManager>.instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
        WELVAVEX.Character charB = Singleton<GameManager>.instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
        int soulStoneA = 0;
        int soulStoneB = 0;
        if (charA == null) {
            soulStoneA = 0;
        } else {
            soulStoneA = charA.soulStone;
        }
        if (charB == null) {
            soulStoneB = 0;
        } else {
            soulStoneB = charB.soulStone;
        }
        return soulStoneA.CompareTo(soulStoneB);
    }
    /// <summary>
    /// Sorts pooled wrappers by descending BattlePoints. The low variant below swaps the operands
    /// to sort ascending.
    /// </summary>
    public static int SortCharacterInfoHighBattlePoint(Util.CharBattlePoints battlePointA, Util.CharBattlePoints battlePointB) {
        return battlePointB.BattlePoints.CompareTo(battlePointA.BattlePoints);
    }
    public static int SortCharacterInfoLowBattlePoint(Util.CharBattlePoints battlePointA, Util.CharBattlePoints battlePointB) {
        return battlePointA.BattlePoints.CompareTo(battlePointB.BattlePoints);
    }
    /// <summary>
    /// Sorts the given list in place by combat strength. Each character is wrapped in a pooled
    /// CharBattlePoints that holds the character, a property built from its group, grade and
    /// costume id, and a computed strength. The wrappers are sorted, and the list is then refilled
    /// in that order.
    /// </summary>
    public static void SortCharBattlePoints(System.Collections.Generic.List<WELVAVEX.Character> Otherlist, bool isHigh = true) {
        System.Collections.Generic.List<Util.CharBattlePoints> pointsList = new System.Collections.Generic.List<Util.CharBattlePoints>();
        for (int i = 0; i < Otherlist.Count; i++) {
            Util.CharBattlePoints entry = Singleton<GameManager>.instance.LDPoolManager.GetPoolObject<Util.CharBattlePoints>();
            entry.charInfo = Otherlist[i];
            entry.charData = new LDCharacterProperty(Otherlist[i].charGrp, Otherlist[i].grade, Otherlist[i].costume.id);
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(entry.charData, Otherlist[i], 0);
            // A character at level 0 is given 0 points instead of a computed strength.
            entry.BattlePoints = Otherlist[i].level != 0 ? GetCharacterStatStrength(Otherlist[i], entry.charData, statInfo, -1) : 0;
            pointsList.Add(entry);
        }
        if (isHigh) {
            pointsList.Sort(new System.Comparison<Util.CharBattlePoints>(SortCharacterInfoHighBattlePoint));
        } else {
            pointsList.Sort(new System.Comparison<Util.CharBattlePoints>(SortCharacterInfoLowBattlePoint));
        }
        // The caller's list instance is cleared and refilled, not replaced. Any other reference to
        // it therefore sees the new order.
        Otherlist.Clear();
        for (int i = 0; i < pointsList.Count; i++) {
            Otherlist.Add(pointsList[i].charInfo);
            // Each wrapper goes back to the pool only after its character has been copied out. The
            // wrapper's fields are not reset here.
            Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(pointsList[i]);
        }
    }
    /// <summary>
    /// Same flow for table properties. If the player does not own a character, or owns it at grade
    /// 0, a temporary Character is built so it still gets a comparable strength. Unlike the other
    /// overload, isHigh has no default value.
    /// </summary>
    public static void SortCharBattlePoints(System.Collections.Generic.List<LDCharacterProperty> Otherlist, bool isHigh) {
        System.Collections.Generic.List<Util.CharBattlePoints> pointsList = new System.Collections.Generic.List<Util.CharBattlePoints>();
        for (int i = 0; i < Otherlist.Count; i++) {
            Util.CharBattlePoints entry = Singleton<GameManager>.instance.LDPoolManager.GetPoolObject<Util.CharBattlePoints>();
            entry.charData = Otherlist[i];
            WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(entry.charData.Evolution_Group_Index);
            if (character == null || character.grade == 0) {
                character = new WELVAVEX.Character();
                character.charGrp = entry.charData.Evolution_Group_Index;
                character.grade = entry.charData.Start_Grade;
                character.level = 1;
                character.itemAdvance = 1;
            }
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(entry.charData, character, 0);
            entry.BattlePoints = GetCharacterStatStrength(character, entry.charData, statInfo, -1);
            pointsList.Add(entry);
        }
        if (isHigh) {
            pointsList.Sort(new System.Comparison<Util.CharBattlePoints>(SortCharacterInfoHighBattlePoint));
        } else {
            pointsList.Sort(new System.Comparison<Util.CharBattlePoints>(SortCharacterInfoLowBattlePoint));
        }
        Otherlist.Clear();
        for (int i = 0; i < pointsList.Count; i++) {
            Otherlist.Add(pointsList[i].charData);
            Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(pointsList[i]);
        }
    }
    /// <summary>
    /// Orders character properties for a list view. isHigh is true when option1 is the enum's zero
    /// value. If option2 is also its zero value, baseList itself is sorted by level and returned,
    /// and IsClearBase is ignored. In every other case a new list is built with summonable
    /// characters first, then owned ones, then locked ones.
    /// </summary>
    public static System.Collections.Generic.List<LDCharacterProperty> SortCharacterInfo(System.Collections.Generic.List<LDCharacterProperty> baseList, SortOptionType1 option1, SortOptionType2 option2, bool IsClearBase, string type = "") {
        bool isHigh = option1 == default(SortOptionType1);
        if (option2 == default(SortOptionType2)) {
            if (isHigh) {
                baseList.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoHighLevel));
                return baseList;
            }
            baseList.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoLowLevel));
            return baseList;
        }
        System.Collections.Generic.List<LDCharacterProperty> result = new System.Collections.Generic.List<LDCharacterProperty>();
        System.Collections.Generic.List<LDCharacterProperty> summonable = new System.Collections.Generic.List<LDCharacterProperty>();
        System.Collections.Generic.List<LDCharacterProperty> owned = new System.Collections.Generic.List<LDCharacterProperty>();
        System.Collections.Generic.List<LDCharacterProperty> locked = new System.Collections.Generic.List<LDCharacterProperty>();
        // Characters with grade 0 are not owned. They are split by whether the soul stones held
        // reach the amount the table lists for the start grade.
        foreach (LDCharacterProperty property in baseList) {
            WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(property.Evolution_Group_Index);
            int grade = character != null ? character.grade : 0;
            int soulStone = character != null ? character.soulStone : 0;
            if (grade == 0) {
                RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(property.Evolution_Group_Index);
                // Example: if the start grade needs 30 soul stones, holding 20 puts the character
                // in locked and holding 30 puts it in summonable.
                if (TableManager.GetEvolution_GradeByGrade(charList.Start_Grade).GetSoulStone > soulStone) {
                    locked.Add(property);
                } else {
                    summonable.Add(property);
                }
            } else {
                // Owned characters are kept only for the option2 values listed here. With any
                // other value they are left out of the result, and only summonable and locked
                // entries remain.
                switch (option2) {
                case SortOptionType2.LEVEL:
                case SortOptionType2.GRADE:
                case SortOptionType2.BATTLE_POINT:
                case SortOptionType2.EARTH:
                case SortOptionType2.WATER:
                case SortOptionType2.FIRE:
                case SortOptionType2.WIND:
                case SortOptionType2.LIGHT:
                case SortOptionType2.DARK:
                    owned.Add(property);
                    break;
                }
            }
        }
        // Only the owned group is sorted. Summonable and locked entries keep the order they had in
        // baseList.
        switch (option2) {
        case SortOptionType2.GRADE:
            if (isHigh) {
                owned.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoHighGrade));
            } else {
                owned.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoLowGrade));
            }
            break;
        case SortOptionType2.BATTLE_POINT:
            SortCharBattlePoints(owned, isHigh);
            break;
        // LEVEL and the element options all end up here and sort owned characters by level.
        default:
            if (isHigh) {
                owned.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoHighLevel));
            } else {
                owned.Sort(new System.Comparison<LDCharacterProperty>(SortCharacterInfoLowLevel));
            }
            break;
        }
        result.AddRange(summonable);
        result.AddRange(owned);
        result.AddRange(locked);
        // Clearing happens after the three groups have been copied into result. The returned list
        // is therefore unaffected, but the caller's baseList ends up empty.
        if (IsClearBase) {
            baseList.Clear();
        }
        return result;
    }
}
