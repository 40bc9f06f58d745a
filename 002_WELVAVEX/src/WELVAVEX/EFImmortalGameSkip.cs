using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for skipping an immortal-mode stage.
/// </summary>
public class EFImmortalGameSkip {

	public class Req : ReqBase {	            // LET BE CAREFUL!
	    public long stageIdx;                   // 건너 뛰려고 하던 스테이지 번호.
    }; // Req

    public class Ack : AckBase {
        public long attribute;                  // 스테이지 속성 정보.
        public GameReward rewards = new GameReward();   // 보상 정보
        public Account.TimeGenAsset energy = new Account.TimeGenAsset();    // 정수
    }; // Ack

};	// EFImmortalGameSkip
} // LD
