using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for buying soul box goods by index.
/// </summary>
public class EFShopBuySoulBoxGoods
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long idx;
        public int free;
    }; // Req

    public class Ack : AckBase
    {
        public int retry;				// 리트라이 사용 횟수

		public int goodsIdx;			// 상품 Idx
        public int pickCount;			// 픽업그룹 당첨 획득 갯수
        public GameReward gains = new GameReward();				// 획득한 보상(캐릭터 나옴.)

        public Asset asset = new Asset();								// 캐릭터 뽑기 시 사용된 에셋
        public VIP.Item vip = new VIP.Item();
    }; // Ack
}; // EFShopBuySoulBoxGoods
}
