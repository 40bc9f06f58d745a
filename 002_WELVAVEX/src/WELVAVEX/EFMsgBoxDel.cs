using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for deleting mail.
/// </summary>
public class EFMsgBoxDel {

    public class Req : ReqBase {
	    public int category;				        // 메일 타입 0 : 메세지 박스 (운영자), 1 : 캐릭터 선물, 2 : 클랜 관련 메세지
        public long idx;			                // 메일 수신 번호
    }; // Req
    
	public class Ack : AckBase {
	    /// <summary>
	    /// Zero clears everything in the reply, as does an idx of zero.
	    /// </summary>
	    public int category;                        // 삭제할 메일 타입 (ZERO 면 all clear)
        public long idx;		                    // 메일 수신 번호 (ZERO 이면 all clear)
    }; // Ack
}
}
