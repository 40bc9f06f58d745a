/*
 * Req carries a list of UptData records, each holding a string key, three string values and a
 * charGid; Ack returns a full Account. Each constructor creates its list or Account, so neither
 * field starts null.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFUpdateMyData
    {
        public class Req : ReqBase
        {
            public class UptData
            {
                public string key;
                public string value1;
                public string value2;
                public string value3;
                public string charGid;
            }

            public List<UptData> uptDatas;

            public Req()
            {
                uptDatas = new List<UptData>();
            }
        }
        public class Ack : AckBase
        {
            public Account account;
            public Ack()
            {
                account = new Account();
            }
        }
    }
}
