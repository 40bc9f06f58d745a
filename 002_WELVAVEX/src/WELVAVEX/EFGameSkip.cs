using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Common skip shapes that the dungeon, tower and sanctum skips extend.
/// </summary>
public class EFGameSkip
{
    public class Req : GameStart.Req
    {
        /// <summary>
        /// How many clears to skip.
        /// </summary>
        public int count;
	};				// Req
    
	public class Ack : GameStart.Ack
	{
        /// <summary>
        /// One reward entry for each skipped clear.
        /// </summary>
        public List<GameReward> rewards = new List<GameReward>();  	// 소탕한 스테이지의 클리어 보상을 클라이언트로 보낸다.
        public List<GameEnd.Ack.Character> characters = new List<GameEnd.Ack.Character>();
        public Asset asset = new Asset();
	}; // Ack
}; // EFGameSkip
}
