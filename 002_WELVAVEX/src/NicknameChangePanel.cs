/*
 * Changes the player's nickname in two steps: a server availability check, then the change itself.
 * NickCheckClick checks length and prohibited words locally before it sends the check. The check
 * reply sets isNickCheck and records the checked text in lastCheckNick. NickChangeClick sends the
 * update only while that flag is set and the input still equals the checked text. After the
 * update, the panel reloads account data, stores it, runs endCallback and closes. NickValueChange
 * clears the flag, so any edit forces a new check.
 */
using UnityEngine;
using WELVAVEX;

public class NicknameChangePanel : BasePanel {

	public UIInput nickInput;
	public UILabel nickDescriptionLabel;
	public GameObject okButton;
	public GameObject checkButton;
	public GameObject closeButton;

    public System.Action endCallback;

	/// <summary>
	/// True only after the server reports that lastCheckNick is free.
	/// </summary>
	private bool isNickCheck = false;
	private string lastCheckNick = string.Empty;

	#region override

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
		UIEventListener.Get (okButton).onClick = NickChangeClick;
		UIEventListener.Get (checkButton).onClick = NickCheckClick;
        // The close button runs the same path as the escape key.
        UIEventListener.Get(closeButton).onClick = (GameObject go) => { OnEscape(); };
	}

	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick ();


		// Both branches open the server select panel; the else branch also clears the two static
		// flags first.
		if (LoginPanel.isNickButtonExitWhileserverChange == false) {
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SERVER_SELECT_PANEL);
		}
		else {
			LoginPanel.isNickButtonExitWhileserverChange = false;
			ServerSelectPanel.serverChange = false;
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SERVER_SELECT_PANEL);
		}
	}

	#endregion

	#region call back

	private void Update()
	{					
		// Forces the input label width back to 450 whenever it differs.
		if (nickInput.label.width != 450) {
			nickInput.label.width = 450;
		}
	}

	public void OnSubmit()
	{
		// Cuts the input to USER_MAX_NAME_LEN; with a limit of 8, a 10-character name keeps its
		// first 8 characters.
		if (nickInput.value.Length > (int)TableManager.GetFixCByParameter ("USER_MAX_NAME_LEN").Value)
			nickInput.value = nickInput.value.Substring(0, (int)TableManager.GetFixCByParameter ("USER_MAX_NAME_LEN").Value);
	}

	private void NickCheckClick(GameObject go)
	{
		if (TableManager.IsErrorLengthByApply (nickInput.value, 1)) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("User_Letter_Count");
			NicknameChangePanel.UIInputInit (nickInput, TableManager.ParseUICode("AO_UI_40", true));
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			nickDescriptionLabel.color = Color.red;
		}
		else if (TableManager.IsProhibitByApply (nickInput.value, 1)) {
			NicknameChangePanel.UIInputInit (nickInput, TableManager.ParseUICode("AO_UI_40", true));
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			nickDescriptionLabel.color = Color.red;
		}
		else {
			// Input that passes the table checks but is empty sends no request.
			if (!string.IsNullOrEmpty(nickInput.value)) {
				NickCheckReq ();
			}
		}
	}

	private void NickChangeClick(GameObject go)
	{
		// Checking "Alpha" and then typing "Alpha2" makes the values differ, so the change is
		// refused until the new text is checked.
		if (isNickCheck == false || nickInput.value != lastCheckNick) {
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_5", true);
			nickDescriptionLabel.color = Color.red;
		}
		else if (TableManager.IsErrorLengthByApply (nickInput.value, 1)) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("User_Letter_Count");
			NicknameChangePanel.UIInputInit (nickInput, TableManager.ParseUICode("AO_UI_40", true));
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			nickDescriptionLabel.color = Color.red;
		}
		else if (TableManager.IsProhibitByApply (nickInput.value, 1)) {
			NicknameChangePanel.UIInputInit (nickInput, TableManager.ParseUICode("AO_UI_40", true));
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			nickDescriptionLabel.color = Color.red;
		}
		else {
			if (!string.IsNullOrEmpty(nickInput.value)) {
				NickUpdateReq ();
			}
		}
	}
	#endregion

	#region network

	private void NickCheckReq()
	{
		EFNickCheck.Req req = new EFNickCheck.Req ();
		req.nick = nickInput.value;
		req.SetCallBack (NickCheckCallback);
		Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void NickCheckCallback(string data)
	{
		EFNickCheck.Ack ack = NJson.Decode<EFNickCheck.Ack> (data);

		// bExisted 0 means the nickname is free; any other value clears the input and marks it
		// unchecked.
		if (ack.bExisted == 0) {
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_47", true);
			nickDescriptionLabel.color = Variable.GetColor(248, 219, 189);
			isNickCheck = true;
			lastCheckNick = nickInput.value;
		}
		else{
			NicknameChangePanel.UIInputInit (nickInput, TableManager.ParseUICode("AO_UI_40", true));
			nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			nickDescriptionLabel.color = Color.red;
			isNickCheck = false;
		}
	}

	private void NickUpdateReq()
	{
		EFNickUpdate.Req req = new EFNickUpdate.Req ();

		req.nick = nickInput.value;
		req.SetCallBack (NickUpdateCallback);
		Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req, true);
	}

	private void NickUpdateCallback(string data)
	{
		// The update reply body is not read; the panel fetches the account data again to pick up
		// the new nickname.
		EFAccountData.Req req = new EFAccountData.Req ();
		req.SetCallBack (AccountData);
		Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	private void AccountData(string data)
	{
		EFAccountData.Ack ack = NJson.Decode<EFAccountData.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetAccount(ack.account);

        if (endCallback != null)
        {
            endCallback();
        }

		// Closes only after the account is stored and endCallback has run.
		CloseClick ();
    }

	#endregion


	public void NickValueChange()
	{
		isNickCheck = false;
	}

	/// <summary>
	/// Empties the value and puts setString into the label in its place.
	/// </summary>
	public static void UIInputInit(UIInput input, string setString)
	{
		input.value = string.Empty;
		input.label.text = setString;
	}
}
