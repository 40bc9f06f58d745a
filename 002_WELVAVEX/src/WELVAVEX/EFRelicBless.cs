using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for relic blessing.
/// </summary>
public class EFRelicBless
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int count;
        public int type;            // 가장 작은 것 부터 예약 신청
    }; // Req

    public class Ack : AckBase
    {
        public List<Asset> costs = new List<Asset>();					// 비용
        public List<Asset> relic = new List<Asset>();			// 유물
    }; // Ack
}; // EFRelicBless
}
