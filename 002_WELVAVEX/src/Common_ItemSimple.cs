using UnityEngine;
using WELVAVEX;

// 공통UI > 가방 > 가방 내 아이템
// LD.Item 정보를 들고 있게하며, 해당 정보를 이용해 이미지 갱신 및 info popup 출력 등을 구현합니다.
public class Common_ItemSimple : MonoBehaviour
{
	public GameObject EmptyNoticeObject;
	public GameObject BasicObject;

  	public UISprite FrameBG;

    // 비어있는 셀
	public UILabel EmptyNoticeNotice;

    // 아이템이 있을 경우의 창
	public UISprite ItemIcon;
	public UISprite ItemBG;
	public UISprite meterialIconSprite;
	public UILabel ItemName;
	public UILabel Count;
	public UILabel ItemDesc;
	public GameObject SellButton;
	public GameObject CombineButton;

	private WELVAVEX.Item ItemInfo;

	public void Start()
	{
		// The buttons receive press and drag before the cell does. ObjPress and ObjDrag pass these
		// on so dragging over a button still scrolls the list.
		UIEventListener.Get(SellButton).onClick = SellButtonClicked;
		UIEventListener.Get(SellButton).onPress = ObjPress;
		UIEventListener.Get(SellButton).onDrag = ObjDrag;

		UIEventListener.Get(CombineButton).onClick = CombineButtonClicked;
		UIEventListener.Get(CombineButton).onPress = ObjPress;
		UIEventListener.Get(CombineButton).onDrag = ObjDrag;
	}
		
	public void SetData(WELVAVEX.Item itemInfo)
	{
		ItemInfo = itemInfo;

		// 비어있음
		if (itemInfo.idx == 0)
		{
			SetEmptyNoticeObject();
		}
		else // 차있음
		{
			SetBasicObject();
		}
	}
		
	// 비어있는 셀
	private void SetEmptyNoticeObject()
	{
		EmptyNoticeObject.SetActive(true);
		BasicObject.SetActive(false);

		EmptyNoticeNotice.text = TableManager.ParseUICode ("Hero_UI_42");
		FrameBG.alpha = 0.5f;
	}

	// 아이템이 들어 있는 셀
	private void SetBasicObject()
	{
		EmptyNoticeObject.SetActive(false);
		BasicObject.SetActive(true);

		FrameBG.alpha = 1f;

		RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(ItemInfo.idx);

		// 이미지
		Singleton<GameManager>.instance.UIManager.SetIcon(ItemIcon, itemData.Image);

		// 배경
		RowDataContainer.LDColor.DataSegment color = TableManager.GetLDColorByID(itemData.ItemSubType);
		ItemBG.color = Util.GetLDColor(color);

		// 이름
		ItemName.text = itemData.Name;
		ItemName.color = Util.GetLDColor(color);

		// 개수
		Count.text = ItemInfo.count.ToString("x #");

		// 설명
		ItemDesc.text = "[ffffff]" + TableManager.ParseUICode("Hero_UI_40") + " [b2a795]" + itemData.Description;

		// 조각 여부
		meterialIconSprite.gameObject.SetActive(itemData.Piece);

		// 조합 버튼
		CombineButton.SetActive( TableManager.GetParentItemIDByOneMaterialChild(ItemInfo.idx) != long.MinValue );
	}
		
	// 아이템 판매후 재화 갱신
	private void ItemSell(string data)
	{
		WELVAVEX.EFItemSell.Ack packet = NJson.Decode<WELVAVEX.EFItemSell.Ack> (data);

		// 아이템 개수 갱신 (삭제)
		Singleton<GameManager>.instance.NetdataManager.SetAccItem(packet.idx, packet.count);

		// 재화 갱신
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(packet.asset);
	}
		
	// 더보기 버튼 눌렀을때
	public void ExtenButtonClicked()
	{
		WELVAVEX.EFInventoryAdd.Req packet = new WELVAVEX.EFInventoryAdd.Req();
		// Type 5 is sent as the inventory-expansion request type. Only the returned asset is
		// applied.
		packet.type = 5;

		// 콜백 등록 후 전송
		packet.SetCallBack (InventoryAdd);
		Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, packet);
	}

	private void InventoryAdd(string data)
	{
		WELVAVEX.EFInventoryAdd.Ack packet = NJson.Decode<WELVAVEX.EFInventoryAdd.Ack> (data);

		// 재화 갱신
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (packet.asset);
	}
		
	// 판매 버튼 눌렀을때
	private void SellButtonClicked(GameObject go)
	{
		if (ItemInfo != null)
		{
			// 판매창 UI 출력 + 데이터 넘김
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_SELL_PANEL, new BaseUIRelayData(UI_PANEL.ITEM_SELL_PANEL, ItemInfo.idx));
		}
	}

	// 조합 버튼 눌렀을때
	private void CombineButtonClicked(GameObject go)
	{
		if (ItemInfo != null)
		{
			// 조합 창 UI 출력 + 데이터 넘김
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_MAKE_PANEL, new BaseUIRelayData(UI_PANEL.ITEM_MAKE_PANEL, ItemInfo.idx));
		}
	}

	// 하위 오브젝트 Drag Scroll View 지원코드
	private void ObjDrag(GameObject GO, Vector2 delta)
	{
		// SendMessage also reaches the cell's own components, such as UIDragScrollView, and does
		// nothing if none handle the message.
		this.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	// 하위 오브젝트 Drag Scroll View 지원코드
	private void ObjPress(GameObject GO, bool pressed)
	{
		this.gameObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}
}
