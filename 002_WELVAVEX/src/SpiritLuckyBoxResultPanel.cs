/*
 * Reveals the spirits from a shop purchase one card at a time. Init merges the basic and bonus
 * spirits and shuffles them. It then clears them from the ack before passing it to reward
 * bookkeeping, builds a face-down card per spirit and starts the first reveal after 0.15 s.
 * Reveals then move forward on curShowIndex, the shared cursor: high grades wait for the
 * get-direction panel's hide event, and lower grades advance on a timer. When the cursor passes
 * the end, the cards become draggable and the close button appears; closing is ignored until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TextInterpretor;

public class SpiritLuckyBoxResultPanel : BasePanel
{
    public UIGrid Grid;
    public GameObject CommonSpiritBigPref;
    public GameObject CloseButton;
    public GameObject ShowCloseButton;
    /// <summary>
    /// Purchase result taken from the relay data; its spirit lists are emptied in Init.
    /// </summary>
    WELVAVEX.EFShopBuyGoods.Ack shopBuyGoodsAck;
    /// <summary>
    /// Display order of the spirits; card i in Grid is built from entry i.
    /// </summary>
    List<WELVAVEX.Spirit> spiritInfoList = new List<WELVAVEX.Spirit>();
    /// <summary>
    /// Index of the card being revealed, advanced either by a timer or by the direction-hide event.
    /// </summary>
    int curShowIndex;
    /// <summary>
    /// Gate for CloseClick, set only once every card has been revealed.
    /// </summary>
    bool isShowAniEnd;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
       base.Init(panel, data);
       
       ShowCloseButton.SetActive(false);
       shopBuyGoodsAck = data.relayValue as WELVAVEX.EFShopBuyGoods.Ack;

       spiritInfoList.AddRange(shopBuyGoodsAck.basic.spirit.ToArray());
       spiritInfoList.AddRange(shopBuyGoodsAck.gains.spirit.ToArray());
       // The loop makes up to 10 random pairwise swaps and skips a pass when both indices match;
       // lists of 0 or 1 entries are left as they are.
       for (int i = 0; spiritInfoList.Count > 1 && i < 10; i++)
       {
           int random = UnityEngine.Random.Range(0, spiritInfoList.Count);
           int random2 = UnityEngine.Random.Range(0, spiritInfoList.Count);
           if (random == random2)
               continue;
           var spirit = spiritInfoList[random];
           spiritInfoList[random] = spiritInfoList[random2];
           spiritInfoList[random2] = spirit;
       }
       // Spirits are cleared before SetGameRewardInfo so they are not applied there; each one is
       // recorded by SetSpiritInfo during its own reveal instead.
       shopBuyGoodsAck.basic.spirit.Clear();
       shopBuyGoodsAck.gains.spirit.Clear();
       Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(shopBuyGoodsAck.basic, 0, 0, 1, shopBuyGoodsAck.idx);
       Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(shopBuyGoodsAck.gains, 0, 0, 1, shopBuyGoodsAck.idx);

       for(int i=0; i < spiritInfoList.Count; i++)
       {            
           WELVAVEX.Spirit info = spiritInfoList[i];

           Common_SpiritBig spirit = NGUITools.AddChild(Grid.gameObject, CommonSpiritBigPref).GetComponent<Common_SpiritBig>();
           spirit.transform.localScale = Vector3.one * 0.7f;
           spirit.name = i.ToString();
           spirit.SetData(info);
           // Cards start face down with the back effect; ShowFrontSpirit flips them.
           spirit.ShowFrontBack(false);
           spirit.ShowBackEff();
       }
       Grid.Reposition();
       curShowIndex = 0;
       // The first reveal runs from a 0.15 s timer, and bDestroy stops it if the panel is already
       // gone.
       Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((s) =>
       {
           if (bDestroy)
               return;
           
           ShowFrontSpirit(curShowIndex);

       }, "DelayShowFrontSpirit", 0.15f, false, false);

       UIEventListener.Get(CloseButton).onClick = (go) =>
       {
           CloseClick();
       };

       UIEventListener.Get(ShowCloseButton).onClick = (go) =>
       {
           CloseClick();
       };
    }

    public override void Start()
    {
        base.Start();

        // High-grade reveals resume through this event when the spirit get-direction panel hides;
        // it is removed in OnDestroy.
        EventListener.RegistEvent(SpiritGetDirectionPanelHide);

        // Passes false to the lucky box panel's OnReulstDirectionHideObj while results show, and
        // CloseClick later passes true.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL).GetComponent<SpiritLuckyBoxPanel>().OnReulstDirectionHideObj(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(SpiritGetDirectionPanelHide);
    }

    void SpiritGetDirectionPanelHide()
    {
        ShowFrontSpirit(++curShowIndex);
    }

    void ShowFrontSpirit(int showIndex)
    {
        // An index past the end, e.g. showIndex 5 with 5 spirits, ends the sequence, and an empty
        // list ends it at once.
        if(spiritInfoList.Count < showIndex + 1)
        {
            ShowAniEnd();
            return;
        }

        Common_SpiritBig spiritBig = Grid.GetChild(showIndex).GetComponent<Common_SpiritBig>();
        Grid.GetComponent<UICenterOnChild>().CenterOn(spiritBig.transform);
        // The flip animation length returned here sets both follow-up delays.
        float delayTime = spiritBig.ShowFrontWithAni();

        // Grades at or above the SPIRIT_GATE_GOOD_GRADE value trigger the get-direction panel 60%
        // into the flip, e.g. at 0.6 s for a 1.0 s flip; the chain then continues from the hide
        // event.
        if (spiritBig.spiritData.Grade >= (int)TableManager.GetFixCByParameter("SPIRIT_GATE_GOOD_GRADE").Value)
        {
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((s) =>
            {
                if (bDestroy)
                    return;

                Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInfoList[curShowIndex], 0, 1, TableManager.GetGoodsByIndex(shopBuyGoodsAck.idx).Category);
                Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(spiritInfoList[curShowIndex], 1);

            }, "DelayShowSpiritGetDirection",delayTime * 0.6f,false,false);
        }
        else
        {
            // Lower grades play the reward sound, record the spirit and move on 0.15 s after the
            // flip ends, e.g. at 1.15 s for a 1.0 s flip.
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((s) =>
            {
                if (bDestroy)
                    return;
                Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInfoList[curShowIndex], 0, 0, 0);
                ShowFrontSpirit(++curShowIndex);
            }, "DelayShowFrontSpirit", delayTime + 0.15f, false, false);           
        }
    }

    void ShowAniEnd()
    {
        isShowAniEnd = true;

        // The finished grid gets drag scrolling on each card, and the null check avoids adding the
        // component twice.
        for (int i = 0; i < Grid.GetChildList().Count; i++)
        {
            if (Grid.GetChildList()[i].GetComponent<UIDragScrollView>() == null)
                Grid.GetChildList()[i].gameObject.AddComponent<UIDragScrollView>();
        }
        ShowCloseButton.SetActive(true);
    }

    public override void OnEscape()
    {
        base.OnEscape();
        // Escape goes through the same gate, so the panel stays open until every card has been
        // revealed.
        CloseClick();
    }

    public override void CloseClick()
    {
        // Closing before the reveal sequence ends is ignored.
        if (isShowAniEnd)
        {
            base.CloseClick();

            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL) != null)
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL).GetComponent<SpiritLuckyBoxPanel>().OnReulstDirectionHideObj(true);
        }
    }
}
