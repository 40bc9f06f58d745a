/*
 * Pairs one item-list data row with a needed count.
 */
using UnityEngine;

public class MakeDataClass
{
    public RowDataContainer.ItemList.DataSegment itemListData;
    public int needCount;
}
