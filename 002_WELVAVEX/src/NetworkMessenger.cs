/*
 * Runs two queue-driven channels as coroutines on the GameManager singleton. The first sends HTTP
 * POSTs one at a time, retries each on failure and raises a disconnect state. The second is a
 * WebSocket link with a send queue, a locked receive queue filled by socket events, and reconnects
 * held back for 5 seconds. Server addresses are static: they load from a Resources JSON and
 * SetServerPath can overwrite them per server type. Init starts both loops and Clear stops them.
 * Callers must report each finished HTTP message through MessageProcessSuccess before the next one
 * is sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NetworkMessenger
{
	/// <summary>
	/// Non-generic queues hold boxed messages, so every dequeue casts back with as and skips
	/// anything of another type.
	/// </summary>
	public Queue queueMessages = new Queue ();

	public Queue webSendMessages = new Queue ();
	/// <summary>
	/// Filled by websocket_MessageReceived, which may run off the main thread, so enqueue, dequeue
	/// and clear all lock on this queue.
	/// </summary>
	public Queue webRecvMessages = new Queue ();
	private WebSocket4Net.WebSocket socket;
	/// <summary>
	/// Cached DNS result, reset to null only when a lookup yields no addresses, so one successful
	/// lookup serves every later reconnect.
	/// </summary>
	private System.Net.IPHostEntry kLatestHost;

	public static string DradevoClientSecretKey = "<CLIENT_SECRET_KEY>";
	public static int DradevoGameCode = 128;

	//Addresses shipped with the game (Resources/NetworkSettings.json)
	public static Dictionary<string, string> Settings = NJson.Decode<Dictionary<string, string>>(Resources.Load<TextAsset>("NetworkSettings").text);
	//Debug
	public static string IPAddress = Settings["IPAddress"];
	/// <summary>
	/// Like the fields around it, read from Settings when the class is first used; static
	/// initializers run in textual order, so Settings is decoded first, and a missing key makes the
	/// indexer throw during type initialization.
	/// </summary>
	public static string Port = Settings["Port"];
	//Websocket
	public static string WebsocketAddress = Settings["WebsocketAddress"];
	public static string WebsocketPort = Settings["WebsocketPort"];
	//CDN
	public static string CDNAddress = Settings["CDNAddress"];
	public static string CDNPort = Settings["CDNPort"];
	public static string CDNServType = Settings["CDNServType"];
	public static string CDNRoot = Settings["CDNRoot"];
	//GuestBook
	public static string GuestBookAddress = Settings["GuestBookAddress"];
	public static string GuestBookPort = Settings["GuestBookPort"];

	/// <summary>
	/// All five platform fields take the same PlatformURL entry.
	/// </summary>
	public static string WelmezaSys = Settings["PlatformURL"];
	public static string WelmezaBill = Settings["PlatformURL"];
	public static string WelmezaAccount = Settings["PlatformURL"];
	public static string WelmezaContent = Settings["PlatformURL"];
	public static string WelmezaPush = Settings["PlatformURL"];

	/// <summary>
	/// Set once the login message has been sent on the current socket, and cleared whenever a new
	/// socket is built.
	/// </summary>
	bool bSendLogin = false;
	/// <summary>
	/// True from the moment a socket is created until it closes or is judged stale.
	/// </summary>
	bool bRequestedAccept = false;
	/// <summary>
	/// A reconnect is pending; TryConnectToWebSocket honours it only 5 s after LastConnectTime.
	/// </summary>
	bool bRetryConnection = false;

	/// <summary>
	/// Invoked from the WebSocket coroutine on the main thread, with at most one message per tick.
	/// </summary>
	public System.Action<string> OnWebRecvData;//웹소켓에서 받아온 Data를 처리. (String)
	public System.Action OnWebClosed;
	public delegate object _GetWebLoginMessage();
	public delegate bool _IsWebConnectRetry();
	public delegate bool _IsWebLogin();

	public _IsWebLogin IsWebLogin;
	/// <summary>
	/// Gate for every WebSocket step: when it is null or returns false, no connection is checked or
	/// attempted.
	/// </summary>
	public _IsWebConnectRetry IsWebConnectRetry;
	public _GetWebLoginMessage GetWebLoginMessage;

	//NetworkMessenger Destroy
	bool bDestroyed = false;

	//처음접속 이후 네트워크 연결언제까지 실패했는지.
	bool bWasDisconnected = false;
	
	//현재 Message Retry 횟수
	int iNetworkMessgeRetryCount = 0;
	//네트워크 Message Retry 허용횟수
	int iNetworkMessgeLimitRetryCount = 3;
	
	//Message 성공이후 진행되는것들.
	public void MessageProcessSuccess(long UniqueID)
	{
		//성공수신했으면 소멸
		if (SendedMessageDic.ContainsKey(UniqueID))
		{
			// Removing the ID ends the wait in TraceQueue_GameServer so the next queued message
			// can go; an unknown ID is ignored.
			SendedMessageDic.Remove(UniqueID);
		}
	}
	
	//SendMessage The Async (To Server)
	
	public void Send(long UniqueID, string strURL, byte[] SendDatas, System.Action<string> callback, NetworkMessage.ReceiveDelegate EndFunc = null, bool bEncrypt = false)
	{
		// Only enqueues; nothing is sent until Init has started TraceQueue_GameServer, which then
		// sends messages strictly in FIFO order.
		queueMessages.Enqueue(new NetworkMessage(UniqueID, strURL, SendDatas, callback, EndFunc, bEncrypt));
	}

	//SendMessage The Async (To WebServer)
	public void SendWeb(string SendDatas)
	{
		// Besides queuing, a non-empty send queue is what makes TryConnectToWebSocket open the
		// first connection.
		webSendMessages.Enqueue(new NetworkWebSendMessage(SendDatas));
	}
	
	//보낸 로그
	public List<string> NetworkSendLogs = new List<string>();
	/// <summary>
	/// NetworkSendLogs keeps only the newest entries; older ones are trimmed from the front after
	/// each add.
	/// </summary>
	public int MaxNetworkSendLogsCount = 15;
	
	/// <summary>
	/// The four headers differ only in their mode and client values, chosen by market type and by
	/// the message's bEncrypt flag.
	/// </summary>
	Dictionary<string, string> WWWAOSHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=1;client=1;application/x-www-form-urlencoded;charset=utf8" }
	};
	
	Dictionary<string, string> WWWAOSEncryptHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=3;client=1;application/x-www-form-urlencoded;charset=utf8" }
	};
	
	Dictionary<string, string> WWWIOSHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=1;client=2;application/x-www-form-urlencoded;charset=utf8" }
	};
	
	Dictionary<string, string> WWWIOSEncryptHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=3;client=2;application/x-www-form-urlencoded;charset=utf8" }
	};
	
	/// <summary>
	/// Polls one WWW request each frame against a 15 s real-time timeout. On the first failure it
	/// bumps the shared retry counter, and below the limit it waits 2 s and hands the same message
	/// to a fresh coroutine. Because the counter is reset per message, the count runs 1, 2, 3
	/// across attempts, and the third failure sets bWasDisconnected. Success runs EndFunc or the
	/// callback, but the message stays in SendedMessageDic until MessageProcessSuccess removes it.
	/// </summary>
	private IEnumerator SendMessage_ToGameServer(NetworkMessage networkMessage)
	{
		//Request Timed Out (throw time)
		bool bWasTimeout = false;
		float fDiconnectionTime = 15f;

		float fStartSendTime = Time.realtimeSinceStartup;
		Debug.Log("SendMessage_ToGameServer Do");

		float fWWWWaitTime = Time.realtimeSinceStartup;
		Dictionary<string, string> UsingHeader = null;

		// For any other market type UsingHeader stays null.
		if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
		{
			UsingHeader = networkMessage.bEncrypt == false ? WWWAOSHeader : WWWAOSEncryptHeader;
		}
		else if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.AppStore)
		{		
			UsingHeader = networkMessage.bEncrypt == false ? WWWIOSHeader : WWWIOSEncryptHeader;
		}
		// Supplying post data makes WWW issue a POST.
		WWW www = new WWW(networkMessage.strURL, networkMessage.SendDatas, UsingHeader);
		// Ensures this coroutine schedules at most one retry and, once it has handed off, never
		// runs the success callbacks.
		bool bReSend = false;
		
		while (!www.isDone)
		{
			// Timeout is measured from request creation with realtimeSinceStartup, so time scale
			// and pauses do not stretch it.
			bWasTimeout = ((fWWWWaitTime + fDiconnectionTime) <= Time.realtimeSinceStartup);
			if (www == null || (www != null && www.error != null) || bWasTimeout)
			{
				if(bReSend == false)
				{
					bReSend = true;
					iNetworkMessgeRetryCount++;
					if (iNetworkMessgeRetryCount >= iNetworkMessgeLimitRetryCount)
					{
						bWasDisconnected = true;
					}
					else
					{
						float fStartTime = Time.realtimeSinceStartup;
						while (Time.realtimeSinceStartup - fStartTime < 2f)
						{
							yield return null;
						}

						Singleton<GameManager>.instance.StartCoroutine(SendMessage_ToGameServer(networkMessage));
					}

					// An error stops polling at once; a timeout does not break, so this coroutine
					// keeps waiting on the old request even though a retry may already be running.
					if(bWasTimeout == false)
						break;
				}
			}

			yield return null;
		}

		if(bWasDisconnected == false)
		{
			// Catches an error first visible once isDone is true; it counts as a failure, and a
			// retry is scheduled only if none was scheduled yet.
			if (www == null || (www != null && www.error != null))
			{
				iNetworkMessgeRetryCount++;
				if (iNetworkMessgeRetryCount >= iNetworkMessgeLimitRetryCount)
				{
					bWasDisconnected = true;
				}
				else
				{
					if(bReSend == false)
					{
						bReSend = true;
						float fStartTime = Time.realtimeSinceStartup;
						while (Time.realtimeSinceStartup - fStartTime < 2f)
						{
							yield return null;
						}

						Singleton<GameManager>.instance.StartCoroutine(SendMessage_ToGameServer(networkMessage));
					}
				}
			}
		}

		// Callbacks run only when this attempt itself succeeded and no disconnect or handed-off
		// retry exists.
		if (bWasDisconnected == false && bReSend == false && www != null && www.error == null)
		{
			// The log entry strips the server prefix; a URL ending in /login that took 0.42 s is
			// logged as "login SendTime : 0.42".
			NetworkSendLogs.Add( networkMessage.strURL.Replace("http://" + IPAddress + ":" + Port + "/", string.Empty) + " SendTime : " + (Time.realtimeSinceStartup - fStartSendTime));
			if(NetworkSendLogs.Count > MaxNetworkSendLogsCount)
			{
				// Keeps the newest MaxNetworkSendLogsCount entries; with 17 entries and a maximum
				// of 15, the first two are removed.
				NetworkSendLogs.RemoveRange(0, NetworkSendLogs.Count - MaxNetworkSendLogsCount);
			}

			if (Debug.isDebugBuild)
			{
				foreach (string Key in www.responseHeaders.Keys)
				{
					Debug.Log(Key + " : " + www.responseHeaders[Key]);
				}
			}
	
			// EndFunc receives the headers, the body and the callback, so it decides whether the
			// callback runs; the callback is called directly only when no EndFunc exists.
			if (networkMessage.EndFunc != null)
			{
				networkMessage.EndFunc(www.responseHeaders, www.text, networkMessage.callback);
			}
			else if (networkMessage.callback != null)
			{
				networkMessage.callback(www.text);
			}
		}
		else
		{
			NetworkSendLogs.Add( networkMessage.strURL.Replace("http://" + IPAddress + ":" + Port + "/", string.Empty) + " SendTime : " + (Time.realtimeSinceStartup - fStartSendTime) + " error : " + www.error);
			if(NetworkSendLogs.Count > MaxNetworkSendLogsCount)
			{
				NetworkSendLogs.RemoveRange(0, NetworkSendLogs.Count - MaxNetworkSendLogsCount);
			}

			Debug.Log("bWasDisconnected : " + bWasDisconnected);
		}

		Debug.Log("SendMessage_ToGameServer End");
	}

	/// <summary>
	/// In-flight messages keyed by UniqueID; Add throws if an ID is still pending, so IDs must be
	/// unique among unfinished sends.
	/// </summary>
	private Dictionary<long, NetworkMessage> SendedMessageDic = new Dictionary<long, NetworkMessage>();

	/// <summary>
	/// Stored in DateTime ticks (100 ns each); elsewhere dividing the difference by 10000 gives
	/// milliseconds, which are compared with 5000, that is 5 s.
	/// </summary>
	private long LastConnectTime = 0;

	private string WebIPAdress = string.Empty;

	/// <summary>
	/// Handles are kept so Clear can stop both loops.
	/// </summary>
	private Coroutine kGameServerRoutine = null;
	private Coroutine kWebSockServerRoutine = null;
	
	// Use this for initialization
	public void Init()
	{
		// Resetting these flags lets a messenger that has been through Clear be started again.
		bDestroyed = false;
		bWasDisconnected = false;

		LastConnectTime = System.DateTime.Now.Ticks;

		// Overwrites the JSON addresses for the current server type before either loop reads them.
		SetServerPath(Singleton<GameManager>.instance.CurServerType);
		kGameServerRoutine = Singleton<GameManager>.instance.StartCoroutine (TraceQueue_GameServer ());//게임서버 Connection전담.
		kWebSockServerRoutine = Singleton<GameManager>.instance.StartCoroutine (TraceQueue_WebSockServer ());//게임서버 Connection전담. (Websocket)
	}

	/// <summary>
	/// Each listed case overwrites the address, port and CDN fields; PRIVITIA_QA_SCRIPT_SERVER and
	/// any unlisted type keep the values loaded from Settings.
	/// </summary>
	public static void SetServerPath(SERVER_TYPE CurServer)
	{
		switch(CurServer)
		{
		case SERVER_TYPE.PRIVITIA_DEV_SERVER:
			IPAddress = "dev.game-server.example";
			Port = "8030";
			WebsocketAddress = "dev.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "dev.game-server.example";
			CDNPort = "8030";
			CDNRoot = "/cdn/PriviTia/EldrianLegacy/";
			CDNServType = "Dev";
			GuestBookAddress = "dev.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.PRIVITIA_LIVECLONE_SERVER:
			IPAddress = "clone.game-server.example";
			Port = "8030";
			WebsocketAddress = "clone.game-server.example";
			WebsocketPort = "8030";
			GuestBookAddress = "clone.game-server.example";
			GuestBookPort = "8032";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "LiveClone";
			break;
		case SERVER_TYPE.PRIVITIA_LIVECLONE2_SERVER:
			IPAddress = "clone2.game-server.example";
			Port = "8030";
			WebsocketAddress = "clone2.game-server.example";
			WebsocketPort = "8030";
			GuestBookAddress = "clone2.game-server.example";
			GuestBookPort = "8032";
			CDNAddress = "dev.game-server.example";
			CDNPort = "8030";
			CDNRoot = "/cdn/PriviTia/EldrianLegacy/";
			CDNServType = "Clone2";
			break;
		case SERVER_TYPE.PRIVITIA_QA_SCRIPT_SERVER:
			break;
		case SERVER_TYPE.WELMEZA_QA_SERVER:
			IPAddress = "qa.game-server.example";
			Port = "8030";
			WebsocketAddress = "qa.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "QA";
			GuestBookAddress = "qa.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.WELMEZA_REV_SERVER:
			IPAddress = "review.game-server.example";
			Port = "8030";
			WebsocketAddress = "review.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "Review";
			GuestBookAddress = "review.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.WELMEZA_LIVE_SERVER:
			IPAddress = "live.game-server.example";
			Port = "8030";
			WebsocketAddress = "live.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "Live";
			GuestBookAddress = "live.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER:
			IPAddress = "qa.game-server.example";
			Port = "8030";
			WebsocketAddress = "qa.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "QA";
			GuestBookAddress = "qa.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER:
			IPAddress = "review.game-server.example";
			Port = "8030";
			WebsocketAddress = "review.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "Review";
			GuestBookAddress = "review.game-server.example";
			GuestBookPort = "8032";
			break;
		case SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER:
			IPAddress = "live.game-server.example";
			Port = "8030";
			WebsocketAddress = "live.game-server.example";
			WebsocketPort = "8030";
			CDNAddress = "cdn.game-server.example";
			CDNPort = "80";
			CDNRoot = "/PriviTia/EldrianLegacy/";
			CDNServType = "Live";
			GuestBookAddress = "live.game-server.example";
			GuestBookPort = "8032";
			break;
		}
	}

	//[To Server 1] Connection State Detect.
	//Work - Send Queued Messages one by one, And Check
	private IEnumerator TraceQueue_GameServer()
	{
		yield return new WaitForEndOfFrame();

		while (true)
		{
			// Only one HTTP message is in flight at a time; after Clear sets bDestroyed, queued
			// messages are left unsent.
			if (queueMessages.Count > 0 && bDestroyed == false)
			{
				NetworkMessage networkMessage = queueMessages.Dequeue() as NetworkMessage;

				if (networkMessage != null)
				{
					// Registered before sending so the wait loop below finds the key immediately.
					SendedMessageDic.Add(networkMessage.UniqueID, networkMessage);
					// The retry counter is reset per message, so the three-attempt limit applies
					// to each message separately.
					iNetworkMessgeRetryCount = 0;
					Singleton<GameManager>.instance.StartCoroutine(SendMessage_ToGameServer(networkMessage));

					//특정 Id -> 메세지 Hold후 Dictionary에서 Key가 사라질때까지 대기
					while (bWasDisconnected == false && SendedMessageDic.ContainsKey(networkMessage.UniqueID))
					{
						// Waits until MessageProcessSuccess removes the ID or the send gives up; a
						// message nobody reports keeps this loop holding here.
						yield return null;
					}
				}
			}

			yield return new WaitForEndOfFrame();

			// After three failed attempts: the indicator is hidden and a popup is shown by code,
			// and if that code yields no popup a generic network error is shown and Clear runs.
			// Either way this loop ends, so no more HTTP messages are sent until Init runs again.
			if (bWasDisconnected)
			{
				Debug.LogWarning("Network Connection Failed..(Try 3th..)");

				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDICATOR_PANEL);
				bool isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true);
				if (isCode == false)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()), string.Empty, true);
					Clear();
				}

				break;
			}
		}		
	}

	//[To Server 2] Connection State Detect.
	//Work - Try Connect or Send/Receive Messages.
	private IEnumerator TraceQueue_WebSockServer()
	{
		// Each tick either tries to connect or, when connected, sends at most one queued message
		// and delivers at most one received one; a tick lasts at least one frame and at least 10
		// ms.
		yield return new WaitForEndOfFrame();
		
		while (true)
		{
			if (CheckConnectToWebSocket() == false)
			{
				TryConnectToWebSocket();
			}
			else
			{
				if (webSendMessages.Count > 0)//send
				{
					NetworkWebSendMessage SendMessage = webSendMessages.Dequeue() as NetworkWebSendMessage;
					if (SendMessage != null)
					{
						socket.Send(SendMessage.SendDatas);
					}
				}

				if (webRecvMessages.Count > 0)//recv
				{
					NetworkWebRecvMessage RecvMessage;
					lock (webRecvMessages)
					{
						RecvMessage = webRecvMessages.Dequeue() as NetworkWebRecvMessage;
					}
					if (RecvMessage != null)
					{
						if (OnWebRecvData != null)
							OnWebRecvData(RecvMessage.strData);
					}
				}
			}
			float fStartTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - fStartTime < 0.01f)
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Returns whether the socket is open. As a side effect, the first check after opening sends
	/// the login message once per socket; if GetWebLoginMessage returns anything other than a
	/// NetworkWebSendMessage, it tries again next tick.
	/// </summary>
	private bool CheckConnectToWebSocket()
	{
		if (bDestroyed || IsWebConnectRetry == null || (IsWebConnectRetry != null && IsWebConnectRetry()==false))
		{
			//초기화가 안되거나, 코루틴 도중에 Destroy된경우 초기화됩니다.
			return false;
		}

		//연결+다운로드를 제외하곤, 웹로그인이 아직 안됬으면 로그인 스트링 보내기.
		if (socket != null && socket.State == WebSocket4Net.WebSocketState.Open && GetWebLoginMessage != null && bSendLogin == false)
		{

			NetworkWebSendMessage LoginMessage = GetWebLoginMessage() as NetworkWebSendMessage;
			if(LoginMessage != null)
			{
				socket.Send(LoginMessage.SendDatas);//Low Byted data
				bSendLogin = true;
			}
		}

		return (socket != null && socket.State == WebSocket4Net.WebSocketState.Open);
	}

	/// <summary>
	/// Maps socket state to a debug color; Open has no branch of its own and gets the final color.
	/// </summary>
	public Color32 GetColorSocketState()
	{
		if(socket == null)
		{
			return Variable.GetColor(255, 0, 0); //빨강
		}
		else if(socket.State == WebSocket4Net.WebSocketState.Connecting)
		{
			return Variable.GetColor(0, 255, 0); //녹색
		}
		else if(socket.State == WebSocket4Net.WebSocketState.None)
		{
			return Variable.GetColor(255, 255, 0); //노랑
		}
		else if(socket.State == WebSocket4Net.WebSocketState.Closing)
		{
			return Variable.GetColor(0, 255, 255);//하늘색
		}
		else if(socket.State == WebSocket4Net.WebSocketState.Closed)
		{
			return Variable.GetColor(0, 0, 255); //파랑
		}
		return Variable.GetColor(103, 89, 29);
	}
	/// <summary>
	/// Connects only when outgoing data is queued or a retry is pending. It resolves the host once,
	/// replaces any old socket, builds a new one on the first resolved address with these handlers,
	/// and starts opening it. The result shows up on later ticks through the state checks and
	/// events.
	/// </summary>
	private void TryConnectToWebSocket()
	{
		if (bDestroyed || IsWebConnectRetry == null || (IsWebConnectRetry != null && IsWebConnectRetry()==false))
		{
			//초기화가 안되거나, 코루틴 도중에 Destroy된경우 초기화됩니다.
			return;
		}

		long TimeCurrent = System.DateTime.Now.Ticks;
		
		// With nothing queued and no retry pending, no connection is attempted, so the socket
		// stays closed until SendWeb queues data or a close flags a retry.
		if (webSendMessages.Count > 0 || bRetryConnection == true)
		{
				if(bRequestedAccept == false || socket == null)
				{
					//host initialize
					if (bRetryConnection == true && (TimeCurrent-LastConnectTime)/10000 < 5000)
					{
						return;
					}
					LastConnectTime = TimeCurrent;

					if (kLatestHost == null)
						kLatestHost = System.Net.Dns.GetHostEntry (WebsocketAddress);
						
					if(kLatestHost == null || (kLatestHost != null && kLatestHost.AddressList.Length <= 0))
					{
						kLatestHost = null;
						Debug.LogWarning("Dns Find Failed : " + WebsocketAddress);
						return;
					}

					WebIPAdress = kLatestHost.AddressList[0].ToString();

					// Old handlers are detached before the socket is replaced, so late events from
					// the old socket no longer reach these methods.
					if (socket != null)
					{
						socket.Opened -= new System.EventHandler(websocket_Opened);
						socket.MessageReceived -= new System.EventHandler<WebSocket4Net.MessageReceivedEventArgs>(websocket_MessageReceived);
						socket.Error -= new System.EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
						socket.Closed -= new System.EventHandler(websocket_Closed);
					}
					SocketClear();
					bSendLogin = false;//Login하고 이름 받고나면 TRUE됩니다.
					bRequestedAccept = true;
					bRetryConnection = false;

					try
					{
						socket = new WebSocket4Net.WebSocket("ws://" + WebIPAdress + ":" + WebsocketPort + "/", "user-event-socket", null, null, string.Empty,  "SyvoNo-DH", WebSocket4Net.WebSocketVersion.None);
						socket.Opened += new System.EventHandler(websocket_Opened);
						socket.MessageReceived += new System.EventHandler<WebSocket4Net.MessageReceivedEventArgs>(websocket_MessageReceived);
						socket.Error += new System.EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
						socket.Closed += new System.EventHandler(websocket_Closed);
						socket.EnableAutoSendPing = true;
						socket.AutoSendPingInterval = 0;
						socket.Open();//새로 접근이 되었다면, 자동으로 진행.
					}
					catch (System.Exception e)
					{
						Util.AddCrashLog("Websocket Open Failed - IP : " + WebIPAdress + " error : " + e.Message);
						WebIPAdress = string.Empty;
					}
					// Returns right after Open; whether it succeeded is seen on later ticks.
					return;
				}
		}

		// A socket still not Open within 5 s of its attempt is marked stale. For example, after an
		// attempt at 0 ms that is still Connecting at 10 ms, ticks before 5000 ms return at the
		// throttle above, and the first tick at or after 5000 ms, if the socket is still not Open,
		// builds a replacement.
		if (socket != null && socket.State != WebSocket4Net.WebSocketState.Open)
		{
			if ((TimeCurrent - LastConnectTime) / 10000 < 5000)
			{
				//잘못된 연걸 끊어준다.
				bRequestedAccept = false;
				bRetryConnection = true;
			}
		}
	}

	protected void websocket_Opened(object sender, System.EventArgs e)
	{
		UnityEngine.Debug.Log(" websocket_Opened ");
	}
	protected void websocket_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
	{
		// Only queues the text under the lock; OnWebRecvData runs later from the coroutine on the
		// main thread.
		lock (webRecvMessages)
		{
			webRecvMessages.Enqueue(new NetworkWebRecvMessage(e.Message));
		}
	}
	protected void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
	{
		// Logging only; recovery relies on the Closed event or on the stale-socket check.
		UnityEngine.Debug.Log("websocket_Error : " + e.Exception.Message);
		for( int i = 0 ; i < e.Exception.Data.Count ; ++i)
		{
			UnityEngine.Debug.Log("websocket_Error data : " + e.Exception.Data[i]);
		}
	}
	protected void websocket_Closed(object sender, System.EventArgs e)
	{
		UnityEngine.Debug.Log("websocket_Closed " + e);		

		// After Clear, a late Closed event changes nothing and skips OnWebClosed.
		if (bDestroyed)
			return;
	
		if (OnWebClosed != null)
			OnWebClosed();
		
		// Flags a reconnect and restarts the 5 s throttle from now.
		bRequestedAccept = false;
		bRetryConnection = true;
		LastConnectTime = System.DateTime.Now.Ticks;

		if (socket != null)
		{
			socket.Opened -= new System.EventHandler(websocket_Opened);
			socket.MessageReceived -= new System.EventHandler<WebSocket4Net.MessageReceivedEventArgs>(websocket_MessageReceived);
			socket.Error -= new System.EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
			socket.Closed -= new System.EventHandler(websocket_Closed);
			socket = null;
		}
		socket = null;
	}
	
	//Clear 
	public void Clear()
	{
		// Empties all three queues, stops both coroutines, closes the socket and marks the
		// messenger destroyed; only Init brings it back.
		queueMessages.Clear();
		webSendMessages.Clear();
		lock (webRecvMessages)
		{
			webRecvMessages.Clear();
		}

		if (kGameServerRoutine != null)
			Singleton<GameManager>.instance.StopCoroutine(kGameServerRoutine);
		if (kWebSockServerRoutine != null)
			Singleton<GameManager>.instance.StopCoroutine(kWebSockServerRoutine);
		kGameServerRoutine = null;
		kWebSockServerRoutine = null;

		SocketClear();

		// Set after the socket is dropped, so any Closed event arriving afterwards returns early.
		bDestroyed = true;
	}

	public void SocketClear()
	{
		try
		{
			if (socket != null)
			{
				// Close is called only for Open or Connecting sockets; the reference is dropped in
				// every case, even after an exception.
				if (socket.State == WebSocket4Net.WebSocketState.Open || socket.State == WebSocket4Net.WebSocketState.Connecting)
				{
					socket.Close();
				}
			}
		}
		catch (System.Exception)
		{
			Util.AddCrashLog("NetworkMessenger Clear  Exception :" + socket.State );
		}
		socket = null;
	}
}
