/*
 * Req names a historyKey string. Ack returns a flag, a string-keyed map of UserBase, ReplayGame
 * entries and a GameRandom. singleAck, multiAck and stats have no initializer and stay null unless
 * assigned. UserBase adds an int point to FriendBase.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFReplayDataGet
    {
        public class Req : ReqBase
        {
            public string historyKey;
        }
        public class Ack : AckBase
        {
            public int flag;
            public Dictionary<string, UserBase> info = new Dictionary<string, UserBase>();
            public List<ReplayGame> replay = new List<ReplayGame>();
            public GameRandom random = new GameRandom();
            public EFPvPGameEnd.Ack singleAck;
            public EFMultiPvPGameLinkEnd.Ack multiAck;
            public List<Stat> stats;
        }
        public class UserBase : FriendBase
        {
            public int point;
        }
    }
}
