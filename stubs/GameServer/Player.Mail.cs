// Stands in for the game server: a player's mail boxes (messages, gifts, clan mail) in the wire
// form of EFMailBoxList.Ack.Inbox.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public const int MessageBox = 1;
		public const int GiftBox = 2;
		public const int ClanBox = 3;
		// Inbox categories: a player's message, a gift titled by a UI code, a message of a UI code and
		// its arguments (JSON), a gift titled by an event string.
		public const int UserMail = 1;
		public const int CodeGift = 2;
		public const int CodeMail = 3;
		public const int EventGift = 4;
		// Days a gift waits in the gift box.
		const int iGiftDays = 7;

		public Dictionary<int, List<JsonObject>> dicMailBoxes = new Dictionary<int, List<JsonObject>>
		{
			{ MessageBox, new List<JsonObject>() },
			{ GiftBox, new List<JsonObject>() },
			{ ClanBox, new List<JsonObject>() },
		};
		// A new account finds the welcome gifts (Reward rows of WelcomeGiftRewardID) in its gift box.
		public const int WelcomeGiftRewardID = 1701;
		bool bWelcomeGiftsSent;

		public List<JsonObject> MailBox(World kWorld, int iBox)
		{
			if (!bWelcomeGiftsSent)
			{
				bWelcomeGiftsSent = true;
				foreach (Dictionary<string, string> dicRow in kWorld.kTables.Rows("Table_Reward", "Reward"))
				{
					if (dicRow["RewardID"] == WelcomeGiftRewardID.ToString())
					{
						SendGift(kWorld, CodeGift, "Mail_Gift_Welcome", new JsonArray(new JsonObject { ["type"] = int.Parse(dicRow["Type"]), ["value"] = long.Parse(dicRow["Value"]), ["count"] = int.Parse(dicRow["Count"]) }));
					}
				}
			}
			List<JsonObject> ltBox;
			if (!dicMailBoxes.TryGetValue(iBox, out ltBox))
			{
				return new List<JsonObject>();
			}
			// A gift's date is when it expires.
			if (iBox == GiftBox)
			{
				ltBox.RemoveAll(kGift => DateTime.Parse((string)kGift["date"]) < DateTime.Now);
			}
			return ltBox;
		}

		public JsonObject FindMail(World kWorld, int iBox, long lIdx)
		{
			return MailBox(kWorld, iBox).Find(kMail => (long)kMail["idx"] == lIdx);
		}

		public void SendGift(World kWorld, int iCategory, string strContext, JsonArray ltItems)
		{
			dicMailBoxes[GiftBox].Add(NewMail(kWorld, iCategory, null, strContext, DateTime.Now.AddDays(iGiftDays), ltItems));
		}

		public void SendMessage(World kWorld, Player kFrom, string strContext)
		{
			dicMailBoxes[MessageBox].Add(NewMail(kWorld, UserMail, kFrom, strContext, DateTime.Now, new JsonArray()));
		}

		public void SendClanMail(World kWorld, Player kFrom, string strContext)
		{
			dicMailBoxes[ClanBox].Add(NewMail(kWorld, CodeMail, kFrom, strContext, DateTime.Now, new JsonArray()));
		}

		static JsonObject NewMail(World kWorld, int iCategory, Player kFrom, string strContext, DateTime kDate, JsonArray ltItems)
		{
			return new JsonObject
			{
				["idx"] = ++kWorld.lLastMailIdx,
				["category"] = iCategory,
				["state"] = 1,
				["delegatee"] = kFrom == null ? new JsonObject { ["type"] = 0, ["idx"] = 0, ["bg"] = 0 } : kFrom.kDelegatee.DeepClone(),
				["fromUid"] = kFrom == null ? 0 : kFrom.lUid,
				["nick"] = kFrom == null ? string.Empty : kFrom.strNick,
				["context"] = strContext,
				["date"] = kDate.ToString(Wire.TimeFormat),
				["items"] = ltItems,
			};
		}

		public JsonObject MailCounts(World kWorld, int iBox)
		{
			List<JsonObject> ltBox = MailBox(kWorld, iBox);
			return new JsonObject { ["total"] = ltBox.Count, ["unReadCnt"] = ltBox.FindAll(kMail => (int)kMail["state"] == 1).Count };
		}
	}
}
