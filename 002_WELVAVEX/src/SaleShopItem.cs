/*
 * Shows one sale-shop entry as a downloaded banner and, on tap, asks the player to confirm buying
 * the linked goods. SetShopItem must run before any tap, because the click handler reads the entry
 * it stores.
 */
using UnityEngine;

public class SaleShopItem : MonoBehaviour {

	public UITexture TextureImg;
	public GameObject Button;
	public UILabel ButtonLabel;
	 
	RowDataContainer.InductionPayment.DataSegment InductionPaymentData;
	
	void Awake()
	{
		ButtonLabel.text = TableManager.ParseUICode("Shop_UI_10");
	}
	public void SetShopItem(RowDataContainer.InductionPayment.DataSegment _InductionPaymentData)
	{
		InductionPaymentData = _InductionPaymentData;
		GameManager.instance.UIManager.DownloadTexture(TextureImg.gameObject,SaleShopPanel.GetUrl() +GameManager.instance.inductionPaymentManager.GetImageURL(InductionPaymentData));
		
		UIEventListener.Get(Button).onClick = ButtonClick;

	}
	 
	void ButtonClick(GameObject go)
	{
		// Only GoodsID1 is used. If no goods match it, the tap does nothing. Otherwise a confirmed
		// purchase goes to ShopBuy with the goods' category and index.
		RowDataContainer.Goods.DataSegment goodsData =  TableManager.GetGoodsByIndex((int)InductionPaymentData.GoodsID1);
		if(goodsData != null)
		{
			int price = GameManager.instance.NetdataManager.GetGoodsPrice(goodsData);
			
			GameManager.instance.PopupManager.ShowBuyMessageByCode("Sale_Shop_Buy",goodsData.Currency,price,new object[]{goodsData.Name},delegate{
				GameManager.instance.NetworkManager.ShopBuy(goodsData.Category, goodsData.Index);
			},null);
		}

	}
}
