/*
 * Request carries charGrp; the reply echoes charGrp alongside a best list of GuestBook entries.
 */
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	public class EFGuestBookBestList {
		public class Req : ReqBase {
			public int /* int32 */ charGrp;	/// charGrp
		}

		public class Ack : AckBase {
			public int /* int32 */ charGrp;	/// charGrp
			public List<GuestBook> best;	/// List<GuestBook>
		}

	}
}
