/*
 * Ack holds stages as comma-separated strings in _list. On the first read, stages parses each
 * string into a Stage keyed by its idx and caches the result in _stages. Changes made to _list
 * after that read are not picked up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVAVEX
{
    public class EFClanDungeonList
    {
        public class Req : ReqClan
        {
        }
        public class Ack : AckBase
        {
            public long clearIdx;
            public List<string> _list;
            protected Dictionary<long, Stage> _stages;

            public Dictionary<long, Stage> stages
            {
                get
                {
                    // The null check makes parsing run only once; _list must be non-null by the
                    // first read, or the foreach throws NullReferenceException.
                    if(_stages == null)
                    {
                        _stages = new Dictionary<long, Stage>();

                        foreach (string stagePacket in _list)
                        {
                            Stage stage = new Stage(stagePacket);
                            // If a later string has the same idx, its Stage overwrites the earlier
                            // one.
                            _stages[stage.idx] = stage;
                        }
                    }

                    return _stages;
                }
            }
            
            public class Stage
            {
                public Stage() { }
                public Stage(string packet)
                {
                    // Fields are read by position as idx, state, health and joinNum; e.g.
                    // "5,1,1000,3" gives idx 5, state 1, health 1000 and joinNum 3. Extra fields
                    // are ignored, fewer than four throw IndexOutOfRangeException, and non-numeric
                    // text throws FormatException.
                    var datas = packet.Split(',');

                    idx = System.Convert.ToInt64(datas[0]);
                    state = System.Convert.ToInt32(datas[1]);
                    health = System.Convert.ToInt64(datas[2]);
                    joinNum = System.Convert.ToInt32(datas[3]);
                }

                public long idx;
                public int  state;

                public long health;
                public int joinNum;
            }
        }
    }
}
