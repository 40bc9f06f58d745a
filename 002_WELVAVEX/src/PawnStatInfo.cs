/// <summary>
/// Has no data or behavior, only a public parameterless constructor.
/// </summary>
public class PawnStatInfo
{
	public PawnStatInfo()
	{
	}
}
