// Stands in for the game server: the guest book (a board of posts per character group, served on
// the guest-book port) and the game server's EFGuestBookGetKey.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class GuestBookPost
	{
		public long lSeqNo;
		public Player kWriter;
		public string strContext;
		public string strDate;
		public HashSet<long> ltRecommenders = new HashSet<long>();

		public JsonObject Node()
		{
			return new JsonObject
			{
				["seqNo"] = lSeqNo,
				["uid"] = kWriter.lUid,
				["nick"] = kWriter.strNick,
				["level"] = kWriter.iLevel,
				["recommend"] = ltRecommenders.Count,
				["date"] = strDate,
				["context"] = strContext,
			};
		}
	}

	public static class GuestBookHandlers
	{
		const int BestCount = 3;

		// The write key is the session key: no check beyond the session.
		public static void EFGuestBookGetKey(Call kCall)
		{
			kCall.kAck["authKey"] = kCall.kSession.strKey;
		}

		public static void EFGuestBookWrite(Call kCall)
		{
			GuestBookPost kPost = new GuestBookPost();
			kPost.lSeqNo = ++kCall.kWorld.lLastSeqNo;
			kPost.kWriter = kCall.kPlayer;
			kPost.strContext = kCall.Str("context");
			kPost.strDate = Wire.Now();
			Board(kCall).Add(kPost);
		}

		// Newest first, older than seqNo (0 = from the newest), at most count posts.
		public static void EFGuestBookList(Call kCall)
		{
			long lBefore = kCall.Long("seqNo");
			IEnumerable<GuestBookPost> ltPosts = Board(kCall).AsEnumerable().Reverse().Where(kPost => lBefore == 0 || kPost.lSeqNo < lBefore).Take(kCall.Int("count"));
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["books"] = new JsonArray(ltPosts.Select(kPost => (JsonNode)kPost.Node()).ToArray());
		}

		public static void EFGuestBookBestList(Call kCall)
		{
			IEnumerable<GuestBookPost> ltPosts = Board(kCall).Where(kPost => kPost.ltRecommenders.Count > 0).OrderByDescending(kPost => kPost.ltRecommenders.Count).Take(BestCount);
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["best"] = new JsonArray(ltPosts.Select(kPost => (JsonNode)kPost.Node()).ToArray());
		}

		// One recommendation per player and post.
		public static void EFGuestBookRecommend(Call kCall)
		{
			GuestBookPost kPost = Board(kCall).Find(kFound => kFound.lSeqNo == kCall.Long("seqNo"));
			if (kPost != null)
			{
				kPost.ltRecommenders.Add(kCall.kPlayer.lUid);
			}
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["seqNo"] = kCall.Long("seqNo");
			kCall.kAck["recommend"] = kPost == null ? 0 : kPost.ltRecommenders.Count;
		}

		// Only the writer removes a post.
		public static void EFGuestBookDel(Call kCall)
		{
			Board(kCall).RemoveAll(kPost => kPost.lSeqNo == kCall.Long("seqNo") && kPost.kWriter == kCall.kPlayer);
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["seqNo"] = kCall.Long("seqNo");
		}

		static List<GuestBookPost> Board(Call kCall)
		{
			List<GuestBookPost> ltBoard;
			int iCharGrp = kCall.Int("charGrp");
			if (!kCall.kWorld.dicGuestBooks.TryGetValue(iCharGrp, out ltBoard))
			{
				ltBoard = new List<GuestBookPost>();
				kCall.kWorld.dicGuestBooks.Add(iCharGrp, ltBoard);
			}
			return ltBoard;
		}
	}
}
