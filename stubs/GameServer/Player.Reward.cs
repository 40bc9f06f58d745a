// Stands in for the game server: rewards given by mail, quests, achievements, events and bingo.
// A random or select box won goes to the gift box, where the player opens it; anything else is
// given as the shop gives its goods.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		static readonly int[] arrBoxTypes = { 23, 24, 29, 30, 34, 35 };

		public void GiveReward(World kWorld, int iType, long lValue, long lCount, JsonObject kReward)
		{
			if (System.Array.IndexOf(arrBoxTypes, iType) >= 0)
			{
				SendGift(kWorld, CodeGift, "Mail_Gift_Box", new JsonArray(new JsonObject { ["type"] = iType, ["value"] = lValue, ["count"] = lCount }));
				kReward["assets"].AsArray().Add(new JsonObject { ["currency"] = iType, ["value"] = lValue, ["count"] = lCount, ["remain"] = 0 });
				return;
			}
			Shop.Grant(this, kReward, iType, lValue, (int)lCount);
		}

		// Every Reward row of a RewardID (Table_Reward/Reward: Type, Value, Count).
		public void GiveRewardRows(World kWorld, int iRewardID, JsonObject kReward)
		{
			foreach (Dictionary<string, string> dicRow in kWorld.kTables.Rows("Table_Reward", "Reward"))
			{
				if (dicRow["RewardID"] == iRewardID.ToString())
				{
					GiveReward(kWorld, int.Parse(dicRow["Type"]), long.Parse(dicRow["Value"]), long.Parse(dicRow["Count"]), kReward);
				}
			}
		}
	}
}
