// Stands in for the game server: the events of the event file the CDN serves
// (Data/CDN/<type>/Event/event.<EventVersion>.json), and the first-served goods sold on the server.
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class World
	{
		JsonObject kEventFile;
		// "idx:num" -> first-served goods sold to all players.
		public Dictionary<string, int> dicFirstServedSold = new Dictionary<string, int>();

		// The event file's data: event idx -> event.
		public JsonObject Events()
		{
			if (kEventFile == null)
			{
				string strName = "event." + LoginHandlers.EventVersion + ".json";
				foreach (string strFile in Directory.GetFiles(Path.Combine(kSettings.strRoot, "Data", "CDN"), strName, SearchOption.AllDirectories))
				{
					kEventFile = JsonNode.Parse(File.ReadAllText(strFile)).AsObject();
				}
				kEventFile = kEventFile ?? new JsonObject { ["data"] = new JsonObject() };
			}
			return kEventFile["data"].AsObject();
		}
	}
}
