/*
 * Drives the VIP detail panel for one grade at a time: `Set(grade)` fills the header, price
 * labels, buy button, box contents, the points gauge and the grade description, then wires the
 * prev/next buttons to call `Set` again with a neighbouring grade. The player's own VIP data sets
 * the header label and the gauge, while the chosen grade sets the goods name, prices, rewards and
 * button state. `SetUIReset` must run first on each redraw because earlier branches hide or dim
 * shared widgets. A purchase sends `nowGrade` to the game server and the reply redraws the same
 * grade.
 */
using UnityEngine;

public class VipInfoPanel : BasePanel
{
	/// <summary>
	/// Holds the single header `VipItem`; `Set` clears it and spawns a fresh one for the chosen
	/// grade on every redraw.
	/// </summary>
	public GameObject vipItemRoot;                  // 헤더에 vipItem 넣을녀석
    public GameObject vipItemObj;

    public UILabel vipGradeLabel;                   // "VIP 10"
    public UILabel vipPointLabel;                   // "1500 / 6000"
    public UISlider vipPointSlider;                 // 멀리지 게이지 바(슬라이더)
    public UILabel vipDescLabel;                    // "설명"

    public GameObject ShopButton;                   // 상점으로 이동

    public UIScrollView scroll; 					// 공용 스크롤뷰
    public UILabel scrollLabel;						// 공용 스크롤뷰 라벨

    public GameObject prevButton;
    public GameObject nextButton;

    public UILabel goodsNameLabel;
    public UILabel priceLabel;
    public UILabel priceLabelNumb;	// vip memo2
    public UILabel salePriceLabel;
    public UILabel salePriceLabelNumb;	// vip memo3

    public UILabel notAbleToBuy;

    public GameObject sellButton;					// 구매버튼
    public UILabel sellLabel;						// 버튼 라벨
    public UISprite sellBackGround;					// 버튼 배경
    public UISprite sellSerifSprite;				// 아이콘 배경
    public UISprite sellSerifSprite2;				// 아이콘 아이콘

    public UIScrollView vipBoxScrollView;
    public UIGrid vipBoxItemRoot;
    public GameObject vipBoxItemPrefabs;

    public UILabel titleLabel;

    /// <summary>
    /// The grade being viewed, which can differ from the player's own grade; `OneBuyClick` sends it
    /// and the purchase reply redraws it.
    /// </summary>
    [HideInInspector]
    public int nowGrade;

    /// <summary>
    /// Written by `SetSellButton` and read by `SetItemsInBox`, so the buy-button state must be
    /// settled before the box items are spawned.
    /// </summary>
    [HideInInspector]
    public bool isAreadyBuy;
    [HideInInspector]
    public bool isAbleBuyAccLimit;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // The shop button only opens the mileage help popup; it does not change this panel's
        // state.
        UIEventListener.Get(ShopButton).onClick = (go) =>
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MILEAGE_HELP_POPUP_PANEL);
        };

    }

    public override void OnEscape()
    {
        CloseClick();
    }

    /// <summary>
    /// Restores every widget that `Set`'s branches may hide, dim or recolour, because the same
    /// panel is redrawn in place when paging between grades.
    /// </summary>
    public void SetUIReset(int grade)
    {
        nowGrade = grade;

        sellButton.transform.parent.gameObject.SetActive(true);

        sellButton.SetActive(true);
        sellBackGround.gameObject.SetActive(true);
        sellSerifSprite.gameObject.SetActive(true);

        priceLabel.transform.parent.gameObject.SetActive(true);
        salePriceLabel.transform.parent.gameObject.SetActive(true);
        notAbleToBuy.gameObject.SetActive(false);

        isAreadyBuy = false;

        sellLabel.GetComponent<UILabel>().color = Variable.GetColor(210, 227, 142);       //어두운 초록
        sellBackGround.GetComponent<UISprite>().color = Variable.GetColor(210, 227, 142); //어두운 초록
        sellSerifSprite.GetComponent<UISprite>().color = Variable.GetColor(216, 205, 154); //밝은 노랑
        sellSerifSprite2.GetComponent<UISprite>().color = Variable.GetColor(216, 205, 154); //밝은 노랑

        NewLableCheck(false);
    }

    /// <summary>
    /// VIP 상세 패널 정보
    /// </summary>
    public void Set(int grade)
    {
        // Resets first, so a grade that was dimmed or already bought does not leave its look on
        // the next grade shown.
        SetUIReset(grade);

        // `nowData` is the player's current grade, `nextData` is the grade directly above it (null
        // at the top of the table), and `choiceData` is the grade being viewed.
        RowDataContainer.VIP.DataSegment nowData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
        RowDataContainer.VIP.DataSegment nextData = TableManager.GetVIPByGrade(nowData.Grade + 1);
        RowDataContainer.VIP.DataSegment choiceData = TableManager.GetVIPByGrade(grade);

        // The header always shows the player's own grade name, whichever grade is being browsed.
        vipGradeLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode("VIP_UI_3"), nowData.VIP_Grade_Name );

        goodsNameLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_45"), choiceData.VIP_Grade_Name);
		//vip memo2
		SetGoodsPriceLabelAboutGrade(choiceData.Grade);

        // A grade above the player's own gets a disabled, half-transparent button. Grade 1 hides
        // the buy row and shows the not-purchasable text instead. Any other grade at or below the
        // player's own goes through the account-limit check in `SetSellButton`.
        if (grade > nowData.Grade)
        {
            sellButton.collider.enabled = false;
            sellLabel.text = TableManager.ParseUICode("VIP_UI_48");

            sellLabel.GetComponent<UILabel>().color = Variable.GetColor(210f, 227f, 142f, 0.5f); //어두운 초록
            sellBackGround.GetComponent<UISprite>().color = Variable.GetColor(210f, 227f, 142f, 0.5f); //어두운 초록
            sellSerifSprite.GetComponent<UISprite>().color = Variable.GetColor(216f, 205f, 154f, 0.5f); //밝은 노랑
            sellSerifSprite2.GetComponent<UISprite>().color = Variable.GetColor(216f, 205f, 154f, 0.5f); //밝은 노랑
        }
        else if(grade == 1 || choiceData.Grade == 1)
        {
            sellButton.transform.parent.gameObject.SetActive(false);
            notAbleToBuy.gameObject.SetActive(true);
            notAbleToBuy.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_50"));
        }
        else
        {
            SetSellButton(grade);
        }
//vip memo4
        Util.RemoveAllChild(vipBoxItemRoot.gameObject);
        // Runs after the buy-button branch so that `isAreadyBuy` is already known, which lets
        // bought boxes spawn greyed out.
        SetItemAboutGrade(choiceData.Grade);
        vipBoxItemRoot.Reposition();
        vipBoxScrollView.ResetPosition();

        // The header item is built at a 1.36 scale for the chosen grade, not the player's own.
        Util.RemoveAllChild(vipItemRoot);
        VipItem item = (NGUITools.AddChild(vipItemRoot, vipItemObj)).GetComponent<VipItem>();
        item.Set(choiceData.Grade, true, 1.36f);

        if (choiceData != null)
        {
            // 레벨업까지 남은 포인트
            int nowPoint = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
            // Example: the chosen grade needs 6000 and the player has 1500, so 4500 points remain
            // and are shown toward that grade. At zero or below, the chosen grade has been reached
            // and the text switches to the next grade.
            int pointLeft = choiceData.Acc_Exp - nowPoint;

            if(pointLeft > 0)
            {
                vipDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_38"), pointLeft.ToString(), choiceData.VIP_Grade_Name);
            }
            else
            {
				// With no grade above the player's own, the top-grade text is shown instead of a
				// remaining-points count.
				if(nextData == null)
				{
					vipDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_42"), choiceData.VIP_Grade_Name);
				}
				else
				{
					vipDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_38"), (nextData.Acc_Exp-nowPoint).ToString(), nextData.VIP_Grade_Name);
				}
            }
        }

        // Example: 1500 points toward a next threshold of 6000 shows "1,500 / 6,000" and a slider
        // value of 0.25. Once the threshold is met or passed, the label shows the threshold twice
        // and the slider is full.
        if (nextData != null)
        {
            int nowPoint = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
            int pointLeft = nextData.Acc_Exp - nowPoint;
            if (pointLeft > 0)
            {
                vipPointLabel.text = nowPoint.ToString("###,##0") + " / " + nextData.Acc_Exp.ToString("###,##0");
                vipPointSlider.value = ((float)nowPoint / (float)nextData.Acc_Exp);
            }
            else
            {
                vipPointLabel.text = nextData.Acc_Exp.ToString("###,##0") + " / " + nextData.Acc_Exp.ToString("###,##0");
                vipPointSlider.value = 1;
            }
        }
        else
        {
            // At the top grade, this overwrites the description set above and fills the gauge with
            // the player's own threshold.
            vipDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_43"));
            vipPointLabel.text = nowData.Acc_Exp.ToString("###,##0") + " / " + nowData.Acc_Exp.ToString("###,##0");
            vipPointSlider.value = 1;
        }

        // Both calls use the viewed grade, so the benefit text and the paging buttons follow
        // browsing, not the player's grade.
        SetScrollLabel(grade);          // vip Effective 어구 설정
        SetBotButton(grade);            // 바디 버튼 셋팅
    }
	
	//vip memo5
	private void SetGoodsPriceLabelAboutGrade(int grade)
	{
		//원가 가격 / 할인 가격 라벨 보여지는 텍스트
		priceLabel.text = TableManager.ParseUICode("VIP_UI_46");
		salePriceLabel.text = TableManager.ParseUICode("VIP_UI_47");
		//공통으로 Vip아이템 Category 고정값에 Sort = Grade로 가격을 가져온다.
		//게임데이터로 근거를 찾는 방법은 찾지못했다.
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory_Sorting((int)Variable.GOODS_TYPE.VIP, grade);

		// Without a VIP goods row for this grade, the number labels keep whatever text they
		// already held.
		if (goodsData == null)
			return;

		// The list-price label is filled from `Benefit_Description` and the sale-price label from
		// `Price_Min`.
		priceLabelNumb.text = goodsData.Benefit_Description.ToString();
		salePriceLabelNumb.text = goodsData.Price_Min.ToString();
	}

    private void SetItemAboutGrade(int grade)
    {
        // The goods row is found by the VIP category with its sort value equal to the grade. Its
        // ID then selects the box rows that list the rewards.
        RowDataContainer.Goods.DataSegment vipItemData = TableManager.GetGoodsByCategory_Sorting((int)Variable.GOODS_TYPE.VIP, grade);

        if (vipItemData == null)
            return;

        RowDataContainer.Box.DataSegment[] datas = TableManager.GetBoxByItemID(vipItemData.ID);

        if (datas == null)
            return;

        // Spawns one grid child per box row, carrying its type, count and value.
        for (int i = 0; i < datas.Length; i++)
        {
            SetItemsInBox(datas[i].Value, datas[i].Count, datas[i].Type);
        }
    }

    private void SetItemsInBox(long Value, int ItemCount, int ItemType)
    {
        // Children are added to the grid root; `Set` clears them beforehand and repositions the
        // grid afterwards.
        GameObject item = NGUITools.AddChild(vipBoxItemRoot.gameObject, vipBoxItemPrefabs);

        item.GetComponent<Common_Item>().SetVIPBoxListCurrency(ItemType, ItemCount, (int)Value);
        // The `Value` field is narrowed from long to int when it is handed to the item.
        item.transform.localScale = Vector2.one * 0.8f;

        // Rewards of a box that has already been bought are greyed out.
        if(isAreadyBuy)
        {
            item.GetComponent<Common_Item>().AllItemSpriteColorTurningGray();
        }

        UIEventListener.Get(item.gameObject).onPress = Common_Item.AssetInfoOnPress;
    }

    /// <summary>
    /// 구매버튼 셋업
    /// </summary>
    /// <param name="grade"></param>
    private void SetSellButton(int grade)
    {
        // Uses the same category-and-sort lookup as the price labels. If no row is found, the
        // button keeps the reset state with its collider unchanged.
        RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory_Sorting((int)Variable.GOODS_TYPE.VIP, grade);

        if (goodsData == null)
            return;

        // The goods' `Account_Limit` decides whether this account may still buy it, and the result
        // is kept in `isAbleBuyAccLimit`.
        isAbleBuyAccLimit = Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit);

        // When buyable, the price and currency are attached to the button with `OneBuyClick` as
        // its handler, and the "new" marker is added.
        if (isAbleBuyAccLimit)  // 계정 단위 제한이 없음
        {
            sellButton.collider.enabled = true;

            sellLabel.GetComponent<UILabel>().text = TableManager.ParseUICode("VIP_UI_48");     // 구매 버튼 라벨

            Util.RegistCurrencyButton(goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, sellButton, OneBuyClick, null);
            
            isAreadyBuy = false;

            NewLableCheck(true);
        }
        else
        {
            // When the account limit is used up, the button is disabled, its backgrounds and price
            // rows are hidden, and the box counts as already bought.
            sellButton.collider.enabled = false;

            sellBackGround.gameObject.SetActive(false);
            sellSerifSprite.gameObject.SetActive(false);

            sellLabel.GetComponent<UILabel>().color = Color.white;
            sellLabel.GetComponent<UILabel>().text = TableManager.ParseUICode("VIP_UI_49");     // 구매 버튼 라벨

            priceLabel.transform.parent.gameObject.SetActive(false);
            salePriceLabel.transform.parent.gameObject.SetActive(false);
            
            isAreadyBuy = true;
        }
    }

    /// <summary>
    /// VIP 구매
    /// </summary>
    /// <param name="go"></param>
    public void OneBuyClick(GameObject go)
    {
        // The request carries only the viewed grade; the server works out the goods from it.
        WELVAVEX.EFVipShopBuy.Req req = new WELVAVEX.EFVipShopBuy.Req();
        req.grade = nowGrade;

        req.SetCallBack(ShopBuyCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void ShopBuyCallBack(string data)
    {
        // The decoded reply is passed to the shared shop-buy handling first, so the redraw below
        // can see the updated purchase state.
        WELVAVEX.EFVipShopBuy.Ack responsAck = NJson.Decode<WELVAVEX.EFVipShopBuy.Ack>(data);
        Singleton<GameManager>.instance.NetworkManager.ShopBuyCallback(responsAck);

        // Redrawing runs `SetSellButton` again, which normally flips the button to the bought
        // state once the account limit is reached.
        Set(nowGrade);
    }

    private void SetScrollLabel(int grade)
    {
        // Reads `VIP_Advantage` for the viewed grade and scrolls the benefit list back to its top.
        RowDataContainer.VIP.DataSegment data = TableManager.GetVIPByGrade(grade);
        scrollLabel.text = TextInterpretor.LDStringParser.Format(data.VIP_Advantage);
        scroll.ResetPosition();
    }
    
    /// <summary>
    /// VIP 컨텐츠 바디 > 좌우 버튼 셋팅
    /// </summary>
    /// <param name="grade"></param>
    private void SetBotButton(int grade)
    {
        // Example: grade 1 shows no previous button, and the top grade in the table shows no next
        // button. Grade 3 pages to 2 and 4.
        bool prevButtonSetting = true;
        bool nextButtonSetting = true;

        // Grade 1 and the table's VIP 0 below it have no previous button.
        if (grade <= 1)     // vip1 라면
        {
            prevButtonSetting = false;
        }
        // The next button exists only if the table has a row for the grade above the one viewed.
        if (null == TableManager.GetVIPByGrade(grade + 1))   // vip + 1 vip 가 없을 때 next버튼을 false
        {
            nextButtonSetting = false;
        }

        prevButton.SetActive(true);
        nextButton.SetActive(true);

        if (prevButtonSetting)
        {
            prevButton.collider.enabled = true;
            prevButton.GetComponent<UIButton>().EnableColor(true);
            // Each lambda captures this call's `grade`, so handlers are reassigned on every `Set`
            // and always step one grade from the page on screen.
            UIEventListener.Get(prevButton).onClick = (go) =>
                {
                    Set(grade - 1);
                };
        }
        else
        {
            prevButton.collider.enabled = false;
            prevButton.GetComponent<UIButton>().EnableColor(false);
            UIEventListener.Get(prevButton).onClick = null;
            prevButton.SetActive(false);
        }

        if (nextButtonSetting)
        {
            nextButton.collider.enabled = true;
            nextButton.GetComponent<UIButton>().EnableColor(true);
            UIEventListener.Get(nextButton).onClick = (go) =>
                {
                    Set(grade + 1);
                };
        }
        else
        {
            nextButton.collider.enabled = false;
            nextButton.GetComponent<UIButton>().EnableColor(false);

            UIEventListener.Get(nextButton).onClick = null;
            nextButton.SetActive(false);
        }
    }

    /// <summary>
    /// `SetUIReset` always removes the "new" marker; only a buyable grade adds it back to the sell
    /// button at a 0.8 scale.
    /// </summary>
    private void NewLableCheck(bool isAbleToBuy)
    {
        if (isAbleToBuy)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(sellButton.gameObject, 0.8f, -97, 26);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(sellButton.gameObject);
        }
    }

}
