using UnityEngine;

/// <summary>
/// Popup around the profile image picker (AccountImageInfo), which lists the images and saves
/// the choice.
/// </summary>
public class AccountImgSelectPanel : BasePanel
{
	public AccountImageInfo accountImageInfo;
	public GameObject closeButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		accountImageInfo.SetAccountImageInfo();
		UIEventListener.Get(closeButton).onClick = (go) => { CloseClick(); };
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
