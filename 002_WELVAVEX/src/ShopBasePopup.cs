/*
 * Base for shop item popups: both overloads bind the close and outline buttons to hide the shop
 * popup panel and set the buy button label. The server goods version also disables buying for
 * items already sold.
 */
using UnityEngine;
using LitJson;
using WELVAVEX;

public class ShopBasePopup : MonoBehaviour 
{	
	public GameObject closeButton;
	public GameObject outlineButton;
	public GameObject buyButton;
	public UILabel buyButtonLabel;
	
	public virtual void SetShopItemPopup (WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		UIEventListener.Get(closeButton).onClick = delegate(GameObject go) {
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
		};
		
		UIEventListener.Get(outlineButton).onClick = delegate(GameObject go) {
			// The outline button plays the small-button sound before hiding; the close button
			// hides silently.
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
		};
		
		// The buy button is clickable and coloured only while sold is 0.
		buyButton.collider.enabled = (goodsInfo.sold == 0);
		buyButton.GetComponent<UIButton>().EnableColor(goodsInfo.sold == 0);
		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6", true);
	}
	
	public virtual void SetShopItemPopup (RowDataContainer.Goods.DataSegment goodsData)
	{
		UIEventListener.Get(closeButton).onClick = delegate(GameObject go) {
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
		};
		
		UIEventListener.Get(outlineButton).onClick = delegate(GameObject go) {
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
		};
		
		// Table goods leave the buy button's enabled state as it was.
		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6", true);
	}
}
