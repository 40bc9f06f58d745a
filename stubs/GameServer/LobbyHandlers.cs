// Stands in for the game server: the messages sent on the way into the lobby and on lobby entry
// (characters, account level, guide steps, towers).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class LobbyHandlers
	{
		// The requested characters the player owns, keyed by charGrp; all of them when none is named.
		public static void EFCharacterDetail(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			List<int> ltCharGrps = new List<int>();
			if (kCall.kReq["charGrps"] is JsonArray ltAsked && ltAsked.Count > 0)
			{
				foreach (JsonNode kNode in ltAsked)
				{
					ltCharGrps.Add((int)kNode);
				}
			}
			else
			{
				ltCharGrps.AddRange(kPlayer.dicCharacters.Keys);
			}
			JsonObject dicCharacters = new JsonObject();
			foreach (int iCharGrp in ltCharGrps)
			{
				JsonObject kCharacter;
				if (kPlayer.dicCharacters.TryGetValue(iCharGrp, out kCharacter))
				{
					dicCharacters[iCharGrp.ToString()] = kCharacter.DeepClone();
				}
			}
			kCall.kAck["characters"] = dicCharacters;
		}

		// The level is the highest Account_Level row whose AccEXP the exp reaches; bFlag 1 when it rose.
		public static void EFAccountLvlCheck(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iLevel = kPlayer.iLevel;
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_SubSystems", "Account_Level"))
			{
				if (long.Parse(dicRow["AccEXP"]) <= kPlayer.lExp && int.Parse(dicRow["Level"]) > iLevel)
				{
					iLevel = int.Parse(dicRow["Level"]);
				}
			}
			kCall.kAck["bFlag"] = iLevel > kPlayer.iLevel ? 1 : 0;
			kPlayer.iLevel = iLevel;
			kCall.kAck["level"] = kCall.kPlayer.iLevel;
			kCall.kAck["exp"] = kCall.kPlayer.lExp;
			kCall.kAck["rewards"] = new JsonObject();
		}

		// A main guide (Guide.GuideGrade 1, or index 0) becomes the tutorial step; a side guide is
		// added to the list of those done.
		public static void EFGuideSetStep(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iGuide = kCall.Int("guide");
			Dictionary<string, string> dicGuide = kCall.kWorld.kTables.Find("Table_Guide", "Guide", "Index", iGuide.ToString());
			if (iGuide == 0 || dicGuide == null || dicGuide["GuideGrade"] == "1")
			{
				kPlayer.iGuideStep = iGuide;
			}
			else if (!kPlayer.ltGuides.Contains(iGuide))
			{
				kPlayer.ltGuides.Add(iGuide);
			}
			kCall.kAck["guide"] = kPlayer.GuideNode();
		}
	}
}
