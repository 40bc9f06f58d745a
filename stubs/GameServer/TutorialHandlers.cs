// Stands in for the game server: skipping the main tutorial at once.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TutorialHandlers
	{
		// From a main guide whose Guide row allows it (FullSkip 1), the step moves past the last
		// main guide (GuideGrade 1). No goods come with it.
		public static void EFGuideFullSkip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicGuide = kTables.Find("Table_Guide", "Guide", "Index", kCall.Int("guide").ToString());
			if (dicGuide == null || dicGuide["GuideGrade"] != "1" || dicGuide["FullSkip"] != "1" || kPlayer.iGuideStep != kCall.Int("guide"))
			{
				kCall.Fail("__invalid_request");
				return;
			}
			int iLast = 0;
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Guide", "Guide"))
			{
				if (dicRow["GuideGrade"] == "1" && int.Parse(dicRow["Index"]) > iLast)
				{
					iLast = int.Parse(dicRow["Index"]);
				}
			}
			kPlayer.iGuideStep = iLast + 1;
			kCall.kAck["guide"] = kPlayer.iGuideStep;
			kCall.kAck["rewards"] = NoticeHandlers.Rewards(null);
			kCall.kAck["limits"] = new JsonObject();
		}
	}
}
