/*
 * Runs a panel that manages one spirit in one of six modes: equipping it on a character, swapping
 * the character's spirit, reforging it with material spirits, or evolving it, for either a
 * character's spirit or an inventory spirit. Init reads the mode, the target spirit and, for
 * character modes, the character, then ShowSpiritAdminPanel redraws the title, description, sorted
 * list, bottom buttons and currency display. Taps on list rows either replace selectSpiritInfo or
 * toggle gids in UseSpiritInfoGIDList, which the description, row states, price and button
 * enabling all read. Bottom buttons send network requests, and their callbacks write the results
 * into NetdataManager before redrawing or closing. The currency display also refreshes through the
 * UpdateAccInfo event, registered in Start and removed in Destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class SpiritAdminPanel : BasePanel
{
	/// <summary>
	/// Mode values kept in spiritAdminType. The _INVEN modes act on an inventory spirit and get no
	/// character, while EQUIP, CAHNGE, REFORGE and EVOLUTION read a Character from relay data.
	/// </summary>
	public struct Type
	{
		public const int EQUIP = 1;
		public const int CAHNGE = 2;
		public const int REFORGE = 3;
		public const int REFORGE_INVEN = 4;
		public const int EVOLUTION = 5;
		public const int EVOLUTION_INVEN = 6;
	}



	public UILabel 					TitleLabel;
	public GameObject 				AssetGroup;
	public GameObject 				AssetPlusButton;
	public UISprite 				AssetIcon;
	public UILabel 					AssetCountLabel;
	public GameObject 				InvenSpiritButton;

	public GameObject 				SpiritDescRoot;
	public GameObject 				CommonSpiritDescPref;
	public GameObject 				CommonSpiritEvolDescPref;
	
	/// <summary>
	/// Both description views are created lazily by UpdateSpiritDesc and then reused, so repeated
	/// redraws never add a second copy.
	/// </summary>
	Common_SpiritDesc 				commonSpiritDesc;
	Common_SpiritEvolDesc			commonSpiritEvolDesc;

	public UIPanel 					PopupListPanel;

	public UIPopupList				SortPopup1;
	public UIPopupList				SortPopup2;

	public EFUIWrapContent			SpiritWarpcontent;
	public GameObject				commonSpiritSimplePref;

	public UILabel					EmptyLabel;
	
	public UIGrid					ButtonGrid;
	public GameObject				commonCurrencyButtonPref;

	public GameObject				AutoSelectButtonGroup;
	public GameObject				AutoSelectButton;
	public UILabel					AutoSelectCountLabel;
	

	List<Spirit>					spiritInfoList;
	/// <summary>
	/// Set once in Init and branched on by every switch. A value outside 1 to 6 matches no case, so
	/// the title, buttons and requests stay unset.
	/// </summary>
	int								spiritAdminType;
	/// <summary>
	/// The spirit being equipped or upgraded. EQUIP and CAHNGE replace it on row taps, and reforge
	/// and evolve callbacks replace it with the spirit the server returns.
	/// </summary>
	Spirit							selectSpiritInfo;
	/// <summary>
	/// Only assigned in character modes and left null in _INVEN modes, so the paths that read it
	/// (equip, exchange, REFORGE and EVOLUTION requests) must only run in those modes.
	/// </summary>
	Character						charInfo;

	/// <summary>
	/// The integer value of SortType1 is used directly as an index into SortPopup1.items, and the
	/// popup index is cast back to the enum, so enum values must match item positions 0 and 1.
	/// </summary>
	SortOptionType1 				SortType1 = SortOptionType1.DescendingOrder;
	private SpiritSortOptionType	SortType2 = SpiritSortOptionType.GRADE;

	/// <summary>
	/// Gids of the spirits chosen as material. It is shared by the description, row check marks,
	/// price, button enabling and requests, and it is cleared after cancel and after every
	/// successful reforge or evolve.
	/// </summary>
	List<long> 						UseSpiritInfoGIDList = new List<long>();

	/// <summary>
	/// relayValue must be an object[] holding the int mode at [0] and the Spirit at [1], plus the
	/// Character at [2] in character modes. A null array or a non-int at [0] throws on the cast.
	/// </summary>
	public override void Init ( UI_PANEL panel, BaseUIRelayData data )
	{
		base.Init( panel, data);
		// The inventory shortcut is hidden by default and is only shown again for the four
		// character modes below.
		InvenSpiritButton.SetActive(false);
		UIEventListener.Get(InvenSpiritButton).onClick = SelectInvenSpiritButton;
		object[] arr = data.relayValue as object[];
		spiritAdminType 								= (int)arr[0];
		selectSpiritInfo 								= arr[1] as Spirit;

		switch(spiritAdminType)
		{
		case Type.EQUIP:	// 캐릭터 착용, 교체
		case Type.CAHNGE:
		case Type.REFORGE:
		case Type.EVOLUTION:
			charInfo 									= arr[2] as Character;
			InvenSpiritButton.SetActive(true);
			break;
		}
		// Equip and change lists start descending, while reforge and evolve lists start ascending.
		switch(spiritAdminType)
		{
		case Type.EQUIP:
		case Type.CAHNGE:
			SortType1 =  SortOptionType1.DescendingOrder;
			break;

		case Type.REFORGE:
		case Type.REFORGE_INVEN:
			SortType1 = SortOptionType1.AscendingOrder;	
			break;
		case Type.EVOLUTION:
		case Type.EVOLUTION_INVEN:
			SortType1 = SortOptionType1.AscendingOrder;	
			break;			
		}	

		UIEventListener.Get(AutoSelectButton).onClick = SelectAutoSelectButton;
		
		// NGUI draws higher depths on top, so this keeps the dropdowns above the rest of the
		// panel. Each Init call adds another 10.
		PopupListPanel.depth += 10;
		SortPopup1.onSelectionChange	= ChangeSortOptionBySort1;
		SortPopup2.onSelectionChange	= ChangeSortOptionBySort2;

		SortPopup1.Clear();
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13")); //정렬
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14"));

		SortPopup2.Clear();
		SortPopup2.AddItem(TableManager.ParseUICode("Info_UI_7"));
		SortPopup2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
		
		SortPopup1.isUseStart 			= false;
		SortPopup2.isUseStart 			= false;
		// The popups show the defaults chosen above by indexing their items with the enum values.
		SortPopup1.value 				= SortPopup1.items[(int)SortType1];
		SortPopup2.value 				= SortPopup2.items[(int)SortType2];
		
		ShowSpiritAdminPanel();
	}

	public override void Start ()
	{
		base.Start();

		// Paired with the removal in Destroy. Without that removal, account changes would keep
		// calling into this panel after it is gone.
		EventListener.RegistEvent(UpdateAccInfo);
	}

	public override void Destroy ()
	{
		base.Destroy ();
		EventListener.RemoveEvent(UpdateAccInfo);
	}

	/// <summary>
	/// Full redraw used by Init, cancel and every reforge or evolve callback. Because
	/// UpdateAssetGroup runs last, the currency count reflects any assets just stored in
	/// NetdataManager.
	/// </summary>
	void ShowSpiritAdminPanel()
	{
		switch(spiritAdminType)
		{
		case Type.EQUIP :			// 캐릭터 착용
			TitleLabel.text = TableManager.ParseUICode("Spirit_UI_39");
			break;
		
		case Type.CAHNGE :			// 캐릭터 교체
			TitleLabel.text = TableManager.ParseUICode("Spirit_UI_40");
			break;
		
		case Type.REFORGE :			// 캐릭터 재련
		case Type.REFORGE_INVEN:
			TitleLabel.text = TableManager.ParseUICode("Spirit_UI_6");
			break;
		case Type.EVOLUTION: // 캐릭터 진화
		case Type.EVOLUTION_INVEN:			
			TitleLabel.text = TableManager.ParseUICode("Spirit_UI_27");
			break;
		}
		UpdateSpiritDesc();
		UpdateSpiritList(true);
		UpdateBotButton();

		UpdateAssetGroup();
	}

	void ChangeSortOptionBySort1(string val)
	{
		// IndexOf maps the chosen string back to its position (0 or 1). A string that is not in
		// items would give -1.
		SortType1 = (SortOptionType1)SortPopup1.items.IndexOf(val);
		UpdateSpiritList(true);
	}

	void ChangeSortOptionBySort2(string val)
	{
		SortType2 = (SpiritSortOptionType)SortPopup2.items.IndexOf(val);
		UpdateSpiritList(true);
	}

	/// <summary>
	/// Evolution modes show the evolution view built from the target's group, grade and level plus
	/// the materials. Every other mode shows the common view in shape 2, which uses the REFORGE
	/// layout with the materials for reforge modes and the INFO layout otherwise.
	/// </summary>
	void UpdateSpiritDesc()
	{
		// 진화
		switch(spiritAdminType)
		{
		case Type.EVOLUTION:
		case Type.EVOLUTION_INVEN:
			if (commonSpiritEvolDesc == null)
			{
				commonSpiritEvolDesc = NGUITools.AddChild(SpiritDescRoot, CommonSpiritEvolDescPref).GetComponent<Common_SpiritEvolDesc>();
			}

			commonSpiritEvolDesc.SetDesc(selectSpiritInfo.group, selectSpiritInfo.grade, selectSpiritInfo.level, UseSpiritInfoGIDList);
			break;

		// 일반
		default:
			
			if (commonSpiritDesc == null)
			{
				commonSpiritDesc = NGUITools.AddChild(SpiritDescRoot, CommonSpiritDescPref).GetComponent<Common_SpiritDesc>();
				// 콤보 형태
				commonSpiritDesc.SetShape(2);	
			}
			commonSpiritDesc.SetSpiritInfo(selectSpiritInfo, UseSpiritInfoGIDList);
			// 재련일때는 강제 다른 보여주기
			if(spiritAdminType == Type.REFORGE ||
	           spiritAdminType == Type.REFORGE_INVEN)
			{
				commonSpiritDesc.SetDesc(Common_SpiritDesc.DescType.REFORGE, UseSpiritInfoGIDList);
			} 
			else
			{
				commonSpiritDesc.SetDesc(Common_SpiritDesc.DescType.INFO);
			}
			break;
		}
	}

	/// <summary>
	/// Rebuilds spiritInfoList from a fresh sort on every call. Every caller here passes true, so
	/// the scroll is always reset.
	/// </summary>
	void UpdateSpiritList(bool isReposition = false)
	{
		spiritInfoList =  Util.SortSpiritInfo(SortType1, SortType2);


		// 진화전용 필터
		switch(spiritAdminType)
		{
			case Type.EVOLUTION:
			case Type.EVOLUTION_INVEN:
			// Evolution keeps only spirits at or above the SPIRIT_MAX_LEVEL parameter that also
			// share the target's grade. For example, with a grade 3 target, a grade 3 spirit below
			// the maximum and a grade 4 spirit at the maximum are both removed.
			for(int i = 0; i < spiritInfoList.Count; ++i)
			{
				if(spiritInfoList[i].level < TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value ||
					spiritInfoList[i].grade != selectSpiritInfo.grade)
				{
					spiritInfoList.RemoveAt(i);
					// RemoveAt shifts later elements left, so stepping back makes the ++i revisit
					// the same index. Removing index 2 moves element 3 into slot 2, and slot 2 is
					// checked next.
					--i;
				}
			}
			break;

		}



		// Only on the first call: creates a pool of 10 row objects, wires each to SelectSpirit and
		// hooks OnInitializeItem so the wrap content can fill them from spiritInfoList. Later
		// calls reuse the pool.
		if(SpiritWarpcontent.transform.childCount <= 0)
		{
			SpiritWarpcontent.onInitializeItem = OnInitializeItem;
			
			for(int i = 0; i < 10; ++i)
			{
				GameObject go = NGUITools.AddChild(SpiritWarpcontent.gameObject, commonSpiritSimplePref);
				go.transform.localScale = Vector3.one;
				UIEventListener.Get(go).onClick = SelectSpirit;
			}
			
			SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			SpiritWarpcontent.SortBasedOnScrollMovement();
		}
		// This SetMinMaxIndex/UpdateChildren pair is the same step used after every selection
		// change to redraw the rows against the current lists.
		SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
		SpiritWarpcontent.UpdateChildren();
		
		
		
		if(isReposition)
		{
			SpiritWarpcontent.SortBasedOnScrollMovement();
			SpiritWarpcontent.ResetClipping();
		}
		
		// The empty notice shows, for example, when the evolution filter leaves no candidates.
		EmptyLabel.gameObject.SetActive(spiritInfoList.Count == 0);
	}

	/// <summary>
	/// Rows whose realIndex is past the list end are hidden. A row shows CHECK first when its gid
	/// is in the material list, then SELECTED when it is the same object as selectSpiritInfo
	/// (reference, not gid), and NONE otherwise.
	/// </summary>
	void OnInitializeItem ( GameObject go, int wrapIndex, int realIndex )
	{
		if(spiritInfoList.Count > realIndex)
		{
			go.SetActive(true);
			Common_SpiritSimple simple = go.GetComponent<Common_SpiritSimple>();
			if(null != simple && spiritInfoList[Mathf.Abs( realIndex )] != null)
			{
				if(UseSpiritInfoGIDList.Contains(spiritInfoList[Mathf.Abs(realIndex)].gid ))
				{
					simple.SetData(spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSimple.State.CHECK);	
				}
				else
				if(selectSpiritInfo != null &&
				   selectSpiritInfo == spiritInfoList[Mathf.Abs(realIndex)])
				{
					simple.SetData(spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSimple.State.SELECTED);	
				}
				else
				{
					simple.SetData(spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSimple.State.NONE);
				}
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// In EQUIP and CAHNGE, a tap only changes the target. In reforge and evolve modes, tapping the
	/// target itself does nothing, tapping a chosen material removes it, and tapping any other
	/// spirit adds it only if the mode's cap allows.
	/// </summary>
	void SelectSpirit(GameObject go)
	{
		Spirit spiritInfo = go.GetComponent<Common_SpiritSimple>().spiritInfo;

		switch(spiritAdminType)
		{
		case Type.EQUIP:			// 캐릭터 착용
		case Type.CAHNGE:
			selectSpiritInfo = spiritInfo;
			SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			SpiritWarpcontent.UpdateChildren();
			UpdateSpiritDesc();
			UpdateBotButton();
			break;

		case Type.REFORGE :			// 캐릭터 재련
		case Type.REFORGE_INVEN :
			if(selectSpiritInfo.gid == spiritInfo.gid)
			{
			}
			else
			{
				if(UseSpiritInfoGIDList.Contains(spiritInfo.gid))
				{
					// remove
					UseSpiritInfoGIDList.Remove(spiritInfo.gid);

					SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
					SpiritWarpcontent.UpdateChildren();
					UpdateSpiritDesc();
					UpdateBotButton();
				}
				else
				{
					// The target's state is computed with the current materials, and a new
					// material is only added while bit value 2 is clear. Otherwise the tap is
					// ignored.
					int targetSpiritState = Util.GetSpiritState(selectSpiritInfo, UseSpiritInfoGIDList);
					if((targetSpiritState & 2) == 0)
					{
						UseSpiritInfoGIDList.Add(spiritInfo.gid);

						SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
						SpiritWarpcontent.UpdateChildren();
						UpdateSpiritDesc();
						UpdateBotButton();
					}
					else
					{
						// 이미 만렙
					}
				}
			}
			break;
		case Type.EVOLUTION :
		case Type.EVOLUTION_INVEN:
			if(selectSpiritInfo.gid == spiritInfo.gid)
			{

			}
			else
			{
				if(UseSpiritInfoGIDList.Contains(spiritInfo.gid))
				{
					// remove
					UseSpiritInfoGIDList.Remove(spiritInfo.gid);

					SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
					SpiritWarpcontent.UpdateChildren();
					UpdateSpiritDesc();
					UpdateBotButton();
				}
				else
				{
					// With no evolution row for the target's grade, the tap is dropped. With
					// NeedSpirit 2, the first two taps add materials and a third is ignored until
					// one is removed.
					RowDataContainer.SpiritEvolution.DataSegment data = TableManager.GetSpiritEvolutionByGrade(selectSpiritInfo.grade);
					if(null == data)
					{
						return;
					}

					if(UseSpiritInfoGIDList.Count < data.NeedSpirit)
					{
						UseSpiritInfoGIDList.Add(spiritInfo.gid);

						SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
						SpiritWarpcontent.UpdateChildren();
						UpdateSpiritDesc();
						UpdateBotButton();
					}
					else
					{
						// 필요한거보다 많이 선택됨.
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Sums Need_Upgrade_Coin from the table row matching each material's level and grade. For
	/// example, materials costing 100 and 250 give a price of 350, and an empty list gives 0. Every
	/// listed gid is expected to resolve through GetAccSpirit.
	/// </summary>
	int	GetPriceByReforge()
	{
		int currentEditPrice = 0;
		for (int i = 0; i < UseSpiritInfoGIDList.Count; ++i)
		{
			WELVAVEX.Spirit burnSpirit = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(UseSpiritInfoGIDList[i]);
			RowDataContainer.SpiritData.DataSegment burnSpiritUpgradeLevelData
					= TableManager.GetSpiritGradeDataByUpgradeLevel_Grade(burnSpirit.level, burnSpirit.grade);
			
			currentEditPrice += burnSpiritUpgradeLevelData.Need_Upgrade_Coin;
		}

		return currentEditPrice;
	}
	/// <summary>
	/// A flat coin cost for the target's grade that does not depend on how many materials are
	/// chosen. It is 0 when the grade has no row.
	/// </summary>
	int GetPriceByEvolution()
	{
		RowDataContainer.SpiritEvolution.DataSegment data = TableManager.GetSpiritEvolutionByGrade(selectSpiritInfo.grade);
		if(null == data)
		{
			return 0;
		}

		return data.NeedCoin;
	}
		
	/// <summary>
	/// Clears the grid and rebuilds the buttons for the current mode through GetBotButton. The
	/// auto-select group is hidden first and only shown again for reforge modes.
	/// </summary>
	void UpdateBotButton()
	{
		AutoSelectButtonGroup.SetActive(false);
		Util.RemoveAllChild(ButtonGrid.gameObject);
		switch(spiritAdminType)
		{
		case Type.EQUIP :
			GameObject  InitEquipButton = GetBotButton("EquipButton");
			InitEquipButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_15"), SelectEquipButton, 2, false);
			break;
		case Type.CAHNGE :

			// 장착된 영물인지 확인
			bool isEquipSpirit = selectSpiritInfo.gid == charInfo.spirit.gid;

			GameObject InitChaneEquipButton = GetBotButton("EquipButton");
			InitChaneEquipButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton, 2, false);
			InitChaneEquipButton.collider.enabled = !isEquipSpirit;
			InitChaneEquipButton.GetComponent<UIButton>().EnableColor(!isEquipSpirit);

			// The exchange price comes from the character's currently worn spirit, not from the
			// selected one.
			RowDataContainer.SpiritData.DataSegment exchangeData 
					= TableManager.GetSpiritGradeDataByUpgradeLevel_Grade(charInfo.spirit.level,  charInfo.spirit.grade);

			CurrencyGroup.CurrencySet exchangePrice = new CurrencyGroup.CurrencySet(exchangeData.Exchange_Type, exchangeData.Exchange_Count, exchangeData.Exchange_Value);
			GameObject InitChaneInvenButton = GetBotButton("ChangeButton");
			InitChaneInvenButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Jewel_Craft_07"), exchangePrice, SelectChange, 2);
			InitChaneInvenButton.collider.enabled = !isEquipSpirit;
			InitChaneInvenButton.GetComponent<UIButton>().EnableColor(!isEquipSpirit);

			break;
		case Type.REFORGE :
		case Type.REFORGE_INVEN :
			// Currency type 1 with the summed price as the amount. This matches the currency that
			// UpdateAssetGroup shows for reforge and evolve.
			CurrencyGroup.CurrencySet price = new CurrencyGroup.CurrencySet(1, GetPriceByReforge(), 0);
			
			GameObject initReforceButton = GetBotButton("ReforgeButton");
			initReforceButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Hero_UI_13"), price, SelectReforgeButton, 4);
			initReforceButton.collider.enabled = UseSpiritInfoGIDList.Count > 0;
			initReforceButton.GetComponent<UIButton>().EnableColor(UseSpiritInfoGIDList.Count > 0);
			
			GameObject initCancleButton = GetBotButton("CancleButton");
			initCancleButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_40"), SelectCancleButton, 2, false);
			initCancleButton.collider.enabled = UseSpiritInfoGIDList.Count > 0;
			initCancleButton.GetComponent<UIButton>().EnableColor(UseSpiritInfoGIDList.Count > 0);

			AutoSelectButtonGroup.SetActive(true);
			// Shows the material count, for example "+3" with three spirits chosen.
			AutoSelectCountLabel.text = "+" + UseSpiritInfoGIDList.Count;


			break;

		case Type.EVOLUTION :
		case Type.EVOLUTION_INVEN :
			CurrencyGroup.CurrencySet evolPrice = new CurrencyGroup.CurrencySet(1, GetPriceByEvolution(), 0);
			
			GameObject initEvolButton = GetBotButton("EvolutionButton");

			RowDataContainer.SpiritEvolution.DataSegment evolutionData = TableManager.GetSpiritEvolutionByGrade(selectSpiritInfo.grade);

			bool evolCond = false;

			if(evolutionData != null)
			{
				// Requires at least one material, at least NeedSpirit materials, and bit value 2
				// in the target's own state computed with no materials. The Count > 0 term still
				// matters when NeedSpirit is 0, and a missing row leaves the button disabled.
				evolCond =
						UseSpiritInfoGIDList.Count > 0 &&
					UseSpiritInfoGIDList.Count >= evolutionData.NeedSpirit &&
					(Util.GetSpiritState(selectSpiritInfo, null) & 2) == 2;
			}

		
			initEvolButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Hero_UI_7"), evolPrice, SelectEvolutionButton, 4);
			initEvolButton.collider.enabled = evolCond;
			initEvolButton.GetComponent<UIButton>().EnableColor(evolCond);
			

			GameObject initEvolCancleButton = GetBotButton("CancleButton");
			initEvolCancleButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("N_D_UI_40"), SelectCancleButton, 2, false);
			initEvolCancleButton.collider.enabled = UseSpiritInfoGIDList.Count > 0;
			initEvolCancleButton.GetComponent<UIButton>().EnableColor(UseSpiritInfoGIDList.Count > 0);
			break;
		}
		
		ButtonGrid.Reposition();
	}

	/// <summary>
	/// Reuses the grid child with this name if one is found and otherwise instantiates the prefab.
	/// Renaming it keeps later lookups working, and every button is scaled to 1.2.
	/// </summary>
	GameObject GetBotButton(string name)
	{
		GameObject commonCurrencyButton;
		
		if(ButtonGrid.transform.Find(name) == null)
		{
			commonCurrencyButton = NGUITools.AddChild(ButtonGrid.gameObject, commonCurrencyButtonPref);
		}
		else
		{
			commonCurrencyButton = ButtonGrid.transform.Find(name).gameObject;
		}
		
		commonCurrencyButton.transform.localScale = Vector3.one * 1.2f;
		commonCurrencyButton.name = name;
		
		return commonCurrencyButton;
	}


	/// <summary>
	/// Does nothing when no spirit is selected or when the selected spirit already matches the
	/// character's spirit by gid. EQUIP sends replaceType 0 directly, CAHNGE sends 1 only after the
	/// confirmation popup, and other modes do nothing.
	/// </summary>
	void SelectEquipButton(GameObject go)
	{
		if(selectSpiritInfo == null)
		{
			return;
		}
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacterSpirit(charInfo.charGrp) != null && 
		   Singleton<GameManager>.instance.NetdataManager.GetCharacterSpirit(charInfo.charGrp).gid == selectSpiritInfo.gid)
		{
			return;
		}

		switch(spiritAdminType)
		{
		case Type.EQUIP:
			SpiritEquipReq(0);
			break;

		case Type.CAHNGE:
			
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Spirit_Change_Alert", null, () =>
            {
				SpiritEquipReq(1);
			});
		
			break;
		}
	}

	/// <summary>
	/// Sends replaceType 2 after the buy confirmation, which shows the exchange cost of the
	/// character's current spirit. A missing table row aborts.
	/// </summary>
	void SelectChange(GameObject go)
	{

		// 비용 체크
		RowDataContainer.SpiritData.DataSegment exchangeData
					= TableManager.GetSpiritGradeDataByUpgradeLevel_Grade(charInfo.spirit.level,  charInfo.spirit.grade);


		if(null == exchangeData)
		{
			// 데이터 이상
			return;
		}

		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Spirit_Exchange", exchangeData.Exchange_Type, exchangeData.Exchange_Count, null, () =>
        {
			SpiritEquipReq(2);
		});

	}

	/// <summary>
	/// Dropping all materials and calling the full redraw also re-sorts the list and resets the
	/// scroll.
	/// </summary>
	void SelectCancleButton(GameObject go)
	{
		UseSpiritInfoGIDList.Clear();
		ShowSpiritAdminPanel();	// 강제 갱신
	}

	/// <summary>
	/// EVOLUTION identifies the spirit by the character's group, EVOLUTION_INVEN by the target's
	/// gid, and each mode has its own acknowledgement handler.
	/// </summary>
	void SelectEvolutionButton(GameObject go)
	{
		if(UseSpiritInfoGIDList.Count == 0)
		{
			return;
		}
		switch(spiritAdminType)
		{
		case Type.EVOLUTION:
			EFSpiritEquipEvol.Req spiritEquipEvolReq		= new EFSpiritEquipEvol.Req();
			spiritEquipEvolReq.charGrp 						= charInfo.charGrp;
			foreach(long burnSpiritGid in UseSpiritInfoGIDList)
			{
				spiritEquipEvolReq.burnSpirits.Add(burnSpiritGid);
			}
			spiritEquipEvolReq.SetCallBack(SpiritEquipEvolution);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, spiritEquipEvolReq);
			break;

		case Type.EVOLUTION_INVEN:
			EFSpiritEvol.Req spiritInvenEvolReq		= new EFSpiritEvol.Req();
			spiritInvenEvolReq.spiritGid 			= selectSpiritInfo.gid;
			foreach(long burnSpiritGid in UseSpiritInfoGIDList)
			{
				spiritInvenEvolReq.burnSpirits.Add(burnSpiritGid);
			}
			spiritInvenEvolReq.SetCallBack(SpiritInvenEvolution);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, spiritInvenEvolReq);
			break;
		}
	}

	void SelectReforgeButton(GameObject go)
	{
		if(UseSpiritInfoGIDList.Count == 0)
		{
			return;
		}

		// The lambda reads UseSpiritInfoGIDList when it runs, not when it is created. The request
		// is only sent if and when CheckImportantSpirit invokes it.
		System.Action reforgeAction = () =>
        {
			switch(spiritAdminType)
			{
			case Type.REFORGE:
				EFSpiritEquipLvlUp.Req spiritEquipLevelUpReq	= new EFSpiritEquipLvlUp.Req();
				spiritEquipLevelUpReq.charGrp 					= charInfo.charGrp;
				foreach(long burnSpiritGid in UseSpiritInfoGIDList)
				{
					spiritEquipLevelUpReq.burnSpirits.Add(burnSpiritGid);
				}
				spiritEquipLevelUpReq.SetCallBack(SpiritEquipLevelUp);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, spiritEquipLevelUpReq);
				break;
			
			case Type.REFORGE_INVEN:
				EFSpiritLvlUp.Req spiritInvenLevelUpReq			= new EFSpiritLvlUp.Req();
				spiritInvenLevelUpReq.spiritGid					= selectSpiritInfo.gid;
				foreach(long burnSpiritGid in UseSpiritInfoGIDList)
				{
					spiritInvenLevelUpReq.burnSpirits.Add(burnSpiritGid);
				}
				spiritInvenLevelUpReq.SetCallBack(SpiritInvenLevelUp);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, spiritInvenLevelUpReq);
				break;
			}
		};
		
		Singleton<GameManager>.instance.NetdataManager.CheckImportantSpirit(UseSpiritInfoGIDList, reforgeAction);
	}

	/// <summary>
	/// Stores the character's new spirit, removes the burned spirits, stores the assets, and then
	/// adopts the returned spirit as the target before the full redraw reads the new state.
	/// </summary>
	void SpiritEquipLevelUp(string data)
	{
		EFSpiritEquipLvlUp.Ack spiritEquipLevelUpAck = NJson.Decode<EFSpiritEquipLvlUp.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetCharacterSpirit(spiritEquipLevelUpAck.character.charGrp, spiritEquipLevelUpAck.character.spirit);
		foreach(long burnSpiritGid in spiritEquipLevelUpAck.burnSpirits)
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(burnSpiritGid);	// 영물 제거
		}

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(spiritEquipLevelUpAck.assets);

		selectSpiritInfo = spiritEquipLevelUpAck.character.spirit;
		UseSpiritInfoGIDList.Clear();
		
		ShowSpiritAdminPanel();	// 강제 갱신
	}

	/// <summary>
	/// Same flow as the character version, but it stores the inventory spirit and then raises
	/// ShowSpiritInfoPanel after the redraw.
	/// </summary>
	void SpiritInvenLevelUp(string data)
	{
		EFSpiritLvlUp.Ack spiritInvenLevelUpAck = NJson.Decode<EFSpiritLvlUp.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInvenLevelUpAck.spirit);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(spiritInvenLevelUpAck.assets);
		foreach (long burnSpiritGid in spiritInvenLevelUpAck.burnSpirits)		
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(burnSpiritGid);	// 영물 제거
		}

		selectSpiritInfo = spiritInvenLevelUpAck.spirit;

		UseSpiritInfoGIDList.Clear();
		ShowSpiritAdminPanel();	// 강제 갱신

		EventListener.TriggerEvent("ShowSpiritInfoPanel");
	}
	/// <summary>
	/// Stores the evolved character spirit and plays the acquisition direction for it before
	/// removing the burned spirits and redrawing.
	/// </summary>
	void SpiritEquipEvolution(string data)
	{
		EFSpiritEquipEvol.Ack spiritEquipEvolAck		= NJson.Decode<EFSpiritEquipEvol.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetCharacterSpirit(spiritEquipEvolAck.character.charGrp, spiritEquipEvolAck.character.spirit);
		Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(spiritEquipEvolAck.character.spirit);	// 진화 연출
		foreach (long burnSpiritGid in spiritEquipEvolAck.burnSpirits)		
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(burnSpiritGid);	// 영물 제거
		}

		selectSpiritInfo = spiritEquipEvolAck.character.spirit;
		
		UseSpiritInfoGIDList.Clear();
		ShowSpiritAdminPanel();	// 강제 갱신
	}
	/// <summary>
	/// Inventory evolution also stores the returned assets and raises ShowSpiritInfoPanel, as the
	/// inventory reforge callback does.
	/// </summary>
	void SpiritInvenEvolution(string data)
	{
		EFSpiritEvol.Ack spiritInvenEvolAck				= NJson.Decode<EFSpiritEvol.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInvenEvolAck.spirit);
		Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(spiritInvenEvolAck.spirit);	// 진화 연출
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(spiritInvenEvolAck.asset);
		foreach (long burnSpiritGid in spiritInvenEvolAck.burnSpirits)		
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(burnSpiritGid);	// 영물 제거
		}		
		
		// 새로 할당.
		selectSpiritInfo = spiritInvenEvolAck.spirit;

		UseSpiritInfoGIDList.Clear();
		ShowSpiritAdminPanel();	// 강제 갱신
		EventListener.TriggerEvent("ShowSpiritInfoPanel");
	}

	/// <summary>
	/// Only reforge modes react. It walks the list in its current sort order and rechecks the
	/// target's state before each addition, stopping as soon as bit value 2 is set. It skips chosen
	/// spirits, the target itself, spirits with any exp and spirits above grade 1. For [A grade 1
	/// exp 0, B grade 2, C grade 1 exp 5, D grade 1 exp 0], it adds A and then D unless the cap is
	/// reached after A.
	/// </summary>
	void SelectAutoSelectButton(GameObject go)
	{
		switch(spiritAdminType)
		{
		case Type.REFORGE :
		case Type.REFORGE_INVEN :
			for(int i = 0; i < spiritInfoList.Count; ++i)
			{
				// 최대 갯수 도달하면 자동선택 해제
				int currentNeedSpiritCount = Util.GetSpiritState(selectSpiritInfo, UseSpiritInfoGIDList);
				if((currentNeedSpiritCount & 2) == 2)
				{
					break;
				}

				// 이미 선택된 애면 넘김
				if(UseSpiritInfoGIDList.Contains(spiritInfoList[i].gid))
				{
					continue;	
				}

				// 자기 자신이면 패스
				if(selectSpiritInfo == spiritInfoList[i])
				{
					continue;
				}

				Spirit burnSpirit = spiritInfoList[i];
				if(burnSpirit.exp > 0)
				{
					continue;
				}

				if(burnSpirit.grade > 1)
				{
					continue;
				}

				UseSpiritInfoGIDList.Add(burnSpirit.gid);
			}
			// Rows are only redrawn, not re-sorted, so the scroll position is kept.
			UpdateSpiritDesc();
			UpdateBotButton();
			SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			SpiritWarpcontent.UpdateChildren();
		
			
			break;
		}
	}
	
	/// <summary>
	/// replaceType is 0 from EQUIP, 1 from a confirmed CAHNGE and 2 from the exchange button. The
	/// acknowledgement echoes it back to choose its handling.
	/// </summary>
	void SpiritEquipReq(int replaceType)
	{
		EFSpiritEquip.Req spiritEquipReq = new EFSpiritEquip.Req();
		spiritEquipReq.charGrp		= charInfo.charGrp;
		spiritEquipReq.spiritGid	= selectSpiritInfo.gid;
		spiritEquipReq.replaceType	= replaceType;
		spiritEquipReq.SetCallBack(SpiritEquipAckCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, spiritEquipReq);
	}
	
	/// <summary>
	/// Stores the newly equipped spirit for the character. For type 2 it also re-adds the
	/// unequipped spirit, then removes delSpiritGid, stores the assets and closes the panel, unlike
	/// the reforge and evolve callbacks, which keep it open.
	/// </summary>
	void SpiritEquipAckCallback(string data)
	{
		EFSpiritEquip.Ack													spiritEquipAck = NJson.Decode<EFSpiritEquip.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetCharacterSpirit(charInfo.charGrp, spiritEquipAck.equipSpirit);
		switch(spiritEquipAck.replaceType)
		{
		case 1:
			break;
		
		case 2:
			Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritEquipAck.offEquipSpirit);	// 교체되어 해제되는 영물 인벤토리에 추가			
			break;
		}
		Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(spiritEquipAck.delSpiritGid);

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(spiritEquipAck.asset);
		
		CloseClick();
	}

	/// <summary>
	/// CAHNGE shows currency type 2, and every other known mode shows type 1. An unknown mode hides
	/// the group but still fills it with type 1.
	/// </summary>
	void UpdateAssetGroup()
	{
		AssetGroup.SetActive(false);

		int currencyType = 1;
		switch(spiritAdminType)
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
		case Type.EVOLUTION:
		case Type.EVOLUTION_INVEN:
			AssetGroup.SetActive(true);
			currencyType = 1;
			break;
		}

		Singleton<GameManager>.instance.UIManager.SetIcon(AssetIcon, Util.GetCurrencyIconSpriteName(currencyType, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
		// The "###,##0" format groups thousands, so 1234567 shows as "1,234,567" and zero shows as
		// "0".
		AssetCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetCurrency(currencyType).ToString("###,##0");
		// The click handler is rebound on every refresh and captures this call's currencyType, so
		// the shop opens for the currency currently shown.
		UIEventListener.Get(AssetPlusButton).onClick = (go) => 
		{
			Util.ShowCurrencyShop(currencyType);
		};
	}

	void UpdateAccInfo()
	{
		UpdateAssetGroup();
	}

	/// <summary>
	/// Opens the inventory panel on top of this one with its own relay data.
	/// </summary>
	void SelectInvenSpiritButton(GameObject go)
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL , 2));
	}

	/// <summary>
	/// The escape key closes this panel the same way the close button does.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape ();
		CloseClick();
	}
}
