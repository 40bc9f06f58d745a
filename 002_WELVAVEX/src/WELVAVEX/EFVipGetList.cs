using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for the VIP list.
/// </summary>
public class EFVipGetList
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req
    
    public class Ack : AckBase
    {
        public VIP vip = new VIP();
    }; // Ack
}; // EFVipGetList
}
