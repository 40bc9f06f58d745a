// Stands in for the game server: values the client keeps on the server, the store review reward
// and play-games quest claims.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class NoticeHandlers
	{
		// Stores one key and answers with all the player's values.
		public static void EFClientDataSet(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			string strKey = kCall.Str("key");
			if (string.IsNullOrEmpty(strKey))
			{
				kCall.Fail("__invalid_request");
				return;
			}
			kPlayer.dicClientData[strKey] = kCall.Str("value") ?? string.Empty;
			JsonObject dicData = new JsonObject();
			foreach (KeyValuePair<string, string> kv in kPlayer.dicClientData)
			{
				dicData[kv.Key] = kv.Value;
			}
			kCall.kAck["data"] = dicData;
		}

		// Once per account: as many diamonds as FixC REVIEW_REWARD says.
		public static void EFReviewReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			if (kPlayer.bReviewRewarded)
			{
				kCall.Fail("__already_rewarded");
				return;
			}
			Dictionary<string, string> dicFixC = kCall.kWorld.kTables.Find("Table_General", "FixC", "Parameter", "REVIEW_REWARD");
			JsonObject kAsset;
			kPlayer.Change(Currency.Dia, dicFixC == null ? 0 : long.Parse(dicFixC["Value"]), out kAsset);
			kPlayer.bReviewRewarded = true;
			kCall.kAck["rewards"] = Rewards(kAsset);
		}

		// A play-games quest is a StoreService row of type 5 named by its GID; each is claimed
		// once. This server attaches no goods to them.
		public static void EFPGSReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			string strGid = kCall.Str("gid") ?? string.Empty;
			Dictionary<string, string> dicQuest = kCall.kWorld.kTables.Find("Table_StoreService", "StoreService", "GID", strGid);
			if (dicQuest == null || dicQuest["Type"] != "5" || !kPlayer.ltPGSRewarded.Add(strGid))
			{
				kCall.Fail("__already_rewarded");
				return;
			}
			kCall.kAck["gid"] = strGid;
			kCall.kAck["rewards"] = Rewards(null);
		}

		// A GameReward holding the given assets.
		public static JsonObject Rewards(params JsonObject[] ltAssets)
		{
			JsonArray ltList = new JsonArray();
			foreach (JsonObject kAsset in ltAssets ?? new JsonObject[0])
			{
				if (kAsset != null)
				{
					ltList.Add(kAsset);
				}
			}
			return new JsonObject { ["assets"] = ltList, ["items"] = new JsonArray(), ["jewels"] = new JsonArray(), ["spirit"] = new JsonArray() };
		}
	}
}
