using JsonFx.Json;

namespace WELVAVEX {
	/// <summary>
	/// Single-team PvP start.
	/// </summary>
	public class EFPvPGameStart {

		public class Req : GameStart.Req {					// LET BE CAREFUL!
			public int							currency;			// Refresh 요금제.
			public long 						opponent;			// 상대방 User ID.
		}; // Req

		public class Ack : GameStart.Ack {
			public Account.TimeGenAsset pvpTicket = new Account.TimeGenAsset();						// PvP 남은 기회.
			public Asset 				asset = new Asset();					// Refresh 비용.
			public Opponent 			opponent = new Opponent();                  // 상대방
		}; // Ack
	}
}
