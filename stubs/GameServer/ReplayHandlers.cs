// Stands in for the game server: a recorded arena battle's replay by its history key; flag 0 when
// no battle was kept under it.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ReplayHandlers
	{
		public static void EFReplayDataGet(Call kCall)
		{
			JsonObject kReplay;
			if (!kCall.kWorld.dicReplays.TryGetValue(kCall.Str("historyKey") ?? "", out kReplay))
			{
				kCall.kAck["flag"] = 0;
				return;
			}
			foreach (var kField in kReplay)
			{
				kCall.kAck[kField.Key] = kField.Value.DeepClone();
			}
			kCall.kAck["flag"] = 1;
		}
	}
}
