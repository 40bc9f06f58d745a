using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for sending a message by nickname; the reply has no fields.
/// </summary>
public class EFMsgBoxSend {

    public class Req : ReqBase {
		public string nick;		            // 보내는 대상 Nick Name
		public string context;			    // 내용.
    }; // Req
    
	public class Ack : AckBase {

    }; // Ack
}
}
