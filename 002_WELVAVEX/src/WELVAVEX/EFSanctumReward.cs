/*
 * Claims a reward by opponent user id; the reply returns a position and rewards.
 */
using JsonFx.Json;

namespace WELVAVEX {
public class EFSanctumReward {

    public class Req : ReqBase {	            // LET BE CAREFUL!
        public long opUid;
    }; // Req

    public class Ack : AckBase {
        public int pos;
        public GameReward rewards = new GameReward();
	};  // Ack
}
}
