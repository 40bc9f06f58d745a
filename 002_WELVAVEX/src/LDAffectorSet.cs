/// <summary>
/// Base for this game's affector sets. It reaches the owning LDAffectorsController, its player
/// controller and the pawn through casts and chained lookups. After the base removal it raises the
/// controller's OnAffectorRemove callback when one is assigned.
/// </summary>
public class LDAffectorSet : AffectorSet
{
    public LDAffectorsController kAffectorController
    {
        get
        {
            return kAffectorsOwner as LDAffectorsController;
        }
    }

    public LDPlayerController kPlayerController
    {
        get
        {
            return kAffectorController.kPlayerController;
        }
    }

    public LDPawn kPawn
    {
        get
        {
            return kPlayerController.GetLDPawn();
        }
    }

    public override void RemoveAffector(Affector kAffector)
    {
        base.RemoveAffector(kAffector);

        if(kAffectorController != null && kAffectorController.OnAffectorRemove != null)
        {
            kAffectorController.OnAffectorRemove(kAffector);
        }
    }
}
