using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using TextInterpretor;

/// <summary>
/// Shows another player's profile and team, filled from one of four kinds of server data through
/// the Set overloads.
/// </summary>
public class PVPOtherGroup : MonoBehaviour {
	public UISprite accountIocon;
	public UILabel accountLevelLabel;
	public UILabel nameLabel;
	public UILabel pointLabel;
	public UILabel rankLabel;
	public UISprite guildIcon;
	public UILabel guildNameLabel;

	public UILabel teamStrength;

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject commonCharacterPref;

	public GameObject RankingGroup;
	public GameObject PointGroup;

	public UIGrid InfoGrid;

	UserSummary userSummary;

	/// <summary>
	/// The team shown is the one stored under SlotIndex as a string key in multiPvPTeam; a missing
	/// key throws KeyNotFoundException.
	/// </summary>
	public void Set(UserSummary member ,WELVAVEX.EFTopRankerList.WeeklyRank ranking , int SlotIndex , WELVAVEX.EFTopRankerList.RankType rankType)
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon , accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
		accountLevelLabel.text = member.level.ToString();
		nameLabel.text = member.nick;
		pointLabel.text = ranking.value.ToString();

		if(ranking.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = ranking.ranking.ToString();
		}

		switch (rankType)
		{
		case EFTopRankerList.RankType.ePVP_MULTI_MODE:
			PointGroup.SetActive(true);
			break;
		case EFTopRankerList.RankType.eRANK_PVP_MULTI_BP:
			PointGroup.SetActive(false);
			break;
		}
		InfoGrid.repositionNow = true;

		guildNameLabel.text = member.clan.name;

		List<Character> characters = new List<Character>();
		// Slots are matched to owned characters by charGrp; if several owned characters share a
		// charGrp, each is added, so the strength sum counts all of them.
		foreach(WELVAVEX.Account.Team.Character character in member.multiPvPTeam[SlotIndex.ToString()].slots)
		{
			foreach(WELVAVEX.Character info in member.characters)
			{
				if(character.charGrp == info.charGrp)
				{
					characters.Add(info);
				}
			}
		}

		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"),Util.GetTeamStrength(characters).ToString());

		NGUITools.RemoveAllChild(grid.gameObject);
		foreach(WELVAVEX.Account.Team.Character character in member.multiPvPTeam[SlotIndex.ToString()].slots)
		{
			Common_Character CC = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			CC.gameObject.transform.localScale = Variable.GetVector3(0.7f,0.7f,0.7f);
			// Wildcard slots keep their own level and item advance; other slots copy both from the
			// owned character with the same charGrp, which changes the slot object in member
			// itself.
			for(int i=0 ; i<member.characters.Count ; i++) {	
				if(member.characters[i].charGrp == character.charGrp && character.isWildCard == 0) {
					character.itemAdvance = member.characters[i].itemAdvance;
					character.level = member.characters[i].level;						
					break;
				}
			}
			CC.SetAttribute_Grade_BotInfo(character);
			// Only slots with a non-zero level get the press handler, so empty or unfilled slots
			// open no character info.
			if(character.level != 0)
			{
				UIEventListener.Get(CC.gameObject).onPress = CC.CharInfoOnPress;
			}
		}

		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0, false);
	}

	public void Set(WELVAVEX.EFMultiPvPBattleList.Ack.Member member, int SlotIndex)
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon , accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
		accountLevelLabel.text = member.level.ToString();
		nameLabel.text = member.nick;
		pointLabel.text = member.points.ToString();
		
		if(member.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = member.ranking.ToString();
		}

		guildNameLabel.text = member.clan.name;
		
		// Team strength here comes straight from the server's teamBP instead of being computed
		// from the characters.
		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"),member.teams[SlotIndex.ToString()].teamBP.ToString());
		
		NGUITools.RemoveAllChild(grid.gameObject);
		foreach(WELVAVEX.Opponent.Character character in member.teams[SlotIndex.ToString()].slots)
		{
			Common_Character CC = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			CC.gameObject.transform.localScale = Variable.GetVector3(0.7f,0.7f,0.7f);
			CC.SetAttribute_Grade_BotInfo(character);
			if(character.level != 0) {
				UIEventListener.Get(CC.gameObject).onPress = CC.CharInfoOnPress;
			}
		}
		
		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0, false);
	}

	public void Set(WELVAVEX.EFPvPBattleList.Member member)
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon , accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
		accountLevelLabel.text = member.level.ToString();
		nameLabel.text = member.nick;
		pointLabel.text = member.points.ToString();

		if(member.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = member.ranking.ToString();
		}

		guildNameLabel.text = member.clan.name;
		
		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"),member.teamBP.ToString());

		NGUITools.RemoveAllChild(grid.gameObject);
		foreach(WELVAVEX.Opponent.Character character in member.teams.slots)
		{
			Common_Character CC = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			CC.gameObject.transform.localScale = Variable.GetVector3(0.7f,0.7f,0.7f);
			CC.SetAttribute_Grade_BotInfo(character);
			if(character.level != 0) {
				UIEventListener.Get(CC.gameObject).onPress = CC.CharInfoOnPress;
			}
		}

		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0, false);
	}

	/// <summary>
	/// Fills the header at once from the ranking row, then requests the full user summary; the team
	/// and strength appear only when UserSummaryAck runs, so strength is blanked until then.
	/// </summary>
	public void Set(EFTopRankerList.WeeklyRank ranking , WELVAVEX.EFTopRankerList.RankType rankType)
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon , accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), ranking.delegatee);
		accountLevelLabel.text = ranking.level.ToString();
		nameLabel.text = ranking.nick;
		pointLabel.text = ranking.value.ToString();
		
		if(ranking.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = ranking.ranking.ToString();
		}

		// Only the single-mode and battle-point rank types change PointGroup; any other type
		// leaves it as it was.
		switch (rankType)
		{
		case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
			PointGroup.SetActive(true);
			break;
		case EFTopRankerList.RankType.eRANK_PVP_BP:
			PointGroup.SetActive(false);
			break;
		}
		InfoGrid.repositionNow = true;

		guildNameLabel.text = ranking.clan.name;

		teamStrength.text = string.Empty;
		EFUserSummary.Req req = new EFUserSummary.Req ();
		req.uid = ranking.uid;
		req.SetCallBack (UserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void UserSummaryAck(string data)
	{
		EFUserSummary.Ack ack = NJson.Decode<EFUserSummary.Ack>(data);
		// The summary is kept in a field because GetCharacter looks characters up in it.
		userSummary = ack.summary;
		// Only team key "2" is shown; a player with no such team keeps the blank strength and the
		// previous grid contents.
		if (!ack.summary.team.ContainsKey ("2")) {
			return;
		}
		List<Character> chList = new List<Character> ();
		foreach (Account.Team.Character ch in ack.summary.team["2"].slots) {
			foreach(WELVAVEX.Character character in ack.summary.characters){
				if(ch.charGrp == character.charGrp){
					chList.Add(character);
					// This continue only moves to the next owned character, so every owned
					// character with a matching charGrp is added.
					continue;
				}
			}
		}

		teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"),Util.GetTeamStrength (chList).ToString());
		NGUITools.RemoveAllChild (grid.gameObject);
		foreach (Account.Team.Character c in ack.summary.team["2"].slots) {
			Character character = GetCharacter(c.charGrp);

			// Slots whose charGrp has no owned character are skipped, so the grid can hold fewer
			// cells than the team has slots.
			if(character == null) {
				continue;
			}

			Common_Character CC = NGUITools.AddChild (grid.gameObject, commonCharacterPref).GetComponent<Common_Character> ();
			CC.gameObject.transform.localScale = Variable.GetVector3 (0.7f, 0.7f, 0.7f);
			CC.SetAttribute_Grade_BotInfo (character);
			UIEventListener.Get(CC.gameObject).onPress = CC.CharInfoOnPress;
		}
		scrollView.ResetPosition ();
		grid.Reposition ();
		scrollView.SetDragAmount (0.5f, 0, false);
	}

	/// <summary>
	/// Returns the first character in the stored summary with the given charGrp, or null if there
	/// is none.
	/// </summary>
	Character GetCharacter(int charGrp)
	{
		foreach(Character character in userSummary.characters)
		{
			if(character.charGrp == charGrp)
			{
				return character;
			}
		}
		return null;
	}
}
