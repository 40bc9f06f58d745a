namespace WELVAVEX
{
	/// <summary>
	/// Web-socket frame: the message name, how json is packed (1 plain, 2 AES over base64 gzip)
	/// and the message itself as JSON text.
	/// </summary>
	public class WebSocketPacket
	{
		public string name;
		public int zip;
		public string json;
	}
}
