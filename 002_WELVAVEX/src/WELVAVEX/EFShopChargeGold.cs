using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for charging gold.
/// </summary>
public class EFShopChargeGold
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int idx;		// 이벤트 상점에서 구매 하였을 경우
        public int count;
    }; // Req
    
    public class Ack : AckBase
    {
		public int idx;									// 이벤트 상점에서 구매 하였을 경우

        public VIP.Item vip = new VIP.Item();										// VIP 정보
		public Asset asset = new Asset();

		public GameReward reward = new GameReward();									// 테이블 별 보상 아이템(AccountAsset 사용)
    }; // Ack
}; // EFShopChargeGold
}
