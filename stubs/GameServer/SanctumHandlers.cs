// Stands in for the game server: the spirit sanctum. Its ladder holds four positions, each an
// opponent from the other named players, nearest in level first (a player stands in several
// positions when fewer are there). The position to fight is the first not won; a reset ticket
// (currency 33) draws a new ladder.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SanctumHandlers
	{
		const int Positions = 4;
		const int ResetTicket = 33;
		const int TicketReset = 1;

		public static void EFSanctumList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset = null;
			if (kCall.Int("reset") == TicketReset && kPlayer.ltSanctum != null)
			{
				if (!kPlayer.Change(ResetTicket, -1, out kAsset))
				{
					kCall.Fail("__lack_currency");
					return;
				}
				kPlayer.ltSanctum = null;
			}
			if (kPlayer.ltSanctum == null)
			{
				List<Player> ltOthers = new List<Player>();
				foreach (Player kOther in kCall.kWorld.dicPlayers.Values)
				{
					if (kOther != kPlayer && kOther.strNick.Length > 0)
					{
						ltOthers.Add(kOther);
					}
				}
				if (ltOthers.Count == 0)
				{
					kCall.Fail("__pvp_empty");
					return;
				}
				ltOthers.Sort((a, b) =>
				{
					int iA = Math.Abs(a.iLevel - kPlayer.iLevel), iB = Math.Abs(b.iLevel - kPlayer.iLevel);
					return iA != iB ? iA.CompareTo(iB) : a.lUid.CompareTo(b.lUid);
				});
				kPlayer.ltSanctum = new List<SanctumSlot>();
				for (int i = 0; i < Positions; ++i)
				{
					kPlayer.ltSanctum.Add(new SanctumSlot { lUid = ltOthers[i % ltOthers.Count].lUid });
				}
			}
			JsonObject kList = new JsonObject();
			int iPos = 0;
			for (int i = 0; i < kPlayer.ltSanctum.Count; ++i)
			{
				SanctumSlot kSlot = kPlayer.ltSanctum[i];
				Player kOpponent;
				kCall.kWorld.dicPlayers.TryGetValue(kSlot.lUid, out kOpponent);
				if (iPos == 0 && kSlot.iWin != 1)
				{
					iPos = i + 1;
				}
				kList[(i + 1).ToString()] = new JsonObject
				{
					["uid"] = kSlot.lUid,
					["nick"] = kOpponent == null ? "0" : kOpponent.strNick,
					["level"] = kOpponent == null ? 0 : kOpponent.iLevel,
					["bWin"] = kSlot.iWin,
					["historyKey"] = kSlot.strHistoryKey,
					["reward"] = kSlot.iReward,
					["delegatee"] = kOpponent == null ? new JsonObject() : kOpponent.kDelegatee.DeepClone(),
				};
			}
			kCall.kAck["pos"] = iPos;
			kCall.kAck["listInfo"] = kList;
			Player kNext;
			if (iPos > 0 && kCall.kWorld.dicPlayers.TryGetValue(kPlayer.ltSanctum[iPos - 1].lUid, out kNext))
			{
				kCall.kAck["opponent"] = PvPHandlers.Member(kNext);
			}
			kCall.kAck["sanctumTicket"] = new JsonObject { ["count"] = kPlayer.GetCurrency(ResetTicket), ["date"] = DateTime.Now.ToString(Wire.TimeFormat) };
			if (kAsset != null)
			{
				kCall.kAck["asset"] = kAsset;
			}
		}
	}
}
