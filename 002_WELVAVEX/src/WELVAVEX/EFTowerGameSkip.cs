using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Tower skip; the reply adds the daily count and recharge cost.
/// </summary>
public class EFTowerGameSkip
{
    /// <summary>
    /// Sends exactly the fields of EFGameSkip.Req.
    /// </summary>
    public class Req : EFGameSkip.Req     // LET BE CAREFUL!
	{
    }; // Req
    
	public class Ack : EFGameSkip.Ack
	{
	    public int count;                     // 하루 남은 기회
	    public int charge;                    // 충전에 필요한 소모비용
	}; // Ack
}; // EFTowerGameSkip
}
