/*
 * Ack returns a board Pos, the reward list, an int bingoList, a GameReward and the BingoEnergy;
 * Req has no fields of its own.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBingoRun
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public Pos board = new Pos();
            public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
            public List<int> bingoList = new List<int>();
            public GameReward rewards = new GameReward();
            public EFBingoInfo.BingoEnergy energy = new EFBingoInfo.BingoEnergy();
        }
        /// <summary>
        /// An x, y pair that EFBingoSpecialRun.Ack also uses.
        /// </summary>
        public class Pos
        {
            public int x;
            public int y;
        }
    }
}
