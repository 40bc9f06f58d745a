/*
 * Game mode that runs the base GameInit, then keeps the team controller cast to
 * NormalGameTeamController.
 */
using UnityEngine;

public class NormalGame : GameBase
{
    protected NormalGameTeamController normalTeamController;

    public override void GameInit()
    {
        base.GameInit();
        normalTeamController = (NormalGameTeamController)teamController;
    }
}
