using JsonFx.Json;

namespace WELVAVEX
{
public class EFAncientGameEnd
{
    /// <summary>
    /// Sends only the common GameEnd.Req fields.
    /// </summary>
    public class Req : GameEnd.Req     // LET BE CAREFUL!
    {
    }; // Req

    public class Ack : GameEnd.Ack
    {
        public int stars;               // 별 갯수.    
        public int joinCount;
        public int addCount;
    }; // Ack
}; // EFAncientGameEnd
}
