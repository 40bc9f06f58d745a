// Stands in for the game server: the chat messages. EFGetChannelIdx comes over HTTP, the rest over
// the web socket; channel messages are relayed to the channel's members as EFChannelMsgRecv.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ChatHandlers
	{
		const int NormalChannel = 1;
		const int ClanChannel = 2;
		// 1 is a user's chat line.
		const int UserMessage = 1;
		const int ClanHistoryCount = 30;

		// Every player chats in the one normal channel.
		public static void EFGetChannelIdx(Call kCall)
		{
			kCall.kAck["idx"] = "1";
		}

		// Binds the socket to the session; the answer marks the client logged in.
		public static void EFUserSocketLogin(Call kCall)
		{
			if (kCall.kSocket != null)
			{
				kCall.kSocket.kSession = kCall.kSession;
			}
		}

		public static void EFHeartBeat(Call kCall)
		{
			kCall.kAck["eventVersion"] = LoginHandlers.EventVersion;
			kCall.kAck["itemVersion"] = kCall.Long("itemVersion");
			kCall.kAck["notifys"] = new JsonArray();
		}

		// A clan channel is joined only by a member of that clan (reason 1 otherwise).
		public static void EFChannelJoin(Call kCall)
		{
			int iType = kCall.Int("channelType");
			string strIdx = kCall.Str("idx");
			int iReason = 0;
			if (iType == ClanChannel && strIdx != kCall.kPlayer.lClanGid.ToString())
			{
				iReason = 1;
			}
			else if (kCall.kSocket != null)
			{
				kCall.kSocket.dicChannels[iType] = strIdx;
			}
			kCall.kAck["reason"] = iReason;
			kCall.kAck["idx"] = strIdx;
			kCall.kAck["channelType"] = iType;
		}

		public static void EFChannelMessage(Call kCall)
		{
			int iType = kCall.Int("channelType");
			string strIdx;
			kCall.bNoReply = true;
			if (kCall.kSocket == null || !kCall.kSocket.dicChannels.TryGetValue(iType, out strIdx))
			{
				return;
			}
			Relay(kCall, iType, strIdx, NewMessage(kCall, iType));
		}

		public static void EFClanChannelMsg(Call kCall)
		{
			long lClanGid = kCall.Long("clanGid");
			kCall.bNoReply = true;
			if (lClanGid == 0 || lClanGid != kCall.kPlayer.lClanGid)
			{
				return;
			}
			JsonObject kMessage = NewMessage(kCall, ClanChannel);
			List<JsonObject> ltHistory;
			if (!kCall.kWorld.dicClanMessages.TryGetValue(lClanGid, out ltHistory))
			{
				ltHistory = new List<JsonObject>();
				kCall.kWorld.dicClanMessages.Add(lClanGid, ltHistory);
			}
			ltHistory.Add(kMessage);
			Relay(kCall, ClanChannel, lClanGid.ToString(), kMessage);
		}

		// The id of the clan's latest message, 0 when it has none.
		public static void EFClanMsgKey(Call kCall)
		{
			List<JsonObject> ltHistory;
			long lMsgId = 0;
			if (kCall.kWorld.dicClanMessages.TryGetValue(kCall.Long("clanGid"), out ltHistory) && ltHistory.Count > 0)
			{
				lMsgId = (long)ltHistory[ltHistory.Count - 1]["msgId"];
			}
			kCall.kAck["msgId"] = lMsgId;
		}

		// The clan's latest messages up to msgId, newest first.
		public static void EFClanMsgList(Call kCall)
		{
			JsonArray ltMessages = new JsonArray();
			List<JsonObject> ltHistory;
			if (kCall.kWorld.dicClanMessages.TryGetValue(kCall.Long("clanGid"), out ltHistory))
			{
				long lUpTo = kCall.Long("msgId");
				for (int i = ltHistory.Count - 1; i >= 0 && ltMessages.Count < ClanHistoryCount; --i)
				{
					if ((long)ltHistory[i]["msgId"] <= lUpTo)
					{
						ltMessages.Add(ltHistory[i].DeepClone());
					}
				}
			}
			kCall.kAck["messages"] = ltMessages;
		}

		static JsonObject NewMessage(Call kCall, int iType)
		{
			int iMsgType = kCall.Int("iMsgType");
			return new JsonObject
			{
				["channelType"] = iType,
				["iMsgType"] = iMsgType == 0 ? UserMessage : iMsgType,
				["msg"] = kCall.Str("msg"),
				["nick"] = kCall.kPlayer.strNick,
				["msgId"] = ++kCall.kWorld.lLastMsgId,
				["uid"] = kCall.kPlayer.lUid,
				["delegatee"] = kCall.kPlayer.kDelegatee.DeepClone(),
			};
		}

		// Sends the message to every socket in the channel, the sender's included.
		static void Relay(Call kCall, int iType, string strIdx, JsonObject kMessage)
		{
			foreach (ChatSocket kTarget in kCall.kWorld.ltSockets)
			{
				string strJoined;
				if (kTarget.dicChannels.TryGetValue(iType, out strJoined) && strJoined == strIdx)
				{
					JsonObject kPush = (JsonObject)kMessage.DeepClone();
					kPush["result"] = "success";
					kPush["time"] = Wire.Now();
					kPush["tid"] = 0;
					kCall.Push(kTarget, "EFChannelMsgRecv", kPush);
				}
			}
		}
	}
}
