/*
 * Shows a store-review prompt and decides when it may appear again. Accepting it follows one of
 * two paths. If no review reward is configured, it opens the review flow at once. Otherwise it
 * first claims the reward from the server. Both paths then save a "Review" client-data flag on the
 * server and close the panel. Every close, whether from Escape or from accepting, stores the next
 * prompt level and today's day of year for this account.
 */
using UnityEngine;
using WELVAVEX;

public class ReviewPopupPanel : BasePanel
{
    public override void CloseClick()
    {
        base.CloseClick();

        // Rounds the account level down to a multiple of REVIEW_REPEAT and steps one multiple up.
        // With a repeat of 10, level 23 gives 23/10 = 2, plus 1 is 3, times 10 is 30; level 30
        // gives 40.
        int nextLevel = (int)((GameManager.instance.NetdataManager.GetAccLevel() / (int)TableManager.GetFixCByParameter("REVIEW_REPEAT").Value + 1) * TableManager.GetFixCByParameter("REVIEW_REPEAT").Value);
        if(nextLevel > TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value)
        {
            nextLevel = (int)TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value;
        }

        long accountUid = GameManager.instance.NetdataManager.GetAccountUID();

        // Keys carry the account UID as a prefix, so each account on the device keeps its own
        // re-prompt schedule.
        PlayerPrefs.SetInt(accountUid + "ReviewPopupLevel", nextLevel);
        PlayerPrefs.SetInt(GameManager.instance.NetdataManager.GetAccountUID() + "ReviewPopupDayOfYear", GameManager.instance.NetdataManager.GetLocalTime().DayOfYear);

    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }

    public void SelectOK()
    {
        // A zero reward setting skips the reward request and goes straight to the review flow.
        if(TableManager.GetFixCByParameter("REVIEW_REWARD").Value == 0)
        {
            ShowReview();
            CloseClick();
        }
        else
        {
            EFReviewReward.Req req = new EFReviewReward.Req();
            req.SetCallBack(reviewCallback);
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

    private void reviewCallback(string data)
    {
        EFReviewReward.Ack ack = NJson.Decode<EFReviewReward.Ack>(data);

        // The review limit is set to 1 and the rewards are stored before the review flow starts.
        GameManager.instance.NetdataManager.SetAccLimitReview(1);
        GameManager.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

        ShowReview();
        CloseClick();
    }

    private void ShowReview()
    {
        Debug.Log("ShowReview");
        PlayerPrefs.SetInt("ShowReview", 1);

        EFClientDataSet.Req req = new EFClientDataSet.Req();
        req.SetCallBack(RecieveSetData);
        req.key = "Review";
        req.value = "1";
        GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void RecieveSetData(string data)
    {
        EFClientDataSet.Ack ack = NJson.Decode<EFClientDataSet.Ack>(data);

        foreach(string key in ack.data.Keys)
        {
            GameManager.instance.NetdataManager.SetClientData(key, ack.data[key]);
        }

        // Only PlayStore and AppStore open a page; any other market type just stores the returned
        // client data.
        if(GameManager.instance.CurMarketType == MARKET_TYPE.PlayStore)
        {
            Application.OpenURL(TableManager.ParseUICode("Review_UI_4"));
        }
        else if(GameManager.instance.CurMarketType == MARKET_TYPE.AppStore)
        {
            Application.OpenURL(TableManager.ParseUICode("Review_UI_5"));
        }
    }
}
