/*
 * Gives the temple's ally team an override that does nothing when all its players have entered a
 * link.
 */
using UnityEngine;
using WELVAVEX;

public class ImmortalTempleTeamController : TeamController
{
    public override void AllPlayerEnteredLink()
    {

    }
}
