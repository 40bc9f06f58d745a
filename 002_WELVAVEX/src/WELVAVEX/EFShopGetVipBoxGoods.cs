using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for VIP box goods: a normal list and a special list.
/// </summary>
public class EFShopGetVipBoxGoods
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req

    public class Ack : AckBase
    {
        public long idx;										// 상품 리스트 IDX
		public DateTime startDate;								// 일반 상품 시작시간
		public DateTime endDate;								// 특별 상품 종료시간
		public List<EFShopGetGoods.Ack.Goods> goodsList = new List<EFShopGetGoods.Ack.Goods>();			// 일반 상품 리스트
		public List<EFShopGetGoods.Ack.Goods> specialList = new List<EFShopGetGoods.Ack.Goods>();			// 특별 상품 리스트
    }; // Ack
}; // EFShopGetVipBoxGoods
}
