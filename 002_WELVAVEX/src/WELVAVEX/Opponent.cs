using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// A team met in battle (PvP, scouting, replays) and its battle power.
	/// </summary>
	public class Opponent
	{
		public List<Character> slots = new List<Character>();
		public int teamBP;

		/// <summary>
		/// A character of another player, with the gid it fights under.
		/// </summary>
		public class Character : WELVAVEX.Character
		{
			public int gid;
		}
	}
}
