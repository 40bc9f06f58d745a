/*
 * Sets up the account info panel so that its image-change button closes this panel and then opens
 * the account image selection panel.
 */
using UnityEngine;

public class AccountInfoPanel : BasePanel
{
	public UISprite        accountImgSprite;
	public GameObject   imageChangeButton;
	
	public GameObject   nickChangeButton;
	public UILabel      nickLabel;
	
	public UILabel accuontInfoLabel;
	
	public UILabel clanInfoLabel;
	public GameObject clanChangeButton;

	
	public override void Init (global::UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
        // Assigning onClick replaces any earlier handler on that button, so calling Init again
        // does not stack handlers.
        UIEventListener.Get(imageChangeButton).onClick = (go) =>
        {
            CloseClick();
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACCOUNT_IMG_SELECT_PANEL);
        };
	}
}
