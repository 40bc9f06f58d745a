/*
 * Req sends one idx; Ack extends EFAchieveList.Ack's list with a GameReward.
 */
namespace WELVAVEX
{
    public class EFAchieveReward
    {
        public class Req : ReqBase
        {
            public int idx;
        }
        public class Ack : EFAchieveList.Ack
        {
            public GameReward rewards = new GameReward();
        }
    }
}
