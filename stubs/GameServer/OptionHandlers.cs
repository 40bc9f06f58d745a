// Stands in for the game server: the option and account messages (profile image, push settings,
// developer check, nickname change price).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class OptionHandlers
	{
		// Image idx 0 (none) or an Account_Image row whose character (Value1) the player has
		// summoned; bg 0 (none) or an Account_BGColor row.
		public static void EFDelegateeSet(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsked = kCall.kReq["delegatee"] as JsonObject ?? new JsonObject();
			int iIdx = kAsked["idx"] == null ? 0 : (int)kAsked["idx"];
			int iBg = kAsked["bg"] == null ? 0 : (int)kAsked["bg"];
			Tables kTables = kCall.kWorld.kTables;
			if (iIdx != 0)
			{
				Dictionary<string, string> dicImage = kTables.Find("Table_SubSystems", "Account_Image", "Index", iIdx.ToString());
				JsonObject kCharacter;
				if (dicImage == null || !kPlayer.dicCharacters.TryGetValue(int.Parse(dicImage["Value1"]), out kCharacter) || TrainingHandlers.Num(kCharacter["grade"]) == 0)
				{
					kCall.Fail("__invalid_delegatee");
					return;
				}
			}
			if (iBg != 0 && kTables.Find("Table_SubSystems", "Account_BGColor", "Index", iBg.ToString()) == null)
			{
				kCall.Fail("__invalid_delegatee");
				return;
			}
			kPlayer.kDelegatee = new JsonObject { ["type"] = kAsked["type"] == null ? 0 : (int)kAsked["type"], ["idx"] = iIdx, ["bg"] = iBg };
			kCall.kAck["delegatee"] = kPlayer.kDelegatee.DeepClone();
		}

		// action 1 turns push notices on; ignores names the kinds not wanted (1 = at night).
		public static void EFPushRecvSet(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			kPlayer.iPushAction = kCall.Int("action");
			kPlayer.ltPushIgnores.Clear();
			if (kCall.kReq["ignores"] is JsonArray ltIgnores)
			{
				foreach (JsonNode kNode in ltIgnores)
				{
					kPlayer.ltPushIgnores.Add((int)kNode);
				}
			}
			kCall.kAck["action"] = kPlayer.iPushAction;
			kCall.kAck["ignores"] = new JsonArray(kPlayer.ltPushIgnores.ConvertAll(i => (JsonNode)i).ToArray());
		}

		// No account on this server is a developer's.
		public static void EFDevUserCheck(Call kCall)
		{
			kCall.kAck["flag"] = 0;
		}

		// The price of a nickname change after the first one: the first Goods row of category 19.
		public static bool PayNickChange(Call kCall, out JsonObject kAsset)
		{
			Dictionary<string, string> dicGoods = InventoryHandlers.FirstGoods(kCall.kWorld.kTables, 19);
			if (dicGoods == null)
			{
				return kCall.kPlayer.Change(Currency.Dia, 0, out kAsset);
			}
			return kCall.kPlayer.Change(int.Parse(dicGoods["Currency"]), -long.Parse(dicGoods["Price_Min"]), out kAsset);
		}
	}
}
