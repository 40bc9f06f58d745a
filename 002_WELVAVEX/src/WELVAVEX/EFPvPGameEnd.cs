using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for ending a single-team PvP game.
/// </summary>
public class EFPvPGameEnd {
	
    public class Req : GameEnd.Req {            // LET BE CAREFUL!
        public string replay;
	    public Dictionary<string, CharacterStats> teamStats = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats = new Dictionary<string, CharacterStats>();
    }; // Req

	public class Ack : AckBase {
		public int bWinner;							// 승리 여부
		public int ranking;							// 현재 랭킹
		public int points;								// 현재 points
		public int gainPoints;							// 얻은 points
        public GameReward rewards = new GameReward();						// 스테이지 보상(0:exp, 1:character piece)
	}; // Ack
}
}
