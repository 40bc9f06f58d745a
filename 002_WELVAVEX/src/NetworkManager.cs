/*
 * Queues game requests, turns each into a wire payload in a per-frame coroutine, and hands it to
 * NetworkMessenger over HTTP or a web socket. It then decodes the replies and dispatches their
 * notifications. Send stamps a transaction id and raises a loading indicator. ParseSendMessage
 * serializes to JSON, can gzip, base64-encode and AES-encrypt, drops repeats seen within 0.2
 * seconds, and passes Receive as the completion. Receive and WebReceive start coroutines that undo
 * the encoding named by a header mode or the packet zip flag, decode an AckBase and route it to
 * the callback or EventListener. Init must run before sending, Clear tears the setup down, and
 * Update drives the heartbeat while socket login holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
	
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using LitJson;

public class NetworkManager
{
	/// <summary>
	/// Maps the two end-of-game choices onto GAME_END_STATE values: continue uses EXIT and exit
	/// uses MAIN.
	/// </summary>
	public struct GAME_END_TYPE
	{
		public const int END_TYPE_CONTINUE = GAME_END_STATE.EXIT, END_TYPE_EXIT = GAME_END_STATE.MAIN;
	}

	/// <summary>
	/// Selects the host and port that GetHTTPServerURL builds the request URL from.
	/// </summary>
	public enum HTTPServerType
	{
		ServerType_Game,
		ServerType_GuestBook,
	};

	/// <summary>
	/// One queued HTTP request: the target server, the request object (cast to WELVAVEX.ReqBase
	/// when sent) and whether its body is gzipped and encrypted.
	/// </summary>
	public class HttpMessageUnit
	{
		public HTTPServerType enServerType;
		public object kMessageUnit;
		public bool bZip;

		public HttpMessageUnit(HTTPServerType _enServerType, object _kMessageUnit, bool _bZip)
		{
			enServerType	= _enServerType;
			kMessageUnit	= _kMessageUnit;
			bZip			= _bZip;
		}
	};

	public NetworkMessenger	networkMessenger;
	/// <summary>
	/// Filled by Send and drained by ParseSendMessage, one unit per loop pass.
	/// </summary>
	public Queue			queueMessages		= new Queue();
	/// <summary>
	/// Holds ReqBase objects for the web socket, filled through SendWeb by SocketLogin, HeartBeat
	/// and other callers.
	/// </summary>
	public Queue			webQueueMessages	= new Queue();
	private Coroutine		kParseSendRoutine	= null;

	private IndicatorPanel  netIndicator;
	/// <summary>
	/// Counts outstanding AddIndicator calls; the panel is ended only when RemoveIndicator brings
	/// this to zero or below.
	/// </summary>
	private int				IndicatorCount		= 0;

	private bool			bWebLogin			= false;
	private long			ItemVersion			= 0;
	/// <summary>
	/// DateTime ticks of the last heartbeat sent or of the last socket login; Update measures the
	/// interval from here.
	/// </summary>
	private long			LastHeartBeatTime	= 0;

	/// <summary>
	/// Ticks are 100 ns, so 100,000,000 ticks is 10 seconds between heartbeats, and the next
	/// field's 1,000,000,000 ticks is 100 seconds.
	/// </summary>
	public long HeartBeatTime 					= 100000000;
	public long HeartBeatDeadLockTime  			= 1000000000;
	/// <summary>
	/// Used by EncryptAES, and by DecryptAES when it is called without a key.
	/// </summary>
	public string EncryptionKey					= NetworkMessenger.Settings["EncryptionKey"];

	private AES256Cipher aes					= null;

	public NetworkManager()
	{
	}

	/// <summary>
	/// Static, so ids are shared by all instances; it holds at most one key, the current second's
	/// base id, mapped to how many extra ids that second has already issued.
	/// </summary>
	public static Dictionary<long, int>	OldUniqueIDDic = new Dictionary<long, int>();
	public static long UniqueID = 0;

	/// <summary>
	/// Builds an id from month, day, hour, minute and second, two digits each, plus a trailing 0;
	/// on 5 March at 14:07:09 the text "03051407090" parses to 3051407090.
	/// </summary>
	public static long GetUniqueID
	{
		get
		{
			UniqueID = long.Parse (string.Format ("{00:00}{01:00}{02:00}{03:00}{04:00}0", System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second));
			if(!OldUniqueIDDic.ContainsKey(UniqueID))
			{
				// A new second starts a fresh count, so the dictionary never grows past one entry.
				OldUniqueIDDic.Clear();
				OldUniqueIDDic.Add(UniqueID, 0);
			}
			else
			{
				// A repeat within the same second adds the repeat count to the base id: the second
				// call returns 3051407091 and the third returns 3051407092.
				OldUniqueIDDic[UniqueID]++;
				UniqueID += OldUniqueIDDic[UniqueID];
			}
			return UniqueID;
		}
	}

	public void Init()
	{
		networkMessenger					= new NetworkMessenger();
        networkMessenger.Init();
		// Points the messenger's socket callbacks back at this manager; Clear nulls the same five
		// before clearing the messenger.
		networkMessenger.OnWebRecvData		= WebReceive;
		networkMessenger.GetWebLoginMessage	= GetWebLoginMessage;
		networkMessenger.IsWebLogin			= IsSocketLogin;
		networkMessenger.OnWebClosed		= OnSocketClosed;
		networkMessenger.IsWebConnectRetry	= IsSocketConnectRetry;

        // GameManager's instance hosts the send loop, because this plain class cannot run
        // coroutines itself.
        kParseSendRoutine = GameManager.instance.StartCoroutine(ParseSendMessage());

        EventListener.RegistEvent(EFUserSocketLogin);
		EventListener.RegistEvent(EFHeartBeat);
    }

	/// <summary>
	/// Static record of recently sent payloads, read and pruned by IsOverlapMessage; RemoveList is
	/// scratch space for the pruning pass.
	/// </summary>
	private static List<OverlapMeesage>	MessageListOverlapList = new List<OverlapMeesage>();
	private List<OverlapMeesage>		RemoveList = new List<OverlapMeesage>();
	private static float				overlapMessageCheckDelay = 0.2f;

	/// <summary>
	/// Returns true when the same URL and byte payload went out less than 0.2 seconds ago by
	/// Time.time; otherwise it records this send and returns false.
	/// </summary>
	private bool IsOverlapMessage(string type, byte[] sendNetMessageBytes)
	{
		foreach(OverlapMeesage mg in MessageListOverlapList)
		{
			if(Time.time - mg.sendTime > overlapMessageCheckDelay)
			{
				RemoveList.Add(mg);
			}
		}
		// Removal takes a second pass because a List cannot change while foreach walks it.
		foreach(OverlapMeesage mg in RemoveList)
		{
			MessageListOverlapList.Remove(mg);
		}
		RemoveList.Clear();

		bool bOverlapMessage = false;

		foreach(OverlapMeesage mg in MessageListOverlapList)
		{
			if(mg.type == type && Util.IsSameValueBytes(mg.messageBytes, sendNetMessageBytes))
			{
				bOverlapMessage = true;
			}
		}
		if(bOverlapMessage)
		{
			return true;
		}
		// Only a non-duplicate is recorded, so the 0.2 second window runs from the first send
		// rather than from the latest repeat.
		OverlapMeesage newOM = new OverlapMeesage();
		newOM.type = type;
		newOM.messageBytes = sendNetMessageBytes;
		newOM.sendTime = Time.time;
		MessageListOverlapList.Add(newOM);

		return false;
	}

	private class OverlapMeesage
	{
		public string type;
		public byte[] messageBytes;
		public float sendTime;

		public OverlapMeesage()
		{

		}
	}

	/// <summary>
	/// Unlike Send, this neither stamps a tid nor adds a loading indicator.
	/// </summary>
	public void SendWeb(object SendData)
    {
        webQueueMessages.Enqueue(SendData);
    }

    /// <summary>
    /// The request is stamped with a fresh tid and counted in the indicator before queuing; a
    /// matching RemoveIndicator comes from the receive coroutine or from a dropped send.
    /// </summary>
    public bool Send(HTTPServerType enServerType, object SendData, bool bZip = false)
    {
		AddIndicator((SendData as WELVAVEX.ReqBase).GetLoading());
		(SendData as WELVAVEX.ReqBase).tid		= GetUniqueID;

        queueMessages.Enqueue(new HttpMessageUnit(enServerType, SendData, bZip));
        return true;
    }

	private string GetHTTPServerURL(HTTPServerType enServerType)
	{
		switch(enServerType)
		{
			case HTTPServerType.ServerType_Game:
			{
				return "http://" + NetworkMessenger.IPAddress + ":" + NetworkMessenger.Port;
			}
			case HTTPServerType.ServerType_GuestBook:
			{
				return "http://" + NetworkMessenger.GuestBookAddress + ":" + NetworkMessenger.GuestBookPort;
			}
		}
		return string.Empty;
	}

    /// <summary>
    /// Runs forever on GameManager, taking at most one HTTP unit and one web request per pass and
    /// yielding between steps so large payloads spread over several frames.
    /// </summary>
    IEnumerator ParseSendMessage()
    {
        while (true)
        {
            if(queueMessages.Count > 0)
            {
                HttpMessageUnit kMessageUnit = queueMessages.Dequeue() as HttpMessageUnit;

                if(kMessageUnit == null)
                {
                    continue;
                }

				WELVAVEX.ReqBase req		= kMessageUnit.kMessageUnit as WELVAVEX.ReqBase;

                string sendNetMessageString				= NJson.Encode(req);
                yield return sendNetMessageString;

                Debug.Log("SendMessage [" + req.GetURL() + "] : " + sendNetMessageString);

				// The zip path UTF-8 encodes the JSON, gzips it, base64-encodes the result and
				// AES-encrypts that text.
				if(kMessageUnit.bZip)
				{
					byte[] byteArray = new byte[Encoding.UTF8.GetByteCount(sendNetMessageString)];
					int ReadPosition = 0;
					int ReadCount = sendNetMessageString.Length;
					while(true)
					{
						ReadPosition			+= Encoding.UTF8.GetBytes(sendNetMessageString, ReadPosition, ReadCount, byteArray, ReadPosition);
						yield return			byteArray;

						if(sendNetMessageString.Length-(ReadPosition + ReadCount) < 0)
						{
							ReadCount			= sendNetMessageString.Length-ReadPosition;
						}
						if(ReadCount <= 0)
						{
							break;
						}
					}					

					// Finish writes the gzip trailer, so ms.ToArray must come after it to hold a
					// complete stream.
					MemoryStream ms				= new System.IO.MemoryStream();
					GZipOutputStream outStream	= null;
					outStream					= new GZipOutputStream(ms);
					yield						return null;
					outStream.Write(byteArray, 0, byteArray.Length);
					yield						return null;
					outStream.Flush();
					yield						return null;
					outStream.Finish();
					yield						return null;
					sendNetMessageString		= System.Convert.ToBase64String(ms.ToArray());
					yield						return null;
					sendNetMessageString		= EncryptAES(sendNetMessageString);
				}

				// Plain and zipped bodies both go out as Encoding.Default bytes; the zipped body
				// is cipher text at this point.
				byte[] sendNetMessageBytes		= Encoding.Default.GetBytes(sendNetMessageString);
				yield							return sendNetMessageBytes;

                if (networkMessenger == null)
                {
                    Debug.LogWarning("networkMessenger is null - maybe restart..." + sendNetMessageString);
                    RemoveIndicator();
                }
				else if(IsOverlapMessage(req.GetURL(), sendNetMessageBytes) == false)
                {
					// The full URL is the server base, a slash, and the request's own path from
					// GetURL.
					string strServerURL			= GetHTTPServerURL(kMessageUnit.enServerType);
                    if (string.IsNullOrEmpty(strServerURL))
                    {
                        Debug.LogWarning("GetHTTPServerURL was Empty - ServerType: " + kMessageUnit.enServerType);
                    }
					// Receive is handed over as the completion delegate, and its coroutine removes
					// the indicator that Send added.
					networkMessenger.Send(req.tid, strServerURL+"/"+req.GetURL(), sendNetMessageBytes, req.GetCallBack(), Receive, kMessageUnit.bZip);
                }
                else
                {
                    // A dropped duplicate never reaches the receive path, so the indicator is
                    // released here to keep IndicatorCount balanced.
                    Debug.LogWarning("OverlapSendMessage : " + req.GetURL() + sendNetMessageString);
                    RemoveIndicator();
                }
            }
            if (webQueueMessages.Count > 0)
            {
				// Web requests are double-encoded: the request JSON becomes the json field of a
				// WebSocketPacket named by its URL, and that packet is encoded again.
				WELVAVEX.ReqBase req		= webQueueMessages.Dequeue() as WELVAVEX.ReqBase;

				string sendNetMessageString				= NJson.Encode(req);
				WELVAVEX.WebSocketPacket socketPacket 		= new WELVAVEX.WebSocketPacket ();
				socketPacket.name						= req.GetURL();
				// Outgoing packets always carry zip 1; ParseWebReceiveMessage treats an incoming
				// zip of 2 as encrypted and gzipped.
				socketPacket.zip						= 1;
				socketPacket.json						= sendNetMessageString;
				sendNetMessageString 					= NJson.Encode(socketPacket);

				Debug.Log("SendWebMessage [" + req.GetURL() + "] : " + sendNetMessageString);

                if (networkMessenger == null)
                {
                    Debug.LogWarning("networkMessenger is null - maybe restart..." + sendNetMessageString);
                }
				else
				{
					networkMessenger.SendWeb(sendNetMessageString);
				}
            }
            // Waits one frame before the next pass.
            yield return 0;
        }
    }

	void Receive(Dictionary<string, string> header, string data, System.Action<string> callback)
	{
		GameManager.instance.StartCoroutine(ParseReceiveMessage(header, data, callback));
	}

	void WebReceive(string data)
	{
		GameManager.instance.StartCoroutine(ParseWebReceiveMessage(data));
	}

    /// <summary>
    /// Chooses decoding from a "mode=" digit in the CONTENT-TYPE header: 2 means base64 gzip, 3
    /// means AES then base64 gzip, anything else or no header leaves the body as text.
    /// </summary>
    IEnumerator ParseReceiveMessage(Dictionary<string, string> header, string data, System.Action<string> callback)
	{
		string	ReceiveString	= data;

		int EncryptType			= 0;
		if(header.ContainsKey("CONTENT-TYPE"))
		{
			string Value = header["CONTENT-TYPE"];
			// For "application/json; mode=3" the parts are "application/json" and " mode=3", and
			// the single character after "mode=" gives EncryptType 3.
			string[] Values = Value.Split(new string[]{";"}, System.StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < Values.Length; ++i)
			{
				if(Values[i].Contains("mode="))
				{
					string strEncryptType = Values[i].Substring(Values[i].IndexOf("mode=") + 5, 1);
					EncryptType = int.Parse(strEncryptType);
					break;
				}
			}
		}
        Debug.Log("EncryptType : " + EncryptType);

        switch(EncryptType)
		{
		case 2:
		{
			byte[] byteArray		= new byte[ReceiveString.Length];
			byteArray				= System.Convert.FromBase64String(ReceiveString);
			yield					return byteArray;

			MemoryStream ms			= new System.IO.MemoryStream();
			ms						= new System.IO.MemoryStream(byteArray);
			yield					return ms;

			GZipInputStream inStream	= null;
			inStream				= new GZipInputStream(ms);
			yield					return inStream;

			// The buffer is sized at 100 times the compressed length; reading stops at end of
			// stream or when the buffer is full.
			byte[] output			= new byte[byteArray.Length * 100];
			{
				var	currentIndex	= 0;
				var	count			= output.Length;

				while(true)
				{
					int numRead		= inStream.Read(output, currentIndex, count);
					yield			return numRead;
					if(numRead <= 0)
					{
						break;
					}
					currentIndex	+= numRead;
					count			-= numRead;
					if(count <= 0)
					{
						break;
					}
				}
			}
			{
				List<byte> outputBytes		= new List<byte>();
				outputBytes.AddRange(output);
				// Zero bytes are stripped so the unused tail of the fixed buffer does not reach
				// the UTF-8 text.
				outputBytes.RemoveAll(item => item == 0);
				yield						return outputBytes;
				ReceiveString				= Encoding.UTF8.GetString(outputBytes.ToArray());
			}
		}
		break;
		// Mode 3 decrypts with the default key first, then follows the same base64 and gzip steps
		// as mode 2.
		case 3:
			ReceiveString = DecryptAES(ReceiveString);
			{
				byte[] byteArray		= new byte[ReceiveString.Length];
				byteArray				= System.Convert.FromBase64String(ReceiveString);
				yield					return byteArray;

				MemoryStream ms			= new System.IO.MemoryStream();
				ms						= new System.IO.MemoryStream(byteArray);
				yield					return ms;

				GZipInputStream inStream	= null;
				inStream				= new GZipInputStream(ms);
				yield					return inStream;

				byte[] output			= new byte[byteArray.Length * 100];
				{
					var	currentIndex	= 0;
					var	count			= output.Length;

					while(true)
					{
						int numRead		= inStream.Read(output, currentIndex, count);
						yield			return numRead;
						if(numRead <= 0)
						{
							break;
						}
						currentIndex	+= numRead;
						count			-= numRead;
						if(count <= 0)
						{
							break;
						}
					}
				}
				{
					List<byte> outputBytes		= new List<byte>();
					outputBytes.AddRange(output);
					outputBytes.RemoveAll(item => item == 0);
					yield						return outputBytes;
					ReceiveString				= Encoding.UTF8.GetString(outputBytes.ToArray());
				}
		}
		break;
		}
		yield							return ReceiveString;

        Debug.Log("RecivedMessage : " + ReceiveString);

		// LateDecode parses the text into an AckBase and runs the handler below with it, on
		// another GameManager coroutine.
		GameManager.instance.StartCoroutine(
        NJson.LateDecode<WELVAVEX.AckBase>(
        ReceiveString,
        (WELVAVEX.AckBase ack) => 
		{
            try
            {
                if (ack.result == "success" && string.IsNullOrEmpty(ReceiveString) == false)
				{
                    if (GameManager.instance.NetdataManager.GetNetData() != null)
                    {
                            // Server time is updated only once NetdataManager already holds net
                            // data.
                            GameManager.instance.NetdataManager.SetServerTime(ack.time);
                    }

                    if (ack.gameNotify != null && ack.gameNotify.Count > 0)
                    {
                        foreach (string key in ack.gameNotify.Keys)
						{
							GameManager.instance.NetdataManager.ReceiveCheckNoti(key, ack.gameNotify[key]);
						}
                    }

                    // Daily quest notifications are skipped when the reply text contains an
                    // "account" key, per IsProcessDailyQuestNoti.
                    if (IsProcessDailyQuestNoti(ReceiveString) && ack.dqNotify != null && ack.dqNotify.Count > 0)
					{
                        foreach (string key in ack.dqNotify.Keys)
                        {
                            var dailyQuestData = GameManager.instance.QuestManager.GetDailyQuestData(int.Parse(key), false);
                            if (dailyQuestData != null)
                            {
                                Util.DailyQuestNotification(dailyQuestData.Title, ack.dqNotify[key], dailyQuestData.Count);
                            }
                        }
					}

                    if (ack.fbNotify != null && ack.fbNotify.Count > 0)
                    {
                        foreach (WELVAVEX.AckBase.FNty nty in ack.fbNotify)
					    {
						    GameManager.instance.NetdataManager.ReceiveFriendBossNoti(nty);
					    }
                    }

                    if (callback != null) 
					{
						callback(ReceiveString);
					}

                    // Reports the tid back to the messenger once the reply has been handled.
                    if (networkMessenger != null)
                    {
                        networkMessenger.MessageProcessSuccess(ack.tid);
                    }
                }
                else if (ack.result != "success")
                {
                    // A failed result is marked processed only when CheckNetworkResult returns
                    // true for it.
                    if (GameManager.instance.NetdataManager.CheckNetworkResult(ack.result))
                    {
                        if(networkMessenger!=null)
                        {
                            networkMessenger.MessageProcessSuccess(ack.tid);
                        }
                    }
                }
            }
            catch(System.Exception e)
            {
                Debug.LogWarning("recieve error : message = " + e.Message + " , StackTrace = " + e.StackTrace + ", data = " + data);
                string LogMessage = System.DateTime.Now.ToShortDateString() + "." + System.DateTime.Now.ToShortTimeString() + "-" + "recieve error : message = " + e.Message + " , StackTrace = " + e.StackTrace + ", data = " + data;
                Util.AddCrashLog(LogMessage);
                // Logs the exception as a crash entry, then still reports the tid as processed.
                networkMessenger.MessageProcessSuccess(ack.tid);
            }
            // Runs after every handled reply, successful or not, pairing with the AddIndicator in
            // Send.
            RemoveIndicator();
		}));
	}

	/// <summary>
	/// Decodes a web socket reply packet, unwraps its json field, and raises an EventListener event
	/// named after the packet.
	/// </summary>
	IEnumerator ParseWebReceiveMessage(string data)
	{
        WELVAVEX.WebSocketPacket ackPacket    = NJson.Decode<WELVAVEX.WebSocketPacket>(data);
		string	ReceiveString	        = ackPacket.json;

		// Packet zip 2 means AES, then base64 and gzip, the same steps as HTTP mode 3; other
		// values are used as plain JSON.
		if(ackPacket.zip == 2)
		{
			ReceiveString = DecryptAES(ReceiveString);
			{
				byte[] byteArray		= new byte[ReceiveString.Length];
				byteArray				= System.Convert.FromBase64String(ReceiveString);
				yield					return byteArray;

				MemoryStream ms			= new System.IO.MemoryStream();
				ms						= new System.IO.MemoryStream(byteArray);
				yield					return ms;

				GZipInputStream inStream	= null;
				inStream				= new GZipInputStream(ms);
				yield					return inStream;

				byte[] output			= new byte[byteArray.Length * 100];
				{
					var	currentIndex	= 0;
					var	count			= output.Length;

					while(true)
					{
						int numRead		= inStream.Read(output, currentIndex, count);
						yield			return numRead;
						if(numRead <= 0)
						{
							break;
						}
						currentIndex	+= numRead;
						count			-= numRead;
						if(count <= 0)
						{
							break;
						}
					}
				}
				{
					List<byte> outputBytes		= new List<byte>();
					outputBytes.AddRange(output);
					outputBytes.RemoveAll(item => item == 0);
					yield						return outputBytes;	
					ReceiveString				= Encoding.UTF8.GetString(outputBytes.ToArray());
				}
			}
		}

		yield							return ReceiveString;

		Debug.Log("RecivedWebMessage : " + ackPacket.name + " = " + ReceiveString);



        GameManager.instance.StartCoroutine(
        NJson.LateDecode<WELVAVEX.AckBase>(
        ReceiveString,
        (WELVAVEX.AckBase ack) => 
		{
            try
            {
                if (ack.result == "success" && string.IsNullOrEmpty(ReceiveString) == false)
                {
                    if (ack.gameNotify != null && ack.gameNotify.Count > 0)
                    {
                        foreach (string key in ack.gameNotify.Keys)
						{
							GameManager.instance.NetdataManager.ReceiveCheckNoti(key, ack.gameNotify[key]);
						}
                    }

                    if (ack.dqNotify != null && ack.dqNotify.Count > 0)
					{
                        foreach (string key in ack.dqNotify.Keys)
                        {
                            var dailyQuestData = GameManager.instance.QuestManager.GetDailyQuestData(int.Parse(key), false);
                            if (dailyQuestData != null)
                            {
                                Util.DailyQuestNotification(dailyQuestData.Title, ack.dqNotify[key], dailyQuestData.Count);
                            }
                        }
					}

                    if (ack.fbNotify != null && ack.fbNotify.Count > 0)
                    {
                        foreach (WELVAVEX.AckBase.FNty nty in ack.fbNotify)
					    {
						    GameManager.instance.NetdataManager.ReceiveFriendBossNoti(nty);
					    }
                    }

                    Debug.Log(ackPacket.name + " : " + ReceiveString);
					// Dispatches the raw reply text under the packet name; Init registers
					// EFUserSocketLogin and EFHeartBeat with EventListener to take part in this.
					EventListener.TriggerEvent(ackPacket.name, ReceiveString);
                }
                else if (ack.result != "success")
                {
					Debug.Log("WebResult Error : " + ack.result);
					// These two results turn off reconnect retries through IsSocketConnectRetry
					// before NetdataManager handles them.
					if(ack.result == "__expired_session" || ack.result == "__table_version")
					{
						bRetryWebConnect = false;
						GameManager.instance.NetdataManager.CheckNetworkResult(ack.result);
					}
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("recieve error : message = " + e.Message + " , StackTrace = " + e.StackTrace + ", data = " + data);
                string LogMessage = System.DateTime.Now.ToShortDateString() + "." + System.DateTime.Now.ToShortTimeString() + "-" + "websocket recieve error : message = " + e.Message + " , StackTrace = " + e.StackTrace + ", data = " + ReceiveString;
                Util.AddCrashLog(LogMessage);
            }

		}));
	}

	/// <summary>
	/// Counts every call, then shows a panel by loading type; types outside 0 to 4 are counted but
	/// show nothing.
	/// </summary>
	public void AddIndicator(int iNewLoading)
	{
		++IndicatorCount;
		if(IndicatorCount > 0)
		{
			switch(iNewLoading)
			{
			case 0:
				{
					netIndicator = IndicatorPanel.ShowIndicator(0, -1f).GetComponent<IndicatorPanel>();
				}
				break;

			case 1:
				{
					netIndicator = IndicatorPanel.ShowIndicator(1, -1f).GetComponent<IndicatorPanel>();
				}
				break;

			case 2:
				{
					netIndicator = IndicatorPanel.ShowIndicator(2, -1f).GetComponent<IndicatorPanel>();
				}
				break;

			case 3:
				{
					// Type 3 is counted but shows no panel, so its later RemoveIndicator still
					// balances the count.
					return;
				}

			case 4:
				{
					// Type 4 alone passes 0.1f instead of -1f as the second argument.
					netIndicator = IndicatorPanel.ShowIndicator(4, 0.1f).GetComponent<IndicatorPanel>();
				}
				break;
			}
		}
	}

	/// <summary>
	/// At zero or below, the current panel is flagged to end and the reference is dropped, so the
	/// next AddIndicator creates a new one.
	/// </summary>
	public void RemoveIndicator()
	{
		--IndicatorCount;
		if(IndicatorCount <= 0)
		{
			if(netIndicator != null)
			{
				netIndicator.bEnd		= true;
			}
			netIndicator				= null;
		}
	}

	/// <summary>
	/// Must be called from outside each frame; while logged in to the socket it sends a heartbeat
	/// once 10 seconds have passed since the last one.
	/// </summary>
	public void Update()
	{
		if(bWebLogin)
		{
			if(System.DateTime.Now.Ticks - LastHeartBeatTime > HeartBeatTime)
			{
				HeartBeat();
			}
		}
	}

	/// <summary>
	/// Clears the login flag until the EFUserSocketLogin event sets it again, so heartbeats pause
	/// in between.
	/// </summary>
	public void SocketLogin()
	{
		bWebLogin							= false;
		WELVAVEX.EFUserSocketLogin.Req sendData	= new WELVAVEX.EFUserSocketLogin.Req();
		sendData.deviceId					= SystemInfo.deviceUniqueIdentifier;
		SendWeb(sendData);
	}

	/// <summary>
	/// Read by the messenger through IsSocketConnectRetry; only a web reply of expired session or
	/// table version sets it false.
	/// </summary>
	private bool					bRetryWebConnect = true;
	/// <summary>
	/// Builds the same login packet as SocketLogin, already encoded, and returns it directly to the
	/// messenger instead of queuing it.
	/// </summary>
	public object GetWebLoginMessage()
	{
		WELVAVEX.EFUserSocketLogin.Req sendData	= new WELVAVEX.EFUserSocketLogin.Req();
		sendData.deviceId					= SystemInfo.deviceUniqueIdentifier;

		
		string sendNetMessageString			= NJson.Encode(sendData);
		WELVAVEX.WebSocketPacket socketPacket 	= new WELVAVEX.WebSocketPacket ();
		socketPacket.name					= sendData.GetURL();
		socketPacket.zip					= 1;
		socketPacket.json					= sendNetMessageString;
		sendNetMessageString 				= NJson.Encode(socketPacket);

		
		Debug.Log("SendWebMessage [" + sendData.GetURL() + "] : " + sendNetMessageString);
		return new NetworkWebSendMessage(sendNetMessageString);
	}

	public bool IsSocketConnectRetry()
	{
		return bRetryWebConnect;
	}

	public bool IsSocketLogin()
	{
		return bWebLogin;
	}

	public void OnSocketClosed()
	{
		bWebLogin = false;
	}

	/// <summary>
	/// On socket login, starts heartbeats by setting the flag and resetting the timer, then
	/// connects chat.
	/// </summary>
	void EFUserSocketLogin(object obj)
	{
		bWebLogin			= true;
		LastHeartBeatTime	= System.DateTime.Now.Ticks;
		GameManager.instance.ChatManager.ConnectChannel(true);
	}

	/// <summary>
	/// Applies a heartbeat reply: the event version, chat notifications when present, and the item
	/// version.
	/// </summary>
	void EFHeartBeat(object obj)
	{
		string strData						= (string)obj;
		WELVAVEX.EFHeartBeat.Ack ackData			= NJson.Decode<WELVAVEX.EFHeartBeat.Ack>(strData);
		GameManager.instance.EventManager.SetEventVersion(ackData.eventVersion);
		if(ackData.notifys != null && ackData.notifys.Count > 0)
		{
			GameManager.instance.ChatManager.SetMessageList(ackData);
		}
		// Stored so the next HeartBeat echoes the server's latest item version.
		ItemVersion							= ackData.itemVersion;
	}

	/// <summary>
	/// Queues a heartbeat carrying the stored item version and resets the interval timer.
	/// </summary>
	public void HeartBeat()
	{
		WELVAVEX.EFHeartBeat.Req sendData 		= new WELVAVEX.EFHeartBeat.Req();
		sendData.itemVersion				= ItemVersion;
		SendWeb(sendData);
		LastHeartBeatTime					= System.DateTime.Now.Ticks;
	}
    
    #region Encode

    /// <summary>
    /// Creates the cipher on first use and encrypts with the configured key.
    /// </summary>
    protected string EncryptAES(string Data)
    {
        if (aes == null)
        {
            aes = new AES256Cipher();
        }
        return aes.AES_encrypt(Data, EncryptionKey);
    }
    /// <summary>
    /// An empty Key, including the default, falls back to EncryptionKey.
    /// </summary>
    public string DecryptAES(string Data, string Key = "")
    {
        if (aes == null)
        {
            aes = new AES256Cipher();
        }
        if (Key == string.Empty)
        {
            return aes.AES_decrypt(Data, EncryptionKey);
        }
        return aes.AES_decrypt(Data, Key);
    }

    #endregion

	/// <summary>
	/// Empties both queues and releases the messenger, unregisters the event handlers and stops the
	/// send loop; Init must run again before sends resume.
	/// </summary>
	public void Clear()
	{
		queueMessages.Clear();
		webQueueMessages.Clear();
		if(networkMessenger != null)
		{
			networkMessenger.OnWebRecvData		= null;
			networkMessenger.GetWebLoginMessage	= null;
			networkMessenger.IsWebLogin			= null;
			networkMessenger.OnWebClosed		= null;
			networkMessenger.IsWebConnectRetry	= null;
			networkMessenger.Clear();
		}
		networkMessenger					= null;

		EventListener.RemoveEvent(EFUserSocketLogin);
		EventListener.RemoveEvent(EFHeartBeat);

		if(kParseSendRoutine != null)
			GameManager.instance.StopCoroutine(kParseSendRoutine);
        GameManager.instance.StopCoroutine("ParseReceiveMessage");
        GameManager.instance.StopCoroutine("ParseWebReceiveMessage");
	}

	/// <summary>
	/// Returns false when the reply text contains a quoted "account" key, which suppresses daily
	/// quest notifications in ParseReceiveMessage.
	/// </summary>
	public bool IsProcessDailyQuestNoti(string ReciveString)
	{
		if(ReciveString.Contains("\"account\""))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// One HTTP request as handed to NetworkMessenger.Send: the tid, full URL, body bytes, the caller's
/// callback, and the completion, which is NetworkManager.Receive.
/// </summary>
public class NetworkMessage
{
	public string				strURL;
	public byte[]			SendDatas;
	public ReceiveDelegate  EndFunc;
	public System.Action<string>	        callback;
    /// <summary>
    /// Receives the request's bZip flag.
    /// </summary>
    public bool bEncrypt;

    public long UniqueID;

    public NetworkMessage()
	{
	}
	/// <summary>
	/// Shape of the completion: response headers, body text and the caller's callback, as used by
	/// ParseReceiveMessage.
	/// </summary>
	public delegate void ReceiveDelegate(Dictionary<string, string> header, string data, System.Action<string> callback);

    public NetworkMessage(long lUniqueID, string NewstrUrl, byte[] NewSendDatas, System.Action<string> NewCallBack, ReceiveDelegate NewEndFunc, bool _bEncrypt)
	{
        UniqueID = lUniqueID;
		strURL		= NewstrUrl;			
		SendDatas	= NewSendDatas;			
		callback	= NewCallBack;				
		EndFunc		= NewEndFunc;
        bEncrypt    = _bEncrypt;
	}
}

/// <summary>
/// Wraps an already encoded web socket packet string, as returned by GetWebLoginMessage.
/// </summary>
public class NetworkWebSendMessage
{
	public string	 	SendDatas;

    public NetworkWebSendMessage()
    {
    }

	public NetworkWebSendMessage(string NewSendDatas)
    {
        SendDatas	= NewSendDatas;
    }
}

/// <summary>
/// Wraps one received web socket text message.
/// </summary>
public class NetworkWebRecvMessage
{
	public string	 	strData;
	
	public NetworkWebRecvMessage()
	{
	}
	public NetworkWebRecvMessage(string NewstrData)
	{
		strData	= NewstrData;
	}
}
