using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
	/// <summary>
	/// Multi-team PvP start.
	/// </summary>
	public class EFMultiPvPGameStart {

		public class Req : GameStart.Req {		// LET BE CAREFUL!
			public int 							currency;			// Refresh 요금제.
			public long 						opponent;			// 상대방 User ID.
			/// <summary>
			/// Hides the inherited teams with the "new" modifier. Code that reaches this request
			/// through a GameStart.Req reference sees the base field, not this one.
			/// </summary>
			public new Dictionary<string, GameStart.Req.Team> teams = new Dictionary<string, GameStart.Req.Team>();
		}; // Req

		public class Ack : GameStart.Ack {
			public Account.TimeGenAsset mPvPTicket = new Account.TimeGenAsset();	// MultiPvP 남은 기회.
			public Asset 				asset = new Asset();					// Refresh 비용.
			public Opponent 			opponent = new Opponent();                  // 상대방
		}; // Ack
	}
}
