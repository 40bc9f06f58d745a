/*
 * Fills the account tab with the nickname, account level and experience, clan name and rename
 * price, and runs the rename flow. Renaming takes two server round trips. First, NicCheckClick
 * validates the text and asks the server whether the name is taken. Then NickChangeClick sends the
 * rename, but only for a name confirmed free and left unchanged since the check. isNickCheck and
 * lastCheckNick carry that confirmation between the two steps, and NickValueChange clears it. A
 * successful rename updates the stored nickname and assets and fires UpdateAccInfo.
 */
using UnityEngine;
using RowDataContainer;

public class AccountInfo : MonoBehaviour
{
    // 닉네임
    public UILabel nicknameLabel;
    // 계정 레벨
    public UILabel accountLevelLabel;
    public UILabel accountExpLabel;

    // 클랜 정보
    public UILabel guildNameLabel;

    // 이름 변경
    public UISlider accountExpBar;
    public UIInput nickInput;
    public UILabel  nickDiscriptionLabel;
    public GameObject nickChangeButton;
    public UISprite nickChangeCurrencyIconSprite;
    public UILabel  nickChangeCurrencyLabel;

    /// <summary>
    /// True only after the server reported the last checked name as unused; lastCheckNick holds
    /// that name so a later edit can be detected.
    /// </summary>
    private bool isNickCheck;
    private string lastCheckNick = string.Empty;    
    
	void Start ()
    {   
        nicknameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();                
        accountLevelLabel.text = TableManager.ParseUICode("AO_UI_43") + Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();

        accountExpLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccCurrentExp().ToString() + "/"
                             + Singleton<GameManager>.instance.NetdataManager.GetAccNextMaxExp().ToString();

        // The clan name is shown only for a clan grade from 1 to 3; any other grade shows the
        // no-clan text.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade > 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3)
            guildNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name;
        else
            guildNameLabel.text = TableManager.ParseUICode("AO_UI_1");
        
        accountExpBar.value = Singleton<GameManager>.instance.NetdataManager.GetAccCurrentExp() / Singleton<GameManager>.instance.NetdataManager.GetAccNextMaxExp();

        // The rename price comes from the first goods entry in category 19. Its currency and price
        // both set the label and register the button, so NickChangeClick is reached through that
        // currency button.
        Goods.DataSegment nickData = TableManager.GetGoodsByCategory(19)[0];
        int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(nickData);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(nickChangeCurrencyLabel, nickData.Currency, price);

        Util.RegistCurrencyButton(nickData.Currency, price, 0, nickChangeButton, NickChangeClick);
    }
    //=====================================================================================================
    public void OnSubmit()
    {
        // Cuts the input to USER_MAX_NAME_LEN characters; for example, a limit of 8 turns a
        // 10-character entry into its first 8.
        if (nickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        {
            nickInput.value = nickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }        
    }
    //=====================================================================================================
    // 닉네임 중복 체크
    public void NicCheckClick()
    {
        // Length and prohibited-word failures both reset the input and show the same red
        // unavailable text; only the length failure also opens a popup. An empty input that passes
        // both checks sends nothing.
        if (TableManager.IsErrorLengthByApply(nickInput.value, 1))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count", null, null, null, true);
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));

            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(nickInput.value, 1))
        {
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));

            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else
        {
            if (!string.IsNullOrEmpty(nickInput.value))
            {
                NickCheckReq();
            }
        }
    }

    private void NickCheckReq()
    {
        WELVAVEX.EFNickCheck.Req send = new WELVAVEX.EFNickCheck.Req();
        send.nick = nickInput.value;
        send.SetCallBack(this.NickCheckCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, send);
    }

    private void NickCheckCallback(string data)
    {
        WELVAVEX.EFNickCheck.Ack recv = NJson.Decode<WELVAVEX.EFNickCheck.Ack>(data);

        // bExisted 0 means the name is free. The name is saved as lastCheckNick so NickChangeClick
        // can tell whether it was edited afterwards.
        if (recv.bExisted == 0)
        {
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_7");
            nickDiscriptionLabel.color = Variable.GetColor(248, 219, 189);

            isNickCheck = true;
            lastCheckNick = nickInput.value;
        }
        else
        {   // 중복된 닉네임 있음
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));

            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
            isNickCheck = false;
        }
    }
    public void NickChangeClick(GameObject go)
    {
        // The name must have passed the server check and must still equal the checked text. The
        // local checks then run again before the update request is sent.
        if (!isNickCheck || nickInput.value != lastCheckNick)
        {
            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_5");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsErrorLengthByApply(nickInput.value, 1))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count", null, null, null, true);
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));

            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(nickInput.value, 1))
        {
            NicknameChangePanel.UIInputInit(nickInput, TableManager.ParseUICode("AO_UI_40"));

            nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_6");
            nickDiscriptionLabel.color = Color.red;
        }        
        else
        {
            if (!string.IsNullOrEmpty(nickInput.value))
            {
                NickUpdateReq();
            }
        }
    }

    private void NickUpdateReq()
    {
        WELVAVEX.EFNickUpdate.Req send = new WELVAVEX.EFNickUpdate.Req();
        send.nick = nickInput.value;
        send.SetCallBack(this.NickUpdateCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, send, true);
    }

    private void NickUpdateCallback(string data)
    {
        WELVAVEX.EFNickUpdate.Ack recv = NJson.Decode<WELVAVEX.EFNickUpdate.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetNickName(recv.nick);        
        // Stores the asset values returned with the reply, alongside the new name.
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(recv.asset, true);

        nicknameLabel.text = recv.nick;

        // UI갱신
        EventListener.TriggerEvent("UpdateAccInfo");

        nickDiscriptionLabel.text = TableManager.ParseUICode("AO_UI_41");
        // Same colour as the success text in NickCheckCallback, written here as 0 to 1 components.
        nickDiscriptionLabel.color = new Color(248.0f / 255.0f, 219.0f / 255.0f, 189.0f / 255.0f);
    }
    //=====================================================================================================
    public void GuildClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
    }
    //=====================================================================================================
    public void NickValueChange()
    {
        // Clears the check so an edited name needs a fresh server check; NickChangeClick also
        // compares the input against lastCheckNick.
        isNickCheck = false;
    }
}
