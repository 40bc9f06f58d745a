using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for opening a shop slot; the reply returns the updated goods.
/// </summary>
public class EFShopAddSlot
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
		public int category;						// 상점 카테고리
    }; // Req
    
    public class Ack : AckBase
    {
		public int category;						// 상점 카테고리
		public int slots;							// 열려있는 슬롯 갯수
		public List<EFShopGetGoods.Ack.Goods> goodsList = new List<EFShopGetGoods.Ack.Goods>();
		public Asset asset = new Asset();			// 유료 리프레쉬 횟수가 업데이트 된 Currency
    }; // Ack
}; // EFShopAddSlot
}
