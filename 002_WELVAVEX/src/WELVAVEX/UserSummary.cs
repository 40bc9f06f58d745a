using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Another player's profile: characters, teams keyed by team number, clan.
	/// </summary>
	public class UserSummary
	{
		public long uid;
		public string nick;
		public int level;
		public long exp;
		public Account.Delegatee delegatee = new Account.Delegatee();
		public ClanBase clan = new ClanBase();
		public List<Character> characters = new List<Character>();
		public Dictionary<string, Account.Team> team = new Dictionary<string, Account.Team>();
		public Dictionary<string, Account.Team> multiPvPTeam = new Dictionary<string, Account.Team>();
	}
}
