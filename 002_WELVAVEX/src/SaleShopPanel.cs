/*
 * Lists the sale-shop offers active right now and remembers which offers the account has been
 * shown. Init asks GetCurInductionPaymentList for the filtered offers and creates one SaleShopItem
 * per offer under the grid. It records each offer index in a per-account PlayerPrefs list, then
 * repositions the grid. GetUrl builds the CDN image base that each item puts in front of its image
 * path.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SaleShopPanel : BasePanel
{
	public UIScrollView ScrollView;
	public UIGrid Grid;
	public GameObject SaleShopItemPref;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		List<RowDataContainer.InductionPayment.DataSegment> curInductionPaymentList =  GetCurInductionPaymentList();
		
		for(int i = 0; i< curInductionPaymentList.Count; i++)
		{
			
			var go = NGUITools.AddChild(Grid.gameObject, SaleShopItemPref);
			var item = go.GetComponent<SaleShopItem>();
			item.SetShopItem(curInductionPaymentList[i]);
			SetNewSaleShopList(curInductionPaymentList[i].Index);
		}
		Grid.Reposition ();
	}

	public static string GetUrl()
	{
		return "http://"+NetworkMessenger.CDNAddress+":"+NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Image/" ;
	}


	public static List<RowDataContainer.InductionPayment.DataSegment> GetCurInductionPaymentList()
	{
		List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();
		list.Clear();
		// A null table result returns the empty list, so the panel then shows no items.
		RowDataContainer.InductionPayment.DataSegment[] datalist = TableManager.GetInductionPaymentByCategoryType((int)InductionPaymentManager.GOODS_TYPE.NORMAL_SHOP);
		if ( datalist == null ) 
			return list;
		
		foreach( RowDataContainer.InductionPayment.DataSegment seg in datalist )
		{
			DateTime startdate = System.DateTime.Parse(seg.BeginDate);
			DateTime endDate = System.DateTime.Parse(seg.EndDate);
			
			int level = GameManager.instance.NetdataManager.GetAccount().level;
			
			// For level-gated offers the level must lie in the inclusive range
			// Start_Type_Value..End_Type_Value. With 10..20, level 20 passes and level 21 is
			// skipped.
			if(seg.Start_Type == (int)InductionPaymentManager.START_TYPE.DATE_LEVEL)
			{
				if(seg.Start_Type_Value > level || seg.End_Type_Value < level)
				{
					continue;
				}
			}
			
			// Both date bounds are exclusive, so an offer is left out at exactly its begin or end
			// time. DateTime.Parse throws on a date string it cannot read.
			if (startdate < GameManager.instance.NetdataManager.GetLocalTime() && endDate > GameManager.instance.NetdataManager.GetLocalTime())
			{
				list.Add( seg );
			}
		}
		return list;
	}

	public static List<int> GetNewSaleShopList()
	{
		IntList data = NJson.Decode<IntList> (PlayerPrefs.GetString (GameManager.instance.NetdataManager.GetAccountUID().ToString () + "NewSaleShop"));
		if (data == null) {
			data = new IntList();
		}
		return data.list;
	} 

	public void SetNewSaleShopList(int index)
	{
		// Reads the JSON list stored under the account UID plus "NewSaleShop", adds the index if
		// it is not already there, and writes the list back. Init calls this once per offer, so
		// each call is a full read and write.
		IntList data = NJson.Decode<IntList> (PlayerPrefs.GetString (GameManager.instance.NetdataManager.GetAccountUID().ToString () + "NewSaleShop"));
		if (data == null) {
			data = new IntList();
		}
		if (data.list.Contains (index) == false) {
			data.list.Add ( index);
		}
		PlayerPrefs.SetString (GameManager.instance.NetdataManager.GetAccountUID().ToString () + "NewSaleShop", NJson.Encode (data));
	}
}
