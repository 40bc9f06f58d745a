// Stands in for the game server: the jewels a player holds (the Jewel wire form, by gid).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public Dictionary<long, JsonObject> dicJewels = new Dictionary<long, JsonObject>();

		// A new level-1 jewel of an ItemList/JewelStatus id; gids are unique on the server.
		public JsonObject AddJewel(World kWorld, long lIdx)
		{
			JsonObject kJewel = new JsonObject { ["gid"] = ++kWorld.lLastJewelGid, ["idx"] = lIdx, ["level"] = 1, ["exp"] = 0, ["superGrade"] = 0 };
			dicJewels[kWorld.lLastJewelGid] = kJewel;
			return (JsonObject)kJewel.DeepClone();
		}
	}

	public partial class World
	{
		public long lLastJewelGid;
	}
}
