// Stands in for the game server: the guild raid stage a player is fighting.
namespace GameServer
{
	public partial class Player
	{
		public RaidStage kRaidGame;
	}
}
