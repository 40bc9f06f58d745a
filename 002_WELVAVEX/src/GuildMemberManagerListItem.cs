/*
 * Fills one row of the guild member management list, either for a pending join applicant or for an
 * existing member, and turns its two buttons into clan requests to the game server. Each Set
 * overload stores its record in the row's ExtraObjectScript. SelectButton01 and SelectButton02
 * later read that record back and pick an action from its exact runtime type, the viewer's own
 * grade from GetJoinClan and the row member's grade. Each request names one of the ack handlers as
 * its callback. Those handlers update the cached clan data in NetdataManager and then redraw
 * GuildMainPanel, except ClanOutAck, which leaves the clan and returns to the main panel.
 */
using UnityEngine;

public class GuildMemberManagerListItem : MonoBehaviour {

	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel  accLevelLabel;
	public UILabel 	nameLabel;
	public UILabel 	gradeLabel;
	public UIButton button01;
	public UILabel 	button01Label;
	public UIButton button02;
	public UILabel 	button02Label;
	
	private enum TYPE { NONE=0, WAIT_MEM=1, MASTER=2, ADMIN=3, NORMAL=4, };

	/// <summary>
	/// Applicant row: the grade label reads as a waiting member, button01 turns green to accept and
	/// button02 rejects. The stored ClanWaitMem routes both buttons to EFClanApprove.
	/// </summary>
	public void Set(WELVAVEX.Clan.ClanWaitMem member)
	{
		base.gameObject.GetComponent<ExtraObjectScript>().data = member;
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee );
		accLevelLabel.text = "Lv." + member.level.ToString();
		nameLabel.text = member.nick;
		
		gradeLabel.text	= TableManager.ParseUICode("Guild_UI_8");
		
		button01.normalSprite = "button_dg_green";
		button01Label.text	= TableManager.ParseUICode("Guild_UI_27");
		button02Label.text	= TableManager.ParseUICode("Guild_UI_28");
	}	
	
	/// <summary>
	/// Member row. Button labels and enabled states depend on the viewer's grade from GetJoinClan:
	/// a master viewer and an admin viewer each get a switch on the row's grade, while any other
	/// viewer gets no button setup here. This method only ever sets isEnabled to false and never to
	/// true, and the label gradient is set only for a master viewer.
	/// </summary>
	public void Set(WELVAVEX.ClanMember member)
	{
		base.gameObject.GetComponent<ExtraObjectScript>().data = member;
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee );
		accLevelLabel.text = "Lv." + member.level.ToString();
		nameLabel.text = member.nick;
		
		gradeLabel.text	= Util.GetGuildGradeString(member.grade);
		
		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_MASTER)
		{
			switch((WELVAVEX.Clan.eMemGrade)member.grade)
			{
				case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
				{
					gradeLabel.gradientTop = Variable.GetColor(102/255.0f, 213/255.0f, 111/255.0f);
					gradeLabel.gradientBottom = Variable.GetColor(88/255.0f, 213/255.0f, 155/255.0f);
					
					// Master viewer on the master's own row: button01 is disabled, so mastership
					// can only be handed over from an admin row, and button02 is the leave action
					// handled in SelectButton02.
					button01.isEnabled = false;
					button01Label.text	= TableManager.ParseUICode("Guild_UI_25");
					button02Label.text	= TableManager.ParseUICode("Guild_UI_26");	
				}break;
					
				// Master viewer on an admin row: button01 hands over mastership after a
				// confirmation popup and button02 demotes the admin to normal.
				case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
				{	
					gradeLabel.gradientTop = Variable.GetColor(102/255.0f, 213/255.0f, 111/255.0f);
					gradeLabel.gradientBottom = Variable.GetColor(88/255.0f, 213/255.0f, 155/255.0f);
					
					button01Label.text	= TableManager.ParseUICode("Guild_UI_25");
					button02Label.text	= TableManager.ParseUICode("Guild_UI_30");
				}break;

				// Master viewer on a normal row: button01 promotes the member to admin and
				// button02 kicks them after confirmation.
				case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
				{
					gradeLabel.gradientTop = Color.white;
					gradeLabel.gradientBottom = Color.white;
	
					button01Label.text	= TableManager.ParseUICode("Guild_UI_31");
					button02Label.text	= TableManager.ParseUICode("Guild_UI_32");
				}break;
			}
		}
		else if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_ADMIN)
		{
			switch((WELVAVEX.Clan.eMemGrade)member.grade)
			{
			// Admin viewer on the master row: both buttons are disabled, and both Select methods
			// also do nothing for this case.
			case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
				button01.isEnabled = false;
				button01Label.text	= TableManager.ParseUICode("Guild_UI_25");
				
				button02.isEnabled = false;
				button02Label.text	= TableManager.ParseUICode("Guild_UI_30");
				break;
				
			case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
				{	
					// Admin rows are matched to the viewer by nickname. On the viewer's own row,
					// button01 steps down to normal and button02 leaves the clan; on another
					// admin's row both buttons are disabled.
					if(member.nick.Equals(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
					{
						button01Label.text	= TableManager.ParseUICode("Guild_UI_29");
						button02Label.text	= TableManager.ParseUICode("Guild_UI_26");
					}
					else
					{
						button01.isEnabled = false;
						button01Label.text	= TableManager.ParseUICode("Guild_UI_25");
						
						button02.isEnabled = false;
						button02Label.text	= TableManager.ParseUICode("Guild_UI_30");
					}
				}break;
				
			// Admin viewer on a normal row: promotion is blocked by disabling button01, and
			// button02 kicks after confirmation.
			case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
				{
					button01.isEnabled = false;
					button01Label.text	= TableManager.ParseUICode("Guild_UI_31");
					button02Label.text	= TableManager.ParseUICode("Guild_UI_32");
				}break;
			}	
		}
	}

	/// <summary>
	/// Dispatch for the first button. A pending applicant is accepted; for a member the action
	/// depends on the viewer's grade and the target's grade, and a viewer who is neither master nor
	/// admin sends nothing. Set must have run first, since the stored data's type is read directly.
	/// </summary>
	public void SelectButton01()//승인거절,운영자임명
	{
		// GetType().Equals matches the exact type only, so a record of a derived type would fall
		// through both checks.
		if(base.gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(WELVAVEX.Clan.ClanWaitMem))) {	//승인
			WELVAVEX.Clan.ClanWaitMem data = (WELVAVEX.Clan.ClanWaitMem)base.gameObject.GetComponent<ExtraObjectScript>().data;
		
			WELVAVEX.EFClanApprove.Req packet = new WELVAVEX.EFClanApprove.Req();
			packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			packet.target = data.uid;
			packet.flag = (int)WELVAVEX.Clan.eApproveType.eJOIN_ACK;
			packet.SetCallBack(ClanApproveAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
		}
		
		if(base.gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(WELVAVEX.ClanMember))) {
			WELVAVEX.ClanMember data = (WELVAVEX.ClanMember)base.gameObject.GetComponent<ExtraObjectScript>().data;
			
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_MASTER)//마스터
			{
				switch((WELVAVEX.Clan.eMemGrade)data.grade)
				{
				case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
					break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
				{
					// Handing over mastership asks for confirmation first; the request is built
					// inside the popup's confirm callback, which captures this row's data.
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Master_Change", null, () => {
						WELVAVEX.EFClanMstEntrust.Req packet = new WELVAVEX.EFClanMstEntrust.Req();
						packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
						packet.target = data.uid;
						packet.SetCallBack(ClanMstEntrustAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);		
					});
				}break;
					
				// Promotion to admin is sent at once, with no confirmation popup.
				case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
				{
					WELVAVEX.EFClanMemGradeSet.Req packet = new WELVAVEX.EFClanMemGradeSet.Req();
					packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
					packet.target = data.uid;
					packet.grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_ADMIN;
					packet.SetCallBack(SetClanMemGrade);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);	
				}break;
				}
			}
			else if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_ADMIN)//운영자
			{
				switch((WELVAVEX.Clan.eMemGrade)data.grade)
				{
				case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
					break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
				{
					// Set enables this button on an admin row only for the viewer's own row. The
					// confirmed request sets the target's grade to normal, and SetClanMemGrade
					// then also updates the viewer's own grade.
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Pos_Check", null, () => {
						WELVAVEX.EFClanMemGradeSet.Req packet = new WELVAVEX.EFClanMemGradeSet.Req();
						packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
						packet.target = data.uid;
						packet.grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_NORMAL;
						packet.SetCallBack(SetClanMemGrade);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
					});
				}break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Dispatch for the second button: reject an applicant, or for a member demote, kick or leave,
	/// again chosen by the viewer's grade and the target's grade.
	/// </summary>
	public void SelectButton02()//퇴출,탈퇴
	{
		if(base.gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(WELVAVEX.Clan.ClanWaitMem))) { //거절
			WELVAVEX.Clan.ClanWaitMem data = (WELVAVEX.Clan.ClanWaitMem)base.gameObject.GetComponent<ExtraObjectScript>().data;
		
			WELVAVEX.EFClanApprove.Req packet = new WELVAVEX.EFClanApprove.Req();
			packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			packet.target = data.uid;
			packet.flag = (int)WELVAVEX.Clan.eApproveType.eJOIN_REFU;
			packet.SetCallBack(ClanApproveAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
		}
		
		if(base.gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(WELVAVEX.ClanMember))) {
			WELVAVEX.ClanMember data = (WELVAVEX.ClanMember)base.gameObject.GetComponent<ExtraObjectScript>().data;
			
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_MASTER)//마스터
			{
				switch((WELVAVEX.Clan.eMemGrade)data.grade)
				{
				case WELVAVEX.Clan.eMemGrade.eGRD_MASTER://탈퇴
				{
					// A master may leave only when the member count is 1, that is, when the master
					// is the last member. Otherwise only the Clan_Master_Sec message is shown and
					// nothing is sent; for example, with members.Count 3 only the message appears.
					if(Singleton<GameManager>.instance.NetdataManager.GetClan().members.Count == 1)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null, () => {
							//탈퇴
							WELVAVEX.EFClanOut.Req packet = new WELVAVEX.EFClanOut.Req();
							packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
							// The leave request carries the viewer's own grade from GetJoinClan,
							// not the row member's grade.
							packet.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
							packet.SetCallBack(ClanOutAck);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
						});
					}
					else
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Master_Sec");
					}
				}break;
					
				// Demotion from admin to normal is sent without confirmation, unlike kicks and
				// leaving.
				case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
				{
					WELVAVEX.EFClanMemGradeSet.Req packet = new WELVAVEX.EFClanMemGradeSet.Req();
					packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
					packet.target = data.uid;
					packet.grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_NORMAL;
					packet.SetCallBack(SetClanMemGrade);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
				}break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
				{
					// Kick after confirmation; ClanMemKickOutAck then removes the member from the
					// cached list.
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Ban_Check", null, () => {
						WELVAVEX.EFClanMemKickOut.Req packet = new WELVAVEX.EFClanMemKickOut.Req();
						packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
						packet.target = data.uid;
						packet.SetCallBack(ClanMemKickOutAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);	
					});
				}break;
				}
			}
			else if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_ADMIN)//운영자
			{
				switch((WELVAVEX.Clan.eMemGrade)data.grade)
				{
				case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
					break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN://탈퇴
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null, () => {
						WELVAVEX.EFClanOut.Req packet = new WELVAVEX.EFClanOut.Req();
						packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
						packet.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
						packet.SetCallBack(ClanOutAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
					});
				}break;
					
				case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL://추방
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Ban_Check", null, () => {
						WELVAVEX.EFClanMemKickOut.Req packet = new WELVAVEX.EFClanMemKickOut.Req();
						packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
						packet.target = data.uid;
						packet.SetCallBack(ClanMemKickOutAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
					});
				}break;
				}
			}
		}
	}
	
	#region req/ack
	//길드원 관리 - 가입 신청
	void ClanApproveAck(string data)
	{
		// Handles both accept and reject. The applicant is removed from waitList in either case,
		// keyed by the uid's string form, and is added to members under the same key form only
		// when the ack's flag is eJOIN_ACK.
		WELVAVEX.EFClanApprove.Ack ack = NJson.Decode<WELVAVEX.EFClanApprove.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.GetClan().waitList.Remove(ack.member.uid.ToString());
		
		if(ack.flag == (int)WELVAVEX.Clan.eApproveType.eJOIN_ACK)
			Singleton<GameManager>.instance.NetdataManager.GetClan().members.Add(ack.member.uid.ToString(), ack.member);
		
		// The guild main panel is redrawn from the cached clan data, so the cache changes above
		// must come first.
		GuildMainPanel guildMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>( );
		guildMainPanel.ShowPanel();
	}
	
	//길드원 관리 - 길드장 위임
	void ClanMstEntrustAck(string data)
	{
		WELVAVEX.EFClanMstEntrust.Ack ack = NJson.Decode<WELVAVEX.EFClanMstEntrust.Ack>(data);
		
		// The viewer is the one who handed over mastership, so the viewer's own grade drops to
		// normal. The cached rows of the new master (target) and the old master (before) are
		// updated only if present, and the panel is set to the NORMAL page before the redraw.
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_NORMAL;
		
		if(Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
			Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.target.ToString()].grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_MASTER;
		
		if(Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.before.ToString()))
			Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.before.ToString()].grade = (int)WELVAVEX.Clan.eMemGrade.eGRD_NORMAL;

		GuildMainPanel guildMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>( );
		guildMainPanel.curPageType = GuildMainPanel.PAGE_TYPE.NORMAL;
		guildMainPanel.ShowPanel();
	}
	

	//길드원 관리 - 강등/임명
	void SetClanMemGrade(string data)
	{
		WELVAVEX.EFClanMemGradeSet.Ack ack = NJson.Decode<WELVAVEX.EFClanMemGradeSet.Ack>(data);

		// Updates the target's cached grade if the target is present; the target uid is then
		// compared with GetAccountUID to find out whether the viewer changed their own grade.
		if(Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
			Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.target.ToString()].grade = ack.grade;
		
		GuildMainPanel guildMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>( );
		// When the viewer changed their own grade, the join-clan grade is updated, and a drop to
		// normal moves the panel to the NORMAL page before the redraw. For example, an admin
		// stepping down gets grade normal here and leaves the management page.
		if(ack.target.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
		{
			Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = ack.grade;
			if( ack.grade == (int)WELVAVEX.Clan.eMemGrade.eGRD_NORMAL)
			{
				guildMainPanel.curPageType = GuildMainPanel.PAGE_TYPE.NORMAL;
			}
		}
		guildMainPanel.ShowPanel();
	}
	
	//길드원 관리 - 추방
	void ClanMemKickOutAck(string data)
	{
		// Drops the kicked member from the cached list; a uid that is already missing is skipped
		// by the ContainsKey check.
		WELVAVEX.EFClanMemKickOut.Ack ack = NJson.Decode<WELVAVEX.EFClanMemKickOut.Ack>(data);
		
		if(Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
			Singleton<GameManager>.instance.NetdataManager.GetClan().members.Remove(ack.target.ToString());
		
		GuildMainPanel guildMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>( );
		guildMainPanel.ShowPanel();
	}
	
	//탈퇴
	void ClanOutAck(string data)
	{
		// The ack body is not read. Leaving only clears the cached join-clan state and shows the
		// main panel, so GuildMainPanel is not redrawn.
		Singleton<GameManager>.instance.NetdataManager.ResetJoinClan();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
	}	
	#endregion
}
