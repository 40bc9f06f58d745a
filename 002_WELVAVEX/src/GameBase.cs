/*
 * Runs one dungeon stage as a Unity component: it builds the player team, orders the stage's link
 * groups, and then moves the team through those links one at a time. Start calls GameInit and then
 * DelayStart, whose quest-check callback calls GameStart, which calls NextLink for the first link.
 * Each LinkGroup calls back into LinkClear when it is cleared and into UpdateCamera when its
 * battle begins. LinkClear runs a quest check and then NextLink again. Victory, a dead team or
 * running out of time all end in ClearGame, which acts only once and schedules the game-end
 * request. The replay style decides whether character data is read from replay slots and whether a
 * replay emitter or receiver is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameBase : MonoBehaviour
{
	/// <summary>
	/// Shared player team. GameInit and ContinueGame fill its PlayerList, and most other methods
	/// read it.
	/// </summary>
	public TeamController teamController;

	/// <summary>
	/// Every link group placed in the scene. InitLink wires their callbacks and indexes them by
	/// GameObject name.
	/// </summary>
	public List<LinkGroup> LinkList;
	/// <summary>
	/// Keyed by GameObject name. Dictionary.Add throws on a repeated key, so two links with the
	/// same name make InitLink fail.
	/// </summary>
	protected Dictionary<string, LinkGroup> LinkDic = new Dictionary<string, LinkGroup>();
	/// <summary>
	/// Links the current stage actually uses, in ascending LinkID order. CurrentLink indexes into
	/// this list.
	/// </summary>
	protected List<LinkGroup> UseLinkList = new List<LinkGroup>();
	/// <summary>
	/// Parent transform whose children are the candidate start points. TableManager picks one by
	/// name.
	/// </summary>
	public Transform StartLink;

	public LDCameraController CameraController;

	public ReplayEventEmitter kReplayEventEmitter;
	public ReplayEventReceiver kReplayEventReceiver;



	/// <summary>
	/// Style_Live and Style_ReplayFirst share their values with Style_None and Style_Replays, so a
	/// check against either name matches the same value.
	/// </summary>
	public enum ReplayFuncStyle
	{
		Style_Replays,
		Style_Records,
		Style_None,
		Style_Live = Style_None,
		Style_ReplayFirst = Style_Replays,
	}

	public const long REPLAY_KEY = GAME_KEY.MY_REPLAYGAME, REPLAY_YOURKEY = GAME_KEY.OTHER_REPLAYGAME;

	/// <summary>
	/// Number of links already started. DelayLinkStart increments it after sending the team off, so
	/// while the team fights in a link, that link is UseLinkList[CurrentLink - 1].
	/// </summary>
	protected int CurrentLink = 0;

	protected ReplayFuncStyle enReplayStyle = ReplayFuncStyle.Style_None;

	/// <summary>
	/// Lets ClearGame run only once. While false, Update also keeps counting play time and checking
	/// for time-over.
	/// </summary>
	protected bool isGameClear = false;

	/// <summary>
	/// Set by LinkLift. It makes ClearGame send the end request with no delay instead of after 3
	/// seconds.
	/// </summary>
	private bool bLinkLift = false;

	/// <summary>
	/// Lets SetGameData write health values only on its first call.
	/// </summary>
	private bool bSaveData = false;

	/// <summary>
	/// AddReplayEvent uses this value, converted to a string, as the key for each replay event.
	/// </summary>
	public virtual int GetCurrentLinkIndex()
	{
		return CurrentLink;
	}

	public ReplayFuncStyle GetReplayFuncStyle()
	{
		return enReplayStyle;
	}

	public void SetReplayFuncStyle(ReplayFuncStyle enFuncStyle)
	{
		enReplayStyle = enFuncStyle;
	}

	/// <summary>
	/// Reaches this object through the current app state. If that state has no APP_STATE_GAME
	/// component, GetComponent returns null and reading GB throws.
	/// </summary>
	public static GameBase GetInstance()
	{
		return Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB;
	}

	/// <summary>
	/// GameInit has to run before DelayStart, because DelayStart reads teamController.PlayerList.
	/// GameInit reads the replay style directly from GamedataManager, not from enReplayStyle.
	/// </summary>
	public virtual void Start()
	{
		GameInit();
		ClearBundle();
		StartCoroutine(DelayStart(0f));
		SetReplayFuncStyle(Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle());

		// Only dungeon modes 1701 and 1901 get a replay object. In those modes any style other
		// than Style_Replays becomes Style_Records, so the Style_None check below always passes
		// there. Other modes keep the manager's style and create neither object.
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1701 ||
				Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901)
		{
			if (GetReplayFuncStyle() != ReplayFuncStyle.Style_Replays)
				SetReplayFuncStyle(ReplayFuncStyle.Style_Records);

			if (GetReplayFuncStyle() != ReplayFuncStyle.Style_None)
			{
				// Style_Replays creates an emitter and Style_Records creates a receiver. Both are
				// initialized with the same teamController.
				ReplayEventFactory enReplayEventFactory = new ReplayEventFactory();
				if (GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
				{
					kReplayEventEmitter = enReplayEventFactory.CreateReplayEventEmitter();
					kReplayEventEmitter.Initialize(teamController);
				}
				else if (GetReplayFuncStyle() == ReplayFuncStyle.Style_Records)
				{
					kReplayEventReceiver = enReplayEventFactory.CreateReplayEventReceiver();
					kReplayEventReceiver.Initialize(teamController);
				}
			}
		}

		// OnDestroy removes this handler, so the registration lasts as long as the component.
		EventListener.RegistEvent(GetRemainHpByPlayerList);
	}

	/// <summary>
	/// Depends on kReplayEventReceiver, which Start creates only in Style_Records for modes 1701
	/// and 1901.
	/// </summary>
	public virtual void AddReplayEvent(ReplayEvent kReplayEvent, ReplayEventArgs kEventArgs)
	{
		kReplayEventReceiver.AddEvent(GetCurrentLinkIndex().ToString(), kReplayEvent, kEventArgs);
	}

	/// <summary>
	/// Acts only when an emitter exists and the style is Style_Replays. Turning the emitter on also
	/// flushes its link info for the current CurrentLink.
	/// </summary>
	public virtual void SetReplayEmitterOperationStatus(bool bOperationStatus)
	{
		if (kReplayEventEmitter != null && GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
		{
			kReplayEventEmitter.SetOperationStatus(bOperationStatus);
			if (bOperationStatus == true)
				kReplayEventEmitter.FlushValidateLinkInfo(CurrentLink);
		}
	}

	/// <summary>
	/// Unloads the character bundle array and the scene bundle array held by GamedataManager.
	/// </summary>
	public virtual void ClearBundle()
	{
		Singleton<BundleManager>.instance.UnloadBundlesToArray(Singleton<GameManager>.instance.GamedataManager.GetCharacterBundleArray(),
			false, true);
		Singleton<BundleManager>.instance.UnloadBundlesToArray(Singleton<GameManager>.instance.GamedataManager.GetSceneBundleArray(),
			false, true);
	}

	private IEnumerator DelayStartCamera(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		CameraController.SetFirstMoveFollowCam();
	}

	/// <summary>
	/// Health is stored for each player before the wait, because it does not depend on fTime. The
	/// stage starts only when QuestManager invokes the callback, which ignores its arguments and
	/// calls GameStart.
	/// </summary>
	public virtual IEnumerator DelayStart(float fTime)
	{
		foreach (LDPlayerController playData in teamController.PlayerList)
			Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);

		yield return new WaitForSeconds(fTime);
		teamController.SetRegenPause(true);

		Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE,
															(bool bRefresh, int QuestId, int LastStep) =>
																{
																	GameStart();
																},
															Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0, 0);
	}

	public virtual void OnDestroy()
	{
		EventListener.RemoveEvent(GetRemainHpByPlayerList);
	}

	/// <summary>
	/// Looks up the same start child as GameInit. If the lookup fails here, no start direction is
	/// set, because GameInit's fallback to child 0 is not kept. NextLink then starts link 0,
	/// because CurrentLink is still 0.
	/// </summary>
	public virtual void GameStart()
	{
		// The minimap is sized by the number of links in use.
		UITransitionor.SetMiniMap(UseLinkList.Count);
		Transform StartLinkChild = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource,
																												UseLinkList[0].gameObject.name));
		if (StartLinkChild != null)
		{
			if (StartLinkChild.name == "StartLink1")
				CameraController.SetStartDirection1();
			else
				CameraController.SetStartDirection2();
		}

		teamController.bStartLink = true;
		teamController.Init();
		UpdateAutoSkill();
		NextLink();

		UITransitionor.ShowCharAuraDirection();
	}

	/// <summary>
	/// InitLink has to come first, because the start-point name depends on UseLinkList[0]. The
	/// stage therefore needs at least one used link.
	/// </summary>
	public virtual void GameInit()
	{
		InitLink();

		// keyList holds each distinct Position once, sorted in descending order: a new key goes in
		// front of the first smaller key. For example, positions 1, 3, 2 give [1], then [3,1],
		// then [3,2,1].
		List<int> keyList = new List<int>();
		Dictionary<int, List<LDCharacterProperty>> CharDicbyDistance = new Dictionary<int, List<LDCharacterProperty>>();
		foreach (int charGrpIdx in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
		{
			WELVAVEX.Character charDat = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrpIdx);
			// In replay mode the character data comes from the replay's attacker slots instead.
			// The team index is GetSelectMultiPVPTeamIndex() - 1 in mode 1901 and 0 in every other
			// mode.
			if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
			{
				int teamIndex = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901 ? (Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() - 1) : 0;
				WELVAVEX.ReplayGame replay = Singleton<GameManager>.instance.NetdataManager.GetReplayData().replay[teamIndex];
				charDat = replay.atk.slots.Find((WELVAVEX.Opponent.Character x) => (x.charGrp == charGrpIdx));
			}
			LDCharacterProperty chrarPropery = new LDCharacterProperty(charGrpIdx, charDat.grade, charDat.costume.id);
			if (CharDicbyDistance.ContainsKey(chrarPropery.Position) == false)
			{
				CharDicbyDistance.Add(chrarPropery.Position, new List<LDCharacterProperty>());

				bool bSetKey = false;
				for (int keyIndex = 0; keyIndex < keyList.Count; keyIndex++)
				{
					if (keyList[keyIndex] < chrarPropery.Position)
					{
						keyList.Insert(keyIndex, chrarPropery.Position);
						bSetKey = true;
						break;
					}
				}
				if (bSetKey == false)
					keyList.Add(chrarPropery.Position);
			}
			CharDicbyDistance[chrarPropery.Position].Add(chrarPropery);
		}
		// If no child has the table's name, the first child is used and a crash log is written.
		Transform StartLinkChild = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource,
																												UseLinkList[0].gameObject.name));
		if (StartLinkChild == null)
		{
			StartLinkChild = StartLink.transform.GetChild(0);
			Util.AddCrashLog("GameBase.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name);
			Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
		}


		// Each branch of a case gives the same constant, so arraySet is 3, 2 and 1 for the first
		// three rows whatever their keys are. Later rows use their key. For example, keys [5,2]
		// give rows 3 and 2.
		for (int index = 0; index < keyList.Count; index++)
		{
			int position = keyList[index];
			int arraySet = 0;
			switch (index)
			{
				case 0:
					if (keyList[index] != 3)
						arraySet = 3;
					else
						arraySet = keyList[index];
					break;
				case 1:
					if (keyList[index] != 2)
						arraySet = 2;
					else
						arraySet = keyList[index];
					break;
				case 2:
					if (keyList[index] != 1)
						arraySet = 1;
					else
						arraySet = keyList[index];
					break;
				default:
					arraySet = keyList[index];
					break;
			}
			for (int posCount = 0; posCount < CharDicbyDistance[position].Count; posCount++)
			{
				WELVAVEX.Character charDat = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharDicbyDistance[position][posCount].Evolution_Group_Index);
				if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
				{
					int teamIndex = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901 ? (Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() - 1) : 0;
					WELVAVEX.ReplayGame replay = Singleton<GameManager>.instance.NetdataManager.GetReplayData().replay[teamIndex];
					charDat = replay.atk.slots.Find((WELVAVEX.Opponent.Character x) => x.charGrp == CharDicbyDistance[position][posCount].Evolution_Group_Index);
				}
				GameObject CharacterModel = CharacterGenerator.GenerateCharacter(CharDicbyDistance[position][posCount], charDat.spirit);
				(CharacterModel.GetComponent<NavMeshAgent>()).enabled = false;
				// Offset from the start point. For a row of 3 with two characters, this gives
				// (+1,0,6) and (-1,0,6).
				Vector3 PositionValue = GetPosition(arraySet, posCount, CharDicbyDistance[position].Count);
				Vector3 PositionDirection = StartLinkChild.transform.position;
				CharacterModel.transform.position = PositionDirection + PositionValue;

				// The skill and affector controllers are each initialized with the new controller
				// before its stats are set.
				LDPlayerController contoller = null;
				contoller = new LDPlayerController();
				contoller.skillController = new LDSkillController();
				contoller.skillController.Initialize(contoller);

				contoller.affectorController = new LDAffectorsController();
				contoller.affectorController.Initialize(contoller);
				contoller.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(CharDicbyDistance[position][posCount],
					charDat,
					Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterIndex(charDat.charGrp)));

				// Slot 0 is kept for the skill whose property Type is 2 and is recorded as
				// NormalAttackSlotIndex. Other active skills take slots 1, 2, … in table order.
				// SkillType 2 rows create auras, and any other SkillType is ignored.
				int skillindex = 1;
				RowDataContainer.Char_Skill.DataSegment[] skill_data = TableManager.GetCharSkillsByBelowItemAdvance(charDat.charGrp, charDat.itemAdvance);
				for (int i = 0; i < skill_data.Length; i++)
				{
					if (skill_data[i].SkillType == 1)
					{
						int skill_level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charDat.charGrp, skill_data[i].skill_index);
						if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
							skill_level = charDat.active.ContainsKey(skill_data[i].skill_index + "") == true ? charDat.active[skill_data[i].skill_index + ""].level : 1;
						LDSkillProperty sp = PropertyGenerator.GenerateSkillProperty(skill_data[i].skill_index, skill_level);
						if (sp.Type == 2)
						{
							// The slot class is resolved by name through Type.GetType. The result
							// is cast with 'as', so it is null if the registered entity is not an
							// LDUsableSlotAgent.
							LDUsableSlotAgent slot = contoller.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(sp.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							contoller.NormalAttackSlotIndex = 0;
							slot.SetProperty(new LDSkillPropertyContainerContoller(sp));
						}
						else
						{
							LDUsableSlotAgent slot = contoller.skillController.RegisterEntity(skillindex, System.Type.GetType(Util.GetTypeName(sp.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							slot.SetProperty(new LDSkillPropertyContainerContoller(sp));
							skillindex++;
						}
					}
					else if (skill_data[i].SkillType == 2)
					{
						int Aura_level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(CharDicbyDistance[position][posCount].Evolution_Group_Index, skill_data[i].skill_index);
						if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
							Aura_level = charDat.passive.ContainsKey(skill_data[i].skill_index + "") == true ? charDat.passive[skill_data[i].skill_index + ""].level : 1;
						AuraGenerator.GenerateAura(skill_data[i].skill_index, Aura_level, contoller);
					}
				}

				// DelayLinkStart adds this offset to each link's entry point, so the team keeps
				// its formation from link to link.
				contoller.DefaultPosition = PositionValue;
				teamController.PlayerList.Add(contoller);
				contoller.OnInitialize();
				contoller.OnPossess(CharacterModel.GetComponent<Pawn>());
				contoller.GetLDPawn().kLocaleChunk.TextureCache();
				(CharacterModel.GetComponent<NavMeshAgent>()).enabled = true;
			}
		}
		// The team-wipe callback ends the game as a failure.
		teamController.OnTeamAllDie = OnAllTeamDie;
		// The camera follows the first player. Its starting position is chosen by the same
		// start-child name that GameStart uses.
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		if (StartLinkChild.name == "StartLink1")
			CameraController.SetStartCamPos1(CameraController.Target);
		else
			CameraController.SetStartCamPos2(CameraController.Target);
		isGameClear = false;
	}

	/// <summary>
	/// Every link collider starts disabled. DelayLinkStart enables them one at a time.
	/// </summary>
	public virtual void InitLink()
	{
		for (int index = 0; index < LinkList.Count; index++)
		{
			LinkList[index].collider.enabled = false;
			LinkList[index].OnLinkClear = LinkClear;
			LinkList[index].OnUpdateCamera = UpdateCamera;
			LinkDic.Add(LinkList[index].gameObject.name, LinkList[index]);
		}

		RowDataContainer.LinkInfo.DataSegment[] LinkInfoSet = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
		Dictionary<string, List<RowDataContainer.LinkInfo.DataSegment>> LinkInfoDic = new Dictionary<string, List<RowDataContainer.LinkInfo.DataSegment>>();
		List<RowDataContainer.LinkInfo.DataSegment> LinkInfoList = new List<RowDataContainer.LinkInfo.DataSegment>();
		// LinkInfoList keeps the first row seen for each LinkPosition, sorted by ascending LinkID
		// (each row goes in front of the first larger ID). LinkInfoDic collects all rows for each
		// position. For example, distinct positions with IDs 3, 1, 2 give [1,2,3].
		for (int index = 0; index < LinkInfoSet.Length; index++)
		{

			if (LinkInfoDic.ContainsKey(LinkInfoSet[index].LinkPosition) == false)
			{
				LinkInfoDic.Add(LinkInfoSet[index].LinkPosition, new List<RowDataContainer.LinkInfo.DataSegment>());

				bool bSetKey = false;
				for (int keyIndex = 0; keyIndex < LinkInfoList.Count; keyIndex++)
				{
					if (LinkInfoList[keyIndex].LinkID > LinkInfoSet[index].LinkID)
					{
						bSetKey = true;
						LinkInfoList.Insert(keyIndex, LinkInfoSet[index]);
						break;
					}
				}
				if (bSetKey == false)
					LinkInfoList.Add(LinkInfoSet[index]);
			}
			LinkInfoDic[LinkInfoSet[index].LinkPosition].Add(LinkInfoSet[index]);
		}

		// Positions that match no scene link are skipped. CurrentGameLinkNo is the link's 1-based
		// place in UseLinkList.
		for (int index = 0; index < LinkInfoList.Count; index++)
		{
			if (LinkDic.ContainsKey(LinkInfoList[index].LinkPosition))
			{
				UseLinkList.Add(LinkDic[LinkInfoList[index].LinkPosition]);
				LinkDic[LinkInfoList[index].LinkPosition].CurrentGameLinkNo = UseLinkList.Count;
			}
		}

		// Each used link receives every table row for its position.
		foreach (string sKey in LinkInfoDic.Keys)
		{
			if (LinkDic.ContainsKey(sKey))
				LinkDic[sKey].SetPlayerList(LinkInfoDic[sKey].ToArray());
		}
	}

	/// <summary>
	/// Called by a LinkGroup when it is cleared. CurrentLink has already been increased for this
	/// link, so on the last of 3 links it is 3 and the flag passed to teamController.LinkClear is
	/// true.
	/// </summary>
	public virtual void LinkClear()
	{
		teamController.SetRegenPause(true);
		Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE,
																(bool bRefresh, int QuestId, int LastStep) =>
																	{
																		teamController.LinkClear(UseLinkList.Count <= CurrentLink);
																		NextLink();

																		Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_INGAME, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
																	},
																Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
	}

	/// <summary>
	/// Once every used link has been started and cleared, this shows victory and ends the game. In
	/// both other branches it starts the next link with no delay.
	/// </summary>
	public virtual void NextLink()
	{
		if (UseLinkList.Count <= CurrentLink)
		{
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_VICTORY, 0f);
			ClearGame();
			return;
		}
		if (CurrentLink == 0)
		{
			StartCoroutine(DelayLinkStart(0));
			return;
		}
		StartCoroutine(DelayLinkStart(0));

	}

	/// <summary>
	/// Waits one frame per pass until every player's state is Idle or Ready. An empty PlayerList
	/// counts as ready at once. ToArray takes a copy, so the loop reads a snapshot of the list.
	/// </summary>
	public virtual IEnumerator DelayLinkStart(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		bool bAllReady = false;
		while (bAllReady == false)
		{
			bAllReady = true;
			foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
				if (!(kController.GetCurrentState() is LDControlState_Idle) &&
						!(kController.GetCurrentState() is LDControlState_Ready))
					bAllReady = false;

			if (bAllReady == false)
				yield return null;
		}

		// Enables the upcoming link's collider and activates its enemy pawns before the team moves
		// there.
		UseLinkList[CurrentLink].collider.enabled = true;
		Vector3 LinkPosition = UseLinkList[CurrentLink].transform.position;

		for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; i++)
			(UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetLDPawn()).gameObject.SetActive(true);
		// The target point is moved back by half the BoxCollider's depth. The collider has to be a
		// BoxCollider. For example, a link at z 50 with depth 10 and a DefaultPosition of (1,0,6)
		// gives a target of x+1 and z 51.
		LinkPosition.z -= (UseLinkList[CurrentLink].collider as BoxCollider).size.z / 2;
		foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
			kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);

		// The first link keeps the camera that GameInit and GameStart set up. Later links reset it
		// to DEFAULT and then retarget it.
		if (0 < CurrentLink)
		{
			CameraController.ChangeStateLD(LDCameraController.CameraType.DEFAULT);
			StartCoroutine(DelayLinkEndCamera(0f));
		}
		// The increment happens after the movement orders. Because of this, UpdateCamera sees
		// CurrentLink equal to 1 during the first battle.
		CurrentLink++;

		UITransitionor.GameStart();
		UITransitionor.MoveMiniMap(CurrentLink);
	}

	/// <summary>
	/// Points the camera at the first player again and switches it to follow mode.
	/// </summary>
	private IEnumerator DelayLinkEndCamera(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.SetFollowCam(null);
	}

	public bool IsGameClear()
	{
		return isGameClear;
	}

	/// <summary>
	/// Shows the failure message. The rest of the shutdown is shared with victory and time-over.
	/// </summary>
	public virtual void OnAllTeamDie()
	{
		UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_FAIL, 0f);
		ClearGame();
	}

	/// <summary>
	/// Rebuilds the team only from the player's own network data, with no replay branch. It places
	/// the team at the last started link, so CurrentLink has to be at least 1.
	/// </summary>
	public virtual void ContinueGame()
	{
		Singleton<GameManager>.instance.GamedataManager.PlayContinue();
		UITransitionor.InitSkillGroupUI();
		List<int> keyList = new List<int>();
		Dictionary<int, List<LDCharacterProperty>> CharDicbyDistance = new Dictionary<int, List<LDCharacterProperty>>();

		foreach (int charGrpIdx in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
		{
			WELVAVEX.Character charDat = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrpIdx);
			LDCharacterProperty chrarPropery = new LDCharacterProperty(charGrpIdx, charDat.grade, charDat.costume.id);

			if (CharDicbyDistance.ContainsKey(chrarPropery.Position) == false)
			{
				CharDicbyDistance.Add(chrarPropery.Position, new List<LDCharacterProperty>());

				bool bSetKey = false;
				for (int keyIndex = 0; keyIndex < keyList.Count; keyIndex++)
				{
					if (keyList[keyIndex] < chrarPropery.Position)
					{
						keyList.Insert(keyIndex, chrarPropery.Position);
						bSetKey = true;
						break;
					}
				}
				if (bSetKey == false)
					keyList.Add(chrarPropery.Position);
			}
			CharDicbyDistance[chrarPropery.Position].Add(chrarPropery);
		}
		for (int index = 0; index < keyList.Count; index++)
		{
			int position = keyList[index];
			int arraySet = 0;
			switch (index)
			{
				case 0:
					if (keyList[index] != 3)
						arraySet = 3;
					else
						arraySet = keyList[index];
					break;
				case 1:
					if (keyList[index] != 2)
						arraySet = 2;
					else
						arraySet = keyList[index];
					break;
				case 2:
					if (keyList[index] != 1)
						arraySet = 1;
					else
						arraySet = keyList[index];
					break;
				default:
					arraySet = keyList[index];
					break;
			}
			for (int posCount = 0; posCount < CharDicbyDistance[position].Count; posCount++)
			{
				WELVAVEX.Character charDat = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharDicbyDistance[position][posCount].Evolution_Group_Index);
				GameObject CharacterModel = CharacterGenerator.GenerateCharacter(CharDicbyDistance[position][posCount], charDat.spirit);

				// The revival effect is attached to the model with a zero local offset, no
				// rotation and unit scale. It is skipped if the pool returns null.
				GameObject eff_Prefabs = LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_revival");
				if (eff_Prefabs != null)
				{
					eff_Prefabs.transform.parent = CharacterModel.transform;
					eff_Prefabs.transform.localPosition = Vector3.zero;
					eff_Prefabs.transform.localRotation = Quaternion.identity;
					eff_Prefabs.transform.localScale = Vector3.one;
				}

				(CharacterModel.GetComponent<NavMeshAgent>()).enabled = false;
				Vector3 PositionValue = GetPosition(arraySet, posCount, CharDicbyDistance[position].Count);
				// The position uses the last started link, but the depth offset comes from the
				// first link's BoxCollider.
				Vector3 PositionDirection = UseLinkList[CurrentLink - 1].transform.position;
				PositionDirection.z -= (UseLinkList[0].collider as BoxCollider).size.z / 2;
				CharacterModel.transform.position = PositionDirection + PositionValue;

				LDPlayerController contoller = null;
				contoller = new LDPlayerController();
				contoller.skillController = new LDSkillController();
				contoller.skillController.Initialize(contoller);

				contoller.affectorController = new LDAffectorsController();
				contoller.affectorController.Initialize(contoller);
				contoller.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(CharDicbyDistance[position][posCount],
					charDat,
					Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterIndex(charDat.charGrp)));
				int skillindex = 1;
				RowDataContainer.Char_Skill.DataSegment[] skill_data = TableManager.GetCharSkillsByBelowItemAdvance(charDat.charGrp, charDat.itemAdvance);
				for (int i = 0; i < skill_data.Length; i++)
				{
					if (skill_data[i].SkillType == 1)
					{
						int skill_level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charDat.charGrp, skill_data[i].skill_index);
						LDSkillProperty sp = PropertyGenerator.GenerateSkillProperty(skill_data[i].skill_index, skill_level);

						if (sp.Type == 2)
						{
							LDUsableSlotAgent slot = contoller.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(sp.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							contoller.NormalAttackSlotIndex = 0;
							slot.SetProperty(new LDSkillPropertyContainerContoller(sp));
						}
						else
						{
							LDUsableSlotAgent slot = contoller.skillController.RegisterEntity(skillindex, System.Type.GetType(Util.GetTypeName(sp.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							slot.SetProperty(new LDSkillPropertyContainerContoller(sp));
							skillindex++;
						}
					}
					else if (skill_data[i].SkillType == 2)
					{
						int Aura_level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(CharDicbyDistance[position][posCount].Evolution_Group_Index, skill_data[i].skill_index);
						AuraGenerator.GenerateAura(skill_data[i].skill_index, Aura_level, contoller);
					}
				}
				teamController.PlayerList.Add(contoller);
				contoller.DefaultPosition = PositionValue;
				contoller.OnInitialize();
				contoller.OnPossess(CharacterModel.GetComponent<Pawn>());

				(CharacterModel.GetComponent<NavMeshAgent>()).enabled = true;
			}
		}
		// Unlike GameInit, this calls teamController.Init and UpdateAutoSkill here, sends every
		// player into the link, and restores the link's player positions.
		teamController.OnTeamAllDie = OnAllTeamDie;
		teamController.Init();
		UpdateAutoSkill();
		foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
			kController.LinkEnter();

		isGameClear = false;
		UseLinkList[CurrentLink - 1].RestorePlayerPosition();
	}

	/// <summary>
	/// Once isGameClear is true, later calls from victory, a dead team or time-over return
	/// immediately. An open pause panel is closed through its OnEscape.
	/// </summary>
	public virtual void ClearGame()
	{
		if (isGameClear == true)
			return;

		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<PausePanel>().OnEscape();
		isGameClear = true;

		teamController.ClearGame();

		// A 3-second delay normally, or none after LinkLift.
		StartCoroutine(DelayClearGame(bLinkLift == false ? 3f : 0f));

		// When at least one link has started, that link's enemy team is told to clear with false.
		// The bounds checks keep CurrentLink - 1 within the list.
		if (UseLinkList.Count > CurrentLink - 1 && CurrentLink > 0 &&
				UseLinkList[CurrentLink - 1] != null &&
				UseLinkList[CurrentLink - 1].LinkTeam != null)
			UseLinkList[CurrentLink - 1].LinkTeam.LinkClear(false);

		// In records mode, the receiver is told that recording is finished.
		if (GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
			kReplayEventReceiver.OnFinishReceiveEvents();
	}

	/// <summary>
	/// Sends the game-end request after the delay chosen by ClearGame.
	/// </summary>
	public IEnumerator DelayClearGame(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		Singleton<GameManager>.instance.NetworkManager.GameEndReq(1);
	}

	/// <summary>
	/// Play time grows only while the game is running and the current link group is alive. The
	/// team, every link team and the emitter keep updating even after the game is cleared.
	/// </summary>
	public virtual void Update()
	{
		if (isGameClear == false)
		{
			if (null != teamController.CurrentLinkGroup &&
				teamController.CurrentLinkGroup.IsLinkLive() == true)
				Singleton<GameManager>.instance.GamedataManager.AddPlayTime(Time.deltaTime);

			// Time runs out only when the usable-time limit applies and no seconds are left.
			if (Singleton<GameManager>.instance.GamedataManager.IsUseAbleTimeOver() == true &&
				Singleton<GameManager>.instance.GamedataManager.GetLeftPlayTimeSecond() <= 0)
			{
				TimeOver();
			}
		}

		teamController.OnUpdate();
		for (int index = 0; index < UseLinkList.Count; index++)
			UseLinkList[index].LinkTeam.OnUpdate();

		if (kReplayEventEmitter != null && GetReplayFuncStyle() == ReplayFuncStyle.Style_Replays)
			kReplayEventEmitter.Update();
	}

	/// <summary>
	/// LinkLift runs first, so its StopAllCoroutines cannot cancel the DelayClearGame that
	/// ClearGame starts afterwards. It also sets bLinkLift, which makes that end request go out
	/// with no delay.
	/// </summary>
	public virtual void TimeOver()
	{
		LinkLift();

		UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_TIME_OVER, 0f);

		// Only in these four dungeon modes is death info cleared before ending.
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1 ||
			Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1001 ||
			Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 3001 ||
			Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 3101)
		{
			Singleton<GameManager>.instance.GamedataManager.ClearDeathInfo();
		}

		ClearGame();
	}

	public bool IsLinkLift()
	{
		return bLinkLift;
	}

	/// <summary>
	/// Stops all coroutines, such as a pending DelayLinkStart. It detaches the current link group
	/// from both teams. Players and spawned units on both sides lose their affectors and target and
	/// go back to their default state. Spirits only lose their affectors.
	/// </summary>
	public virtual void LinkLift()
	{
		bLinkLift = true;
		StopAllCoroutines();
		if (null != teamController.CurrentLinkGroup)
		{
			teamController.CurrentLinkGroup.LinkTeam.CurrentLinkGroup = null;
			for (int index = 0; index < teamController.CurrentLinkGroup.LinkTeam.PlayerList.Count; index++)
			{
				teamController.CurrentLinkGroup.LinkTeam.PlayerList[index].affectorController.OnDestroy();
				teamController.CurrentLinkGroup.LinkTeam.PlayerList[index].SetTarget(null);
				teamController.CurrentLinkGroup.LinkTeam.PlayerList[index].OnInitDefaultState();
			}
			for (int index = 0; index < teamController.CurrentLinkGroup.LinkTeam.SpawnedList.Count; index++)
			{
				teamController.CurrentLinkGroup.LinkTeam.SpawnedList[index].affectorController.OnDestroy();
				teamController.CurrentLinkGroup.LinkTeam.SpawnedList[index].SetTarget(null);
				teamController.CurrentLinkGroup.LinkTeam.SpawnedList[index].OnInitDefaultState();
			}
			for (int index = 0; index < teamController.CurrentLinkGroup.LinkTeam.SpiritList.Count; index++)
				teamController.CurrentLinkGroup.LinkTeam.SpiritList[index].affectorController.OnDestroy();

			teamController.CurrentLinkGroup = null;
		}
		for (int index = 0; index < teamController.PlayerList.Count; index++)
		{
			teamController.PlayerList[index].affectorController.OnDestroy();
			teamController.PlayerList[index].SetTarget(null);
			teamController.PlayerList[index].OnInitDefaultState();
		}
		for (int index = 0; index < teamController.SpawnedList.Count; index++)
		{
			teamController.SpawnedList[index].affectorController.OnDestroy();
			teamController.SpawnedList[index].SetTarget(null);
			teamController.SpawnedList[index].OnInitDefaultState();
		}
		for (int index = 0; index < teamController.SpiritList.Count; index++)
			teamController.SpiritList[index].affectorController.OnDestroy();
	}

	/// <summary>
	/// Gives every player the same auto-skill flag. If teamController is null, nothing happens.
	/// </summary>
	public virtual void UpdateAutoSkill()
	{
		if (teamController != null)
		{
			for (int index = 0; index < teamController.PlayerList.Count; index++)
				teamController.PlayerList[index].bUseAutoSkill = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive(false);
		}
	}

	/// <summary>
	/// When TotalCount is odd, the row is centred. For example, TotalCount 3 gives Count 0, 1, 2
	/// offsets of +2, 0, -2. The z value is LinkNo*2, so rows 3, 2 and 1 sit at z 6, 4 and 2.
	/// </summary>
	public Vector3 GetPosition(int LinkNo, int Count, int TotalCount)
	{
		float ShiftX = 0;
		// With an even TotalCount, odd counts go left and even counts go right, by Count/2+1
		// units. Count 0 gives +1, 1 gives -1, 2 gives +2 and 3 gives -2.
		if (TotalCount % 2 == 0)
		{
			if (Count % 2 == 1)
				ShiftX -= (Count / 2 + 1);
			else
				ShiftX += (Count / 2 + 1);
		}
		else
			ShiftX -= 2 * (Count - TotalCount / 2);
		return Variable.GetVector3(ShiftX, 0, LinkNo * 2);
	}

	/// <summary>
	/// Shows the boss intro or the battle-start message. It then adds each player pawn not already
	/// in arrGroup to the list, and passes a final flag that is false only for the first link.
	/// </summary>
	public virtual void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
	{
		UITransitionor.ShowBossInfoGroup(null);
		if (bossPlayer != null)
		{
			UITransitionor.ShowBossAppear();
		}
		else
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0f);
		List<Transform> arrList = new List<Transform>();
		foreach (Transform ts in arrGroup)
			arrList.Add(ts);
		foreach (LDPlayerController kPlayer in teamController.PlayerList)
		{
			if (kPlayer.GetPawnTransform() != null)
			{
				if (arrList.Contains(kPlayer.GetPawnTransform()) == false)
					arrList.Add(kPlayer.GetPawnTransform());
			}
		}

		CameraController.SetBattleCam(arrList.ToArray(), CurrentLink, CurrentLink != 1);
	}


	/// <summary>
	/// Event handler that expects a List of GameEnd.Req.Character. It clears the list and adds one
	/// entry per selected character. A character with no matching player still gets an entry, with
	/// default values.
	/// </summary>
	public void GetRemainHpByPlayerList(object param)
	{
		List<WELVAVEX.GameEnd.Req.Character> game_end_list_ = param as List<WELVAVEX.GameEnd.Req.Character>;
		game_end_list_.Clear();

		foreach (WELVAVEX.Character data in Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList())
		{
			WELVAVEX.GameEnd.Req.Character game_end_data = new WELVAVEX.GameEnd.Req.Character();
			for (int pc_index = 0; pc_index < teamController.PlayerList.Count; pc_index++)
			{
				if (teamController.PlayerList[pc_index].GetLDPawnStat().GroupIdx == data.charGrp)
				{
					game_end_data.charGrp = data.charGrp;
					game_end_data.hp = (int)teamController.PlayerList[pc_index].GetLDPawnStat().HP;
					// Each usable slot adds its skill ID, as a string, with its use count. Agents
					// that are not LDUsableSlotAgent are skipped.
					foreach (UsableSlotAgent agent in teamController.PlayerList[pc_index].skillController.GetUsableAgentsToArray())
					{
						LDUsableSlotAgent ldAgent = agent as LDUsableSlotAgent;

						if (ldAgent != null)
							game_end_data.skills.Add(ldAgent.kLDProperty.GetSkillProperty().ID.ToString(), ldAgent.GetSkillUseCount());
					}
					LDCharacterProperty chrarPropery = new LDCharacterProperty(data.charGrp, data.grade, data.costume.id);
					game_end_data.stats.AddRange(Util.GetCharacterVerifyStat(data, chrarPropery, teamController.PlayerList[pc_index].GetLDPawnStat()));
					break;
				}
			}
			game_end_list_.Add(game_end_data);
		}
	}

	/// <summary>
	/// Returns 0 in mode 1201. Otherwise it starts at 1 and adds 1 for each spirit with at least
	/// one AURA_PASSIVE, then adds 1 once if any player has one. For example, two aura spirits and
	/// an aura player give 4.
	/// </summary>
	private float GetAuraDirectionTime()
	{
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1201)
			return 0f;

		float auraCnt = 1;
		foreach (LDPlayerController LinkController in teamController.SpiritList)
			foreach (AffectorSet set in LinkController.affectorController.GetAffectorSetsToArray())
			{
				bool bPassive = false;
				Affector[] kAf = set.GetAffectorsToArray();
				foreach (Affector af in kAf)
				{
					if (af is AURA_PASSIVE)
					{
						auraCnt++;
						bPassive = true;
						break;
					}
				}
				// After the first affector set with a passive aura, the rest of this spirit's sets
				// are skipped, so each spirit adds at most 1.
				if (bPassive == true)
					break;
			}
		foreach (LDPlayerController LinkController in teamController.PlayerList)
			foreach (AffectorSet set in LinkController.affectorController.GetAffectorSetsToArray())
			{
				Affector[] kAf = set.GetAffectorsToArray();
				foreach (Affector af in kAf)
				{
					if (af is AURA_PASSIVE)
						return ++auraCnt;
				}
			}
		return auraCnt;
	}

	/// <summary>
	/// Stores the current health of living players and 0 for dead players. Only the first call
	/// writes anything.
	/// </summary>
	public virtual void SetGameData()
	{
		if (bSaveData == true)
		{
			return;
		}

		foreach (LDPlayerController LinkController in teamController.PlayerList)
			Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth(LinkController.GetLDPawnStat().GroupIdx, (int)LinkController.GetLDPawnStat().HP, LinkController);

		foreach (LDPlayerController LinkController in teamController.DiePlayerList)
			Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth(LinkController.GetLDPawnStat().GroupIdx, 0, LinkController);

		bSaveData = true;
	}
}
