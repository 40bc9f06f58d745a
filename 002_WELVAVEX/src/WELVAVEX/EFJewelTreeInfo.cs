/*
 * Ack holds entries as raw strings in _list, and items turns each string into a JewelTree keyed by
 * that JewelTree's idx.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFJewelTreeInfo
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public List<string> _list = new List<string>();

            public Dictionary<int, JewelTree> items
            {
                get
                {
                    // The dictionary is rebuilt on every read, with no caching; if two strings
                    // share an idx, the later one replaces the earlier.
                    Dictionary<int, JewelTree> itemDic = new Dictionary<int, JewelTree>();

                    foreach (string data in _list)
                    {
                        JewelTree jewelTree = new JewelTree(data);
                        itemDic[jewelTree.idx] = jewelTree;
                    }

                    return itemDic;
                }
            }
        }
    }
}
