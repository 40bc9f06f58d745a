/*
 * Counts players as they enter an intro link. The first entry shows the boss banner when there is
 * a boss and updates the camera; once every player is in, the link's team becomes OtherTeam.
 */
using UnityEngine;
using System;
using SharedData.RefData;

public class IntroGameTeamController : TeamController
{
    public override void LinkEnter(LDPlayerController EnterPlayer, LinkGroup CurLink)
    {
        EnterCount += 1;
        CurrentLinkGroup = CurLink;

        if(CurrentLinkGroup != null && EnterCount == 1)
        {
            if(CurrentLinkGroup.BossPlayerController != null)
            {
                UITransitionor.ShowBossAppear();
            }

            CurrentLinkGroup.UpdateCamera(this);
        }
        if (EnterCount >= PlayerList.Count)
        {
            OtherTeam = CurrentLinkGroup.LinkTeam;
            AllPlayerEnteredLink();
        }
    }
}
