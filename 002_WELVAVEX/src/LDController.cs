/// <summary>
/// Moves a character through control states. OnInitStates registers the idle, run, attack and
/// damage states, OnInitDefaultState starts in idle, and ConvStateToString turns a state enum into
/// the name that SetControlState takes.
/// </summary>
public class LDController : Controller
{
    public LDController() : base()
    {
    }

    public override void OnInitStates()
    {
        this.RegisterControlState<LDControlState_Idle>();
        this.RegisterControlState<LDControlState_Run>();
        this.RegisterControlState<LDControlState_Attack>();
        this.RegisterControlState<LDControlState_Damage>();
    }

    public override void OnInitDefaultState()
    {
        SetControlState(EnumUtility.GetEnumNameByType<LDStateCollection>(LDStateCollection.LDControlState_Idle), true);
    }

    public static string ConvStateToString(LDStateCollection enControlState)
    {
        return EnumUtility.GetEnumNameByType<LDStateCollection>(enControlState);
    }
}
