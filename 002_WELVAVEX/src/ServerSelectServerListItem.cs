/*
 * Fills one server row from a server item and an account level. It keeps the item so the panel can
 * tell which server was clicked.
 */
using UnityEngine;

public class ServerSelectServerListItem : BaseUIObject
{    
    public UISprite sprite;
    public UILabel  serverLabel;
    public UILabel  serverLabelAlpha;
    public UISprite accountIcon;
    public UILabel  accountLabel;
    public UILabel  stateLabel;

    public WELVAVEX.ServerGroup.ServerList.Item item;

    public void Set(WELVAVEX.ServerGroup.ServerList.Item item, int accountLevel = 0)
    {
        this.item       = item;
        serverLabel.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name);
        serverLabelAlpha.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name);

        // Level 0 means no account, giving empty text and a dimmed icon. Level 12 shows "Lv.12"
        // with full alpha.
        if (accountLevel == 0)
        {
            accountLabel.text = string.Empty;
            accountIcon.gameObject.GetComponent<UISprite>().alpha = 0.283f;
        }
        else
        {
            accountLabel.text = "Lv." + accountLevel.ToString();
            accountIcon.gameObject.GetComponent<UISprite>().alpha = 1f;
        }

        // A label value of 1 or 3 shows the state text, and 2 or 3 swaps in the recommendation
        // icon, so 3 does both.
        stateLabel.gameObject.SetActive(item.label == 1 || item.label == 3);
        if (item.label == 2 || item.label == 3)
        {            
            Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_recommand_01");
            sprite.MakePixelPerfect();
        }
    }
}
