// Stands in for the game server: rewards given by mail, quests, achievements, events and bingo,
// in the GameReward wire form (assets, energy) the client applies.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		const int iSoulStoneType = 9;
		const int iGainCharacterType = 21;

		public static JsonObject NewGameReward()
		{
			return new JsonObject
			{
				["assets"] = new JsonArray(),
				["items"] = new JsonArray(),
				["jewels"] = new JsonArray(),
				["spirit"] = new JsonArray(),
				["energy"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
				["sanctumTicket"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
				["skillPoint"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
			};
		}

		// One reward of a currency type (CURRENCY numbering); value names the item or character.
		// A character (GAIN_CHR) joins the player's characters; one already owned turns into its
		// soul stones (Char_List TransValue each).
		public void GiveReward(Tables kTables, int iType, long lValue, long lCount, JsonObject kReward)
		{
			JsonObject kAsset;
			if (iType == Currency.Energy)
			{
				Change(iType, lCount, out kAsset);
				JsonObject kEnergy = kReward["energy"].AsObject();
				kEnergy["gain"] = (int)kEnergy["gain"] + (int)lCount;
				kEnergy["count"] = GetCurrency(iType);
				return;
			}
			if (iType == iGainCharacterType && !dicCharacters.ContainsKey((int)lValue))
			{
				dicCharacters[(int)lValue] = NewCharacter((int)lValue);
				kReward["assets"].AsArray().Add(new JsonObject { ["currency"] = iType, ["value"] = lValue, ["count"] = 1, ["remain"] = 1 });
				return;
			}
			if (iType == iGainCharacterType)
			{
				Dictionary<string, string> dicCharacter = kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", lValue.ToString());
				iType = iSoulStoneType;
				lCount *= dicCharacter == null ? 0 : long.Parse(dicCharacter["TransValue"]);
			}
			Change(iType, lCount, out kAsset, lValue);
			if (iType == iSoulStoneType && dicCharacters.ContainsKey((int)lValue))
			{
				dicCharacters[(int)lValue]["soulStone"] = GetCurrency(iType, lValue);
			}
			kReward["assets"].AsArray().Add(kAsset);
		}

		// Every Reward row of a RewardID (Table_Reward/Reward: Type, Value, Count).
		public void GiveRewardRows(Tables kTables, int iRewardID, JsonObject kReward)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Reward", "Reward"))
			{
				if (dicRow["RewardID"] == iRewardID.ToString())
				{
					GiveReward(kTables, int.Parse(dicRow["Type"]), long.Parse(dicRow["Value"]), long.Parse(dicRow["Count"]), kReward);
				}
			}
		}
	}
}
