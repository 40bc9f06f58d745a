/*
 * Fills one row of the clan ranker list: a rank badge, account icon, level and nick, score, clan
 * name and the ranked player's team as small character models. Set keeps the item so SelectVisit
 * can open that user's summary.
 */
using LightDatas;
using UnityEngine;

public class GuildDungeonRankListItem : BaseUIObject
{
	public UILabel rankFrontLabel;
	public UILabel rankBackLabel;

	public GameObject accGroup;
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel nickLabel;

	public UILabel scoreLabel;
	public UILabel guildNameLabel;

	public UIButton visitButton;
	public UIScrollView scrollView;
	public UIGrid grid;

	public GameObject commonCharacterPref;


	/// <summary>
	/// Set by Set and read by SelectVisit.
	/// </summary>
	private WELVAVEX.EFClanRankerList.Item item;

    public void Set(WELVAVEX.EFClanRankerList.Item item,int rank)
    {
        this.item = item;

        SetRankLabel(rank);

        this.accLevelLabel.text = item.level.ToString();
        this.nickLabel.text = item.nick;
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, item.delegatee);
        
		this.scoreLabel.text = item.score.ToString();
        this.guildNameLabel.text = item.joinClan.name + " " + TableManager.ParseUICode("Main_UI_9", true);
        // The visit button is disabled on the player's own row.
        this.visitButton.isEnabled = !item.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
		// Characters from an earlier Set are removed before the team is added.
		NGUITools.RemoveAllChild(grid.gameObject);
		foreach (WELVAVEX.Account.Team.Character character in item.team.slots)
		{
			Common_Character comChr = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			comChr.gameObject.transform.localScale = Variable.GetVector3(0.55f, 0.55f, 0.55f);
			comChr.SetAttribute_Grade_BotInfo(character);
			// Slots with level 0 are still shown, but get no press handler.
			if (character.level != 0)
				UIEventListener.Get(comChr.gameObject).onPress = comChr.CharInfoOnPress;
		}
		scrollView.ResetPosition();
		grid.Reposition();
    }

    private void SetRankLabel(int rank)
    {
		// Label styling is reset first so a row that is set again does not keep the previous
		// rank's gradient or width.
		this.rankFrontLabel.text = string.Empty;
		this.rankBackLabel.applyGradient = false;
		this.rankBackLabel.color = Variable.GetColor(253, 204, 137);
		this.rankBackLabel.width = 40;

        // Rank 0 shows "-"; ranks 1 to 3 get a large numeral plus a gradient ordinal; any other
        // rank, such as 7, shows "7" followed by Util.GetOrdinal(7) in a label widened to 80.
        if(rank==0)
        {
            rankBackLabel.text = "-";
        }
        else if(rank==1)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(216, 127, 38);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(216, 127, 38);
            rankFrontLabel.text="1";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else if(rank==2)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(186, 186, 186);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(186, 186, 186);
            rankFrontLabel.text="2";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else if(rank==3)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(57, 132, 255);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(57, 132, 255);
            rankFrontLabel.text="3";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else
        {
            rankBackLabel.text =  rank.ToString() + Util.GetOrdinal(rank);
			rankBackLabel.width = 80;
        }
    }

    public void SelectVisit()
    {
        Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(this.item.uid);
    }
}
