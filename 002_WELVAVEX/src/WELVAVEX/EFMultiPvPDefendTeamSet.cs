/*
 * Sends a set of defending teams, each a start-request team, keyed by string.
 */
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
public class EFMultiPvPDefendTeamSet {
	
    public class Req : ReqBase {	            // LET BE CAREFUL!
		public Dictionary<string, GameStart.Req.Team> teams = new Dictionary<string, GameStart.Req.Team>();
    }; // Req

	public class Ack : AckBase {
		// 없음.
	}; // Ack
}
}
