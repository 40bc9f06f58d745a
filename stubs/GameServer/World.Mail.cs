// Stands in for the game server: mail numbers are unique across players.
namespace GameServer
{
	public partial class World
	{
		public long lLastMailIdx;
	}
}
