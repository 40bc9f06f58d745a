/*
 * Fills one character card's NGUI widgets from one of three sources: a table row (whose owned
 * record is looked up by evolution group), an owned character record, or a character reward. Each
 * setter first resets the shared widgets' visibility, alpha, colour and Y position, because the
 * same card object can be filled by any setter in turn and would otherwise inherit another mode's
 * layout. Grade 0 means the character is not owned: the card is greyed, equipment and battle point
 * are hidden, and soul stones are measured against the start grade's cost. Two private helpers
 * colour each equipment slot and decide whether its plus icon shows.
 */
using UnityEngine;

[System.Serializable]
public class Common_CharacterSimple : MonoBehaviour
{
	public LDAdvence AdvanceGroup;
	public UISprite Frame;							// 프레임 이미지
	public UISprite CharacterImg;					// 캐릭터 이미지
	public UISprite AttriduteBG;					// 속성 배경 이미지
	public UILabel Name;							// 캐릭터 이름
	public LDGrade Grade;							// 캐릭터 등급
	public UIGrid EquipmentGrid;					// 장착 장비 그리드
    public UILabel BattlePointLabel;				// 전투력
	public UISprite Attridute;						// 속성 이미지
	public UILabel AttriduteValue;					// 속성
	public UISprite Position;						// 캐릭터 포스션 이미지
	public UILabel PositionValue;					// 캐릭터 포지션 텍스트
	public UISprite RangeType;						// 범위타입이미지
	public UILabel RangeTypeValue;					// 범위 텍스트
	public UIProgressBar SoulStoneProgressBar;		// 영혼석
	public UILabel SoulStoneValue;					// 영혼석수치
	public LDRebirth Rebirth;						// 캐릭터 재림 이미지
	public GameObject Focus;						// 발견한 캐릭터 이펙트
	public UILabel NotHaveLabel;					// 획득 전 메시지
	public UISprite SelectSprite;					// 선택시 스프라이트

	/// <summary>
	/// Set only by the table-row SetData; the max-grade check at the end of that method reads it
	/// back.
	/// </summary>
	public LDCharacterProperty CharTableData;		// 캐릭터 테이블 데이타
	/// <summary>
	/// Owned record shown on the card, or null when the table-row SetData finds none;
	/// SetRewardCharacter leaves it unchanged, so it keeps whatever an earlier setter stored.
	/// </summary>
	public WELVAVEX.Character CharData;					// 캐릭터 정보 데이타

	/// <summary>
	/// 데이타 설정
	/// </summary>
	public void SetData (LDCharacterProperty tableData)
	{	
		// Clears any new marker first, so the marker is registered again only when one of the
		// conditions below still holds for this data.
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(gameObject);

		CharTableData = tableData;
		// A null result is treated as not owned: grade and soul stones fall back to 0 on the next
		// lines.
		CharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tableData.Evolution_Group_Index);

		this.gameObject.name = tableData.Evolution_Group_Index.ToString();

		// Grade 0 is the not-owned state for the rest of the method; a non-zero grade can only
		// come from a non-null CharData, which the owned branch relies on.
		int grade = (CharData != null) ? CharData.grade : 0;
		int curSoulStone = (CharData != null) ? CharData.soulStone : 0;

		// Resets visibility for this mode. SetRewardCharacter shows Position and RangeType and
		// hides the equipment grid and soul stone group, so those states must be undone here.
		Position.gameObject.SetActive(false);
		RangeType.gameObject.SetActive(false);
		EquipmentGrid.gameObject.SetActive(true);
		BattlePointLabel.gameObject.SetActive(true);
		SoulStoneProgressBar.transform.parent.gameObject.SetActive(true);

		// Moves battle point, equipment grid and soul stone group back to Y 25, -21 and -70. These
		// are the same rows SetRewardCharacter gives to Position, RangeType and battle point.
		Vector3 battlePointLocalPos = BattlePointLabel.transform.localPosition;
		BattlePointLabel.transform.localPosition = Variable.GetVector3(battlePointLocalPos.x, 25f, battlePointLocalPos.z);

		Vector3 equipmentGridLocalPos = EquipmentGrid.transform.localPosition;
		EquipmentGrid.transform.localPosition = Variable.GetVector3(equipmentGridLocalPos.x, -21f, equipmentGridLocalPos.z);

		Vector3 soulStoneLocalPos = SoulStoneProgressBar.transform.parent.localPosition;
		SoulStoneProgressBar.transform.parent.localPosition = Variable.GetVector3(soulStoneLocalPos.x, -70f, soulStoneLocalPos.z);

		string charNameStr = string.Empty;
		
		RowDataContainer.Char_List.DataSegment charGroupListeData = TableManager.GetChar_ListByCharGroupIndex(tableData.Evolution_Group_Index);
		int nextEvolutionGradeSoulStone = 0;

		// Not owned: the card is greyed and shows progress toward unlocking at the group's start
		// grade.
		if(grade == 0)
		{
			// Focus turns on once the held soul stones reach the start grade's cost. For example,
			// 40 held against a cost of 40 shows Focus and registers the new marker; 39 hides it.
			if(curSoulStone < TableManager.GetEvolution_GradeByGrade(charGroupListeData.Start_Grade).GetSoulStone)
			{
				Focus.SetActive(false);
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 1f, 153f, 80f);
				Focus.SetActive(true);
			}
			
			EquipmentGrid.gameObject.SetActive(false);
			BattlePointLabel.gameObject.SetActive(false);
			
			Singleton<GameManager>.instance.UIManager.SetIcon(Frame, "scrollviewitem_item_01");
			
			AttriduteBG.color = Variable.GetColor(67, 67, 67, 126);
			BattlePointLabel.alpha = 0.4f;
			Position.alpha = 0.5f;
			RangeType.alpha = 0.5f;
			// Position and range texts become fully transparent, while their icons stay half
			// visible.
			PositionValue.alpha = 0f;
			RangeTypeValue.alpha = 0f;
			NotHaveLabel.text = TableManager.ParseUICode("Spirit_UI_16");
			
			Grade.gameObject.SetActive(false);
			
			Name.color = Variable.GetColor(104, 104, 104);
			
			charNameStr = string.Empty;
			
			// Rebirth level 0 and the group's start grade are set even though the Grade object was
			// just hidden.
			Rebirth.SetRebirth(0);
			Grade.SetGradeAutoCellWidth(charGroupListeData.Start_Grade, 20, 33, 1f);
			// The soul stone bar divides by the same start-grade cost that the Focus test used.
			nextEvolutionGradeSoulStone = TableManager.GetEvolution_GradeByGrade(charGroupListeData.Start_Grade).GetSoulStone;
			
			CharacterImg.isGray = true;
		}
		else
		{
			// Owned branch: CharData is non-null here, because grade came from it, so its level,
			// group and items are read directly.
			Focus.SetActive(false);
			Singleton<GameManager>.instance.UIManager.SetIcon(Frame, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)tableData.Hero));
			foreach(UISprite iter in Rebirth.WingList)			iter.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)tableData.Hero);
			CharacterImg.color = Color.white;
			
			BattlePointLabel.alpha = 1f;
			Attridute.alpha = 1f;
			Position.alpha = 1f;
			RangeType.alpha = 1f;
			PositionValue.alpha = 1f;
			RangeTypeValue.alpha = 1f;
			NotHaveLabel.text = string.Empty;
			
			Grade.gameObject.SetActive(true);
			
			Name.color = Color.white;
			AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)tableData.Attribute);
			Name.alpha = 1f;
			
			// Adds a level prefix to the name; level 12 gives "Lv.12 " before the class name.
			charNameStr = "Lv." + CharData.level + " ";

			// Any one of these three checks registers the new marker; the chain stops at the first
			// that holds, so the marker is added only once.
			if(Util.CheckCharacterNewLabel(CharData))
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 1f, 153f, 80f);
			}
			else if(Util.CheckCharacterChangeNewLabel(CharData.charGrp))
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 1f, 153f, 80f);
			}
			else if(Util.CheckJewelNewLabelByEquip(CharData.charGrp))
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 1f, 153f, 80f);
			}
			
			Grade.SetGradeAutoCellWidth(grade, 20, 33, 1f);
			
			// The bar divides by the next grade's evolution cost. When no row exists for grade +
			// 1, 1 is used so the divisor is non-zero.
			if(TableManager.GetEvolution_GradeByGrade(grade + 1) == null)
			{
				nextEvolutionGradeSoulStone = 1;
			}
			else
			{
				nextEvolutionGradeSoulStone = TableManager.GetEvolution_GradeByGrade(grade + 1).EvolSoulStone;
			}
			
			CharacterImg.isGray = false;
		}

		// Item advance shows as 1 unless the record holds a value above 1, so stored values of 0
		// or less also read as 1.
		int itemAdvance = 1;
		if(CharData != null)
		{
			if(CharData.itemAdvance > 1)
				itemAdvance = CharData.itemAdvance;
		}

		// Not-owned cards pass -1 instead of an advance level.
		if(grade == 0)
			AdvanceGroup.SetCharacterInfoItemAdvence(-1);
		else
			AdvanceGroup.SetCharacterInfoItemAdvence(itemAdvance);

		Singleton<GameManager>.instance.UIManager.SetIcon(CharacterImg, tableData.CharacterIcon_Sq);

		// For an owned level 12 card with advance 1 this gives "Lv.12 " + class name + the advance
		// string for 1. A not-owned card has no level prefix.
		Name.text = charNameStr + tableData.ClassName + Util.GetItemAdvanceString(itemAdvance);

		// With no owned grade, battle point is computed from a new record at the table's start
		// grade, level 1 and advance 1, which gives the base strength for the group.
		if(CharData == null || CharData.grade == 0)
		{
			WELVAVEX.Character setCharData = new WELVAVEX.Character();
			setCharData.charGrp = tableData.Evolution_Group_Index;
			setCharData.grade = tableData.Start_Grade;
			setCharData.level = 1;
			setCharData.itemAdvance = 1;

			LDPawnStatInfo defaultStats = CharacterGenerator.GenerateStatInfo(tableData, setCharData);
			BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(setCharData, tableData, defaultStats);
		}
		else
		{
			
			// Stats are built from the owned group, grade and current costume id, so
			// CharData.costume must be set.
			LDCharacterProperty charPro = new LDCharacterProperty(CharData.charGrp, CharData.grade, CharData.costume.id);
			LDPawnStatInfo stats = CharacterGenerator.GenerateStatInfo(charPro, CharData);
			
			BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(CharData, charPro, stats);
			
			// Each grid child is one equipment slot. Its name must parse as the parts category
			// number, or int.Parse throws, and it needs children named Icon and PlusIcon.
			for(int i = 0; i < EquipmentGrid.GetChildList().Count; i++)
			{
				int partsCategory = int.Parse(EquipmentGrid.GetChild(i).name);
				UISprite slotIcon = EquipmentGrid.GetChild(i).FindChild("Icon").GetComponent<UISprite>();
				UISprite plusIcon = EquipmentGrid.GetChild(i).FindChild("PlusIcon").GetComponent<UISprite>();
				
				Color col = GetEquipColor(CharData, partsCategory);
				
				// A slot that can advance shows its icon in the equipment grade colour. Otherwise
				// the icon turns black, and IsOnEquipmentPlusIcon decides whether the plus icon
				// shows in place of it.
				if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(CharData, partsCategory))
				{
					slotIcon.color = col;
					slotIcon.gameObject.SetActive(true);
					plusIcon.gameObject.SetActive(false);
				}
				else
				{
					slotIcon.color = Color.black;
					plusIcon.gameObject.SetActive(IsOnEquipmentPlusIcon(CharData, partsCategory));
					slotIcon.gameObject.SetActive(!IsOnEquipmentPlusIcon(CharData, partsCategory));
				}
			}

		}
		
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)tableData.Attribute));
		
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)tableData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION) tableData.Position);

		Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName((int)tableData.TypeID));
		RangeTypeValue.text = Util.GetCharacterRangeTypeString((int)tableData.TypeID);

		// At the group's max grade the bar is full and the text pairs the held count with a UI
		// string instead of a target number.
		if(grade == TableManager.GetCharMaxGrade(CharTableData.Evolution_Group_Index))
		{
			SoulStoneProgressBar.value = 1f;
			SoulStoneValue.text = curSoulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82");
		}
		else
		{
			// Otherwise the bar is held divided by needed, and the custom format " / 0" adds the
			// target. For example, 30 held and 60 needed give 0.5 and "30 / 60".
			SoulStoneProgressBar.value = (float)curSoulStone / (float)nextEvolutionGradeSoulStone;
			SoulStoneValue.text = curSoulStone + nextEvolutionGradeSoulStone.ToString(" / 0");
		}
	}

	/// <summary>
	/// 데이타 설정
	/// </summary>
	public void SetData (WELVAVEX.Character character)
	{
		// Fills the card from an owned record, so character must be non-null; its group is read
		// immediately. Unlike the table-row overload, it does not touch the new marker, the object
		// name or CharTableData.
		CharData = character;
		
		// The icon comes from the group's default costume, while the stats further down use the
		// record's own costume id.
		RowDataContainer.Char_List.DataSegment tableData = TableManager.GetChar_ListByCharGroupIndex(character.charGrp);
		RowDataContainer.CharacterCostume.DataSegment costumeData = TableManager.GetCharacterDefaultCostumeByGroupIndex(character.charGrp);
		
		Focus.SetActive(false);
		Position.gameObject.SetActive(false);
		RangeType.gameObject.SetActive(false);
		EquipmentGrid.gameObject.SetActive(true);
		BattlePointLabel.gameObject.SetActive(true);
		// Soul stone progress is hidden in this mode, so only battle point and the equipment grid
		// are moved back below.
		SoulStoneProgressBar.transform.parent.gameObject.SetActive(false);
		
		Vector3 battlePointLocalPos = BattlePointLabel.transform.localPosition;
		BattlePointLabel.transform.localPosition = Variable.GetVector3(battlePointLocalPos.x, 25f, battlePointLocalPos.z);
		
		Vector3 equipmentGridLocalPos = EquipmentGrid.transform.localPosition;
		EquipmentGrid.transform.localPosition = Variable.GetVector3(equipmentGridLocalPos.x, -21f, equipmentGridLocalPos.z);
		
		string charNameStr = string.Empty;
		
		Frame.spriteName = Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)tableData.Hero);
		foreach(UISprite iter in Rebirth.WingList)			iter.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)tableData.Hero);
		CharacterImg.color = Color.white;
		
		Attridute.alpha = 1f;
		Position.alpha = 1f;
		RangeType.alpha = 1f;
		PositionValue.alpha = 1f;
		RangeTypeValue.alpha = 1f;
		NotHaveLabel.text = string.Empty;
		
		Grade.gameObject.SetActive(true);
		
		AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)tableData.Attribute);
		Name.alpha = 1f;
		
		Name.color = Color.white;
		BattlePointLabel.alpha = 1f;
		CharacterImg.isGray = false;
		
		charNameStr = "Lv." + character.level + " ";
		
		Grade.SetGradeAutoCellWidth(character.grade, 20, 33, 1f);
		
		int itemAdvance = 1;
		// CharData was just set to character, so only the > 1 test matters: stored values below 2
		// show as advance 1.
		if(CharData != null)
		{
			if(CharData.itemAdvance > 1)
				itemAdvance = CharData.itemAdvance;
		}
		
		AdvanceGroup.SetCharacterInfoItemAdvence(itemAdvance);

		Singleton<GameManager>.instance.UIManager.SetIcon(CharacterImg, costumeData.CharacterIcon_Sq);
		
		Name.text = charNameStr + tableData.ClassName + Util.GetItemAdvanceString(itemAdvance);
		
		// character.costume must be non-null for this lookup.
		LDCharacterProperty charPro = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
		LDPawnStatInfo stats = CharacterGenerator.GenerateStatInfo(charPro, character);
		
		BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(character, charPro, stats);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)tableData.Attribute));
		
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)tableData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION) tableData.Position);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName((int)tableData.TypeID));
		RangeTypeValue.text = Util.GetCharacterRangeTypeString((int)tableData.TypeID);
		
		// Parses slots the same way as the table-row overload, but the plus icon is always hidden
		// and the slot icon's active state is left unchanged. Only its colour changes: grade
		// colour when the slot can advance, black when not.
		for(int i = 0; i < EquipmentGrid.GetChildList().Count; i++)
		{
			int partsCategory = int.Parse(EquipmentGrid.GetChild(i).name);
			UISprite slotIcon = EquipmentGrid.GetChild(i).FindChild("Icon").GetComponent<UISprite>();
			UISprite plusIcon = EquipmentGrid.GetChild(i).FindChild("PlusIcon").GetComponent<UISprite>();
			
			Color col = GetEquipColor(CharData, partsCategory);
			
			if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(CharData, partsCategory))
			{
				slotIcon.color = col;
				plusIcon.gameObject.SetActive(false);
			}
			else
			{
				slotIcon.color = Color.black;
				plusIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 영웅 보상 표시
	/// </summary>
	public void SetRewardCharacter(RowDataContainer.Reward_Character.DataSegment rewardCharacterData, bool isHas = false)
	{
		// The reward's Value holds the character group index and is cast to int for both table
		// lookups.
		RowDataContainer.Char_List.DataSegment tableData = TableManager.GetChar_ListByCharGroupIndex((int)rewardCharacterData.Value);
		RowDataContainer.CharacterCostume.DataSegment costumeData = TableManager.GetCharacterDefaultCostumeByGroupIndex((int)rewardCharacterData.Value);

		Focus.SetActive(false);
		// Reward layout: the position and range rows take Y 25 and -21, where SetData puts battle
		// point and the equipment grid, and battle point moves to -70, the soul stone row.
		Position.gameObject.SetActive(true);
		RangeType.gameObject.SetActive(true);
		BattlePointLabel.gameObject.SetActive(true);
		EquipmentGrid.gameObject.SetActive(false);
		SoulStoneProgressBar.transform.parent.gameObject.SetActive(false);

		Vector3 positionLocalPos = Position.transform.localPosition;
		Position.transform.localPosition = Variable.GetVector3(positionLocalPos.x, 25f, positionLocalPos.z);

		Vector3 rangeLocalPos = RangeType.transform.localPosition;
		RangeType.transform.localPosition = Variable.GetVector3(rangeLocalPos.x, -21f, rangeLocalPos.z);

		Vector3 battlePointLocalPos = BattlePointLabel.transform.localPosition;
		BattlePointLabel.transform.localPosition = Variable.GetVector3(battlePointLocalPos.x, -70f, battlePointLocalPos.z);
		
		Frame.spriteName = Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)tableData.Hero);
		foreach(UISprite iter in Rebirth.WingList)			iter.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)tableData.Hero);
		CharacterImg.color = Color.white;
		
		Attridute.alpha = 1f;
		Position.alpha = 1f;
		RangeType.alpha = 1f;
		PositionValue.alpha = 1f;
		RangeTypeValue.alpha = 1f;
		NotHaveLabel.text = string.Empty;
		
		Grade.gameObject.SetActive(true);
		
		AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)tableData.Attribute);
		Name.alpha = 1f;		
		
		Name.color = Color.white;
		BattlePointLabel.alpha = 1f;
		CharacterImg.isGray = false;
		
		// Shows the group's start grade, passing an extra true flag that the other setters do not
		// pass.
		Grade.SetGradeAutoCellWidth(tableData.Start_Grade, 20, 33, 1f, true);

		AdvanceGroup.SetCharacterInfoItemAdvence(-1);
		Singleton<GameManager>.instance.UIManager.SetIcon(CharacterImg, costumeData.CharacterIcon_Sq);
		
		// When isHas is true, a UI string in parentheses is appended to the class name.
		if(isHas)
		{
			Name.text = tableData.ClassName + " (" + TableManager.ParseUICode("Shop_UI_48") + ")";
		}
		else
		{
			Name.text = tableData.ClassName;
		}
		
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)tableData.Attribute));
		
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)tableData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)tableData.Position);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName((int)tableData.TypeID));
		RangeTypeValue.text = Util.GetCharacterRangeTypeString((int)tableData.TypeID);
		
		// Battle point is that of a level 1, advance 1 record at the start grade with costume id
		// 0, matching the not-owned path of the table-row SetData.
		LDCharacterProperty charPro = new LDCharacterProperty(tableData.Evolution_Group_Index, tableData.Start_Grade, 0);
		WELVAVEX.Character replacementData = new WELVAVEX.Character();
		{
			replacementData.charGrp = tableData.Evolution_Group_Index;
			replacementData.grade = tableData.Start_Grade;
			replacementData.level = 1;
			replacementData.itemAdvance = 1;
		}
		
		LDPawnStatInfo stats = CharacterGenerator.GenerateStatInfo(charPro, replacementData);
		BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(replacementData, charPro, stats);
	}
	
	/// <summary>
	/// 선택 스프라이트 활성화 설정
	/// </summary>
	public void SetSelectSpriteActive(bool isActive)
	{
		SelectSprite.gameObject.SetActive(isActive);
	}

	//장비 색상
	private Color GetEquipColor(WELVAVEX.Character charInfo, int partsCategory)
	{
		// Slot colour comes from the equipped item's grade, or grade 1 when the record, its item
		// map or this slot's entry is missing. Items are keyed by the category as a string, e.g.
		// "3".
		int grade = 1;	// 기본 등급
		if (charInfo != null && charInfo.items != null && charInfo.items.ContainsKey(partsCategory.ToString()))
			grade = charInfo.items[partsCategory.ToString()].grade;

		// The grade row's BGColor id selects an entry in the colour table, which Util turns into a
		// Unity Color.
		RowDataContainer.Equipment_Grade.DataSegment equipGradeData = TableManager.GetEquipmentGradeByGrade(grade);
		RowDataContainer.LDColor.DataSegment ldColor = TableManager.GetLDColorByID((int)equipGradeData.BGColor);
		Color colorResult = Util.GetLDColor(ldColor);
		return colorResult;
	}

	/// <summary>
	/// 장비 착용에 따른 아이콘 표시
	/// </summary>
	private bool IsOnEquipmentPlusIcon(WELVAVEX.Character charInfo, int partsCategory)
	{
		// Missing items default to grade 1 and level 1, and stored values of 0 or below are raised
		// to 1 before the evolution check.
		int grade = 1;	// 기본 등급
		int level = 1;	// 기본 레벨
		if (charInfo != null && charInfo.items != null && charInfo.items.ContainsKey(partsCategory.ToString()))
		{
			grade = charInfo.items[partsCategory.ToString()].grade;
			level = charInfo.items[partsCategory.ToString()].level;
			if(grade <= 0)	grade = 1;
			if(level <= 0)	level = 1;
		}

		// Reads charInfo.charGrp, so charInfo must be non-null here; the only caller passes
		// CharData on the owned path.
		return Util.EquipmentEvolutionAbleCheack(charInfo.charGrp, partsCategory, grade, level, true);
	}
}
