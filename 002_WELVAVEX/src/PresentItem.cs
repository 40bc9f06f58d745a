/*
 * Fills one friend row of a present list with the friend's account icon and background from their
 * delegatee, their nickname, and a localized button label from the UI table.
 */
using UnityEngine;
using WELVAVEX;

public class PresentItem : MonoBehaviour {

    public UISprite AccColorBgSprite;
    public UISprite AccIconSprite;
    public UILabel NameLabel;
    public UILabel ButtonLabel;

    public void SetPresentItem(Friend friendInfo, RowDataContainer.Goods.DataSegment goodsData)
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccIconSprite, AccColorBgSprite, friendInfo.delegatee);
        NameLabel.text = friendInfo.nick;

        ButtonLabel.text = TableManager.ParseUICode("Shop_UI_28", true);
    }

    public void FriendPresentButtonClicked()
    {
    }
}
