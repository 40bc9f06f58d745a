/// <summary>
/// Empty base class; receivers store its instances per key and ReplayEvent derives from it.
/// </summary>
public class SequentialEvent
{
	public SequentialEvent()
	{ }
}
