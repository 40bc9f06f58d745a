/*
 * Req sends EFUpdateMyData.Req.UptData entries through ReqClan; Ack adds no fields.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFUpdateClanData
    {
        public class Req : ReqClan
        {
            public List<EFUpdateMyData.Req.UptData> uptDatas = new List<EFUpdateMyData.Req.UptData>();
        }
        public class Ack : AckBase
        {

        }
    }
}
