using System;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Plain data record; the field types are signed ints and longs while the wire types are noted
	/// as unsigned or 64-bit.
	/// </summary>
	public class BattleRecord {
		public int /* uint32 */ _m;	/// Mode
		public int /* uint32 */ _g;	/// Ground
		public int /* uint32 */ _t;	/// Type
		public int /* uint32 */ _i;	/// Count
		public int /* uint32 */ _p;	/// Progress
		public long /* int64 */ _s;	/// Start
		public long /* int64 */ _v;	/// Verify
	}
}
