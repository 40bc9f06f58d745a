using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for tower info.
/// </summary>
public class EFTowerInfo
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req
    
    public class Ack : AckBase
    {
        public DateTime resetDate;					// 리셋 타임
        public int weekIdx;							// 위클리에 해당하는 편성 Idx

        /// <summary>
        /// Builds the map from _towers on first access only, keyed by dgIdx; a repeated dgIdx keeps
        /// the last entry. Changes to _towers after that first access never show up, and a null
        /// _towers throws here.
        /// </summary>
        public Dictionary<long, Tower> towers { get { if (false == bInit) { bInit = true; foreach (string json in _towers) { Tower iTower = new Tower(json); _map[iTower.dgIdx] = iTower; } } return _map; } }
        /// <summary>
        /// Raw JSON strings, each parsed into a Tower on demand.
        /// </summary>
        public List<string> _towers;					            // Tower(Tbl) - 주사위
        /// <summary>
        /// Protected and marked once the map is built, so the parse runs at most once per instance.
        /// </summary>
        protected bool bInit = false;
        protected Dictionary<long, Tower> _map = new Dictionary<long, Tower>();
    }; // Ack
}; // EFTowerInfo
}
