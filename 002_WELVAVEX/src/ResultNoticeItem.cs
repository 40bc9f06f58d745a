using UnityEngine;

/// <summary>
/// 보상 표시용 아이템 스크립트 
/// 현재는 퀘스트 보상 표시에 사용됨.
/// </summary>
public class ResultNoticeItem : MonoBehaviour
{
	/// <summary>
	/// 보상 타입
	/// </summary>
	public enum TYPE
	{
		NONE,
		MATERIAL,
	}	

	/// <summary>
	/// 아이콘 스프라이트.
	/// </summary>
	public UISprite icon;

	/// <summary>
	/// 지급갯수 표시 라벨
	/// </summary>
	public UILabel	label;

	/// <summary>
	/// 보상 표시용 아이템 세팅 함수.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	public void SetResultNotice(TYPE type, object data)
	{
		// Only MATERIAL is handled; NONE leaves the icon and label as they are. The data argument
		// is never read.
		switch (type)
		{
			case TYPE.MATERIAL:
				// 강화재료
				Singleton<GameManager>.instance.UIManager.SetIcon(icon, Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.Image);
				// Shows the owned count over the needed count for the current material, for
				// example 3/10.
				label.text = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID) + "/" + Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.needCount;
				break;
		}
	}
}
