/*
 * Runs a 4x4 bingo event board: it requests the board state from the game server, builds the cell
 * and reward slots once, and redraws them from that stored state. Each later server reply (run,
 * special run, reset, energy purchase, reward change) copies its fields into the shared ack and
 * then redraws through Show or SetRight. A run plays a chain of tween and timer callbacks: overlay
 * fade, a random flicker over cells, reveal of the picked cell, optional line effects, then
 * payout. At most one of runAck and specialRunAck is set during that chain, and it decides which
 * result is paid at its end or in Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoPanel : BasePanel 
{
	public UISprite colObject;
	public GameObject bingoItemGroup;
	public GameObject bingoItem;
	public GameObject bingoRewardGroup;
	public GameObject bingoReward;
	
	public UISprite rewardIcon;
	public UILabel rewardlabel;
	public UILabel dateLabel;
	public UILabel descLabel;
	
	public UILabel progressLabel;
	public UIProgressBar progressBar;
	
	public UILabel runButtonLabel;
	public UIButton changeRewardButton;
	public UILabel changeRewardButtonLabel;
	public UIButton specailRunButton;
	public UILabel specialRunButtonLabel;

	public const int BINGO_NON_CLEAR    = 0;
	public const int BINGO_CLEAR        = 1;

	/// <summary>
	/// The board is BINGO_LINE_COUNT by BINGO_LINE_COUNT cells, keyed "00" to "33" as row digit
	/// followed by column digit.
	/// </summary>
	public const int BINGO_LINE_COUNT = 4;
	/// <summary>
	/// Ten reward lines: four rows, four columns and two diagonals, mapped to their cells in
	/// GetBingoItemByRewardIndex.
	/// </summary>
	public const int BINGO_REWARD_COUNT = 10;

	/// <summary>
	/// Number of cell flashes in the flicker that plays before a run's picked cell is revealed.
	/// </summary>
	public const int BINGO_RUN_DIRECTION_COUNT = 30;

	/// <summary>
	/// Board state from EFBingoInfo. It stays null until the first reply arrives; later replies
	/// patch its fields instead of replacing it.
	/// </summary>
	private WELVAVEX.EFBingoInfo.Ack ack;
	/// <summary>
	/// Pending normal-run result while its animation plays; ShowRunReward pays it out and clears
	/// it, and a special-run reply also clears it.
	/// </summary>
	private WELVAVEX.EFBingoRun.Ack runAck;
	/// <summary>
	/// Pending special-run result; ShowRunReward clears it after payout, and a normal-run reply
	/// also clears it.
	/// </summary>
	private WELVAVEX.EFBingoSpecialRun.Ack specialRunAck;
	
	/// <summary>
	/// Board cell components keyed by row digit plus column digit, e.g. row 2, column 1 is "21".
	/// </summary>
	private Dictionary<string, BingoItem> bingoItemDic = new Dictionary<string, BingoItem>();
	/// <summary>
	/// Reward line components keyed "0" to "9", the same index used in rewardList and bingoList.
	/// </summary>
	private Dictionary<string, BingoReward> bingoRewardDic = new Dictionary<string, BingoReward>();

	/// <summary>
	/// Cell picked by the last run; x indexes the outer boardList and is also the first key digit,
	/// y the inner list and second digit.
	/// </summary>
	private WELVAVEX.EFBingoRun.Pos runPos;
	/// <summary>
	/// Indexes of reward lines completed by the last run, each passed to SetBingo.
	/// </summary>
	private List<int> bingoList;

	/// <summary>
	/// Flicker queue that ShowRunDirectionList consumes from the front, one flash at a time.
	/// </summary>
	private List<GameObject> runDirectionList = new List<GameObject>();

	/// <summary>
	/// Only sends the info request. The slots are built and drawn in EFBingoInfoAck, so the panel
	/// shows nothing until that reply arrives.
	/// </summary>
	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		// 초기화.
		base.Init(panel, data);

		// EFBingoInfo 요청.
		WELVAVEX.EFBingoInfo.Req req = new WELVAVEX.EFBingoInfo.Req();
		req.SetCallBack(EFBingoInfoAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}

	private void EFBingoInfoAck(string data)
	{
		// The whole state is stored first, because InitItem runs before Show and SetItem and
		// SetReward then look up the slots it created.
		ack = NJson.Decode<WELVAVEX.EFBingoInfo.Ack>(data);
		InitItem();
		Show();
	}

	/// <summary>
	/// Runs once per panel, because a second call would throw on Dictionary.Add with keys that
	/// already exist. Every slot child must exist, since SetItem and SetReward index both
	/// dictionaries without checks.
	/// </summary>
	private void InitItem()
	{
		// The run overlay starts hidden; runs and reward changes turn it on.
		colObject.gameObject.SetActive(false);

		for (int i = 0; i < BINGO_LINE_COUNT; ++i)
		{
			for (int j = 0; j < BINGO_LINE_COUNT; ++j)
			{
				// Slot children are found by name, e.g. i = 1 and j = 3 looks up "13".
				Transform itemTran = bingoItemGroup.transform.FindChild(i.ToString()+j.ToString());
				if (itemTran != null)
				{
					// The cell prefab becomes the slot's first child, which ShowRunDirectionList
					// and GetRunDirectionObjectList later reach through GetChild(0).
					GameObject itemObj = NGUITools.AddChild(itemTran.gameObject, bingoItem);
					bingoItemDic.Add(i.ToString()+j.ToString(), itemObj.GetComponent<BingoItem>());
				}
			}
		}

		for (int i = 0; i < BINGO_REWARD_COUNT; ++i)
		{
			Transform rewardTran = bingoRewardGroup.transform.FindChild(i.ToString());
			if (rewardTran != null)
			{
				GameObject rewardObj = NGUITools.AddChild(rewardTran.gameObject, bingoReward);
				bingoRewardDic.Add(i.ToString(), rewardObj.GetComponent<BingoReward>());
			}
		}
	}

	/// <summary>
	/// Full redraw of board cells, reward lines and side panel. It runs after the info reply, after
	/// a reset and at the end of each run payout.
	/// </summary>
	private void Show()
	{
		SetItem();
		SetReward();
		SetRight();
	}

	private void SetItem()
	{
		for (int i = 0; i < BINGO_LINE_COUNT; ++i)
		{
			for (int j = 0; j < BINGO_LINE_COUNT; ++j)
			{
				BingoItem item = bingoItemDic[i.ToString()+j.ToString()];
				// boardList is indexed [row][column], which matches the two key digits.
				item.Set(ack.boardList[i][j]);
			}
		}
	}
	
	private void SetReward()
	{
		for (int i = 0; i < BINGO_REWARD_COUNT; ++i)
		{
			BingoReward reward = bingoRewardDic[i.ToString()];
			// rewardList must hold at least BINGO_REWARD_COUNT entries; entry i is drawn on line
			// i.
			reward.Set(ack.rewardList[i]);
		}
	}
	
	/// <summary>
	/// Redraws everything outside the board: clear reward, energy description, event dates, energy
	/// progress, button prices and run button state. It is also called on its own when only energy
	/// or rewards changed, such as after buying energy or finishing a reward change.
	/// </summary>
	private void SetRight()
	{
		Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(ack.clearRewardType, (int)ack.clearReward, ICON_SPRITE_SIZE.SMALL_SPRITE));
		rewardlabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_03"), Util.GetCurrencyName(ack.clearRewardType, (int)ack.clearReward));

		// The description is filled with the energy cost of one normal run from the fixed table.
		descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_04"), ((int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value).ToString());
		
		// The event dates come from the fast sale shop row of category 3. They are printed as
		// year.month.day with no zero padding on month or day.
		RowDataContainer.FastSaleShop.DataSegment fastSaleShop = TableManager.GetFastSaleShopByCategory(3);
		System.DateTime beginDate = System.DateTime.Parse(fastSaleShop.BeginDate);
		System.DateTime endDate = System.DateTime.Parse(fastSaleShop.EndDate);
		dateLabel.text = beginDate.Year.ToString()+"."+beginDate.Month.ToString()+"."+beginDate.Day.ToString()+" ~ "+endDate.Year.ToString()+"."+endDate.Month.ToString()+"."+endDate.Day.ToString();

		// Shows the energy gathered toward the next run as remainder over cost. With remain 7 and
		// a cost of 5 the label reads "2/5", and the run button shows 7 / 5 = 1 run.
		progressLabel.text = (ack.energy.remain % (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value).ToString()+"/"+((int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value).ToString();
		// The bar uses the same remainder over the cost, so it fills as energy builds and drops
		// back each time a whole run's worth is reached.
		progressBar.value = ack.energy.remain % (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value / TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value;
		
		// Prices come from the first goods row of each category, so each category needs at least
		// one row.
		RowDataContainer.Goods.DataSegment[] priceGoodsArr1 = TableManager.GetGoodsByCategory(GoodsTable.CATEGORY.EVENT_BINGO_CHANGE);
		RowDataContainer.Goods.DataSegment[] priceGoodsArr2 = TableManager.GetGoodsByCategory(GoodsTable.CATEGORY.EVENT_BINGO_SPECIAL_RUN);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(changeRewardButtonLabel, CURRENCY_ID.MP, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr1[0]), 0, false);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(specialRunButtonLabel, CURRENCY_ID.MP, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr2[0]), 0, false);
		
		// Once all ten lines are cleared, the run button shows the reset text (SelectRun then
		// sends a reset) and both paid buttons are disabled.
		if (IsAllClear())
		{
			runButtonLabel.text = TableManager.ParseUICode("Bingo_Event_UI_11", true);
			changeRewardButton.isEnabled = false;
			specailRunButton.isEnabled = false;
		}
		else
		{
			// Shows how many whole runs the energy affords, the same value GetNormalRunCount
			// returns.
			runButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_06"), (ack.energy.remain / (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value).ToString());
			changeRewardButton.isEnabled = true;
			specailRunButton.isEnabled = true;
		}
	}

	// 전체 클리어 확인.
	private bool IsAllClear()
	{
		// Counts reward lines whose enable flag is 1. The board counts as fully cleared only when
		// all BINGO_REWARD_COUNT lines are, so 9 of 10 returns false.
		int inactiveCount = 0;
		for (int i = 0; i < ack.rewardList.Count; ++i)
		{
			if (ack.rewardList[i].enable == 1)
			{
				++inactiveCount;
			}
		}
		return inactiveCount == BINGO_REWARD_COUNT;
	}

	public void SelectQuestion()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_POPUP.BINGO);
	}

	public void SelectReward()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_REWARD_PANEL);
	}

	//일반 룰렛 돌릴 수 있는 횟수 리턴.
	public int GetNormalRunCount()
	{
		// Integer division: remain 7 with a cost of 5 gives 1. Anything below the cost gives 0,
		// which sends SelectRun to the energy purchase prompt.
		return ack.energy.remain / (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value;
	}

	/// <summary>
	/// Three cases are checked in order: a fully cleared board asks the server to reset, no
	/// affordable run offers to buy energy, and otherwise a normal run is requested.
	/// </summary>
	public void SelectRun()
	{
		if (IsAllClear())
		{
			WELVAVEX.EFBingoReset.Req req = new WELVAVEX.EFBingoReset.Req();
			req.SetCallBack(EFBingoResetAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		}
		else
		{
			if (GetNormalRunCount() == 0)
			{
				RowDataContainer.Goods.DataSegment[] priceGoodsArr = TableManager.GetGoodsByCategory(GoodsTable.CATEGORY.EVENT_BINGO_BUY);
				// The confirm callback rechecks MP against the goods price. When MP is short, the
				// payment induction is tried first, and the move-to-shop message appears only if
				// it does not start.
				Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Buy", priceGoodsArr[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0]), null,
				                                                       () => 
				{
					if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_ID.MP, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0])))
					{
						if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_DIA))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_ID.MP), Util.GetCurrencyName(CURRENCY_ID.MP) },
							                                                    () => { Util.ShowCurrencyShop(CURRENCY_ID.MP); },
							                                                    null);
						}
					}
					else
					{
						WELVAVEX.EFBingoBuyEnergy.Req req = new WELVAVEX.EFBingoBuyEnergy.Req();
						req.SetCallBack(EFBingoBuyEnergyAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
					}
				});
			}
			else
			{
				WELVAVEX.EFBingoRun.Req req = new WELVAVEX.EFBingoRun.Req();
				req.SetCallBack(EFBingoRunAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
			}
		}
	}

	private void EFBingoResetAck(string data)
	{
		// The local ack here shadows the field. Board, rewards and clear reward are replaced,
		// energy is kept, and then everything is redrawn.
		WELVAVEX.EFBingoReset.Ack ack = NJson.Decode<WELVAVEX.EFBingoReset.Ack>(data);
		this.ack.boardList = ack.boardList;
		this.ack.rewardList = ack.rewardList;
		this.ack.clearRewardType = ack.clearRewardType;
		this.ack.clearReward = ack.clearReward;
		this.ack.clearRewardCount = ack.clearRewardCount;
		Show();
	}

	private void EFBingoBuyEnergyAck(string data)
	{
		// Only energy and currency change here, so the board is not redrawn; SetRight refreshes
		// progress, the run count and the button state.
		WELVAVEX.EFBingoBuyEnergy.Ack ack = NJson.Decode<WELVAVEX.EFBingoBuyEnergy.Ack>(data);

		this.ack.energy = ack.energy;

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		SetRight();
	}

	private void EFBingoRunAck(string data)
	{
		// Clearing specialRunAck sends the flicker and ShowRunReward down the normal-run branch.
		this.runAck = NJson.Decode<WELVAVEX.EFBingoRun.Ack>(data);
		specialRunAck = null;

		// The picked cell is marked cleared in the stored board now, but its widget is only
		// redrawn when the flicker ends in ShowRunDirectionList.
		ack.boardList[runAck.board.x][runAck.board.y].enable = 1;
		ack.rewardList = runAck.rewardList;
		ack.energy = runAck.energy;

		runPos = runAck.board;
		bingoList = runAck.bingoList;
		
		// SetRight runs before the animation, so energy and the run count update right away.
		SetRight();
		ShowRunDirection();
	}

	private void ShowRunDirection()
	{
		// Shows the overlay and fades it from 0 to 0.5 alpha over 0.3 seconds. Only when that fade
		// finishes is the flicker list built and started.
		colObject.gameObject.SetActive(true);

		TweenAlpha alpha = TweenAlpha.Begin(colObject.gameObject, 0.3f, 0.5f);
		alpha.from = 0f;
		alpha.AddOnFinished(() =>
		                    {
			Util.RemoveComponentsImmediate(colObject.gameObject, typeof(TweenAlpha));
			runDirectionList = GetRunDirectionObjectList();
			ShowRunDirectionList();
		});
	}

	private void ShowRunDirectionList()
	{
		// Flicker by recursion: each call flashes the head of runDirectionList, and the tween's
		// finish callback removes that entry and calls again, so the flashes play one after
		// another. When the list is empty, the picked cell is revealed instead.
		if (runDirectionList.Count == 0)
		{
			BingoItem item = bingoItemDic[runPos.x.ToString()+runPos.y.ToString()];

			// The picked cell's mark fades from 1 to 0 over 0.5 seconds. The finish callback then
			// redraws the cell from the updated board, raises its depth, attaches the effect and
			// continues to CheckRunBingo.
			TweenAlpha alpha = TweenAlpha.Begin(item.mark.gameObject, 0.5f, 0f);
			alpha.from = 1f;
			alpha.AddOnFinished(() =>
			                    {
				item.Set(ack.boardList[runPos.x][runPos.y]);
				item.DepthPull(true);
				GameObject effObj = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
				effObj.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
				Util.AttatchChild(effObj, item.gameObject, Vector3.one);
				// The effect prefab is turned 180 degrees on Y and scaled by 50 to fit the cell.
				effObj.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
				effObj.transform.localScale = Vector3.one * 50;
				Util.RemoveComponentsImmediate(item.mark.gameObject, typeof(TweenAlpha));

				CheckRunBingo();
			});
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)GameManager.UI_SOUND_LIST.SLOT_RESULT]);
		}
		else
		{
			// Each queue entry is a slot; its first child is the cell prefab added by InitItem.
			BingoItem item = runDirectionList[0].transform.GetChild(0).transform.GetComponent<BingoItem>();

			// Flash time shrinks as the queue empties: the first of 30 takes sqrt(30 × 0.001) ≈
			// 0.17 s and the last takes sqrt(0.001) ≈ 0.03 s.
			TweenAlpha alpha = TweenAlpha.Begin(item.mark.gameObject, Mathf.Sqrt(runDirectionList.Count*0.001f), 0.5f);
			alpha.from = 1f;
			alpha.AddOnFinished(() =>
			                    {
				// The mark is made fully transparent again before the next cell flashes.
				item.mark.color = Variable.GetColor(1, 1, 1, 0);
				runDirectionList.RemoveAt(0);
				Util.RemoveComponentsImmediate(item.mark.gameObject, typeof(TweenAlpha));
				ShowRunDirectionList();
			});
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)GameManager.UI_SOUND_LIST.BINGO_SLOT]);
		}
	}

	// 보드판 아이템 중 점멸 할 아이템들.
	private List<GameObject> GetRunDirectionObjectList()
	{
		// A normal run flickers over any board slot, picked 30 times at random with repeats
		// allowed. A special run picks only from slots whose cell does not show its cleared group.
		// With neither result pending, the list is empty and the flicker goes straight to the
		// reveal.
		List<GameObject> returnValue = new List<GameObject>();
		if (runAck != null)
		{
			for (int i = 0; i < BINGO_RUN_DIRECTION_COUNT; ++i)
			{
				// Random.Range with int arguments excludes the upper bound, so the index stays
				// within childCount.
				returnValue.Add(bingoItemGroup.transform.GetChild(Random.Range(0, bingoItemGroup.transform.childCount)).gameObject);
			}
		}
		else if (specialRunAck != null)
		{
			List<GameObject> tempGroup = new List<GameObject>();
			for (int i = 0; i < bingoItemGroup.transform.childCount; ++i)
			{
				// This reads the cleared state from the drawn cell widget, not from boardList.
				if (bingoItemGroup.transform.GetChild(i).GetChild(0).GetComponent<BingoItem>().bingoGroup.activeSelf == false)
				{
					tempGroup.Add(bingoItemGroup.transform.GetChild(i).gameObject);
				}
			}
			
			for (int i = 0; i < BINGO_RUN_DIRECTION_COUNT; ++i)
			{
				returnValue.Add(tempGroup[Random.Range(0, tempGroup.Count)]);
			}
		}
		return returnValue;
	}

	private void CheckRunBingo()
	{
		// Waits 1.5 seconds after the reveal, then shows the line effects if the run completed any
		// lines, otherwise goes straight to payout. The bDestroy check stops the callback once the
		// panel is gone, and Destroy then hands out the pending reward.
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((str) =>
		                                                      {
			if (bDestroy)
			{
				return;
			}
			if (bingoList.Count > 0)
			{
				ShowRunBingo();
			}
			else
			{
				ShowRunReward();
			}
		}, "CheckRunBingo", 1.5f);
	}

	private void ShowRunReward()
	{
		// Last step of a run: it hides the overlay, hands the pending rewards to NetdataManager
		// and clears the pending result, so Destroy cannot grant it a second time. If the run
		// cleared the whole board, the clear result panel also opens with the current state. Show
		// then redraws everything, and BingoReward.Set removes the line pulses SetBingo started.
		colObject.gameObject.SetActive(false);

		if (runAck != null)
		{
			if (IsAllClear())
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(rewards: runAck.rewards);
				GameObject obj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, new BaseUIRelayData(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, runAck.rewards));
				BingoClearResultPanel panel = obj.GetComponent<BingoClearResultPanel>();
				panel.Set(ack);

				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(runAck.rewards);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(runAck.rewards, actingType:3);
			}
			
			runAck = null;
		}
		else if (specialRunAck != null)
		{
			if (IsAllClear())
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(rewards: specialRunAck.rewards);
				GameObject obj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, new BaseUIRelayData(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, specialRunAck.rewards));
				BingoClearResultPanel panel = obj.GetComponent<BingoClearResultPanel>();
				panel.Set(ack);
				
				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(specialRunAck.rewards);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(specialRunAck.rewards, actingType:3);
			}
			
			specialRunAck = null;
		}
		
		Show();
	}

	private void ShowRunBingo()
	{
		// Starts the effects for every completed line at once, plays one sound and pays out after
		// 2 seconds.
		for (int i = 0; i < bingoList.Count; ++i)
		{
			SetBingo(bingoList[i]);
		}
		
		if (bingoList.Count > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)GameManager.UI_SOUND_LIST.BINGO_SLOT_RESULT]);
		}
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((str) =>
		                                                      {
			if (bDestroy)
			{
				return;
			}
			ShowRunReward();
		}, "ShowRunReward", 2f);
	}

	// 빙고 표시.
	private void SetBingo(int index)
	{
		// Redraws the reward line from the updated rewardList, raises its depth and pulses its
		// mark between alpha 0 and 0.3 until the next BingoReward.Set. The four cells of that line
		// get the same raised depth, effect and pulse.
		BingoReward reward = bingoRewardDic[index.ToString()];
		reward.Set(ack.rewardList[index]);
		reward.DepthPull(true);
		reward.bingoEff.SetActive(true);

		GameObject rewardEffObj = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
		rewardEffObj.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
		Util.AttatchChild(rewardEffObj, reward.gameObject, Vector3.one);
		rewardEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
		rewardEffObj.transform.localScale = Vector3.one * 50;

		TweenAlpha rewardAlpha = TweenAlpha.Begin(reward.mark.gameObject, 0.5f, 0.3f);
		rewardAlpha.from = 0f;
		rewardAlpha.style = UITweener.Style.PingPong;

		List<BingoItem> itemArr = GetBingoItemByRewardIndex(index);
		for (int i = 0; i < itemArr.Count; ++i)
		{
			BingoItem item = itemArr[i];
			item.DepthPull(true);
			item.bingoEff.SetActive(true);

			GameObject effObj = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
			effObj.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
			Util.AttatchChild(effObj, item.gameObject, Vector3.one);
			effObj.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
			effObj.transform.localScale = Vector3.one * 50;
			
			TweenAlpha alpha = TweenAlpha.Begin(item.mark.gameObject, 0.5f, 0.3f);
			alpha.from = 0f;
			alpha.style = UITweener.Style.PingPong;
		}
	}

	private List<BingoItem> GetBingoItemByRewardIndex(int index)
	{
		// Maps a line index to its four cells. Indexes 0–3 are rows (same first digit), 4 is the
		// anti-diagonal 03, 12, 21, 30, 5–8 are columns (same second digit) and 9 is the main
		// diagonal 00, 11, 22, 33. Any other index returns an empty list.
		List<BingoItem> returnValue = new List<BingoItem>();
		switch (index)
		{
		case 0:
		{
			returnValue.Add(bingoItemDic["00"]);
			returnValue.Add(bingoItemDic["01"]);
			returnValue.Add(bingoItemDic["02"]);
			returnValue.Add(bingoItemDic["03"]);
			break;
		}
		case 1:
		{
			returnValue.Add(bingoItemDic["10"]);
			returnValue.Add(bingoItemDic["11"]);
			returnValue.Add(bingoItemDic["12"]);
			returnValue.Add(bingoItemDic["13"]);
			break;
		}
		case 2:
		{
			returnValue.Add(bingoItemDic["20"]);
			returnValue.Add(bingoItemDic["21"]);
			returnValue.Add(bingoItemDic["22"]);
			returnValue.Add(bingoItemDic["23"]);
			break;
		}
		case 3:
		{
			returnValue.Add(bingoItemDic["30"]);
			returnValue.Add(bingoItemDic["31"]);
			returnValue.Add(bingoItemDic["32"]);
			returnValue.Add(bingoItemDic["33"]);
			break;
		}
		case 4:
		{
			returnValue.Add(bingoItemDic["03"]);
			returnValue.Add(bingoItemDic["12"]);
			returnValue.Add(bingoItemDic["21"]);
			returnValue.Add(bingoItemDic["30"]);
			break;
		}
		case 5:
		{
			returnValue.Add(bingoItemDic["00"]);
			returnValue.Add(bingoItemDic["10"]);
			returnValue.Add(bingoItemDic["20"]);
			returnValue.Add(bingoItemDic["30"]);
			break;
		}
		case 6:
		{
			returnValue.Add(bingoItemDic["01"]);
			returnValue.Add(bingoItemDic["11"]);
			returnValue.Add(bingoItemDic["21"]);
			returnValue.Add(bingoItemDic["31"]);
			break;
		}
		case 7:
		{
			returnValue.Add(bingoItemDic["02"]);
			returnValue.Add(bingoItemDic["12"]);
			returnValue.Add(bingoItemDic["22"]);
			returnValue.Add(bingoItemDic["32"]);
			break;
		}
		case 8:
		{
			returnValue.Add(bingoItemDic["03"]);
			returnValue.Add(bingoItemDic["13"]);
			returnValue.Add(bingoItemDic["23"]);
			returnValue.Add(bingoItemDic["33"]);
			break;
		}
		case 9:
		{
			returnValue.Add(bingoItemDic["00"]);
			returnValue.Add(bingoItemDic["11"]);
			returnValue.Add(bingoItemDic["22"]);
			returnValue.Add(bingoItemDic["33"]);
			break;
		}
		}
		return returnValue;
	}

	public void SelectChangeReward()
	{
		// Same confirm flow as the energy purchase: on confirm, MP is checked against the change
		// price, a short balance leads to payment induction or the shop prompt, and otherwise the
		// change request is sent.
		RowDataContainer.Goods.DataSegment[] priceGoodsArr = TableManager.GetGoodsByCategory(GoodsTable.CATEGORY.EVENT_BINGO_CHANGE);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Change_Buy", priceGoodsArr[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0]), null,
		                                                       () => 
		{
			if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_ID.MP, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0])))
			{
				if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_DIA))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_ID.MP), Util.GetCurrencyName(CURRENCY_ID.MP) },
					                                                    () => { Util.ShowCurrencyShop(CURRENCY_ID.MP); },
					                                                    null);
				}
			}
			else
			{
				WELVAVEX.EFBingoChangeReward.Req req = new WELVAVEX.EFBingoChangeReward.Req();
				req.SetCallBack(EFBingoChangeRewardAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
			}
		});
	}

	private void EFBingoChangeRewardAck(string data)
	{
		// Reward lines, clear reward and currency are updated, but the lines are not redrawn here;
		// ShowChangeRewardDirection flips them one at a time to reveal the new values.
		WELVAVEX.EFBingoChangeReward.Ack ack = NJson.Decode<WELVAVEX.EFBingoChangeReward.Ack>(data);
		this.ack.rewardList = ack.rewardList;
		this.ack.clearRewardType = ack.clearRewardType;
		this.ack.clearReward = ack.clearReward;
		this.ack.clearRewardCount = ack.clearRewardCount;
		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		ShowChangeRewardDirection();
	}

	private void ShowChangeRewardDirection()
	{
		colObject.gameObject.SetActive(true);
		// The overlay is shown at alpha 0.01, so it is almost invisible while the flip sequence
		// runs.
		colObject.color = Variable.GetColor(1f, 1f, 1f, 0.01f);

		ShowChangeRewardDirection(0);
	}

	/// <summary>
	/// Flip by recursion: index 0–9 turns that reward slot in from 180 degrees on Y over 0.2
	/// seconds, draws its new reward in the finish callback and calls itself with index + 1. Index
	/// 10 ends the sequence.
	/// </summary>
	private void ShowChangeRewardDirection(int index)
	{
		Debug.Log(index);
		if (index == BINGO_REWARD_COUNT)
		{
			// At the end the overlay is hidden, the side panel shows the new clear reward, and an
			// effect at scale 100 is attached to its icon.
			colObject.gameObject.SetActive(false);

			SetRight();

			GameObject effObj = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
			effObj.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
			Util.AttatchChild(effObj, rewardIcon.gameObject, Vector3.one);
			effObj.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
			effObj.transform.localScale = Vector3.one * 100;
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)GameManager.UI_SOUND_LIST.SHOP_ITEM]);
		}
		else
		{
			BingoReward reward = bingoRewardDic[index.ToString()];
			
			// The mark fades from 1 to 0 over 0.5 seconds alongside the 0.2 second flip.
			TweenAlpha alpha = TweenAlpha.Begin(reward.mark.gameObject, 0.5f, 0f);
			alpha.from = 1f;
			alpha.AddOnFinished(() =>
			                    {
				Util.RemoveComponents(reward.mark.gameObject, typeof(TweenAlpha));
			});
			
			TweenRotation rotation = TweenRotation.Begin(reward.gameObject, 0.2f, reward.gameObject.transform.localRotation);
			rotation.from = Variable.GetVector3(0, 180, 0);
			rotation.AddOnFinished(() =>
			                       {
				reward.Set(ack.rewardList[index]);
				
				Util.RemoveComponents(reward.gameObject, typeof(TweenRotation));
				ShowChangeRewardDirection(index+1);
			});
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)GameManager.UI_SOUND_LIST.BINGO_CHANGE]);
		}
	}

	public void SelectSpecialRun()
	{
		// Same confirm flow as the reward change, but with the special-run price and request.
		RowDataContainer.Goods.DataSegment[] priceGoodsArr = TableManager.GetGoodsByCategory(GoodsTable.CATEGORY.EVENT_BINGO_SPECIAL_RUN);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Special_Buy", priceGoodsArr[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0]), null,
		                                                       () => 
		{
			if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_ID.MP, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(priceGoodsArr[0])))
			{
				if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_DIA))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_ID.MP), Util.GetCurrencyName(CURRENCY_ID.MP) },
					                                                    () => { Util.ShowCurrencyShop(CURRENCY_ID.MP); },
					                                                    null);
				}
			}
			else
			{
				WELVAVEX.EFBingoSpecialRun.Req req = new WELVAVEX.EFBingoSpecialRun.Req();
				req.SetCallBack(EFBingoSpecialRunAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
			}
		});
	}
	
	private void EFBingoSpecialRunAck(string data)
	{
		// Clearing runAck sends the flicker and payout down the special branch, so the flicker
		// only uses cells that do not show as cleared.
		this.runAck = null;
		this.specialRunAck = NJson.Decode<WELVAVEX.EFBingoSpecialRun.Ack>(data);
		
		// Energy is not changed by a special run; its cost reaches the player through the asset
		// info applied below.
		ack.boardList[specialRunAck.board.x][specialRunAck.board.y].enable = 1;
		ack.rewardList = specialRunAck.rewardList;
		
		runPos = specialRunAck.board;
		bingoList = specialRunAck.bingoList;

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(specialRunAck.asset, true);
		
		SetRight();
		ShowRunDirection();
	}

	public override void Destroy ()
	{
		// If the panel closes mid-animation, ShowRunReward never ran, so a still-pending run's
		// rewards are handed to NetdataManager here. HasReferences skips this when the game
		// manager no longer exists.
		base.Destroy ();
		if (Singleton<GameManager>.HasReferences())
		{
			if (runAck != null)
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(runAck.rewards);
			}
			
			if (specialRunAck != null)
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(specialRunAck.rewards);
			}
		}
	}
}
