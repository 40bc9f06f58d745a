namespace WELVAVEX
{
	/// <summary>
	/// A chat message pushed by the server over the web socket.
	/// </summary>
	public class EFChannelMsgRecv
	{
		public int channelType;
		public int iMsgType;
		public long msgId;
		public long uid;
		public string nick;
		public string msg;
		public Account.Delegatee delegatee = new Account.Delegatee();
	}
}
