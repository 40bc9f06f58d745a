/*
 * Shows the outcome of a lucky-box purchase as a row of face-down LuckyBoxResultItem cards. Init
 * counts the rewards in the purchase ack into ReadyCount and OpenCount and blocks input; SetReuslt
 * then gathers the rewards, shuffles them, spawns one card for each and flies the cards in. Each
 * card's ReadyAction and OpenAction decrement those counters: when all cards are ready, input is
 * unblocked and Open all may appear, and when all are opened, a category with SpecialMileage
 * starts cycling its mileage reward characters. Open all opens the hidden cards one at a time,
 * each OpenAction triggering the next, and back closes the panel only after every card is open.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class LuckyBoxResultPanel : BasePanel
{
	/// <summary>
	/// The purchase ack passed in through the relay data. Both SetReuslt and the mileage display
	/// read it.
	/// </summary>
	WELVAVEX.EFShopBuyGoods.Ack	BuyAck;

	public Transform	ResultRoot;

	public GameObject	ResultItemObj;

	public UILabel		DescLabel;

	public UILabel		AllOpenLabel;
	public GameObject	AllOpenButton;

	//마일리지 보너스 연출을 위한 GameObject
	public GameObject MileageGroup;

	public Transform MileageCharRoot;

	public UISlider MileageSlider;

	public UILabel MileageProgressLabel;

	public UILabel MileageDescLabel;

	public UILabel MileageTouchDescLabel;

	public GameObject CommonCharItem;

	private GameObject MileageRewardItem;

	/// <summary>
	/// Character ids from the mileage group table, cycled through one at a time by the scale tween
	/// in OpenAction.
	/// </summary>
	private List<int> MileageRewardCharList = new List<int>();

	/// <summary>
	/// Index into MileageRewardCharList of the character icon now shown; it wraps back to 0 after
	/// the last entry.
	/// </summary>
	private int MileageCurViewIndex = 0;
	/// <summary>
	/// Cards still to open and cards still to report ready. Both start at the card count and are
	/// decremented by the card callbacks.
	/// </summary>
	int		OpenCount = 0;
	int		ReadyCount = 0;
	/// <summary>
	/// Set once by SelectAllOpen; while it is set, each OpenAction opens the next hidden card.
	/// </summary>
	bool	bSelectTotalOpen = false;
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);

		AllOpenLabel.text = TableManager.ParseUICode("Open_all", true);

		BuyAck = data.relayValue as WELVAVEX.EFShopBuyGoods.Ack;
		// Energy and sanctum tickets count once each when non-zero, matching the cards SetReuslt
		// adds for them.
		ReadyCount = OpenCount = BuyAck.gains.assets.Count +
								 BuyAck.gains.items.Count +
								 BuyAck.gains.jewels.Count +
								 BuyAck.basic.assets.Count +
								 BuyAck.basic.items.Count +
								 BuyAck.basic.jewels.Count +
								 (BuyAck.basic.energy.count != 0 ? 1 : 0) +
								 (BuyAck.basic.sanctumTicket.count != 0 ? 1 : 0) +
								 (BuyAck.gains.energy.count != 0 ? 1 : 0) +
								 (BuyAck.gains.sanctumTicket.count != 0 ? 1 : 0);

		// Input stays blocked until ReadyAction sees the last card ready.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);

		SetReuslt();
	}
	
	void SetReuslt()
	{
		// Basic rewards are gathered before gains, in the order items, assets, jewels. Energy and
		// tickets are added only when their count is non-zero.
		List<object> resultDataList = new List<object>();

		foreach(var iter in BuyAck.basic.items)
		{
			resultDataList.Add(iter);
		}
		
		foreach(var iter in BuyAck.basic.assets)
		{
			resultDataList.Add(iter);
		}
		
		foreach(var iter in BuyAck.basic.jewels)
		{
			resultDataList.Add(iter);
		}
		
		if (BuyAck.basic.energy.count != 0)
		{
			resultDataList.Add(BuyAck.basic.energy);
		}
		
		if (BuyAck.basic.sanctumTicket.count != 0)
		{
			resultDataList.Add(BuyAck.basic.sanctumTicket);
		}

		foreach(var iter in BuyAck.gains.items)
		{
			resultDataList.Add(iter);
		}
		
		foreach(var iter in BuyAck.gains.assets)
		{
			resultDataList.Add(iter);
		}
		
		foreach(var iter in BuyAck.gains.jewels)
		{
			resultDataList.Add(iter);
		}
		if (BuyAck.gains.energy.count != 0)
		{
			resultDataList.Add(BuyAck.gains.energy);
		}
		
		if (BuyAck.gains.sanctumTicket.count != 0)
		{
			resultDataList.Add(BuyAck.gains.sanctumTicket);
		}
		

		// The shuffle is ten random swaps, not a full shuffle. A swap may pick the same index
		// twice and change nothing, so with many rewards some may stay in place.
		if (resultDataList.Count > 1)
		{
			for (int i = 0; i < 10; i++)
			{
				int	randomIndex = Random.Range(0, resultDataList.Count);
				int	compareRandomIndex = Random.Range(0, resultDataList.Count);
				
				object	compareData = resultDataList[randomIndex];
				resultDataList[randomIndex] = resultDataList[compareRandomIndex];
				resultDataList[compareRandomIndex] = compareData;
			}
		}
		
		for (int i = 0; i < resultDataList.Count; ++i)
		{
			//프리미엄 크리스탈 주머니의 경우 주머니 다음 항상 크리스탈이 출력되도록 함..
			if (resultDataList[i] is Asset)
			{
				Asset asset = resultDataList[i] as Asset;
				// A crystal asset at i trades places with the first earlier pack-jewel asset of
				// the same value. Removing i before j keeps index j valid. For example, [P5, X,
				// C5] becomes [X] after both removals, [C5, X] after Insert(j) and [C5, X, P5]
				// after Insert(i).
				if (asset.currency == (int)CONTENTS_TYPE.CRYSTAL)
				{
					for (int j = 0; j < i; ++j)
					{
						if (resultDataList[j] is Asset)
						{
							Asset asset2 = resultDataList[j] as Asset;
							if (asset2.currency == (int)CONTENTS_TYPE.PACK_JEWEL)
							{
								if (asset.value == asset2.value)
								{
									resultDataList.RemoveAt(i);
									resultDataList.RemoveAt(j);
									resultDataList.Insert(j, asset);
									resultDataList.Insert(i, asset2);
									break;
								}
							}
						}
					}
				}
			}
		}

		// Cards are created in the final list order, so the grid shows them shuffled and paired.
		for (int i = 0; i < resultDataList.Count; ++i)
		{
			AddResult(resultDataList[i]);
		}

		AllOpenButton.SetActive(false);
		MileageGroup.SetActive(false);

		// Enabling the grid only for this one Reposition lays the cards out once; the grid is
		// switched off again before the tweens move them.
		if (OpenCount > 1)
		{
			ResultRoot.GetComponent<UIGrid>().enabled = true;
			ResultRoot.GetComponent<UIGrid>().Reposition();
			ResultRoot.GetComponent<UIGrid>().enabled = false;

			for (int i = 0; i < ResultRoot.childCount; ++i)
			{
				// Card i flies in over 0.3 s from ten times its grid offset, starting 0.3 s times
				// i later, so it lands at 0.3 s times (i + 1). That is the moment SetDelyReady
				// starts its ready effect; for example, card 2 moves from 0.6 s and lands at 0.9
				// s.
				TweenPosition TP = TweenPosition.Begin(ResultRoot.GetChild(i).gameObject, 0.3f, ResultRoot.GetChild(i).localPosition);
				TP.delay = 0.3f*i;
				TP.from = (ResultRoot.GetChild(i).localPosition - Vector3.zero) * 10.0f;
				ResultRoot.GetChild(i).localPosition = TP.from;
				ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().SetDelyReady( 0.3f * ( i + 1 ) );
			}
		}
		else
		{
			// With a single card there is no fly-in, and its ready effect starts at once.
			ResultRoot.GetChild(0).GetComponent<LuckyBoxResultItem>().SetReadyEffect();
		}
		DescLabel.text = TableManager.ParseUICode("Touch_to_open", true);
	}

	void AddResult(object NewResultData)
	{
		// Each card is scaled to 1.3 and wired to this panel's counters.
		GameObject newObj = NGUITools.AddChild(ResultRoot.gameObject, ResultItemObj);
		newObj.transform.localScale = Vector3.one * 1.3f;
		newObj.GetComponent<LuckyBoxResultItem>().SetItem(NewResultData);
		newObj.GetComponent<LuckyBoxResultItem>().ReadyAction = ReadyAction;
		newObj.GetComponent<LuckyBoxResultItem>().OpenAction = OpenAction;
	}

	public void ReadyAction()
	{
		// Once every card has reported ready, Open all is shown only when there is more than one
		// card, and the input block from Init is lifted.
		ReadyCount--;
		if (ReadyCount <= 0)
		{
			AllOpenButton.SetActive(OpenCount > 1);
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
		}
	}

	public void OpenAction()
	{
		// Only the last card to open reaches the end-of-opening branch; earlier ones, during Open
		// all, trigger the next card instead.
		--OpenCount;
		if (OpenCount <= 0)
		{
			AllOpenButton.SetActive(false);
			DescLabel.text = TableManager.ParseUICode("Touch_to_next_step", true);
			
			RowDataContainer.ShopCategory.DataSegment[] shopGroupData = TableManager.GetShopCategoryByCategoryType(BuyAck.category);
			if (shopGroupData[0].SpecialMileage != 0)	//마일리지 보너스의 경우 상자를 다 뽑은후 지정된 캐릭터가 7초간 연출 되며 결과를 보여줌..
			{
				RowDataContainer.Goods.DataSegment[] goodsData = TableManager.GetGoodsByCategory(BuyAck.category);
				RowDataContainer.Goods.DataSegment currentPriceGoods = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData[0].Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData[0]));
				
				RowDataContainer.Goods.DataSegment nextPriceGoods = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(currentPriceGoods.Category, 10);	// 10은 Count_Max이다.
				// The next goods entry is preferred. When that lookup returns null, the current
				// entry's Index picks the mileage character group instead.
				int	priceGoodsIndex = nextPriceGoods == null ? currentPriceGoods.Index : nextPriceGoods.Index;
				long[] tempCharArray = TableManager.GetMileageCharGrpArray(priceGoodsIndex);
				for (int i = 0; i < tempCharArray.Length; ++i)
				{
					MileageRewardCharList.Add((int)tempCharArray[i]);
				}

				MileageCurViewIndex = 0;
				MileageRewardItem = NGUITools.AddChild(MileageCharRoot.gameObject, CommonCharItem);
				MileageRewardItem.GetComponent<Common_Item>().SetCharIcon(MileageRewardCharList[MileageCurViewIndex]);

				// The curve sets the lerp factor from 1 to 0 and back, so the icon starts squeezed
				// to 0.001 wide, opens to full width, holds, then squeezes again over 2 s.
				// onFinished swaps in the next character while the icon is edge-on and restarts
				// the tween, so it cycles through the list without end.
				TweenScale TS = TweenScale.Begin(MileageRewardItem, 2.0f, Variable.GetVector3(0.001f, 1.0f, 1.0f));
				TS.from = Vector3.one;
				TS.animationCurve = new AnimationCurve(new Keyframe(0.0f,1.0f), new Keyframe(0.33f,0.0f), new Keyframe(0.66f,0.0f), new Keyframe(1.0f,1.0f));
				TS.onFinished.Add(new EventDelegate(delegate(){
					MileageCurViewIndex++;
					if (MileageCurViewIndex >= MileageRewardCharList.Count)
					{
						MileageCurViewIndex = 0;
					}
					MileageRewardItem.GetComponent<Common_Item>().SetCharIcon(MileageRewardCharList[MileageCurViewIndex]);
					TS.ResetToBeginning();
					TS.enabled = true;
				}));
			}
		}
		else
		{
			if (bSelectTotalOpen)
			{
				OpenResult();
			}
		}
	}

	//모두 구하기를 눌렀을때 처리
	public void SelectAllOpen()
	{
		// Ignored until every card is ready, and it acts only once.
		if (ReadyCount > 0)
		{
			return;
		}
		
		if (false == bSelectTotalOpen)
		{
			bSelectTotalOpen = true;
			//모두 구하기 버튼을 끄면서 모든 Hide키면 Hide 안보이게
			AllOpenButton.SetActive(false);
			
			for(int i =0 ; i < ResultRoot.childCount; ++i)
			{
				// Colliders on still-hidden cards are turned off so taps can't start a second open
				// while the chain runs.
				if (ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.activeSelf)
				{
					ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.collider.enabled = false;
				}
			}
			// Opens the first hidden card; that card's OpenAction then opens the next, until
			// OpenCount reaches 0.
			OpenResult();
		}
	}
	public void SelectBack()
	{
		if (ReadyCount > 0)
		{
			return;
		}
		// Back closes the panel only after every card is opened, then resets the lucky box panel.
		if (OpenCount <= 0)
		{
			CloseClick();
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL).GetComponent<LuckyBoxPanel>().LuckyBoxReset();
		}
	}

	void OpenResult()
	{
		for(int i =0 ; i < ResultRoot.childCount; ++i)
		{
			// A card's HideObj goes inactive only when its reveal runs, so this picks the first
			// card not yet revealed.
			if (ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.activeSelf)
			{
				ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().SelectHideCard();
				break;
			}
		}
	}
	
	public override void OnEscape()
	{
		base.OnEscape();
		
		// The first escape acts as Open all; after that, escape acts as back.
		if (!bSelectTotalOpen)
		{
			SelectAllOpen();
		}
		else
		{
			SelectBack();
		}
	}
}
