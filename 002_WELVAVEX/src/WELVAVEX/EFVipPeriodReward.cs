using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for claiming the VIP period reward.
/// </summary>
public class EFVipPeriodReward
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req
    
    public class Ack : AckBase
    {
        public VIP.Item item = new VIP.Item();
        public GameReward rewards = new GameReward();
    }; // Ack
}; // EFVipPeriodReward
}
