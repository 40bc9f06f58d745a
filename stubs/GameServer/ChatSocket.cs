// Stands in for the game server: the chat web socket (ws://127.0.0.1:<port>/, subprotocol
// user-event-socket). Text frames both ways are {"name":<message>,"zip":1,"json":<Ack as text>};
// each inbound packet runs as the message of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace GameServer
{
	public class ChatSocket
	{
		public const string SubProtocol = "user-event-socket";

		WebSocket kSocket;
		Channel<string> kOutbox = Channel.CreateUnbounded<string>();
		// Set by EFUserSocketLogin.
		public Session kSession;
		// Joined channel index by channel type (1 normal, 2 clan).
		public Dictionary<int, string> dicChannels = new Dictionary<int, string>();

		public static async Task Run(HttpListenerContext kContext, World kWorld)
		{
			string strAsked = kContext.Request.Headers["Sec-WebSocket-Protocol"];
			bool bSubProtocol = strAsked != null && strAsked.Contains(SubProtocol);
			HttpListenerWebSocketContext kWsContext = await kContext.AcceptWebSocketAsync(bSubProtocol ? SubProtocol : null);
			ChatSocket kChat = new ChatSocket();
			kChat.kSocket = kWsContext.WebSocket;
			lock (kWorld.kLock)
			{
				kWorld.ltSockets.Add(kChat);
			}
			Task kSender = kChat.SendLoop();
			try
			{
				string strPacket;
				while ((strPacket = await kChat.Receive()) != null)
				{
					JsonObject kPacket = JsonNode.Parse(strPacket).AsObject();
					string strName = (string)kPacket["name"];
					string strAck = kWorld.Dispatch(strName, (string)kPacket["json"], kChat);
					if (strAck != null)
					{
						kChat.Send(strName, strAck);
					}
				}
			}
			catch (WebSocketException)
			{
			}
			finally
			{
				lock (kWorld.kLock)
				{
					kWorld.ltSockets.Remove(kChat);
				}
				kChat.kOutbox.Writer.TryComplete();
			}
			await kSender;
		}

		public void Send(string strName, string strJson)
		{
			JsonObject kPacket = new JsonObject { ["name"] = strName, ["zip"] = 1, ["json"] = strJson };
			kOutbox.Writer.TryWrite(kPacket.ToJsonString(Wire.kJsonOptions));
		}

		async Task SendLoop()
		{
			try
			{
				await foreach (string strPacket in kOutbox.Reader.ReadAllAsync())
				{
					await kSocket.SendAsync(Encoding.UTF8.GetBytes(strPacket), WebSocketMessageType.Text, true, CancellationToken.None);
				}
				if (kSocket.State == WebSocketState.Open || kSocket.State == WebSocketState.CloseReceived)
				{
					await kSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
				}
			}
			catch (WebSocketException)
			{
			}
		}

		// One whole text message, or null once the client closes.
		async Task<string> Receive()
		{
			byte[] byteBuffer = new byte[8192];
			using (MemoryStream kMessage = new MemoryStream())
			{
				while (true)
				{
					WebSocketReceiveResult kResult = await kSocket.ReceiveAsync(new ArraySegment<byte>(byteBuffer), CancellationToken.None);
					if (kResult.MessageType == WebSocketMessageType.Close)
					{
						return null;
					}
					kMessage.Write(byteBuffer, 0, kResult.Count);
					if (kResult.EndOfMessage)
					{
						return Encoding.UTF8.GetString(kMessage.ToArray());
					}
				}
			}
		}
	}
}
