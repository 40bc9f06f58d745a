/*
 * Passes LinkStart straight to the LinkGroup base, with no intro-specific change.
 */
using UnityEngine;

public class IntroLinkGroup : LinkGroup
{
    public override void LinkStart(TeamController OtherTeamController)
    {
        base.LinkStart(OtherTeamController);
    }
}
