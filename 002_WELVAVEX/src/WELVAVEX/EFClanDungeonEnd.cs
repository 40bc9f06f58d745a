/*
 * Req reports a clan dungeon run: clanGid, gameKey, damage, the dead field, per-character entries
 * and int stats. Ack returns health, last, best, ranking and a GameReward.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFClanDungeonEnd
    {
        public class Req : ReqBase
        {
            public long clanGid;
            public long gameKey;
            public long damage;
            public int dead;
            public List<Character> characters = new List<Character>();
            public List<int> stats = new List<int>();
            /// <summary>
            /// Extends GameEnd.Req.Character with a string-keyed map of long damages for each
            /// character.
            /// </summary>
            public class Character : GameEnd.Req.Character
            {
                public Dictionary<string, long> damages = new Dictionary<string, long>();
            }
        }
        public class Ack : AckBase
        {
            public long health;
            public int last;
            public int best;
            public int ranking;
            public GameReward rewards = new GameReward();
        }
    }
}
