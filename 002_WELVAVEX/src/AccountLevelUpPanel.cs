/*
 * Shows the result of an account level-up. Init plays the level-up sound, reads the server
 * acknowledgement from the relay data, lists its rewards and builds the account portrait and level
 * texts. It then writes the new level, total experience and rewards into the net data. Hide uses
 * the same acknowledgement to decide what comes next: another level-up check when its flag is 1,
 * otherwise the pending main-panel start or tutorial check.
 */
using UnityEngine;


public class AccountLevelUpPanel : BasePanel
{
	public GameObject   charRoot;
	public GameObject   accountPref;
	public UILabel      levelLabel;
	public UILabel      levelRewardLabel;
    
	public UIScrollView rewardScrollView;
	public UIGrid       rewardGrid;
	public GameObject   rewardCommon_ItemObj;
	
	public GameObject okButton;

    public GameObject effectRoot;
    public GameObject effectPref;

    // 보상
    private WELVAVEX.EFAccountLvlCheck.Ack ack;
	
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.LevelUp]);
	    // The cast yields null if relayValue is any other type, and every later use of ack would
	    // then throw, so callers must pass this acknowledgement.
	    ack = data.relayValue as WELVAVEX.EFAccountLvlCheck.Ack;
	    
	    SetRewardScrollView();
        
        GameObject acc = NGUITools.AddChild(charRoot, accountPref);
        acc.GetComponent<Common_AccountImage>().Set((int)Singleton<GameManager>.instance.NetdataManager.GetDelegatee().idx, false);
        acc.GetComponent<Common_AccountImage>().SetBgColor(Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg);

        levelLabel.text = TableManager.ParseUICode("Acc_Level_Up_3",true) + ack.level;
	    // The reward text is set only when the account level table has a row for the new level;
	    // otherwise the label keeps its earlier text.
	    if (TableManager.GetAccountLevelByLevel(ack.level) != null)
	        levelRewardLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode("Acc_Level_Up_2"), TableManager.GetAccountLevelByLevel(ack.level).Character_Level_Limit.ToString());
	    
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
	    Singleton<GameManager>.instance.NetdataManager.SetAccLevel(ack.level);
	    Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)ack.exp);
	    NGUITools.AddChild(effectRoot, effectPref);
	}
	
	
	protected virtual void SetRewardScrollView()
	{
        Util.AddChilGameReward(ack.rewards, rewardGrid.gameObject, rewardCommon_ItemObj);
		rewardGrid.Reposition();
		Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(ack.rewards);
	}


	public override void Hide ()
	{
        base.Hide();
	    // With bFlag 1, IsStateEnterCheck is left untouched, so its pending check is not consumed
	    // here.
	    if (ack.bFlag == 1)
	    {
	        Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();
	    }
	    else if (Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck == true)
	    {
	        // The flag is cleared first. The main panel's start check then runs if that panel
	        // exists; otherwise the lobby tutorial check runs when CheckMainQuest returns false.
	        Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck = false;
	        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart(false);
            }
            else if (!Singleton<GameManager>.instance.QuestManager.CheckMainQuest())
            {
                Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY);
            }
        }
    }

    public override void OnEscape ()
    {
        CloseClick();
    }
}
