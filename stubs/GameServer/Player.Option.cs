// Stands in for the game server: a player's push notice settings.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public int iPushAction = 1;
		public List<int> ltPushIgnores = new List<int>();
	}
}
