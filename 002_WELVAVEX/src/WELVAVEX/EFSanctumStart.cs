using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Scouting start against opUid.
/// </summary>
public class EFSanctumStart {

    public class Req : GameStart.Req {		    // LET BE CAREFUL!
        public long opUid;                                              // 정찰 대상.
    }; // Req
    
	public class Ack : GameStart.Ack {
        public Opponent opponent = new Opponent();                // 상대방.
	}; // Ack
}
}
