// Stands in for the game server: the HTTP side on 127.0.0.1. POST /<MessageName> on the game and
// guest-book ports runs a message; GET <CDNRoot><path> serves Data/CDN/<path>; GET under the
// platform path answers the platform's web endpoints; a web socket upgrade opens the chat socket.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server
	{
		Settings kSettings;
		World kWorld;
		HttpListener kListener;

		public Server(Settings kSettings)
		{
			this.kSettings = kSettings;
			kWorld = new World(kSettings);
		}

		public void Start()
		{
			kListener = new HttpListener();
			kListener.Prefixes.Add("http://127.0.0.1:" + kSettings.iPort + "/");
			kListener.Prefixes.Add("http://127.0.0.1:" + kSettings.iGuestBookPort + "/");
			kListener.Start();
			Task.Run(AcceptLoop);
		}

		async Task AcceptLoop()
		{
			while (kListener.IsListening)
			{
				HttpListenerContext kContext = await kListener.GetContextAsync();
				_ = Task.Run(() => Handle(kContext));
			}
		}

		async Task Handle(HttpListenerContext kContext)
		{
			HttpListenerRequest kRequest = kContext.Request;
			string strPath = kRequest.Url.AbsolutePath;
			try
			{
				if (kRequest.IsWebSocketRequest)
				{
					await ChatSocket.Run(kContext, kWorld);
				}
				else if (kRequest.HttpMethod == "POST")
				{
					byte[] byteBody;
					using (MemoryStream kBody = new MemoryStream())
					{
						await kRequest.InputStream.CopyToAsync(kBody);
						byteBody = kBody.ToArray();
					}
					string strJson = Wire.DecodeBody(byteBody, kRequest.Headers["Content-Type"], kSettings.strEncryptionKey);
					Answer(kContext, 200, "application/json", Encoding.UTF8.GetBytes(kWorld.Dispatch(strPath.Trim('/'), strJson, null)));
				}
				else if (strPath.StartsWith(kSettings.strCDNRoot))
				{
					ServeFile(kContext, strPath.Substring(kSettings.strCDNRoot.Length));
				}
				else if (strPath.StartsWith(kSettings.strPlatformPath + "/"))
				{
					Answer(kContext, 200, "application/json", Encoding.UTF8.GetBytes(Platform(strPath.Substring(kSettings.strPlatformPath.Length))));
				}
				else
				{
					Answer(kContext, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(strPath + " failed: " + e);
				try
				{
					Answer(kContext, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
				catch (Exception)
				{
				}
			}
		}

		void ServeFile(HttpListenerContext kContext, string strRelative)
		{
			string strFile = Path.Combine(kSettings.strRoot, "Data", "CDN", Uri.UnescapeDataString(strRelative));
			byte[] byteData = null;
			if (File.Exists(strFile))
			{
				byteData = File.ReadAllBytes(strFile);
			}
			else if (strFile.EndsWith(".dat") && File.Exists(Path.ChangeExtension(strFile, ".json")))
			{
				// A .dat file ships as its plain JSON and goes out in the mode-3 layering.
				byteData = Encoding.UTF8.GetBytes(Wire.Encode(File.ReadAllText(Path.ChangeExtension(strFile, ".json")), kSettings.strEncryptionKey));
			}
			Console.WriteLine("cdn " + strRelative + (byteData == null ? " -> missing" : ""));
			if (byteData == null)
			{
				Answer(kContext, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			Answer(kContext, 200, strFile.EndsWith(".json") ? "application/json" : "application/octet-stream", byteData);
		}

		// The platform's web endpoints that the game and the platform SDK fetch.
		string Platform(string strPath)
		{
			string strSelf = "127.0.0.1:" + kSettings.iPort;
			JsonObject kAnswer;
			switch (strPath)
			{
				case "/urgent-notice/info":
					// Status "0" with error code -700 means there is no notice: LogoPanel goes on.
					kAnswer = new JsonObject { ["status"] = "0", ["error"] = new JsonObject { ["errorCode"] = "-700" } };
					break;
				case "/gbranch/branch/getzone":
					// The global server info that LogoPanel/DradevoWrapper read: platform URLs, and
					// the game server and CDN as host:port.
					string strPlatform = "http://" + strSelf + kSettings.strPlatformPath;
					kAnswer = new JsonObject
					{
						["sys"] = strPlatform,
						["bill"] = strPlatform,
						["account"] = strPlatform,
						["content"] = strPlatform,
						["push"] = strPlatform,
						["game_server"] = "http://" + strSelf,
						["game_cdn"] = strSelf,
					};
					break;
				case "/image-notice/list":
					// The notices of Data/Platform/imageNotice.json; {self} there stands for this server.
					string strNotices = Path.Combine(kSettings.strRoot, "Data", "Platform", "imageNotice.json");
					JsonArray ltNotices = File.Exists(strNotices) ? JsonNode.Parse(File.ReadAllText(strNotices).Replace("{self}", strSelf)).AsArray() : new JsonArray();
					kAnswer = new JsonObject { ["result"] = new JsonObject { ["count"] = ltNotices.Count.ToString(), ["imageNotice"] = ltNotices } };
					break;
				default:
					kAnswer = new JsonObject { ["status"] = "0" };
					break;
			}
			Console.WriteLine("platform " + strPath);
			return kAnswer.ToJsonString(Wire.kJsonOptions);
		}

		static void Answer(HttpListenerContext kContext, int iStatus, string strType, byte[] byteData)
		{
			kContext.Response.StatusCode = iStatus;
			kContext.Response.ContentType = strType;
			kContext.Response.ContentLength64 = byteData.Length;
			kContext.Response.OutputStream.Write(byteData, 0, byteData.Length);
			kContext.Response.Close();
		}
	}
}
