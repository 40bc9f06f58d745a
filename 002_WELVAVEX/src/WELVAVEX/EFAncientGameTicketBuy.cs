using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for buying extra ancient-mode attempts for one dungeon.
/// </summary>
public class EFAncientGameTicketBuy
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int dgIdx;
    }; // Req

    public class Ack : AckBase
    {
        public int dgIdx;        // 던전 인덱스

        public int addCount;    // 추가된 기회
        /// <summary>
        /// Not initialised, so it stays null when the reply omits it.
        /// </summary>
        public VIP.Item vip;    // VIP 정보
        public Asset asset = new Asset();        // 에셋
    }; // Ack
};  // EFAncientGameTicketBuy
}
