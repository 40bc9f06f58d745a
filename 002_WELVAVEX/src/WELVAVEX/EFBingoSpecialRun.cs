/*
 * Ack has the same shape as EFBingoRun.Ack and reuses its Pos, but an Asset replaces the energy
 * field; Req has no fields of its own.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBingoSpecialRun
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public EFBingoRun.Pos board = new EFBingoRun.Pos();
            public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
            public List<int> bingoList = new List<int>();
            public GameReward rewards = new GameReward();
            public Asset asset = new Asset();
        }
    }
}
