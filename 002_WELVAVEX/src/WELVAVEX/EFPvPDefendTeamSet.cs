using JsonFx.Json;

namespace WELVAVEX {
	/// <summary>
	/// Sends the GameStart.Req team as the defense team.
	/// </summary>
	public class EFPvPDefendTeamSet {
		
		public class Req : GameStart.Req {	            // LET BE CAREFUL!
		}; // Req

		public class Ack : AckBase {
			public int ticket;
			public GameStart.Req.Team team = new GameStart.Req.Team();							// 4명의 파티원 정보
		}; // Ack
	}
}
