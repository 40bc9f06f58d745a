/// <summary>
/// Replay share fields, with strings defaulting to empty and numbers to zero.
/// </summary>
public class REPLAY_SHARE_INFO
{
	public string historyKey = string.Empty;
	public string nick = string.Empty;
	public string opNick = string.Empty;
	public int dungeonType = 0;
	public long uid = 0;
}
