using System;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Request to write a guest-book entry; the reply carries no fields of its own.
	/// </summary>
	public class EFGuestBookWrite {
		public class Req : ReqBase {
			public string /* String */ authKey;	/// authKey
			public int /* int32 */ charGrp;	/// charGrp
			public string /* String */ nick;	/// nick
			public int /* int32 */ level;	/// level
			public string /* String */ context;	/// context
		}

		public class Ack : AckBase {
		}

	}
}
