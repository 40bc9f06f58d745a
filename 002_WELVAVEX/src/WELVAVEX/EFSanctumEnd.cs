/*
 * Ends a sanctum battle by sending both sides' stats and receives the game-end reply plus the
 * target's info entry.
 */
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
public class EFSanctumEnd {
	
    public class Req : GameEnd.Req {             // LET BE CAREFUL!
	    public Dictionary<string, CharacterStats> teamStats = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats = new Dictionary<string, CharacterStats>();
    }; // Req

    public class Ack : GameEnd.Ack {
        public EFSanctumList.opInfo info = new EFSanctumList.opInfo();
	}; // Ack
}
}
