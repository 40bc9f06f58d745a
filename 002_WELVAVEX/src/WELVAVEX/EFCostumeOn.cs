using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for wearing a costume; the reply gives the previous and the new one.
/// </summary>
public class EFCostumeOn
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
		public int id;
    }; // Req
    
    public class Ack : AckBase
    {
		public Costume preCostume = new Costume();
		public Costume nextCostume = new Costume();
    }; // Ack
}; // EFCostumeOn
}
