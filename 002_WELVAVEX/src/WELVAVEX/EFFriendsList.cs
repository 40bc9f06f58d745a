/*
 * Req has no fields of its own. Ack returns a version, three string-keyed maps (friends of Friend,
 * and request and receive of FriendBase) and the cpDayRecv, cpDaySend and dayDelNum counts.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFFriendsList
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public int version;
            public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
            public Dictionary<string, FriendBase> request = new Dictionary<string, FriendBase>();
            public Dictionary<string, FriendBase> receive = new Dictionary<string, FriendBase>();
            public int cpDayRecv;
            public int cpDaySend;
            public int dayDelNum;
        }
    }
}
