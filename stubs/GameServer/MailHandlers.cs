// Stands in for the game server: the mail box messages (counts, lists, reading, deleting, writing
// to another player, taking gifts) and the nickname search the writing screen starts from.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class MailHandlers
	{
		const int CharacterRandomBox = 23;
		const int CharacterSelectBox = 24;
		const int GainCharacter = 21;
		const int JewelRandomBox = 29;
		const int JewelSelectBox = 30;
		const int SpiritRandomBox = 34;
		const int SpiritSelectBox = 35;

		public static void EFMailBoxInfo(Call kCall)
		{
			kCall.kAck["msgBox"] = kCall.kPlayer.MailCounts(kCall.kWorld, Player.MessageBox);
			kCall.kAck["giftBox"] = kCall.kPlayer.MailCounts(kCall.kWorld, Player.GiftBox);
			kCall.kAck["clanBox"] = kCall.kPlayer.MailCounts(kCall.kWorld, Player.ClanBox);
		}

		// count items of a box from startIdx (1 is the first).
		public static void EFMailBoxList(Call kCall)
		{
			List<JsonObject> ltBox = kCall.kPlayer.MailBox(kCall.kWorld, kCall.Int("category"));
			JsonArray ltItems = new JsonArray();
			for (int i = kCall.Int("startIdx") - 1; i >= 0 && i < ltBox.Count && ltItems.Count < kCall.Int("count"); ++i)
			{
				ltItems.Add(ltBox[i].DeepClone());
			}
			JsonObject kCounts = kCall.kPlayer.MailCounts(kCall.kWorld, kCall.Int("category"));
			kCall.kAck["total"] = kCounts["total"].DeepClone();
			kCall.kAck["unReadCnt"] = kCounts["unReadCnt"].DeepClone();
			kCall.kAck["items"] = ltItems;
		}

		public static void EFMailBoxRead(Call kCall)
		{
			JsonObject kMail = kCall.kPlayer.FindMail(kCall.kWorld, kCall.Int("category"), kCall.Long("idx"));
			if (kMail != null)
			{
				kMail["state"] = 2;
			}
			kCall.kAck["category"] = kCall.Int("category");
			kCall.kAck["idx"] = kCall.Long("idx");
		}

		// idx -1 empties the box.
		public static void EFMsgBoxDel(Call kCall)
		{
			long lIdx = kCall.Long("idx");
			kCall.kPlayer.MailBox(kCall.kWorld, kCall.Int("category")).RemoveAll(kMail => lIdx == -1 || (long)kMail["idx"] == lIdx);
			kCall.kAck["category"] = kCall.Int("category");
			kCall.kAck["idx"] = lIdx;
		}

		// The context comes base64-encoded and is kept so for the reader.
		public static void EFMsgBoxSend(Call kCall)
		{
			Player kTarget = kCall.kWorld.FindByNick(kCall.Str("nick"));
			if (kTarget == null || string.IsNullOrEmpty(kCall.Str("nick")))
			{
				kCall.Fail("Search_Error");
				return;
			}
			if (kTarget == kCall.kPlayer)
			{
				kCall.Fail("Search_Myself");
				return;
			}
			kTarget.SendMessage(kCall.kWorld, kCall.kPlayer, kCall.Str("context"));
			kCall.kPlayer.CountProgress(Player.ProgressMailSent);
		}

		// A character select box gives the character the player picked (rewardIdx names one of the
		// box's Reward_Character rows), a character random box one of them by chance; jewel and spirit
		// boxes likewise give count jewels or spirits of one of their Reward_Jewel or Reward_Spirit
		// rows; other gifts give all their items.
		public static void EFGiftBoxAccept(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kGift = kPlayer.FindMail(kCall.kWorld, Player.GiftBox, kCall.Long("idx"));
			if (kGift == null)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			JsonArray ltItems = kGift["items"].AsArray();
			JsonObject kReward = Shop.NewReward();
			int iFirstType = ltItems.Count == 0 ? 0 : (int)ltItems[0]["type"];
			if (iFirstType == CharacterSelectBox || iFirstType == CharacterRandomBox)
			{
				Dictionary<string, string> dicPicked = PickContent(kCall, ltItems[0], "Reward_Character", iFirstType == CharacterSelectBox);
				if (dicPicked == null)
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				kPlayer.GiveReward(kCall.kWorld, GainCharacter, long.Parse(dicPicked["Value"]), (int)ltItems[0]["count"], kReward);
			}
			else if (iFirstType == JewelSelectBox || iFirstType == JewelRandomBox)
			{
				Dictionary<string, string> dicPicked = PickContent(kCall, ltItems[0], "Reward_Jewel", iFirstType == JewelSelectBox);
				if (dicPicked == null)
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				for (int i = 0; i < (int)ltItems[0]["count"]; ++i)
				{
					JsonObject kJewel = kPlayer.NewJewel(long.Parse(dicPicked["Value"]));
					kPlayer.dicJewels[(long)kJewel["gid"]] = kJewel;
					kReward["jewels"].AsArray().Add(kJewel.DeepClone());
				}
			}
			else if (iFirstType == SpiritSelectBox || iFirstType == SpiritRandomBox)
			{
				Dictionary<string, string> dicPicked = PickContent(kCall, ltItems[0], "Reward_Spirit", iFirstType == SpiritSelectBox);
				Dictionary<string, string> dicSpirit = dicPicked == null ? null : kCall.kWorld.kTables.Find("Table_Spirit", "Spirit", "ID", dicPicked["Value"]);
				if (dicSpirit == null)
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				for (int i = 0; i < (int)ltItems[0]["count"]; ++i)
				{
					JsonObject kSpirit = kPlayer.NewSpirit(Tables.Int(dicSpirit, "Group"), Tables.Int(dicSpirit, "Grade"), Tables.Int(dicSpirit, "Awake_Slot"));
					kPlayer.dicSpirits[(long)kSpirit["gid"]] = kSpirit;
					kReward["spirit"].AsArray().Add(kSpirit.DeepClone());
				}
			}
			else
			{
				foreach (JsonNode kItem in ltItems)
				{
					kPlayer.GiveReward(kCall.kWorld, (int)kItem["type"], (long)kItem["value"], (int)kItem["count"], kReward);
				}
			}
			kPlayer.dicMailBoxes[Player.GiftBox].Remove(kGift);
			kPlayer.CountProgress(Player.ProgressGiftTaken);
			kCall.kAck["idx"] = kCall.Long("idx");
			kCall.kAck["rewards"] = kReward;
		}

		// The box's row of a Reward_* sheet the player picked (rewardIdx names its Value), or for a random
		// box one of its rows by chance; null when there is none.
		static Dictionary<string, string> PickContent(Call kCall, JsonNode kBox, string strSheet, bool bSelect)
		{
			List<Dictionary<string, string>> ltContents = kCall.kWorld.kTables.Rows("Table_Reward", strSheet).FindAll(dicRow => dicRow["ItemID"] == kBox["value"].ToString());
			return bSelect
				? ltContents.Find(dicRow => dicRow["Value"] == kCall.Str("rewardIdx"))
				: ltContents.Count == 0 ? null : ltContents[Random.Shared.Next(ltContents.Count)];
		}

		// bFlag 0 when no player has the nickname.
		public static void EFFriendFind(Call kCall)
		{
			Player kFound = kCall.kWorld.FindByNick(kCall.Str("nick"));
			kCall.kAck["bFlag"] = kFound == null ? 0 : 1;
			kCall.kAck["friend"] = kFound == null ? new JsonObject() : new JsonObject
			{
				["uid"] = kFound.lUid,
				["nick"] = kFound.strNick,
				["level"] = kFound.iLevel,
				["accessTime"] = Wire.Now(),
				["delegatee"] = kFound.kDelegatee.DeepClone(),
			};
		}
	}
}
