using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for sending the result of a friend boss fight.
/// </summary>
public class EFFriendBossEnd
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        /// <summary>
        /// Must echo the game key the client holds for this fight.
        /// </summary>
        public long gameKey;						// 클라용 GameKey
        public long damage;						    // 데미지
        public List<Character> characters = new List<Character>();
    
        public class Character
        {
            public long charGrp;					// 캐릭터 그룹 인덱스
            public int grade;						// 등급
            public int health;						// 체력
                    
            /// <summary>
            /// Damage per die, keyed by string because JSON object keys are strings.
            /// </summary>
            public Dictionary<string, long> damages = new Dictionary<string, long>();     // 주사위별 데미지
            public List<int> stats = new List<int>();					                        // 스텟.
        }; // Character
    }; // Req

    public class Ack : AckBase
    {
        /// <summary>
        /// Updated boss state; not initialised, so it can be null.
        /// </summary>
        public EFFriendBossList.Boss boss;
        public GameReward rewards = new GameReward();				// 보상
        public Account.TimeGenAsset energy = new Account.TimeGenAsset();    // 정수
    }; // Ack
}; // EFFriendBossEnd
}
