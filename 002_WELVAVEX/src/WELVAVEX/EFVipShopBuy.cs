using JsonFx.Json;

namespace WELVAVEX
{
    /// <summary>
    /// VIP shop buy by grade; the reply is exactly the shop buy reply.
    /// </summary>
    public class EFVipShopBuy
    {
        public class Req : ReqBase     // LET BE CAREFUL!
        {
            public int grade;
        }; // Req

        public class Ack : EFShopBuyGoods.Ack
        {
        }; // Ack
    }; // EFVipShopBuy
}
