/*
 * Ack holds ranking rows as comma-separated strings in _list. On the first read of list, each
 * string is parsed into ImmortalRank, ClanExpRank or WeeklyRank, chosen by rankType, and the
 * result is cached in _ranker. rankType and _list must therefore be set before that first read,
 * because later changes to either are ignored. Each row constructor splits its string on commas
 * and reads fields by fixed position.
 */
using System;
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFTopRankerList
    {
        /// <summary>
        /// Ack.rankType is cast to this enum. The last three names are aliases that share earlier
        /// numbers, so eImmortal equals eIMMORTAL_ACCUM (1) and eTotalAbility equals eRANK_PVP_BP
        /// (11), and both reach the same switch branches.
        /// </summary>
        public enum RankType
        {
            eIMMORTAL_ACCUM = 1,
            eCLAN_EXP = 3,
            ePVP_SINGLE_MODE = 6,
            ePVP_MULTI_MODE = 16,
            eRANK_PVP_BP = 11,
            eCHAR_EVOL = 12,
            eGAIN_GOLD = 13,
            eCLEAR_DUNGEON = 14,
            eCLEAR_TOWER = 15,
            eRANK_PVP_MULTI_BP = 18,
            ePVP_SINGLE_MODE_WEEK = 7,
            ePVP_MULTI_MODE_WEEK = 17,
            eArena = 19,
            eImmortal = eIMMORTAL_ACCUM,
            eClanExp = eCLAN_EXP,
            eTotalAbility = eRANK_PVP_BP,
        }
        /// <summary>
        /// RankBase is empty so one list can hold all three row types; a reader must cast an entry
        /// to ImmortalRank, ClanExpRank or WeeklyRank to reach its fields.
        /// </summary>
        public class RankBase
        {
            
        }
        public class ImmortalRank : RankBase
        {
            public long uid;
            public long ranking;
            public string nick;
            public int level;
            public Account.Delegatee delegatee = new Account.Delegatee();
            public int maxLvl;
            public int lapTime;
            public ClanBase clan = new ClanBase();

            /// <summary>
            /// Needs at least eleven fields in this order: uid, ranking, nick, level, delegatee
            /// idx, delegatee bg, maxLvl, lapTime, clan name, clan gid and emblemIdx. A comma
            /// inside nick or the clan name shifts every later field. Non-numeric text throws
            /// FormatException, and too few fields throw IndexOutOfRangeException.
            /// </summary>
            public ImmortalRank(string packet)
            {
                var datas = packet.Split(',');

                uid = Convert.ToInt64(datas[0]);
                ranking = Convert.ToInt64(datas[1]);
                nick = datas[2];
                level = Convert.ToInt32(datas[3]);
                delegatee.idx = Convert.ToInt32(datas[4]);
                delegatee.bg = Convert.ToInt32(datas[5]);
                maxLvl = Convert.ToInt32(datas[6]);
                lapTime = Convert.ToInt32(datas[7]);
                clan.name = Convert.ToString(datas[8]);
                clan.gid = Convert.ToInt64(datas[9]);
                clan.emblemIdx = Convert.ToInt32(datas[10]);
            }
        }
        public class WeeklyRank : RankBase
        {
            public long uid;
            public long ranking;
            public string nick;
            public int level;
            public Account.Delegatee delegatee = new Account.Delegatee();
            public long value;
            public ClanBase clan = new ClanBase();

            /// <summary>
            /// Same layout as ImmortalRank, except that one long value at position 6 replaces
            /// maxLvl and lapTime, so ten fields are needed; e.g. "9,3,A,40,2,1,5500,C,77,4" gives
            /// ranking 3, value 5500 and clan gid 77.
            /// </summary>
            public WeeklyRank(string packet)
            {
                var datas = packet.Split(',');

                uid = Convert.ToInt64(datas[0]);
                ranking = Convert.ToInt64(datas[1]);
                nick = datas[2];
                level = Convert.ToInt32(datas[3]);
                delegatee.idx = Convert.ToInt32(datas[4]);
                delegatee.bg = Convert.ToInt32(datas[5]);
                value = Convert.ToInt64(datas[6]);
                clan.name = Convert.ToString(datas[7]);
                clan.gid = Convert.ToInt64(datas[8]);
                clan.emblemIdx = Convert.ToInt32(datas[9]);
            }
        }
        public class ClanExpRank : RankBase
        {
            public long ranking;
            public long gid;
            public string name;
            public int level;
            public long exp;
            public int members;

            /// <summary>
            /// Clan rows put ranking first, then gid, name, level, exp and members, so six fields
            /// are needed; e.g. "1,500,R,12,98000,30" gives ranking 1, gid 500, level 12 and
            /// members 30.
            /// </summary>
            public ClanExpRank(string packet)
            {
                var datas = packet.Split(',');

                ranking = Convert.ToInt64(datas[0]);
                gid = Convert.ToInt64(datas[1]);
                name = datas[2];
                level = Convert.ToInt32(datas[3]);
                exp = Convert.ToInt64(datas[4]);
                members = Convert.ToInt32(datas[5]);
            }
        }
        public class Req : ReqBase
        {
            public int rankType;
            public int subKey;
        }
        public class Ack : AckBase
        {
            public int rankType;
            public int subKey;
            public List<string> _list;
            public DateTime ttl;
            public DateTime endDate;

            protected List<RankBase> _ranker;
            public List<RankBase> list
            {
                get
                {
                    // Parsing runs only when _ranker is null. _list has no initializer, so it must
                    // be assigned before this first read, or the foreach throws
                    // NullReferenceException.
                    if (_ranker == null)
                    {
                        _ranker = new List<RankBase>();

                        foreach (string packet in _list)
                        {
                            RankBase rank = null;

                            // The int is cast without a range check, so any value reaches the
                            // switch.
                            switch ((RankType)rankType)
                            {
                                case RankType.eIMMORTAL_ACCUM:
                                    {
                                        rank = new ImmortalRank(packet);
                                    }
                                    break;
                                case RankType.eCLAN_EXP:
                                    {
                                        rank = new ClanExpRank(packet);
                                    }
                                    break;
                                case RankType.ePVP_SINGLE_MODE:
                                case RankType.eRANK_PVP_BP:
                                case RankType.eCHAR_EVOL:
                                case RankType.eGAIN_GOLD:
                                case RankType.eCLEAR_DUNGEON:
                                case RankType.eCLEAR_TOWER:
                                case RankType.ePVP_MULTI_MODE:
                                case RankType.eRANK_PVP_MULTI_BP:
                                    {
                                        rank = new WeeklyRank(packet);
                                    }
                                    break;
                            }

                            // The row is added even when no case matched. Types such as eArena
                            // (19), ePVP_SINGLE_MODE_WEEK (7) and ePVP_MULTI_MODE_WEEK (17)
                            // therefore give one null entry per string, and list keeps the same
                            // length as _list.
                            _ranker.Add(rank);
                        }
                    }

                    return _ranker;
                }
            }
        }
    }
}
