/*
 * Pairs a replay's data string with attacker and defender Opponent records.
 */
using WELVAVEX;


namespace WELVAVEX
{
	public class ReplayGame {
		public string data;	/// Json
		public Opponent atk = new Opponent();	/// Opponent
		public Opponent def = new Opponent();	/// Opponent
	}
}
