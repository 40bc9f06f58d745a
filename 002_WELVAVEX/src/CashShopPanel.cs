using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using TextInterpretor;
using System;

public class CashShopPanel : BasePanel
{
	public struct CASH_TAB_TYPE
	{
		public const int TYPE_DIA = 0;//다이아 / 코인
		public const int TYPE_SALE = 1;//패키지
		public const int TYPE_COSTUME = 2;//코스츔
	}

	public GameObject NPC;
	public GameObject NPCCollider;
	int CurrentTab;
	public UIGrid tapGrid;
	List<int> categoryGroupList = new List<int>();

	public UILabel shopGroupName;

	public GameObject vipItemRoot;
	public GameObject vipItemObj;
	public UISlider vipSlider;
	public UILabel vipPointLabel;
	public UILabel vipDescLabel;

	public GameObject CashShopItemObj;
	public GameObject SaleShopItemObj;
	public UIScrollView ItemListScrollView;
	public UIGrid ItemListGrid;

	public UIScrollView costumeScrollView;
	public UIGrid costumeGrid;
	public GameObject costumeShopItem;

	public GameObject vipButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

#if !UNITY_EDITOR && UNITY_ANDROID
		if (GameManager.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			Welmeza.LocalUser loacl_user = DradevoUser.Instance.LocalUser;

			if (loacl_user != null)
			{
				Debug.Log("==> InAppInit");
				Welmeza.Billing.DradevoInAppManager.StartSetup(loacl_user.userKey.ToString(), (InAppSuccess, InAppException) =>
				{
					Debug.Log("<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException);

					if (InAppSuccess == true)
					{
						GameManager.instance.IsInAppInitSucceed = true;
						Debug.Log("Success Start Billing Service");
						CheckRestoreItems();
					}
					else
					{
						if (InAppException != null)
						{
							Debug.Log("InAppException error :: code =" + InAppException.getErrorCode() + ", errorMessage =" + InAppException.getErrorMessage());
						}

						//실패처리
						GameManager.instance.IsInAppInitSucceed = false;

						if (GameManager.instance.CurMarketType == MARKET_TYPE.PlayStore)
							GameManager.instance.PopupManager.ShowMessageByCode("Shop_Unavailable");
						else if (GameManager.instance.CurMarketType == MARKET_TYPE.OpenMarket)
						{
							//권한 설정
							if (InAppException != null && InAppException.getErrorCode() == -3121)
							{
								GameManager.instance.PopupManager.ShowMessageByCode("Buy_Permission_Denied");
							}
							else
							{
								GameManager.instance.PopupManager.ShowMessageByCode("Shop_Unavailable_IOS");
							}
						}
					}
				});
			}
			else
			{
				Debug.LogError("DradevoUser.Instance.LocalUser is null!!");
			}
		}
#endif

		GameManager.instance.AppStateManager.GetAppStateBase().Notify("SetNormalShopGroup");

		NPC = GameManager.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetNormalShopNPC") as GameObject;
		UIEventListener.Get(NPCCollider).onClick = NPCClick;
		UIEventListener.Get(vipButton).onClick = ShowVipInfo;

		StartNpcAni();

		SetVipGroup();
		SetTabGroup();
		CurrentTab = (int)data.relayValue;
		SetTabInfo(CurrentTab);

		SelectTab(tapGrid.GetChildList()[CurrentTab].gameObject);

		GameManager.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_CASH_SHOP });

		EventListener.RegistEvent(BuyGoodsAccLimit);
		EventListener.RegistEvent(UpdateVipInfo);

		VIPPanelNewLabelCheck();
	}

	public override void Hide()
	{
		base.Hide();

		EventListener.RemoveEvent(BuyGoodsAccLimit);
		EventListener.RemoveEvent(UpdateVipInfo);
		GameManager.instance.UIManager.SetPagePanelData(UI_PANEL.CASH_SHOP_PANEL, CurrentTab);
	}

	void SetTabGroup()
	{
		for(int i = 0 ; i < tapGrid.GetChildList().Count ; ++i)
		{
			tapGrid.GetChildList()[i].gameObject.SetActive(false);
		}

		for(int i = 0 ; i < tapGrid.GetChildList().Count ; ++i)
		{
			UIEventListener.Get(tapGrid.GetChildList()[i].gameObject).onClick = SelectTab;
		}

		categoryGroupList.Clear();
		categoryGroupList.Add(CASH_TAB_TYPE.TYPE_DIA);
		categoryGroupList.Add(CASH_TAB_TYPE.TYPE_SALE);
		categoryGroupList.Add(CASH_TAB_TYPE.TYPE_COSTUME);

		for(int i = 0 ; i < categoryGroupList.Count; ++i)
        {
            tapGrid.GetChildList()[i].gameObject.SetActive(true);
            tapGrid.GetChildList()[i].gameObject.name = categoryGroupList[i].ToString();
            GameManager.instance.UIManager.SetIcon(tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>(), GetTabIconName(categoryGroupList[i]));
        }

        tapGrid.Reposition();

		////뉴라벨
		//// 세일상품 뉴 체크
		bool SaleShopNewChecker = false;
		List<RowDataContainer.InductionPayment.DataSegment> list = SaleShopPanel.GetCurInductionPaymentList();

		for (int i = 0; i < list.Count; ++i)
		{
			if (!SaleShopPanel.GetNewSaleShopList().Contains(list[i].Index))
			{
				SaleShopNewChecker = true;
			}
        }

		if (SaleShopNewChecker)
		{
			GameManager.instance.UIManager.AddNewObj(tapGrid.GetChildList()[1].gameObject, 1, 38, 25, 0);
		}

		if (CheckNewShopCostume(TableManager.GetCostumeShopList()))
		{
			GameManager.instance.UIManager.AddNewObj(tapGrid.GetChildList()[2].gameObject, 1, 38, 25, 0);
		}
	}

	string GetTabIconName(int tabType)
	{
		switch (tabType)
		{
			case CASH_TAB_TYPE.TYPE_DIA :
				return "icon_bosuk_gold";
			case CASH_TAB_TYPE.TYPE_SALE :
				return "icon_shopsale";
			case CASH_TAB_TYPE.TYPE_COSTUME:
				return "icon_cosshop";
		}

		return "";
	}

	public void SetTabInfo(int tabType)
	{
		Util.RemoveAllChild(ItemListGrid.gameObject);
		Util.RemoveAllChild(costumeGrid.gameObject);

		switch (tabType)
		{
			//재화 다이야
			case CASH_TAB_TYPE.TYPE_DIA:
				shopGroupName.text = TableManager.ParseUICode("Shop_Type_UI_02");

				var goodsLsit = new List<RowDataContainer.Goods.DataSegment>();
				goodsLsit.AddRange(TableManager.GetGoodsByShopGroupType(1));
				GameManager.instance.NetdataManager.InAppListReq(goodsLsit);

				var goodsByCategoryList = TableManager.GetGoodsByCategory(1);
				if (goodsByCategoryList != null)
                {
					foreach (var goodsData in goodsByCategoryList)
					{
						if (GameManager.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit) == true)
						{
							var sortIndex = TableManager.GetGoodsByCategory_Sorting(3, goodsData.Sorting);
							for(int i = 0; i < goodsLsit.Count; i++)
							{
								if(goodsLsit[i].Index == sortIndex.Index)
								{
									goodsLsit.RemoveAt(i);
									break;
								}									
							}							
						}
						else
						{
							for (int i = 0; i < goodsLsit.Count; i++)
							{
								if (goodsLsit[i].Index == goodsData.Index)
								{
									goodsLsit.RemoveAt(i);
									break;
								}									
							}							
						}
					}
				}

				SetGoodsDataListScroll(goodsLsit.ToArray());
				break;
			//인앱 패키지
			case CASH_TAB_TYPE.TYPE_SALE:
				shopGroupName.text = TableManager.ParseUICode("Shop_Type_UI_02");

				var goodsSLsit = new List<RowDataContainer.Goods.DataSegment>();
				goodsSLsit.AddRange(TableManager.GetGoodsByShopGroupType(38));
				GameManager.instance.NetdataManager.InAppListReq(goodsSLsit);

				var SaledataArray = GetCurInductionPaymentList();

				for(int i=0; i < SaledataArray.Count; ++i)
				{
					GameObject ShopItemGO = NGUITools.AddChild(ItemListGrid.gameObject, SaleShopItemObj);
					CashShopSaleItem shopItem = ShopItemGO.GetComponent<CashShopSaleItem>();

					shopItem.SetSaleShopItem(SaledataArray[i]);

					SetNewSaleShopList(SaledataArray[i].Index);
				}

				ItemListGrid.Reposition();
				ItemListScrollView.ResetPosition();
				break;
			case CASH_TAB_TYPE.TYPE_COSTUME:
				shopGroupName.text = TableManager.ParseUICode("CostumeShop_UI_01");

				var costumeDataArray = TableManager.GetCostumeShopList();
				
				for (int i = 0; i < costumeDataArray.Count; ++i)
				{
					if (costumeDataArray[i].Costume_sort == COSTUME_TYPE.NON_SHOP)
						continue;

					var item = NGUITools.AddChild(costumeGrid.gameObject, costumeShopItem).GetComponent<CostumeShopItem>();
					item.Set(costumeDataArray[i]);
					UIEventListener.Get(item.gameObject).onClick = SelectCostumeItem;
				}
				costumeGrid.Reposition();
				costumeScrollView.ResetPosition();

				SetShowCostumeList(costumeDataArray);
				break;
		}
	}

	public void SetNewSaleShopList(int index)
	{
		IntList ids = null;

		long accountUID = GameManager.instance.NetdataManager.GetAccountUID();

		ids = NJson.Decode<IntList>(PlayerPrefs.GetString(accountUID.ToString() + "NewSaleShop"));

		if (ids == null)
			ids = new IntList();

		if (!ids.list.Contains(index))
			ids.list.Add(index);

		string jsonData = NJson.Encode(ids);
		PlayerPrefs.SetString(GameManager.instance.NetdataManager.GetAccountUID().ToString() + "NewSaleShop", jsonData);
	}

	/// <summary>
	/// 인앱결제 샵 리스트
	/// </summary>
	/// <returns></returns>
	public static List<RowDataContainer.InductionPayment.DataSegment> GetCurInductionPaymentList()
	{
		List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();
		list.Clear();

		var dataArray = TableManager.GetInductionPaymentByCategoryType((int)InductionPaymentManager.INDUCTION_TYPE.INAPP);

		if (dataArray == null)
			return list;

		foreach (var data in dataArray)
		{
			DateTime BeginData = DateTime.Parse(data.BeginDate);
			DateTime EndData = DateTime.Parse(data.EndDate);
			int CurCharLv = GameManager.instance.NetdataManager.GetAccount().level;

			if (data.Start_Type == (int)InductionPaymentManager.START_TYPE.DATE_LEVEL)
			{
				if (CurCharLv < data.Start_Type_Value || CurCharLv > data.End_Type_Value)
					continue;
			}	

			if (BeginData < GameManager.instance.NetdataManager.GetLocalTime() && EndData > GameManager.instance.NetdataManager.GetLocalTime())
			{
				list.Add(data);
			}
		}

		return list;
	}

	void SetGoodsDataListScroll(RowDataContainer.Goods.DataSegment[] goodsDataArray)
	{
		List<RowDataContainer.Goods.DataSegment> goodsDataList = new List<RowDataContainer.Goods.DataSegment>();
		goodsDataList.AddRange(goodsDataArray);
		goodsDataList.Sort((x,y) => x.Sorting.CompareTo(y.Sorting));

		foreach (var goodsData in goodsDataList)
		{
			if (GameManager.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit) == false)
			{
				continue;
			}
				
			var goodsObj = NGUITools.AddChild(ItemListGrid.gameObject, CashShopItemObj);
			goodsObj.GetComponent<CashShopItem>().SetCashItem(goodsData);
			UIEventListener.Get(goodsObj).onClick = DiaItemObjClick;
		}

		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	void DiaItemObjClick(GameObject go)
	{
		var goodsData = go.GetComponent<CashShopItem>().goodsData;
		int currencyType = TableManager.GetShopCategoryByCategoryGroup(1/*CashShop*/)[0].Category_Type;
		if (goodsData != null)
		{
			var popup = GameManager.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL);
			popup.GetComponent<ShopPopupPanel>().SetGoodsData(goodsData, currencyType);
			NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)UI_SOUND_TYPE.POPUP_OPEN]);
		}
	}

	public void SetTab(int tabType)
	{
		SelectTab(tapGrid.GetChildList()[tabType].gameObject);
	}

	public void SelectTab(GameObject go)
	{
		for (int i = 0; i < tapGrid.GetChildList().Count; i++) 
		{
			tapGrid.GetChildList()[i].GetComponent<UIToggle>().Set(false);
		}
		go.GetComponent<UIToggle>().Set(true);

		int dic = tapGrid.GetChildList().FindIndex(x => x.gameObject == go);

		for(int i = 0 ; i < categoryGroupList.Count; ++i)
        {
            tapGrid.GetChildList()[i].transform.FindChild("BaseBackground").GetComponent<UIWidget>().depth = 149 - Mathf.Abs((dic-i) * 10);
            tapGrid.GetChildList()[i].transform.FindChild("Background").GetComponent<UIWidget>().depth = 150 - Mathf.Abs((dic-i) * 10);
            tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UIWidget>().depth = 151 - Mathf.Abs((dic-i) * 10);
            tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>().alpha = 0.6f;
        }
        go.transform.FindChild("Background").GetComponent<UIWidget>().depth = 160;
        go.transform.FindChild("Icon").GetComponent<UIWidget>().depth = 161;
        go.transform.FindChild("Icon").GetComponent<UISprite>().alpha = 1.0f;

		CurrentTab = int.Parse(go.name);
		SetTabInfo(int.Parse(go.name));
	}

	void ShowVipInfo(GameObject go)
	{
		var popup = GameManager.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL);
		popup.GetComponent<VipInfoPanel>().Set(GameManager.instance.NetdataManager.GetVIP().grade);
	}

	void SetVipGroup()
	{
		Util.RemoveAllChild(vipItemRoot);
		var vipItem = NGUITools.AddChild(vipItemRoot, vipItemObj).GetComponent<VipItem>();
		vipItem.Set(GameManager.instance.NetdataManager.GetVIP().grade);
		var vipData = GameManager.instance.NetdataManager.GetMyVipData();
		var nextVipData = TableManager.GetVIPByGrade(vipData.Grade + 1);
		if (nextVipData != null)
		{
			var vipPoint = GameManager.instance.NetdataManager.GetVIP().points;
			vipPointLabel.text = vipPoint.ToString("###,##0") + " / " + nextVipData.Acc_Exp.ToString("###,##0");
			vipSlider.value = (float)vipPoint / (float)nextVipData.Acc_Exp;
		}
		else
		{
			vipPointLabel.text = vipData.Acc_Exp.ToString("###,##0") + " / " + vipData.Acc_Exp.ToString("###,##0");
			vipSlider.value = 1.0f;
		}

		if(vipData != null)
		{
			int vipPoint = GameManager.instance.NetdataManager.GetVIP().points;
			int remainMsg = vipData.Acc_Exp - vipPoint;
            if (remainMsg > 0)
            {
                vipDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("VIP_UI_38", false), remainMsg.ToString(), vipData.VIP_Grade_Name);
            }
            else
            {
                if (nextVipData == null)
                {
                    vipDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("VIP_UI_42", false), vipData.VIP_Grade_Name);
                }
                else
                {
                    vipDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("VIP_UI_38", false), (nextVipData.Acc_Exp - vipPoint).ToString(), nextVipData.VIP_Grade_Name);
                }
            }
        }
	}

	void StartNpcAni()
	{
		NPC.GetComponent<Animator>().SetTrigger("Start");
	}

	void NPCClick(GameObject go)
	{
		NPC.GetComponent<Animator>().SetTrigger("IdleRandom");
	}

    void CheckRestoreItems()
    {
        Debug.Log("Do CheckRestoreItems");

        //ios에서 호출하면 결제 이력에 따른 정보(DradevoInAppInfo배열)가 반환된다. 
        //android에서 호출하면 소비성 아이템의 Payment Key만 반환된다. 

        // android 복원
        Welmeza.Billing.DradevoInAppManager.RestoreItems((List<string> paymentKeys, DradevoException exception) =>
        {
            if (paymentKeys != null)
            {
                Debug.Log("Rev CheckRestoreItems : " + paymentKeys.Count);

				if (paymentKeys.Count > 0)
				{
					foreach (string paymentKey in paymentKeys)
					{
						Debug.Log("restore payment key = " + paymentKey);
						if (paymentKey != string.Empty && paymentKey != "\"")
							GameManager.instance.NetworkManager.ReqIAPGainRewards(paymentKey);
					}
				}
            }
            else
            {
                Debug.Log("paymentKeys is null");
            }
        });
    }
	
	public void UpdateVipInfo()
	{
		SetVipGroup();
	}

	public void BuyGoodsAccLimit()
	{
		SelectTab(tapGrid.GetChildList()[CurrentTab].gameObject);
	}

	void VIPPanelNewLabelCheck()
	{
		var myVipData = GameManager.instance.NetdataManager.GetMyVipData();

		if (myVipData.Grade < VipItem.NECESSARY_VIP_LEVEL)//2
			return;

		RowDataContainer.Goods.DataSegment goodsData = null;

		for (int i = VipItem.NECESSARY_VIP_LEVEL; i < myVipData.Grade; i++)
		{
			goodsData = TableManager.GetGoodsByCategory_Sorting(CATEGORY_TYPE.VIP_SPECIAL_SHOP, i);
		
			if (goodsData != null && GameManager.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit))
			{
				GameManager.instance.UIManager.AddNewObj(vipButton.gameObject, 0.8f, -58, 23, 0);
				break;
			}
		}
	}

	void SelectCostumeItem(GameObject go)
	{
		var costume = go.transform.GetComponent<CostumeShopItem>().costume;

		LDCharacterProperty infoData;

		WELVAVEX.Character netChar = GameManager.instance.NetdataManager.GetCharacter(costume.Evolution_Group_Index);
		RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(costume.Evolution_Group_Index);
		if(netChar == null)
		{
			infoData = new LDCharacterProperty(costume.Evolution_Group_Index, charData.Start_Grade, LDUserCostume.BASE_COSTUME_ID);
		}
		else
		{
			infoData = new LDCharacterProperty(costume.Evolution_Group_Index, netChar.grade != 0 ? netChar.grade : charData.Start_Grade, netChar.costume.id);
		}
		
		CharacterListPanel.CurrentCharacterInfoList.Clear();
        CharacterListPanel.CurrentCharacterInfoList.Add(infoData);

		var popup = GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_PANEL, infoData, CharacterInfoPanel.TAB.COSTUME));
		popup.GetComponent<CharacterInfoPanel>().GetTabItem(CharacterInfoPanel.TAB.COSTUME).GetComponent<CharacterInfoTabCostume>().SelectListItem(costume.CostumeID);
    }

	void SetShowCostumeList(List<RowDataContainer.CharacterCostume.DataSegment> list) 
	{
		IntList ids = null;

		long accountUID = GameManager.instance.NetdataManager.GetAccountUID();

		ids = NJson.Decode<IntList>(PlayerPrefs.GetString(accountUID.ToString() + "ShowShopCostumeList"));

		if (ids == null)
			ids = new IntList();

		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Costume_sort == COSTUME_TYPE.NON_SHOP)
				continue;

			if (!ids.list.Contains(list[i].CostumeID))
				ids.list.Add(list[i].CostumeID);
		}

		string jsonData = NJson.Encode(ids);
		PlayerPrefs.SetString(GameManager.instance.NetdataManager.GetAccountUID().ToString() + "ShowShopCostumeList", jsonData);
	}

	public static bool CheckNewShopCostume(List<RowDataContainer.CharacterCostume.DataSegment> list)
	{
		long accountUID = GameManager.instance.NetdataManager.GetAccountUID();

		LongList ids = NJson.Decode<LongList>(PlayerPrefs.GetString(accountUID.ToString() + "ShowShopCostumeList"));

		if (ids == null)
			return true;

		foreach (var item in list)
		{
			if (item.Costume_sort == COSTUME_TYPE.NON_SHOP)
				continue;

			if (!ids.list.Contains(item.CostumeID))
				return true;
		}

		return false;
	}
}
