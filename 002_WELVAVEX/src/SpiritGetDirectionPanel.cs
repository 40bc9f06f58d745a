/*
 * Plays the reveal sequence for a spirit card. Init wires the close button and passes the relayed
 * SpiritDir to StartSpiritGetDirection. That method clears any earlier card, shows only the info
 * group chosen by dirType, fills the evolution labels through SetType, starts the card root's
 * tweens and spawns a card that begins rotating. RootUpAniEnd, called later, stops the rotation,
 * slides the card left and replays the group and bottom-info tweens. updateTime is stamped at the
 * start and blocks closing for 1.5 seconds; OnEscape goes through the same check.
 */
using UnityEngine;
using System;

public class SpiritGetDirectionPanel : BasePanel
{

    /// <summary>
    /// Relay payload for Init: the spirit to show and which Type group to display. dirType starts
    /// at -1 and must be set to a Type value below TYPE_MAX before the panel opens, because it
    /// indexes groupArray.
    /// </summary>
    public class SpiritDir
    {
        public WELVAVEX.Spirit spiritInfo;
        public int dirType = -1;
    };

    /// <summary>
    /// These constants serve both as indexes into groupArray and as SetType switch cases. TYPE_MAX
    /// is the count the loops run to, so groupArray needs at least that many entries.
    /// </summary>
    public struct Type
    {
        public const int EVOLUTION = 0;
        public const int ABILITY = 1;
        public const int TYPE_MAX = 2;
    }

    public GameObject spiritCardRoot;
    public GameObject commonSpiritBigObj;
    public GameObject closeButton;

    public GameObject[] groupArray;

    // UI menu
    public UILabel evolNameLabel;
    public GameObject evolGradeGroup;
    public UILabel evolPrevDescLabel;
    public UILabel evolNextDescLabel;
    public UILabel abilityNameLabel;


    public UILabel abilityTitleLabel;
    public UILabel abilityLabel;
    public UILabel overrideLabel;

    /// <summary>
    /// Parked off-screen with its tweens disabled at start; RootUpAniEnd replays those tweens after
    /// a 1.8 second delay.
    /// </summary>
    public GameObject botInfoRoot;

    GameObject spiritBigObj;

    /// <summary>
    /// Real time at which the current direction started; CloseClick measures against it.
    /// </summary>
    float updateTime;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        UIEventListener.Get(closeButton).onClick = CloseClick;

        // relayValue is cast with as, so a payload of any other type arrives as null.
        StartSpiritGetDirection(data.relayValue as SpiritDir);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UISoundType.SPIRIT_CARD_DRAW]);
    }

    /// <summary>
    /// Removes earlier cards under spiritCardRoot so that a replay does not stack a second card on
    /// top of the first.
    /// </summary>
    void InitDirection()
    {
        Util.RemoveAllChild(spiritCardRoot);
    }

    public void StartSpiritGetDirection(SpiritDir spiritDirInfo)
    {
        InitDirection();
        // Uses real time, so the close delay is not affected by Time.timeScale.
        updateTime = Time.realtimeSinceStartup;
        for (int i = 0; i < (int)Type.TYPE_MAX; i++)
        {
            // Snaps each group back to its tween's start position and hides it, so a replayed
            // direction starts from the same layout. Only the chosen group is shown afterwards.
            groupArray[i].transform.localPosition = groupArray[i].GetComponent<TweenPosition>().from;
            groupArray[i].SetActive(false);
        }
        groupArray[spiritDirInfo.dirType].SetActive(true);
        SetType(spiritDirInfo);

        // ResetToBeginning before PlayForward restarts each tween from its first frame, even if it
        // finished during an earlier run.
        UITweener[] tweens = spiritCardRoot.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        spiritBigObj = NGUITools.AddChild(spiritCardRoot, commonSpiritBigObj);
        spiritBigObj.GetComponent<Common_SpiritBig>().SetData(spiritDirInfo.spiritInfo);
        spiritBigObj.GetComponent<Common_SpiritBig>().StartCardRotationDirection();

        botInfoRoot.transform.localPosition = Variable.GetVector3(2000f, 2000f, 0f);
        UITweener[] tweensBot = botInfoRoot.GetComponents<UITweener>();
        foreach (UITweener tween in tweensBot)
            tween.enabled = false;
    }

    void SetType(SpiritDir spiritDirInfo)
    {
        // Fetches the table rows one grade below, at, and one grade above the spirit's grade in
        // its group. The evolution case treats a null neighbour as a missing grade.
        var prevGradeInfo = TableManager.GetSpiritByGroup_Grade(spiritDirInfo.spiritInfo.group, spiritDirInfo.spiritInfo.grade - 1);
        var curGradeInfo = TableManager.GetSpiritByGroup_Grade(spiritDirInfo.spiritInfo.group, spiritDirInfo.spiritInfo.grade);
        var nextGradeInfo = TableManager.GetSpiritByGroup_Grade(spiritDirInfo.spiritInfo.group, spiritDirInfo.spiritInfo.grade + 1);
        switch (spiritDirInfo.dirType)
        {
            case (int)Type.EVOLUTION:
                evolNameLabel.text = curGradeInfo.Name;
                // All three icons are re-enabled first so that a reused panel does not keep an
                // icon hidden from a previous spirit.
                evolGradeGroup.transform.Find("Left").gameObject.SetActive(true);
                evolGradeGroup.transform.Find("Center").gameObject.SetActive(true);
                evolGradeGroup.transform.Find("Right").gameObject.SetActive(true);

                // The left and right icons hide when no lower or higher grade row exists.
                // Otherwise they show the icons for Grade - 1 and Grade + 1; for example, grade 3
                // shows icons 2, 3 and 4.
                if (null == prevGradeInfo)
                {
                    evolGradeGroup.transform.Find("Left").gameObject.SetActive(false);
                }
                else
                    Singleton<GameManager>.instance.UIManager.SetIcon(evolGradeGroup.transform.Find("Left").GetComponent<UISprite>(), Util.GetSpiritGradeIconSpriteName(curGradeInfo.Grade - 1));

                Singleton<GameManager>.instance.UIManager.SetIcon(evolGradeGroup.transform.Find("Center").GetComponent<UISprite>(), Util.GetSpiritGradeIconSpriteName(curGradeInfo.Grade));

                if (null == nextGradeInfo)
                    evolGradeGroup.transform.Find("Right").gameObject.SetActive(false);
                else
                    Singleton<GameManager>.instance.UIManager.SetIcon(evolGradeGroup.transform.Find("Right").GetComponent<UISprite>(), Util.GetSpiritGradeIconSpriteName(curGradeInfo.Grade + 1));

                // 현재 등급 옵션
                if (null != prevGradeInfo)
                {
                    // The left column lists the lower grade's main stat, sub stat and awake slot
                    // count, each tinted with NGUI colour markup and ending in an arrow. The right
                    // column below lists the same three values for the current grade, so each line
                    // pairs the lower grade with the current one.
                    evolPrevDescLabel.text = "[EDDD94]" + Util.GetSpiritDataMainString(prevGradeInfo.Main_Status, prevGradeInfo.Spirit_Group, prevGradeInfo.Grade, 1) + "  ▶[-]\n";
                    evolPrevDescLabel.text += "[EDDD94]" + Util.GetSpiritDataSubString(prevGradeInfo.Sub_Status, prevGradeInfo.Spirit_Group, prevGradeInfo.Grade) + "  ▶[-]\n";
                    evolPrevDescLabel.text += "[EDDD94]" + TableManager.ParseUICode("Spirit_UI_32") + ": " + prevGradeInfo.Awake_Slot.ToString() + "  ▶[-]";
                }

                // 다음 등급 옵션
                if (null != curGradeInfo)
                {
                    evolNextDescLabel.text = TypeConverter.GetValToTypeString(curGradeInfo.Main_Status, Util.GetSpiritDataMainResultValue(curGradeInfo.Spirit_Group, curGradeInfo.Grade, 1)) + "\n";
                    evolNextDescLabel.text += TypeConverter.GetValToTypeString(curGradeInfo.Sub_Status, Util.GetSpiritDataSubResultValue(curGradeInfo.Spirit_Group, curGradeInfo.Grade)) + "\n";
                    evolNextDescLabel.text += curGradeInfo.Awake_Slot.ToString();
                }

                // Background tint comes from GetGradeBgColor, keyed on the current grade.
                evolGradeGroup.transform.Find("CenterBg").GetComponent<UISprite>().color = GetGradeBgColor(curGradeInfo.Grade);
                break;

            case (int)Type.ABILITY:


                break;

            default:
                break;
        }

    }

    void CloseClick(GameObject go)
    {
        // 1.5초 소요 기다리기
        if (Time.realtimeSinceStartup - updateTime >= 1.5f)
        {
            // Clicks within 1.5 seconds of the start are ignored; for example, a direction started
            // at 10.0 and clicked at 11.2 does nothing. After that, if UIManager reports this
            // direction as shown, the close goes through its fade-out call instead of closing
            // directly.
            if (Singleton<GameManager>.instance.UIManager.IsShowSpiritGetDirection() == true)
            {
                Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(null, (int)UIManager.ShowSpiritGetFadeDir.FADE_OUT_COMPLETE);
                return;
            }            

            CloseClick();
        }
    }

    public void RootUpAniEnd()
    {
        // Ends the card's rotation, then tweens the card from the origin to x = -300 over 0.7
        // seconds after a 0.3 second delay. from and to are set after Begin, so they replace
        // Begin's own target.
        spiritBigObj.GetComponent<Common_SpiritBig>().EndCardRotationDirection();
        TweenPosition tweenPos = TweenPosition.Begin(spiritBigObj, 0.7f, Vector3.zero);
        tweenPos.delay = 0.3f;
        tweenPos.from = Variable.GetVector3(0, 0, 0);
        tweenPos.to = Variable.GetVector3(-300, 0f, 0f);

        // Both info groups replay their tweens with a 0.3 second delay so they move in alongside
        // the card; hidden groups still run theirs.
        for (int i = 0; i < (int)Type.TYPE_MAX; i++)
        {
            UITweener[] tweens2 = groupArray[i].GetComponents<UITweener>();
            foreach (UITweener tween in tweens2)
            {
                tween.delay = 0.3f;
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        UITweener[] tweensBot = botInfoRoot.GetComponents<UITweener>();
        foreach (UITweener tween in tweensBot)
        {
            tween.delay = 1.8f;
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        spiritCardRoot.transform.localScale = Vector3.one;

        // After 0.7 seconds a named timer adds the back effect behind the card. It checks first
        // that the card still exists, since the card may have been destroyed by then.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
        {
            if (null != spiritBigObj)
            {
                UIDirectionManager.ShowSpiritGetBackEff(spiritBigObj, 0f, 0f, 100f);
            }
        }, "SpiritGetDirecionPanel", 0.7f);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Broadcasts that the panel is gone. This runs on any destruction, not only after the
        // close button.
        EventListener.TriggerEvent("SpiritGetDirectionPanelHide");
    }

    public override void OnEscape()
    {
        base.OnEscape();
        // Escape goes through the same 1.5 second delay and fade-out path as the close button.
        CloseClick(null);
    }

    /// <summary>
    /// Maps grades 1 to 5 to background colours. Grade 1 and any other value, such as 0 or 6, get
    /// the same white.
    /// </summary>
    Color GetGradeBgColor(int Grade)
    {
        switch (Grade)
        {
            case 5:
                return Variable.GetColor(255, 167, 130);

            case 4:
                return Variable.GetColor(156, 130, 255);

            case 3:
                return Variable.GetColor(130, 218, 255);

            case 2:
                return Variable.GetColor(149, 255, 129);

            case 1:
                return Variable.GetColor(255, 255, 255);

            default:
                return Variable.GetColor(255, 255, 255);
        }
    }
}
