/*
 * Rebuilds the member list of a ruins section, sorted by best point value with the highest first,
 * adding one MainMemberListItem per member. It then resets scrolling and layout and records the
 * section's dungeon and stage as selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SeltelinUnityLib;

public class MainMemberSheet : MonoBehaviour
{
    public UILabel      kStatusMessageLabel;
    public UIScrollView kMemberScrollView;
    public UIGrid       kMemberGrid;
    public GameObject   kpfRuinsMemberListItem;

    public void InitPropertys(FriendBossMainRuinsListItem kRuinsListItem)
    {
        WELVAVEX.EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();
        if (kSectionData == null || kSectionData.joins == null) return;

        NGUITools.RemoveAllChild(kMemberGrid.gameObject);

        List<WELVAVEX.EFFriendBossList.Join> joins = kSectionData.joins.Values.ToList();
        // Comparing B to A gives descending order.
        joins.Sort((WELVAVEX.EFFriendBossList.Join kCompareA, WELVAVEX.EFFriendBossList.Join kCompareB) => kCompareB.max.CompareTo(kCompareA.max));

        foreach (WELVAVEX.EFFriendBossList.Join kMemberData in joins.ToArray())
        {
            AddMemberListItem(kMemberData);
        }

        kMemberScrollView.ResetPosition();
        kMemberGrid.Reposition();

        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1401L));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(kSectionData.idx));
    }

    public void AddMemberListItem(WELVAVEX.EFFriendBossList.Join kMember)
    {
        GameObject kRankingListItemObj = NGUITools.AddChild(kMemberGrid.gameObject, kpfRuinsMemberListItem);

        if (kRankingListItemObj != null)
        {
            MainMemberListItem kItemComponent = kRankingListItemObj.GetComponent<MainMemberListItem>();
            if (kItemComponent != null)
            {
                // The child count is read after AddChild, so it includes the new row: the first
                // member added gets rank 1 and the second gets rank 2.
                kItemComponent.InitializeWidgets(kMember, kMemberGrid.GetChildList().Count);
            }
        }
    }
}
