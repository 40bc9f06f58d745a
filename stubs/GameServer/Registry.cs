// Stands in for the game server: the message registry. Each feature file holds a static class with
// one public static method per message name taking a Call; every class whose name ends in
// "Handlers" is registered.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
	// Marks a handler that runs before the player is known (no session or no login yet).
	[AttributeUsage(AttributeTargets.Method)]
	public class BeforeLoginAttribute : Attribute
	{
	}

	public class Call
	{
		public string strName;
		public JsonObject kReq;
		public JsonObject kAck;
		public World kWorld;
		public Session kSession;
		// The web socket the request came on, null for HTTP.
		public ChatSocket kSocket;
		// Set by handlers whose answer goes out as pushes only.
		public bool bNoReply;
		// Web socket packets to send once the state lock is released.
		public List<(ChatSocket, string, string)> ltPushes = new List<(ChatSocket, string, string)>();

		public Player kPlayer
		{
			get { return kSession == null ? null : kSession.kPlayer; }
		}

		public void Fail(string strResult)
		{
			kAck["result"] = strResult;
		}

		public void Push(ChatSocket kTarget, string strName, JsonObject kPacketAck)
		{
			ltPushes.Add((kTarget, strName, kPacketAck.ToJsonString(Wire.kJsonOptions)));
		}

		public string Str(string strField)
		{
			JsonNode kNode = kReq[strField];
			return kNode == null ? null : kNode.ToString();
		}

		public long Long(string strField)
		{
			JsonNode kNode = kReq[strField];
			return kNode == null ? 0 : long.Parse(kNode.ToString());
		}

		public int Int(string strField)
		{
			return (int)Long(strField);
		}
	}

	public static class Registry
	{
		static readonly Dictionary<string, MethodInfo> dicHandlers = Collect();

		static Dictionary<string, MethodInfo> Collect()
		{
			Dictionary<string, MethodInfo> dicFound = new Dictionary<string, MethodInfo>();
			foreach (Type kType in typeof(Registry).Assembly.GetTypes())
			{
				if (!kType.Name.EndsWith("Handlers"))
				{
					continue;
				}
				foreach (MethodInfo kMethod in kType.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					ParameterInfo[] ltParams = kMethod.GetParameters();
					if (ltParams.Length == 1 && ltParams[0].ParameterType == typeof(Call))
					{
						dicFound.Add(kMethod.Name, kMethod);
					}
				}
			}
			return dicFound;
		}

		// False for a message nobody handles: it gets the success envelope only.
		public static bool Run(Call kCall)
		{
			MethodInfo kMethod;
			if (!dicHandlers.TryGetValue(kCall.strName, out kMethod))
			{
				return false;
			}
			if (kCall.kPlayer == null && kMethod.GetCustomAttribute<BeforeLoginAttribute>() == null)
			{
				kCall.Fail("__expired_session");
				return true;
			}
			try
			{
				kMethod.Invoke(null, new object[] { kCall });
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			return true;
		}
	}
}
