/*
 * Runs a panel that picks a jewel to equip into or swap into a character's jewel slot, or picks
 * material jewels to reforge or super-grade-up a target jewel that is either in a slot or in the
 * inventory. Init reads the relay data and sort defaults, then ShowJewelAdminPanel redraws the
 * title, description, filtered list, bottom buttons and currency display. selectJewelInfo holds
 * the target or chosen jewel and UseJewelInfoGIDList holds the gids of chosen materials; jewel
 * selection and the auto-select button change these and then refresh parts of the view. Requests
 * go out through NetworkManager, and each ack updates NetdataManager, then either redraws the
 * panel with a cleared material list or, after equipping, closes it.
 */
using UnityEngine;
using WELVAVEX;
using System.Collections.Generic;

public class JewelAdminPanel : BasePanel
{
	/// <summary>
	/// Mode codes passed in relay slot 0; values 1 to 4 act on a character's slot jewel and need
	/// relay slots 2 and 3, while 5 and 6 act on an inventory jewel.
	/// </summary>
	public struct Type
	{
		public const int EQUIP = 1;
		public const int CAHNGE = 2;
		public const int REFORGE = 3;
		public const int SUPER_GRADE_UP = 4;

		public const int REFORGE_INVEN = 5;
		public const int SUPER_GRADE_UP_INVEN = 6;
	}

	public UILabel TitleLabel;
	public GameObject AssetGroup;
	public GameObject AssetPlusButton;
	public UISprite AssetIcon;
	public UILabel AssetCountLabel;
	public GameObject InvenJewelButton;
	
	public GameObject JewelDescRoot;
	public GameObject CommonJewelDescPref;
	private Common_JewelDesc commonJewelDesc;

	public UIPanel PopupListPanel;
	public UIPopupList SortPopup1;
	public UIPopupList SortPopup2;
	/// <summary>
	/// The integer value of SortType1 is used as an item index into SortPopup1, so the enum order
	/// must match the order the two sort items are added in Init.
	/// </summary>
	private SortOptionType1 SortType1 = SortOptionType1.DescendingOrder; //퀄리티
	/// <summary>
	/// Left at its default (value 0) until the popup changes it, which selects the first SortPopup2
	/// item; its integer value doubles as that popup's item index.
	/// </summary>
	private JEWEL_TYPE SortType2;

	public UIScrollView JewelScrollView;
	public EFUIWrapContent JewelWarpcotent;
	public GameObject commonJewelSimplePref;
	public UILabel JewelEmptyLabel;

	public UIGrid ButtonGrid;
	public GameObject commonCurrencyButtonPref;

	public GameObject AutoSelectButtonGroup;
	public GameObject AutoSelectButton;
	public UILabel AutoSelectCountLabel;

	public GameObject UseJewelCountGroup;
	public UILabel UseJewelCountLabel;

	/// <summary>
	/// Filtered, sorted jewels that the recycled list rows are bound to by index; rebuilt on every
	/// UpdateJewelList call.
	/// </summary>
	private List<Jewel> jewelInfoList = new List<Jewel>();
	
	/// <summary>
	/// Holds one of the Type constants and picks the behavior of nearly every method below.
	/// </summary>
	private int jewelAdminType;
	private Jewel selectJewelInfo;
	/// <summary>
	/// Gids of the material jewels picked for reforge or super grade up; cleared after each
	/// successful ack or on cancel.
	/// </summary>
	private List<long> UseJewelInfoGIDList = new List<long>();
	
	private Character charInfo;
	/// <summary>
	/// Slot numbers used here run from 1 to 3; stays -1 in the inventory modes, where relay data
	/// carries no slot.
	/// </summary>
	private int jewelSlotNum = -1;

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);

		Singleton<GameManager>.instance.NetdataManager.SetNewJewelState(false);

		InvenJewelButton.SetActive(false);
		UIEventListener.Get(InvenJewelButton).onClick = SelectInvenJewelButton;

		// Relay layout: [0] mode int, [1] Jewel, and only for slot modes [2] Character and [3]
		// slot number; the inventory modes read just the first two entries.
		object[] relayData = data.relayValue as object[];
		jewelAdminType = (int)relayData[0];
		selectJewelInfo = relayData[1] as Jewel;
		switch(jewelAdminType)
		{
		case Type.EQUIP:
		case Type.CAHNGE:
		case Type.REFORGE:
		case Type.SUPER_GRADE_UP:
			charInfo = relayData[2] as Character;
			jewelSlotNum = (int)relayData[3];
			InvenJewelButton.SetActive(true);
			break;
		}

		// Equip and change list the highest-quality jewels first; reforge and super grade up list
		// ascending so lower jewels, usually used as materials, come first.
		switch(jewelAdminType)
		{
		case Type.EQUIP:
		case Type.CAHNGE:
			SortType1 = SortOptionType1.DescendingOrder;
			break;
		case Type.REFORGE:
		case Type.SUPER_GRADE_UP:
			SortType1 = SortOptionType1.AscendingOrder;
			break;
		case Type.REFORGE_INVEN:
		case Type.SUPER_GRADE_UP_INVEN:
			SortType1 = SortOptionType1.AscendingOrder;
			break;
		}

		UIEventListener.Get(AutoSelectButton).onClick = SelectAutoSelectButton;

		PopupListPanel.depth += 10;
		
		SortPopup1.onSelectionChange = this.ChangeSortOptionBySort1;
		SortPopup2.onSelectionChange = this.ChangeSortOptionBySort2;
		
		SortPopup1.Clear();
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13", true)); //오름차순
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14", true)); //내림차순
		SortPopup2.Clear();
		SortPopup2.AddItem(TableManager.ParseUICode("N_D_UI_9", true)); //전체
		SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_3", true)); //루비
		SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_5", true)); //사파이어
		SortPopup2.AddItem(TableManager.ParseUICode("Enchant_UI_4", true)); //에메랄드
		
		SortPopup1.isUseStart = false;
		SortPopup2.isUseStart = false;
		
		// Setting value with isUseStart off fires onSelectionChange, whose handlers read the index
		// back; items[(int)SortType1] assumes the enum value lies within the two added items.
		SortPopup1.value = SortPopup1.items[(int)SortType1];
		SortPopup2.value = SortPopup2.items[(int)SortType2];

		ShowJewelAdminPanel();
	}

	public override void Start ()
	{
		base.Start ();

		// Paired with RemoveEvent in Destroy so the asset label follows account updates only while
		// the panel lives.
		EventListener.RegistEvent(UpdateAccInfo);

	}
	
	public override void Destroy()
	{
		base.Destroy ();
		
		EventListener.RemoveEvent(UpdateAccInfo);
	}

	/// <summary>
	/// Full redraw used after Init, cancel and every reforge or super-grade ack; the title depends
	/// on mode while the four update calls rebuild the rest of the view from current state.
	/// </summary>
	void ShowJewelAdminPanel()
	{
		switch(jewelAdminType)
		{
		case Type.EQUIP:
			TitleLabel.text = TableManager.ParseUICode("Enchant_UI_26", true); //재물을 착용해 주세요
			break;
		case Type.CAHNGE:
			TitleLabel.text = TableManager.ParseUICode("Enchant_UI_27", true); //변경할 재물을 선택해 주세요
			break;
		case Type.REFORGE:
		case Type.REFORGE_INVEN:
			TitleLabel.text = TableManager.ParseUICode("Event_UI_32", true); //재련
			break;
		case Type.SUPER_GRADE_UP:
		case Type.SUPER_GRADE_UP_INVEN:
			TitleLabel.text = TableManager.ParseUICode("Event_UI_35", true); //초월
			break;
		}

		UpdateJewelDesc();

		UpdateJewelList(true);
		
		UpdateBotButton();

		UpdateAssetGroup();
	}

	/// <summary>
	/// The chosen string is mapped back to its position in the popup and cast, so item order and
	/// enum order must agree.
	/// </summary>
	void ChangeSortOptionBySort1(string val)
	{
		this.SortType1 = (SortOptionType1)SortPopup1.items.IndexOf(val);
		
		UpdateJewelList(true);
	}
	
	void ChangeSortOptionBySort2(string val)
	{
		this.SortType2 = (JEWEL_TYPE)SortPopup2.items.IndexOf(val);
		
		UpdateJewelList(true);
	}

	/// <summary>
	/// The description widget is created lazily once and reused; each call passes the current
	/// target and material list so it can show the projected result.
	/// </summary>
	void UpdateJewelDesc()
	{
		if(commonJewelDesc == null)
		{
			commonJewelDesc = NGUITools.AddChild (JewelDescRoot, CommonJewelDescPref).GetComponent<Common_JewelDesc>();
			commonJewelDesc.SetShape(2);
		}
		
		commonJewelDesc.SetJewelInfo(selectJewelInfo, UseJewelInfoGIDList);

		if(jewelAdminType == Type.REFORGE || jewelAdminType == Type.REFORGE_INVEN)
		{
			commonJewelDesc.SetDesc(UseJewelInfoGIDList, Common_JewelDesc.UseJewelType.REFORGE);
		}
		else if(jewelAdminType == Type.SUPER_GRADE_UP || jewelAdminType == Type.SUPER_GRADE_UP_INVEN)
		{
			commonJewelDesc.SetDesc(UseJewelInfoGIDList, Common_JewelDesc.UseJewelType.SUPER_GRADE_UP);
		}
	}

	/// <summary>
	/// Rebuilds jewelInfoList from Util.SortJewelInfo, filters it by mode, then refreshes the
	/// recycled rows; isReposition also scrolls back and resets clipping, which sort changes and
	/// full redraws need but in-place selection changes do not.
	/// </summary>
	void UpdateJewelList(bool isReposition = false)
	{
		jewelInfoList = Util.SortJewelInfo(SortType1, SortType2, true);
		
		// Super grade up keeps only jewels whose state has bit value 2 set; the i-- after RemoveAt
		// keeps the loop from skipping the element that shifts into the freed index.
		if(jewelAdminType == Type.SUPER_GRADE_UP || jewelAdminType == Type.SUPER_GRADE_UP_INVEN)
		{
			for(int i = 0 ; i < jewelInfoList.Count ; i++)
			{
				if((Util.GetJewelState(jewelInfoList[i]) & 2) == 0)
				{
					jewelInfoList.RemoveAt(i);
					i--;
				}
			}
		}
		else if(jewelAdminType == Type.CAHNGE || jewelAdminType == Type.EQUIP)
		{
			for(int i = 0 ; i < 3 ; i++)
			{
				if(jewelSlotNum == i + 1)
				{
					continue;
				}
				
				Jewel slotJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, i+1);
				if(slotJewelInfo != null)
				{
					RowDataContainer.JewelStatus.DataSegment slotJewelStaus = TableManager.GetJewelStatusByIndex(slotJewelInfo.idx);
					if(slotJewelStaus != null)
					{
						for(int j = 0 ; j < jewelInfoList.Count ; j++)
						{
							RowDataContainer.JewelStatus.DataSegment invenJewelStatus = TableManager.GetJewelStatusByIndex(jewelInfoList[j].idx);
							if(invenJewelStatus == null)
							{
								continue;
							}
							
							if(invenJewelStatus.JewelType == slotJewelStaus.JewelType) //같은 타입이면
							{
								jewelInfoList.RemoveAt(j);
								j--;
							}
						}
					}
				}
			}
		}

		// First call only: ten pooled row objects are created and wired to SelectJewel; the wrap
		// content reuses them while scrolling and calls OnInitializeItem to bind data.
		if(JewelWarpcotent.transform.childCount <= 0)
		{
			JewelWarpcotent.onInitializeItem = OnInitializeItem;
			
			for(int i=0; i<10; i++)
			{
				GameObject resultObj = NGUITools.AddChild (JewelWarpcotent.gameObject, commonJewelSimplePref);
				resultObj.transform.localScale = Vector3.one;
				UIEventListener.Get(resultObj).onClick = SelectJewel;
			}
			
			JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
			JewelWarpcotent.SortBasedOnScrollMovement();
		}
		
		// Runs on every call so the scroll range matches the new list length and visible rows
		// rebind.
		JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
		JewelWarpcotent.UpdateChildren();
		
		if(isReposition)
		{
			JewelWarpcotent.SortBasedOnScrollMovement();
			JewelWarpcotent.ResetClipping();
		}

		// The empty message shows when filtering or sorting leaves no jewels.
		JewelEmptyLabel.gameObject.SetActive(jewelInfoList.Count == 0);
	}
	
	/// <summary>
	/// Binds one recycled row to jewelInfoList[realIndex]; rows past the list end are hidden. A
	/// material in UseJewelInfoGIDList shows CHECK, which wins over SELECTED when the target itself
	/// is matched by reference.
	/// </summary>
	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(jewelInfoList.Count > realIndex)
		{
			go.SetActive(true);

			Common_JewelSimple jewelSimple = go.GetComponent<Common_JewelSimple>();
			if(null != jewelSimple && jewelInfoList[Mathf.Abs(realIndex)] != null)
			{
				if(UseJewelInfoGIDList.Contains(jewelInfoList[Mathf.Abs(realIndex)].gid))
				{
					jewelSimple.SetData(jewelInfoList[Mathf.Abs(realIndex)], Common_JewelSimple.State.CHECK, false);
				}
				else if(selectJewelInfo != null && selectJewelInfo == jewelInfoList[Mathf.Abs(realIndex)])
				{
					jewelSimple.SetData(jewelInfoList[Mathf.Abs(realIndex)], Common_JewelSimple.State.SELECTED, false);
				}
				else
				{
					jewelSimple.SetData(jewelInfoList[Mathf.Abs(realIndex)], Common_JewelSimple.State.NONE, false);
				}
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Handles a row click by mode: equip and change replace the chosen jewel; reforge and super
	/// grade up toggle the clicked jewel in the material list, ignoring clicks on the target itself
	/// by gid.
	/// </summary>
	void SelectJewel (GameObject go)
	{
		Jewel info = go.GetComponent<Common_JewelSimple>().JewelInfo;
		switch(jewelAdminType)
		{
		case Type.EQUIP:
		case Type.CAHNGE:
			selectJewelInfo = info;
			JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
			JewelWarpcotent.UpdateChildren();
			
			UpdateJewelDesc();
			UpdateBotButton();
			break;
		case Type.REFORGE:
		case Type.REFORGE_INVEN:
			if(selectJewelInfo.gid == info.gid)
			{
				return;
			}
			
			if(UseJewelInfoGIDList.Contains(info.gid))
			{
				UseJewelInfoGIDList.Remove(info.gid);
				JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
				JewelWarpcotent.UpdateChildren();
				
				UpdateJewelDesc();
				UpdateBotButton();
			}
			else
			{
				// The state of the target with the current materials is checked before adding;
				// when bit value 1 is set, the click adds nothing, so no more materials can be
				// queued.
				int resultJewelState = Util.GetJewelState(selectJewelInfo, UseJewelInfoGIDList);
				if((resultJewelState & 1) == 0)
				{
					UseJewelInfoGIDList.Add(info.gid);
					JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
					JewelWarpcotent.UpdateChildren();
					
					UpdateJewelDesc();
					UpdateBotButton();
				}
			}
			break;
		case Type.SUPER_GRADE_UP:
		case Type.SUPER_GRADE_UP_INVEN:
			if(selectJewelInfo.gid == info.gid)
			{
				return;
			}
			
			if(UseJewelInfoGIDList.Contains(info.gid))
			{
				UseJewelInfoGIDList.Remove(info.gid);
				JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
				JewelWarpcotent.UpdateChildren();
				
				UpdateJewelDesc();
				UpdateBotButton();
			}
			else
			{
				// The table gives how many materials the next super grade needs; -1 is treated as
				// a table miss and the click is dropped. Example: need 3 with 3 already picked
				// means the new jewel is not added, yet the view still refreshes.
				int needCount = TableManager.GetJewelTranscendenceNeedShineCount(selectJewelInfo.superGrade + 1);
				if(needCount == -1)
				{
					return; //table error
				}
				
				if(UseJewelInfoGIDList.Count < needCount)
				{
					UseJewelInfoGIDList.Add(info.gid);
					JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
					JewelWarpcotent.UpdateChildren();
				}
				
				UpdateJewelDesc();
				UpdateBotButton();
			}
			break;
		}
	}
	
	/// <summary>
	/// Sums each material's Need_Upgrade_Coin from the grade row chosen by its level and shine flag
	/// (1 or 0). Example: materials costing 100 and 250 give 350. Each gid is looked up in the
	/// account inventory.
	/// </summary>
	int GetPriceByReforge()
	{
		int price = 0;
		for(int i = 0 ; i < UseJewelInfoGIDList.Count ; i++)
		{
			Jewel materialJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(UseJewelInfoGIDList[i]);
			int isShine = TableManager.IsShineJewel(materialJewelInfo.idx) ? 1 : 0;
			RowDataContainer.JewelGradeData.DataSegment materialJewelData = TableManager.GetJewelGradeDataByUpgrade(materialJewelInfo.level, isShine);
			price += materialJewelData.Need_Upgrade_Coin;
		}
		
		return price;
	}
	
	/// <summary>
	/// Rebuilds the bottom buttons for the mode; the auto-select and count groups are hidden first
	/// and only the modes that use them turn them back on.
	/// </summary>
	void UpdateBotButton()
	{
		AutoSelectButtonGroup.SetActive(false);
		UseJewelCountGroup.SetActive(false);
		
		Util.RemoveAllChild(ButtonGrid.gameObject, false);
		switch(jewelAdminType)
		{
		case Type.EQUIP:
			GameObject equipBtn = GetBotButton("EquipButton");
			equipBtn.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_15", true), SelectEquipButton); //착용
			break;
		// Both buttons are disabled when the chosen jewel is the one already in this slot, since
		// equipping it again would change nothing.
		case Type.CAHNGE: //슬롯 보석에서 사용
			bool isEquipedJewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum) != null && 
				Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum).gid == selectJewelInfo.gid;
			
			GameObject changeEquipButton = GetBotButton("EquipButton");
			changeEquipButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13", true), SelectEquipButton); //착용
			changeEquipButton.collider.enabled = !isEquipedJewel;
			changeEquipButton.GetComponent<UIButton>().EnableColor(!isEquipedJewel);
			
			// The change cost comes from the grade row of the jewel currently in the slot, chosen
			// by its level and shine flag.
			Jewel changeJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum);
			int isShine = TableManager.IsShineJewel(changeJewelInfo.idx) ? 1 : 0;
			RowDataContainer.JewelGradeData.DataSegment materialJewelData = TableManager.GetJewelGradeDataByUpgrade(changeJewelInfo.level, isShine);
			CurrencyGroup.CurrencySet ExchangeCurrency = new CurrencyGroup.CurrencySet(materialJewelData.Exchange_Type, materialJewelData.Exchange_Count, materialJewelData.Exchange_Value);
			GameObject changeBtn = GetBotButton("ChangeButton");
			changeBtn.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Jewel_Craft_07", true), ExchangeCurrency, SelectChange, 2); //기존의 재물을 교환하고 착용하시겠습니까?
			changeBtn.collider.enabled = !isEquipedJewel;
			changeBtn.GetComponent<UIButton>().EnableColor(!isEquipedJewel);
			break;
		case Type.REFORGE:
		case Type.REFORGE_INVEN:
			// Priced in currency type 1 with the summed material cost; reforge and cancel are
			// enabled only once at least one material is picked.
			CurrencyGroup.CurrencySet reforgeMoney = new CurrencyGroup.CurrencySet(1, GetPriceByReforge(), 0); //가격
			GameObject reforgeButton = GetBotButton("ReforgeButton");
			reforgeButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Hero_UI_13", true), reforgeMoney, SelectReforgeButton, 4); //재련
			reforgeButton.collider.enabled = UseJewelInfoGIDList.Count > 0;
			reforgeButton.GetComponent<UIButton>().EnableColor(UseJewelInfoGIDList.Count > 0);
			
			GameObject cancleButton = GetBotButton("CancleButton");
			cancleButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_40", true), SelectCancleButton); //취소
			cancleButton.collider.enabled = UseJewelInfoGIDList.Count > 0;
			cancleButton.GetComponent<UIButton>().EnableColor(UseJewelInfoGIDList.Count > 0);

			AutoSelectButtonGroup.SetActive(true);
			// Shows the number of picked materials, for example "+2".
			AutoSelectCountLabel.text = "+"+ UseJewelInfoGIDList.Count;
			break;
		case Type.SUPER_GRADE_UP:
		case Type.SUPER_GRADE_UP_INVEN:
			GameObject upgradButton = GetBotButton("ReforgeButton");
			upgradButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Jewel_5", true), SelectSuperGradeUpButton, 4, false); //초월
			
			// The transcendence button needs at least the table's material count; a target state
			// with bit value 4 set disables it regardless of count.
			int needCount = TableManager.GetJewelTranscendenceNeedShineCount(selectJewelInfo.superGrade + 1);
			upgradButton.collider.enabled = UseJewelInfoGIDList.Count >= needCount;
			upgradButton.GetComponent<UIButton>().EnableColor(UseJewelInfoGIDList.Count >= needCount);
			
			int jewelState = Util.GetJewelState(selectJewelInfo);
			if((jewelState & 4) == 4)
			{
				upgradButton.collider.enabled = false;
				upgradButton.GetComponent<UIButton>().EnableColor(false);
			}

			// The progress label, for example "(2/3)", appears only when the table returned a real
			// count.
			if(needCount != -1)
			{
				UseJewelCountGroup.SetActive(true);
				UseJewelCountLabel.text = "(" + UseJewelInfoGIDList.Count.ToString() + "/" + needCount.ToString() +")";
			}
			break;
		}
		
		ButtonGrid.Reposition();
	}

	/// <summary>
	/// Reuses a child of ButtonGrid with the given name when present, otherwise instantiates the
	/// button prefab; the name is set afterward so later lookups by name find it.
	/// </summary>
	GameObject GetBotButton(string name)
	{
		GameObject resultObj;
		if(ButtonGrid.transform.Find(name) == null)
		{
			resultObj = NGUITools.AddChild (ButtonGrid.gameObject, commonCurrencyButtonPref);
		}
		else
		{
			resultObj = ButtonGrid.transform.Find(name).gameObject;
		}
		
		resultObj.transform.localScale = Vector3.one * 1.2f;
		resultObj.name = name;
		
		return resultObj;
	}

	/// <summary>
	/// Refuses when nothing is chosen or the chosen jewel already sits in this slot, then warns and
	/// stops if another filled slot holds a jewel of the same JewelType; keys of charInfo.jewels
	/// are slot numbers stored as strings.
	/// </summary>
	void SelectEquipButton(GameObject go)
	{
		if(selectJewelInfo == null)
		{
			return;
		}
		
		bool isEquipedJewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum) != null && 
			Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum).gid == selectJewelInfo.gid;
		if(isEquipedJewel)
		{
			return;
		}

		RowDataContainer.JewelStatus.DataSegment selectJewelStatusInfo = TableManager.GetJewelStatusByIndex(selectJewelInfo.idx);
		if(selectJewelStatusInfo != null)
		{
			foreach(string key in charInfo.jewels.Keys)
			{
				int slotNum = int.Parse(key);
				Jewel charSlotJewelInfo = charInfo.jewels[key];
				if(charSlotJewelInfo == null || slotNum == jewelSlotNum)
				{
					continue;
				}

				RowDataContainer.JewelStatus.DataSegment charSlotJewelStatus = TableManager.GetJewelStatusByIndex(charSlotJewelInfo.idx);
				if(charSlotJewelStatus != null && charSlotJewelStatus.JewelType == selectJewelStatusInfo.JewelType)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Color_Warning", null, null, null, true);
					return;
				}
			}
		}

		// Equip sends at once, while change first asks for confirmation; both send replaceType 0.
		switch(jewelAdminType)
		{
		case Type.EQUIP:
			JewelEquipReq(0);
			break;
		case Type.CAHNGE:
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Change_Alret", null, () => {
				JewelEquipReq(0);
			}, null, true); //이미 착용중인 재물입니다. 변경하시겠습니까?
			break;
		}
	}
	
	/// <summary>
	/// Same guards as SelectEquipButton, then shows the exchange cost of the jewel now in the slot;
	/// confirming sends replaceType 1, which makes the ack return the swapped-out jewel to the
	/// inventory.
	/// </summary>
	void SelectChange(GameObject go)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum) != null && 
			selectJewelInfo.gid == Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum).gid)
		{
			return;
		}

		RowDataContainer.JewelStatus.DataSegment selectJewelStatusInfo = TableManager.GetJewelStatusByIndex(selectJewelInfo.idx);
		if(selectJewelStatusInfo != null)
		{
			foreach(string key in charInfo.jewels.Keys)
			{
				int slotNum = int.Parse(key);
				Jewel charSlotJewelInfo = charInfo.jewels[key];
				if(charSlotJewelInfo == null || slotNum == jewelSlotNum)
				{
					continue;
				}

				RowDataContainer.JewelStatus.DataSegment charSlotJewelStatus = TableManager.GetJewelStatusByIndex(charSlotJewelInfo.idx);
				if(charSlotJewelStatus != null && charSlotJewelStatus.JewelType == selectJewelStatusInfo.JewelType)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Color_Warning", null, null, null, true);
					return;
				}
			}
		}

		Jewel slotJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, jewelSlotNum);	
		int isShine = TableManager.IsShineJewel(slotJewelInfo.idx) ? 1 : 0;
		RowDataContainer.JewelGradeData.DataSegment materialJewelData = TableManager.GetJewelGradeDataByUpgrade(slotJewelInfo.level, isShine);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Exchange", materialJewelData.Exchange_Type, materialJewelData.Exchange_Count, null, () => {
			JewelEquipReq(1);
		}, null, true); //현재 장착되어있던 슬롯에 넣어진 재물이 인벤토리로 이동을 합니다 계속하시겠습니까?
	}
	
	void SelectReforgeButton(GameObject go)
	{
		if(UseJewelInfoGIDList.Count == 0)
		{
			return;
		}
		
		// Materials pass through CheckImportantJewel first, and the request is built only inside
		// its callback. Slot reforge addresses the target by character group and slot, inventory
		// reforge by the target's gid.
		Singleton<GameManager>.instance.NetdataManager.CheckImportantJewel(UseJewelInfoGIDList, () => {
			switch(jewelAdminType)
			{
			case Type.REFORGE:
				EFJewelEnchant.Req req = new EFJewelEnchant.Req();
				req.charGrp = charInfo.charGrp;
				req.slot = jewelSlotNum;
				foreach(long invenjewelGid in UseJewelInfoGIDList)
				{
					req.itemGids.Add(invenjewelGid);
				}
				req.SetCallBack(JewelEnchant);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				break;
			case Type.REFORGE_INVEN:
				EFJewelEnchantInInven.Req req2 = new EFJewelEnchantInInven.Req();
				req2.target = selectJewelInfo.gid;
				foreach(long invenjewelGid in UseJewelInfoGIDList)
				{
					req2.itemGids.Add(invenjewelGid);
				}
				req2.SetCallBack(JewelEnchantInven);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
				break;
			}

		});
	}
	
	/// <summary>
	/// A table value of -1 for the required account level skips the level check; otherwise a low
	/// account level shows a popup with the next grade and the needed level and sends nothing.
	/// </summary>
	void SelectSuperGradeUpButton(GameObject go)
	{
		int needAccLevel = TableManager.GetJewelTranscendenceNeedAccountLevel(selectJewelInfo.superGrade + 1);
		if(needAccLevel != -1)
		{
			if(needAccLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[]{ (selectJewelInfo.superGrade + 1).ToString(), needAccLevel.ToString()}, null, null, true); //등급으로 초월 하시려면 계정 레벨 Lv.이 필요합니다.
				return;
			}
		}

		if(jewelAdminType == Type.SUPER_GRADE_UP)
		{
			EFJewelTranscendence.Req req = new EFJewelTranscendence.Req();
			req.charGrp = charInfo.charGrp;
			req.slot = jewelSlotNum;
			foreach(long invenjewelGid in UseJewelInfoGIDList)
			{
				req.itemGids.Add(invenjewelGid);
			}
			req.SetCallBack(SuperGradeUpInSlotAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if(jewelAdminType == Type.SUPER_GRADE_UP_INVEN)
		{
			EFJewelTranscendenceInInven.Req req = new EFJewelTranscendenceInInven.Req();
			req.target = selectJewelInfo.gid;
			foreach(long invenjewelGid in UseJewelInfoGIDList)
			{
				req.itemGids.Add(invenjewelGid);
			}
			req.SetCallBack(SuperGradeUpInInvenAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}
	
	/// <summary>
	/// Stores the upgraded jewel in the slot and removes the consumed materials, then makes it the
	/// new target so the redraw shows the next grade's needs.
	/// </summary>
	void SuperGradeUpInSlotAck(string data)
	{
		EFJewelTranscendence.Ack ack = NJson.Decode<EFJewelTranscendence.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetCharacterJewelSlot(ack.charGrp, ack.slot, ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGids);

		selectJewelInfo = ack.jewel;
		UseJewelInfoGIDList.Clear();

		ShowJewelAdminPanel();
	}
	
	/// <summary>
	/// Same refresh for an inventory target; the event lets another listening panel update its
	/// jewel info.
	/// </summary>
	void SuperGradeUpInInvenAck(string data)
	{
		EFJewelTranscendenceInInven.Ack ack = NJson.Decode<EFJewelTranscendenceInInven.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGids);

		selectJewelInfo = ack.jewel;
		UseJewelInfoGIDList.Clear();

		ShowJewelAdminPanel();

		EventListener.TriggerEvent("ShowJewelInfoPanel");
	}

	void SelectCancleButton(GameObject go)
	{
		UseJewelInfoGIDList.Clear();
		ShowJewelAdminPanel();
	}

	/// <summary>
	/// Reforge ack: updates the slot jewel and assets, removes each consumed material from the
	/// inventory, then redraws with the new jewel as target and no materials.
	/// </summary>
	void JewelEnchant(string data)
	{
		EFJewelEnchant.Ack ack = NJson.Decode<EFJewelEnchant.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetCharacterJewelSlot(ack.charGrp, ack.slot, ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		foreach(long itemGid in ack.itemGids)
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(itemGid);
		}
		
		selectJewelInfo = ack.jewel;
		UseJewelInfoGIDList.Clear();
		
		ShowJewelAdminPanel();
	}
	
	void JewelEnchantInven(string data)
	{
		EFJewelEnchantInInven.Ack ack = NJson.Decode<EFJewelEnchantInInven.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		foreach(long itemGid in ack.itemGids)
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(itemGid);
		}
		
		selectJewelInfo = ack.jewel;
		UseJewelInfoGIDList.Clear();
		
		ShowJewelAdminPanel();

		EventListener.TriggerEvent("ShowJewelInfoPanel");

	}

	/// <summary>
	/// Walks the sorted list and adds unpicked materials until the target's state with the current
	/// materials has bit value 1 set; the state is rechecked before each candidate, so adding stops
	/// as soon as it is set.
	/// </summary>
	void SelectAutoSelectButton(GameObject go)
	{
		if(jewelAdminType == Type.REFORGE || jewelAdminType == Type.REFORGE_INVEN)
		{
			for(int i = 0 ; i < jewelInfoList.Count ; i++)
			{
				int selectJewelState = Util.GetJewelState(selectJewelInfo, UseJewelInfoGIDList);
				if((selectJewelState & 1) == 1)
				{
					break;
				}
				
				if(UseJewelInfoGIDList.Contains(jewelInfoList[i].gid)) //이미 선택되어있는 적목은 제외
				{
					continue;
				}

				if(selectJewelInfo == jewelInfoList[i]) //자기 자신은 제외
				{
					continue;
				}
				
				Jewel baseJewelInfo = jewelInfoList[i];
				// Only jewels with zero level and zero exp are auto-picked, so jewels that already
				// received growth are never consumed this way.
				if(baseJewelInfo.level > 0 || baseJewelInfo.exp > 0)
				{
					continue;
				}

				int state = Util.GetJewelState(baseJewelInfo);
				if((state & 2) == 2) //자동선택에서 넣어줄 대상의 인벤 보석이 등급이 일치하지 않거나 장착중인 보석이면 선택 X
				{
					continue;
				}

				UseJewelInfoGIDList.Add(baseJewelInfo.gid);				
			}

			UpdateJewelDesc();
			UpdateBotButton();
			
			JewelWarpcotent.SetMinMaxIndex(jewelInfoList.Count);
			JewelWarpcotent.UpdateChildren();
		}
	}

	/// <summary>
	/// replaceType 0 is a plain equip and 1 is an equip that swaps the current slot jewel back to
	/// the inventory.
	/// </summary>
	void JewelEquipReq(int replaceType)
	{
		EFJewelEquip.Req req = new EFJewelEquip.Req();
		req.charGrp = charInfo.charGrp;
		req.slot = jewelSlotNum;
		req.itemGid = selectJewelInfo.gid;
		req.replaceType = replaceType;
		req.SetCallBack(JewelEquipAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void JewelEquipAck(string data)
	{
		EFJewelEquip.Ack ack = NJson.Decode<EFJewelEquip.Ack>(data);
		// Stored under this panel's jewelSlotNum; the equipped jewel leaves the inventory and, for
		// a swap, the returned jewel is added to it before the panel closes.
		Singleton<GameManager>.instance.NetdataManager.SetCharacterJewelSlot(ack.charGrp, jewelSlotNum, ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGid);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		if(ack.replaceType == 1)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.swapJewel);
		}

		CloseClick();
	}

	/// <summary>
	/// Change mode shows currency type 2, the one its exchange cost is paid in; every other mode
	/// shows type 1. The plus button handler is replaced on each call and captures that type.
	/// </summary>
	void UpdateAssetGroup()
	{
		AssetGroup.SetActive(false);
		int currencyType = 1;
		switch(jewelAdminType)
		{
		case Type.EQUIP:
			AssetGroup.SetActive(true);
			currencyType = 1;
			break;
		case Type.CAHNGE:
			AssetGroup.SetActive(true);
			currencyType = 2;
			break;
		case Type.REFORGE:
		case Type.REFORGE_INVEN:
			AssetGroup.SetActive(true);
			currencyType = 1;
			break;
		case Type.SUPER_GRADE_UP:
		case Type.SUPER_GRADE_UP_INVEN:
			AssetGroup.SetActive(true);
			currencyType = 1;
			break;
		}

		Singleton<GameManager>.instance.UIManager.SetIcon(AssetIcon, Util.GetCurrencyIconSpriteName(currencyType));
		// The format adds thousands separators and keeps at least one digit, for example 1234567
		// becomes "1,234,567" and 0 becomes "0".
		AssetCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetCurrency(currencyType, 0).ToString("###,##0");
		UIEventListener.Get(AssetPlusButton).onClick = delegate(GameObject go) {
			Util.ShowCurrencyShop(currencyType); //화폐종류에 맞게 화면 나오도록
		};
	}

	void UpdateAccInfo()
	{
		UpdateAssetGroup();
	}

	void SelectInvenJewelButton(GameObject go)
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL,new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 1));
	}

	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick();
	}
}
