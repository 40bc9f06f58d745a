using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for buying a tower entry for one stage.
/// </summary>
public class EFTowerEnterBuy
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long stageIdx;
    }; // Req
    
    public class Ack : AckBase
    {
        public int charge;		// 이번에 사용한 소모 비용 갯수 (Gold)

        public Asset assets = new Asset();     // (지하신전) Skip하고 받음.
    }; // Ack
}; // EFTowerEnterBuy
}
