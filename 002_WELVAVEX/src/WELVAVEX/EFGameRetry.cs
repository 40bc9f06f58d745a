using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for retrying a game identified by its game key.
/// </summary>
public class EFGameRetry
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long gameKey;
    }; // Req
    
    public class Ack : AckBase
    {
        public Asset asset = new Asset();
    }; // Ack
}; // EFGameRetry
}
