/*
 * Shows another player's profile from the `UserSummary` passed in the relay data: icon, name,
 * level, experience percent, and an add-friend button when that user is not already a friend. It
 * spawns one 3D model per owned character in team "1" and counts pending loads. When
 * `LoadDoneCharacter` brings the count to zero, it orders the models into the front group and adds
 * an info widget with combat power to each. `SetFocusInfo` keeps at most one focus widget, which
 * the lobby's character-list callback removes. `Hide` destroys the models and returns the lobby to
 * its UI group only when no visit, main or lucky-box panel remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisitPanel : BasePanel
{
    public UISprite accountIcon;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UIProgressBar expBar;
    public UILabel expLabel;
    public GameObject addFriendButton;

    public GameObject characterGroupFront;
    public GameObject characterGroupBack;

    public GameObject MainPlayerInfoObj;
    public GameObject MainFocusPlayerInfoObj;
    private GameObject MakedMainFocusPlayerObj;

    public GameObject common_3dCharactetObj;

    /// <summary>
    /// Static, so it is shared by every instance and read by `SelectCharacter`, `SelectAddFriend`
    /// and the combat-power lookups after `Init` sets it.
    /// </summary>
    [HideInInspector]
    public static WELVAVEX.UserSummary userSummary;


    /// <summary>
    /// Starts at the team slot count and is decremented once per slot, whether the slot spawned a
    /// model or had no owned character.
    /// </summary>
    int LoadCharacterCount = 0;         // 캐릭터 로드중 카운팅
    List<Common_3dCharacter> com3dCharList = new List<Common_3dCharacter>();    // 로드중 머리 정렬한 몸통들.

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // `relayValue` must be a `UserSummary`; the cast throws otherwise.
        userSummary = (WELVAVEX.UserSummary)data.relayValue;
        SetCharaterList();

        // Registers `OnCharacterListInit` on the lobby state, which therefore must be an
        // `APP_STATE_LOBBY` while this panel is open.
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetMainGroup");
        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).OnInitCharacterList = OnCharacterListInit;
    }

    void SetCharaterList()
    {
        // Destroys models from an earlier build before the list is rebuilt.
        for (int idx = 0; idx < com3dCharList.Count; ++idx)
        {
            if (null != com3dCharList[idx].gameObject)
            {
                Destroy(com3dCharList[idx].gameObject);
            }
        }

        com3dCharList.Clear();

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIcon,
            accountIcon.transform.parent.FindChild("IconBack").GetComponent<UISprite>(), userSummary.delegatee);
        nameLabel.text = userSummary.nick;

        levelLabel.text = userSummary.level.ToString();
        // `GetAccExpPercent` returns a percent: 42.5 gives a bar value of 0.425 and the label
        // "42.50%".
        expBar.value = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent(userSummary.level, userSummary.exp) / 100f;
        expLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent(userSummary.level, userSummary.exp).ToString("0.00") +"%";

        // 친구 추가 버튼
        addFriendButton.SetActive(!Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(userSummary.uid.ToString()));

        characterGroupFront.SetActive(true);
        characterGroupBack.SetActive(true);
        
        // 3D 캐릭터
        LoadCharacterCount = userSummary.team["1"].slots.Count;  // 열릴 수 있는 캐릭터 수를 넣음
        int CharacterPosIndex = 0;

        // `CharacterPosIndex` advances only for spawned models, so positions stay packed. Slots
        // [A, missing, B] put A at position 0 and B at position 1.
        foreach (WELVAVEX.Account.Team.Character characterInfo in userSummary.team["1"].slots)
        {
            WELVAVEX.Character charData = GetCharacter(characterInfo.charGrp);
            if (charData == null)
            {
                // A slot without an owned character still counts as loaded, so the count can reach
                // zero. If every slot is missing, the final call runs with an empty list.
                LoadDoneCharacter();
                continue;
            }

            GameObject Make3dCharObj = ResourceManager.LoadPrefap(common_3dCharactetObj);

            Make3dCharObj.transform.parent = transform;

            com3dCharList.Add(Make3dCharObj.GetComponent<Common_3dCharacter>());

            Make3dCharObj.GetComponent<Common_3dCharacter>().CharRoot = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[CharacterPosIndex].gameObject;
            Make3dCharObj.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, charData.charGrp, charData.grade, charData.costume.id, charData.level, charData.spirit, LoadDoneCharacter
                );

            CharacterPosIndex++;
        }

        // Example: with 3 slots, positions 4 and 3 have their colliders disabled, leaving only
        // occupied positions clickable.
        for (int idx = 4; idx >= userSummary.team["1"].slots.Count; --idx)      // 4는 주인공 포지션 수
        {
            (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[idx].collider.enabled = false;
        }

        // Places the spawned bodies in sorted order right away under children named "1", "2" and
        // so on. `LoadDoneCharacter` repeats this ordering once every load reports back.
        com3dCharList.Sort(new CompareOf3dChar());

        for (int i = 0; i < com3dCharList.Count; ++i)
        {
            Util.AttatchChild(com3dCharList[i].gameObject, characterGroupFront.transform.FindChild((i+1).ToString()).gameObject, Vector3.one);
        }

    }

    public void SetFocusInfo(GameObject playerObj, LDCharacterProperty charData, int Level)
    {
        if (playerObj == null)
            return;

        // Only one focus widget exists at a time; the previous one is destroyed before a new one
        // is added.
        if (MakedMainFocusPlayerObj != null)
            Destroy(MakedMainFocusPlayerObj);

        MakedMainFocusPlayerObj = NGUITools.AddChild(this.gameObject, MainFocusPlayerInfoObj);

        //charData 는 Master Character 임
        string CharName = Util.GetCharacterName(charData);

        // NetworkCharacter 를 가져와야함.
        int cp = 0;
        if (userSummary != null)
        {
            WELVAVEX.Character ownCharData = null;
            // Combat power comes from the first owned character whose `charGrp` equals the master
            // data's `Evolution_Group_Index`. With no match, or no summary, `cp` stays 0.
            foreach (WELVAVEX.Character ownChar in userSummary.characters)
            {
                if (charData.Evolution_Group_Index == ownChar.charGrp)
                {
                    ownCharData = ownChar;
                    break;
                }
            }
            if (ownCharData != null)
            {
                LDPawnStatInfo statData = CharacterGenerator.GenerateStatInfo(charData, ownCharData, 0);
                cp = Util.GetCharacterStatStrength(ownCharData, charData, statData);
            }
        }

        MakedMainFocusPlayerObj.GetComponent<MainFocusPlayerInfo>().SetInfo(playerObj, CharName, charData.Evolution_Grade, Level, cp, charData.Attribute);
    }

    void OnCharacterListInit()
    {
        if (MakedMainFocusPlayerObj != null)
            Destroy(MakedMainFocusPlayerObj);
    }

    void LoadDoneCharacter()
    {
        LoadCharacterCount--;

        // Uses `<= 0` instead of `== 0`, so the last pending load builds the widgets even if the
        // count has already gone negative.
        if (LoadCharacterCount <= 0)
        {
            com3dCharList.Sort(new CompareOf3dChar());

            for (int i = 0; i < com3dCharList.Count; ++i)
            {
                Util.AttatchChild(com3dCharList[i].gameObject, characterGroupFront.transform.FindChild((i + 1).ToString()).gameObject, Vector3.one);

                GameObject playerObj = NGUITools.AddChild(this.gameObject, MainPlayerInfoObj);

                //charData 는 Master Character 임
                string CharName = Util.GetCharacterName(com3dCharList[i].charData);

                // NetworkCharacter 를 가져와야함.
                int cp = 0;
                if (userSummary != null)
                {
                    WELVAVEX.Character ownCharData = null;
                    foreach (WELVAVEX.Character ownChar in userSummary.characters)
                    {
                        if (com3dCharList[i].charData.Evolution_Group_Index == ownChar.charGrp)
                        {
                            ownCharData = ownChar;
                            break;
                        }
                    }
                    if (ownCharData != null)
                    {
                        LDPawnStatInfo statData = CharacterGenerator.GenerateStatInfo(com3dCharList[i].charData, ownCharData, 0);
                        cp = Util.GetCharacterStatStrength(ownCharData, com3dCharList[i].charData, statData);
                    }
                }

                // The info widget is given level 0, unlike `SetFocusInfo`, which passes the
                // caller's level.
                playerObj.GetComponent<MainPlayerInfo>().SetInfo(com3dCharList[i].modelGameObject, CharName, com3dCharList[i].charData.Evolution_Grade, 0, cp);

                // Forwards drag and click on the model's parent `InputObject` to that character's
                // own handlers.
                com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnDrag = com3dCharList[i].UI3DOnDrag;
                com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnClick = com3dCharList[i].UI3DOnClick;
            }
        }
    }

    public void SelectCharacter()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_LIST_PANEL, userSummary.characters));
    }

    public void SelectAddFriend()
    {
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Add_Friend", () =>
        {
            Singleton<GameManager>.instance.UIManager.FriendAddRequest(userSummary.uid);
        });
    }

    private WELVAVEX.Character GetCharacter(int charGrp)
    {
        foreach (WELVAVEX.Character character in userSummary.characters)
        {
            if (character.charGrp == charGrp)
                return character;
        }

        return null;
    }

    public override void Hide()
    {
        base.Hide();

        for (int idx = 0; idx < com3dCharList.Count; ++idx)
        {
            if (null != com3dCharList[idx].gameObject)
            {
                Destroy(com3dCharList[idx].gameObject);
            }
        }

        com3dCharList.Clear();

        // Requires the `GameManager` to still exist and be live, because `Hide` can run during
        // teardown.
        if (Singleton<GameManager>.HasReferences() && GameManager.bLive == true &&
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) == null &&
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null &&
             Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL) == null)
        {
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
        }
    }
}
