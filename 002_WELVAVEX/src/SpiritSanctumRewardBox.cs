/*
 * Sets up one reward box in the spirit sanctum view from an opponent entry and a position,
 * choosing an opened or closed box sprite and which highlight objects to show. SetRewardBox first
 * hides every optional object and then turns some back on, so calling it again on the same box
 * leaves no highlight from an earlier state.
 */
using UnityEngine;

#pragma warning disable
public class SpiritSanctumRewardBox : BaseUIObject
{
    public UISprite BoxIcon;
    public UISprite BoxIconBgEff;
    public GameObject GetRewardGroupTop;
    public GameObject GetRewardGroupBot;

    [HideInInspector]
    public WELVAVEX.EFSanctumList.opInfo opInfo;
    [HideInInspector]
    public int pos = 0; // [1, 2, ...]


    public void SetRewardBox(WELVAVEX.EFSanctumList.opInfo _opInfo, int _pos)
    {
        opInfo = _opInfo;
        pos = _pos;

        GetRewardGroupTop.SetActive(false);
        GetRewardGroupBot.SetActive(false);
        BoxIconBgEff.gameObject.SetActive(false);

        string BoxIconName = string.Empty;
        int myStateValue = myGM.GamedataManager.GetSanctumStageState(opInfo, pos);

        if(opInfo.reward == 1)
        {
            // 이미 보상을 받음
            BoxIconName = "spirit_box_open_01";
 
        }
        else
        {
            // 보상을 이직 받지 못함

            BoxIconName = "spirit_box_close_01";
            // Positions 3 and above use the third closed sprite; e.g. pos 2 keeps
            // spirit_box_close_01 and pos 4 gets spirit_box_close_03.
            if(pos >= 3)
            {
                BoxIconName = "spirit_box_close_03";
            }

            if(pos == 4)
            {
                BoxIconBgEff.gameObject.SetActive(true);
            }
            
            // When bit 8 of the sanctum state is set, the background effect that position 4 just
            // turned on is hidden again. A reward group is shown instead: the bottom one for
            // position 4 and the top one for any other position.
            if((myStateValue & 8) == 8)
            {
                BoxIconBgEff.gameObject.SetActive(false);

                if(pos == 4)
                {
                    GetRewardGroupBot.SetActive(true);
                }
                else
                {
                    GetRewardGroupTop.SetActive(true);
                }                
            }
        }

        myGM.UIManager.SetIcon(BoxIcon, BoxIconName);

    }

}
