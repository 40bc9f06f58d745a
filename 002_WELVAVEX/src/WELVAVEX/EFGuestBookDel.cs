using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Request to delete an entry; the reply echoes the group and seqNo.
	/// </summary>
	public class EFGuestBookDel {
		public class Req : ReqBase {
			public int /* int32 */ charGrp;	/// charGrp
			public long /* int64 */ seqNo;	/// seqNo
		}

		public class Ack : AckBase {
			public int /* int32 */ charGrp;	/// charGrp
			public long /* int64 */ seqNo;	/// seqNo
		}

	}
}
