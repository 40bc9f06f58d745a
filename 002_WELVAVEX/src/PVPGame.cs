/*
 * Runs a player-versus-player battle on GameBase's link and team machinery. GameInit scales each
 * player's HP, ATK and DEF by table constants picked by dungeon mode. InitLink plays only "Link1",
 * filled with the opponent team. GameStart shows the opening message, sets the camera direction
 * and moves on with NextLink, and every player uses auto skills.
 */
using UnityEngine;

public class PVPGame : GameBase
{
	/// <summary>
	/// Only the team mode changes the start message and the stat keys; every other mode uses the
	/// PVP_ constants.
	/// </summary>
	const int DUNGEON_MODE_PVP = 1701;
	const int DUNGEON_MODE_TEAM_PVP = 1901;
	const int DUNGEON_MODE_SPIRIT_SANCTUM_QUEEN = 4001;

	public PVPGame()
	{
	}

	public override void GameStart()
	{
		
		if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_MODE_TEAM_PVP)
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_TEAMSTART, 0.7f);
		else
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0.7f);

		UITransitionor.SetMiniMap (UseLinkList.Count);
		
		
		// The start link child is found from the stage resource and the first used link's name; if
		// none matches, the camera start direction is left unchanged.
		Transform StartLinkTr = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UseLinkList[0].gameObject.name));
		if(StartLinkTr != null)
		{
			if(StartLinkTr.name == "StartLink1")
			{
				CameraController.SetStartDirection1();
			}
			else
			{
				CameraController.SetStartDirection2();
			}
		}
		
		teamController.bStartLink = true;
		teamController.Init();
		UpdateAutoSkill();
		NextLink();
		UITransitionor.ShowCharAuraDirection();
	}
	
	public override void GameInit()
	{
		base.GameInit();
		for(int i = 0 ; i < teamController.PlayerList.Count ; i++)
		{
			if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_MODE_TEAM_PVP)
			{
				// HP is set from max HP: with max HP 1000 and a constant of 2.5, the pawn gets
				// 2500. ATK and DEF are multiplied by their own constants.
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, teamController.PlayerList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, teamController.PlayerList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
			}
			else
			{
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, teamController.PlayerList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, teamController.PlayerList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
			}
			
			// Both modes share the same MP recovery settings.
			teamController.PlayerList[i].GetLDPawnStat().KillerRegenMPType = 1;
			teamController.PlayerList[i].GetLDPawnStat().KillerRegenMPValue = TableManager.GetFixCByParameter("PVP_MP_RECOVERY_RATE").Value;
			teamController.PlayerList[i].SetPlayerInfoUI(UI_OBJECT.PLAYER_INFO_UI);
		}
	}
	
	//상대팀 데이터로 플레이어 리스트 셋.
	public override void InitLink()
    {	
		for (int i = 0; i < LinkList.Count; i++)
        {
			LinkList[i].collider.enabled = false;
			LinkList[i].OnLinkClear = LinkClear;
            LinkList[i].OnUpdateCamera = this.UpdateCamera;
            // Dictionary.Add throws if two links share a GameObject name.
            LinkDic.Add(LinkList[i].gameObject.name, LinkList[i]);
        }

        // Link1 gets link number 0 here, while TowerGame numbers its links from 1.
        UseLinkList.Add(LinkDic["Link1"]);
		LinkDic["Link1"].CurrentGameLinkNo = 0;

		// Opponents come from versus data in both PVP modes and from the spirit sanctum reply
		// otherwise; any other mode leaves Link1 without a player list.
		if( Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_MODE_PVP || 
		   Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_MODE_TEAM_PVP )
			LinkDic["Link1"].SetPlayerList(Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());
		else if( Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_MODE_SPIRIT_SANCTUM_QUEEN )
			LinkDic["Link1"].SetPlayerList(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams);
	}
	
	
	/// <summary>
	/// Does nothing when teamController is null.
	/// </summary>
	public override void UpdateAutoSkill()
	{
		if(teamController != null)
		{
			for(int i = 0 ; i < teamController.PlayerList.Count ; i++)
			{
				teamController.PlayerList[i].bUseAutoSkill = true;
			}
		}
	}
}
