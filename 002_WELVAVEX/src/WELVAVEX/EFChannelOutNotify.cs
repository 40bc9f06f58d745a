namespace WELVAVEX
{
	/// <summary>
	/// Pushed when the player was taken out of a channel.
	/// </summary>
	public class EFChannelOutNotify
	{
		public int channelType;
	}
}
