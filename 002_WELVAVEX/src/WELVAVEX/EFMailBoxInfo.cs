using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for mailbox counts per box.
/// </summary>
public class EFMailBoxInfo {

    public class Req : ReqBase {    // LET BE CAREFUL!
	}; // Req
    
	public class Ack : AckBase {
	    public class mail {
    	    public int total;                                                   // 전체 메일 갯수.
 	        public int unReadCnt;                                               // 읽지 않은 메일 갯수.
         }; // mail

		public mail msgBox = new mail();
		public mail giftBox = new mail();
		public mail clanBox = new mail();
	}; // Ack
	
}
}
