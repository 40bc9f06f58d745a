/*
 * Fills one row of a stage-clear team list from a server deck item: the account icon, level, star
 * grade, nickname and clan name, then a grid of character cards at 70% scale, one per team slot.
 * Set can run again on a reused row because it empties the grid before rebuilding it.
 */
using UnityEngine;

public class StageClearTeamListItem : BaseUIObject
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public LDGrade grade;
    public UILabel nickNameLabel;
    public UILabel guildNameLabel;

    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject commonCharacterPref;

    public void Set(WELVAVEX.EFStageClearDeck.Item item)
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, item.delegatee);
        accLevelLabel.text = item.level.ToString();
        grade.SetGrade(item.stars);
        nickNameLabel.text = item.nick;
        // An empty or null clan name blanks the label instead of showing the suffix on its own.
        if (string.IsNullOrEmpty(item.joinClan.name))
        {
            guildNameLabel.text = string.Empty;
        }
        else
        {
            guildNameLabel.text = item.joinClan.name + " " + TableManager.ParseUICode("Main_UI_9");
        }

        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (WELVAVEX.Account.Team.Character character in item.team.slots)
        {
            Common_Character go = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            go.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            go.SetAttribute_Name_Grade_BotInfo_Skill(character);

            UIEventListener.Get(go.gameObject).onPress = go.CharInfoOnPress;
        }

        // The scroll view and grid are reset only after every card has been added.
        scrollView.ResetPosition();
        grid.Reposition();
    }
}
