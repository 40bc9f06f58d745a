/*
 * Option panel with four tabs (account, profile image, options and login server), each a
 * GameObject group, of which SelectTap shows at most one. Init opens on the account tab and mutes
 * background music while the panel is up, and Hide restores the music from the saved option.
 */
using UnityEngine;

/// <summary>
/// 옵션, 계정 정보
/// </summary>
public class OptionPanel : BasePanel 
{
    public GameObject accountButton;        // 계정 탭 버튼
    public GameObject imageButton;          // 프로필 이미지 버튼
    public GameObject optionButton;         // 옵션 탭 버튼
    public GameObject loginInfoButton;      // 로그인 서버 탭 버튼

    // 그룹 오브젝트
    public GameObject accountGroup;         // 계정 그룹
    public GameObject imageGroup;           // 프로필 이미지 그룹
    public GameObject optionGroup;          // 옵션 그룹
    public GameObject loginInfoGroup;       // 로그인 서버 그룹

    public UILabel versionLabel;

    // 초기값 입력
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        GroupInit();
        accountGroup.SetActive(true);

        // 일시정지 메뉴를 열고 옵션 버튼 클릭시 닉네임 변경이나 프로필 변경 버튼 누르지 못하게 설정
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
        {
            // While the pause panel is open, only the option tab stays clickable.
            accountButton.collider.enabled = false;
            imageButton.collider.enabled = false;
            loginInfoButton.collider.enabled = false;
        }

        versionLabel.text = TableManager.ParseUICode("AO_UI_42") + BuildVersion.GetServerVersion() + BuildVersion.GetVersion();

        Singleton<SoundManager>.instance.SetMuteBGMSound(true);
    }

    // 그룹 오브젝트 비활성화 초기화
    private void GroupInit()
    {
        accountGroup.SetActive(false);
        imageGroup.SetActive(false);
        optionGroup.SetActive(false);
        loginInfoGroup.SetActive(false);
    }

    // 탭 버튼 이벤트
    public void SelectTap(GameObject go)
    {
        // Tabs are recognised by the button's GameObject name, so a renamed button no longer opens
        // its group; an unknown name leaves every group hidden.
        GroupInit();

        switch (go.name)
        {
            case "AccountButton":
                {
                    accountGroup.SetActive(true);
                }
                break;

            case "ImageButton":
                {
                    // The group is activated before the call so AccountImageInfo's Awake has run
                    // and its lists are filled when SetAccountImageInfo uses them.
                    imageGroup.SetActive(true);
                    imageGroup.GetComponent<AccountImageInfo>().SetAccountImageInfo();
                }
                break;

            case "OptionButton":
                {
                    optionGroup.SetActive(true);
                }
                break;

            case "LoginInfoButton":
                {
                    loginInfoGroup.SetActive(true);
                }
                break;

            default: break;
        }
    }

    public bool SelectValue(bool choice)
    {
        return choice;
    }

    public void SetOption()
    {
        // Sets the tab toggle and shows the group together, so the highlighted tab matches the
        // visible group.
        optionButton.GetComponent<UIToggle>().Set(true);
        SelectTap(optionButton);
    }

    public void SetAcount()
    {
        accountButton.GetComponent<UIToggle>().Set(true);
        SelectTap(accountButton);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public override void Hide()
    {
        base.Hide();

        // Music stays muted after closing only if the saved BGM option is off.
        Singleton<SoundManager>.instance.SetMuteBGMSound(!Singleton<GameManager>.instance.OptionManager.bBGMStatus);
    }
}
