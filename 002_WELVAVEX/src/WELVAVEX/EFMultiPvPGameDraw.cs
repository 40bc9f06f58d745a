/*
 * Reports a drawn multi-team PvP game using the plain game-end request, and receives ranking,
 * points, rewards, opponent, the team map and both sides' character stats; the reply has the same
 * fields as EFMultiPvPGameLinkEnd's reply.
 */
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
public class EFMultiPvPGameDraw {
	
    /// <summary>
    /// Adds no fields to the shared game-end request.
    /// </summary>
    public class Req : GameEnd.Req {			// LET BE CAREFUL!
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
	    /// Each side's stats are split across three separately named dictionaries, each keyed by
	    /// string and starting empty.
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
