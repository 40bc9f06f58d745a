/*
 * Shows one chat entry as a nickname label and a message label, and keeps the original message
 * object in the ExtraObjectScript on the same GameObject so later taps can act on it. SetChat
 * stores the message and SetEmtpy clears it. SelectNick and SelectChat read it back, branch on its
 * exact runtime type, and open another user's summary, a tooltip panel or a shared replay. Drag
 * and press on either label are re-sent to this GameObject so its own components receive them.
 */
using UnityEngine;

public class Common_ChatLabel : MonoBehaviour 
{
	public UILabel NickLabel;
	public UILabel ChatLabel;
	
	private void Awake()
	{
		// Attaches NGUI's UIEventListener to each label; both labels share one drag handler and
		// one press handler.
		UIEventListener.Get(NickLabel.gameObject).onDrag = ObjDrag;
		UIEventListener.Get(ChatLabel.gameObject).onDrag = ObjDrag;
		
		UIEventListener.Get(NickLabel.gameObject).onPress = ObjPress;
		UIEventListener.Get(ChatLabel.gameObject).onPress = ObjPress;
	}
	
	public void SetChat(object Msg)
	{
		// Util derives both label texts from the raw message; the object itself is kept for
		// SelectNick and SelectChat.
		NickLabel.text = Util.GetChatNickMessage(Msg);
		ChatLabel.text = Util.GetEncodingChatMessage(Msg);
		
		gameObject.GetComponent<ExtraObjectScript>().data = Msg;
		// Encoding on the message label is turned on only for the message types IsEncoding
		// accepts.
		ChatLabel.supportEncoding = IsEncoding(Msg);
	}

	public void SetEmtpy()
	{
		NickLabel.text = string.Empty;
		ChatLabel.text = string.Empty;

		// Clearing data makes SelectNick and SelectChat do nothing for this row.
		gameObject.GetComponent<ExtraObjectScript>().data = null;
	}
	
	/// <summary>
	/// Opens the summary only for a positive uid that is not the player's own; delegatee and nick
	/// are not used.
	/// </summary>
	private void ASelectNick(WELVAVEX.Account.Delegatee delegatee, string nick, long uid)
	{
		if(uid > 0 && uid != Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
		{
			Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(uid);
		}
	}

	public void SelectNick()
	{
		if(gameObject.GetComponent<ExtraObjectScript>().data != null)
		{
			object obj = gameObject.GetComponent<ExtraObjectScript>().data;
			
			if(obj != null)
			{
				// Types are matched exactly with GetType, so subclasses of these message types
				// fall through every branch.
				if(obj.GetType() == typeof(WELVAVEX.EFChannelMsgRecv))
				{
					WELVAVEX.EFChannelMsgRecv msg = (WELVAVEX.EFChannelMsgRecv)obj;
					ASelectNick(msg.delegatee, msg.nick, msg.uid);
				}
				else if(obj.GetType() == typeof(WELVAVEX.EFHeartBeat.Notify))
				{
					WELVAVEX.EFHeartBeat.Notify msg = (WELVAVEX.EFHeartBeat.Notify)obj;
					// Heartbeat notices open a profile only for currency 21 or 8001 with the
					// listed type and place combinations, or for currency 13; any other
					// combination is ignored.
					switch (msg.currency)
					{
						case 21:
						case 8001:
							switch (msg.type)
							{
								case (int)WELVAVEX.GAMBLING.CHARACTER:
									switch(msg.placeType)
									{
										case 1/*CHARACTER_GAMBLING_TYPE.CHARACTER*/:
										case 3/*CHARACTER_GAMBLING_TYPE.EVOLUTION_MATERIAL*/:
										case 4/*CHARACTER_GAMBLING_TYPE.GRADE_UP_ITEM*/:
										case 5/*CHARACTER_GAMBLING_TYPE.PROMOTION_ITEM*/:
											ASelectNick(msg.delegatee, msg.nick, msg.uid);
											break;
									}
									break;
								case (int)WELVAVEX.GAMBLING.PARTS:
									switch(msg.placeType)
									{
										case 0/*EQUIPMENT_GAMBLING_TYPE.EQUIPMENT*/:
											ASelectNick(msg.delegatee, msg.nick, msg.uid);
											break;
									}
									break;
								case (int)WELVAVEX.GAMBLING.COSTUME:
									switch(msg.placeType)
									{
										case 0/*COSTUME_GAMBLING_TYPE.COSTUME*/:
											ASelectNick(msg.delegatee, msg.nick, msg.uid);
											break;
									}
									break;
							}
							break;
						case 13:
							ASelectNick(msg.delegatee, msg.nick, msg.uid);
							break;
					}
				}
				else if(obj.GetType() == typeof(WELVAVEX.EFClanMsgList.Ack.Msg))
				{
					WELVAVEX.EFClanMsgList.Ack.Msg msg = (WELVAVEX.EFClanMsgList.Ack.Msg)obj;
					// Own clan messages are skipped here by nickname, in addition to the uid check
					// in ASelectNick.
					if(msg.nick != Singleton<GameManager>.instance.NetdataManager.GetAccount().nick)
					{
						ASelectNick(msg.delegatee, msg.nick, msg.uid);
					}
				}
			}
		}
	}
	
	public void SelectChat()
	{
		if(gameObject.GetComponent<ExtraObjectScript>().data != null)
		{
			object obj = gameObject.GetComponent<ExtraObjectScript>().data;
			
			// Heartbeat notices open the character tooltip with idx, grade and a constant 1, for
			// the same currency, type and place combinations as SelectNick but without currency
			// 13.
			if(obj.GetType() == typeof(WELVAVEX.EFHeartBeat.Notify))
			{
				WELVAVEX.EFHeartBeat.Notify msg = (WELVAVEX.EFHeartBeat.Notify)obj;
				
				switch(msg.currency)
				{
					case 21:
					case 8001:
						switch (msg.type)
						{
							case (int)WELVAVEX.GAMBLING.CHARACTER:
								switch(msg.placeType)
								{
									case 1/*CHARACTER_GAMBLING_TYPE.CHARACTER*/:
									case 3/*CHARACTER_GAMBLING_TYPE.EVOLUTION_MATERIAL*/:
									case 4/*CHARACTER_GAMBLING_TYPE.GRADE_UP_ITEM*/:
									case 5/*CHARACTER_GAMBLING_TYPE.PROMOTION_ITEM*/:
										Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new System.Object[]{(int)msg.idx, msg.grade, 1}));
										break;
								}
								break;
							case (int)WELVAVEX.GAMBLING.PARTS:
								switch(msg.placeType)
								{
									case 0/*EQUIPMENT_GAMBLING_TYPE.EQUIPMENT*/:
										Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new System.Object[]{(int)msg.idx, msg.grade, 1}));
										break;
								}
								break;
							case (int)WELVAVEX.GAMBLING.COSTUME:
								switch(msg.placeType)
								{
									case 0/*COSTUME_GAMBLING_TYPE.COSTUME*/:
										Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new System.Object[]{(int)msg.idx, msg.grade, 1}));
										break;
								}
								break;
						}
						break;
				}
				
			}
			else if(obj.GetType() == typeof(WELVAVEX.EFClanMsgList.Ack.Msg))
			{
				WELVAVEX.EFClanMsgList.Ack.Msg clanMsg = (WELVAVEX.EFClanMsgList.Ack.Msg)obj;
				
				// Only message type 3 does anything here. Its msg holds Base64 of UTF-8 JSON,
				// decoded into REPLAY_SHARE_INFO whose historyKey starts the replay; invalid
				// Base64 makes FromBase64String throw FormatException.
				switch(clanMsg.iMsgType)
				{
					case 3:	// REPLAY
					{
						byte[] decodeBytes = System.Convert.FromBase64String(clanMsg.msg);
						string replayJsonStr = System.Text.Encoding.UTF8.GetString(decodeBytes);
						REPLAY_SHARE_INFO replayInfo = NJson.Decode<REPLAY_SHARE_INFO>(replayJsonStr);
						Singleton<GameManager>.instance.NetdataManager.ShowReplay(replayInfo.historyKey);
					}
						break;
				}
			}
			else if(obj.GetType() == typeof(WELVAVEX.EFChannelMsgRecv))
			{
				WELVAVEX.EFChannelMsgRecv channelMsg = (WELVAVEX.EFChannelMsgRecv)obj;
				
				// Decodes replays the same way as the clan branch.
				switch(channelMsg.iMsgType)
				{
					case 3:	// REPLAY
					{
						byte[] decodeBytes = System.Convert.FromBase64String(channelMsg.msg);
						string replayJsonStr = System.Text.Encoding.UTF8.GetString(decodeBytes);
						REPLAY_SHARE_INFO replayInfo = NJson.Decode<REPLAY_SHARE_INFO>(replayJsonStr);
						Singleton<GameManager>.instance.NetdataManager.ShowReplay(replayInfo.historyKey);
					}
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true for the four listed types regardless of content, and for clan or channel
	/// messages only when iMsgType is 3. A null Msg throws on GetType.
	/// </summary>
	public static bool IsEncoding(object Msg)
	{
		if(Msg.GetType() == typeof(WELVAVEX.EFChannelJoin.Ack))
		{
			return true;
		}
		else if(Msg.GetType() == typeof(WELVAVEX.EFHeartBeat.Notify))
		{
			return true;
		}
		else if(Msg.GetType() == typeof(WELVAVEX.Event.Item))
		{
			return true;
		}
		else if(Msg.GetType() == typeof(WELVAVEX.AckBase.FNty))
		{
			return true;
		}
		else if(Msg.GetType() == typeof(WELVAVEX.EFClanMsgList.Ack.Msg) && ((WELVAVEX.EFClanMsgList.Ack.Msg)Msg).iMsgType == 3/*REPLAY*/)
		{
			return true;
		}
		else if(Msg.GetType() == typeof(WELVAVEX.EFChannelMsgRecv) && ((WELVAVEX.EFChannelMsgRecv)Msg).iMsgType == 3/*REPLAY*/)
		{
			return true;
		}
		
		return false;
	}
	
	private void ObjDrag(GameObject GO, Vector2 delta)
	{
		// SendMessage reaches only components on this GameObject; DontRequireReceiver avoids an
		// error when none handles OnDrag.
		gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
	
	private void ObjPress(GameObject GO, bool pressed)
	{
		// Forwards press and release the same way.
		gameObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}
}
