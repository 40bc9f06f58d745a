using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Scouting skip; adds the target to the common skip request.
/// </summary>
public class EFSanctumSkip {

    public class Req : EFGameSkip.Req {	            // LET BE CAREFUL!
        public long opUid;
    }; // Req

    public class Ack : EFGameSkip.Ack {
        public EFSanctumList.opInfo info = new EFSanctumList.opInfo();                // 상대방 정보
	}; // Ack
}
}
