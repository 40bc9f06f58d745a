// Stands in for the game server: all state lives here in memory (sessions, players, open web
// sockets) and every message runs under one lock.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Session
	{
		public string strKey;
		public Player kPlayer;
	}

	public partial class World
	{
		public readonly object kLock = new object();
		public Settings kSettings;
		public Tables kTables;
		public Dictionary<string, Session> dicSessions = new Dictionary<string, Session>();
		public Dictionary<string, Player> dicPlayersByKey = new Dictionary<string, Player>();
		public Dictionary<long, Player> dicPlayers = new Dictionary<long, Player>();
		public List<ChatSocket> ltSockets = new List<ChatSocket>();
		// Clan chat history by clan gid, oldest first.
		public Dictionary<long, List<JsonObject>> dicClanMessages = new Dictionary<long, List<JsonObject>>();
		public long lLastMsgId;
		// Guest-book posts by character group, oldest first.
		public Dictionary<int, List<GuestBookPost>> dicGuestBooks = new Dictionary<int, List<GuestBookPost>>();
		public long lLastSeqNo;
		long lLastUid = 10000;

		public World(Settings kSettings)
		{
			this.kSettings = kSettings;
			kTables = new Tables(kSettings.strRoot);
		}

		public Session NewSession()
		{
			Session kSession = new Session();
			kSession.strKey = Guid.NewGuid().ToString("N");
			dicSessions.Add(kSession.strKey, kSession);
			return kSession;
		}

		public Player GetOrCreatePlayer(string strUserKey)
		{
			Player kPlayer;
			if (!dicPlayersByKey.TryGetValue(strUserKey, out kPlayer))
			{
				kPlayer = new Player(++lLastUid, strUserKey);
				kPlayer.StartSkills(kTables);
				kPlayer.StartTickets(kTables);
				dicPlayersByKey.Add(strUserKey, kPlayer);
				dicPlayers.Add(kPlayer.lUid, kPlayer);
			}
			return kPlayer;
		}

		public Player FindByNick(string strNick)
		{
			foreach (Player kPlayer in dicPlayers.Values)
			{
				if (kPlayer.strNick == strNick)
				{
					return kPlayer;
				}
			}
			return null;
		}

		// Runs one message and returns the Ack text, or null when the handler answers by pushes only.
		public string Dispatch(string strName, string strJson, ChatSocket kSocket)
		{
			JsonObject kReq = string.IsNullOrWhiteSpace(strJson) ? new JsonObject() : JsonNode.Parse(strJson).AsObject();
			Call kCall = new Call();
			kCall.strName = strName;
			kCall.kReq = kReq;
			kCall.kWorld = this;
			kCall.kSocket = kSocket;
			kCall.kAck = new JsonObject
			{
				["result"] = "success",
				["time"] = Wire.Now(),
				["tid"] = kReq["tid"] == null ? 0 : kReq["tid"].DeepClone(),
			};
			lock (kLock)
			{
				string strKey = kCall.Str("appSessionKey");
				if (strKey != null)
				{
					dicSessions.TryGetValue(strKey, out kCall.kSession);
				}
				if (kCall.kSession == null && kSocket != null)
				{
					kCall.kSession = kSocket.kSession;
				}
				bool bKnown = Registry.Run(kCall);
				Console.WriteLine((kSocket == null ? "" : "ws ") + strName + " -> " + (string)kCall.kAck["result"] + (bKnown ? "" : " (envelope only)"));
			}
			foreach ((ChatSocket kTarget, string strPushName, string strPushJson) in kCall.ltPushes)
			{
				kTarget.Send(strPushName, strPushJson);
			}
			return kCall.bNoReply ? null : kCall.kAck.ToJsonString(Wire.kJsonOptions);
		}
	}
}
