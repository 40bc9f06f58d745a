/*
 * Req sends a type, an idx and an Account.Deck; Ack adds no fields.
 */
namespace WELVAVEX
{
    /// <summary>
    /// 덱 설정
    /// </summary>
    public class EFGameDeckSet
    {
        public class Req : ReqBase
        {
            public int type;
            public int idx;
            public Account.Deck deck = new Account.Deck();
        }
        public class Ack : AckBase
        {

        }
    }
}
