/*
 * Fetches stored battle stats for one history entry, chosen by type and key, returning a flag and
 * three stat maps for each side.
 */
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
public class EFMultiPvPHistoryStats {

	public class Req : ReqBase {	            // LET BE CAREFUL!
		public int type;							// HistoryType
		/// <summary>
		/// Takes the historyKey string found in each EFMultiPvPHistory result entry.
		/// </summary>
		public string historyKey;					// HistoryKey
    }; // Req

    public class Ack : AckBase {
		public int flag;								// 불러오기 여부에 대한 flag
        /// <summary>
        /// Each side has three maps, matching the layout of the draw and link-end replies.
        /// </summary>
        public Dictionary<string, CharacterStats> teamStats1 = new Dictionary<string, CharacterStats>();
        public Dictionary<string, CharacterStats> teamStats2 = new Dictionary<string, CharacterStats>();
        public Dictionary<string, CharacterStats> teamStats3 = new Dictionary<string, CharacterStats>();
        public Dictionary<string, CharacterStats> opponentStats1 = new Dictionary<string, CharacterStats>();
        public Dictionary<string, CharacterStats> opponentStats2 = new Dictionary<string, CharacterStats>();
        public Dictionary<string, CharacterStats> opponentStats3 = new Dictionary<string, CharacterStats>();
	};  // Ack
}
}
