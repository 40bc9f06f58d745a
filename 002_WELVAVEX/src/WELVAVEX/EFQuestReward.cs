/*
 * Req names an idx; Ack returns lastQuestIdx, a GameReward and an Account.Quest.
 */
namespace WELVAVEX
{
    public class EFQuestReward
    {
        public class Req : ReqBase
        {
            public int idx;
        }
        public class Ack : AckBase
        {
            public int lastQuestIdx;
            public GameReward reward = new GameReward();
            public Account.Quest quest = new Account.Quest();
        }
    }
}
