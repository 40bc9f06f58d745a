/*
 * Affector base giving access to its owner LDPlayerController, read through kAffectorSet's owner
 * on each access, that controller's possessed pawn, and an effect object.
 */
using UnityEngine;

public class LDAffector : Affector
{
    public GameObject kEFXObject;

    public LDAffector()
    {
    }

    public LDPawn kPawn
    {
        get
        {
            return this.kPlayerController.GetPossessePawn() as LDPawn;
        }
    }

    public LDPlayerController kPlayerController
    {
        get
        {
            return this.kAffectorSet.GetAffectorOwner().kController as LDPlayerController;
        }
    }
}
