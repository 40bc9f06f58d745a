using JsonFx.Json;

namespace WELVAVEX
{
    /// <summary>
    /// Costume buy; the reply is exactly the shop buy reply.
    /// </summary>
    public class EFCostumeBuy
    {
        public class Req : ReqBase     // LET BE CAREFUL!
        {
            public int id;
        }; // Req

        public class Ack : EFShopBuyGoods.Ack
        {
        }; // Ack
    }; // EFCostumeBuy
}
