/*
 * Shows a defence team as a row of scaled character icons with a battle point label. The team can
 * come from an account team, whose strength is computed, or from a game start request team, whose
 * battle point is passed in. Each Set clears the grid, adds one icon per slot, then resets the
 * scroll view and asks the grid to reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPVPDefTeam : MonoBehaviour {

    public UILabel BPLabel;
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject commonCharObj;

    public void SetEmpty()
    {
        NGUITools.RemoveAllChild(grid.gameObject);
        BPLabel.text = string.Empty;
    }

    public void Set(WELVAVEX.Account.Team teamInfo)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        List<WELVAVEX.Character> teamList = new List<WELVAVEX.Character>();

        foreach (WELVAVEX.Account.Team.Slot teamSlot in teamInfo.slots)
        {
            // Each slot's character is looked up by group and also collected, so the label's total
            // covers the same characters that are shown.
            WELVAVEX.Character slotCharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(teamSlot.charGrp);
            teamList.Add(slotCharInfo);
            Common_Character character = NGUITools.AddChild(grid.gameObject, commonCharObj).GetComponent<Common_Character>();
            character.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);

            character.SetAttribute_Grade_BotInfo(slotCharInfo);
            UIEventListener.Get(character.gameObject).onPress = character.CharInfoOnPress;
        }

		BPLabel.text = TableManager.ParseUICode("Battle_Point_2") + " " + Util.GetTeamStrength(teamList);

        // The view is reset after the children are added so it starts at the new content; the grid
        // lays them out on its next update.
        scrollView.ResetPosition();
        grid.repositionNow = true;   
    }

	public void Set(WELVAVEX.GameStart.Req.Team teamInfo, int battlePoint)
	{
	
		NGUITools.RemoveAllChild(grid.gameObject);

		for(int i = 0 ; i < teamInfo.slots.Count; i ++)
		{
			// Grade and costume are used here only to build the property that supplies the
			// evolution group index for the lookup. The icon is filled from the character that
			// lookup returns, not from the slot's grade or costume.
			LDCharacterProperty charProperty = new LDCharacterProperty(teamInfo.slots[i].charGrp, teamInfo.slots[i].grade, teamInfo.slots[i].costume.id);

			WELVAVEX.Character slotCharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProperty.Evolution_Group_Index);
			Common_Character character = NGUITools.AddChild(grid.gameObject, commonCharObj).GetComponent<Common_Character>();
			character.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);
			
			character.SetAttribute_Grade_BotInfo(slotCharInfo);
			UIEventListener.Get(character.gameObject).onPress = character.CharInfoOnPress;
		}
		BPLabel.text = TableManager.ParseUICode("Battle_Point_2") + " " +battlePoint;

		scrollView.ResetPosition();
		grid.repositionNow = true;
	}
}
