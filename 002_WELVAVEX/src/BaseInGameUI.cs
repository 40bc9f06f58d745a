/*
 * Drives the in-battle HUD on a BaseGamePanel. InitInGameUI must run first to store the panel and
 * reset every group. After that, battle code calls in to show boss, main and buff messages, spawn
 * floating damage popups and per-character info bars, attach skill groups and skill-use banners,
 * and update the minimap and countdown. The button handlers wired during init read and write
 * settings held by GameManager's managers and player prefs (skill direction, game speed, auto
 * skill, camera mode), and they set Time.timeScale directly, freezing it to 0 while pause or
 * confirmation popups are open. Info bars kept in PlayerInfoDistanceList are re-layered by screen
 * distance whenever SortDepthPlayerInfo runs, and RegistEventByGameUI hooks that method to the
 * global event listener.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain class, not a MonoBehaviour, so Unity calls none of its methods itself; OnDestroy and the
/// register/remove pair only run when the owner calls them.
/// </summary>
public class BaseInGameUI
{
    public BaseInGameUI()
    {
    }

    /// <summary>
    /// Set by InitInGameUI; almost every other member dereferences it, so none of them may be
    /// called before init.
    /// </summary>
    protected BaseGamePanel panel = null;
    /// <summary>
    /// Keyed by each controller's GroupIdx when attached and emptied by InitSkillGroupUI; its Count
    /// also fixes the x offset of the next attached group.
    /// </summary>
    protected Dictionary<int, SkillGroupUI> skillGroupList = new Dictionary<int, SkillGroupUI>(); //<charGroupIDX, skillGroup>
    protected int sumSkillUseDirUICount = 0;
    /// <summary>
    /// Every info bar added by AddPlayerInfoUI, kept in draw order by SortDepthPlayerInfo, which
    /// also prunes entries whose objects were destroyed.
    /// </summary>
    private List<PlayerInfoUI> PlayerInfoDistanceList = new List<PlayerInfoUI>();
    /// <summary>
    /// Running count of popups; for damage types its value mod 3 is passed as the second argument
    /// to the DamageInfoUI setters, e.g. counts 0,1,2,3 pass 0,1,2,0.
    /// </summary>
    protected int DamageShowCount = 0;
    /// <summary>
    /// Minimap step per link, chosen by SetMiniMap from the panel's gap for the link count and
    /// added to the marker's x on each MoveMiniMap.
    /// </summary>
    protected float MovePos = 0;

    /// <summary>
    /// The list is cleared and both popup roots emptied before the Init steps, so a new battle
    /// starts without leftover popups or bars; the stage label is blanked and then refilled from
    /// the last selected stage data.
    /// </summary>
    public virtual void InitInGameUI(BaseGamePanel _panel)
    {
        this.panel = _panel;

        PlayerInfoDistanceList.Clear();

        Util.RemoveAllChild(this.panel.DamageInfoRoot, false);
        Util.RemoveAllChild(this.panel.PlayerInfoRoot, false);

        // Each Init step is virtual so a subclass can show its own groups; InitSkillGroupUI also
        // empties skillGroupList.
        InitTopLeft();
        InitTopCenter();
        InitTopRightButton();
        InitMidRight();
        InitBottomLeftButton();
        InitSkillGroupUI();

        // Wired here and then hidden, so showing the button later needs no extra wiring.
        UIEventListener.Get(panel.logOutButton).onClick = SelectLogOut;
        panel.logOutButton.SetActive(false);

        panel.IntroSkillGuide.SetActive(false);

        panel.BossAppearGroup.SetActive(false);
        panel.mainMessageGroup.SetActive(false);
        panel.buffMessageGroup.SetActive(false);
        // The popup slot cycle and the minimap step restart for each battle.
        DamageShowCount = 0;
        MovePos = 0;
        panel.stageNameLabel.text = string.Empty;
        SetStageNameLabel();
    }

    protected virtual void InitTopLeft()
    {
        panel.bossInfoGroup.gameObject.SetActive(false);

        panel.TopLeftGrid.Reposition();
    }

    protected virtual void InitTopCenter()
    {
        panel.HelpMessageLabel.gameObject.SetActive(false);
        panel.HelpMessageLabel.text = string.Empty;
    }

    protected virtual void InitBottomLeftButton()
    {
        panel.DirectionButton.SetActive(true);
        // Content 1002 gates the speed button. When it is locked, the saved speed is forced back
        // to 0 and time runs at 1; otherwise timeScale follows the saved speed, with 0 picking
        // GAMEPLAY_SPEED_1 and any other value GAMEPLAY_SPEED_2.
        if (ContentOpenManager.IsUseableContennt(1002, false) == false) //<limit><!--倍속--><option>2</option>
        {
            panel.speedButton.SetActive(false);
            Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
            Time.timeScale = 1;
        }
        else
        {
            panel.speedButton.SetActive(true);
            Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
        }
        // Called after timeScale is set, so the icon and spin rate match the stored speed.
        UpdateGameSpeedButton();

        // Defaults to 1 when the pref is missing, so direction banners start ON; the same pref
        // picks the grid in AddSkillUseDirectionUI.
        int SkillDirection = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);
        if (SkillDirection == 0) { panel.DirectionOnOffLabel.text = "OFF"; }
        else { panel.DirectionOnOffLabel.text = "ON"; }

        // Hidden at init; GameStart shows it only for the two replay game keys.
        panel.replaySkipButton.SetActive(false);

        var buttonLs = UIEventListener.Get(panel.DirectionButton);
        buttonLs.onClick = SelectDirectionOnOffButton;

        buttonLs = UIEventListener.Get(panel.speedButton);
        buttonLs.onClick = SelectGameSpeedButton;

        buttonLs = UIEventListener.Get(panel.replaySkipButton);
        buttonLs.onClick = SelectSkipReplayButton;

        // Deferred layout: the grid arranges its children on its next update, after the show/hide
        // changes above.
        panel.BottomLeftGrid.repositionNow = true;
    }

    protected virtual void InitTopRightButton()
    {
        panel.viewButton.SetActive(true);
        // Content 1003 gates the auto button; SelectAutoButton checks the same id again before
        // toggling.
        panel.autoButton.SetActive(ContentOpenManager.IsUseableContennt(1003, false)); //<limit><!--자동--><option>2</option>
        panel.chatButton.SetActive(true);
        panel.pauseButton.SetActive(true);

        var buttonLs = UIEventListener.Get(panel.viewButton);
        buttonLs.onClick = SeletViewButton;

        buttonLs = UIEventListener.Get(panel.autoButton);
        buttonLs.onClick = SelectAutoButton;

        buttonLs = UIEventListener.Get(panel.chatButton);
        buttonLs.onClick = SelectChatButton;

        buttonLs = UIEventListener.Get(panel.pauseButton);
        buttonLs.onClick = SelectPauseButton;

        panel.SkipButton.SetActive(false);

        // Camera mode is stored as its enum name under CameraType, defaulting to AUTO; Enum.Parse
        // throws if the stored text matches no member.
        LDCameraController.CameraModeType type = (LDCameraController.CameraModeType)System.Enum.Parse(typeof(LDCameraController.CameraModeType), PlayerPrefs.GetString("CameraType", "AUTO"));
        SetCameraModeViewType(type);

        panel.AutoOnOffLabel.text = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive() == true ? "ON" : "OFF";

        panel.pauseButton.SetActive(true);

        panel.chatButton.SetActive(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON)); //<explain>튜토리얼 일 경우에는 활성화 되면 안됨 한 오픈에서 튜토리얼 체크를 해야 함</explain>

        panel.TopRightGrid.repositionNow = true;

        panel.TotalPointGroup.SetActive(false);
    }

    /// <summary>
    /// Called once play begins. Replay skip shows only for game keys -2 and -3, and the bottom-left
    /// grid is flagged to lay out again because that button's visibility may have changed.
    /// </summary>
    public virtual void GameStart()
    {
        panel.replaySkipButton.SetActive(Singleton<GameManager>.instance.GamedataManager.GetGameKey() == -2 || Singleton<GameManager>.instance.GamedataManager.GetGameKey() == -3); //<!--리플레이 관련 - 건너뛰기 버튼 표시 유무-->

        panel.BottomLeftGrid.repositionNow = true;
    }

    protected virtual void InitMidRight()
    {
        panel.MiniMapGroup.SetActive(false);
        panel.stepGroup.SetActive(false);
    }

    /// <summary>
    /// Null hides the boss panel; otherwise the panel is filled from the controller. TopLeftGrid is
    /// repositioned at once rather than deferred, so neighbouring widgets close up or make room
    /// immediately.
    /// </summary>
    public virtual void ShowBossInfoGroup(LDPlayerController playerController)
    {
        if (playerController == null)
        {
            panel.bossInfoGroup.gameObject.SetActive(false);
        }
        else
        {
            panel.bossInfoGroup.gameObject.SetActive(true);
            panel.bossInfoGroup.SetBossInfo(playerController);
        }

        panel.TopLeftGrid.Reposition();
    }

    /// <summary>
    /// Only activates the group when it is hidden, so repeat calls leave a running appearance
    /// untouched.
    /// </summary>
    public virtual void ShowBossAppear()
    {
        if (!panel.BossAppearGroup.activeSelf)
        {
            panel.BossAppearGroup.SetActive(true);
        }
    }

    /// <summary>
    /// Rewinds every tweener under the group, inactive ones included, and starts each one forward
    /// before deactivating the group, so the next ShowBossAppear plays them from the beginning.
    /// </summary>
    public virtual void BossAppearEnd()
    {
        UITweener[] tweenerList = panel.BossAppearGroup.GetComponentsInChildren<UITweener>(true);
        foreach (UITweener tw in tweenerList)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }
        panel.BossAppearGroup.SetActive(false);
    }

    /// <summary>
    /// Hides the main group first so the label helper's reactivation restarts the group's scale and
    /// alpha tweens. Start messages fade the help label in over 0.4 s after a 0.8 s delay; end
    /// messages stop the sand-clock spin and hide the help label. For fail and victory, only
    /// dungeon mode 1901 shows text, and other modes leave the group hidden.
    /// </summary>
    public virtual void ShowMainMessage(BaseGamePanel.MESSAGE messageType)
    {
        panel.mainMessageGroup.SetActive(false);

        switch (messageType)
        {
            case BaseGamePanel.MESSAGE.BATTLE_TEAMSTART:
                panel.HelpMessageLabel.gameObject.SetActive(true);

                panel.HelpMessageLabel.alpha = 0;
                TweenAlpha alpha1 = TweenAlpha.Begin(panel.HelpMessageLabel.gameObject, 0.4f, 1);
                alpha1.from = 0;
                alpha1.to = 1;
                alpha1.delay = 0.8f;
                // The team index is prefixed to the localized text.
                mainMessageLabelTweenResetStart(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + TableManager.ParseUICode("Hall_of_Victory_UI_02")); //<!--{0}PVP 팀 진입-->
                break;

            case BaseGamePanel.MESSAGE.BATTLE_START:
                panel.HelpMessageLabel.gameObject.SetActive(true);

                panel.HelpMessageLabel.alpha = 0;
                TweenAlpha alpha2 = TweenAlpha.Begin(panel.HelpMessageLabel.gameObject, 0.4f, 1);
                alpha2.from = 0;
                alpha2.to = 1;
                alpha2.delay = 0.8f;
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_01")); //<!--출 격-->
                break;

            case BaseGamePanel.MESSAGE.BATTLE_NEXT:
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_02")); //<!--다 음-->
                break;

            case BaseGamePanel.MESSAGE.BATTLE_FAIL:
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;
                panel.HelpMessageLabel.gameObject.SetActive(false);

                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901) //<!--PVP-->
                {
                    mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_03")); //<!--패 배-->
                }
                else
                {
                    panel.mainMessageGroup.SetActive(false);
                }
                break;

            case BaseGamePanel.MESSAGE.BATTLE_TIME_OVER:
                panel.HelpMessageLabel.gameObject.SetActive(false);
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("In_Game_UI_8")); //<!--시간초과-->
                break;

            case BaseGamePanel.MESSAGE.BATTLE_VICTORY:
                panel.HelpMessageLabel.gameObject.SetActive(false);
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;
                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901) //<!--PVP-->
                {
                    mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_05")); //<!--승 리-->
                }
                else
                {
                    panel.mainMessageGroup.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Sprite variant of the main message: clears the label text, sizes the sprite from the icon
    /// name with a 1.23 factor passed to the UI manager, then restarts the same scale and alpha
    /// tweens.
    /// </summary>
    private void mainMessageSpriteTweenResetStart(string spriteName)
    {
        if (panel.mainMessageGroup == null)
            return;

        panel.mainMessageGroup.SetActive(true);
        panel.mainMessageSprite.gameObject.SetActive(true);
        panel.mainMessageLabel.text = string.Empty;
        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(panel.mainMessageSprite, spriteName, 1.23f);

        // ResetToBeginning followed by PlayForward replays each tween from its start, even if it
        // already finished.
        panel.mainMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Text variant: hides the sprite, sets the label, and restarts the group's scale and alpha
    /// tweens.
    /// </summary>
    private void mainMessageLabelTweenResetStart(string mainString)
    {
        if (panel.mainMessageGroup == null)
            return;

        panel.mainMessageGroup.SetActive(true);
        panel.mainMessageSprite.gameObject.SetActive(false);
        panel.mainMessageLabel.text = mainString;

        panel.mainMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Deactivating first lets a new buff name replace one that is still animating; the helper then
    /// restarts the tweens from the start.
    /// </summary>
    public virtual void ShowBuffMessage(LDBuffProperty buff)
    {
        panel.buffMessageGroup.SetActive(false);

        buffMessageLabelTweenResetStart(buff.BuffName);
    }

    private void buffMessageLabelTweenResetStart(string buffString)
    {
        if (panel.buffMessageGroup == null)
            return;

        panel.buffMessageGroup.SetActive(true);
        panel.buffMessageLabel.text = buffString;

        panel.buffMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.buffMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.buffMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.buffMessageGroup.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Spawns one floating number over the pawn. Team 1 pawns get the enemy style, dragon
    /// controllers the boss style, and all others the default; the team test comes first, so a
    /// dragon on team 1 uses the enemy style. Each listed type passes DamageShowCount % 3 and then
    /// advances the counter, e.g. the fifth popup (count 4) passes 1; a type not listed gets no
    /// value set.
    /// </summary>
    public virtual void ShowDamageInfoUI(DamageInfoUI.Damage type, LDPawn ldPawn, int Value, int hitAttributeType)
    {
        GameObject prefab = null;
        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        else if (ldPawn.kLDPlayerController is LDDragonController)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        else
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));

        DamageInfoUI damageInfoUI = prefab.GetComponent<DamageInfoUI>();

        damageInfoUI.SetPlayer(ldPawn.gameObject);


        switch (type)
        {
            case DamageInfoUI.Damage.NORMAL_DAMAGE: damageInfoUI.SetDamageCount(Value, this.DamageShowCount % 3); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.NORMAL_DAMAGE_LINK_ACTION: damageInfoUI.SetDamageCount(Value, this.DamageShowCount % 3, true); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.CRITICAL_DAMAGE: damageInfoUI.SetCriticalDamageCount(Value, this.DamageShowCount % 3); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.CRITICAL_DAMAGE_LINK_ACTION: damageInfoUI.SetCriticalDamageCount(Value, this.DamageShowCount % 3, true); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE: damageInfoUI.SetSkillDamageCount(Value, this.DamageShowCount % 3); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE_MISS: damageInfoUI.SetSkillDamageCount(Value, this.DamageShowCount % 3, true); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE: damageInfoUI.SetSkillCriticalDamageCount(Value, this.DamageShowCount % 3); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE_MISS: damageInfoUI.SetSkillCriticalDamageCount(Value, this.DamageShowCount % 3, true); this.DamageShowCount++; break;
            case DamageInfoUI.Damage.DOT_DAMAGE: damageInfoUI.SetDotDamageCount(Value, this.DamageShowCount % 3); this.DamageShowCount++; break;
        }

        // A nonzero hit attribute adds the smite mark, which is also given the damage type.
        if (hitAttributeType != 0)
            damageInfoUI.SetSmite(hitAttributeType, type);
    }

    /// <summary>
    /// Uses the same prefab choice as ShowDamageInfoUI. Heal and MP popups advance DamageShowCount
    /// without using it, so they shift the slot of the next damage number; the other types do not.
    /// A NoneDamage value not handled below leaves an empty popup.
    /// </summary>
    public virtual void ShowNoneDamageInfoUI(DamageInfoUI.NoneDamage type, LDPawn ldPawn, int Value = 0, string OptionStr = "", float OptionValue = 0.0f)
    {
        GameObject prefab = null;
        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        else if (ldPawn.kLDPlayerController is LDDragonController)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        else
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));

        DamageInfoUI damageInfoUI = prefab.GetComponent<DamageInfoUI>();

        damageInfoUI.SetPlayer(ldPawn.gameObject);

        if (type == DamageInfoUI.NoneDamage.HEAL)
        {
            damageInfoUI.SetHealCount(Value);
            this.DamageShowCount++;
        }
        else if (type == DamageInfoUI.NoneDamage.MP)
        {
            // OptionStr and OptionValue are only passed on for MP.
            damageInfoUI.SetMpHealCount(Value, OptionStr, OptionValue);
            this.DamageShowCount++;
        }
        else if (type == DamageInfoUI.NoneDamage.DEFENCE)
        {
            damageInfoUI.SetDefenceCount(Value);

        }
        else if (type == DamageInfoUI.NoneDamage.DODGE)
        {
            damageInfoUI.SetDodge();

        }
        else if (type == DamageInfoUI.NoneDamage.MISS)
        {
            damageInfoUI.SetMiss();

        }
        else if (type == DamageInfoUI.NoneDamage.RESISTANCE)
        {
            damageInfoUI.SetResistance();

        }
        else if (type == DamageInfoUI.NoneDamage.IMMUNE)
        {
            damageInfoUI.SetImmune();

        }
        else if (type == DamageInfoUI.NoneDamage.FAIL)
        {
            damageInfoUI.SetFail();
        }
    }

    /// <summary>
    /// Free-text popup with the same prefab choice; it does not touch DamageShowCount.
    /// </summary>
    public virtual void ShowDamageInfoString(LDPawn ldPawn, string valueString)
    {
        GameObject prefab = null;
        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        else if (ldPawn.kLDPlayerController is LDDragonController)
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        else
            prefab = NGUITools.AddChild(this.panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));

        DamageInfoUI damageInfoUI = prefab.GetComponent<DamageInfoUI>();

        damageInfoUI.SetPlayer(ldPawn.gameObject);
        damageInfoUI.SetStringLabel(valueString);
    }

    /// <summary>
    /// Each new bar joins the distance list, and the whole list is re-sorted at once so the bar has
    /// a depth before its first frame.
    /// </summary>
    public virtual void AddPlayerInfoUI(UI_OBJECT uiObjType, LDPawn ldPawn)
    {
        GameObject prefab = NGUITools.AddChild(this.panel.PlayerInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(uiObjType));

        PlayerInfoUI playerInfoUI = prefab.GetComponent<PlayerInfoUI>();

        playerInfoUI.SetPlayer(ldPawn.gameObject);

        PlayerInfoDistanceList.Add(playerInfoUI);
        SortDepthPlayerInfo();
    }

    /// <summary>
    /// At battle end every bar is hidden. For team 1 controllers whose GroupIdx appears in
    /// levelUpCharList, ShowLevelup is also called once per matching entry, so a repeated id calls
    /// it again. Null entries and a null list are skipped.
    /// </summary>
    public void SetPlayerInfoByGameEnd(List<int> levelUpCharList)
    {
        for (int i = 0; PlayerInfoDistanceList != null && i < PlayerInfoDistanceList.Count; i++)
        {
            if (PlayerInfoDistanceList[i] == null)
                continue;

            PlayerInfoDistanceList[i].HideInfoUI();

            for (int j = 0; levelUpCharList != null && j < levelUpCharList.Count; j++)
            {
                if (PlayerInfoDistanceList[i].ldPlayerController != null && PlayerInfoDistanceList[i].ldPlayerController.GetLDPawnStat().TeamNumber == 1 && PlayerInfoDistanceList[i].ldPlayerController.GetLDPawnStat().GroupIdx == levelUpCharList[j])
                {
                    PlayerInfoDistanceList[i].ShowLevelup();
                }
            }
        }
    }

    /// <summary>
    /// Drops destroyed bars, orders the rest by ascending GetScreenDistance, then gives each bar
    /// its own UIPanel depth counting down from just below the HUD panel. With HUD depth 10, the
    /// smallest distance gets 9 and the next gets 8, so in NGUI, where higher depth draws on top,
    /// nearer-ranked bars draw above later ones.
    /// </summary>
    public void SortDepthPlayerInfo()
    {

        for (int i = 0; i < PlayerInfoDistanceList.Count; i++)
        {
            // Unity's == treats destroyed components as null; i-- rechecks the index that the
            // removal shifted a new entry into.
            if (PlayerInfoDistanceList[i] == null)
            {
                PlayerInfoDistanceList.RemoveAt(i);
                i--;
            }
        }

        PlayerInfoDistanceList.Sort(delegate(PlayerInfoUI x, PlayerInfoUI y)
        {
            // Equal distances return 0, and List.Sort is not stable, so such bars may swap order
            // between sorts.
            if (x.GetScreenDistance() < y.GetScreenDistance()) return -1;
            else if (x.GetScreenDistance() > y.GetScreenDistance()) return 1;
            return 0;
        }
        );

        for (int i = 0; i < PlayerInfoDistanceList.Count; i++)
        {
            // A UIPanel is added the first time a bar is sorted so each bar can carry its own
            // depth; later sorts reuse it.
            if (PlayerInfoDistanceList[i].depthPanel == null)
            {
                PlayerInfoDistanceList[i].depthPanel = PlayerInfoDistanceList[i].gameObject.AddComponent<UIPanel>();
            }

            UIPanel depthPanel = PlayerInfoDistanceList[i].depthPanel;
            depthPanel.depth = panel.CachedUIPanel.depth - 1 - i;
        }
    }
    /// <summary>
    /// Empties the skill root and resets the map and counter; call this before attaching groups for
    /// a new battle.
    /// </summary>
    public virtual void InitSkillGroupUI()
    {
        Util.RemoveAllChild(this.panel.SkillGroupRoot, false);

        sumSkillUseDirUICount = 0;
        skillGroupList.Clear();
    }

    /// <summary>
    /// Each group is placed 145 units right of the previous one by its index in skillGroupList (the
    /// third at x 290) and named after the root's child count, e.g. "1" for the first.
    /// Dictionary.Add throws if the same GroupIdx is attached twice without InitSkillGroupUI in
    /// between.
    /// </summary>
    public virtual void AttachSkillGroupUI(UI_OBJECT uiObjType, LDPlayerController ldPlayerController)
    {
        GameObject prefab = NGUITools.AddChild(this.panel.SkillGroupRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(uiObjType));
        prefab.name = this.panel.SkillGroupRoot.transform.childCount.ToString();
        prefab.transform.localPosition = Variable.GetVector3(skillGroupList.Count * 145, 0, 0);

        SkillGroupUI skillGroupUI = prefab.GetComponent<SkillGroupUI>();
        skillGroupUI.SetSkillGroupUI(ldPlayerController);

        skillGroupList.Add(ldPlayerController.GetLDPawnStat().GroupIdx, skillGroupUI);
        // Flags the root's UIGrid to lay its children out on its next update.
        panel.SkillGroupRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Attack banners go under SkillDirectionGrid when the direction pref is 0, or in PVP when
    /// PVP_LINKSKILL_DIRECTION_ONOFF is 0; otherwise they go under SkillDirectionGrid_Right. Buff
    /// banners always use SkillDirectionGrid.
    /// </summary>
    public virtual void AddSkillUseDirectionUI(string skillName, bool bAttackSkill, bool bComboSkill)
    {
        GameObject prefab = null;

        if (bAttackSkill)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) == 0 || (Util.IsPVPGame() == true && TableManager.GetFixCByParameter("PVP_LINKSKILL_DIRECTION_ONOFF").Value == 0)) //<!--스킬 콤비네이션 설정 1/0, PVP_LINKSKILL_DIRECTION_ONOFF로 PVP에서 콤비 네이션 설정 옵션-->
            {
                prefab = NGUITools.AddChild(panel.SkillDirectionGrid.gameObject, panel.SkillDirectionAttackItemObj);
            }
            else
            {
                prefab = NGUITools.AddChild(panel.SkillDirectionGrid_Right, panel.SkillDirectionAttackItemObj);
            }
        }
        else
        {
            prefab = NGUITools.AddChild(panel.SkillDirectionGrid.gameObject, panel.SkillDirectionBuffItemObj);
        }

        if (prefab != null)
        {
            // Open tooltips are closed whenever a banner is spawned.
            Singleton<GameManager>.instance.UIManager.HideAllToolTip();

            SkillDirectionItem skillDIrectionItem = prefab.GetComponent<SkillDirectionItem>();

            if (skillDIrectionItem != null)
            {
                prefab.GetComponent<SkillDirectionItem>().SetSkillInfo(skillName, bComboSkill);

                // Releases the first skill button under skill1Root and skill2Root of every group
                // via SkillOnPress(false). A group with an empty skill1Root is skipped entirely,
                // including its skill2Root.
                foreach (SkillGroupUI skillGroup in skillGroupList.Values)
                {
                    if (skillGroup.skill1Root.transform.childCount == 0)
                        continue;

                    GameObject objSkill1 = skillGroup.skill1Root.transform.GetChild(0).gameObject;
                    objSkill1.GetComponent<Common_SkillInGame>().SkillOnPress(objSkill1, false);

                    if (skillGroup.skill2Root.transform.childCount == 0)
                        continue;

                    GameObject objSkill2 = skillGroup.skill2Root.transform.GetChild(0).gameObject;
                    objSkill2.GetComponent<Common_SkillInGame>().SkillOnPress(objSkill2, false);
                }
            }
        }

        // Hands layout to the panel's own ChangeSkillUseDirUI, not this class's method of the same
        // name.
        this.panel.ChangeSkillUseDirUI();
    }

    /// <summary>
    /// Deferred: the grid lays out the banners on its next update.
    /// </summary>
    public virtual void ChangeSkillUseDirUI()
    {
        panel.SkillDirectionGrid.repositionNow = true;
    }

    /// <summary>
    /// Shows the group for 1 or 2 links and the third group for any other count, zero and negatives
    /// included, then snaps the marker back to x -218 while keeping y and z. E.g. LinkCount 5 uses
    /// Link3MoveGap.
    /// </summary>
    public virtual void SetMiniMap(int LinkCount)
    {
        panel.MiniMapGroup.SetActive(true);
        panel.MiniMapLink1Group.SetActive(false);
        panel.MiniMapLink2Group.SetActive(false);
        panel.MiniMapLink3Group.SetActive(false);

        switch (LinkCount)
        {
            case 1:
                panel.MiniMapLink1Group.SetActive(true);
                MovePos = panel.Link1MoveGap;
                break;
            case 2:
                panel.MiniMapLink2Group.SetActive(true);
                MovePos = panel.Link2MoveGap;
                break;
            default:
                panel.MiniMapLink3Group.SetActive(true);
                MovePos = panel.Link3MoveGap;
                break;
        }
        panel.MiniMap_MyPos.localPosition = Variable.GetVector3(-218.0f, panel.MiniMap_MyPos.localPosition.y, panel.MiniMap_MyPos.localPosition.z);
    }

    /// <summary>
    /// Tweens the marker right by MovePos over 2 s from its current x, so a call made mid-tween
    /// starts from the partly moved position; the step size comes only from the last SetMiniMap
    /// call.
    /// </summary>
    public virtual void MoveMiniMap(int MoveLink)
    {
        TweenPosition.Begin(panel.MiniMap_MyPos.gameObject, 2.0f, Variable.GetVector3(panel.MiniMap_MyPos.localPosition.x + MovePos, panel.MiniMap_MyPos.localPosition.y, panel.MiniMap_MyPos.localPosition.z));
    }

    /// <summary>
    /// Relies on the last selected stage data being set before this is called.
    /// </summary>
    public virtual void SetStageNameLabel()
    {
        panel.stageNameLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageName;
    }

    /// <summary>
    /// Left time is truncated to whole seconds and formatted as hh:mm:ss. At 10 s or less the
    /// background and sand clock show and the text turns red: 8 gives "00:00:08" in red, while 75
    /// gives "00:01:15" in white. TimeSpan.Hours wraps at 24, so whole days are not shown.
    /// </summary>
    public virtual void SetClearTime()
    {
        int clearTime = (int)Singleton<GameManager>.instance.GamedataManager.GetLeftPlayTimeSecond();

        if (clearTime <= 10)
        {
            panel.clearTimeBgSprite.gameObject.SetActive(true);
            panel.clearTimeSandClock.gameObject.SetActive(true);
            panel.clearTimeLabel.color = Color.red;
            System.TimeSpan playTimeCount = System.TimeSpan.FromSeconds(clearTime);
            panel.clearTimeLabel.text = playTimeCount.Hours.ToString("00") + ":" + playTimeCount.Minutes.ToString("00") + ":" + playTimeCount.Seconds.ToString("00");
        }
        else
        {
            panel.clearTimeBgSprite.gameObject.SetActive(false);
            panel.clearTimeSandClock.gameObject.SetActive(false);
            panel.clearTimeLabel.color = Color.white;
            System.TimeSpan playTimeCount = System.TimeSpan.FromSeconds(clearTime);
            panel.clearTimeLabel.text = playTimeCount.Hours.ToString("00") + ":" + playTimeCount.Minutes.ToString("00") + ":" + playTimeCount.Seconds.ToString("00");
        }
    }

    /// <summary>
    /// Hides or restores the info bars, the damage popups, and the four anchor groups found by name
    /// directly under the panel; a missing anchor is skipped.
    /// </summary>
    public virtual void SetDirectionUI(bool bSetActive)
    {
        panel.PlayerInfoRoot.SetActive(bSetActive);
        SetDirectionDamageUI(bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_TopLeft", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_TopRight", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_BotLeft", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_BotRight", bSetActive);
    }

    public virtual void SetDirectionDamageUI(bool bSetActive)
    {
        panel.DamageInfoRoot.SetActive(bSetActive);
    }

    /// <summary>
    /// Transform.FindChild matches a direct child's name or a slash path; nothing happens when no
    /// child matches.
    /// </summary>
    public static void FindAndChangeObjectActivationAtFirst(Transform kRoot, string strObjectName, bool bSetActive)
    {
        Transform kObject = kRoot.FindChild(strObjectName);
        if (kObject != null) kObject.gameObject.SetActive(bSetActive);
    }

    /// <summary>
    /// Toggles the pref between 1 and 0 and mirrors it on the label; a missing pref counts as 1, so
    /// the first press turns it OFF.
    /// </summary>
    public void SelectDirectionOnOffButton(GameObject go)
    {
        int SkillDirection = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);
        if (SkillDirection == 0)
        {
            panel.DirectionOnOffLabel.text = "ON";
            Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 1);
        }
        else
        {
            panel.DirectionOnOffLabel.text = "OFF";
            Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 0);
        }
    }

    /// <summary>
    /// The camera controller picks the next mode; here only the view button's icon or label is
    /// updated to match.
    /// </summary>
    public void SeletViewButton(GameObject go)
    {
        LDCameraController.CameraModeType type = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.ChangeNextCamMode();
        SetCameraModeViewType(type);
    }

    public void SeletChatButton(GameObject go)
    {
    }
    /// <summary>
    /// Re-checks content 1003, flips auto skill, sets the label from the stored value, and tells
    /// the battle to refresh its auto skills.
    /// </summary>
    protected virtual void SelectAutoButton(GameObject go)
    {
        if (ContentOpenManager.IsUseableContennt(1003, false)) //<limit><!--자동--><option>2</option>
        {
            Singleton<GameManager>.instance.GamedataManager.SetSkillAutoActive(!Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive());
            panel.AutoOnOffLabel.text = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive() == true ? "ON" : "OFF";
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.UpdateAutoSkill();
        }
    }

    protected virtual void SelectChatButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHAT_PANEL);
    }

    /// <summary>
    /// Acts only in the battle state and before the game is cleared: it stops camera shake, freezes
    /// time, and opens the pause panel with detail value 1. This method does not restore timeScale.
    /// </summary>
    public virtual void SelectPauseButton(GameObject go)
    {
        if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME) //전투씬
        {
            if ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear() == true)
                return;
        }
        else
        {
            return;
        }

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.m_CameraBase.DeActiveShake();

        float PAUSE_PANEL_DETAIL_OPEN = 1;

        Time.timeScale = 0;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new BaseUIRelayData(UI_PANEL.PAUSE_PANEL, PAUSE_PANEL_DETAIL_OPEN));
    }

    /// <summary>
    /// Freezes time while the Skip_Intro prompt is open, and both answers set time back to 1.
    /// Confirming stores "1" under ShowIntro_ plus the account uid in PlayerPrefs and requests the
    /// character list.
    /// </summary>
    public virtual void SelectSkip(GameObject go)
    {
        Time.timeScale = 0;
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skip_Intro", null, () =>
        {
            WELVAVEX.Account account = Singleton<GameManager>.instance.NetdataManager.GetAccount();
            PlayerPrefs.SetString(string.Concat("ShowIntro_", account.uid), "1");
            Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
            Time.timeScale = 1;
        }, () =>
        {
            Time.timeScale = 1;
        }, true);
    }

    /// <summary>
    /// Uses the same freeze-and-restore pattern for Login_Another. Confirming calls the Util logout
    /// on the one platform type checked and otherwise reloads the ReStart scene.
    /// </summary>
    public virtual void SelectLogOut(GameObject go)
    {
        Time.timeScale = 0;

        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", null, () =>
        {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
            {
                Util.DradevoLogout(true);
            }
            else
            {
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
            }

            Time.timeScale = 1;
        }, () =>
        {
            Time.timeScale = 1;
        }, true);
    }

    /// <summary>
    /// AUTO shows the icon, while MODE1 and MODE2 show the label with "1" or "2"; any other mode
    /// leaves the button as it was.
    /// </summary>
    public void SetCameraModeViewType(LDCameraController.CameraModeType modeType)
    {
        if (modeType == LDCameraController.CameraModeType.AUTO)
        {
            panel.viewButtonImage.SetActive(true);
            panel.viewButtonLabel.gameObject.SetActive(false);
        }
        else if (modeType == LDCameraController.CameraModeType.MODE1)
        {
            panel.viewButtonImage.SetActive(false);
            panel.viewButtonLabel.gameObject.SetActive(true);
            panel.viewButtonLabel.text = "1";
        }
        else if (modeType == LDCameraController.CameraModeType.MODE2)
        {
            panel.viewButtonImage.SetActive(false);
            panel.viewButtonLabel.gameObject.SetActive(true);
            panel.viewButtonLabel.text = "2";
        }
    }

    /// <summary>
    /// Flips speed between 0 and 1 (any nonzero value becomes 0), applies the matching table scale,
    /// and refreshes the icon.
    /// </summary>
    public void SelectGameSpeedButton(GameObject go)
    {
        Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? 1 : 0);
        Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
        UpdateGameSpeedButton();
    }

    /// <summary>
    /// Speed 0 spins the back group one turn per 3 s and speed 1 one turn per 1.5 s. The target is
    /// reset to from.z - 360 so each loop is a full turn from wherever the rotation starts. Other
    /// speed values change nothing.
    /// </summary>
    public void UpdateGameSpeedButton()
    {
        switch (Singleton<GameManager>.instance.GamedataManager.GetGameSpeed())
        {
            case 0:
                panel.normalSpeedGroup.SetActive(true);
                panel.fastSpeedGroup.SetActive(false);
                TweenRotation TR = TweenRotation.Begin(panel.speedBackGroup, 3f, Quaternion.Euler(Variable.GetVector3(0, 0, -360)));
                TR.to = Variable.GetVector3(0f, 0f, TR.from.z - 360f);
                TR.style = UITweener.Style.Loop;
                break;
            case 1:
                panel.normalSpeedGroup.SetActive(false);
                panel.fastSpeedGroup.SetActive(true);
                TweenRotation TR2 = TweenRotation.Begin(panel.speedBackGroup, 1.5f, Quaternion.Euler(Variable.GetVector3(0, 0, -360)));
                TR2.to = Variable.GetVector3(0f, 0f, TR2.from.z - 360f);
                TR2.style = UITweener.Style.Loop;
                break;
        }
    }

    /// <summary>
    /// Relies on the current app state being APP_STATE_GAME; it lifts the link, clears the game,
    /// then sets time back to 1.
    /// </summary>
    public void SelectSkipReplayButton(GameObject go)
    {
        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.LinkLift();
        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.ClearGame();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Registers SortDepthPlayerInfo as a parameterless handler. RemoveEventByGameUI unhooks it
    /// because both casts build equal delegates for the same instance and method.
    /// </summary>
    public virtual void RegistEventByGameUI()
    {
        EventListener.RegistEvent((EventListener.NoParameterFunc)SortDepthPlayerInfo);
    }

    public virtual void RemoveEventByGameUI()
    {
        EventListener.RemoveEvent((EventListener.NoParameterFunc)SortDepthPlayerInfo);
    }

    /// <summary>
    /// Empty hook that subclasses may override.
    /// </summary>
    public virtual void OnDestroy()
    {}
}
