/*
 * Shows one daily-event condition with its rewards, and lets the player jump to related content or
 * claim the reward. SetData stores the condition. Set, run on each panel refresh, maps the
 * condition's state to the in-progress, claimable or done group, dims done entries and rebuilds
 * the reward icons. Claiming sends a reward request; the reply stores the rewards and the updated
 * event, then triggers "UpdateDailyEventInfo" so the panel redraws.
 */
using UnityEngine;
using static WELVAVEX.Event;
using static WELVAVEX.EFEventList;

public class DailyEventListItem : BaseUIObject
{
    public UILabel titleLabel;
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject commonItemPrefab;

    public GameObject ingGroup;
    public UIButton quickMoveButton;

    public GameObject rewardGroup;
    public GameObject rewardButton;

    public GameObject completeGroup;

    public UISprite[] backGround = new UISprite[5];

    public WELVAVEX.Event.Item.Cond cond;

    public void SetData(WELVAVEX.Event.Item.Cond cond)
    {
        this.cond = cond;
    }

    public void Set()
    {
        // Keeps the reward scroll panel 100 depth above the daily event panel, so its icons draw
        // over that panel.
        scrollView.GetComponent<UIPanel>().depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_EVENT_PANEL).GetComponent<UIPanel>().depth + 100; 

        // State 1 is in progress, 2 claimable and 3 done. Any other value leaves all three groups
        // hidden and the background colors unchanged.
        int state = Singleton<GameManager>.instance.EventManager.GetEventCondDetailState(cond);
        ingGroup.SetActive(state == 1);
        // Conditions with DirectionType 0 get no quick-move button.
        quickMoveButton.gameObject.SetActive(!(cond.DirectionType == 0));
        rewardGroup.SetActive(state == 2);
        completeGroup.SetActive(state == 3);

        switch (state)
        {
            case 1:
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(rewardButton);
                foreach (var sprite in backGround)
                {
                    sprite.color = Variable.GetColor(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                }
                break;
            case 2:
                Singleton<GameManager>.instance.UIManager.AddNewObj(rewardButton, 0.8f, -80, 20);
                foreach (var sprite in backGround)
                {
                    sprite.color = Variable.GetColor(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                }
                break;
            case 3:
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(rewardButton);
                foreach (var sprite in backGround)
                {
                    // Done entries keep their color but drop to half alpha; states 1 and 2 restore
                    // full alpha.
                    sprite.color = Variable.GetColor(sprite.color.r, sprite.color.g, sprite.color.b, 0.5f);
                }
                break;
        }

        titleLabel.text = Singleton<GameManager>.instance.EventManager.GetRewardString(Singleton<GameManager>.instance.EventManager.GetEventItem(cond.idx), cond);

        // Reward icons are rebuilt on every Set, so repeated refreshes do not stack them.
        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (var reward in cond.rewards)
        {
            var item = NGUITools.AddChild(grid.gameObject, commonItemPrefab).GetComponent<Common_Item>();
            item.SetCurrency(reward.type, reward.count, reward.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false);
            item.itemNameGroup.SetActive(false);
            item.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            // Each reward icon follows the row: half alpha when done, full otherwise.
            if (state == 3)
                item.itemRoot.GetComponent<UIWidget>().alpha = 0.5f;
            else
                item.itemRoot.GetComponent<UIWidget>().alpha = 1f;
        }
        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectQuickMove()
    {
        Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)cond.DirectionType, cond.DirectionValue, cond.DirectionValue2);

    }

    public void SelectReward()
    {
        WELVAVEX.EFEventReward.Req req = new WELVAVEX.EFEventReward.Req();
        // The request carries the event idx looked up through EventManager, together with the
        // condition's seqNo and num.
        req.idx = (int)Singleton<GameManager>.instance.EventManager.GetEventItem(cond.idx).idx;
        req.seqNo = cond.seqNo;
        req.num = cond.num;
        req.SetCallBack(EventRewardAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void EventRewardAck(string data)
    {
        WELVAVEX.EFEventReward.Ack ack = NJson.Decode<WELVAVEX.EFEventReward.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 4, ack.item.idx);

        Singleton<GameManager>.instance.EventManager.SetEventInfo(ack.item);
        // DailyEventPanel registers its UpdateDailyEventInfo with EventListener, so this redraws
        // that panel, including this item.
        EventListener.TriggerEvent("UpdateDailyEventInfo");
    }
}
