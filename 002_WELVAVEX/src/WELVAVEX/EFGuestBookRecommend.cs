using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Request to recommend an entry; the reply returns the new recommend count.
	/// </summary>
	public class EFGuestBookRecommend {
		public class Req : ReqBase {
			public int /* int32 */ charGrp;	/// charGrp
			public long /* int64 */ seqNo;	/// seqNo
		}

		public class Ack : AckBase {
			public int /* int32 */ charGrp;	/// charGrp
			public long /* int64 */ seqNo;	/// seqNo
			public int /* int32 */ recommend;	/// Recommend
		}

	}
}
