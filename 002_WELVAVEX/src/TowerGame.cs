/*
 * Sets up a tower stage. InitLink orders the scene links by the stage's link table and gives each
 * link its rows, then GameInit spawns the selected characters at the start link. Characters are
 * grouped by Position, and the groups are placed in rows 3, 2 and 1 in descending Position order.
 * Each character gets a player controller with its skills and auras before the team is initialized
 * and the camera placed.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class TowerGame : GameBase
{

	public TowerGame()
	{
	}

	public override void GameInit()
	{
		// InitLink must run first, because the start link lookup below reads UseLinkList[0].
		InitLink();

		teamController.bStartLink = true;
	
		//포지션 순서대로 리스트에 넣기
		List<int> posSortList = new List<int>();
		Dictionary<int, List<LDCharacterProperty>> sortProp = new Dictionary<int, List<LDCharacterProperty>>();
		
		
		// posSortList keeps distinct positions in descending order by inserting each before the
		// first smaller value. Example: positions 1, 3, 2 give [1], then [3, 1], then [3, 2, 1].
		foreach (int evoGrpIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
		{
			WELVAVEX.Character selectData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(evoGrpIndex);
			LDCharacterProperty testProp = new LDCharacterProperty(evoGrpIndex, selectData.grade,selectData.costume.id);
			
			if(!sortProp.ContainsKey(testProp.Position))
			{
				sortProp.Add(testProp.Position, new List<LDCharacterProperty>());
				
				bool isBreak = false;
				for(int i = 0; i < posSortList.Count; i++)
				{
					if(posSortList[i] < testProp.Position)
					{
						posSortList.Insert(i, testProp.Position);
						isBreak = true;
						break;
					}
				}
				
				if(!isBreak)
				{
					posSortList.Add(testProp.Position);
				}
			}
			
			sortProp[testProp.Position].Add(testProp);
		}
		
		Transform StartLinkTr = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UseLinkList[0].gameObject.name));
		// If no start link child matches, the first child is used and the miss is logged.
		if(StartLinkTr == null)
		{
			StartLinkTr = StartLink.transform.GetChild(0);
			Util.AddCrashLog("TowerGame.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name);
			Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
		}
		
		//중, 하, 상 순서로 파티 생성..
		for(int i = 0; i < posSortList.Count; i++)
		{
			int listKey = posSortList[i];
			int realPos = 0;
			
			// The first three groups go to rows 3, 2 and 1 whatever their own Position, and a
			// fourth or later group keeps its own. Example: selected positions 2 and 1 give [2,
			// 1], placed in rows 3 and 2.
			if(i == 0)
			{
				//가운데
				if(posSortList[i] != 3)
				{
					realPos = 3;
				}
				else
				{
					realPos = posSortList[i];
				}
			}
			else if(i == 1)
			{
				//아래
				if(posSortList[i] != 2)
				{
					realPos = 2;
				}
				else
				{
					realPos = posSortList[i];
				}
			}
			else if(i == 2)
			{
				//위
				if(posSortList[i] != 1)
				{
					realPos = 1;
				}
				else
				{
					realPos = posSortList[i];
				}
			}
			else
			{
				realPos = posSortList[i];
			}
			
			
			for(int j = 0; j < sortProp[listKey].Count; j++)
			{
				WELVAVEX.Character FriendData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(sortProp[listKey][j].Evolution_Group_Index);
				GameObject FirendCharacter = CharacterGenerator.GenerateCharacter(sortProp[listKey][j], FriendData.spirit);
				// The agent stays off while the pawn is placed and is switched back on only after
				// OnPossess.
				FirendCharacter.GetComponent<NavMeshAgent>().enabled = false;
				// The offset from GetPosition depends on row, index in the group and group size,
				// and is added to the start link's position.
				Vector3 Position = GetPosition(realPos, j, sortProp[listKey].Count);
				Vector3 CreatePosition = StartLinkTr.transform.position;
				FirendCharacter.transform.position = CreatePosition + Position;
				
				LDPlayerController FriendPlayer = null;
				FriendPlayer = new LDPlayerController();
				FriendPlayer.skillController = new LDSkillController();
				FriendPlayer.skillController.Initialize(FriendPlayer);
				FriendPlayer.affectorController = new LDAffectorsController();
				FriendPlayer.affectorController.Initialize(FriendPlayer);
				FriendPlayer.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(sortProp[listKey][j], FriendData, Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterIndex(FriendData.charGrp)));
				
				// Type 1 rows become slot skills: one whose property Type is 2 fills slot 0 as the
				// normal attack, and the rest take slots 1, 2 and onward in table order. Type 2
				// rows become auras.
				int SlotIndex = 1;
				RowDataContainer.Char_Skill.DataSegment[] mItems = TableManager.GetCharSkillsByBelowItemAdvance(FriendData.charGrp, FriendData.itemAdvance);
				for (int index = 0; index < mItems.Length; index++)
				{
					if(mItems[index].SkillType == 1)
					{
						int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(FriendData.charGrp, mItems[index].skill_index);
						LDSkillProperty prop = PropertyGenerator.GenerateSkillProperty(mItems[index].skill_index, level);
						if(prop.Type == 2)
						{
							LDUsableSlotAgent agent = FriendPlayer.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(prop.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							FriendPlayer.NormalAttackSlotIndex = 0;
							agent.SetProperty(new LDSkillPropertyContainerContoller(prop));
						}
						else
						{
							LDUsableSlotAgent agent = FriendPlayer.skillController.RegisterEntity(SlotIndex, System.Type.GetType(Util.GetTypeName(prop.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
							agent.SetProperty(new LDSkillPropertyContainerContoller(prop));
							SlotIndex++;
						}
					}
					else if(mItems[index].SkillType == 2)
					{
						int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(sortProp[listKey][j].Evolution_Group_Index, mItems[index].skill_index);
						AuraGenerator.GenerateAura(mItems[index].skill_index, level, FriendPlayer);
					}
				}
				
				// DefaultPosition stores the offset, not the world position.
				FriendPlayer.DefaultPosition = Position;
				teamController.PlayerList.Add(FriendPlayer);
				FriendPlayer.OnInitialize();
				FriendPlayer.OnPossess(FirendCharacter.GetComponent<Pawn>());
				FirendCharacter.GetComponent<NavMeshAgent>().enabled = true;
			}
		}
		
		teamController.OnTeamAllDie = OnAllTeamDie;
		teamController.Init();
		
		UpdateAutoSkill();
		
		// The camera follows the first spawned player, so at least one character must be selected.
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		if(StartLinkTr.name == "StartLink1")
		{
			this.CameraController.SetStartCamPos1(CameraController.Target);
		}
		else
		{
			this.CameraController.SetStartCamPos2(CameraController.Target);
		}
	}
	
	//현재 링크에 필요한 몬스터 스폰
	public override void InitLink()
	{
		
		for(int i =0; i< LinkList.Count; i++)
		{	
			LinkList[i].collider.enabled = false;
			LinkList[i].OnLinkClear = LinkClear;
			LinkList[i].OnUpdateCamera = this.UpdateCamera;
			LinkDic.Add(LinkList[i].gameObject.name,LinkList[i]);
		}
		
		// Rows are grouped by LinkPosition, which must match a link GameObject name for that link
		// to be used.
		RowDataContainer.LinkInfo.DataSegment[] mItems = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
		
		//링크 포지션 순서대로 리스트에 넣기
		Dictionary<string,List<RowDataContainer.LinkInfo.DataSegment> > sortDic = new Dictionary<string,List<RowDataContainer.LinkInfo.DataSegment> >();
		List< RowDataContainer.LinkInfo.DataSegment> sortedList = new List< RowDataContainer.LinkInfo.DataSegment >();
		
		for(int i = 0; i < mItems.Length; i++)
		{
			// sortedList keeps the first row seen for each position, sorted ascending by its
			// LinkID. Example: rows (Link2, 20) then (Link1, 10) give [Link1, Link2].
			if(!sortDic.ContainsKey(mItems[i].LinkPosition))
			{
				sortDic.Add(mItems[i].LinkPosition, new List<RowDataContainer.LinkInfo.DataSegment>());
				
				bool isBreak = false;
				for(int j = 0; j < sortedList.Count; j++)
				{
					if(sortedList[j].LinkID > mItems[i].LinkID)
					{
						isBreak = true;
						sortedList.Insert(j, mItems[i]);
						break;
					}
				}
				
				if(!isBreak)
				{
					sortedList.Add(mItems[i]);
				}
			}
			
			sortDic[mItems[i].LinkPosition].Add(mItems[i]);
		}
		
		for(int i = 0; i < sortedList.Count; i++)
		{	
			if(LinkDic.ContainsKey(sortedList[i].LinkPosition))
			{
				// CurrentGameLinkNo is the 1-based place in UseLinkList; positions with no scene
				// link are skipped and get no number.
				UseLinkList.Add(LinkDic[sortedList[i].LinkPosition]);
				//초기화를 위해 링크 순서값
				LinkDic[sortedList[i].LinkPosition].CurrentGameLinkNo = UseLinkList.Count;
			}
		}

		// Each matching link gets every row of its position as its player list.
		foreach(string posList in sortDic.Keys)
		{
			if(LinkDic.ContainsKey(posList))
			{
				LinkDic[posList].SetPlayerList(sortDic[posList].ToArray());
			}
		}
	}
}
