using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for scouting history stats by key.
/// </summary>
public class EFSanctumHistory {

    public class Req : ReqBase {	            // LET BE CAREFUL!
        public string historyKey;					// HistoryKey
    }; // Req

    public class Ack : AckBase {
		/// <summary>
		/// Values of flag.
		/// </summary>
		public enum RESULT
		{
			OK = 1,
		}
		public int flag;						// 불러오기 여부에 대한 flag
	    public Dictionary<string, CharacterStats> teamStats = new Dictionary<string, CharacterStats>();
	    public Dictionary<string, CharacterStats> opponentStats = new Dictionary<string, CharacterStats>();
	};  // Ack
}
}
