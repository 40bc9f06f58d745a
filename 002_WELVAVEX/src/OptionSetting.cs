/*
 * Runs the options panel. On start and on every tab switch it hides both tab groups, rebuilds the
 * language popup, copies the saved settings from the game's OptionManager into local fields and
 * sets each on/off toggle pair to match. Toggle clicks only change these local fields, with the
 * clicked button's name carrying the choice ("0"/"1", or a level number). Nothing reaches
 * OptionManager until SelectEnter writes every field back and hides the panel. A language change
 * is handled apart from this: it is confirmed at once and restarts through the "ReStart" level,
 * while other handlers open account pages, log out, withdraw the account, or count clicks on the
 * version area to trigger a server check.
 */
using WELVAVEX;
using System;
using System.Runtime.CompilerServices;
using TextInterpretor;
using UnityEngine;

public class OptionSetting : MonoBehaviour
{
    /// <summary>
    /// Working copy of the graphic level, loaded in GroupInit, changed by SelectGraphicStep and
    /// saved only by SelectEnter.
    /// </summary>
    public OptionManager.GraphicLevel enGraphicLevel = OptionManager.GraphicLevel.Level_High;
    public GameObject GameInfoButton;
    public GameObject GameInfoGroup;
    public GameObject GameOptionButton;
    public GameObject GameOptionGroup;
    public UIPopupList languagePopupList;
    public UILabel NightPushDescLabel;
    /// <summary>
    /// Display string of the language that was active when GroupInit last ran. PopupListChange
    /// compares against it to detect a real change and restores it when the player cancels.
    /// </summary>
    private string startLanguageValue = string.Empty;
    public UISprite WebCheckSprite;
    /// <summary>
    /// The b* flags are local copies of OptionManager settings, loaded in GroupInit and committed
    /// only in SelectEnter.
    /// </summary>
    public bool bBGMStatus = true;
    public bool bEFXSoundStatus = true;
    public bool bGameEndVibrate = true;
    public bool bNightPushStatus = true;
    public bool bPushStatus = true;
    /// <summary>
    /// Time.time of the last network-indicator refresh, used by Update to throttle it to about once
    /// per second.
    /// </summary>
    private float LastUpdateTime;
    public GameObject VersionGroupObj;
    /// <summary>
    /// Number of clicks on VersionGroupObj since the last server check; it goes back to 0 once it
    /// passes 20.
    /// </summary>
    private int VersionClickCount;

    public OptionSetting()
    {
    }

    /// <summary>
    /// GroupInit hides both groups and reloads every setting from OptionManager, so uncommitted
    /// toggle choices are discarded when switching tabs. The clicked button's name then decides
    /// which group to show, and an unrecognised name leaves both hidden.
    /// </summary>
    public void SelectTap(GameObject go)
    {
        this.GroupInit();
        string name = go.name;
        if (name != null)
        {
            switch (name)
            {
                case "GameOptionButton":
                    this.GameOptionGroup.SetActive(true);
                    return;

                case "GameInfoButton":
                    this.GameInfoGroup.SetActive(true);
                    return;
            }
        }
    }

    /// <summary>
    /// Opens on the option tab. When a pause panel exists, both tab buttons lose their colliders,
    /// so the tabs cannot be switched from the pause screen.
    /// </summary>
    private void Start()
    {
        this.GroupInit();
        this.GameOptionGroup.SetActive(true);
        UIEventListener.Get(this.VersionGroupObj).onClick = new UIEventListener.VoidDelegate(this.VersionGroupClick);
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
        {
            this.GameOptionButton.collider.enabled = false;
            this.GameInfoButton.collider.enabled = false;
        }
    }

    /// <summary>
    /// Time.time is scaled game time, so this refresh only advances while game time does.
    /// </summary>
    private void Update()
    {
        if (Time.time - this.LastUpdateTime > 1f)
        {
            this.LastUpdateTime = Time.time;
            if (((Singleton<GameManager>.instance != null) && (Singleton<GameManager>.instance.NetworkManager != null)) && ((Singleton<GameManager>.instance.NetworkManager != null) && (Singleton<GameManager>.instance.NetworkManager.networkMessenger != null)))
            {
                // Tints the web indicator with the color the messenger reports for its socket
                // state.
                this.WebCheckSprite.color = (Color) Singleton<GameManager>.instance.NetworkManager.networkMessenger.GetColorSocketState();
            }
        }
    }

    /// <summary>
    /// The button's name must be the integer value of a GraphicLevel; a button named "2" selects
    /// level 2, and int.Parse throws on a non-numeric name.
    /// </summary>
    public void SelectGraphicStep(GameObject go)
    {
        this.enGraphicLevel = (OptionManager.GraphicLevel) int.Parse(go.name);
    }

    public void SelectGameEndVibrateOnOff(GameObject go)
    {
        // Any name other than "1" counts as off.
        this.bGameEndVibrate = go.name == "1";
    }

    public void SelectBGMOnOff(GameObject go)
    {
        this.bBGMStatus = go.name == "1";
    }

    public void SelectEMOnOff(GameObject go)
    {
        this.bEFXSoundStatus = go.name == "1";
    }

    /// <summary>
    /// bPushStatus is assigned before EnableNightPushEvent because that method reads it to decide
    /// whether the night-push buttons stay clickable. bNightPushStatus keeps its value, so turning
    /// push back on shows the earlier night choice again.
    /// </summary>
    public void SelectPushOnOff(GameObject go)
    {
        this.bPushStatus = go.name == "1";
        this.EnableNightPushEvent(this.bPushStatus && this.bNightPushStatus);
    }

    public void SelectNightPushOnOff(GameObject go)
    {
        // Only stores the flag; no toggle visuals are refreshed here.
        this.bNightPushStatus = go.name == "1";
    }

    /// <summary>
    /// Acts only on the WELMEZA platform; on any other platform the click does nothing.
    /// </summary>
    public void ProfileButtonClick()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            DradevoSessionManager.ShowDradevoMain();
        }
    }

    public void TermsButtonClick()
    {
        DradevoSessionManager.ShowEULA();
    }

    /// <summary>
    /// Opens the FAQ page in the external browser with the user key and two-letter language code in
    /// the query. On WELMEZA the key comes from DradevoUser's local user; otherwise it is the
    /// NetdataManager account UID.
    /// </summary>
    public void QuestionButtonClick()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            Application.OpenURL("https://help.example/account/auth.jsp?platform=DRADEVO&type=faq&appId=" + DradevoUser.Instance.LocalUser.userKey.ToString() + "&email=&lang=" + this.GetCurrentLanguageType() + "&gameCode=YOUR_GAME_CODE");
        }
        else
        {
            Application.OpenURL("https://help.example/account/auth.jsp?platform=DRADEVO&type=faq&appId=" + Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "&email=&lang=" + this.GetCurrentLanguageType() + "&gameCode=YOUR_GAME_CODE");
        }
    }

    /// <summary>
    /// Maps the current language to the code passed in the FAQ URL; any language not listed falls
    /// back to "ko", the same as KOR.
    /// </summary>
    public string GetCurrentLanguageType()
    {
        switch (Singleton<GameManager>.instance.CurLanguageType)
        {
            case LANGUAGE_TYPE.KOR:
                return "ko";

            case LANGUAGE_TYPE.ENG:
                return "en";

            case LANGUAGE_TYPE.JPN:
                return "ja";

            case LANGUAGE_TYPE.CHN:
                return "zh";

            case LANGUAGE_TYPE.TW:
                return "zt";
        }
        return "ko";
    }

    public void GoogleButtonClick()
    {
    }

    /// <summary>
    /// Asks for confirmation first. On confirm, WELMEZA logs out through Util.DradevoLogout and
    /// other platforms reload the "ReStart" level.
    /// </summary>
    public void LogoutButtonClick()
    {
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("LogOut_Question", () => {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
            {
                Util.DradevoLogout(true);
            }
            else
            {
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
            }
        }, true);
    }

    /// <summary>
    /// After confirmation, sends a withdraw request to the game server; UserWithDrawAck handles the
    /// reply.
    /// </summary>
    public void WithDrawButtonClick()
    {
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out", () => {
            EFUserWithDraw.Req req = new EFUserWithDraw.Req();
            req.SetCallBack(new Action<string>(this.UserWithDrawAck));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }, true);
    }

    /// <summary>
    /// Clears the network manager before showing the completion popup, then leaves the session the
    /// same way as logout.
    /// </summary>
    public void UserWithDrawAck(string data)
    {
        Singleton<GameManager>.instance.NetworkManager.Clear();
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Ok", () => {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
            {
                Util.DradevoLogout(true);
            }
            else
            {
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
            }
        }, true);
    }

    /// <summary>
    /// Each setting row has two UIToggle children, "0" for off and "1" for on; setting both keeps
    /// exactly one of the pair selected.
    /// </summary>
    private void EnableBGMSound(bool bEnable)
    {
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/BGMGroup/0").GetComponent<UIToggle>().Set(!bEnable);
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/BGMGroup/1").GetComponent<UIToggle>().Set(bEnable);
    }

    private void EnableEFXSound(bool bEnable)
    {
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/EMGroup/0").GetComponent<UIToggle>().Set(!bEnable);
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/EMGroup/1").GetComponent<UIToggle>().Set(bEnable);
    }

    private void EnableGameEndVibrate(bool bEnable)
    {
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/GameEndVibrateGroup/0").GetComponent<UIToggle>().Set(!bEnable);
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/GameEndVibrateGroup/1").GetComponent<UIToggle>().Set(bEnable);
    }

    /// <summary>
    /// Sets the night-push pair, then decides whether it can be clicked. With push off, both
    /// buttons are disabled and uncolored; with push on, they are enabled and colored by state; and
    /// whenever a base game panel is open, both colliders are disabled anyway.
    /// </summary>
    private void EnableNightPushEvent(bool bEnable)
    {
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").GetComponent<UIToggle>().Set(!bEnable);
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").GetComponent<UIToggle>().Set(bEnable);
        if (!this.bPushStatus)
        {
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").GetComponent<UIButton>().EnableColor(false);
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").GetComponent<UIButton>().EnableColor(false);
        }
        else
        {
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").collider.enabled = true;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").collider.enabled = true;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").GetComponent<UIButton>().EnableColor(!bEnable);
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").GetComponent<UIButton>().EnableColor(bEnable);
        }
        // This check comes after the push branch so that it overrides the re-enable done there.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null)
        {
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/0").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/NightPushGroup/1").collider.enabled = false;
        }
    }

    /// <summary>
    /// Besides setting the pair, locks the push buttons while a base game panel is open. The
    /// selected button's background is dimmed to half-transparent gray and the other is left white;
    /// for example, with bEnable true, "1" turns gray and "0" stays white.
    /// </summary>
    private void EnablePushEvent(bool bEnable)
    {
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0").GetComponent<UIToggle>().Set(!bEnable);
        this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1").GetComponent<UIToggle>().Set(bEnable);
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null)
        {
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0/Background").GetComponent<UISprite>().color = !bEnable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f);
            this.GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1/Background").GetComponent<UISprite>().color = !bEnable ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
        }
    }

    /// <summary>
    /// Order matters: the fields are loaded from OptionManager before the Enable* calls that read
    /// them, and bPushStatus is set before EnableNightPushEvent checks it.
    /// </summary>
    private void GroupInit()
    {
        this.GameOptionGroup.SetActive(false);
        this.GameInfoGroup.SetActive(false);
        // The popup gets one entry per LANGUAGE_TYPE name, in enum order, shown as that language's
        // UI string.
        string[] arrayLANGUAGE_TYPE = EnumUtility.GetEnumNamesToArray<LANGUAGE_TYPE>();
        // Without global language the popup cannot be opened, but it is still filled so it can
        // display the current language.
        if (!Singleton<GameManager>.instance.bGlobalLanguage)
        {
            this.languagePopupList.collider.enabled = false;
        }
        this.languagePopupList.Clear();
        for (int i = 0; i < arrayLANGUAGE_TYPE.Length; i++)
        {
            this.languagePopupList.AddItem(Util.GetLanguageUIString(EnumUtility.GetEnumTypeByName<LANGUAGE_TYPE>(arrayLANGUAGE_TYPE[i])));
        }
        // startLanguageValue is set before the popup value, so if a handler attached by an earlier
        // GroupInit fires on this assignment, it sees no difference and shows no prompt.
        this.startLanguageValue = Util.GetLanguageUIString(Util.GetLanguage());
        this.languagePopupList.value = Util.GetLanguageUIString(Util.GetLanguage());
        this.languagePopupList.onSelectionChange = new UIPopupList.LegacyEvent(this.PopupListChange);
        this.bBGMStatus = Singleton<GameManager>.instance.OptionManager.bBGMStatus;
        this.bEFXSoundStatus = Singleton<GameManager>.instance.OptionManager.bEFXSoundStatus;
        this.bPushStatus = Singleton<GameManager>.instance.OptionManager.bPushStatus;
        this.bNightPushStatus = Singleton<GameManager>.instance.OptionManager.bNightPushStatus;
        this.enGraphicLevel = Singleton<GameManager>.instance.OptionManager.enGraphicLevel;
        this.bGameEndVibrate = Singleton<GameManager>.instance.OptionManager.GetGameEndVibrate();
        this.EnableGameEndVibrate(this.bGameEndVibrate);
        this.EnableBGMSound(this.bBGMStatus);
        this.EnableEFXSound(this.bEFXSoundStatus);
        this.EnablePushEvent(this.bPushStatus);
        // Night push is shown on only when push is also on.
        this.EnableNightPushEvent(this.bPushStatus && this.bNightPushStatus);
        this.SetGraphicLevel((int) this.enGraphicLevel);
        // Fills the night-push description with the two table parameters NIGHT_PUSH_LIMIT_TIME_1
        // and _2.
        this.NightPushDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("AO_UI_50", true), new object[] { TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_1").Value, TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value });
    }

    /// <summary>
    /// Commits every local choice to OptionManager and closes the panel; within this class, this is
    /// the only place these settings are saved.
    /// </summary>
    public void SelectEnter()
    {
        Singleton<GameManager>.instance.OptionManager.SetGraphicLevel((int) this.enGraphicLevel);
        Singleton<GameManager>.instance.OptionManager.SetBGMOnOFF(this.bBGMStatus);
        Singleton<GameManager>.instance.OptionManager.SetEffectSoundOnOFF(this.bEFXSoundStatus);
        Singleton<GameManager>.instance.OptionManager.SetPushOnOFF(this.bPushStatus, this.bNightPushStatus, true);
        Singleton<GameManager>.instance.OptionManager.SetGameEndVibrate(this.bGameEndVibrate);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);
    }

    /// <summary>
    /// Compares the popup's current value with startLanguageValue rather than using val;
    /// re-selecting the starting language does nothing. On confirm, the new language is stored,
    /// time scale is reset to 1 and the game restarts. On cancel, the popup is set back to the
    /// start value, so any change event this raises finds no difference.
    /// </summary>
    private void PopupListChange(string val)
    {
        if ((!string.IsNullOrEmpty(this.startLanguageValue) && (this.languagePopupList.value != this.startLanguageValue)) && !this.startLanguageValue.Equals(string.Empty))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Warning_Change_Language", null, () => {
                this.startLanguageValue = this.languagePopupList.value;
                Util.SetLanguage(Util.GetLanguageByUIString(this.languagePopupList.value));
                Time.timeScale = 1f;
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
            }, () => {
                this.languagePopupList.value = this.startLanguageValue;
            }, true);
        }
    }

    /// <summary>
    /// Exactly one of the three "GraphicGroup" toggles is turned on, the one whose name equals the
    /// level; a level outside 0–2 leaves all three off. While a base game panel is open, the
    /// buttons are locked and the selected one's background is dimmed, as in EnablePushEvent.
    /// </summary>
    private void SetGraphicLevel(int iGraphicLevel)
    {
        this.GameOptionGroup.transform.FindChild("GraphicGroup/0").GetComponent<UIToggle>().Set(((iGraphicLevel == 0) ? 1 : 0) != 0);
        this.GameOptionGroup.transform.FindChild("GraphicGroup/1").GetComponent<UIToggle>().Set(((iGraphicLevel == 1) ? 1 : 0) != 0);
        this.GameOptionGroup.transform.FindChild("GraphicGroup/2").GetComponent<UIToggle>().Set(((iGraphicLevel == 2) ? 1 : 0) != 0);
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null)
        {
            this.GameOptionGroup.transform.FindChild("GraphicGroup/0").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GraphicGroup/1").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GraphicGroup/2").collider.enabled = false;
            this.GameOptionGroup.transform.FindChild("GraphicGroup/0/Background").GetComponent<UISprite>().color = (iGraphicLevel != 0) ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f);
            this.GameOptionGroup.transform.FindChild("GraphicGroup/1/Background").GetComponent<UISprite>().color = (iGraphicLevel != 1) ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f);
            this.GameOptionGroup.transform.FindChild("GraphicGroup/2/Background").GetComponent<UISprite>().color = (iGraphicLevel != 2) ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// A hidden trigger. The 21st click pushes the count past 20, resets it and sends a dev-user
    /// check with loading type 3, and DevCallBack handles the reply.
    /// </summary>
    private void VersionGroupClick(GameObject go)
    {
        this.VersionClickCount++;
        if (this.VersionClickCount > 20)
        {
            this.VersionClickCount = 0;
            EFDevUserCheck.Req req = new EFDevUserCheck.Req();
            req.SetLoading(3);
            req.SetCallBack(new Action<string>(this.DevCallBack));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

    /// <summary>
    /// A reply flag of 1 turns on Debug.IsPrintLog; any other flag leaves it as it was.
    /// </summary>
    private void DevCallBack(string data)
    {
        if (NJson.Decode<EFDevUserCheck.Ack>(data).flag == 1)
        {
            Debug.IsPrintLog = true;
        }
    }
}
