/*
 * Req names a type and an idx; Ack returns the resulting Asset.
 */
namespace WELVAVEX
{
    /// <summary>
    /// 덱 슬롯 잠금해제
    /// </summary>
    public class EFGameDeckSlotBuy
    {
        public class Req : ReqBase
        {
            public int type;
            public int idx;
        }
        public class Ack : AckBase
        {
            public Asset asset = new Asset();
        }
    }
}
