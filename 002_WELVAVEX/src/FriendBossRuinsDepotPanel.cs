/*
 * Depot screen for ruins boxes. It holds up to eight slots in a grid, sorted as blessed boxes,
 * then normal boxes, then empty slots, and offers "bless all" and "open all" actions. The grid's
 * children are the only record of slot state: the GetNormal/Bless/NotOpen queries scan them each
 * time, and the bless and open replies change their states. Callback_RefreshSlots redraws the
 * counts and rebinds both bottom buttons to match. It is registered with EventListener in Start
 * and removed in OnDestroy, and it also runs after every sort and every server reply. Bless prices
 * come from the two goods in category 31: index 1 is paid with currency 27 and index 0 with
 * currency 2.
 */
using UnityEngine;

public class FriendBossRuinsDepotPanel : BasePanel 
{
	// Left
	public UILabel	kTopRuinsCountLabel;
	public UILabel	kTopRuinsRefreshButtonLabel;
	public UILabel	kLeftTooltipLabel;
	public UILabel	kLeftRewardTitleLabel;

	// Bottom
	public UILabel	kBottomDescLabel_Top;
	public UILabel	kBottomDescLabel_Bottom;
	public UILabel	kBottomBlessAllButtonLabel;
	public UILabel	kBottomOpenAllButtonLabel;
	
	public UIButton	kBottomBlessAllButton;
	public UIButton	kBottomOpenAllButton;
	
	public UIScrollView kRuinsPackageScrollView;
	public UIGrid		kRuinsGrid;
	
	public GameObject[]	arrPrevItemRoots;
	public GameObject	kpfCommonItem;
	public GameObject	kpfRuinsPackageListItem;

	/// <summary>
	/// Hard cap on grid children. AddRuinsListItem stops adding at this count, and the number of
	/// empty slots is worked out from it.
	/// </summary>
	private int			iMaxPackageSlotCount	= 8;

	public FriendBossRuinsDepotPanel()
	{
	}
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		// Each label's prefab text is treated as a UI code and replaced with its resolved string.
		kLeftTooltipLabel.text			= TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kLeftTooltipLabel.text, false));
		kLeftRewardTitleLabel.text		= TableManager.ParseUICode(kLeftRewardTitleLabel.text, true);
		
		kBottomDescLabel_Top.text		= TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kBottomDescLabel_Top.text, false));
		kBottomDescLabel_Bottom.text	= TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kBottomDescLabel_Bottom.text, false));
		
		kTopRuinsRefreshButtonLabel.text= TableManager.ParseUICode(kTopRuinsRefreshButtonLabel.text, true);
		kBottomBlessAllButtonLabel.text	= TableManager.ParseUICode(kBottomBlessAllButtonLabel.text, true);
		kBottomOpenAllButtonLabel.text	= TableManager.ParseUICode(kBottomOpenAllButtonLabel.text, true);

		SetPreviewRewardItem();
		
		// 모든 유적상자 슬롯 정렬 (보존 -> 일반 -> 빈칸) 이후 슬롯 갱신
		Callback_AlignRuinsSlots();
	}
	
	public override void Start()
	{
		base.Start();
		// Paired with RemoveEvent in OnDestroy, so the handler is not called on a destroyed panel.
		EventListener.RegistEvent(Callback_RefreshSlots);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		EventListener.RemoveEvent(Callback_RefreshSlots);
	}

	public void Callback_RefreshSlots()
	{
		RefreshLeftRuinsCount();
		RefreshCurrencyCountToMostBlessButton();

		// Once no unopened boxes remain, the same button changes to re-sorting the slots instead
		// of opening.
		if( GetNotOpenStateItems().Length > 0 )
		{
			kBottomOpenAllButtonLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_26", true);
			UIEventListener.Get(kBottomOpenAllButton.gameObject).onClick = 
				Callback_OpenMostRuins;
		}
		else
		{
			kBottomOpenAllButtonLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_17", true);
			UIEventListener.Get(kBottomOpenAllButton.gameObject).onClick = 
				Callback_AlignRuinsSlotsClick;
		}
	}

	public void AddRuinsListItem(
		FriendBossRuinsPackageListItem.PackageStatus	enStatus,
		int												iCount)
	{
		// Goods index 1 is the bless price payable in currency 27. With fewer than two goods rows,
		// nothing is added, not even empty slots.
		RowDataContainer.Goods.DataSegment[] arrCategoryGoods	= TableManager.GetGoodsByCategory(31);

		if (arrCategoryGoods == null || arrCategoryGoods.Length < 2)
			return;

		// Only Normal slots use these values. Slot i (counted within this call) is marked Crystal
		// while the held amount covers i+1 unit prices. For example, with 250 held and a price of
		// 100, the first two normal slots get Crystal and the rest get Diamond.
		int iUnitPrice		= Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(arrCategoryGoods[1]);
		// iHeldAmount is the player's holding of the material currency, compared against
		// a running cost below.
		int iHeldAmount		= Singleton<GameManager>.instance.NetdataManager.GetCurrency(arrCategoryGoods[1].Currency, 0);

		// iCount 개만큼 슬롯을 추가시킴
		for (int i=0; kRuinsGrid.GetChildList().Count < iMaxPackageSlotCount && i < iCount; i++)
		{
			GameObject	kGameObject	= NGUITools.AddChild(kRuinsGrid.gameObject, kpfRuinsPackageListItem);
			if(kGameObject != null)
			{
				FriendBossRuinsPackageListItem	kRuinsPackageListItem = kGameObject.GetComponent<FriendBossRuinsPackageListItem>();
				if(kRuinsPackageListItem != null)
				{
					kRuinsPackageListItem.InitPropertys(enStatus);

					if (enStatus == FriendBossRuinsPackageListItem.PackageStatus.Status_Normal)
					{
						kRuinsPackageListItem.SetBlessCurrencyType(
							iHeldAmount < (iUnitPrice * (i + 1)) ? 
							FriendBossRuinsPackageListItem.BlessType.Type_Diamond :
							FriendBossRuinsPackageListItem.BlessType.Type_Crystal
						);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the preview roots with one Common_Item per reward. The reward index comes from the
	/// FRIEND_DUNGEON_REWARD_DISPLAY value. Extra rewards beyond the number of roots are not shown.
	/// </summary>
	public void	SetPreviewRewardItem()
	{
		if (TableManager.GetFixCByParameter("FRIEND_DUNGEON_REWARD_DISPLAY") == null)
			return;
		
		int	iIndex;
		for (iIndex = 0; arrPrevItemRoots != null && iIndex < arrPrevItemRoots.Length; iIndex++)
		{
			Util.RemoveAllChild(arrPrevItemRoots[iIndex], false);
		}

		RowDataContainer.Reward.DataSegment[] arrRewards	= TableManager.GetRewardByRewardIndex((int)TableManager.GetFixCByParameter("FRIEND_DUNGEON_REWARD_DISPLAY").Value);
		// arrPrevItemRoots is tested for null only in the clearing loop above; this loop
		// dereferences its Length directly.
		for (int i=0; arrRewards != null && i < arrRewards.Length && i < arrPrevItemRoots.Length; i++)
		{
			GameObject	kGameObject	= NGUITools.AddChild(arrPrevItemRoots[i], kpfCommonItem);
			Common_Item	kItem		= kGameObject.GetComponent<Common_Item>();

			if(kItem != null)
			{
				kItem.SetCurrency(arrRewards[i].Type, 0, arrRewards[i].Value);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the whole grid. Each AddRuinsListItem call stops once the grid holds the cap, so
	/// earlier groups take priority. With 5 blessed boxes and 6 normal boxes, you get 5 blessed
	/// slots, 3 normal slots and 0 empty slots.
	/// </summary>
	public void Callback_AlignRuinsSlots()
	{
		// 기존 슬롯 제거
		Util.RemoveAllChild(kRuinsGrid.gameObject, false);
		
		// 보존된 유적 출력
		AddRuinsListItem(
			FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed,
			Singleton<GameManager>.instance.NetdataManager.GetCurrency(26, 0));
		
		// 미보존 유적 출력
		AddRuinsListItem(
			FriendBossRuinsPackageListItem.PackageStatus.Status_Normal,
			Singleton<GameManager>.instance.NetdataManager.GetCurrency(25, 0));
		
		// 빈칸 출력
		AddRuinsListItem(
			FriendBossRuinsPackageListItem.PackageStatus.Status_Empty, 
			iMaxPackageSlotCount - kRuinsGrid.GetChildList().Count);
		
		// 스크롤뷰 상단위치 리셋, 그리드 재정렬, 슬롯 갱신
		kRuinsPackageScrollView.ResetPosition();
		kRuinsGrid.Reposition();
		// Must come last so the buttons and counts reflect the rebuilt grid.
		Callback_RefreshSlots();
	}

	void Callback_AlignRuinsSlotsClick(GameObject go)
	{
		Callback_AlignRuinsSlots();
	}

	// 좌상단 유적보유량 갱신
	public void	RefreshLeftRuinsCount()
	{
		// Shows the held count as the sum of currencies 26 and 25 (the two counts used for blessed
		// and normal slots), against the RELIC_LIMIT value.
		kTopRuinsCountLabel.text = TextInterpretor.LDStringParser.Format(
			TableManager.ParseUICode("Friend_Dungeon_UI_18", false),
			(Singleton<GameManager>.instance.NetdataManager.GetCurrency(26, 0) + 
			 Singleton<GameManager>.instance.NetdataManager.GetCurrency(25, 0)).ToString(),
			System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value).ToString());
	}
	
	// 하단 전체축복 버튼 보유재화량 갱신
	public void RefreshCurrencyCountToMostBlessButton()
	{
		// If the goods table is short, the button is left exactly as it was.
		RowDataContainer.Goods.DataSegment[] arrCategoryGoods	= TableManager.GetGoodsByCategory(31);
		
		if (arrCategoryGoods == null || arrCategoryGoods.Length < 2)
			return;

		// The button is clickable only while at least one Normal slot exists.
		Util.SetButtonStatus(kBottomBlessAllButton, (GetNormalStateItems().Length > 0), true);
		
		// 보유재화에 따라, 우측 버튼에 가격정보를 출력
		kBottomBlessAllButton.transform.FindChild("LeftCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("LeftCount").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("RightCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("RightCount").gameObject.SetActive(false);
		// There are three pricing cases. If currency 27 covers every normal box, the whole bless
		// is paid with it. If it cannot cover even one box, the whole bless is paid with currency
		// 2. Otherwise the cost is split between the two.
		if (GetNormalStateItems().Length > 0)
		{
			int	iTotalCurrency	= Singleton<GameManager>.instance.NetdataManager.GetCurrency(27, 0);
			
			// 보유재화가 수량 * 단가보다 높을경우
			if (GetNormalStateItems().Length * CalcBlessCurrencyPrice(1) <= iTotalCurrency)
			{
				kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);
				
				UISprite	kCenterCurrencyImage	= kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
				UILabel		kCenterCurrencyLabel	= kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();
				
				Singleton<GameManager>.instance.UIManager.SetIcon(
					kCenterCurrencyImage,
					Util.GetCurrencyIconSpriteName(27, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
				
				kCenterCurrencyLabel.text = (GetNormalStateItems().Length * CalcBlessCurrencyPrice(1)).ToString();

				UIEventListener.Get(kBottomBlessAllButton.gameObject).onClick = Callback_BlessMostRuins;
			}

			// 보유재화가 단가보다 낮을경우
			else if (iTotalCurrency < 
				CalcBlessCurrencyPrice(1))
			{
				// The currency-2 price (goods index 0) is multiplied by the number of normal
				// boxes.
				int	iIceboxPriceStack	= GetNormalStateItems().Length * CalcBlessCurrencyPrice(0);

				kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);
				
				UISprite	kCenterCurrencyImage	= kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
				UILabel		kCenterCurrencyLabel	= kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();
				
				Singleton<GameManager>.instance.UIManager.SetIcon(
					kCenterCurrencyImage,
					Util.GetCurrencyIconSpriteName(2, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
				
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(
					kCenterCurrencyLabel,
					(int)ITEM_TYPE.CURRENCY,
					iIceboxPriceStack,
					0);
				
				// In the currency-2 cases, the click handler is registered through
				// RegistCurrencyButton together with the currency-2 amount. The currency-27-only
				// case assigns onClick directly.
				Util.RegistCurrencyButton(
					2, 
					iIceboxPriceStack,
					0,
					kBottomBlessAllButton.gameObject,
					Callback_BlessMostRuins);
			}
			// 보유량 선에서 재화재료 최대로 사용
			else
			{
				// Integer division takes as many boxes as currency 27 fully covers. With 5 normal
				// boxes, a price of 100 and 250 held, 2 boxes cost 200 in currency 27 and 3 boxes
				// cost 3 times the index-0 price in currency 2.
				int iBlessCurrencyCount		= iTotalCurrency / CalcBlessCurrencyPrice(1);
				int iBlessIceBoxCount		= GetNormalStateItems().Length - iBlessCurrencyCount;
				
				int	iCurrencyPriceStack		= iBlessCurrencyCount * CalcBlessCurrencyPrice(1);
				int	iIceboxPriceStack		= iBlessIceBoxCount * CalcBlessCurrencyPrice(0);
				
				kBottomBlessAllButton.transform.FindChild("LeftCurrency").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("LeftCount").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("RightCurrency").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("RightCount").gameObject.SetActive(true);
				
				UISprite	kLeftCurrencyImage		= kBottomBlessAllButton.transform.FindChild("LeftCurrency").GetComponent<UISprite>();
				UILabel		kLeftCurrencyLabel		= kBottomBlessAllButton.transform.FindChild("LeftCount").GetComponent<UILabel>();
				UISprite	kRightCurrencyImage		= kBottomBlessAllButton.transform.FindChild("RightCurrency").GetComponent<UISprite>();
				UILabel		kRightCurrencyLabel		= kBottomBlessAllButton.transform.FindChild("RightCount").GetComponent<UILabel>();
				
				Singleton<GameManager>.instance.UIManager.SetIcon(
					kLeftCurrencyImage,
					Util.GetCurrencyIconSpriteName(27, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
				
				kLeftCurrencyLabel.text = iCurrencyPriceStack.ToString();
				
				Singleton<GameManager>.instance.UIManager.SetIcon(
					kRightCurrencyImage,
					Util.GetCurrencyIconSpriteName(2, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
				
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(
					kRightCurrencyLabel,
					(int)ITEM_TYPE.CURRENCY,
					iIceboxPriceStack,
					0);
				
				Util.RegistCurrencyButton(2, iIceboxPriceStack,	0,
					kBottomBlessAllButton.gameObject,
					Callback_BlessMostRuins);
			}
		}
		else
		{
			// With no normal boxes, the centre shows a zero cost in currency 27.
			kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
			kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);
			
			UISprite	kCenterCurrencyImage	= kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
			UILabel		kCenterCurrencyLabel	= kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();
			
			Singleton<GameManager>.instance.UIManager.SetIcon(
				kCenterCurrencyImage,
				Util.GetCurrencyIconSpriteName(27, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
			
			kCenterCurrencyLabel.text = "0";
		}
	}
	
	// 유적 보존 재화 단가 계산
	public static int	CalcBlessCurrencyPrice(int iBlessGoodsType)
	{
		RowDataContainer.Goods.DataSegment[] arrCategoryGoods	= TableManager.GetGoodsByCategory(31);

		if (arrCategoryGoods == null || arrCategoryGoods.Length < 2)
			return -1;
		
		return Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(arrCategoryGoods[iBlessGoodsType]);
	}

	// 전체유적 개봉
	public void Callback_OpenMostRuins(GameObject go)
	{
		if (GetNotOpenStateItems().Length > 0)
		{
			WELVAVEX.EFRelicOpen.Req	kEFRelicOpen	= new WELVAVEX.EFRelicOpen.Req();
			
			if(kEFRelicOpen != null)
			{
				// Uses the plain-ruins currency type when no blessed boxes exist, and the blessed
				// type otherwise. The count covers every unopened box, blessed and normal alike.
				kEFRelicOpen.currency	= (GetBlessStateItems().Length <= 0) ? 
					(int)ITEM_TYPE.ENCHANT_RUINS : (int)ITEM_TYPE.ENCHANT_RUINS_BLESS;

				kEFRelicOpen.count		= GetNotOpenStateItems().Length;
				kEFRelicOpen.SetCallBack(Callback_RecvOpenMostRuins);
				
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kEFRelicOpen);
			}
		}
	}
	
	public void Callback_RecvOpenMostRuins(string strRecvData)
	{
		WELVAVEX.EFRelicOpen.Ack	kEFRelicOpen	= NJson.Decode<WELVAVEX.EFRelicOpen.Ack>(strRecvData);
		
		// 개봉 결과수신
		if (kEFRelicOpen != null && kEFRelicOpen.relic.Count > 0 && kEFRelicOpen.rewards.Count > 0 && GetNotOpenStateItems().Length > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UI_SOUND.FRIEND_DUNGEON_RUINS_BULK_OPEN]);

			// Updated asset totals are stored before the slots change, so the refresh at the end
			// reads the new counts.
			foreach (WELVAVEX.Asset kAssert in kEFRelicOpen.relic.ToArray())
				Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(kAssert, true);
			
			FriendBossRuinsPackageListItem[]	arrNotOpenStateItems = GetNotOpenStateItems();
			if (arrNotOpenStateItems != null)
			{
				// 먼저 보존된 유적부터 개봉
				FriendBossRuinsPackageListItem[]	arrBlessStateItems = GetBlessStateItems();
				// Rewards are consumed in order: blessed slots take the first entries.
				for (int i=0; i < arrBlessStateItems.Length; i++)
				{
					FriendBossRuinsPackageListItem	kItem	= arrBlessStateItems[i];
					if(kItem == null)
						continue;
					
					kItem.Process_OpenRuinsBox(null, kEFRelicOpen.rewards[i]);
				}

				// 미보존 유적 상자 개봉
				arrNotOpenStateItems = GetNotOpenStateItems();
				for (int i=0; i < arrNotOpenStateItems.Length; i++)
				{
					FriendBossRuinsPackageListItem	kItem	= arrNotOpenStateItems[i];
					if(kItem == null)
						continue;
					
					kItem.Process_OpenRuinsBox(null, kEFRelicOpen.rewards[i + arrBlessStateItems.Length]);
				}

				// 슬롯 갱신
				Callback_RefreshSlots();
			}
		}
	}
	
	// 일반 유적상자 검색 후 반환
	public FriendBossRuinsPackageListItem[]	GetNormalStateItems()
	{
		// Scans the grid children in grid order and keeps those in the Normal state. It returns an
		// empty array, not null, when none match.
		System.Collections.Generic.List<FriendBossRuinsPackageListItem>	ltPackages = new System.Collections.Generic.List<FriendBossRuinsPackageListItem>();
		
		System.Collections.Generic.List<Transform>	ltChildren = kRuinsGrid.GetChildList();
		foreach (Transform kTransform in ltChildren.ToArray())
		{
			if(kTransform == null)
				continue;
			
			FriendBossRuinsPackageListItem	kRuinsItem	= kTransform.GetComponent<FriendBossRuinsPackageListItem>();
			if(kRuinsItem == null || kRuinsItem.GetCurrentState() != FriendBossRuinsPackageListItem.PackageStatus.Status_Normal)
				continue;
			
			ltPackages.Add(kRuinsItem);
		}
		
		return ltPackages.ToArray();
	}
	
	// 보존된 유적상자 검색 후 반환
	public FriendBossRuinsPackageListItem[]	GetBlessStateItems()
	{
		System.Collections.Generic.List<FriendBossRuinsPackageListItem>	ltPackages = new System.Collections.Generic.List<FriendBossRuinsPackageListItem>();
		
		System.Collections.Generic.List<Transform>	ltChildren = kRuinsGrid.GetChildList();
		foreach (Transform kTransform in ltChildren.ToArray())
		{
			if(kTransform == null)
				continue;
			
			FriendBossRuinsPackageListItem	kRuinsItem	= kTransform.GetComponent<FriendBossRuinsPackageListItem>();
			if(kRuinsItem == null || kRuinsItem.GetCurrentState() != FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed)
				continue;
			
			ltPackages.Add(kRuinsItem);
		}
		
		return ltPackages.ToArray();
	}
	
	// 미개봉 유적상자 검색 후 반환
	public FriendBossRuinsPackageListItem[]	GetNotOpenStateItems()
	{
		// "Unopened" means the Normal or Blessed state. Empty and other states are excluded.
		System.Collections.Generic.List<FriendBossRuinsPackageListItem>	ltPackages = new System.Collections.Generic.List<FriendBossRuinsPackageListItem>();
		
		System.Collections.Generic.List<Transform>	ltChildren = kRuinsGrid.GetChildList();
		foreach (Transform kTransform in ltChildren.ToArray())
		{
			if(kTransform == null)
				continue;
			
			FriendBossRuinsPackageListItem	kRuinsItem	= kTransform.GetComponent<FriendBossRuinsPackageListItem>();
			if(kRuinsItem != null && 
				(kRuinsItem.GetCurrentState() == FriendBossRuinsPackageListItem.PackageStatus.Status_Normal ||
				kRuinsItem.GetCurrentState() == FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed))
			{
				ltPackages.Add(kRuinsItem);
			}
		}
		
		return ltPackages.ToArray();
	}
	
	/// <summary>
	/// Uses the same three-way split as RefreshCurrencyCountToMostBlessButton. Type 2 is sent where
	/// that method shows a currency-27 cost, and type 1 where it shows a currency-2 cost.
	/// </summary>
	public void	Callback_BlessMostRuins(GameObject go)
	{
		WELVAVEX.EFRelicBless.Req	kEFRelicBless	= new WELVAVEX.EFRelicBless.Req();
		
		if (GetNormalStateItems().Length > 0)
		{
			int	iTotalCurrency = Singleton<GameManager>.instance.NetdataManager.GetCurrency(27, 0);
			
			// 보유재화 >= 수량 * 단가
			if (GetNormalStateItems().Length * CalcBlessCurrencyPrice(1) <= iTotalCurrency)
			{
				if(kEFRelicBless != null)
				{
					kEFRelicBless.count = GetNormalStateItems().Length;
					kEFRelicBless.type	= 2;
					kEFRelicBless.SetCallBack(Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kEFRelicBless);
				}
			}
			// 보유재화 < 단가
			else if (iTotalCurrency < CalcBlessCurrencyPrice(1))
			{
				if(kEFRelicBless != null)
				{
					kEFRelicBless.count = GetNormalStateItems().Length;
					kEFRelicBless.type	= 1;
					kEFRelicBless.SetCallBack(Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kEFRelicBless);
				}
			}
			// 보유재화로 부분 유적보존
			else
			{
				// In the split case, two requests are sent one after the other. The first covers
				// the boxes currency 27 pays for, and the second covers the rest. Both use the
				// same reply handler, so each reply is processed on its own.
				int	iCurrencyBlessedCount	= iTotalCurrency / CalcBlessCurrencyPrice(1);
				int	iIceboxBlessedCount		= GetNormalStateItems().Length - iCurrencyBlessedCount;
				
				// 일단 보유 재화량만큼 유적보존
				if(kEFRelicBless != null)
				{
					kEFRelicBless.count	= iCurrencyBlessedCount;
					kEFRelicBless.type	= 2;
					kEFRelicBless.SetCallBack(Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kEFRelicBless);

					// 이후 얼음상자로 유적보존
					WELVAVEX.EFRelicBless.Req	kEFIceboxBless	= new WELVAVEX.EFRelicBless.Req();
					kEFIceboxBless.count = iIceboxBlessedCount;
					kEFIceboxBless.type	= 1;
					kEFIceboxBless.SetCallBack(Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kEFIceboxBless);
				}
				
			}
		}
	}

	public void	Callback_RecvBlessMostRuins(string strRecvData)
	{
		// The reply is applied only if it has costs and at least one relic.
		WELVAVEX.EFRelicBless.Ack	kEFRelicBless	= NJson.Decode<WELVAVEX.EFRelicBless.Ack>(strRecvData);
		
		// 보존 결과수신
		if(	kEFRelicBless != null && 
			kEFRelicBless.costs != null &&
			kEFRelicBless.relic.Count > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UI_SOUND.FRIEND_DUNGEON_RUINS_SELECTED_BLESS]);

			// Costs are stored first, then the relic totals, so the refresh at the end reads the
			// updated currencies.
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(kEFRelicBless.costs);

			foreach (WELVAVEX.Asset kAssert in kEFRelicBless.relic.ToArray())
				Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(kAssert, true);

			// Every slot still in the Normal state when a reply arrives is switched to Blessed.
			FriendBossRuinsPackageListItem[]	arrItems = GetNormalStateItems();
			if (arrItems != null)
			{
				foreach (FriendBossRuinsPackageListItem kItem in arrItems)
				{
					kItem.SetChangeState(FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed);
				}

				Callback_RefreshSlots();
			}
		}
	}
}
