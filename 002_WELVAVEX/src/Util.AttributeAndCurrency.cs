/*
 * Static helpers in the partial Util class that turn table rows into UI strings, sprite names and
 * colors, and that decide elemental matchups on dungeon stages. The attribute methods read a
 * stage's monsters from TableManager, using immortal-temple mob rows or stage link rows. They
 * split those monsters into melee and non-melee sides and fold their attributes into bit masks
 * with ToAttributeBit and AddAttributeBit. GetAttributeRelation then tests a character's attribute
 * bit against a recommendation row's strong and weak masks. The currency methods map a
 * CURRENCY_TYPE number plus a value (item ID, character group or goods category) to an icon, name
 * or description, and open the matching shop panel. RegistCurrencysButton ties these together in a
 * click handler: it checks each cost in order, sends the first shortfall to a shop or ticket
 * popup, and only when every cost passes does it run the VIP check and diamond confirmation before
 * buyAbleClick.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ICSharpCode.SharpZipLib.GZip;

public partial class Util
{
	/// <summary>
	/// Returns the localized label for a party slot. ALL, FIRST, SECOND and THIRD each parse their
	/// own UI code. Any other value returns the literal text "null" rather than a null reference,
	/// so callers can display the result without checking it.
	/// </summary>
	public static string GetPositionString(CHARACTER_POSITION type)
	{
		switch (type)
		{
			case CHARACTER_POSITION.ALL:			return TableManager.ParseUICode("N_D_UI_9", true);
			case CHARACTER_POSITION.FIRST:			return TableManager.ParseUICode("N_D_UI_10", true);
			case CHARACTER_POSITION.SECOND:			return TableManager.ParseUICode("N_D_UI_11", true);
			case CHARACTER_POSITION.THIRD:			return TableManager.ParseUICode("N_D_UI_12", true);
		}
		return "null";
	}

	/// <summary>
	/// Returns the UI code key itself, not its parsed text, and only for the three numbered slots.
	/// Unlike GetPositionString, ALL has no case here and falls through to "null".
	/// </summary>
	public static string GetPositionLabelName(CHARACTER_POSITION type)
	{
		switch (type)
		{
			case CHARACTER_POSITION.FIRST:			return "N_D_UI_10";
			case CHARACTER_POSITION.SECOND:			return "N_D_UI_11";
			case CHARACTER_POSITION.THIRD:			return "N_D_UI_12";
		}
		return "null";
	}

	/// <summary>
	/// The four elements form the cycle EARTH→AQUA→FIRE→WIND→EARTH, and LIGHT and DARK map to each
	/// other. Any other value, such as NONE, comes back unchanged.
	/// </summary>
	public static ATTRIBUTE GetStrongAttribute(ATTRIBUTE attribute)
	{
		switch (attribute)
		{
			case ATTRIBUTE.EARTH:	return ATTRIBUTE.AQUA;
			case ATTRIBUTE.AQUA:	return ATTRIBUTE.FIRE;
			case ATTRIBUTE.FIRE:	return ATTRIBUTE.WIND;
			case ATTRIBUTE.WIND:	return ATTRIBUTE.EARTH;
			case ATTRIBUTE.LIGHT:	return ATTRIBUTE.DARK;
			case ATTRIBUTE.DARK:	return ATTRIBUTE.LIGHT;
		}
		return attribute;
	}

	/// <summary>
	/// Runs the GetStrongAttribute cycle backwards; for example, EARTH gives WIND because
	/// GetStrongAttribute(WIND) is EARTH. LIGHT and DARK map to each other exactly as in
	/// GetStrongAttribute, so for those two both methods return the same result.
	/// </summary>
	public static ATTRIBUTE GetWeakAttribute(ATTRIBUTE attribute)
	{
		switch (attribute)
		{
			case ATTRIBUTE.EARTH:	return ATTRIBUTE.WIND;
			case ATTRIBUTE.AQUA:	return ATTRIBUTE.EARTH;
			case ATTRIBUTE.FIRE:	return ATTRIBUTE.AQUA;
			case ATTRIBUTE.WIND:	return ATTRIBUTE.FIRE;
			case ATTRIBUTE.LIGHT:	return ATTRIBUTE.DARK;
			case ATTRIBUTE.DARK:	return ATTRIBUTE.LIGHT;
		}
		return attribute;
	}

	/// <summary>
	/// Rates a character on a stage as UP, DOWN or NORMAL. dungeonData is not read. Multi-attribute
	/// stages, and characters whose TypeID has no type row, return NORMAL straight away.
	/// </summary>
	public static ATTRIBUTE_RELATION GetAttributeRelation(LastDungeonData dungeonData, LDCharacterProperty characterData, StageAttributeInfo stageAttributeInfo)
	{
		// Every early exit, and every case that no branch below changes, returns this NORMAL
		// default.
		ATTRIBUTE_RELATION relation = ATTRIBUTE_RELATION.NORMAL;
		if(stageAttributeInfo.multiAttribute)
			return relation;

		RowDataContainer.Char_Type_ID.DataSegment typeInfo = TableManager.GetCharTypeIDByTypeID(characterData.TypeID);
		if(typeInfo == null)
			return relation;

		RowDataContainer.RecoProperty.DataSegment recoProperty = null;

		// One side has no attribute and the other is DARK. A LIGHT PC gets DOWN and a LIGHT NPC
		// gets UP. Any other character leaves recoProperty null and so stays NORMAL.
		if( (stageAttributeInfo.tankerAttribute == (uint)MOB_ATT.MOB_ATT_NONE && stageAttributeInfo.dealerAttribute == (uint)MOB_ATT.MOB_ATT_DARK)
		 || (stageAttributeInfo.tankerAttribute == (uint)MOB_ATT.MOB_ATT_DARK && stageAttributeInfo.dealerAttribute == (uint)MOB_ATT.MOB_ATT_NONE))
		{
			if(characterData.Attribute == (int)ATTRIBUTE.LIGHT && typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.PC)
			{
				relation = ATTRIBUTE_RELATION.DOWN;
				return relation;
			}
			else if(characterData.Attribute == (int)ATTRIBUTE.LIGHT && typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.NPC)
			{
				relation = ATTRIBUTE_RELATION.UP;
				return relation;
			}
		}
		else if( (stageAttributeInfo.tankerAttribute == (uint)MOB_ATT.MOB_ATT_NONE && stageAttributeInfo.dealerAttribute == (uint)MOB_ATT.MOB_ATT_LIGHT)
		      || (stageAttributeInfo.tankerAttribute == (uint)MOB_ATT.MOB_ATT_LIGHT && stageAttributeInfo.dealerAttribute == (uint)MOB_ATT.MOB_ATT_NONE))
		{
			// Mirror of the DARK case: with one side LIGHT and the other empty, a DARK PC gets
			// DOWN and a DARK NPC gets UP.
			if(characterData.Attribute == (int)ATTRIBUTE.DARK && typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.PC)
			{
				relation = ATTRIBUTE_RELATION.DOWN;
				return relation;
			}
			else if(characterData.Attribute == (int)ATTRIBUTE.DARK && typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.NPC)
			{
				relation = ATTRIBUTE_RELATION.UP;
				return relation;
			}
		}
		else if(stageAttributeInfo.tankerAttribute == (uint)MOB_ATT.MOB_ATT_NONE && stageAttributeInfo.dealerAttribute != (uint)MOB_ATT.MOB_ATT_NONE)
		{
			// Only the dealer side has an attribute, so the COMMON recommendation row for that
			// attribute is used whatever the character's class.
			recoProperty = TableManager.GetRecoPropertyByMobTypeMobProperty(CHARACTER_TYPE_CLASS.COMMON, (int)stageAttributeInfo.dealerAttribute);
		}
		else if(stageAttributeInfo.tankerAttribute != (uint)MOB_ATT.MOB_ATT_NONE && stageAttributeInfo.dealerAttribute == (uint)MOB_ATT.MOB_ATT_NONE)
		{
			// Same as above when only the tanker side has an attribute.
			recoProperty = TableManager.GetRecoPropertyByMobTypeMobProperty(CHARACTER_TYPE_CLASS.COMMON, (int)stageAttributeInfo.tankerAttribute);
		}
		else if(typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.PC)
		{
			// Both sides are set, or both are NONE. A PC is then judged against the DEALER row of
			// the dealer attribute.
			recoProperty = TableManager.GetRecoPropertyByMobTypeMobProperty(CHARACTER_TYPE_CLASS.DEALER, (int)stageAttributeInfo.dealerAttribute);
		}
		else if(typeInfo.Type_Class == (int)RowDataContainer.CommonProperty.TYPE_CLASS.NPC)
		{
			// An NPC is judged against the TANKER row of the tanker attribute. A character of any
			// other class gets no row and stays NORMAL.
			recoProperty = TableManager.GetRecoPropertyByMobTypeMobProperty(CHARACTER_TYPE_CLASS.TANKER, (int)stageAttributeInfo.tankerAttribute);
		}

		// If no branch picked a row, or the table has no matching row, the result stays NORMAL.
		if(recoProperty == null)
			return relation;

		if(recoProperty != null)
		{
			// The character's attribute bit must appear in StrProperty; for example, a FIRE
			// character against a row whose StrProperty includes the FIRE bit gets UP. Strong is
			// tested before weak, so a bit present in both masks gives UP.
			if((recoProperty.StrProperty & Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute)) == Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute))
			{
				relation = ATTRIBUTE_RELATION.UP;
			}
			else if((recoProperty.WeakProperty & Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute)) == Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute))
			{
				relation = ATTRIBUTE_RELATION.DOWN;
			}
		}

		return relation;
	}

	/// <summary>
	/// Builds a bit mask of one side's monster attributes on the current stage. TANKER collects
	/// melee monsters and DEALER collects the rest. Any other class value, or missing table data,
	/// returns 0.
	/// </summary>
	public static int GetAttributeRelationBit(LastDungeonData dungeonData, int characterTypeClass)
	{
		int attribute = 0;
		if(dungeonData.DungeonData.Type == DUNGEON_TYPE.IMMORTAL_DUNGEON)
		{
			// Immortal-dungeon monsters are looked up by stage order, not by stage ID.
			RowDataContainer.ImmotalTempleMob.DataSegment[] mobDataSegment = TableManager.GetImmotalTempleMobByAttribute(dungeonData.StageData.StageOrder);
			if(mobDataSegment == null)
				return 0;

			foreach(RowDataContainer.ImmotalTempleMob.DataSegment data in mobDataSegment)
			{
				// The property is built from the monster group and evolution grade only so that
				// its Attribute can be read.
				LDCharacterProperty characterData = new LDCharacterProperty(data.MonsterGroupID, data.Evolution_Grade, 0);
				// LIGHT and DARK monsters are left out of the mask in this branch only; the
				// link-info branch below keeps them.
				if(characterData.Attribute == (int)ATTRIBUTE.LIGHT || characterData.Attribute == (int)ATTRIBUTE.DARK)
					continue;

				if(characterTypeClass == CHARACTER_TYPE_CLASS.TANKER)
				{
					if(data.Distance != (int)DISTANCE.MELEE)
						continue;

					// OR-ing collapses duplicates: two melee FIRE monsters and one melee WIND
					// monster give FIRE|WIND.
					Util.AddAttributeBit(ref attribute, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
					continue;
				}
				else if(characterTypeClass == CHARACTER_TYPE_CLASS.DEALER)
				{
					if(data.Distance == (int)DISTANCE.MELEE)
						continue;

					Util.AddAttributeBit(ref attribute, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
				}
			}
		}
		else
		{
			// Other dungeons read stage link rows by stage ID, using ColumnDistance and
			// Monster_Rank where the immortal branch uses Distance and Evolution_Grade.
			RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(dungeonData.StageData.StageID);
			if(linkInfos == null)
				return 0;
	
			foreach(RowDataContainer.LinkInfo.DataSegment data in linkInfos)
			{
				if(characterTypeClass == CHARACTER_TYPE_CLASS.TANKER)
				{
					if(data.ColumnDistance != (int)DISTANCE.MELEE)
						continue;
				
					// The property is built only for rows on the requested side, so rows on the
					// other side cost no lookup.
					LDCharacterProperty characterData = new LDCharacterProperty(data.MonsterGroupID, data.Monster_Rank, 0);
					Util.AddAttributeBit(ref attribute, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
				}
				else if(characterTypeClass == CHARACTER_TYPE_CLASS.DEALER)
				{
					if(data.ColumnDistance == (int)DISTANCE.MELEE)
						continue;

					LDCharacterProperty characterData = new LDCharacterProperty(data.MonsterGroupID, data.Monster_Rank, 0);
					Util.AddAttributeBit(ref attribute, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
				}				
			}
		}

		return attribute;
	}

	/// <summary>
	/// Returns the stage's link rows for one side in table order: melee rows for TANKER, non-melee
	/// rows for DEALER. An unknown class or a missing stage gives an empty list, never null.
	/// </summary>
	public static List<RowDataContainer.LinkInfo.DataSegment> GetLinkInfoByTypeClass(long stageID, int typeClass)
	{
		List<RowDataContainer.LinkInfo.DataSegment> result = new List<RowDataContainer.LinkInfo.DataSegment>();
		RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(stageID);
		if(linkInfos == null)
			return result;
			
		foreach(RowDataContainer.LinkInfo.DataSegment linkInfo in linkInfos)
		{
			if(typeClass == CHARACTER_TYPE_CLASS.TANKER && linkInfo.ColumnDistance == (int)DISTANCE.MELEE)
			{
				result.Add(linkInfo);
			}
			else if(typeClass == CHARACTER_TYPE_CLASS.DEALER && linkInfo.ColumnDistance != (int)DISTANCE.MELEE)
			{
				result.Add(linkInfo);
			}
		}
		return result;
	}

	/// <summary>
	/// Converts the ATTRIBUTE enum to its MOB_ATT flag value, so attributes can be combined with
	/// AddAttributeBit and tested against table masks. AQUA maps to MOB_ATT_WATER, and unlisted
	/// values return 0.
	/// </summary>
	public static int ToAttributeBit(ATTRIBUTE attribute)
	{
		switch(attribute)
		{
			case ATTRIBUTE.NONE:
				return((int)MOB_ATT.MOB_ATT_NONE);
			case ATTRIBUTE.EARTH:
				return((int)MOB_ATT.MOB_ATT_EARTH);
			case ATTRIBUTE.AQUA:
				return((int)MOB_ATT.MOB_ATT_WATER);
			case ATTRIBUTE.FIRE:
				return((int)MOB_ATT.MOB_ATT_FIRE);
			case ATTRIBUTE.WIND:
				return((int)MOB_ATT.MOB_ATT_WIND);
			case ATTRIBUTE.LIGHT:
				return((int)MOB_ATT.MOB_ATT_LIGHT);
			case ATTRIBUTE.DARK:
				return((int)MOB_ATT.MOB_ATT_DARK);
		}
		return 0;
	}

	/// <summary>
	/// ORs the bit into the mask in place; adding a bit that is already set leaves the mask
	/// unchanged.
	/// </summary>
	public static void AddAttributeBit(ref int attribute, int bit)
	{
		attribute |= bit;
	}

	/// <summary>
	/// Returns true as soon as two monsters on the same side have different attributes. Returns
	/// false when each side has at most one distinct attribute, or when there is no table data.
	/// </summary>
	public static bool IsMultiAttributeTankerDealer(LastDungeonData dungeonData)
	{
		// Int32.MaxValue marks a side where nothing has been seen yet. The first monster on a side
		// fills its slot, and every later monster on that side is compared against it.
		int dealerAttribute = Int32.MaxValue;
		int tankerAttribute = Int32.MaxValue;
		if(dungeonData.DungeonData.Type == DUNGEON_TYPE.IMMORTAL_DUNGEON)
		{
			RowDataContainer.ImmotalTempleMob.DataSegment[] mobDataSegment = TableManager.GetImmotalTempleMobByAttribute(dungeonData.StageData.StageOrder);
			if(mobDataSegment == null)
				return false;

			foreach(RowDataContainer.ImmotalTempleMob.DataSegment data in mobDataSegment)
			{
				LDCharacterProperty characterData = new LDCharacterProperty(data.MonsterGroupID, data.Evolution_Grade, 0);
				// As in GetAttributeRelationBit, LIGHT and DARK monsters are ignored only in the
				// immortal branch.
				if(characterData.Attribute == (int)ATTRIBUTE.LIGHT || characterData.Attribute == (int)ATTRIBUTE.DARK)
					continue;

				// Melee rows are compared through dealerAttribute and all other rows through
				// tankerAttribute. For example, melee FIRE then melee WIND returns true at the
				// second row, while melee FIRE with ranged WIND fills both slots and returns
				// false.
				if(data.Distance == (int)DISTANCE.MELEE)
				{
					if(dealerAttribute == Int32.MaxValue)
					{
						dealerAttribute = characterData.Attribute;
					}
					else if(dealerAttribute != characterData.Attribute)
					{
						return true;
					}
				}
				else
				{
					if(tankerAttribute == Int32.MaxValue)
					{
						tankerAttribute = characterData.Attribute;
					}
					else if(tankerAttribute != characterData.Attribute)
					{
						return true;
					}
				}
			}	
		}
		else
		{
			RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(dungeonData.StageData.StageID);
			if(linkInfos == null)
				return false;

			foreach(RowDataContainer.LinkInfo.DataSegment data in linkInfos)
			{	
				// In the link-row branch every monster counts, LIGHT and DARK included.
				LDCharacterProperty characterData = new LDCharacterProperty(data.MonsterGroupID, data.Monster_Rank, 0);
				if(data.ColumnDistance == (int)DISTANCE.MELEE)
				{
					if(dealerAttribute == Int32.MaxValue)
					{
						dealerAttribute = characterData.Attribute;
					}
					else if(dealerAttribute != characterData.Attribute)
					{
						return true;
					}
				}
				else
				{
					if(tankerAttribute == Int32.MaxValue)
					{
						tankerAttribute = characterData.Attribute;
					}
					else if(tankerAttribute != characterData.Attribute)
					{
						return true;
					}
				}	
			}		
		}
		// Reached only when neither side saw a second distinct attribute.
		return false;
	}

	/// <summary>
	/// Returns ClassName alone when ClassFirstName is null, empty, a single space or "0". Otherwise
	/// it fills the "Text_Parameter_Character" template with the first name as the first argument
	/// and the class name as the second.
	/// </summary>
	public static string GetCharacterName(LDCharacterProperty charData)
	{
		string character_name = string.Empty;
		if(string.IsNullOrEmpty(charData.ClassFirstName) == true || charData.ClassFirstName == " " || charData.ClassFirstName == "0")
		{
			character_name = charData.ClassName;
		}
		else
		{
			character_name = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Parameter_Character", false), charData.ClassFirstName, charData.ClassName);
		}
		return character_name;
	}

	/// <summary>
	/// Returns the type row's icon sprite name, or an empty string when the type ID has no row.
	/// </summary>
	public static string GetCharacterRangeTypeSpriteName(int typeID)
	{
		RowDataContainer.Char_Type_ID.DataSegment typeData = TableManager.GetCharTypeIDByTypeID(typeID);
		if(typeData == null)
			return string.Empty;

		return typeData.Type_Icon;
	}

	/// <summary>
	/// Same lookup as above, returning the type's description text instead of its icon.
	/// </summary>
	public static string GetCharacterRangeTypeString(int typeID)
	{
		RowDataContainer.Char_Type_ID.DataSegment typeData = TableManager.GetCharTypeIDByTypeID(typeID);
		if(typeData == null)
			return string.Empty;

		return typeData.Type_ID_Desc;
	}

	/// <summary>
	/// Grade thresholds: 2 or below, zero and negatives included, is NORMAL; exactly 3 is ELITE; 4
	/// and above is BOSS.
	/// </summary>
	public static MONSTER_TYPE GetMonsterType(int monsterGrade)
	{
		if(monsterGrade <= 2)
		{
			return MONSTER_TYPE.NORMAL;
		}
		else if(monsterGrade <= 3)
		{
			return MONSTER_TYPE.ELITE;
		}
		else
		{
			return MONSTER_TYPE.BOSS;
		}
	}

	/// <summary>
	/// The UI code is built from the grade number; for example, grade 3 reads "Monster_Grade_UI_3".
	/// </summary>
	public static string GetMonsterGradeName(int monsterGrade)
	{
		return TableManager.ParseUICode("Monster_Grade_UI_" + monsterGrade.ToString(), true);
	}

	/// <summary>
	/// NORMAL monsters get no frame sprite, ELITE and BOSS get their circle icons, and unlisted
	/// types also get an empty name.
	/// </summary>
	public static string GetMonsterGradeSpriteName(MONSTER_TYPE type)
	{
		switch(type)
		{
			case MONSTER_TYPE.NORMAL:
				return string.Empty;
			case MONSTER_TYPE.ELITE:
				return "icon_circle_elite";			
			case MONSTER_TYPE.BOSS:
				return "icon_circle_boss";
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Slot colors are given as 0–255 RGB values divided by 255 to fit Unity's 0–1 range. Any other
	/// slot, ALL included, gets white.
	/// </summary>
	public static Color GetPositionLabelColor(CHARACTER_POSITION type)
	{
		switch(type)
		{
			case CHARACTER_POSITION.FIRST:			return new Color(132f/255f, 9f/255f, 21f/255f);
			case CHARACTER_POSITION.SECOND:			return new Color(9f/255f, 103f/255f, 132f/255f);
			case CHARACTER_POSITION.THIRD:			return new Color(9f/255f, 143f/255f, 9f/255f);
		}
		return Color.white;
		
	}
	
	/// <summary>
	/// Fills a currency slot with its icon, its background and, optionally, an item background.
	/// itemIconSprite and bgSprite are used without a null check; itemBgSprite may be null.
	/// </summary>
	public static void SetCurrencySprite(int currencyType, int currencyValue, UISprite itemIconSprite, UISprite bgSprite, UISprite itemBgSprite = null)
	{
		// Colors are reset to white first because only some cases set them again, so a reused slot
		// does not keep an earlier tint.
		bgSprite.color = Color.white;
		if(itemBgSprite != null)
		{
			itemBgSprite.color = Color.white;		
		}
			
		// The icon size follows the sprite's current width: under 33 is small, 33 to 119 is
		// medium, and 120 or more is big; for example, width 80 gets MEDIUM_SPRITE.
		// GetCurrencyIconSpriteName reads the size only for table-driven currencies.
		if(itemIconSprite.width >= 33 && itemIconSprite.width < 120)
			GameManager.instance.UIManager.SetIcon(itemIconSprite, GetCurrencyIconSpriteName(currencyType, currencyValue, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
		else if(itemIconSprite.width < 33)
			GameManager.instance.UIManager.SetIcon(itemIconSprite, GetCurrencyIconSpriteName(currencyType, currencyValue, ICON_SPRITE_SIZE.SMALL_SPRITE));
		else
			GameManager.instance.UIManager.SetIcon(itemIconSprite, GetCurrencyIconSpriteName(currencyType, currencyValue, ICON_SPRITE_SIZE.BIG_SPRITE));
		
		// Items get an edged square and a visible item background tinted by the item's subtype
		// color. Character types get a bar sprite, diamonds get a tinted frame, and every other
		// type gets a white frame. Only the item case shows itemBgSprite.
		switch ((CURRENCY_TYPE)currencyType)
		{
			case CURRENCY_TYPE.ITEM:
			{
				GameManager.instance.UIManager.SetIcon(bgSprite, "square_edge_plw");
				if(itemBgSprite != null)
				{
					itemBgSprite.gameObject.SetActive(true);
					GameManager.instance.UIManager.SetIcon(itemBgSprite, "material_bg_02");

					RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID(currencyValue);
					// The color row is keyed by the item's ItemSubType. If the item row or the
					// color row is missing, the item background keeps the white set above.
					RowDataContainer.LDColor.DataSegment color = (data != null) ? TableManager.GetLDColorByID(data.ItemSubType) : null;
					if(color != null)
					{
						itemBgSprite.color = GetLDColor(color);
					}
				}
			}
			break;

			case CURRENCY_TYPE.CHARACTER:
			case CURRENCY_TYPE.CHARACTER2:
			case CURRENCY_TYPE.CHARACTER3:
			{
				GameManager.instance.UIManager.SetIcon(bgSprite, "main_goods_info_bar");
				if(itemBgSprite != null)
				{
					itemBgSprite.gameObject.SetActive(false);
				}		
			}
			break;

			case CURRENCY_TYPE.DIA:
			case CURRENCY_TYPE.PAID_DIA:
			{
				GameManager.instance.UIManager.SetIcon(bgSprite, "twinkle_frame");
				bgSprite.color = Variable.GetColor((float)0, (float)0.6f, (float)223/255);
				if(itemBgSprite != null)
				{
					itemBgSprite.gameObject.SetActive(false);		
				}
			}
			break;

			default:
			{
				GameManager.instance.UIManager.SetIcon(bgSprite, "twinkle_frame");
				bgSprite.color = Variable.GetColor(255, 255, 255);
				if(itemBgSprite != null)
				{
					itemBgSprite.gameObject.SetActive(false);		
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Items use the item row's Image, falling back to "icon_gold_02" for an unknown item ID.
	/// Character types use the square icon of the character group at its Start_Grade. Every other
	/// type reads the icon for the requested size from the currency info row.
	/// </summary>
	public static string GetCurrencyIconSpriteName(int currencyType, int value = (int)0, ICON_SPRITE_SIZE spriteSize = ICON_SPRITE_SIZE.SMALL_SPRITE)
	{
		switch ((CURRENCY_TYPE)currencyType)
		{
			case CURRENCY_TYPE.ITEM:{
				RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID( value );
				if (data != null)
					return data.Image;
				return "icon_gold_02";
			}
			case CURRENCY_TYPE.CHARACTER:
			case CURRENCY_TYPE.CHARACTER2:
			case CURRENCY_TYPE.CHARACTER3:
			// CHARACTER_ADVANCE is handled here, but SetCurrencySprite does not list it among the
			// character cases, so there it gets the default frame.
			case CURRENCY_TYPE.CHARACTER_ADVANCE:
			{
				if(TableManager.GetChar_ListByCharGroupIndex(value) != null){
					LDCharacterProperty charData = new LDCharacterProperty(value, TableManager.GetChar_ListByCharGroupIndex(value).Start_Grade, 0);
					return charData.CharacterIcon_Sq;	
				}
			}
				// An unknown character group leaves the switch and reaches the diagnostic return
				// below.
				break;
			
			default:
				if (TableManager.GetCurrencyInfo( currencyType ) != null)
				{
					if(spriteSize == ICON_SPRITE_SIZE.BIG_SPRITE)
					{
						return TableManager.GetCurrencyInfo( currencyType ).IconBigSize;
					}
					else if(spriteSize == ICON_SPRITE_SIZE.MEDIUM_SPRITE)
					{
						return TableManager.GetCurrencyInfo( currencyType ).IconMiddleSize;
					}
					else if(spriteSize == ICON_SPRITE_SIZE.SMALL_SPRITE)
					{
						return TableManager.GetCurrencyInfo( currencyType ).IconSmallSize;
					}
				}
				break;
		}
		// A failed lookup returns a text with the currency type number instead of an empty string,
		// so the failing type can be seen in the name.
		return "GetCurrencyIconSpriteName : " + currencyType;
	}
	
	/// <summary>
	/// Value picks a specific item, character group, reward or goods category for the types that
	/// need one. Any unresolved case logs with Debug.Log and returns an empty string.
	/// </summary>
	public static string GetCurrencyName(int currencyType, long Value = (long)0)
	{
		switch( (CURRENCY_TYPE)currencyType )
		{
			case CURRENCY_TYPE.PAID_DIA:
				// PAID_DIA is resolved by calling this method again with DIA, so both types return
				// the same name.
				return GetCurrencyName((int)CURRENCY_TYPE.DIA);

			case CURRENCY_TYPE.JEWEL:
			case CURRENCY_TYPE.JEWEL2:
			// A nonzero Value uses the ItemName of the first reward jewel row for that item ID; a
			// zero Value uses the generic currency name. A nonzero Value with no row uses neither,
			// and falls through to the log.
			if (Value != 0){
				if(TableManager.GetRewardJewelByItemID(Value) != null && TableManager.GetRewardJewelByItemID(Value)[0].ItemName != null){
					return TableManager.GetRewardJewelByItemID(Value)[0].ItemName;
				}
			}else{
					if (TableManager.GetCurrencyInfo( currencyType ) != null )
						return TableManager.GetCurrencyInfo( currencyType ).Currency_Name;
				}
				break;
			
			case CURRENCY_TYPE.SPIRIT:
			case CURRENCY_TYPE.SPIRIT2:
			// Same rule as jewels, using the reward spirit table.
			if (Value != 0){
				if(TableManager.GetRewardSpiritByItemID(Value) != null && TableManager.GetRewardSpiritByItemID(Value)[0].ItemName != null){
					return TableManager.GetRewardSpiritByItemID(Value)[0].ItemName;
				}
			}else{
					if (TableManager.GetCurrencyInfo( currencyType ) != null )
						return TableManager.GetCurrencyInfo( currencyType ).Currency_Name;
				}
				break;
				
			case CURRENCY_TYPE.CHARACTER:
			case CURRENCY_TYPE.CHARACTER2:
			case CURRENCY_TYPE.CHARACTER3:
				// Characters work differently: the class name at the group's start grade is used,
				// and an unknown group falls back to the generic currency name even when Value is
				// nonzero.
				if(TableManager.GetChar_ListByCharGroupIndex((int)Value) != null){
					LDCharacterProperty charData = new LDCharacterProperty((int)Value, TableManager.GetChar_ListByCharGroupIndex((int)Value).Start_Grade, 0);
					return charData.ClassName;
				}
				if (TableManager.GetCurrencyInfo( currencyType ) != null )
					return TableManager.GetCurrencyInfo( currencyType ).Currency_Name;
				break;
				
			case CURRENCY_TYPE.RANDOM_BOX_REWARD7:
			case CURRENCY_TYPE.RANDOM_BOX_REWARD8:
			// Same rule as jewels, using the reward character table.
			if (Value != 0){
				if(TableManager.GetRewardCharacterByItemID(Value) != null && TableManager.GetRewardCharacterByItemID(Value)[0].ItemName != null){
					return TableManager.GetRewardCharacterByItemID(Value)[0].ItemName;
				}
			}else{
					if (TableManager.GetCurrencyInfo( currencyType ) != null )
						return TableManager.GetCurrencyInfo( currencyType ).Currency_Name;
				}
				break;
				
			case CURRENCY_TYPE.ITEM:
			{
				RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID( Value );
				if(data != null) return data.Name;
				// An unknown item returns the literal "ITEM" without logging.
				return "ITEM";
			}
			
			case CURRENCY_TYPE.CHOICE_CATEGORY:
			{
				// Joins the first goods row's name and the currency name with a space. An empty or
				// missing category returns "GOODS_FREE_TICKET " plus the type number.
				RowDataContainer.Goods.DataSegment[] data = TableManager.GetGoodsByCategory((int)Value);
				
				if(data != null && data.Length > 0)
				{
					RowDataContainer.Goods.DataSegment goods_free_ticket = TableManager.GetGoodsByCategory((int)Value)[0];
					return goods_free_ticket.Name + " " + TableManager.GetCurrencyInfo(currencyType).Currency_Name;
				}
				
				return "GOODS_FREE_TICKET " + currencyType;
			}						
			
			default:
				if (TableManager.GetCurrencyInfo( currencyType ) != null)
					return TableManager.GetCurrencyInfo( currencyType ).Currency_Name;
				break;
		}
		
		Debug.Log("Can't GetCurrencyName CurrencyType: " + currencyType);
		
		return string.Empty;
	}
		
	/// <summary>
	/// Items return the item row's Description and other types return the currency row's
	/// ItemTooltipDesc. An unknown item breaks out of the switch to the log and an empty string.
	/// </summary>
	public static string GetCurrencyDesc(int currencyType, long Value = (long)0)
	{
		switch( (CURRENCY_TYPE)currencyType )
		{
			case CURRENCY_TYPE.ITEM:
			{
				RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID( Value );
				if(data != null) return data.Description;
			}
			break;
			
			default:
				if (TableManager.GetCurrencyInfo( currencyType ) != null)
					return TableManager.GetCurrencyInfo( currencyType ).ItemTooltipDesc;
				break;
		}

		Debug.Log("Can't GetCurrencyDesc CurrencyType: " + currencyType);
		
		return string.Empty;
	}
	
	/// <summary>
	/// True for the four types that have their own shop in ShowCurrencyShop. RegistCurrencysButton
	/// uses this to decide whether a shortfall offers to open a shop.
	/// </summary>
	public static bool IsCurrencyShop(int currencyType)
	{
		switch ((CURRENCY_TYPE)currencyType)
		{
			case CURRENCY_TYPE.ZEN:
			case CURRENCY_TYPE.DIA:
			case CURRENCY_TYPE.PAID_DIA:
			case CURRENCY_TYPE.FP:
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// The default case also opens the gold shop, so any unmatched type lands there.
	/// </summary>
	public static void ShowCurrencyShop(int currencyType)
	{
		switch ((CURRENCY_TYPE)currencyType)
		{
			case CURRENCY_TYPE.ZEN:
				GameManager.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
				break;
	
			case CURRENCY_TYPE.FP:
				GameManager.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_SHOP_PANEL);
				break;
	
			case CURRENCY_TYPE.DIA:
			case CURRENCY_TYPE.PAID_DIA:
				Util.ShowCashShop_CategoryGroup();
				break;
				
			default:
				GameManager.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
				break;	
		}		
	}
	
	/// <summary>
	/// If the cash shop panel is not open, it is shown with relay data for tab 0. If it is open,
	/// the shop popup and VIP info panels are hidden and the open panel switches to tab 0.
	/// </summary>
	public static void ShowCashShop_CategoryGroup()
	{
		GameObject panel = GameManager.instance.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL);
		if(panel == null)
		{
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.CASH_SHOP_PANEL, new BaseUIRelayData(UI_PANEL.CASH_SHOP_PANEL, 0));
		}
		else
		{
			GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
			GameManager.instance.UIManager.HidePanel(UI_PANEL.VIP_INFO_PANEL);
			panel.GetComponent<CashShopPanel>().SetTab(0);
		}
	}

	/// <summary>
	/// Same pattern for the general shop: categoryGroup goes either into the relay data or to
	/// ShowShopPanel, and only the shop popup is hidden.
	/// </summary>
	public static void ShowShop_CategoryGroup(int categoryGroup)
	{
		GameObject panel = GameManager.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL);
		if(panel == null)
		{
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, new BaseUIRelayData(UI_PANEL.SHOP_PANEL, categoryGroup));
		}
		else
		{
			GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
			panel.GetComponent<ShopPanel>().ShowShopPanel(categoryGroup);
		}
	}	

	/// <summary>
	/// Flattens the sets into three parallel arrays. A null array gives empty arrays, so the click
	/// handler's check loop never runs and a click does nothing.
	/// </summary>
	public static void RegistCurrencyButton(CurrencyGroup.CurrencySet[] currencySetArr, GameObject button = null,	UIEventListener.VoidDelegate buyAbleClick = null, UIEventListener.VoidDelegate buyNotAbleClick = null, int vipAbleButtonType = (int)CANNOT_ABLE_VIP_BUTTON_TYPE.NONE, int buyCheckPopupType = 0)
	{
		List<int> currencyTypeList = new List<int>();
		List<int> currencyCountList = new List<int>();
		List<long> currencyValueList = new List<long>();
		for(int index=0; currencySetArr != null && index < currencySetArr.Length; index++)
		{
			currencyTypeList.Add(currencySetArr[index].currencyType);
			currencyCountList.Add(currencySetArr[index].currencyCount);
			currencyValueList.Add(currencySetArr[index].currencyValue);
		}
		RegistCurrencysButton(currencyTypeList.ToArray(), currencyCountList.ToArray(), currencyValueList.ToArray(), button, buyAbleClick, buyNotAbleClick, vipAbleButtonType, buyCheckPopupType);
	}

	/// <summary>
	/// Single-cost overload that wraps each argument in a one-element array.
	/// </summary>
	public static void RegistCurrencyButton(int currencyType, int currencyCount, long currencyValue = (long)0, GameObject button = null, UIEventListener.VoidDelegate buyAbleClick = null, UIEventListener.VoidDelegate buyNotAbleClick = null, int vipAbleButtonType = (int)CANNOT_ABLE_VIP_BUTTON_TYPE.NONE, int buyCheckPopupType = 0)
	{
		RegistCurrencysButton(new int[]{currencyType}, new int[]{currencyCount}, new long[]{currencyValue}, button, buyAbleClick, buyNotAbleClick, vipAbleButtonType, buyCheckPopupType);
	}

	/// <summary>
	/// Assigns onClick rather than adding to it, so any handler set earlier through the listener is
	/// replaced. Index i in each of the three arrays describes one cost, so the count and value
	/// arrays must be at least as long as the type array.
	/// </summary>
	public static void RegistCurrencysButton(int[] currencyTypes, int[] currencyCounts, long[] currencyValues, GameObject button = null, UIEventListener.VoidDelegate buyAbleClick = null, UIEventListener.VoidDelegate buyNotAbleClick = null, int vipAbleButtonType = (int)CANNOT_ABLE_VIP_BUTTON_TYPE.NONE, int buyCheckPopupType = 0)
	{
		UIEventListener.Get(button).onClick = (go) =>
		{
			if(go != null)
			{
				// Costs are checked in order. The first one the player cannot afford decides the
				// response and breaks the loop; the purchase path runs only after the last cost
				// passes.
				for(int iIndex = 0; iIndex < currencyTypes.Length; iIndex++)
				{
					if(!GameManager.instance.NetdataManager.CheckCurrency(currencyTypes[iIndex], currencyCounts[iIndex], currencyValues[iIndex]))
					{
						string currencyName = GetCurrencyName(currencyTypes[iIndex]);
						// For shop currencies, a popup offers to move to the shop. Confirming
						// opens the shop and then calls buyNotAbleClick.
						if(IsCurrencyShop(currencyTypes[iIndex]))
						{
							if((CURRENCY_TYPE)currencyTypes[iIndex] == CURRENCY_TYPE.ZEN)
							{
								// For ZEN and DIA, the popup appears only when CheckStart returns
								// false for that currency's start type. When it returns true, this
								// handler shows nothing further.
								if(GameManager.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_GOLD) == false)
								{
									GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{currencyName, currencyName}
										,() =>	{
													// The lambdas read iIndex after the loop has stopped
													// at break, so it still points at the currency that
													// fell short.
													Util.ShowCurrencyShop(currencyTypes[iIndex]);
													if(buyNotAbleClick != null)	buyNotAbleClick(go);
												});
								}
							}
							else if((CURRENCY_TYPE)currencyTypes[iIndex] == CURRENCY_TYPE.DIA)
							{
								if(GameManager.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_DIA) == false)
								{
									GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{currencyName, currencyName}
										,() =>	{
													Util.ShowCurrencyShop(currencyTypes[iIndex]);
													if(buyNotAbleClick != null)	buyNotAbleClick(go);
												});
								}
							}
							else
							{
								GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{currencyName, currencyName}
									,() =>	{
												Util.ShowCurrencyShop(currencyTypes[iIndex]);
												if(buyNotAbleClick != null)	buyNotAbleClick(go);
											});
							}
														
						}
						else if((CURRENCY_TYPE)currencyTypes[iIndex] == CURRENCY_TYPE.TICKET_SKIP)
						{
							// Tickets to buy equal the required count minus those owned; for
							// example, needing 3 while owning 1 gives 2.
							int ticketBuyCount = currencyCounts[iIndex] - GameManager.instance.NetdataManager.GetCurrency((int)CURRENCY_TYPE.TICKET_SKIP);
							// When ShowCannotAbleVipButton returns true, nothing more happens for
							// the ticket shortfall.
							bool isCanNotBuyByVIP = ShowCannotAbleVipButton((int)CANNOT_ABLE_VIP_BUTTON_TYPE.DUNGEON_SKIP_00, null);
							if(!isCanNotBuyByVIP)
							{
								// 금액 확인
								int currency = TableManager.GetGoodsByCategory(21)[0].Currency;
								int price = TableManager.GetGoodsByCategory(21)[0].Price_Min * ticketBuyCount;
								
								GameManager.instance.PopupManager.ShowBuyMessageByCode(	"Not_Enough_Skip_Ticket",
																						currency, 
																						price, 
																						new object[]{ticketBuyCount.ToString()},
																						() =>	{
																									// Affordability of the ticket price is checked again
																									// on confirm. If it falls short, only the shop offer
																									// is shown; otherwise a buy request for
																									// ticketBuyCount tickets is sent, with skipCallBack
																									// handling the reply.
																									if(GameManager.instance.NetdataManager.CheckCurrency(currency, price, 0L) == false)
																									{
																										GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{GetCurrencyName(currency)}
																											, () =>
																												{
																													Util.ShowCurrencyShop(currency);
																												});
																									}
																									else
																									{
																										// 스킵권 구매
																										WELVAVEX.EFSkipTicketBuy.Req req = new WELVAVEX.EFSkipTicketBuy.Req();
																										req.count = ticketBuyCount;
																										req.SetCallBack(GameManager.instance.GamedataManager.skipCallBack);
																										GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
																									}
																								});
							}
						}
						else
						{
							// Other currencies get a plain not-enough message and an immediate
							// buyNotAbleClick, with no shop offer.
							GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[]{currencyName});
							if(buyNotAbleClick != null)	buyNotAbleClick(go);
						}
						break;
					}
					else
					{
						// This is not the last cost yet, so checking continues with the next one.
						if(iIndex < currencyTypes.Length - 1)
							continue;

						// Every cost is met. A VIP restriction is checked first, and if it reports
						// a block, the click ends without calling buyAbleClick.
						if(vipAbleButtonType != (int)CANNOT_ABLE_VIP_BUTTON_TYPE.NONE)
						{
							if(ShowCannotAbleVipButton(vipAbleButtonType))
								break;		
						}	
						
						bool isDiaCurrency = false;
						int currencyCount = 0;
						// Finds the first DIA entry and its count. PAID_DIA entries are not
						// matched here.
						for(int index=0; currencyTypes != null && index < currencyTypes.Length; index++)
						{
							if((CURRENCY_TYPE)currencyTypes[index] == CURRENCY_TYPE.DIA)
							{
								isDiaCurrency = 	true;
								currencyCount = currencyCounts[index];
								break;
							}
						}
						
						// A DIA cost with popup type DIA, SPIRIT or VIP_SPECIAL shows a
						// confirmation, and buyAbleClick runs only if the player confirms. The
						// count is formatted with thousands separators, so 12345 reads "12,345"
						// and 0 reads "0".
						if(isDiaCurrency && buyCheckPopupType == (int)BUY_CHECK_POPUP_TYPE.DIA)
						{
							GameManager.instance.PopupManager.ShowBuyMessageByCode("Alter_Purchase_Warning", (int)CURRENCY_TYPE.DIA, currencyCount, new object[]{currencyCount.ToString("###,##0")}, 
								() =>
								{
									if(buyAbleClick != null)	buyAbleClick(go);
								});
						}																																						
						else if(isDiaCurrency && buyCheckPopupType == (int)BUY_CHECK_POPUP_TYPE.SPIRIT)
						{
							GameManager.instance.PopupManager.ShowBuyMessageByCode("Spirit_Purchase_Warning", (int)CURRENCY_TYPE.DIA, currencyCount, new object[]{currencyCount.ToString("###,##0")}, 
								() =>
								{
									if(buyAbleClick != null)	buyAbleClick(go);
								});
						}
						else if(isDiaCurrency && buyCheckPopupType == (int)BUY_CHECK_POPUP_TYPE.VIP_SPECIAL)
						{
							GameManager.instance.PopupManager.ShowBuyMessageByCode("VIP_Special_buy", (int)CURRENCY_TYPE.DIA, currencyCount, new object[]{currencyCount.ToString("###,##0")}, 
								() =>
								{
									if(buyAbleClick != null)	buyAbleClick(go);
								});
						}
						
						else
						{
							// With no DIA cost, or any other popup type, buyAbleClick runs
							// straight away.
							if(buyAbleClick != null)	buyAbleClick(go);
						}
						break;
					}
				}
			}
		};
	}	
}
