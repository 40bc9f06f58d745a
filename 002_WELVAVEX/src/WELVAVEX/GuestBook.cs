using System;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// One guest-book entry.
	/// </summary>
	public class GuestBook {
		public long /* int64 */ seqNo;	/// SeqNo
		public long /* int64 */ uid;	/// Uid
		public string /* String */ nick;	/// Nick
		public int /* int32 */ level;	/// Level
		public int /* int32 */ recommend;	/// Recommend
		public DateTime /* Timestamp */ date;	/// Date
		public string /* String */ context;	/// Context
	}
}
