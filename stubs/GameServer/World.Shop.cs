// Stands in for the game server: what the shops share between players (the random draws of the
// lucky boxes and the gacha).
using System;

namespace GameServer
{
	public partial class World
	{
		public Random kRandom = new Random();
	}
}
