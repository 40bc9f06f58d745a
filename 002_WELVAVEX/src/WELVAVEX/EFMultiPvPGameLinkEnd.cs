/*
 * Ends a multi-team PvP game: the request extends the game-end request with a turn, a replay
 * string, one team and one stat map per side, and the reply returns ranking, points, rewards,
 * opponent, a team map and three stat maps per side.
 */
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
public class EFMultiPvPGameLinkEnd {
	
    public class Req : GameEnd.Req {
        public int turn;
        public string replay;
	    /// <summary>
	    /// Only one team goes up here, while the reply's teams field maps several teams by string
	    /// key.
	    /// </summary>
	    public GameStart.Req.Team team = new GameStart.Req.Team();										 // 4명의 파티원 정보
	    public Dictionary<string, CharacterStats> teamStats = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats = new Dictionary<string, CharacterStats>();
    }; // Req

    public class Ack : AckBase {										// LET BE CAREFUL!
	    public int gameover;								// 패배
	    public int ranking;									// 현재 랭킹
	    public int points;										// 현재 points
	    public int gainPoints;									// 얻은 points
	    public List<int> retList = new List<int>();					// 되돌려받기
	    public Opponent opponent = new Opponent();                    // 상대방
    	public GameReward rewards = new GameReward();			                // 보상
	    public Dictionary<string, GameStart.Req.Team> teams = new Dictionary<string, GameStart.Req.Team>();				        // 4명의 파티원 정보
	    /// <summary>
	    /// Each single stat map in the request has three numbered counterparts per side in this
	    /// reply.
	    /// </summary>
	    public Dictionary<string, CharacterStats> teamStats1 = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> teamStats2 = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> teamStats3 = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats1 = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats2 = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats3 = new Dictionary<string, CharacterStats>();
    }; // Ack
}
}
