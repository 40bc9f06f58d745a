using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for claiming an investment fund reward.
/// </summary>
public class EFInvestFundReward
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int fundId;           // 펀드아이디
    }; // Req
    
    public class Ack : AckBase
    {
		public int fundId;			// 펀드아이디
		public int value;			// 회수 횟수(Limited Value)

		public GameReward rewards = new GameReward();			// 보상들
    }; // Ack
}; // EFInvestFundReward
}
