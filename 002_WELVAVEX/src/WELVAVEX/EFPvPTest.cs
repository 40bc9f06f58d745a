using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for fetching one opponent by uid.
/// </summary>
public class EFPvPTest
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long opUid;
    }; // Req
    
    public class Ack : AckBase
    {
        public Opponent opponent = new Opponent();                // 상대방.
    }; // Ack
}; // EFPvPTest
}
