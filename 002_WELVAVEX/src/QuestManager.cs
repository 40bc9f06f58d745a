/*
 * Tracks main quest step progress and daily quests, linking table rows from TableManager, server
 * state held by NetdataManager, and HTTP requests sent through NetworkManager. Main quest text
 * rows are grouped lazily by pack and step. CheckQuest and CheckMainQuest read the server's
 * current quest index and step, skip steps flagged FullSkip once the guide has reached
 * GUIDE_FULLSKIP_STEP, and decide whether the quest popup applies. EndStep then asks the server to
 * advance the step or grant the quest reward, and the replies update NetdataManager and report
 * through the callback stored by the last CheckQuest. Daily quests follow the same request and
 * reply pattern: ReceiveDailyQuest keeps the set of indices in state 1, and the getters filter
 * table rows by level or guide unlock rules and PlayerPrefs flags.
 */
using System;
using System.Collections.Generic;
using RowDataContainer;
using WELVAVEX;
using DailyQuest = RowDataContainer.DailyQuest;
using UnityEngine;

public class QuestManager
{
	public enum QuestCheckType
	{
		CHECK_MAIN,
		CHECK_STAGE,
	}

	/// <summary>
	/// Callers get (flag, quest idx, step): CheckQuest passes false, -1, 0 when no popup opens, the
	/// update reply passes whether the server's step differs from one past the stored step, and the
	/// reward reply always passes true.
	/// </summary>
	public delegate void OnQuestEndNotify(bool b, int i1, int i2);
	/// <summary>
	/// Replaced on every CheckQuest call and read by the later quest replies, so only the most
	/// recent caller hears about a step ending.
	/// </summary>
	private QuestManager.OnQuestEndNotify OnEndQuest;

	/// <summary>
	/// Pack, then Step, then table rows, built once on first use; only the first row of a step is
	/// read for FullSkip, DirectionStage and DirectionLink.
	/// </summary>
	private Dictionary<int, Dictionary<int, List<Questtex.DataSegment>>> QuestTexDic = new Dictionary<int, Dictionary<int, List<Questtex.DataSegment>>>();
	private List<DailyQuest.DataSegment> DailyQuestList = new List<DailyQuest.DataSegment>();
	private List<DailyQuest.DataSegment> DailyCompleteQuestList = new List<DailyQuest.DataSegment>();
	/// <summary>
	/// Daily quest indices reported in state 1 by list replies and not yet returned by a reward
	/// reply; ReceiveDailyQuest adds each index at most once.
	/// </summary>
	private List<int> RewardDailyQuestIndexList = new List<int>();
	/// <summary>
	/// Set from each list reply; CheckDailyQuest forces a full request once server time passes this
	/// value plus one day.
	/// </summary>
	private DateTime DailyQuestResetTime;
	public int DailyQuestMaxCount;

	/// <summary>
	/// End action for the pending list request, cleared right after it runs.
	/// </summary>
	private System.Action DailyCheckEndAction;

	/// <summary>
	/// True before the first list request and again once the reset time is a day past; it selects
	/// bEntire.
	/// </summary>
	private bool bFirstReq = true;

	public QuestManager()
	{}

	/// <summary>
	/// Appends every Questtex row under its Pack and Step, keeping table order within a step. It
	/// never clears, so callers run it only while the dictionary is empty.
	/// </summary>
	private void LoadQuestTexData()
	{
		foreach(Questtex.DataSegment questtex in TableManager.GetQuesttexArray())
		{
			if(false == QuestTexDic.ContainsKey(questtex.Pack)) {
				QuestTexDic.Add(questtex.Pack, new Dictionary<int, List<Questtex.DataSegment>>());
			}

			if(false == QuestTexDic[questtex.Pack].ContainsKey(questtex.Step)) {
				QuestTexDic[questtex.Pack].Add(questtex.Step, new List<Questtex.DataSegment>());
			}

			QuestTexDic[questtex.Pack][questtex.Step].Add(questtex);
		}
	}

	/// <summary>
	/// Answers the CHECK_MAIN question of CheckQuest without any UI: true when, after guide
	/// skipping, the step's first row has DirectionStage 0; false when the quest index has no rows
	/// or the step is missing.
	/// </summary>
	public bool CheckMainQuest()
	{
		if(QuestTexDic.Count <= 0)
			LoadQuestTexData();

		// 몇부터 시작인가
		int QuestIndex = Singleton<GameManager>.instance.NetdataManager.GetQuest().idx;
		int value1 = Singleton<GameManager>.instance.NetdataManager.GetQuest().value1;

		bool bNext = true;

		#region Guide Skip
		// Advances value1 past consecutive FullSkip steps, but only once the guide step has
		// reached GUIDE_FULLSKIP_STEP. A value1 of 0 reads step 1, so with steps 1 and 2 flagged
		// and step 3 not, value1 goes 0, 1, 2, 3 and stops, step 1 being tested twice. When value1
		// names a step the pack lacks, QuestIndex goes up by one and the loop ends, because bNext
		// stays false.
		while(bNext)
		{
			bNext = false;
			if(false == QuestTexDic.ContainsKey(QuestIndex))
				break;

			if(value1 == 0 || QuestTexDic[QuestIndex].ContainsKey(value1))
			{
				if(value1 == 0)
				{
					// A value1 of 0 needs the pack to have a step 1; the lookup throws
					// KeyNotFoundException otherwise.
					if(QuestTexDic[QuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++value1;
						bNext = true;
					}
				}
				else
				{
					if(QuestTexDic[QuestIndex][value1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++value1;
						bNext = true;
					}
				}
			}
			else
			{
				++QuestIndex;
			}
		}
		#endregion

		// Steps whose DirectionStage is nonzero aren't reported here; CheckQuest's CHECK_STAGE
		// branch matches them against a stage instead.
		if(QuestTexDic.ContainsKey(QuestIndex))
		{
			if(value1 == 0 || QuestTexDic[QuestIndex].ContainsKey(value1))
			{
				if(value1 == 0)
				{
					if(QuestTexDic[QuestIndex][1][0].DirectionStage == 0)
						return true;
				}
				else
				{
					if(QuestTexDic[QuestIndex][value1][0].DirectionStage == 0)
						return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Stores OnNewEndQuest first, replacing any earlier callback, even with null, so the later
	/// quest replies report to this caller. After the same guide skip as CheckMainQuest, it opens
	/// QUEST_PANEL with the skipped-to QuestIndex and value1 when the step fits CurrentCheckType;
	/// each of the four popup paths first escapes an open pause panel and returns without calling
	/// the callback.
	/// </summary>
	public void CheckQuest(QuestManager.QuestCheckType CurrentCheckType, QuestManager.OnQuestEndNotify OnNewEndQuest = null, long StageID = 0, int LinkID = 0, int LinkEvent = 0)
	{
		OnEndQuest = OnNewEndQuest;

		if(QuestTexDic.Count <= 0)
			LoadQuestTexData();

		// 몇부터 시작인가
		int QuestIndex = Singleton<GameManager>.instance.NetdataManager.GetQuest().idx;
		int value1 = Singleton<GameManager>.instance.NetdataManager.GetQuest().value1;

		bool bNext = true;
		#region Guide Skip
		while(bNext)
		{
			bNext = false;
			if(false == QuestTexDic.ContainsKey(QuestIndex))
				break;

			if(value1 == 0 || QuestTexDic[QuestIndex].ContainsKey(value1))
			{
				if(value1 == 0)
				{
					if(QuestTexDic[QuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++value1;
						bNext = true;
					}
				}
				else
				{
					if(QuestTexDic[QuestIndex][value1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++value1;
						bNext = true;
					}
				}
			}
			else
			{
				++QuestIndex;
			}
		}
		#endregion

		switch(CurrentCheckType)
		{
		case QuestManager.QuestCheckType.CHECK_MAIN:
			if(QuestTexDic.ContainsKey(QuestIndex))
			{
				if(value1 == 0 || QuestTexDic[QuestIndex].ContainsKey(value1))
				{
					if(value1 == 0)
					{
						if(QuestTexDic[QuestIndex][1][0].DirectionStage == 0)
						{
							if(null != Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL)) 
							{
								Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
							}

							Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] {
								QuestIndex,
								value1	
							});

							return;
						}
					}
					else
					{
						if(QuestTexDic[QuestIndex][value1][0].DirectionStage == 0)
						{
							if(null != Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL)) 
							{
								Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
                            }

                            Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] {
								QuestIndex,
								value1	
							});
							return;
						}
					}
				}
			}
			break;
		case QuestManager.QuestCheckType.CHECK_STAGE:
			if(QuestTexDic.ContainsKey(QuestIndex))
			{
				if(value1 == 0 || QuestTexDic[QuestIndex].ContainsKey(value1))
				{
					if(value1 == 0)
					{
						// A stage-bound step fires only when both the stage ID and the link text
						// match; the link is built as LinkID-LinkEvent, so LinkID 3 with LinkEvent
						// 5 must equal the table string "3-5".
						if(QuestTexDic[QuestIndex][1][0].DirectionStage == StageID
							&& QuestTexDic[QuestIndex][1][0].DirectionLink == LinkID.ToString() + "-" + LinkEvent.ToString())
						{
							if(null != Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL)) 
							{
								Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
							}

							Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] {
								QuestIndex,
								value1	
							});

                            return;
						}
					}
					else
					{
						if(QuestTexDic[QuestIndex][value1][0].DirectionStage == StageID
							&& QuestTexDic[QuestIndex][value1][0].DirectionLink == LinkID.ToString() + "-" + LinkEvent.ToString())
						{
							if(null != Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL)) 
							{
								Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
							}

							Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] {
								QuestIndex,
								value1	
							});

                            return;
						}
					}
				}
			}
			break;
		}

        // Reached only when no popup opened, including when the quest index has no rows.
        if(OnEndQuest != null)
            OnEndQuest( false, -1, 0 );
	}

	/// <summary>
	/// Computes the next step after Step that the guide rule doesn't skip and sends either an
	/// update to that step or, when the pack has no such step, a reward request for the quest. It
	/// returns that step at once, before any reply; the reply reaches whatever OnEndQuest the last
	/// CheckQuest stored. It doesn't load QuestTexDic, so one of the check methods must have run
	/// first.
	/// </summary>
	public int EndStep(int QuestIndex, int Step)
	{
		int NewStep = Step + 1;

		bool bNext = true;

		#region Guide Skip
		while(bNext)
		{
			bNext = false;
			// Unlike the start-up loop, an unknown quest index isn't advanced; continue with bNext
			// false just ends the loop.
			if(false == QuestTexDic.ContainsKey(QuestIndex))
				continue;

			if(NewStep == 0 || QuestTexDic[QuestIndex].ContainsKey(NewStep))
			{
				if(NewStep == 0)
				{
					if(QuestTexDic[QuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++NewStep;
						bNext = true;
					}
				}
				else
				{
					if(QuestTexDic[QuestIndex][NewStep][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide().step >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
					{
						++NewStep;
						bNext = true;
					}
				}
			}
		}
		#endregion

		// With steps 1 to 3 and none skipped, Step 2 gives NewStep 3 and an update request, while
		// Step 3 gives NewStep 4, which is missing, and a reward request.
		if(QuestTexDic[QuestIndex].ContainsKey(NewStep))
		{
			EFQuestUpdate.Req Req = new EFQuestUpdate.Req();
			Req.idx = QuestIndex;
			Req.value = NewStep;
			Req.SetCallBack(ReceiveQuestUpdate);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
		}
		else
		{
			EFQuestReward.Req Req = new EFQuestReward.Req();
			Req.idx = QuestIndex;
			Req.SetCallBack(ReceiveQuestReward);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
		}

		return NewStep;
	}

	/// <summary>
	/// b is computed against value1 before it is overwritten: stored 2 with reply 3 gives false,
	/// reply 5 gives true. The callback then gets the updated idx and value1.
	/// </summary>
	public void ReceiveQuestUpdate(string data)
	{
		EFQuestUpdate.Ack Ack = NJson.Decode<EFQuestUpdate.Ack>(data);
		bool b = false;
		if((Singleton<GameManager>.instance.NetdataManager.GetQuest().value1 + 1) != Ack.value)
		{
			b = true;
		}

		Singleton<GameManager>.instance.NetdataManager.SetQuestValue1(Ack.value);

        if (OnEndQuest != null)
            OnEndQuest(b, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx, Singleton<GameManager>.instance.NetdataManager.GetQuest().value1);
	}

	/// <summary>
	/// Replaces the stored quest record and last quest index with the server's, so the callback
	/// gets the idx and value1 of the record just stored, always with true.
	/// </summary>
	public void ReceiveQuestReward(string data)
	{
		EFQuestReward.Ack Ack = NJson.Decode<EFQuestReward.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 2, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetQuest(Ack.quest);
		Singleton<GameManager>.instance.NetdataManager.SetLastQuestIndex(Ack.lastQuestIdx);

        if (OnEndQuest != null)
            OnEndQuest(true, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx, Singleton<GameManager>.instance.NetdataManager.GetQuest().value1);
	}

	/// <summary>
	/// Returns a new array of the step's rows, or null when the pack or step is missing or after
	/// Clear.
	/// </summary>
	public Questtex.DataSegment[] GetQuestTextData(int QuestId, int Step)
	{
		if(null != QuestTexDic && QuestTexDic.ContainsKey(QuestId) && QuestTexDic[QuestId].ContainsKey(Step))
		{
			return QuestTexDic[QuestId][Step].ToArray();
		}

		return null;
	}

	#region Dailyquest
	/// <summary>
	/// Rows of Type 9999 go to DailyCompleteQuestList and every other row to DailyQuestList; both
	/// are cleared first, so a reload doesn't duplicate rows.
	/// </summary>
	private void LoadDailyQuestList()
	{
		DailyQuestList.Clear();
		DailyCompleteQuestList.Clear();
		foreach(DailyQuest.DataSegment dailyQuest in TableManager.GetDailyQuesttexArray())
		{
			switch(dailyQuest.Type)
			{
				case 9999:
					DailyCompleteQuestList.Add(dailyQuest);
					break;
				default:
					DailyQuestList.Add(dailyQuest);
					break;
			}
		}
	}

	public DailyQuest.DataSegment GetDailyQuestData(int Index, bool bTotal = false)
	{
		// Daily quests stay closed until progress passes DAILYQUEST_OPEN_EPISODE: with a quest
		// whose idx is nonzero that idx is compared, otherwise the last quest index is. With the
		// value 3, idx 3 returns null and idx 4 goes on.
		if(Singleton<GameManager>.instance.NetdataManager.GetQuest() != null &&  Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0 && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value
			|| (Singleton<GameManager>.instance.NetdataManager.GetQuest() == null || Singleton<GameManager>.instance.NetdataManager.GetQuest().idx == 0) && Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
			return null;

		if(DailyQuestList.Count <= 0)
			LoadDailyQuestList();

		// 1=>레벨 오픈 2=>가이드 오픈 
		for(int i = 0; i < DailyQuestList.Count; ++i)
		{
			// A matching row that fails its unlock test doesn't end the search; a later row with
			// the same Index can still be returned, else null. bTotal skips the unlock test.
			if(DailyQuestList[i].Index == Index)
			{
				if(bTotal)
					return DailyQuestList[i];

				if(DailyQuestList[i].OpenType == 0)
				{
					return DailyQuestList[i];
				}
				
				if(DailyQuestList[i].OpenType == 1)
				{
					if(DailyQuestList[i].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
					{
						return DailyQuestList[i];
					}
				}
				else if(DailyQuestList[i].OpenType == 2)
				{
					// The guide test is strict: OpenSubType 5 opens only at guide step 6 or more,
					// while the level test opens at an equal level.
					if(DailyQuestList[i].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide().step) 
					{
						return DailyQuestList[i];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Same episode gate as GetDailyQuestData, then every DailyQuestList row of the given Type with
	/// no unlock filtering, so Type 9999 rows never appear. An empty array means no row matched;
	/// null means the gate is closed.
	/// </summary>
	public DailyQuest.DataSegment[] GetDailyQuestDataByType( int iType)
	{
		if( (Singleton<GameManager>.instance.NetdataManager.GetQuest() != null &&  Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0 && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
		   || ((Singleton<GameManager>.instance.NetdataManager.GetQuest() == null || Singleton<GameManager>.instance.NetdataManager.GetQuest().idx == 0) && Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value) )
			return null;
		
		if( DailyQuestList.Count <= 0 )
			LoadDailyQuestList();
		
		List<DailyQuest.DataSegment> SelList = new List<DailyQuest.DataSegment>();
		
		for(int i = 0; i < DailyQuestList.Count; ++i)
		{
			if( false == DailyQuestList[i].Type.Equals( iType ) )
				continue;
			
			SelList.Add( DailyQuestList[i] );
		}
		
		return SelList.ToArray();
	}

	/// <summary>
	/// Without bTotal, returns rows the player can see and has already been shown: locked rows are
	/// dropped, and unlocked level- or guide-opened rows whose PlayerPrefs flag isn't 1 go to
	/// newlist instead. OpenType 0 and other OpenType values stay. There is no episode gate here,
	/// and the flag is read but never written.
	/// </summary>
	public DailyQuest.DataSegment[] GetDailyQuestList(bool bTotal = false)
	{
		if(DailyQuestList.Count <= 0)
			LoadDailyQuestList();

		if(bTotal)
		{
			return DailyQuestList.ToArray();
		}

		// Works on a copy so the removals below leave DailyQuestList unchanged.
		List<DailyQuest.DataSegment> list = new List<DailyQuest.DataSegment>(DailyQuestList);

		// 1=>레벨 오픈 2=>가이드 오픈 
		List<DailyQuest.DataSegment> newlist = new List<DailyQuest.DataSegment>();
		for(int i = 0; i < list.Count; ++i)
		{
			if(list[i].OpenType == 0)
			{
				continue;
			}
			
			if(list[i].OpenType == 1)
			{
				if(list[i].OpenSubType > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
				{
					// RemoveAt shifts later rows down, so --i makes the next pass look at the row
					// that moved into slot i.
					list.RemoveAt(i);
					--i;
				}
				else
				{
					//	레벨업으로 오픈된 것중 클리어 안한 것
					long accUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
					// The key joins the account UID, the text DailyQuest and the row Index, so UID
					// 1001 with Index 7 reads "1001DailyQuest7" and flags are kept per account.
					if(PlayerPrefs.GetInt(accUID.ToString() + "DailyQuest" + list[i].Index.ToString(), 0 ) != 1)
					{
						newlist.Add(list[i]);
						list.RemoveAt(i);
						--i;
					}
				}
			}
			else if(list[i].OpenType == 2)
			{
				if(list[i].OpenSubType >= Singleton<GameManager>.instance.NetdataManager.GetGuide().step)
				{
					list.RemoveAt(i);
					--i;
				}
				else
				{
					//	가이드 스탭으로 오픈된 것중 클리어 안한 것
					if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + list[i].Index.ToString(), 0 ) != 1)
					{
						newlist.Add(list[i]);
						list.RemoveAt(i);
						--i;
					}
				}
			}
		}

		//	레벨업(구글보상, 구글펀) 후 출현한 미션 처리
		if(newlist.Count > 0 && null == Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_NEW_PANEL))
		{
			// Opened only when the panel isn't already shown, so repeated calls don't stack it;
			// the rows it shows are left out of the returned array.
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_NEW_PANEL, new BaseUIRelayData(UI_PANEL.DAILY_QUEST_NEW_PANEL, newlist));
		}

		return list.ToArray();
	}

	public DailyQuest.DataSegment[] GetDailyCompleteQuestList()
	{
		// Reloads both lists while the complete list is empty, which is every call if the table
		// has no Type 9999 rows.
		if(DailyCompleteQuestList.Count <= 0)
			LoadDailyQuestList();

		return DailyCompleteQuestList.ToArray();
	}

	/// <summary>
	/// With a single row for the ID, that row is returned whatever its Type. With several, the
	/// first row whose Type test passes wins. Null comes back when the ID has no rows, the array is
	/// empty or no test passes.
	/// </summary>
	public DailyQuestReward.DataSegment GetDailyQuestReward(int DailyQuestRewardID)
	{
		DailyQuestReward.DataSegment[] dailyRewardSegs = TableManager.GetDailyQuestRewardByDailyRewardID(DailyQuestRewardID);
		if(dailyRewardSegs != null)
		{
			if(dailyRewardSegs.Length == 1)
			{
				return dailyRewardSegs[0];
			}
			else
			{
				for(int i = 0; i < dailyRewardSegs.Length; ++i) 
				{
					switch(dailyRewardSegs[i].Type)
					{
					case 1://Lv 별 
						// Type 1 follows the joined clan's level only for a clan with grade 3 or
						// lower and a level above 0; any other player gets the row whose Value is
						// 1.
						if(null != Singleton<GameManager>.instance.NetdataManager.GetJoinClan() &&
							Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3 &&
							Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level > 0) {
							if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level == dailyRewardSegs[i].Value) {
								return dailyRewardSegs[i];
							}
						} else if(dailyRewardSegs[i].Value == 1) {
							return dailyRewardSegs[i];
						}
						break;
					case 2://vip 별 
						if(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade == dailyRewardSegs[i].Value)
						{
							return dailyRewardSegs[i];
						}
						break;
					case 3://스테이지 진행도 별
						if(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade == dailyRewardSegs[i].Value)
						{
							return dailyRewardSegs[i];
						}
						break;
					}
				}	
			}
		}

		return null;
	}


	/// <summary>
	/// Asks for the entire list (bEntire 1) on the first call and again once server time is past
	/// DailyQuestResetTime plus one day; other calls send 0. With the reset at midnight, a call one
	/// second after the next midnight sees a negative difference and sends a full request.
	/// EndAction replaces any action still pending, and bFirstReq is cleared before the reply
	/// arrives.
	/// </summary>
	public void CheckDailyQuest(System.Action EndAction = null)
	{
		EFDailyQuestList.Req Req = new EFDailyQuestList.Req();
		
		if(false == bFirstReq)
		{
			if((DailyQuestResetTime.AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds < 0)
			{
				bFirstReq = true;
			}
		}
		
		DailyCheckEndAction = EndAction;

		Req.bEntire = bFirstReq ? 1 : 0;
		
		bFirstReq = false;
		
		Req.SetCallBack(ReceiveDailyQuest);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
		
	}
	
	/// <summary>
	/// Stores the reset time, the list and the max count, then syncs RewardDailyQuestIndexList:
	/// state 1 adds an index once, any other state removes it, and indices absent from this reply
	/// keep their earlier membership. The end action runs once and is cleared before the refresh
	/// event fires.
	/// </summary>
	private void ReceiveDailyQuest(string data)
	{
		EFDailyQuestList.Ack Ack = NJson.Decode<EFDailyQuestList.Ack>(data);
		
		DailyQuestResetTime = Ack.resetDate;

		Singleton<GameManager>.instance.NetdataManager.SetDailyQuestList(Ack.dailyQuests.ToArray());
		DailyQuestMaxCount = Ack.maxCount;
		for(int i = 0; i < Ack.dailyQuests.Count; ++i)
		{
			if(Ack.dailyQuests[i].state == 1)
			{
				if(false == RewardDailyQuestIndexList.Contains(Ack.dailyQuests[i].idx))
				{
					RewardDailyQuestIndexList.Add(Ack.dailyQuests[i].idx);
				}
			}
			else 
			{
				if(RewardDailyQuestIndexList.Contains(Ack.dailyQuests[i].idx))
				{
					RewardDailyQuestIndexList.Remove(Ack.dailyQuests[i].idx);
				}
			}
		}

		if(null != DailyCheckEndAction)
			DailyCheckEndAction();

		DailyCheckEndAction = null;
		
		EventListener.TriggerEvent("RefreshDailyQuestList");
	}

	/// <summary>
	/// Both overloads send the same reward request, for one index or many; ReceiveDailyQuestReward
	/// handles either.
	/// </summary>
	public void DailyQuestReward(int QuestIndex)
	{
		EFDailyQuestReward.Req Req = new EFDailyQuestReward.Req();
		Req.idxList.Add(QuestIndex);
		Req.SetCallBack(ReceiveDailyQuestReward);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
	}

	public void DailyQuestReward(int[] QuestIndexArray)
	{
		EFDailyQuestReward.Req Req = new EFDailyQuestReward.Req();
		Req.idxList.AddRange(QuestIndexArray);
		Req.SetCallBack(ReceiveDailyQuestReward);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
	}

	private void ReceiveDailyQuestReward(string data)
	{
		EFDailyQuestReward.Ack Ack = NJson.Decode<EFDailyQuestReward.Ack>(data);

		// The reward info calls differ only in their fourth argument, chosen by whether more than
		// one index came back.
		if(Ack.idxList.Count > 1) {
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 3, 0, 0, 0);
		} else {
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 3, 0, 6, 0);
		}

		//	VIP레벨 변경시 레벨업 팝업 처리
		if(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < Ack.vip.grade) {
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_LEVELUP_PANEL, new BaseUIRelayData(UI_PANEL.VIP_LEVELUP_PANEL, Ack.vip.grade));
		}
		Singleton<GameManager>.instance.NetdataManager.SetVIP(Ack.vip.grade, Ack.vip.points);
		
		// Each rewarded index leaves RewardDailyQuestIndexList, so IsRewardDailyQuest and
		// RewardDailyQuestCount stop counting it, and NetdataManager marks it rewarded.
		for(int i = 0; i < Ack.idxList.Count; ++i)
		{
			if(RewardDailyQuestIndexList.Contains(Ack.idxList[i]))
			{
				RewardDailyQuestIndexList.Remove(Ack.idxList[i]);
			}
			
			Singleton<GameManager>.instance.NetdataManager.SetRewardedDailyQuest(Ack.idxList[i]);		
		}

		EventListener.TriggerEvent("RefreshDailyQuestList");
	}

	public DateTime GetDailyQuestResetTime()
	{
		return DailyQuestResetTime;
	}

	/// <summary>
	/// Returns false while the index is in RewardDailyQuestIndexList and true otherwise, including
	/// for indices never reported.
	/// </summary>
	public bool IsRewardDailyQuest(int DailyQuestIndex)
	{
		if(RewardDailyQuestIndexList.Contains(DailyQuestIndex))
		{
			return false;
		}

		return true;
	}

	
	/// <summary>
	/// With bTotal, the raw number of listed indices. Otherwise each listed index is looked up in
	/// DailyQuestList, then in DailyCompleteQuestList if absent, and counted only when its row
	/// passes GetDailyQuestData's unlock rules; indices in neither list, or with an OpenType other
	/// than 0, 1 or 2, aren't counted.
	/// </summary>
	public int RewardDailyQuestCount(bool bTotal = false)
	{

		if(bTotal)
			return RewardDailyQuestIndexList.Count;
		
		if(DailyQuestList.Count <= 0)
			LoadDailyQuestList();
		
		// 1=>레벨 오픈 2=>가이드 오픈 카운트만큼만 
		int iTotalCount = 0;
		for(int r = 0; r < RewardDailyQuestIndexList.Count; ++r)
		{
			bool found = false;
			for(int d = 0; d < DailyQuestList.Count; ++d)
			{
				if(RewardDailyQuestIndexList[r] == DailyQuestList[d].Index)
				{
					if(DailyQuestList[d].OpenType == 0)
					{
						++iTotalCount;
					}
					else if(DailyQuestList[d].OpenType == 1)
					{
						if(DailyQuestList[d].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
						{
							++iTotalCount;
						}
					}
					else if(DailyQuestList[d].OpenType == 2)
					{
						if(DailyQuestList[d].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide().step) 
						{
							++iTotalCount;
						}
					}

					found = true;
					break;
				}
			}
			
			if(!found) {
				for(int d = 0; d < DailyCompleteQuestList.Count; ++d)
				{
					if(RewardDailyQuestIndexList[r] == DailyCompleteQuestList[d].Index)
					{
						if(DailyCompleteQuestList[d].OpenType == 0)
						{
							++iTotalCount;
						}
						else if(DailyCompleteQuestList[d].OpenType == 1)
						{
							if(DailyCompleteQuestList[d].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
							{
								++iTotalCount;
							}
						}
						else if(DailyCompleteQuestList[d].OpenType == 2)
						{
							if(DailyCompleteQuestList[d].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide().step) 
							{
								++iTotalCount;
							}
						}
						break;
					}
				}
			}
		}
		
		return iTotalCount;
	}

	/// <summary>
	/// Counts unlocked level- or guide-opened rows whose PlayerPrefs flag is 1, the opposite of the
	/// test GetDailyQuestList uses to fill newlist; OpenType 0 rows are never counted. It doesn't
	/// load the table, so it returns 0 until another call has filled DailyQuestList.
	/// </summary>
	public int NewQuestCount()
	{
		List<DailyQuest.DataSegment> list = new List<DailyQuest.DataSegment>(DailyQuestList);

		// 1=>레벨 오픈 2=>가이드 오픈 
		int newQuestCount = 0;
		for(int i = 0; i < list.Count; ++i)
		{
			if(list[i].OpenType == 0)
			{
				continue;
			}
			
			if(list[i].OpenType == 1)
			{
				if(list[i].OpenSubType > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
				{
					list.RemoveAt(i);
					--i;
				}
				else
				{
					long accUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
					if(PlayerPrefs.GetInt(accUID.ToString() + "DailyQuest" + list[i].Index.ToString(), 0 ) == 1) {
						newQuestCount++;
					}
				}
			}
			else if(list[i].OpenType == 2)
			{
				if(list[i].OpenSubType >= Singleton<GameManager>.instance.NetdataManager.GetGuide().step)
				{
					list.RemoveAt(i);
					--i;
				}
				else
				{
					if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + list[i].Index.ToString(), 0 ) == 1) {
						newQuestCount++;
					}
				}
			}
		}

		return newQuestCount;
	}

	#endregion

	/// <summary>
	/// Empties and nulls the two daily lists and the quest text dictionary;
	/// RewardDailyQuestIndexList and the other fields keep their values. Afterwards, methods that
	/// read the nulled fields, such as CheckQuest through QuestTexDic.Count, throw
	/// NullReferenceException; GetQuestTextData is the only one that checks for null.
	/// </summary>
	public void Clear()
	{
		DailyQuestList.Clear();
		DailyQuestList = null;

		DailyCompleteQuestList.Clear();
		DailyCompleteQuestList = null;

		QuestTexDic.Clear();
		QuestTexDic = null;
	}
}
