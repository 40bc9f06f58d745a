using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Request and reply for a page of guest-book entries, from seqNo, count entries.
	/// </summary>
	public class EFGuestBookList {
		public class Req : ReqBase {
			public int /* int32 */ charGrp;	/// charGrp
			public long /* int64 */ seqNo;	/// seqNo
			public int /* int32 */ count;	/// count
		}

		public class Ack : AckBase {
			public int /* int32 */ charGrp;	/// charGrp
			public List<GuestBook> books;	/// GuestBook List
		}
	}
}
