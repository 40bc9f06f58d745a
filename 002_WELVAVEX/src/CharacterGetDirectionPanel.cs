/*
 * Reveal sequence for a newly obtained or evolved character in the lobby. Init reads the first
 * character from the relay array and shows it, saves which lobby groups were visible, switches to
 * the reveal camera and hides every other active panel except indicator panels. ShowCharacter
 * spawns the 3D model and fills one of two info groups: a gain view with type, attribute, position
 * and range, or an evolution view with battle points before and after. Characters queued through
 * SetData are shown one at a time each time SelectEnter is accepted; when the queue is empty the
 * panel closes, and Hide restores the panels and lobby groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGetDirectionPanel : BasePanel
{
    /// <summary>
    /// One queued reveal: a character group, a count whose meaning depends on type, and a TYPE
    /// value.
    /// </summary>
    public class charItem
    {
        public int charGid;
        public int count;
        public int type;
    }

    /// <summary>
    /// Reveal kinds; EVOLUTION shows the evolution view and every other value shows the gain view.
    /// </summary>
    public struct TYPE
    {
        public const int GET_SOULSTONE = 1;
        public const int SUMMON = 2;
        public const int EVOLUTION = 3;
        public const int GET_GAIN_CHAR = 4;
        public const int GET_GAIN_CHAR_EX = 5;
    }
    
    public GameObject getShapeGroup;
    public GameObject starGroup;

    public UILabel nameLabel;
    public UILabel typeLabel;
    public UILabel attributeLabel;
    public UILabel positionLabel;
    public UILabel rangeTypeLabel;
    public UILabel soulStoneGetLabel;
    public UISprite typeSprite;
    public UISprite attributeSprite;
    public UISprite positionSprite;
    public UISprite rangeTypeSprite;

    public GameObject evolShapeGroup;
    public GameObject evolStarGroup;

    public UISprite evolAttSprite;
    public UILabel evolNameLabel;
    public UILabel evolBPFrontLabel;
    public UILabel evolBPNextLabel;

    public GameObject character3DRoot;
    public GameObject character3DPref;
    public GameObject characterEffect;

    public UILabel explainLabel;

    /// <summary>
    /// Characters queued by SetData, shown first-in first-out after the one given to Init.
    /// </summary>
    List<charItem> charItemList = new List<charItem>();
    GameObject character3D;

    /// <summary>
    /// Which lobby groups were visible when Init ran; Hide notifies only the ones that were true.
    /// </summary>
    private bool bRollBackMainGroup = false;
    private bool bRollBackUIGroup = false;
    private bool bRollBackLuckyUIGroup = false;

    /// <summary>
    /// Set once the model's load callback finishes; SelectEnter waits for it.
    /// </summary>
    private bool bLoadedCharacter = false;

    /// <summary>
    /// Time the current character was shown; together with pressDelayTime it blocks SelectEnter for
    /// 1.5 seconds, and the explain label is delayed by the same amount.
    /// </summary>
    private float updateTime = 0.0f;
    private float pressDelayTime = 1.5f;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        OnShowAnimationEnd += OnAnimationEnd;

        base.Init(panel, data);

        // The relay must be an object array of group index, count and type, in that order.
        object[] relayList = data.relayValue as object[];
        charItem item = new charItem();
        item.charGid = (int)relayList[0];
        item.count = (int)relayList[1];
        item.type = (int)relayList[2];
        ShowCharacter(item);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Get_Character]);

        bRollBackMainGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsMainGroup");
        bRollBackUIGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsUIGroup");
        bRollBackLuckyUIGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsLuckyShopGroup");


        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetCharGetDirectionGroup");
        // Enumerates activePanel once per entry; indicator panels keep their state, this panel
        // stays active and every other panel is deactivated.
        IEnumerator<KeyValuePair<UI_PANEL, GameObject>> iter = Singleton<GameManager>.instance.UIManager.activePanel.GetEnumerator();
        for (int i = 0; i < Singleton<GameManager>.instance.UIManager.activePanel.Count; i++)
        {
            iter.MoveNext();
            KeyValuePair<UI_PANEL, GameObject> pair = iter.Current;
            if (pair.Value.GetComponent<IndicatorPanel>() != null)
            {
                continue;
            }
            KeyValuePair<UI_PANEL, GameObject> pair2 = iter.Current;
            pair2.Value.SetActive((gameObject == iter.Current.Value));
        }

        ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionCamera).GetComponent<LobbyCameraController>().SetChangeCameraInfo(((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionCamera).GetComponent<LobbyCameraInfo>(), 0.5f, null, null);
    }

    void OnAnimationEnd()
    {
        EventListener.TriggerEvent("ShowBigCharacterPanel");
    }

    public void SetData(int charGid, int count, int type)
    {
        charItem item = new charItem();
        item.charGid = charGid;
        item.count = count;
        item.type = type;
        charItemList.Add(item);
    }

    public void ShowCharacter(charItem charitem)
    {
        explainLabel.gameObject.SetActive(false);
        // The explain label stays hidden until a timer of pressDelayTime fires; the null check
        // covers the label being gone by then.
        Singleton<GameManager>.instance.timeModulator.CreateTimer<TimerLayer>(
            (str) =>
            {
                if (explainLabel == null)
                    return;

                explainLabel.gameObject.SetActive(true);
            }, "ShowCharacterGetDirectionPanel", pressDelayTime, false, false);

        updateTime = Time.realtimeSinceStartup;

        Util.RemoveAllChild(character3DRoot, false);

        bLoadedCharacter = false;
        // bLoadedCharacter is cleared before loading so input waits for the new model's callback.
        character3D = ResourceManager.LoadPrefap(character3DPref);
        character3D.transform.parent = transform;
        character3D.transform.localScale = Vector3.one;
        character3D.GetComponent<Common_3dCharacter>().CharRoot = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.gameObject;

        RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);
        // Grade is Start_Grade by default and for GET_GAIN_CHAR_EX, the owned character's grade
        // and costume for EVOLUTION, and count itself for GET_GAIN_CHAR, so a relay of (gid, 4, 4)
        // shows grade 4.
        int grade = charList.Start_Grade;
        long costumeID = 0;
        if (charitem.type == TYPE.EVOLUTION)
        {
            grade = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid).grade;
            costumeID = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid).costume.id;
        }
        else if (charitem.type == TYPE.GET_GAIN_CHAR_EX)
        {
            grade = charList.Start_Grade;
        }
        else if (charitem.type == TYPE.GET_GAIN_CHAR)
        {
            grade = charitem.count;
        }

        character3D.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, charitem.charGid, grade, costumeID, 0, null, () =>
        {
            (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.localScale = Variable.GetVector3(0.8f, 0.8f, 0.8f);

            // Replaces the attack animation using the count of its override clips, then attaches
            // the effect and starts the focus coroutine.
            LDPawn.OverrideClipInfo info = character3D.GetComponent<Common_3dCharacter>().modelGameObject.GetComponent<LDPawn>().GetOverrideClipInfo(LDControlState.AnimationState.State_Attack);
            character3D.GetComponent<Common_3dCharacter>().modelGameObject.GetComponent<LDPawn>().ReplaceOverrideClip(LDControlState.AnimationState.State_Attack, info.ltOverrideClips.Count);

            NGUITools.AddChild(character3D.GetComponent<Common_3dCharacter>().modelGameObject, characterEffect);
            // Started by name so that Hide can stop it with StopCoroutine("SetFocusCamera").
            StartCoroutine("SetFocusCamera");
            bLoadedCharacter = true;
        });

        getShapeGroup.SetActive(false);
        evolShapeGroup.SetActive(false);
        if (charitem.type == TYPE.EVOLUTION)
        {
            SetEvolShape(charitem);
        }
        else
        {
            SetGetShape(charitem);
        }
    }

    private void SetGetShape(charItem charitem)
    {
        getShapeGroup.SetActive(true);

        // Grade follows the same rules as ShowCharacter; the EVOLUTION branch is not reached here,
        // since that type goes to SetEvolShape.
        RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);
        int grade = charList.Start_Grade;
        if (charitem.type == TYPE.EVOLUTION)
        {
            grade = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid).grade;
        }
        else if (charitem.type == TYPE.GET_GAIN_CHAR_EX)
        {
            grade = charList.Start_Grade;
        }
        else if (charitem.type == TYPE.GET_GAIN_CHAR)
        {
            grade = charitem.count;
        }

        LDCharacterProperty charProperty = new LDCharacterProperty(charitem.charGid, grade, 0);

        nameLabel.text = Util.GetCharacterName(charProperty);
        typeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charProperty.Hero);
        attributeLabel.text = Util.GetAttriduteString((ATTRIBUTE)charProperty.Attribute, false) + TableManager.ParseUICode("Hero_UI_51", true);
        positionLabel.text = Util.GetPositionString((CHARACTER_POSITION)charProperty.Position);
        rangeTypeLabel.text = TextInterpretor.LDStringParser.Format(Util.GetCharacterRangeTypeString(charProperty.TypeID));

        Singleton<GameManager>.instance.UIManager.SetIcon(typeSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charProperty.Hero));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeSprite, Util.GetAttributeIconName((ATTRIBUTE)charProperty.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(positionSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charProperty.Position));
        Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(charProperty.TypeID));

        // Soul stone text appears only for GET_SOULSTONE and GET_GAIN_CHAR_EX, filled with the
        // SoulStone_Exchange amount of the character's start grade.
        if (charitem.type == TYPE.GET_GAIN_CHAR_EX || charitem.type == TYPE.GET_SOULSTONE)
        {
            soulStoneGetLabel.GetComponent<UILabel>().text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Get_Character_UI_1", false), TableManager.GetEvolution_GradeByGrade(charProperty.Start_Grade).SoulStone_Exchange.ToString());
        }
        else
        {
            soulStoneGetLabel.GetComponent<UILabel>().text = string.Empty;
        }

        starGroup.GetComponent<GradeGroup>().Init();
        starGroup.GetComponent<GradeGroup>().SetGrade(grade);

        // Tweens are rewound before playing, so a later reveal replays them from the start.
        foreach (UITweener tweener in getShapeGroup.GetComponentsInChildren<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    private void SetEvolShape(charItem charitem)
    {
        evolShapeGroup.SetActive(true);
        
        WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid);

        RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);
        int grade = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid).grade;
        LDCharacterProperty charProperty = new LDCharacterProperty(charitem.charGid, grade, character.costume.id);
        Singleton<GameManager>.instance.UIManager.SetIcon(evolAttSprite, Util.GetAttributeIconName((ATTRIBUTE)charProperty.Attribute));

        evolNameLabel.text = Util.GetCharacterName(charProperty);

        // Battle points are computed at the current grade and at one grade lower by temporarily
        // decrementing grade on the owned character object, which is restored afterwards.
        int oriGrade = character.grade;
        LDCharacterProperty oriCharProperty = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
        LDPawnStatInfo oriStat = CharacterGenerator.GenerateStatInfo(oriCharProperty, character, 0);

        int afterBP = Util.GetCharacterStatStrength(character, oriCharProperty, oriStat, character.level);

        character.grade -= 1;
        LDCharacterProperty beforeCharProperty = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
        LDPawnStatInfo beforeStat = CharacterGenerator.GenerateStatInfo(beforeCharProperty, character, 0);

        // Level -1 is passed for the lower grade, while the current grade uses the character's
        // level.
        int beforeBP = Util.GetCharacterStatStrength(character, beforeCharProperty, beforeStat, -1);

        character.grade = oriGrade;
        // The colored text reads as current points, then the earlier value plus the gain; with
        // 1500 now and 1200 before it ends "1500 (1200+300)".
        evolBPFrontLabel.text = "[8DFF4F]" + TableManager.ParseUICode("Battle_Point_2", true) + ": " + afterBP.ToString() + "[-]" +
                                      "[A4A4A4](" + beforeBP.ToString() + "+[-]";
        evolBPNextLabel.text = "[8DFF4F]" + (afterBP - beforeBP).ToString() + ")[-]";

        evolStarGroup.GetComponent<GradeGroup>().Init();
        evolStarGroup.GetComponent<GradeGroup>().SetGrade(grade);

        foreach (UITweener tweener in evolShapeGroup.GetComponentsInChildren<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    IEnumerator SetFocusCamera()
    {
        // Waits 0.25 seconds, then targets the head locator of the first pawn under the reveal
        // position; if no pawn has one, the focus target is null.
        yield return new WaitForSeconds(0.25f);

        Transform TargetTrans = null;
        foreach (LDPawn TargetPawn in (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.GetComponentsInChildren<LDPawn>(true))
        {
            LDEFXLocator TargetSlot = TargetPawn.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Head);
            if (TargetSlot != null)
            {
                TargetTrans = TargetSlot.transform;
                break;
            }
        }

        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).SetFocusCamera(TargetTrans, null);
        // Triggers the model's click handler once the camera is focused.
        character3D.transform.GetComponent<Common_3dCharacter>().UIOnClick(character3D);
    }

    public void SelectEnter()
    {
        // Both the press delay since ShowCharacter and a finished model load are required; earlier
        // presses are ignored.
        if ((Time.realtimeSinceStartup - updateTime >= pressDelayTime) && bLoadedCharacter)
        {
            if (charItemList.Count > 0)
            {
                // The current model is destroyed, then the next queued character is shown and
                // removed from the queue.
                ResourceManager.Destroy(character3D.gameObject, 0);
                ShowCharacter(charItemList[0]);
                charItemList.RemoveAt(0);
            }
            else
            {
                CloseClick();
                // Clears the UI manager's reveal flag; AllHideGetDirection fires only when the UI
                // manager reports all reveal panels hidden.
                Singleton<GameManager>.instance.UIManager.isShowCharGetDir = false;

                if (Singleton<GameManager>.instance.UIManager.IsAllHideGetDirection())
                {
                    EventListener.TriggerEvent("AllHideGetDirection");
                }
            }
        }
    }

    public override void Hide()
    {
        base.Hide();

        // Stops the focus coroutine before character3D is destroyed below, since the coroutine
        // uses it after its wait.
        StopCoroutine("SetFocusCamera");
        Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0, 0, 0);

        ResourceManager.Destroy(character3D.gameObject, 0);
        // Clears the models parented to the lobby's reveal position.
        Util.RemoveAllChild((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.gameObject, false);

        // Reactivates every active panel, including those Init deactivated, and rewinds their
        // typewriter effects.
        IEnumerator<KeyValuePair<UI_PANEL, GameObject>> iter = Singleton<GameManager>.instance.UIManager.activePanel.GetEnumerator();
        for (int i = 0; i < Singleton<GameManager>.instance.UIManager.activePanel.Count; i++)
        {
            iter.MoveNext();
            KeyValuePair<UI_PANEL, GameObject> pair = iter.Current;
            pair.Value.SetActive(true);

            foreach (TypewriterEffect typeEffect in iter.Current.Value.GetComponentsInChildren<TypewriterEffect>(true))
            {
                typeEffect.ResetToBeginning();
            }
        }

        if (bRollBackMainGroup)
        {
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetMainGroup");
        }

        if (bRollBackUIGroup)
        {
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
        }

        if (bRollBackLuckyUIGroup)
        {
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
        }

        Common_3dCharacter.HideSkillEff();
        EventListener.TriggerEvent("HideBigCharacterPanel");
    }

    public override void OnEscape()
    {
        base.OnEscape();
        // Escape acts like pressing enter, so it is subject to the same delay and load checks.
        SelectEnter();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // On destroy, a pending spirit reveal is shown, but only while the game manager still
        // exists.
        if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.UIManager.IsShowSpiritGetDirection())
        {
            Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(null, 1);
        }
    }
}
