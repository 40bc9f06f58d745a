using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for getting shop goods by category.
/// </summary>
public class EFShopGetGoods
{
    /// <summary>
    /// Kinds of goods (Goods.type); they are currency codes.
    /// </summary>
    public enum GOODS_TYPE
    {
        GOODS_TYPE_ITEM = CURRENCY_TYPE.ITEM,
    }

    public class Req : ReqBase     // LET BE CAREFUL!
    {
		public int category;						// 상점 카테고리
		public int refresh;							// 상점 리프레쉬
    }; // Req

    public class Ack : AckBase
    {
		public int category;						// 상점 카테고리

		public int refreshCnt;						// 남은 리프레쉬 횟수
		public int slots;							// 열려있는 슬롯 갯수
		/// <summary>
		/// Not initialised, so it can be null.
		/// </summary>
		public Asset asset;							// 유료 리프레쉬 횟수가 업데이트 된 Currency

		public DateTime endDate;					// 상품 리셋 시간.
		public List<Goods> goodsList = new List<Goods>();			// 상품 리스트
		public VIP.Item vip = new VIP.Item();
	
        /// <summary>
        /// The shape for one item, reused by the slot, VIP box and soul box replies.
        /// </summary>
        public class Goods
        {
		    public int idx;								// 몇번 째 아이템인지 -> Slot이 High잡혔을 때 -1이 튀어나오는 주범!
		    public int type;								// 상품 종류
		    public int value;							// 상품 Idx
		    public int count;							// 상품 갯수
		    public int currency;						// 가격 타입
		    /// <summary>
		    /// Zero when the item is already sold.
		    /// </summary>
		    public int price;							// 가격(이미 판매한 경우 0)
		    public int sold;							// 판매 여부
        }; // Goods
	}; // Ack
}; // EFShopGetGoods
}
