using System;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for buying shop goods; CostumeBuy and VipShopBuy reuse this reply.
/// </summary>
public class EFShopBuyGoods
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int category;
        public int idx;
    }; // Req

    public class Ack : AckBase
    {
        public int category;							            // 상점 카테고리
        public int idx;									        // 상점 아이템 인덱스
        /// <summary>
        /// Neither this nor evt is initialised, so both can be null.
        /// </summary>
        public Account.Limit.Count limit;						// 한정판매 정보
        public int specialMileage;                              // 1/18 특별한 마일리지
        public EFEventList.Item evt;                            // LET BE CAREFUL!!!
        public GameReward basic = new GameReward();			                // 기본 보상.
        public GameReward gains = new GameReward();							// 획득 보상 (예. Character)
        public VIP.Item vip = new VIP.Item();								// VIP 정보
        public Asset asset = new Asset();									// 가격 에셋

        public DateTime boxOpen = new DateTime();                // 다음 박스 오픈 시간
    }; // Ack
}; // EFShopBuyGoods
}
