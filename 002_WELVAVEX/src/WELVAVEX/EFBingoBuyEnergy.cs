/*
 * Req has no fields of its own; Ack returns a BingoEnergy and an Asset.
 */
namespace WELVAVEX
{
    public class EFBingoBuyEnergy
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public EFBingoInfo.BingoEnergy energy = new EFBingoInfo.BingoEnergy();
            public Asset asset = new Asset();
        }
    }
}
