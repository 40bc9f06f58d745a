/*
 * Shows one character's detail screen: a 3D model, six equipment slots, a summary block and a row
 * of tabs whose content objects are all created at Init and then shown one at a time. Init reads
 * the relayed array (character, optional tab, optional part type) and calls SetData, which
 * resolves the ownership state, refreshes the tab markers and the model, then selects a tab.
 * SelectTab checks whether that tab may open and passes it to SetRight, which shows the tab
 * content and calls SetLeft to refill the left-hand labels and groups. The arrows step through
 * CharacterListPanel.CurrentCharacterInfoList and feed the chosen entry back into SetData. Hide
 * saves the static last character, tab and part type for reopening the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RowDataContainer;

public class CharacterInfoPanel : BasePanel
{
	/// <summary>
	/// Ownership state chosen in SetData: owned with a level, not found in net data, or present in
	/// net data with level 0.
	/// </summary>
	public enum STATE
	{
		HAVE_CHARACTER = 0,
		HAVE_NOT_CHARACTER,
		HAVE_SOUL_STONE_CHARACTER,
	}

	/// <summary>
	/// Values double as array indexes for tabButton, tabItemPrefab and tabItem; MAX sizes those
	/// arrays. SelectTab parses a button's name with int.Parse, so each tab button must be named
	/// with its value here.
	/// </summary>
	public enum TAB
	{
		CHARACTER = 0,
		EQUIPMENT,
		SKILL,
		SPIRIT,
		JEWEL,
		COSTUME,
		MAX,
	}

	public GameObject   leftArrow;
	public GameObject   rightArrow;

	public GameObject   character3DRoot;
	public GameObject   character3DPrefab;
	[HideInInspector] public Common_3dCharacter	common3dChar;

	GameObject      	equipmentGroup;
	public GameObject   equipmentItemPrefab;
	/// <summary>
	/// The six roots receive the equipment slots created in InitEquipmentItem, root 0 holding key 1
	/// up to root 5 holding key 6.
	/// </summary>
	public GameObject[] equipmentRoot = new GameObject[6];
	/// <summary>
	/// Keyed by part type 1 to 6. Each slot's GameObject is renamed to its key.
	/// </summary>
	Dictionary<int, CharacterInfoEquipmentItem> equipmentItem = new Dictionary<int, CharacterInfoEquipmentItem>();
	public CharacterInfoEquipmentItem selectEquipmentItem;

	public GameObject   changeBattlePointGroup;

	public GameObject   charInfoGroup;
	public LDGrade      charInfoGrade;
	public UILabel      charInfoLevelLabel;
	public UILabel      charInfoNameLabel;
	public UILabel      charInfoAdvanceLabel;

	public GameObject   etcInfoGroup;
	public UISprite     etcInfoAttributeIcon;
	public LDGrade      etcInfoGrade;
	public GameObject   etcInfoBPGroup;
	public GameObject   etcInfoChangeBPGroup;
	public UILabel      etcInfoLevelLabel;
	public UILabel      etcInfoNameLabel;
	public UILabel      etcInfoAdvanceLabel;

	public GameObject   costumeStatGroup;
	public UIScrollView	costumeStatScrollView;
	public UIGrid		costumeStatGrid;
	public GameObject	costumeStatListItemPrefab;

	public GameObject[] tabButton = new GameObject[(int)TAB.MAX];
	public GameObject   tabItemRoot;
	public GameObject[] tabItemPrefab = new GameObject[(int)TAB.MAX];
	/// <summary>
	/// Content object for each tab, instantiated once in InitTabItem and toggled active by
	/// SetRight.
	/// </summary>
	GameObject[]    	tabItem = new GameObject[(int)TAB.MAX];

	// data
	[HideInInspector] public LDCharacterProperty		charProperty;
	[HideInInspector] public WELVAVEX.Character			charInfo;
	[HideInInspector] public Char_List.DataSegment	charListData;
	/// <summary>
	/// Starts as HAVE_NOT_CHARACTER; SetData overwrites it through SetState before any tab is
	/// selected.
	/// </summary>
	[HideInInspector] public STATE					curState = STATE.HAVE_NOT_CHARACTER;
	[HideInInspector] public TAB					curTab;

	/// <summary>
	/// False from the start of Set3DCharacter until Com3dCharacterLoadDone runs.
	/// </summary>
	[HideInInspector] public bool					isLoadDone = true;

	//Last Data
	static public LDCharacterProperty	lastCharProperty;
	static public TAB 					lastTab;
	static public int 					lastPartType;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// add spring name
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");

		// init
		InitEquipmentItem();
		InitTabItem();

		//준비중...
		tabButton[(int)TAB.SPIRIT].gameObject.SetActive(false);

		// Layout of the relay array: [0] is the LDCharacterProperty, [1] the tab as an int, [2] an
		// equipment part type key. Length 1 opens the CHARACTER tab; length 2 opens the given tab;
		// length 3 or more also preselects the slot when its key exists, otherwise
		// selectEquipmentItem keeps its prior value.
		object[] buffer = data.relayValue as object[];

		if(buffer.Length == 1)
		{
			curTab = TAB.CHARACTER;
			selectEquipmentItem = null;
		}
		else if(buffer.Length == 2)
		{
			curTab = (TAB)(int)buffer[1];
			selectEquipmentItem = null;
		}
		else
		{
			curTab = (TAB)(int)buffer[1];

			if(equipmentItem.ContainsKey((int)buffer[2]))
				selectEquipmentItem = equipmentItem[(int)buffer[2]];
		}

		EventListener.RegistEvent(ShowBigCharacterPanel);
		EventListener.RegistEvent(HideBigCharacterPanel);

		// data
		SetData((LDCharacterProperty)buffer[0]);

		// Started by name; UpdatePerSecond restarts itself the same way, so the skill marker is
		// rechecked about once a second while the coroutine runs.
		StartCoroutine("UpdatePerSecond");
	}

	/// <summary>
	/// Waits one second, refreshes the skill tab marker, then starts a fresh copy of itself by
	/// name.
	/// </summary>
	IEnumerator UpdatePerSecond()
	{
		yield return new WaitForSeconds(1f);

		CheckSkillTabNewLabel();

		StartCoroutine("UpdatePerSecond");
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		EventListener.RemoveEvent(ShowBigCharacterPanel);
		EventListener.RemoveEvent(HideBigCharacterPanel);
	}

	/// <summary>
	/// While the big character panel is open, the small 3D model is hidden; HideBigCharacterPanel
	/// shows it again and resets it to idle.
	/// </summary>
	private void ShowBigCharacterPanel()
	{
		common3dChar.gameObject.SetActive(false);
	}

	private void HideBigCharacterPanel()
	{
		common3dChar.gameObject.SetActive(true);
		common3dChar.SetIdleAnimation();
	}

	void InitEquipmentItem()
	{
		// The group object is the shared parent of the roots; SetLeft toggles it per tab.
		equipmentGroup = equipmentRoot[0].transform.parent.gameObject;

		equipmentItem.Add(1, NGUITools.AddChild(equipmentRoot[0], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());
		equipmentItem.Add(2, NGUITools.AddChild(equipmentRoot[1], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());
		equipmentItem.Add(3, NGUITools.AddChild(equipmentRoot[2], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());
		equipmentItem.Add(4, NGUITools.AddChild(equipmentRoot[3], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());
		equipmentItem.Add(5, NGUITools.AddChild(equipmentRoot[4], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());
		equipmentItem.Add(6, NGUITools.AddChild(equipmentRoot[5], equipmentItemPrefab).GetComponent<CharacterInfoEquipmentItem>());

		// Each slot is renamed to its key and clicks on it route to SelectEquipmentItem.
		Dictionary<int, CharacterInfoEquipmentItem>.Enumerator enumerator = equipmentItem.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.name = enumerator.Current.Key.ToString();
			UIEventListener.Get(enumerator.Current.Value.gameObject).onClick = SelectEquipmentItem;
		}
	}

	void InitTabItem()
	{
		// One content object per tab, including ones whose buttons are hidden or disabled, so
		// tabItem has no null entries below MAX.
		for(int i = 0 ; i < (int)TAB.MAX ; ++i)
		{
			tabItem[i] = NGUITools.AddChild(tabItemRoot, tabItemPrefab[i]);
			tabItem[i].GetComponent<CharacterInfoTabBase>().Init();
		}
	}

	/// <summary>
	/// Clears the shared materialData, resolves charInfo and the state, and rebuilds the panel for
	/// the given character. When the player has no usable record, a default record is built with
	/// the table start grade and item advance 1; a level-0 record keeps only its soul stone count.
	/// The 3D model is reloaded only when a different property object arrives (reference
	/// comparison), so reselecting the same character leaves the model untouched.
	/// </summary>
	public void SetData(LDCharacterProperty charProperty)
	{
		Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = null;

		bool reload = (this.charProperty != charProperty);
		this.charProperty = charProperty;
		lastCharProperty = charProperty;

		charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProperty.Evolution_Group_Index);
		
		if(charInfo == null)
		{
			SetState(STATE.HAVE_NOT_CHARACTER);

			charInfo = Util.GetDefaultCharacterInfo(charProperty.Evolution_Group_Index);
			charInfo.grade = charProperty.Start_Grade;
			charInfo.itemAdvance = 1;
		}
		else if (charInfo.level == 0)
		{
			SetState(STATE.HAVE_SOUL_STONE_CHARACTER);

			charInfo = Util.GetDefaultCharacterInfo(charProperty.Evolution_Group_Index);
			charInfo.grade = charProperty.Start_Grade;
			charInfo.itemAdvance = 1;
			// Fetched again because charInfo was replaced by the default record on the line above.
			charInfo.soulStone = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProperty.Evolution_Group_Index).soulStone;
		}
		else
		{
			SetState(STATE.HAVE_CHARACTER);
		}
		
		charListData = TableManager.GetChar_ListByCharGroupIndex(charProperty.Evolution_Group_Index);

		// Runs after charInfo is final, since the marker checks read its grade group and evolution
		// data.
		CheckTabNewLabel();

		if(reload)
			Set3DCharacter();

		// curTab may already have been reset to CHARACTER by SetState when the character is not
		// owned.
		SelectTab(tabButton[(int)curTab]);
	}

	/// <summary>
	/// Arrows appear only for an owned character when the list has more than one entry. EQUIPMENT,
	/// JEWEL and SPIRIT need an owned character: their buttons are disabled otherwise and a current
	/// tab among them falls back to CHARACTER.
	/// </summary>
	public void SetState(STATE state)
	{
		curState = state;

		leftArrow.SetActive(curState == STATE.HAVE_CHARACTER && CharacterListPanel.CurrentCharacterInfoList.Count > 1);
		rightArrow.SetActive(curState == STATE.HAVE_CHARACTER && CharacterListPanel.CurrentCharacterInfoList.Count > 1);

		tabButton[(int)TAB.EQUIPMENT].GetComponent<UIButton>().isEnabled = curState == STATE.HAVE_CHARACTER;
		tabButton[(int)TAB.JEWEL].GetComponent<UIButton>().isEnabled = curState == STATE.HAVE_CHARACTER;
		tabButton[(int)TAB.SPIRIT].GetComponent<UIButton>().isEnabled = curState == STATE.HAVE_CHARACTER;

		if(curState != STATE.HAVE_CHARACTER)
		{
			if(curTab == TAB.EQUIPMENT || curTab == TAB.JEWEL || curTab == TAB.SPIRIT)
				curTab = TAB.CHARACTER;
		}
	}

	/// <summary>
	/// Fills the left side for the given tab. All three groups are switched on while their labels
	/// are written, then all are switched off and only the ones the tab uses are switched back on:
	/// CHARACTER uses equipment and char info, EQUIPMENT and SKILL use equipment and etc info,
	/// SPIRIT and JEWEL use etc info only, COSTUME uses etc info and the costume stat list.
	/// </summary>
	public void SetLeft(TAB tab)
	{
		equipmentGroup.SetActive(true);
		charInfoGroup.SetActive(true);
		etcInfoGroup.SetActive(true);

		int itemAdvance = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charProperty.Evolution_Group_Index);

		// char info
		charInfoGrade.SetGrade(charInfo.grade, 0.8f);
		charInfoLevelLabel.text = "Lv." + charInfo.level;
		charInfoNameLabel.text = Util.GetCharacterName(charProperty);
		charInfoAdvanceLabel.text = Util.GetItemAdvanceString(itemAdvance);

		// etc info
		Singleton<GameManager>.instance.UIManager.SetIcon( etcInfoAttributeIcon, Util.GetAttributeIconName((ATTRIBUTE)charListData.Attribute) );
		etcInfoGrade.SetGrade(charInfo.grade, 0.8f);
		etcInfoLevelLabel.text = "Lv." + charInfo.level;

		// battlepoint
		LDPawnStatInfo tmpCharStat = CharacterGenerator.GenerateStatInfo(charProperty, charInfo);

		// The plain battle point label is shown first; ChangeBP swaps in the animated group when
		// the value rose for the same character.
		int battlePoint = Util.GetCharacterStatStrength(charInfo, charProperty, tmpCharStat);
		etcInfoBPGroup.SetActive(true);
		etcInfoChangeBPGroup.SetActive(false);
		etcInfoBPGroup.transform.Find("CountLabel").GetComponent<UILabel>().text = battlePoint.ToString();
		ChangeBP(charProperty.Evolution_Group_Index, battlePoint);

		etcInfoNameLabel.text = Util.GetCharacterName(charProperty);
		etcInfoAdvanceLabel.text = Util.GetItemAdvanceString(itemAdvance);

		// tab group
		equipmentGroup.SetActive(false);
		charInfoGroup.SetActive(false);
		etcInfoGroup.SetActive(false);
		costumeStatGroup.gameObject.SetActive(false);

		switch(tab)
		{
		case TAB.CHARACTER:
			equipmentGroup.SetActive(true);
			charInfoGroup.SetActive(true);
			break;
		case TAB.EQUIPMENT:
			equipmentGroup.SetActive(true);
			etcInfoGroup.SetActive(true);
			break;
		case TAB.SKILL:
			equipmentGroup.SetActive(true);
			etcInfoGroup.SetActive(true);
			break;
		case TAB.SPIRIT:
			etcInfoGroup.SetActive(true);
			break;
		case TAB.JEWEL:
			etcInfoGroup.SetActive(true);
			break;
		case TAB.COSTUME:
			etcInfoGroup.SetActive(true);
			costumeStatGroup.gameObject.SetActive(true);
			SetCostumeStat();
			break;
		}
	}

	/// <summary>
	/// Rebuilds the costume stat list from the costume of the model currently loaded in
	/// common3dChar, one list item per Costume_stat entry. Does nothing unless the COSTUME tab is
	/// current, which lets Set3DCharacter call it after every model change.
	/// </summary>
	public void SetCostumeStat()
	{
		if(curTab != TAB.COSTUME)
			return;

		NGUITools.RemoveAllChild(costumeStatGrid.gameObject);

		foreach(var stat in TableManager.GetCharacterCostumeByCostumeID(common3dChar.charData.CostumeID).Costume_stat)
		{
			StatInfoListItem item = NGUITools.AddChild(costumeStatGrid.gameObject, costumeStatListItemPrefab).GetComponent<StatInfoListItem>();
			item.Set(stat.Key, stat.Value);
		}

		costumeStatScrollView.ResetPosition();
		costumeStatGrid.Reposition();
	}

	
	/// <summary>
	/// Creates the model object on first use and reuses it afterwards. A costumeID of 0 loads the
	/// character's own costume from charProperty; any other value overrides it.
	/// Com3dCharacterLoadDone is the load callback that sets isLoadDone back to true.
	/// </summary>
	public void Set3DCharacter(long costumeID = 0)
	{
		isLoadDone = false;

		if( null == common3dChar )
		{
			GameObject go = NGUITools.AddChild(character3DRoot, character3DPrefab);

			common3dChar = go.GetComponent<Common_3dCharacter>();
		}

		if(costumeID == 0)
			common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charProperty.Evolution_Group_Index, charInfo.grade, charProperty.CostumeID, charInfo.level, charInfo.spirit, Com3dCharacterLoadDone);
		else
			common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charProperty.Evolution_Group_Index, charInfo.grade, costumeID, charInfo.level, charInfo.spirit, Com3dCharacterLoadDone);

		common3dChar.charTypeSprite.alpha = 0;//일단 가림...

		SetCostumeStat();
	}

	/// <summary>
	/// Refreshes every slot with the current charProperty and charInfo, keys 1 to 6.
	/// </summary>
	public void SetEquipmentItem()
	{
		Dictionary<int, CharacterInfoEquipmentItem>.Enumerator enumerator = equipmentItem.GetEnumerator();

		while(enumerator.MoveNext())
		{
			SetEquipmentItem(enumerator.Current.Key);
		}
	}

	public void SetEquipmentItem(int partType)
	{
		if(equipmentItem.ContainsKey(partType) == true)
		{
			equipmentItem[partType].Set(charProperty, charInfo, partType);
		}
		else
			Debug.LogWarning("Not Found Part Type!!!!");
	}

	/// <summary>
	/// Called with a tab button. If the tab is refused, the current tab's toggle is set back on so
	/// the toggle group does not stay on the refused button. Otherwise slots are refreshed, sub
	/// panels closed and SetRight shows the tab.
	/// </summary>
	public void SelectTab(GameObject go)
	{
		if(IsUseAbleTab((TAB)int.Parse(go.name)) == false)
		{
			tabButton[(int)curTab].GetComponent<UIToggle>().value = true;
			return;
		}

		SetEquipmentItem();

		go.GetComponent<UIToggle>().value = true;

		HideSubPanel();
		SetRight((TAB)int.Parse(go.name));
	}

	/// <summary>
	/// False for every tab while the UI manager reports a reserved action. JEWEL and SKILL depend
	/// on ContentOpenManager with their content ids; SPIRIT needs charInfo level and grade at or
	/// above the table minimums and shows a popup with the required value when either is below. All
	/// other tabs are allowed.
	/// </summary>
	bool IsUseAbleTab(TAB tab)
	{
		if(Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
			return false;

		switch(tab)
		{
		case TAB.JEWEL:
			if(ContentOpenManager.IsUseableContennt(1007, true) == false)	
				return false;
			break;

		case TAB.SKILL:
			if(ContentOpenManager.IsUseableContennt(1006, true) == false)	
				return false;
			break;

		case TAB.SPIRIT:
			if((int)TableManager.GetFixCByParameter("SPIRIT_LEVEL_LIMIT_MIN").Value> charInfo.level)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( 
					"Contents_CharLevel_Error", 
					new object[]{ (int)TableManager.GetFixCByParameter("SPIRIT_LEVEL_LIMIT_MIN").Value});
				return false;
			}

			if((int)TableManager.GetFixCByParameter("SPIRIT_GRADE_LIMIT_MIN").Value > charInfo.grade)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(
					"Contents_Grade_Error", 
					new object[]{ (int)TableManager.GetFixCByParameter("SPIRIT_GRADE_LIMIT_MIN").Value});
				return false;
			}

			break;
		}

		return true;
	}

	/// <summary>
	/// Records the tab in curTab and the static lastTab, shows only its content object, then
	/// refills the left side and calls Set on that tab's content.
	/// </summary>
	public void SetRight(TAB tab)
	{
		curTab = tab;

		lastTab = tab;

		for(int i = 0 ; i < (int)TAB.MAX ; ++i)
		{
			tabItem[i].SetActive(false);
		}

		tabItem[(int)curTab].SetActive(true);

		if(tab != TAB.EQUIPMENT)
		{
			// Leaving the equipment tab clears the slot selection and lastPartType, provided
			// SelectEquipmentItem does not return early.
			SelectEquipmentItem(null);
		}

		switch(tab)
		{
		case TAB.CHARACTER:
			break;

		case TAB.EQUIPMENT:
			if(selectEquipmentItem == null)
			{
				// Without an earlier selection the EQUIPMENT tab starts on slot key 1. Since
				// curTab is already EQUIPMENT here, SelectEquipmentItem refreshes the tab content
				// instead of calling SelectTab again.
				SelectEquipmentItem(equipmentItem[1].gameObject);
			}
			else
			{
				SelectEquipmentItem(selectEquipmentItem.gameObject);
			}
			break;

		case TAB.SKILL:
			break;

		case TAB.SPIRIT:
			break;

		case TAB.JEWEL:
			break;

		case TAB.COSTUME:
			break;
		}

		SetLeft(curTab);

		tabItem[(int)curTab].GetComponent<CharacterInfoTabBase>().Set();
	}

	/// <summary>
	/// The model only takes clicks after loading; a click opens the big character panel with the
	/// model's charData.
	/// </summary>
	public void Com3dCharacterLoadDone()
	{
		UIEventListener.Get(common3dChar.gameObject).onClick = OnClick;
		isLoadDone = true;
	}

	void OnClick(GameObject go)
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_BIG_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_BIG_PANEL, common3dChar.charData));
	}

	// ##### RELAY TO CharacterListPanel
	public void SelectLeftArrow()
	{
		// Moves to the previous owned character. The forward scan keeps the last entry before the
		// current one that has a net record with grade above 0, stopping when it reaches the
		// current character. Example: usable entries at indexes 0, 2 and 3 with the current one at
		// 2 give index 0; with the current one at 0 nothing is kept, so the backward scan wraps to
		// index 3.
		if(Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
			return;

		int relayIndex = -1;

		bool hasRelay = false;

		for(int i = 0; i < CharacterListPanel.CurrentCharacterInfoList.Count; ++i)
		{
			LDCharacterProperty tmp = CharacterListPanel.CurrentCharacterInfoList[i];

			if(tmp == null)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index) == null)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).grade <= 0)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).charGrp == charProperty.Evolution_Group_Index)
				break;

			hasRelay = true;
			relayIndex = i;
		}

		if(!hasRelay)
		{
			for(int i = CharacterListPanel.CurrentCharacterInfoList.Count - 1; i >= 0; --i)
			{
				LDCharacterProperty tmp = CharacterListPanel.CurrentCharacterInfoList[i];

				if(tmp == null)
					continue;

				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index) == null)
					continue;

				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).grade <= 0)
					continue;

				relayIndex = i;
				break;
			}
		}

		if(relayIndex != -1)
			SetData(CharacterListPanel.CurrentCharacterInfoList[relayIndex]);
	}

	public void SelectRightArrow()
	{
		// Mirror of SelectLeftArrow. The backward scan ends holding the nearest usable entry after
		// the current one. Example: usable entries at 0, 2 and 3, current at 2: index 3 is kept,
		// then 2 stops the scan. With the current one at 3 the scan stops at once and the forward
		// scan wraps to index 0.
		if(Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
			return;

		int relayIndex = -1;
		bool hasRelay = false;

		for(int i = CharacterListPanel.CurrentCharacterInfoList.Count - 1; i >= 0; --i)
		{
			LDCharacterProperty tmp = CharacterListPanel.CurrentCharacterInfoList[i];

			if(tmp == null)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index) == null)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).grade <= 0)
				continue;

			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).charGrp == charProperty.Evolution_Group_Index)
				break;

			hasRelay = true;
			relayIndex = i;
		}

		if(!hasRelay)
		{
			for(int i = 0; i < CharacterListPanel.CurrentCharacterInfoList.Count; ++i)
			{
				LDCharacterProperty tmp = CharacterListPanel.CurrentCharacterInfoList[i];

				if(tmp == null)
					continue;

				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index) == null)
					continue;

				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmp.Evolution_Group_Index).grade <= 0)
					continue;

				relayIndex = i;
				break;
			}			
		}

		if(relayIndex != -1)
			SetData(CharacterListPanel.CurrentCharacterInfoList[relayIndex]);
	}

	/// <summary>
	/// Highlights a slot, or clears the selection when go is null. Sub panels close first, but
	/// nothing else changes for a character that is not owned. All slots are reset to normal scale
	/// with no effect before the chosen one is scaled to 1.2; the spark plays only when the slot
	/// differs from the previous selection. Outside the EQUIPMENT tab the call switches tabs
	/// through SelectTab, whose SetRight calls back here with curTab already EQUIPMENT, so that
	/// second call takes the else branch and refreshes the tab content.
	/// </summary>
	public void SelectEquipmentItem(GameObject go)
	{
		if(Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
			return;

		// reset ui
		HideSubPanel();

		if(curState != STATE.HAVE_CHARACTER)
			return;

		// init
		Dictionary<int, CharacterInfoEquipmentItem>.Enumerator enumerator = equipmentItem.GetEnumerator();
		while(enumerator.MoveNext())
		{
			enumerator.Current.Value.transform.localScale = Vector3.one;
			enumerator.Current.Value.SetSelectEff(false);
		}

		if(go != null)
		{			
			if(selectEquipmentItem != go.GetComponent<CharacterInfoEquipmentItem>())
			{			  
				go.GetComponent<CharacterInfoEquipmentItem>().StartSelectSpark();
			}

			selectEquipmentItem = go.GetComponent<CharacterInfoEquipmentItem>();
			lastPartType = selectEquipmentItem.GetPartType();

			// selected
			go.transform.localScale = Vector3.one * 1.2f;
			selectEquipmentItem.SetSelectEff(true);

			if(curTab != TAB.EQUIPMENT)
			{
				SelectTab(tabButton[(int)TAB.EQUIPMENT]);
			}
			else
			{
				tabItem[(int)TAB.EQUIPMENT].GetComponent<CharacterInfoTabBase>().Set();
			}
		}
		else
		{
			selectEquipmentItem = null;
			lastPartType = 0;
		}
	}

	/// <summary>
	/// Closes the detail, soul stone search, material search, material make and costume info
	/// panels.
	/// </summary>
	public void HideSubPanel()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.COSTUME_INFO_PANEL);
	}

	/// <summary>
	/// Updates the "new" markers on the tab buttons. The equipment marker is cleared first and then
	/// added when any slot's evolution state is 2 or an item advance is possible, so it ends up
	/// present if either check holds. The skill marker is cleared before CheckSkillTabNewLabel,
	/// which leaves it cleared for characters that are not owned.
	/// </summary>
	public void CheckTabNewLabel()
	{
		//진화새로운 상태 체크후 아이콘 표시
		if(Util.CharavcterEvolutionAbleAbleCheack(charInfo) == true)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.CHARACTER].gameObject, 0.8f, -25f, 20);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.CHARACTER].gameObject);
		}

		//장비새로운 상태 체크전 아이콘 초기화
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.EQUIPMENT].gameObject);

		//장비리스트에서 한개라도 강화 가능하면 표시
		Dictionary<int, CharacterInfoEquipmentItem>.Enumerator enumerator = equipmentItem.GetEnumerator();
		while(enumerator.MoveNext())
		{	
			if(Util.GetEquipmentEvolutionState(charProperty.Evolution_Group_Index, enumerator.Current.Key) == 2)
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.EQUIPMENT].gameObject, 0.8f, -25f, 20);
				break;
			}
		}


		if(Util.CheckJewelNewLabelByEquip(charInfo.charGrp) == true)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.JEWEL].gameObject, 0.8f, -25f, 20);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.JEWEL].gameObject);
		}

		//리미트브레이크 가능하면 표시...
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charInfo.charGrp) == true)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.EQUIPMENT].gameObject, 0.8f, -25f, 20);
		}

		//스킬새로운 상태 체크
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.SKILL].gameObject);

		CheckSkillTabNewLabel();
	}

	/// <summary>
	/// Only an owned character shows the skill marker, which follows Util.IsSkillPointMax.
	/// </summary>
	void CheckSkillTabNewLabel()
	{
		if( curState != STATE.HAVE_CHARACTER )
			return;

		if( Util.IsSkillPointMax() == true )
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.SKILL].gameObject, 0.8f, -25f, 20);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.SKILL].gameObject);
		}
	}

	/// <summary>
	/// The saved array follows the order Init reads: character, tab, part type.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.CHARACTER_INFO_PANEL, new object[]{ lastCharProperty, lastTab, lastPartType });
	}

	/// <summary>
	/// int.MinValue marks "nothing saved yet", so the first ChangeBP call only records the values.
	/// </summary>
	private int savedCharGrp = int.MinValue;
	private int savedCharBP = int.MinValue;

	/// <summary>
	/// Animates only when the same character group shows a different battle point. Example: saved
	/// 1000, new 1200 calls ChangeBPAniStart(1000, 200) and saves 1200. A drop to 900 is saved too,
	/// but ChangeBPAniStart returns at once for a non-positive change. A new group only records its
	/// values.
	/// </summary>
	void ChangeBP(int charGrp, int bp)
	{
		if(savedCharGrp == charGrp)
		{
			if(savedCharBP != bp)
			{
				ChangeBPAniStart(savedCharBP, bp - savedCharBP);
				savedCharBP = bp;
			}
		}
		else
		{
			savedCharGrp = charGrp;
			savedCharBP = bp;
		}
	}

	/// <summary>
	/// Swaps to the change group, removes effects left from an earlier run by name, spawns a glow
	/// and an arrow effect, and counts the label from the old to the new value.
	/// </summary>
	void ChangeBPAniStart(int PrevBattlePoint, int PlusBattlePoint)
	{
		if(PlusBattlePoint <= 0)
			return;

		etcInfoBPGroup.SetActive(false);
		etcInfoChangeBPGroup.SetActive(true);

		if(etcInfoChangeBPGroup.transform.Find("glowEffObj") != null)
			Destroy(etcInfoChangeBPGroup.transform.Find("glowEffObj").gameObject);

		if(etcInfoChangeBPGroup.transform.Find("arrowEffObj") != null)
			Destroy(etcInfoChangeBPGroup.transform.Find("arrowEffObj").gameObject);	

		GameObject go = UIDirectionManager.ShowUIEff(etcInfoChangeBPGroup, ResourceManager.LoadPrefap("UI/Effect/eff_UI_strength_glow"), Variable.GetVector3(70, 322, 0), Vector3.zero, 1, 30);
		go.name = "glowEffObj";

		// The arrow's x offset grows 30 per digit of the new value: 1200 has four digits, giving
		// -30 + 4 * 30 = 90.
		GameObject arrowEff = UIDirectionManager.ShowUIEff(etcInfoChangeBPGroup, ResourceManager.LoadPrefap("UI/Effect/eff_UI_strength_arrow"), Variable.GetVector3(-30 + (PrevBattlePoint + PlusBattlePoint).ToString().Length * 30, 307, 0), Vector3.zero, 1, 30);
		arrowEff.GetComponent<SucideItem>().enabled = true;
		arrowEff.name = "arrowEffObj";

		LabelScaleAnimation.Begin(etcInfoChangeBPGroup.transform.Find("CountLabel").GetComponent<UILabel>(), 
		                          PrevBattlePoint.ToString(string.Empty), (PrevBattlePoint + PlusBattlePoint).ToString(string.Empty), 0.1f, 0.15f, 2f);
		
		if(gameObject.activeSelf == true)
		{
			StartCoroutine(DelayChangeBPAniEnd());
			StopCoroutine(DelayChangeBPAniEnd());
		}
	}

	/// <summary>
	/// After two seconds restores the plain battle point group, the same swap ChangeBPAniEnd does.
	/// </summary>
	IEnumerator DelayChangeBPAniEnd()
	{
		yield return new WaitForSeconds(2f);

		if(etcInfoBPGroup != null)
		{
			etcInfoBPGroup.SetActive(true);
			etcInfoChangeBPGroup.SetActive(false);
		}
	}
		                            
	public void ChangeBPAniEnd()
	{
		etcInfoBPGroup.SetActive(true);
		etcInfoChangeBPGroup.SetActive(false);
	}

	/// <summary>
	/// Shows the stat change of one equipment part between two grades above its slot. Returns when
	/// the grades match or parts is -1. A positive difference gets a "+" prefix; zero or negative
	/// values are printed as they are after a space. parts must be one of the keys 1 to 6, because
	/// the Dictionary indexer throws on a missing key.
	/// </summary>
	public void ChangeEqipmentAniStart(int parts, int prevGrade, int upgradeGrade)
	{	
		if(prevGrade == upgradeGrade)
			return;

		if(parts == -1)
			return;

		string str = string.Empty;		

		RowDataContainer.Equipment_Parts.DataSegment partsData = TableManager.GetEquipmentPartsByPartID(parts);
		int StatValue = Util.GetEquipPartDataStatValue(charProperty,partsData.StatC);

		float prevStat = Util.GetEquipPartDataResultValue(parts, StatValue, partsData.UpgradeIndex,prevGrade);


		float upgradeStat = Util.GetEquipPartDataResultValue(parts, StatValue, partsData.UpgradeIndex,upgradeGrade);

		float psDif = upgradeStat - prevStat;

		if(psDif > 0)
			str = Util.GetStatValueString(partsData.StatC) + " +" + psDif.ToString();
		else
			str = Util.GetStatValueString(partsData.StatC) + " " + psDif.ToString();		

		UIDirectionManager.ShowStatUpEff(equipmentItem[parts].gameObject, 0f, 0f, -200, str, gameObject.GetComponent<UIPanel>().depth + 80);
	}

	/// <summary>
	/// Indexer lookup: a part type outside keys 1 to 6 throws KeyNotFoundException.
	/// </summary>
	public CharacterInfoEquipmentItem GetCharInfoEquipItem(int parts)
	{
		return equipmentItem[parts];
	}

	public GameObject GetTabItem(TAB tab)
	{
		return tabItem[(int)tab];
	}
}
