using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for soul box goods.
/// </summary>
public class EFShopGetSoulBoxGoods
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public int refresh;
    }; // Req

    public class Ack : AckBase
    {
		public int retry;								// 유료 리프레시 그룹 횟수

        public long idx;								// 그룹 리스트 IDX
        public DateTime startDate;						// 시작 시간
        public DateTime endDate;						// 종료 시간
        public int pickCount;							// 픽업 출현갯수
        public int shift;                               // 그룹 Shift 번호.

        public List<EFShopGetGoods.Ack.Goods> goodsList = new List<EFShopGetGoods.Ack.Goods>();		// 상품 리스트

        public Asset asset = new Asset();								// 유료 리프레시 시 사용된 에셋
    }; // Ack
}; // EFShopGetSoulBoxGoods
}
