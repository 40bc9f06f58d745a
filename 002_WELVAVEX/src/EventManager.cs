/*
 * Keeps event definitions downloaded as a versioned JSON file from the CDN, together with this
 * account's per-event progress from the game server, and answers UI queries that combine the two.
 * SetEventVersion starts GetEventCor when the reported version differs from the loaded one. That
 * coroutine decodes the file, keeps only the items meant for the current server domain and group,
 * stores the version and fires "GetEventList". EventListReq and EventListAck fill eventList with
 * server progress (state, current sequence, per-condition details), and most state, reward and
 * list queries read both that list and the local time from NetdataManager. Popup and new-label
 * bookkeeping is kept per account in PlayerPrefs, under keys prefixed with the account UID.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WELVAVEX;

// 이벤트 매니저
public class EventManager
{
	/// <summary>
	/// Per-event progress from the game server, replaced whole by EventListAck and edited by
	/// SetEventInfo. It stays null until the first ack; GetEventInfo and GetEventSeqNo check for
	/// null before iterating it.
	/// </summary>
	public List<WELVAVEX.EFEventList.Item> eventList;
	/// <summary>
	/// Popups still to be shown in this session. SetShowEventPopupList fills it, RemoveEventPopup
	/// shrinks it and GetEventPopupList(int) filters it. The parameterless GetEventPopupList
	/// declares a local of the same name and does not touch this field.
	/// </summary>
	public List<WELVAVEX.Event.PopUp> showEventPopupList;
	
	/// <summary>
	/// Maps an event item to the Time.time of its last chat notice, so CheckChatNotice can repeat a
	/// notice at the interval in the condition's type2. Entries are added and updated but never
	/// removed here.
	/// </summary>
	private Dictionary<WELVAVEX.Event.Item, float> chatNotice = new Dictionary<WELVAVEX.Event.Item, float>();
	
	/// <summary>
	/// Starts as a default Event so queries made before the first download read its defaults.
	/// GetEventCor replaces it whole, including its data, popUp, language and urls maps.
	/// </summary>
	public WELVAVEX.Event eventData = new WELVAVEX.Event();
	/// <summary>
	/// Version asked for by the latest SetEventVersion. GetEventUrl puts it into the file name, and
	/// it is copied into eventData.version only after a successful decode.
	/// </summary>
	public long downloadEventVersion;
	
	//============================================================
	/**
	 * @brief EventManager를 생성자
	 * @param 
	 * @return void
	 * @remarks 
	 */
	//============================================================
	public EventManager() 
	{
	}
	// 이벤트 버전
	public void SetEventVersion(long eventVersion)
	{
		// An equal version does nothing. Because the stored version changes only on a successful
		// download, a failed download is retried the next time the same version is reported.
		if(Singleton<GameManager>.instance.EventManager.eventData.version != eventVersion)
		{
			downloadEventVersion = eventVersion;
			// EventManager does not derive from MonoBehaviour, so the coroutine has to run on the
			// GameManager instance.
			Singleton<GameManager>.instance.StartCoroutine(GetEventCor());
		}
	}

	// check event image url.
	public string GetImageUrl(string index)
	{
		// The last path part comes from GetURL, which picks a file name by language and market.
		// When no name matches, GetURL returns an empty string and the URL ends at the EventImage
		// folder.
		return string.Format("http://{0}:{1}{2}{3}/Event/EventImage/{4}", NetworkMessenger.CDNAddress, NetworkMessenger.CDNPort, NetworkMessenger.CDNRoot, NetworkMessenger.CDNServType, GetURL(index));
	}
	string GetEventUrl()
	{
		// The file name embeds the version, so version 12 reads "event.12.json" from the Event
		// folder under the configured CDN root and service type.
		return string.Format("http://{0}:{1}{2}{3}/Event/event.{4}.json", NetworkMessenger.CDNAddress, NetworkMessenger.CDNPort, NetworkMessenger.CDNRoot, NetworkMessenger.CDNServType, downloadEventVersion);
	}

	/// <summary>
	/// Downloads, decodes and filters the event file. The version is stored and "GetEventList" is
	/// fired only on success. On error, the previous eventData is left unchanged.
	/// </summary>
	IEnumerator GetEventCor()
	{
		WWW www = new WWW(GetEventUrl());
			
		// Yields the WWW object each frame until the transfer reports done.
		while(!www.isDone)
			yield return www;
		

		// An empty or null error string is treated as success.
		if(string.IsNullOrEmpty(www.error))
		{
			eventData = NJson.Decode<WELVAVEX.Event>(www.text);
			
			// Collects the items visible to this server group. It takes the place of the decoded
			// data below.
			Dictionary<string, WELVAVEX.Event.Item> list = new Dictionary<string, WELVAVEX.Event.Item>();
			string domain = Singleton<GameManager>.instance.NetdataManager.GetServerGroupDomain(Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex());
			foreach(string key in eventData.data.Keys)
			{
				WELVAVEX.Event.Item item = eventData.data[key];
				
				// An item with no domain is global and is kept on every server.
				if(string.IsNullOrEmpty(item.domain))
				{
					list.Add(key, item);
				}
				else
				{
					// A domain-specific item needs a matching domain, and then either serverGroup
					// 0 (every group in the domain) or the current group index. For example, with
					// a matching domain, an item for group 3 is dropped while the player is on
					// group 2.
					if(domain.Equals(item.domain))
					{
						if(item.serverGroup == 0 || item.serverGroup == Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex())
						{
							list.Add(key, item);
						}
					}
				}
			}
			// Keys are preserved, so GetEventItem can still look items up by the decimal string of
			// their idx.
			eventData.data = list;
			
			// Set only after filtering, so a reader that checks the version never sees the
			// unfiltered data under the new number.
			Singleton<GameManager>.instance.EventManager.eventData.version = downloadEventVersion;
			
			SetLocalPushHotTime();
				
			www.Dispose();
			// Listeners are notified only after data, version and push setup are in place.
			EventListener.TriggerEvent("GetEventList");
		}
		else
		{
			// On failure eventData and its version stay as they were, and only the error is shown.
			Util.ShowWWWError(www.error);
			www.Dispose();
		}
	}
	
 	// 이벤트정보를 요청한다
	public void EventListReq()
	{
		// The reply arrives through EventListAck as a raw JSON string.
		EFEventList.Req efeventReq = new EFEventList.Req();
		efeventReq.SetCallBack(EventListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, efeventReq);
	}
	
	void EventListAck(string data)
	{
		// The ack's iList carries each event's server state, current sequence number and
		// per-condition details.
		EFEventList.Ack ack = NJson.Decode<EFEventList.Ack>(data);
		
		// Replaces the whole progress list. The state queries below read it through GetEventInfo
		// and direct loops.
		Singleton<GameManager>.instance.EventManager.eventList = ack.iList;
        // Three listener events refresh the event button and the event panels once the new
        // progress is stored.
        EventListener.TriggerEvent("UpdateEventButton");
		EventListener.TriggerEvent("UpdateEventInfo");
		EventListener.TriggerEvent("UpdateDailyEventInfo");
	}
	
	//============================================================
	/**
	 * @brief index에 따른 eventItem 정보를 return
	 * @param index
	 * @return Event.Item eventItem
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item GetEventItem(long index)
	{
		// Returns null for an unknown idx. Every lookup by idx in this class goes through this
		// dictionary key form.
		if(eventData.data.ContainsKey(index.ToString()))
			return eventData.data[index.ToString()];

		return null;
	}
	
	//============================================================
	/**
	 * @brief index에 따른 첫 eventCondition 정보를 return
	 * @param index
	 * @return Event.Condition eventCondition
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item.Cond GetEventCondition(long index)
	{
		// Returns the first condition of the first sequence in Dictionary enumeration order. The
		// code does not sort by sequence number, so "first" depends on that order.
		WELVAVEX.Event.Item eventItem = GetEventItem(index);
		if(eventItem != null)
		{				
			// An event with no sequences, or whose first enumerated sequence is empty, yields null
			// even if a later sequence holds conditions.
			if(eventItem.conditions.Count > 0)
			{
				// The outer key is the sequence number as a string. The inner map holds that
				// sequence's conditions under their own keys.
				Dictionary<string, Dictionary<string, WELVAVEX.Event.Item.Cond>>.Enumerator itConditions = eventItem.conditions.GetEnumerator();
				itConditions.MoveNext();
				
				if(itConditions.Current.Value.Count > 0)
				{
					Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itCondition = itConditions.Current.Value.GetEnumerator();
					itCondition.MoveNext();
					return itCondition.Current.Value;
				}
				else
					return null;
			}
			else
				return null;
		}
		else
			return null;			
	}
	
	//============================================================
	/**
	 * @brief index에 따른 모든 eventCondition list 정보를 return
	 * @param index
	 * @return Event.Condition eventConditionList
	 * @remarks 
	 */
	//============================================================
	public List<WELVAVEX.Event.Item.Cond> GetEventConditionList(long index)
	{
		// Returns an empty list, never null, when the event is unknown.
		List<WELVAVEX.Event.Item.Cond> list = new List<WELVAVEX.Event.Item.Cond>();
		
		WELVAVEX.Event.Item eventItem = GetEventItem(index);
		if(eventItem != null)
		{				
			// joinType 1 takes every sequence. Other join types take only sequences up to the one
			// GetEventSeqNo reports.
			if(eventItem.joinType == 1)
			{
				// 전체시퀀스 ( 참여타입 : 0 설문, 1 일상, 2 기간제 )
				Dictionary<string, Dictionary<string, WELVAVEX.Event.Item.Cond>>.Enumerator itConditions = eventItem.conditions.GetEnumerator();
				while(itConditions.MoveNext())
				{
					foreach(WELVAVEX.Event.Item.Cond eventCondition in itConditions.Current.Value.Values)
					{
						list.Add(eventCondition);
					}
				}
			}
			else
			{
				// 현재진행중인 시퀀스까지 ( 참여타입 : 0 설문, 1 일상, 2 기간제 )
				int curSeq = GetEventSeqNo(eventItem);
				Dictionary<string, Dictionary<string, WELVAVEX.Event.Item.Cond>>.Enumerator itConditions = eventItem.conditions.GetEnumerator();
				while(itConditions.MoveNext())
				{
					// Keys are parsed as integers, so a non-numeric sequence key throws
					// FormatException. For example, with curSeq 2 and keys "1", "2", "3", only
					// sequences 1 and 2 are added. joinType 0 gives curSeq 0, so only keys up to
					// "0" pass.
					if (curSeq >= int.Parse(itConditions.Current.Key))
					{
						foreach( WELVAVEX.Event.Item.Cond eventCondition in itConditions.Current.Value.Values )
						{
							list.Add(eventCondition);
						}
					}
				}
			}
		}
		
		return list;
	}
	
	//============================================================
	/**
	 * @brief index에 따른 eventCondition 정보를 return
	 * @param index, seqNo
	 * @return Event.Condition eventConditionList
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item.Cond GetEventCondition(long index, int seqNo)
	{
		WELVAVEX.Event.Item eventItem = GetEventItem(index);
		if(eventItem != null)
		{				
			// Both checks are needed: the key must exist and its sequence must hold at least one
			// condition. The first enumerated condition is then returned.
			if(eventItem.conditions.ContainsKey(seqNo.ToString()) && eventItem.conditions[seqNo.ToString()].Count > 0)
			{	
				Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itCondition = eventItem.conditions[seqNo.ToString()].GetEnumerator();
				itCondition.MoveNext();
				return itCondition.Current.Value;
			}
			else
				return null;
		}
		else
			return null;			
	}

	//============================================================
	/**
	 * @brief eventCondition에 따른 eventReward 정보를 return
	 * @param cond, vipGrade
	 * @return Reward eventReward
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Reward GetEventReward(WELVAVEX.Event.Item.Cond cond, int vipGrade = -1)
	{
		// -1 means no VIP filter and returns the first reward. Otherwise the first reward whose
		// inclusive vip.from..vip.to range holds the grade is returned. For example, with rewards
		// ranged 0–0 and 1–5, grade 3 gives the second and grade 7 gives null.
		if (vipGrade == -1) 
		{
			if (cond.rewards.Count > 0)
			{
				return cond.rewards[0];
			}
		} 
		else
		{
			for (int i = 0; i < cond.rewards.Count; i++) 
			{
				if (cond.rewards [i].vip.from <= vipGrade && cond.rewards [i].vip.to >= vipGrade) 
				{
					return cond.rewards [i];
				}
			}
		}
		
		// Reached when the list is empty or no range covers the grade.
		return null;
	}
	
	//============================================================
	/**
	 * @brief eventCondition에 따른 eventReward 정보를 return
	 * @param cond, vipGrade
	 * @return Reward eventReward
	 * @remarks 
	 */
	//============================================================
	public List<WELVAVEX.Event.Reward> GetEventRewardList(WELVAVEX.Event.Item.Cond cond, int vipGrade = -1)
	{
		// With -1 every reward is returned. Otherwise every reward whose inclusive VIP range holds
		// the grade is returned, and the result may be empty.
		List<WELVAVEX.Event.Reward> list = new List<WELVAVEX.Event.Reward>();
			
		if (vipGrade == -1) 
		{							
			list.AddRange( cond.rewards );
		} 
		else
		{
			for (int i = 0; i < cond.rewards.Count; i++) 
			{
				if(cond.rewards[i].vip.from <= vipGrade && cond.rewards[i].vip.to >= vipGrade)
				{
					list.Add(cond.rewards[i]);
				}
			}
		}

		return list;
	}
	
	//============================================================
	/**
	 * @brief eventItem에 따른 eventReward 정보를 return
	 * @param eventItem, seqNo, vipGrade
	 * @return Reward eventReward
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Reward GetEventReward(WELVAVEX.Event.Item eventItem, int seqNo = -1, int vipGrade = -1)
	{
		// Here -1 means the event's current sequence from GetEventSeqNo. In GetEventRewardList for
		// an item, -1 means every sequence instead.
		if (seqNo == -1)
		{
			seqNo = GetEventSeqNo(eventItem);
		}
		// A sequence missing from conditions gives null.
		if(eventItem.conditions.ContainsKey(seqNo.ToString()))
		{	
			Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itConditions = eventItem.conditions[seqNo.ToString()].GetEnumerator();
			// Walks the sequence's conditions in enumeration order. The first condition that has a
			// reward (with no grade), or the first reward whose range holds the grade, ends the
			// search.
			while(itConditions.MoveNext())
			{
				if (vipGrade == -1)
				{
					if (itConditions.Current.Value.rewards.Count > 0)
					{	
						return itConditions.Current.Value.rewards[0];
					}
				}
				else
				{
					for (int i = 0; i < itConditions.Current.Value.rewards.Count; i++)
					{
						// Both bounds are inclusive, so a reward ranged 2–4 matches grades 2, 3
						// and 4.
						if (itConditions.Current.Value.rewards[i].vip.from <= vipGrade)
						{
							if (itConditions.Current.Value.rewards[i].vip.to >= vipGrade)
							{
								return itConditions.Current.Value.rewards[i];
							}
						}
					}
				}
			}	
		}

		return null;
	}
	
	//============================================================
	/**
	 * @brief eventItem에 따른 eventReward Value를 return
	 * @param eventItem, seqNo, vipGrade
	 * @return List<Reward> eventRewardList
	 * @remarks 
	 */
	//============================================================
	public List<WELVAVEX.Event.Reward> GetEventRewardList(WELVAVEX.Event.Item eventItem, int seqNo = -1, int vipGrade = -1)
	{
		// Returns an empty list when the requested sequence is missing.
		List<WELVAVEX.Event.Reward> rewardList = new List<WELVAVEX.Event.Reward>();
		
		// Unlike GetEventReward for an item, -1 here collects rewards from every sequence, not
		// just the current one.
		if(seqNo == -1)
		{
			// seqNo가 -1이면 모든 보상 추가
			Dictionary<string, Dictionary<string, WELVAVEX.Event.Item.Cond>>.Enumerator itAllConditions = eventItem.conditions.GetEnumerator();
			while(itAllConditions.MoveNext())
			{
				Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itConditions = itAllConditions.Current.Value.GetEnumerator();
				while(itConditions.MoveNext())
				{
					if (vipGrade == -1)
					{
						rewardList.AddRange(itConditions.Current.Value.rewards);
					}
					else
					{
						// This probe asks whether the event's current sequence has a reward whose
						// VIP range covers grade 0. It does not depend on the loop, so every
						// condition takes the same branch. If no such reward exists, rewards are
						// filtered by the given grade. If one exists, only rewards ranged exactly
						// 0–0 are kept, whatever grade was passed.
						if(GetEventReward(eventItem, -1, 0) == null)
						{
							for(int i = 0; i < itConditions.Current.Value.rewards.Count; ++i)
							{
								if(itConditions.Current.Value.rewards[i].vip.from <= vipGrade)
								{
									if(itConditions.Current.Value.rewards[i].vip.to >= vipGrade)
									{
										rewardList.Add(itConditions.Current.Value.rewards[i]);
									}
								}
							}
						}
						else
						{
							// Example: the current sequence has a reward ranged 0–0, so the probe
							// is non-null. A call with vipGrade 5 then collects only the 0–0
							// rewards.
							for(int i = 0; i < itConditions.Current.Value.rewards.Count; ++i)
							{
								if(itConditions.Current.Value.rewards[i].vip.from == 0)
								{
									if(itConditions.Current.Value.rewards[i].vip.to == 0)
									{
										rewardList.Add(itConditions.Current.Value.rewards[i]);
									}
								}
							}
						}
					}
				}	
			}
		}
		else
		{
			// seqNo에 따른 보상 추가
			if(eventItem.conditions.ContainsKey(seqNo.ToString()))
			{	
				// Only the conditions of the named sequence are read. The VIP handling below
				// repeats the branch used for all sequences.
				Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itConditions = eventItem.conditions[seqNo.ToString()].GetEnumerator();
				while(itConditions.MoveNext())
				{
					if (vipGrade == -1)
					{
						rewardList.AddRange(itConditions.Current.Value.rewards);
					}
					else
					{
						// Same grade-0 probe on the current sequence as above. It is independent
						// of the seqNo being listed.
						if(GetEventReward(eventItem, -1, 0) == null)
						{
							for(int i = 0; i < itConditions.Current.Value.rewards.Count; ++i)
							{
								if(itConditions.Current.Value.rewards[i].vip.from <= vipGrade)
								{
									if(itConditions.Current.Value.rewards[i].vip.to >= vipGrade)
									{
										rewardList.Add(itConditions.Current.Value.rewards[i]);
									}
								}
							}
						}
						else
						{
							for(int i = 0; i < itConditions.Current.Value.rewards.Count; ++i)
							{
								if(itConditions.Current.Value.rewards[i].vip.from == 0)
								{
									if(itConditions.Current.Value.rewards[i].vip.to == 0)
									{
										rewardList.Add(itConditions.Current.Value.rewards[i]);
									}
								}
							}
						}
					}
				}
			}
		}
	
		return rewardList;
	}

	//============================================================
	/**
	 * @brief 노출중인 event
	 * @param void
	 * @return List<Event.Item> eventList
	 * @remarks 
	 */
	//============================================================		
	public List<WELVAVEX.Event.Item> GetExposeEventList()
	{
		// Builds the list shown in the event panel from five buckets. Bucket 1 holds claimable
		// rewards. Bucket 2 holds one in-progress level-reach event. Bucket 4 holds other
		// conditions, bucket 3 the remaining level events and bucket 5 ended events.
		List<WELVAVEX.Event.Item> exposeEventList = new List<WELVAVEX.Event.Item>();
		
		List<WELVAVEX.Event.Item> tempEventList1 = new List<WELVAVEX.Event.Item>();
		List<WELVAVEX.Event.Item> tempEventList2 = new List<WELVAVEX.Event.Item>();
		List<WELVAVEX.Event.Item> tempEventList3 = new List<WELVAVEX.Event.Item>();
		List<WELVAVEX.Event.Item> tempEventList4 = new List<WELVAVEX.Event.Item>();
		List<WELVAVEX.Event.Item> tempEventList5 = new List<WELVAVEX.Event.Item>();
		
		foreach(WELVAVEX.Event.Item item in eventData.data.Values)
		{			
			// The exposure window runs from expose time to the end time from GetEventEndDateTime,
			// which a ttl can move. Both comparisons are strict.
			if(item.date.expose < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(item) > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
			{
				// State is computed before the filters below, so events that are then skipped
				// still pay for a GetEventState call.
				EVENT_STATE state = GetEventState(item.idx);
				
				// Also skipped: uiType 4 when the service value is 2, and joinType 2 events.
				// Expired events, and events whose first condition is null, reach no bucket.
				if(item.uiType == 0) // 팝업 이벤트
					continue;
				if(Singleton<GameManager>.instance.NetdataManager.GetService() == 2 && item.uiType == 4)
					continue;
				if(item.joinType == 2) // 기간제 이벤트
					continue;
				
				if(state == EVENT_STATE.EXPIRED)
				{
					// do nothing
				}
				else
				{
					WELVAVEX.Event.Item.Cond eventCondition = GetEventCondition(item.idx);
					if(eventCondition != null)
					{
						
						if(state == EVENT_STATE.END)
						{
							tempEventList5.Add(item);
						}
						else
						{
							// rewardType 2 in CONDITION_COMPLETE or EVENT_COMPLETE goes to bucket
							// 1. In other states it falls through to the level and general checks
							// below.
							if(eventCondition.rewardType == 2) // 수령가능
							{
								if(state == EVENT_STATE.CONDITION_COMPLETE || state == EVENT_STATE.EVENT_COMPLETE)
								{
									tempEventList1.Add(item); // 보상수령
									continue;
								}
							}
							// Bucket 2 takes only the first category-6 event met, in data
							// enumeration order, that is ING or CONDITION_COMPLETE. Every other
							// category-6 event goes to bucket 3 whatever its state.
							if(tempEventList2.Count == 0 && eventCondition.category == 6) // 레벨달성
							{
								if(state == EVENT_STATE.ING || state == EVENT_STATE.CONDITION_COMPLETE)
								{
									tempEventList2.Add(item);
									continue;
								}
							}
							if(eventCondition.category == 6) // 레벨달성
							{
								tempEventList3.Add(item);
							}
							else
							{
								tempEventList4.Add(item);
							}
						}
					}
				}
			}
		}
		
		// Bucket 4 is placed before bucket 3, so the result reads: claimable, one active level
		// event, other events, remaining level events, ended events.
		exposeEventList.AddRange(tempEventList1);
		exposeEventList.AddRange(tempEventList2);
		exposeEventList.AddRange(tempEventList4);
		exposeEventList.AddRange(tempEventList3);
		exposeEventList.AddRange(tempEventList5);

		return exposeEventList;
	}
	
	//============================================================
	/**
	 * @brief 현재 진행중인 event
	 * @param void
	 * @return List<Event.Item> eventList
	 * @remarks 
	 */
	//============================================================		
	public List<WELVAVEX.Event.Item> GetCurrentEventList()
	{
		// Unlike the exposure window, this uses the start time. An event that is exposed but not
		// yet started (READY) is left out.
		List<WELVAVEX.Event.Item> currentEventList = new List<WELVAVEX.Event.Item>();
				
		foreach(WELVAVEX.Event.Item item in eventData.data.Values)
		{
			if(item.date.start < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(item) > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
			{
				currentEventList.Add(item);
			}
		}
		
		return currentEventList;
	}
	
	//============================================================
	/**
	 * @brief update per second
	 * @param void
	 * @return void
	 * @remarks 
	 */
	//============================================================
	public void UpdatePerSecond()
	{
		// The only per-second work here is the chat notice check.
		CheckChatNotice();
	}

	//============================================================
	/**
	 * @brief ChatNotice chk
	 * @param void
	 * @return void
	 * @remarks 
	 */
	//============================================================
	void CheckChatNotice()
	{
		// Notices run in the lobby, or in a game whose dungeon mode is not 1201. Every other app
		// state returns at once.
		if(Singleton<GameManager>.instance.AppStateManager.GetAppState() != AppStateManager.APP_STATE.APP_STATE_LOBBY)
		{
			if(!(Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() != 1201))
			{
				return;
			}
		}
		
		// Only current events whose first condition is category 7 with type1 2 take part. type2 is
		// the repeat interval in seconds, measured against Time.time.
		List<WELVAVEX.Event.Item> currentEventList = GetCurrentEventList();
		foreach(WELVAVEX.Event.Item eventItem in currentEventList)
		{
			WELVAVEX.Event.Item.Cond eventCondition = GetEventCondition(eventItem.idx);
			if(eventCondition != null && eventCondition.category == 7 && eventCondition.type1 == 2)
			{
				if(chatNotice.ContainsKey(eventItem))
				{
					// Strictly greater. With type2 300 and the last notice at 100 s, the next
					// fires on the first check after 400 s.
					if(Time.time - chatNotice[eventItem] > eventCondition.type2)
					{
						chatNotice[eventItem] = Time.time;
						Singleton<GameManager>.instance.ChatManager.SetMessageList(eventItem);
						// Within the first second after a level load, the message list and
						// timestamp are still updated, but the notification itself is skipped
						// until the next interval.
						if(Time.timeSinceLevelLoad > 1f)
						{
							Util.ChatNotification(Util.GetEncodingChatMessage(eventItem));
						}
					}
				}
				else
				{
					// The first sighting of an event records the time and posts the notice at
					// once.
					chatNotice.Add(eventItem, Time.time);
					Singleton<GameManager>.instance.ChatManager.SetMessageList(eventItem);
					if(Time.timeSinceLevelLoad > 1f)
					{
						Util.ChatNotification(Util.GetEncodingChatMessage(eventItem));
					}
				}
			}
		}
	}
	
	//============================================================
	/**
	 * @brief 이벤트 상태 
	 * @param event index
	 * @return EVENT_STATE
	 * @remarks 
	 */
	//============================================================
	public EVENT_STATE GetEventState(long index)
	{
		// Decision order: unknown item gives NONE. Between expose and start gives READY. Between
		// start and end, the state is derived. Anything else gives EXPIRED, including times before
		// exposure and a moment exactly equal to start, where both strict tests fail.
		EVENT_STATE state = EVENT_STATE.NONE;
		
		WELVAVEX.Event.Item eventItem = GetEventItem(index);
		// This local shadows the eventData field and holds server progress, not the downloaded
		// definitions.
		WELVAVEX.EFEventList.Item eventData = GetEventInfo(index);
		if(eventItem == null)
		{
			state = EVENT_STATE.NONE;
		}
		else if(eventItem.date.expose < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && eventItem.date.start > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
		{
			state = EVENT_STATE.READY;
		}
		else if(eventItem.date.start < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem) > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
		{		
			// A uiType 6 event ignores server progress and maps the state of the current fund
			// goods. State 0 with an account level above the IREL_FUND_LIMIT_LEVEL parameter
			// becomes EXPIRED. Otherwise 0 to 3 map to READY, ING, CONDITION_COMPLETE and END, and
			// any other value leaves NONE.
			if(eventItem.uiType == 6) // 펀드
			{
				int state_ = Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods());
				if(state_ == 0 && Singleton<GameManager>.instance.NetdataManager.GetAccount().level > (int)TableManager.GetFixCByParameter("IREL_FUND_LIMIT_LEVEL").Value)
				{
					state = EVENT_STATE.EXPIRED;
				}
				else
				{
					switch(state_)
					{
					case 0:
						state = EVENT_STATE.READY;
						break;
					case 1:
						state = EVENT_STATE.ING;
						break;
					case 2:
						state = EVENT_STATE.CONDITION_COMPLETE;
						break;
					case 3:
						state = EVENT_STATE.END;
						break;
					}
				}
			}
			else if(eventData == null)
			{
				state = EVENT_STATE.ING;
			}
			else
			{
				// Server states 1 to 4 map as marked below. An unlisted value leaves the state at
				// NONE.
				switch(eventData.state)
				{
				case 1: // 진행
					state = EVENT_STATE.ING;
					
					// With default arguments this gathers the rewards of every sequence. An event
					// that has no reward at all stays ING.
					if(GetEventRewardList(eventItem).Count == 0)
					{
						state = EVENT_STATE.ING;
					}
					else
					{
						int totalSeqCount = 0;
						int conditionCheckSeqCount = 0;
						int seqStateEnd = 0;
						
						// The total counts the sequences that hold conditions, as the loop below
						// counts sequence states, one per sequence: END needs every one of them END.
						foreach(Dictionary<string, WELVAVEX.Event.Item.Cond> conditions in eventItem.conditions.Values)
						{
							if(conditions.Count > 0)
								totalSeqCount ++;
						}
						
						// Walks every key, including empty sequences. GetEventSeqNoState cannot
						// report END or CONDITION_COMPLETE for those, so they add to neither
						// counter.
						foreach(string seqNo in eventItem.conditions.Keys)
						{
							EVENT_STATE seqState = GetEventSeqNoState(eventItem.idx, seqNo);
							if(seqState == EVENT_STATE.CONDITION_COMPLETE)
							{
								conditionCheckSeqCount ++;
							}
							else if(seqState == EVENT_STATE.END)
							{
								seqStateEnd++;
							}
						}
						
						// Example with three non-empty sequences: states END, END and
						// CONDITION_COMPLETE give 2 ends out of 3 and one completed condition, so
						// CONDITION_COMPLETE. All three END gives END. No completed condition
						// leaves ING.
						if(totalSeqCount != 0 && totalSeqCount == seqStateEnd)
						{
							state = EVENT_STATE.END;
						}
						else if(totalSeqCount != 0 && conditionCheckSeqCount > 0)
						{
							state = EVENT_STATE.CONDITION_COMPLETE;
						}
					}
					break;
				case 2: // 완료
					state = EVENT_STATE.EVENT_COMPLETE;
					break;
				case 3: // 종료
					state = EVENT_STATE.END;
					break;
				case 4: // 만료
					state = EVENT_STATE.EXPIRED;
					break;
				}
			}
		}
		else
		{
			state = EVENT_STATE.EXPIRED;
		}

		return state;
	}
	
	//============================================================
	/**
	 * @brief 진행중인 이벤트체크
	 * @param event index
	 * @return bool
	 * @remarks 
	 */
	//============================================================		
	public bool IsCurrentEvent(long index)
	{
		// A linear scan over a freshly built list of current events.
		bool ret = false;
		
		List<WELVAVEX.Event.Item> currentEventList = GetCurrentEventList();
		foreach(WELVAVEX.Event.Item item in currentEventList)
		{
			if(item.idx == index)
			{
				ret = true;
				break;
			}
		}
			
		return ret;
	}
	
	//============================================================
	/**
	 * @brief 진행중인 event의 팝업 리스트
	 * @param void
	 * @return List<Event.PopUp>
	 * @remarks 
	 */
	//============================================================		
	public List<WELVAVEX.Event.PopUp> GetEventPopupList()
	{
		// Selects popups whose Available value has bit 1 set. Dates, domain and the seen list are
		// not checked here.
		List<WELVAVEX.Event.PopUp> showEventPopupList = new List<WELVAVEX.Event.PopUp>();
		
		foreach(WELVAVEX.Event.PopUp popup in eventData.popUp.Values)
		{
			// Available is a bit mask. A value of 3 passes this test and also the bit-2 test used
			// in GetShowEventPopupList.
			if((popup.Available & 1) == 1)
			{
				showEventPopupList.Add(popup);
			}
		}
		
		return showEventPopupList;
	}

	//============================================================
	/**
	 * @brief event에 따른 테이블
	 * @param code
	 * @return string
	 * @remarks 
	 */
	//============================================================
	public string GetString(string code)
	{
		// The lookup is language map, then code. An empty code, a missing language or a missing
		// code each give an empty string.
		if(string.IsNullOrEmpty(code))
			return string.Empty;
		
		if(eventData.language.ContainsKey(Util.GetLanguageString()))
		{
			Dictionary<string, string> codeMap = eventData.language[Util.GetLanguageString()];
			if(codeMap.ContainsKey(code))
			{  
				return codeMap[code];
			}
		}		

		return string.Empty;
	}

	/// <summary>
	/// The lookup runs index, then language, then market. A missing level, or an empty index, gives
	/// an empty string.
	/// </summary>
	public string GetURL(string index)
	{
		if(string.IsNullOrEmpty(index))
			return string.Empty;

		if(eventData.urls.ContainsKey(index))
		{
			var urlMap = eventData.urls[index];
			if(urlMap.ContainsKey(Util.GetLanguageString()))
			{
				Dictionary<string, string> marketMap = urlMap[Util.GetLanguageString()];
				// All
				if(marketMap.ContainsKey(0.ToString()))
				{
					return marketMap[0.ToString()];
				}
				// Market
				if(marketMap.ContainsKey(Util.GetServerMarketTpye().ToString()))
				{
					return marketMap[Util.GetServerMarketTpye().ToString()];
				}
			}
		}		
		
		return string.Empty;
	}

	//============================================================
	/**
	 * @brief event에 따른 현재 출석 이벤트
	 * @param void
	 * @return LD.Event.Item
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item GetCurAttendanceEvent()
	{
		// Returns the first current event, in data enumeration order, that has uiType 5 and whose
		// first condition is category 1 with type1 1.
		List<WELVAVEX.Event.Item> currentEventList = GetCurrentEventList();
		
		foreach(WELVAVEX.Event.Item item in currentEventList)
		{
			// UiType == 5 출석
			if(item.uiType == 5)
			{
				var condition = GetEventCondition(item.idx);
				if(condition != null)
				{
					if(condition.category == 1 && condition.type1 == 1)
					{
						return item;
					}
				}
			}
		}
		
		return null;
	}
	
	// return event reward day.
	public int GetAttendanceRewardDay(WELVAVEX.Event.Reward reward)
	{
		// The day is the 1-based position of a sequence in the attendance event's conditions, in
		// enumeration order, whose first condition holds the given reward object.
		WELVAVEX.Event.Item attendanceItem = Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent();
		if(attendanceItem.conditions.Count > 0)
		{
			Dictionary<string, Dictionary<string, WELVAVEX.Event.Item.Cond>>.Enumerator itConditions = attendanceItem.conditions.GetEnumerator();			
			for(int i = 0; i < attendanceItem.conditions.Count; ++i)
			{
				itConditions.MoveNext();	
				Dictionary<string, WELVAVEX.Event.Item.Cond>.Enumerator itConditionDic = itConditions.Current.Value.GetEnumerator();
				// An empty sequence is skipped but still uses up a day number. For example, if the
				// second sequence is empty and the reward is in the third, the result is 3.
				if(!itConditionDic.MoveNext())
					continue;
				foreach( WELVAVEX.Event.Reward tempReward in itConditionDic.Current.Value.rewards )
				{
					// A reference match, so the reward must be the very object held in the current
					// eventData. An equal copy, or an object from an earlier download, returns 0.
					if( object.ReferenceEquals( reward, tempReward ) == true )
					{
						return i + 1; // Day
					}
				}
			}	
		}
		
		return 0;
	}

	//============================================================
	/**
	 * @brief event에 따른 현재 레벨달성 이벤트
	 * @param void
	 * @return LD.Event.Item
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item GetAccountLevelEvent()
	{
		// Sorting by idx makes the lowest-numbered active level event win. In GetExposeEventList,
		// bucket 2 instead depends on dictionary order.
		List<WELVAVEX.Event.Item> exposeEventList = GetExposeEventList();
		
		exposeEventList.Sort( (WELVAVEX.Event.Item a, WELVAVEX.Event.Item b) =>
		                     {
			return a.idx.CompareTo( b.idx );
		} );
		
		foreach(WELVAVEX.Event.Item item in exposeEventList)
		{
			var conditions = GetEventCondition(item.idx);
			if(conditions != null)
			{
				if(conditions.category == 6)
				{
					// Only ING or CONDITION_COMPLETE qualify. A finished or claimed level event is
					// passed over for the next idx.
					EVENT_STATE eventState = GetEventState(item.idx);
					if(eventState == EVENT_STATE.ING || eventState == EVENT_STATE.CONDITION_COMPLETE)
					{
						return item;
					}
				}
			}
		}
		
		return null;
	}
	
	//============================================================
	/**
	 * @brief 새 계정 획득
	 * @param void
	 * @return LD.Event.Item
	 * @remarks type1 : 3  ( 계정생성시 )
	 */
	//============================================================
	public WELVAVEX.Event.Item GetNewAccountEvent()
	{
		// Returns the first current event, in enumeration order, whose first condition is category
		// 1 with type1 3.
		List<WELVAVEX.Event.Item> currentEventList = GetCurrentEventList();
		
		foreach(WELVAVEX.Event.Item item in currentEventList)
		{
			var conditions = GetEventCondition(item.idx);
			if(conditions != null)
			{
				if(conditions.category == 1 && conditions.type1 == 3)
				{
					return item;
				}
			}
		}
		
		return null;
	}
	
	//============================================================
	/**
	 * @brief 계정 진입
	 * @param void
	 * @return LD.Event.Item
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item GetCurLaunchingEvent()
	{
		// Returns the first current joinType 2 event. GetExposeEventList leaves these out, so they
		// are reached only through this lookup.
		List<WELVAVEX.Event.Item> currentEventList = GetCurrentEventList();
		
		foreach(WELVAVEX.Event.Item item in currentEventList)
		{
			if( item.joinType == 2 )
			{
				return item;
			}
		}
		
		return null;
	}

	//============================================================
	/**
	 * @brief 현재 펀드
	 * @param void
	 * @return LD.Event.Item
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item GetCurFundEvent()
	{
		// Built from the exposure list, so expired funds and funds with no condition are never
		// returned. When several exist, the first in bucket order wins.
		List<WELVAVEX.Event.Item> exposeEventList = GetExposeEventList();
		
		foreach(WELVAVEX.Event.Item item in exposeEventList)
		{
			// UiType == 6 펀드
			if(item.uiType == 6)
			{
				return item;
			}
		}
		
		return null;
	}
	//============================================================
	/**
	 * @brief event에 따른 테이블
	 * @param event index
	 * @return LD.EFEventList.Item
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.EFEventList.Item GetEventInfo(long index)
	{
		// Returns null both before the first ack and for an idx the server did not list.
		if(eventList == null)
		{
			return null;
		}
		
		foreach(WELVAVEX.EFEventList.Item item in eventList)
		{
			if(item.idx == index)
				return item;
		}
		
		return null;	
	}
	
	/// <summary>
	/// A null info is ignored.
	/// </summary>
	public void SetEventInfo(WELVAVEX.EFEventList.Item info)
	{
		if(info == null)
			return;
		
		// Removes at most one entry with the same idx, then appends the new one, so updated events
		// move to the end of the list. The break also avoids changing the list while the foreach
		// is still enumerating it.
		foreach(WELVAVEX.EFEventList.Item item in eventList)
		{
			if(item.idx == info.idx)
			{
				eventList.Remove(item);
				break;
			}
		}
		eventList.Add(info);
        // Only the event info listeners are notified, not the button or daily panels that
        // EventListAck refreshes.
        EventListener.TriggerEvent("UpdateEventInfo");
	}

	//============================================================
	/**
	 * @brief event에 따른 sequenceNo
	 * @param eventItem
	 * @return int
	 * @remarks 
	 */
	//============================================================
	public int GetEventSeqNo(WELVAVEX.Event.Item eventItem)
	{
		// joinType 0 has sequence 0. Other join types read seqNo from server progress.
		if(eventItem.joinType == 0)
		{
			return 0;
		}
		else
		{
			// The null-coalesce lets this run before EventListAck has filled eventList.
			foreach(WELVAVEX.EFEventList.Item item in eventList ?? new List<WELVAVEX.EFEventList.Item>())
			{
				if(item.idx == eventItem.idx)
				{
					return item.seqNo;
				}
			}
		
			return 1; // joinType이 0이 아닌데 eventList에 없을때 기본값을 1로. 초기화전에 UI를 띄운경우
		}
	}

	//============================================================
	/**
	 * @brief event에 따른 Value
	 * @param cond
	 * @return int
	 * @remarks 
	 */
	//============================================================
	public int GetEventValue(WELVAVEX.Event.Item.Cond cond)
	{
		// Reads the progress value at details[seqNo][num] for the condition's event. The item is
		// looked up only to obtain its idx.
		WELVAVEX.Event.Item eventItem = Singleton<GameManager>.instance.EventManager.GetEventItem(cond.idx);

		foreach(WELVAVEX.EFEventList.Item item in eventList)
		{
			if(item.idx == eventItem.idx)
			{
				if(item.details.ContainsKey(cond.seqNo.ToString()))
				{
					if(item.details[cond.seqNo.ToString()].ContainsKey(cond.num.ToString()))
					{
						return item.details[cond.seqNo.ToString()][cond.num.ToString()].value;
					} 			
				}
			}
		}
		
		// Returns 0 when the event, the sequence or the condition number has no progress entry.
		return 0;
	}
	
	//============================================================
	/**
	 * @brief event에 따른 입력값
	 * @param event index
	 * @return int
	 * @remarks 
	 */
	//============================================================
	public int GetEventDetailState(long index)
	{
		// Returns the server state of the event, or 1 when no entry exists, which GetEventState
		// reads as in progress.
		foreach(WELVAVEX.EFEventList.Item item in eventList)
		{
			if(item.idx == index)
			{
				return item.state;
			}
		}
		
		return 1;
	}
	
	//============================================================
	/**
	 * @brief event에 따른 condition입력값
	 * @param cond
	 * @return int
	 * @remarks 
	 */
	//============================================================
	public int GetEventCondDetailState(WELVAVEX.Event.Item.Cond cond)
	{
		// Returns the per-condition state at details[seqNo][num], or 1 when missing.
		// GetEventSeqNoState counts 2 as condition met and 3 as ended.
		foreach(WELVAVEX.EFEventList.Item item in eventList)
		{
			if(item.idx == cond.idx)
			{
				if(item.details.ContainsKey(cond.seqNo.ToString()))
				{
					if(item.details[cond.seqNo.ToString()].ContainsKey(cond.num.ToString()))
					{
						return item.details[cond.seqNo.ToString()][cond.num.ToString()].state;
					}
				}
			}
		}

		return 1;
	}
	
	//============================================================
	/**
	 * @brief event seqNo에 따른 state
	 * @param event index
	 * @return Event.State
	 * @remarks 
	 */
	//============================================================
	public EVENT_STATE GetEventSeqNoState(long index, string seqNo)
	{
		// Uses the same time windows as GetEventState but has no fund branch. It is evaluated for
		// one sequence given as its string key.
		EVENT_STATE state = EVENT_STATE.NONE;
		
		WELVAVEX.Event.Item eventItem = GetEventItem(index);
		WELVAVEX.EFEventList.Item eventData = GetEventInfo(index);
		if(eventItem == null)
		{
			state = EVENT_STATE.NONE;
		}
		else if(eventItem.date.expose < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && eventItem.date.start > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
		{
			state = EVENT_STATE.READY;
		}
		else if(eventItem.date.start < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem) > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
		{	
			if(eventData == null)
			{
				state = EVENT_STATE.ING;
			}
			else
			{
				switch(eventData.state)
				{
				case 1: // 진행				
					state = EVENT_STATE.ING;
					// For joinType 2, a sequence beyond the current one reports NONE, so
					// GetEventState counts it as neither complete nor ended.
					if(eventItem.joinType == 2)
					{
						if(int.Parse(seqNo) > Singleton<GameManager>.instance.EventManager.GetEventSeqNo(eventItem))
							return EVENT_STATE.NONE;
					}
					int totalCondCount = 0;
					int condCheck = 0;
					int condCheckEnd = 0;
					if(eventItem.conditions.ContainsKey(seqNo))
					{
						// Counts the sequence's conditions and classifies each by its detail
						// state. A missing key leaves the count at 0, and the state stays ING.
						totalCondCount = eventItem.conditions[seqNo].Count;
						
						foreach(WELVAVEX.Event.Item.Cond cond in eventItem.conditions[seqNo].Values)
						{
							int state_ = GetEventCondDetailState(cond);
							if(state_ == 2)
							{
								condCheck ++;
							}
							else if(state_ == 3)
							{
								condCheckEnd ++;
							}
						}
					}
					// Example with two conditions: detail states 3 and 3 give END. States 3 and 2
					// give CONDITION_COMPLETE. States 1 and 1 stay ING.
					if(totalCondCount != 0 && totalCondCount == condCheckEnd)
					{
						state = EVENT_STATE.END;
					}
					else if(totalCondCount != 0 && condCheck > 0)
					{
						state = EVENT_STATE.CONDITION_COMPLETE;
					}
					break;
				case 2: // 완료
					state = EVENT_STATE.EVENT_COMPLETE;
					break;
				case 3: // 종료
					state = EVENT_STATE.END;
					break;
				case 4: // 만료
					state = EVENT_STATE.EXPIRED;
					break;
				}
			}
		}
		else
		{
			state = EVENT_STATE.EXPIRED;
		}

		return state;
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 리스트 초기화
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public void SetShowEventPopupList()
	{
		// The seen-popup list is cleared once per local day-of-year for each account. A missing
		// key reads as 0, which no DayOfYear (1 to 366) equals, so the first run clears it.
		long accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		if(PlayerPrefs.GetInt(accountUID.ToString() + "EventPopupDayOfYear") != Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "EventPopupDayOfYear", Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
			Singleton<GameManager>.instance.EventManager.ClearShowEventPopupList();
		}
		
		// Rebuilt after any daily reset, so popups seen on an earlier day come back.
		showEventPopupList = GetShowEventPopupList();
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 삭제
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public void RemoveEventPopup(int Index)
	{
		// Removes only the first popup with the given Index, and only from the in-memory list.
		// ShowEventPopupList records it as seen.
		if(showEventPopupList != null)
		{
			for(int i = 0; i < showEventPopupList.Count; ++i)
			{
				if(showEventPopupList[i].Index == Index)
				{
					showEventPopupList.RemoveAt(i);
					return;
				}
			}
		}
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 리스트 반환
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public List<WELVAVEX.Event.PopUp> GetEventPopupList(int ShowType)
	{
		// Every bit of ShowType must be set in Available. For example, ShowType 2 passes Available
		// 3 but fails Available 1. The popup's condition and date window are checked again at call
		// time.
		List<WELVAVEX.Event.PopUp> list = new List<WELVAVEX.Event.PopUp>();
		
		if(showEventPopupList != null)
		{
			for(int i = 0; i < showEventPopupList.Count; ++i)
			{
				if((showEventPopupList[i].Available & ShowType) == ShowType)
				{
					if(IsPopupCondition(showEventPopupList[i].Condition, showEventPopupList[i].ConditionValue))
					{
						if(showEventPopupList[i].BeginDate < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && showEventPopupList[i].EndDate > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
						{
							list.Add(showEventPopupList[i]);
						}
					}
				}
			}
		}
		
		return list;
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 리스트 반환
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public List<WELVAVEX.Event.PopUp> GetShowEventPopupList()
	{
		// Offers popups flagged with bit 1 or 2 that this account has not yet seen and whose date
		// window is open. They must also pass the same domain and server-group rule used when
		// filtering events.
		List<WELVAVEX.Event.PopUp> list = new List<WELVAVEX.Event.PopUp>();
		
		IntList showPopupList = NJson.Decode<IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList"));
		// A missing or undecodable entry is treated as an empty seen list.
		if(showPopupList == null)
		{
			showPopupList = new IntList ();
		}
		
		string domain = Singleton<GameManager>.instance.NetdataManager.GetServerGroupDomain(Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex());
		foreach(WELVAVEX.Event.PopUp popup in eventData.popUp.Values)
		{
			if((popup.Available & 1) == 1 || (popup.Available & 2) == 2)
			{
				if(showPopupList.list.Contains(popup.Index) == false)
				{
					if(popup.BeginDate < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && popup.EndDate > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
					{
						if(string.IsNullOrEmpty(popup.Domain))
						{
							list.Add(popup);
						}
						else
						{
							if(domain.Equals(popup.Domain))
							{
								if(popup.ServerGroup == 0 || popup.ServerGroup == Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex())
								{
									list.Add(popup);
								}
							}
						}
					}
				}
			}
		}
		
		return list;
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 조건 체크
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	bool IsPopupCondition(int ConditionType, long ConditionValue)
	{
		// Only the STAGE_CLEAR condition is checked. The popup is hidden once the target stage has
		// stars. Any other condition, an unknown stage or an unplayed dungeon shows it.
		if((EVENT_POPUP_CONDITION)ConditionType == EVENT_POPUP_CONDITION.STAGE_CLEAR) 
		{
			RowDataContainer.StageInfo.DataSegment stageinfo = TableManager.GetStageInfoByStageID(ConditionValue);
			if (stageinfo != null && Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(stageinfo.DungeonID))
			{	
				// StageOrder is 1-based. The count check keeps the index in range, so StageOrder 3
				// needs at least three stage entries and reads index 2.
				if( Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageinfo.DungeonID].stages.Count >= stageinfo.StageOrder &&
				   Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageinfo.DungeonID].stages[stageinfo.StageOrder - 1].stars > 0)
				{
					return false;
				}
			}
			else if (stageinfo != null)
			{
				return true;	
			}
		}
		
		return true;
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 리스트 추가
	 * @param index
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public void ShowEventPopupList(int index)
	{
		// Adds the popup index to the persisted seen list if it is absent, then writes the whole
		// list back as JSON.
		IntList showPopupList = NJson.Decode<IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList"));
		if(showPopupList == null)
		{
			showPopupList = new IntList ();
		}
		
		if(showPopupList.list.Contains(index) == false)
		{
			showPopupList.list.Add(index);
		}
		
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList", NJson.Encode(showPopupList));
	}
	
	//============================================================
	/**
	 * @brief 이벤트 팝업 리스트 초기화
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public void ClearShowEventPopupList()
	{
		// Stores an encoded empty list rather than deleting the key, so later decodes find a valid
		// list.
		IntList showPopupList = new IntList ();
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList", NJson.Encode(showPopupList));
	}
	
	//============================================================
	/**
	 * @brief 새로운 이벤트 리스트 반환
	 * @param void
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public List<long> GetNewLabelEventList()
	{
		// An exposed event is new if its idx is not in the account's seen cache.
		List<long> newLabelList = new List<long>();
		
		long accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		LongList showEventList = NJson.Decode<LongList>(PlayerPrefs.GetString(accountUID.ToString() + "ShowEventList"));
		if(showEventList == null)
		{
			showEventList = new LongList();
		}

		List<WELVAVEX.Event.Item> expoeseEventList = GetExposeEventList();
		// Rewriting the cache on every call drops ids of events no longer exposed. If such an
		// event is exposed again later, it shows as new.
		LongList cacheShowEventList = new LongList(); // 노출중인 이벤트만 캐시에 남긴다.
		foreach(WELVAVEX.Event.Item eventitem in expoeseEventList)
		{
			if(showEventList.list.Contains(eventitem.idx))
			{
				cacheShowEventList.list.Add( eventitem.idx );
			}
			else
			{
				newLabelList.Add( eventitem.idx );
			}
		}

		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList", NJson.Encode(cacheShowEventList));
		
		return newLabelList;
	}
	
	//============================================================
	/**
	 * @brief 이벤트 캐시 추가
	 * @param 
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public void SetShowEventList(long index)
	{
		long accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		LongList showEventList = NJson.Decode<LongList>(PlayerPrefs.GetString(accountUID.ToString() + "ShowEventList"));
		if(showEventList == null)
		{
			showEventList = new LongList ();
		}
		
		if(showEventList.list.Contains(index) == false)
		{
			showEventList.list.Add(index);
		}
		
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList", NJson.Encode(showEventList));
	}
	
	//============================================================
	/**
	 * @brief 이벤트 New Label 체크
	 * @param event_Index
	 * @return 
	 * @remarks 
	 */
	//============================================================
	public bool CheckEventNewLabel(long index)
	{
		// 클리어하지 않은 이벤트
		if(Singleton<GameManager>.instance.EventManager.GetNewLabelEventList().Contains(index) == true)
			return true;
		
		// 보상 받지 못한 이벤트
		if(Singleton<GameManager>.instance.EventManager.GetEventState(index) == EVENT_STATE.CONDITION_COMPLETE
		   || Singleton<GameManager>.instance.EventManager.GetEventState(index) == EVENT_STATE.EVENT_COMPLETE)
			return true;
		
		// Reached only for an event the account has already seen and whose reward is not waiting
		// to be claimed. Checking the new label also rewrites the seen cache through
		// GetNewLabelEventList.
		return false;
	}
	
	/// <summary>
	/// 현 진행중인 상품 할인 이벤트, 상품 구매 조건에 대한 비율
	/// </summary>
	/// <returns>할인율</returns>
	public float GetDiscountRate(RowDataContainer.Goods.DataSegment goods)
	{
		// The first matching condition across current events decides the rate. Category 16 matches
		// the goods on type2 and category 34 on type1. Both need rewardType 11 and a positive
		// value, read as a percentage, so 30 gives 0.3. Without a match the rate is 0.
		List<WELVAVEX.Event.Item> currentEvents = GetCurrentEventList ();
		foreach(WELVAVEX.Event.Item currentEvent in currentEvents)
		{
			// Non-joinType-1 events contribute only the sequences up to the current one.
			List<WELVAVEX.Event.Item.Cond> conditions = GetEventConditionList (currentEvent.idx);
			foreach(WELVAVEX.Event.Item.Cond condition in conditions)
			{
				if( condition.category == 16 )
				{
					if ((condition.rewardType == 11) && (condition.type2 == goods.Index) && (condition.rewardValue > 0))
					{
						return condition.rewardValue / 100f;
					}
				}
				
				if( condition.category == 34 )
				{
					if ((condition.rewardType == 11) && (condition.type1 == goods.Index) && (condition.rewardValue > 0))
					{
						return condition.rewardValue / 100f;
					}
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// 현 진행중인 상품 할인 이벤트, 상품 구매 조건에 대한 증가되는 구매량
	/// </summary>
	/// <returns>증가된 구매량</returns>
	public int GetDiscountValue(RowDataContainer.Goods.DataSegment goods)
	{
		// Matches like GetDiscountRate but without the positive-value test and returns rewardValue
		// unscaled. A matching condition with value 0 returns 0 and ends the search.
		List<WELVAVEX.Event.Item> currentEvents = GetCurrentEventList ();
		foreach(WELVAVEX.Event.Item currentEvent in currentEvents)
		{
			List<WELVAVEX.Event.Item.Cond> conditions = GetEventConditionList (currentEvent.idx);
			foreach(WELVAVEX.Event.Item.Cond condition in conditions)
			{				
				if( condition.category == 16 )
				{
					if ((condition.rewardType == 11) && (condition.type2 == goods.Index))
					{
						return condition.rewardValue;
					}
				}
				
				if( condition.category == 34 )
				{
					if ((condition.rewardType == 11) && (condition.type1 == goods.Index))
					{
						return condition.rewardValue;
					}
				}
			}
		}
		
		return 0;
	}
	
	//============================================================
	/**
	 * @brief 현 진행중인 이벤트
	 * @param void
	 * @return LD.Event.Item[]
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item[] GetCurrentNoticePopupEvent()
	{
		// An event is added once for each matching condition, so it can appear more than once.
		// type1 3 also qualifies for the chat list below.
		List<WELVAVEX.Event.Item> events = GetCurrentEventList ();
		List<WELVAVEX.Event.Item> noticeEvents = new List<WELVAVEX.Event.Item> ();
		
		foreach(var ev in events)
		{
			foreach(var condDic in ev.conditions.Values )
			{
				foreach(var cond in condDic.Values)
				{
					if(cond.category == 7)
					{
						if(cond.type1 == 1 || cond.type1 == 3)
						{
							noticeEvents.Add(ev);
						}
					}
				}
			}
		}
		
		return noticeEvents.ToArray();
	}
	
	//============================================================
	/**
	 * @brief 현 진행중인 이벤트
	 * @param void
	 * @return LD.Event.Item[]
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item[] GetCurrentNoticeChatEvent()
	{
		// Matches category 7 with type1 2 or 3, among current events only.
		List<WELVAVEX.Event.Item> events = GetCurrentEventList ();
		List<WELVAVEX.Event.Item> noticeEvents = new List<WELVAVEX.Event.Item> ();
		
		foreach(var ev in events)
		{			
			foreach(var condDic in ev.conditions.Values )
			{
				foreach(var cond in condDic.Values)
				{
					if(cond.category == 7)
					{
						if(cond.type1 == 2 || cond.type1 == 3)
						{
							noticeEvents.Add(ev);
						}
					}
				}
			}
		}
		
		return noticeEvents.ToArray();
	}
	
	//============================================================
	/**
	 * @brief 공지전체이벤트
	 * @param void
	 * @return LD.Event.Item[]
	 * @remarks 
	 */
	//============================================================
	public WELVAVEX.Event.Item[] GetNoticeChatEvent()
	{
		// Same test as the current chat list, but over every loaded event whatever its dates.
		List<WELVAVEX.Event.Item> noticeEvents = new List<WELVAVEX.Event.Item> ();
		
		foreach( var ev in eventData.data.Values )
		{	
			foreach(var condDic in ev.conditions.Values )
			{
				foreach(var cond in condDic.Values)
				{
					if( cond.category == 7 )
					{
						if( cond.type1 == 2 || cond.type1 == 3 )
						{
							noticeEvents.Add(ev);
						}
					}
				}
			}
		}
		
		return noticeEvents.ToArray();
	}
	
	/// <summary>
	/// When the server has a first date for the event and ttl is positive, the end is firstDate
	/// plus ttl + 1 days. For example, ttl 7 ends 8 days after firstDate. Otherwise the configured
	/// end date applies. Every time window in this class uses this value.
	/// </summary>
	public System.DateTime GetEventEndDateTime(WELVAVEX.Event.Item eventItem)
	{
		WELVAVEX.EFEventList.Item item = GetEventInfo(eventItem.idx);
		if(item != null && eventItem.ttl > 0)
		{
			return item.firstDate.AddDays(eventItem.ttl + 1);
		}
		return eventItem.date.end;
	}
	
	public void SetLocalPushHotTime()
	{
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			foreach(var ev in eventData.data.Values )
			{	
				foreach(var condDic in ev.conditions.Values )
				{
					foreach(var cond in condDic.Values)
					{
						if(cond.category == 1 && cond.type1 == 1)
						{
							double secend = (ev.date.start - Singleton<GameManager>.instance.NetdataManager.GetLocalTime()).TotalSeconds;
							if(secend > 0)
							{
								if(ev.date.start.Hour >= 0 && ev.date.start.Hour < 8)
								{
								}
								else if(ev.date.start.Hour >= 8 && ev.date.start.Hour < 16)
								{
								}
								else if(ev.date.start.Hour >= 16 && ev.date.start.Hour <= 23)
								{
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the progress line for one condition from UI string templates chosen by its category.
	/// An unhandled category, or a stage or dungeon missing from the tables, leaves an empty
	/// string.
	/// </summary>
	public string GetRewardString(WELVAVEX.Event.Item eventItem, WELVAVEX.Event.Item.Cond cond)
	{
		string rewardText = string.Empty;
		
		// 이벤트 진행상태 받아오기
		int eventValue = Singleton<GameManager>.instance.EventManager.GetEventValue(cond);
		// 컨디션 타입 (이벤트에서)
		int conditionType = cond.category;
	
		switch(conditionType)
		{
		case 1:
			if(cond.type1 == 1)
			{
				// N일차 출석체크
                rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_64", false), cond.seqNo.ToString());
			}
			break;
		case 5:
			// The arguments are the currency name from type1, the threshold, the current value and
			// the threshold again.
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_14", false), Util.GetCurrencyName((int)cond.type1, 0), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 6:
			// The current account level stands in for the stored progress value.
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_Level_UI_1", false), Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString(), cond.thresholdValue.ToString());
			break;
		case 12:
			// Categories 12, 19 and 21 label the target by its most specific field: type3 as a
			// stage, else type2 as a dungeon, else type1 as a dungeon type.
			if(cond.type3 != 0)
			{
				RowDataContainer.StageInfo.DataSegment info = TableManager.GetStageInfoByStageID(cond.type3);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), info.StageName, eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type2 != 0)
			{
				RowDataContainer.DungeonInfo.DataSegment info = TableManager.GetDungeonInfoByDungeonID(cond.type2);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), info.Name, eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type1 != 0)
			{
				rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), Util.GetDungeonTypeString((int)cond.type1), eventValue.ToString(), cond.thresholdValue.ToString());
			}
			break;
		case 18:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_22", false), Util.GetCurrencyName((int)cond.type1, cond.type2), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 19:
			if(cond.type3 != 0)
			{
				RowDataContainer.StageInfo.DataSegment info = TableManager.GetStageInfoByStageID(cond.type3);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_65", false), info.StageName, cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type2 != 0)
			{
				RowDataContainer.DungeonInfo.DataSegment info = TableManager.GetDungeonInfoByDungeonID(cond.type2);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_65", false), info.Name, cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type1 != 0)
			{
				rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_65", false), Util.GetDungeonTypeString((int)cond.type1), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			}
			break;
		case 20:
		// Categories 20 and 37 share one template with no target name.
		case 37:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_25", false), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 21:
			if(cond.type3 != 0)
			{
				RowDataContainer.StageInfo.DataSegment info = TableManager.GetStageInfoByStageID(cond.type3);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), info.StageName, cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type2 != 0)
			{
				RowDataContainer.DungeonInfo.DataSegment info = TableManager.GetDungeonInfoByDungeonID(cond.type2);
				if(info != null)
				{
					rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), info.Name, cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
				}
			}
			else if(cond.type1 != 0)
			{
				rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), Util.GetDungeonTypeString((int)cond.type1), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			}
			break;
		case 22:
			// Categories 22 to 33 share template Event_UI_27 and differ only in the second code
			// passed as its target name.
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_28", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 23:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_29", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 24:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_30", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 25:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_39", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 26:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_31", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 27:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_32", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 28:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_33", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 29:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_34", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 30:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_35", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 31:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_36", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 32:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_37", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 33:
			rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), TableManager.ParseUICode("Event_UI_38", true), cond.thresholdValue.ToString(), eventValue.ToString(), cond.thresholdValue.ToString());
			break;
		case 36:
            // Fills the same template as category 1, with type1 in place of the sequence number.
            rewardText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_64", false), cond.type1.ToString());
			break;
		default:
			rewardText = string.Empty;
			break;
		}
		
		return rewardText;
	}
}
