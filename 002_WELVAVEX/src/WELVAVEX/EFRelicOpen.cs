using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for opening relics.
/// </summary>
public class EFRelicOpen
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int count;
        /// <summary>
        /// -1 reserves without any cost; otherwise each reservation is charged on its own.
        /// </summary>
        public int currency;            //  -1 이면 비용 소모하지 않고 예약 가능. 모든 예약 건에 대해 개별 비용 소모.
    }; // Req
    
    public class Ack : AckBase
    {
        public List<Asset> relic = new List<Asset>();			// 유물 -> AccountAsset으로 줌.
        /// <summary>
        /// One entry per open.
        /// </summary>
        public List<GameReward> rewards = new List<GameReward>();			// 보상 획득정보
    }; // Ack
}; // EFRelicOpen
}
