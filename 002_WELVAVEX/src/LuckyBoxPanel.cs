/*
 * Runs a gacha shop screen that places one box prefab per available shop category on a ring around
 * a shared root. The player turns the ring by clicking, by the side buttons or by dragging, and
 * the title, price, timer and event labels are filled for whichever category sits at the front.
 * Init fetches the scene objects from the app state, SetData builds the category list and SetJewel
 * builds the ring and picks the first focus; every turn ends in SetFocusData. A purchase sends a
 * shop request, and its callback updates local data and plays the opening animation.
 * LuckyBoxReset, fired by events and by countdown timers, restores the screen and reloads its
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WELVAVEX;

/// <summary>
/// BoxDataList, ItemList and JewelInfoList are index-aligned: SetJewel builds ItemList[i] and
/// JewelInfoList[i] from BoxDataList[i], and FocusIndex is used as an index into all of them, so
/// any change to one list's order must be made to the others too.
/// </summary>
public class LuckyBoxPanel : BasePanel
{
    // 가운데 런타임에 생성되는 프리팹.
    public GameObject NPC;                                      // NPC
    /// <summary>
    /// Init replaces this with the object returned for "GetJewelCamera" and reads its Animator into
    /// the field below.
    /// </summary>
    public GameObject JewelCamera;                              // 카메라
    /// <summary>
    /// Cached once in Init. ShopBuyCallback sets bOnce or bTenth to true, and LuckyBoxReset sets
    /// both back to false.
    /// </summary>
    private Animator JewelCameraAnimator;                       // 카메라 애니메이터

    /// <summary>
    /// Init replaces this with the object returned for "GetJewelRoot". SetJewel removes every child
    /// of this root before rebuilding, so anything else parented here is destroyed on each rebuild.
    /// </summary>
    public GameObject JewelRoot;                                // 메인 Root

    /// <summary>
    /// Template that SetJewel instantiates once per category. It must carry a JewelItemRoot
    /// component, because the build, every turn and the purchase animation call
    /// GetComponent&lt;JewelItemRoot&gt;() on each copy.
    /// </summary>
    public GameObject JewelItemRootObj;                         // Item Root(보석)
    /// <summary>
    /// Holds one JewelInfoItem per ring entry, parented to this panel rather than to JewelRoot. For
    /// that reason SetJewel destroys these explicitly and also takes them out of
    /// DirectionHideGroupList before a rebuild.
    /// </summary>
    List<GameObject> JewelInfoList = new List<GameObject>();    // Item Info(가챠설명)

    /// <summary>
    /// The drag surface. Init attaches OnDrag and DragEnd to its UIEventListener.
    /// </summary>
    public GameObject MidBackObject;

    public UILabel TitleLabel;                                      // 타이틀
    public UISprite TitleBGImage;                                   // 타이틀 배경이미지
    public UILabel DescLabel;                                       // 설명(Vip가챠)
    public UILabel FullDescLabel;                                   // 설명(가챠)
    public GameObject RewardInfoEventGroup;                         // 보상Info Event
    public GameObject RewardItemRoot;                               // Vip이벤트 보상 아이템 Root
    public GameObject CommonItemObj;                                // 공용아이템
    public GameObject TimeGroup;                                    // Time 타이틀 Root
    public UILabel TimeTitleLabel;                                  // Time 타이틀
    public UILabel TimeLabel;                                       // 남은시간
    public GameObject BuyButton;                                    // 구입버튼
    public GameObject BuyBigButton;                                 // 구입버튼(큰것)
    public GameObject MultiBuyButton;                               // 구입버튼(Multi)
    public GameObject FreeButton;                                   // 무료구매Button
    public GameObject FreeTicketButton;                             // 무료구매Button(티켓)

    public GameObject BuyEventGroup;                                // 이벤트Label그룹(일반)
    public GameObject BuyBigEventGroup;                             // 이벤트Label그룹(Vip)
    public GameObject MultiBuyEventGroup;                           // 이벤트Label그룹(Multi)

    public UILabel BuyLabel;                                        // 구입버튼 텍스트
    public UILabel BuyBigLabel;                                     // 구입버튼 텍스트(유료가챠_Vip)
    public UILabel MultiBuyLabel;                                   // 구입버튼 텍스트(Multi)
    public UILabel FreeButtonLabel;                                 // 무료구매Button 텍스트
    public UILabel FreeTicketLabel;                                 // 무료구매Button 텍스트(티켓)
    public UISprite BuyCostImage;                                   // 구입버튼 이미지
    public UISprite BuyBigCostImage;                                // 구입버튼 이미지(유료가챠_Vip)
    public UISprite MultiBuyCostImage;                              // 구입버튼 이미지(Multi)
    public UISprite FreeTicketImage;                                // 무료구매Button 이미지(티켓)
    public UILabel BuyCostLabel;                                    // 구입버튼 가격
    public UILabel BuyBigCostLabel;                                 // 구입버튼 가격(유료가챠_Vip)
    public UILabel MultiBuyCostLabel;                               // 구입버튼 가격(Multi)
    public UILabel BuyEventLabel;                                   // 이벤트Label(일반)
    public UILabel BuyBigEventLabel;                                // 이벤트Label 텍스트(유료가챠_Vip)
    public UILabel MultiBuyEventLabel;                              // 이벤트Label 텍스트(Multi)
    public GameObject MileageGroup;                                 // 천장그룹
    public UILabel MileageDescLabel;                                // 천장설명
    public UILabel MileageProgressLabel;                            // 천장진행도 Label
    public UISlider MileageSlider;                                  // 천장진행도
    public GameObject VipDescGroup;                                 // 유료가챠_Vip 설명그룹
    public UILabel VipDescLabel;                                    // 유료가챠_Vip 설명

    /// <summary>
    /// Index into BoxDataList and ItemList of the category shown in front. Every turn method wraps
    /// it into 0..RotateList.Count-1. SetJewel does not reset it; it only moves it by shifting the
    /// ring, so it keeps its value across rebuilds.
    /// </summary>
    private int FocusIndex = 0;                                     // 카테고리 인덱스(0~max)
    public GameObject JewelInfoItemObj;                             // JewelInfoItem 오브젝트

    /// <summary>
    /// SetData fills this in a fixed order: the gold entry, the key entry, the VIP entry when
    /// VIP_RandomBox_View is 1, then the four gemstone entries once the unlock stage is cleared.
    /// That gives 2, 3, 6 or 7 entries.
    /// </summary>
    private List<RowDataContainer.ShopCategory.DataSegment> BoxDataList = new List<RowDataContainer.ShopCategory.DataSegment>();
    /// <summary>
    /// Y angle for each ring slot, built in SetJewel. Slot 0 is 0 degrees, the front.
    /// JewelItemRoot.Rotate receives RotateList[slot] whenever an item moves to a new slot.
    /// </summary>
    private List<float> RotateList = new List<float>();             // 가운데 보석 Y축 회전 List
    /// <summary>
    /// One ring item per BoxDataList entry, in the same order. Each item's current slot is read
    /// from its JewelItemRoot.CurrentIndex, which the code uses as an index into RotateList.
    /// </summary>
    private List<GameObject> ItemList = new List<GameObject>();     // 가운데 Jewelry
    /// <summary>
    /// Despite its name, this is compared against Category_Type values in SetJewel. It is held
    /// while BoxDataList is still empty so that VipBoxGetGoodsCallback can pass it on once the VIP
    /// data arrives.
    /// </summary>
    private int ReserveIndex = -1;                                  // 처음 보여줄 인덱스

    /// <summary>
    /// Passed unchanged to every JewelItemRoot.SetItem call when the ring is built.
    /// </summary>
    public float fRadius = 0.5f;                                    // 원 Radius
    /// <summary>
    /// Objects faded to alpha 0 over 0.5 seconds when a purchase animation starts, and back to 1
    /// over 0.1 seconds in LuckyBoxReset. It holds the inspector entries plus the info items that
    /// SetJewel appends.
    /// </summary>
    public List<GameObject> DirectionHideGroupList = new List<GameObject>();    // 연출 중 On/Off 하는 것들

    public AudioClip SwapSound;
    /// <summary>
    /// ShopBuyCallback plays every non-null clip in this array one after another in the same frame
    /// when the result holds exactly one reward. MultiOpenSound is used for any other count.
    /// </summary>
    public AudioClip[] SingleOpenSound;
    public AudioClip[] MultiOpenSound;

    /// <summary>
    /// Threshold on the horizontal delta of a single drag event. A larger delta turns the ring at
    /// once, and a smaller one is only remembered for DragEnd.
    /// </summary>
    public float fDragPower = 2.0f;                                 // 드래그 파워.
    /// <summary>
    /// The last delta that stayed under fDragPower. A strong drag resets it to 0, and DragEnd
    /// clears it after use.
    /// </summary>
    private float LastDragPower = 0.0f;                             // 마지막 드래그

    /// <summary>
    /// Puts every shared widget back to empty text or hidden. Each SetFocusData branch then turns
    /// on only what its category needs. Without this, buttons and labels from the previously
    /// focused category would stay visible.
    /// </summary>
    void InitPrefab()// 프리팹 초기화
    {
        TitleLabel.text = string.Empty;         // 타이틀
        FullDescLabel.text = string.Empty;      // 설명(가챠)
        DescLabel.text = string.Empty;          // 설명(Vip가챠)
        RewardInfoEventGroup.SetActive(false);  // 보상Info Event
        BuyButton.SetActive(false);             // 구입버튼
        BuyBigButton.SetActive(false);          // 구입버튼(Vip)
        MultiBuyButton.SetActive(false);        // 구입버튼(Multi)
        FreeButton.SetActive(false);            // 무료구매Button
        FreeTicketButton.SetActive(false);      // 무료구매Button(티켓)
        BuyEventGroup.SetActive(false);         // 이벤트Group
        BuyBigEventGroup.SetActive(false);      // 이벤트Label그룹(Vip)
        MultiBuyEventGroup.SetActive(false);    // 이벤트Label그룹(Multi)
        TimeGroup.SetActive(false);             // 남은시간Group
        MileageGroup.SetActive(false);          // 천장Group
        VipDescGroup.SetActive(false);          // Vip설명그룹

        // SetVipCharacter refills this root only when the VIP category is focused. Clearing it
        // here removes old VIP rewards whenever another category takes focus.
        Util.RemoveAllChild(RewardItemRoot, false);         // VIP가챠 보상 아이템 리스트
    }

    // 초기화
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Both handlers are attached to the same listener object, so a drag over MidBackObject
        // turns the ring step by step and the release may add one more step.
        UIEventListener.Get(MidBackObject).onDrag = OnDrag;         // 드래그
        UIEventListener.Get(MidBackObject).onDragEnd = DragEnd;     // 드래그End

        // The three ReturnNotify lookups below run after this notify. JewelCameraAnimator is read
        // straight from the returned camera, so the camera lookup has to return an object.
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
        JewelRoot = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelRoot") as GameObject;        // 프리팹의 JewelRoot를 찾아놓는다.
        NPC = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelNPC") as GameObject;               // NPC저장
        JewelCamera = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelCamera") as GameObject;     // 카메라 저장
        JewelCameraAnimator = JewelCamera.GetComponent<Animator>();                                                                       // 카메라 Animator

        // Only LuckyBoxReset is registered here. VipBoxGetGoodsCallback and BuyGoodsAccLimit are
        // registered in Start, and Destroy removes all three.
        EventListener.RegistEvent(LuckyBoxReset);     // 타임아웃 이벤트(연출이 재생중일 때 상점 우측상단 갱신됨)

        // SetData runs before ReserveIndex is set from the relay data. If SetData returns early to
        // wait for VIP goods, SetJewel below finds an empty list and returns without clearing
        // ReserveIndex, which VipBoxGetGoodsCallback then reuses.
        SetData();                          // 기본데이터세팅
        ReserveIndex = -1;
        // Only an int relay value is taken. It is a category type such as DIA_LUCKY, and SetJewel
        // uses it to choose the first focus.
        if (data != null && data.relayValue is int)
        {
            ReserveIndex = (int)data.relayValue;
        }
        SetJewel(ReserveIndex);             // 가챠데이터 Set
    }

    // 가운데 보석 생성
    void SetJewel(int ReserveFocusIndex = -1)
    {
        // With no categories there is nothing to place; SetData leaves the list empty while it
        // waits for the VIP goods request. The method exits before ReserveIndex is cleared, so the
        // reserved category survives until the rebuild.
        if (BoxDataList.Count == 0)
        {
        return;
        }
        // The reserve is used once. Later rebuilds fall back to the automatic choice unless a new
        // value is passed.
        ReserveIndex = -1;

        // The old ring items are children of JewelRoot and go with RemoveAllChild. The info items
        // hang under this panel, so they are destroyed one by one and first removed from the fade
        // list, so that no destroyed object is tweened later.
        ItemList.Clear();     // 리스트 초기화
        NGUITools.RemoveAllChild(JewelRoot);        // 기존에 있는 Child 제거
        for (int i = 0; i < JewelInfoList.Count; i++)
        {
            DirectionHideGroupList.Remove(JewelInfoList[i]);
            Destroy(JewelInfoList[i]);
        }
        JewelInfoList.Clear();
        RotateList.Clear();

        // Item 0 stays at 0 degrees in front, and items 1..Count-1 are spread from 90 to 270
        // degrees behind it. With 7 entries totalCount is 5, so items 1 to 6 get 90, 126, 162,
        // 198, 234 and 270. With 2 entries totalCount is clamped to 1 and item 1 sits at 90.
        int totalCount = Mathf.Max(BoxDataList.Count - 2, 1);
        for (int i = 0; i < BoxDataList.Count; i++)
        {
            GameObject NewItemRootObj = Instantiate(JewelItemRootObj) as GameObject;
            NewItemRootObj.name = i.ToString();
            ItemList.Add(NewItemRootObj);
            NewItemRootObj.transform.parent = JewelRoot.transform;
            NewItemRootObj.transform.localPosition = Vector3.zero;
            NewItemRootObj.transform.localScale = Vector3.one;
            NewItemRootObj.transform.localEulerAngles = Vector3.zero;
            if (i != 0)
            {
                // Mathf.Lerp clamps its factor to 0..1. With 3 entries totalCount is 1, so item 1
                // gets factor 0 (90 degrees) and item 2 gets factor 1 (270 degrees).
                NewItemRootObj.transform.localEulerAngles = Variable.GetVector3(0.0f, Mathf.Lerp(90.0f, 270.0f, ((float)i - 1.0f) / (float)totalCount), 0.0f);
            }
            // RotateList is filled in the same loop, so slot i's angle equals item i's starting
            // angle. The turn methods rely on this to move items between slots.
            RotateList.Add(NewItemRootObj.transform.localEulerAngles.y);
            NewItemRootObj.GetComponent<JewelItemRoot>().SetItem(fRadius, i, NewItemRootObj.transform.localEulerAngles.y, BoxDataList[i]);

            // 뉴(New)표시 - 무료가챠면 항상 표시되게 해준다.
            RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[i].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment freeMultiGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(freeGoodsData));  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            // The two free categories are always marked new. Any other category is marked new only
            // while it has at least one free ticket left.
            bool bNew = false;  // 항상 보이게 한 경우
            if (BoxDataList[i].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE ||
                BoxDataList[i].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
            {
                bNew = true;
            }
            else
            {
                int leftCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(freeMultiGoodsData.Category.ToString());
                if (leftCount > 0)
                {
                    bNew = true;
                }
            }
            NewItemRootObj.GetComponent<JewelItemRoot>().SetNewLabel(bNew);
            NewItemRootObj.GetComponent<JewelItemRoot>().OnClick = ItemOnClick; // 클릭하였을 때 이벤트

            // 가챠설명 항목들
            GameObject NewInfoItem = Instantiate(JewelInfoItemObj) as GameObject;
            NewInfoItem.transform.parent = this.transform;
            NewInfoItem.transform.localScale = Vector3.one;

            // 가챠할 때 나오는 캐릭터 아이콘을 천장적용 1회차의 그것으로 표시한다.
            RowDataContainer.Goods.DataSegment mileageStartGoods = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeMultiGoodsData.Category, 10);
            int itemIndex = mileageStartGoods == null ? freeMultiGoodsData.Index : mileageStartGoods.Index;
            NewInfoItem.GetComponent<JewelInfoItem>().SetPlayer(NewItemRootObj.GetComponent<JewelItemRoot>().ItemObj, freeMultiGoodsData.Name, bNew, TableManager.IsPercentEventByLuckyBox(itemIndex));
            JewelInfoList.Add(NewInfoItem);
            // Info items are added here so they fade out with the rest during the opening
            // animation. Entries from earlier rebuilds are removed before the ring is rebuilt.
            DirectionHideGroupList.Add(NewInfoItem);
        }

        // 우선순위정렬
        List<RowDataContainer.ShopCategory.DataSegment> pShopCategoryDataList = new List<RowDataContainer.ShopCategory.DataSegment>(BoxDataList);
        pShopCategoryDataList.Sort(new Comparison<RowDataContainer.ShopCategory.DataSegment>(SortByPriority));

        int newFocusIndex = 0;

        List<int> focusCategoryList = new List<int>();

        // ReserveFocusIndex값이 있으면 먼저 찾아온다.
        if (ReserveFocusIndex != -1)
        {
            focusCategoryList.Add(ReserveFocusIndex);
        }
        else
        {
            // 1. 열쇠무료
            int ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY).ToString());
            if (ticketCount > 0)
            {
                focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY);
                focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE);
            }

            // 젬스톤 가챠 해금 스테이지
            RowDataContainer.StageInfo.DataSegment selectStageInfoData = TableManager.GetStageInfoByStageID((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);

            if (focusCategoryList.Count <= 0 && selectStageInfoData != null &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(selectStageInfoData.DungeonID) &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon()[selectStageInfoData.DungeonID].stages.Count >= selectStageInfoData.StageOrder &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon()[selectStageInfoData.DungeonID].stages[selectStageInfoData.StageOrder - 1].stars > 0)
            {
                // 힘 젬스톤
                ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L).ToString());
                if (focusCategoryList.Count <= 0 && ticketCount > 0)
                {
                    focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L);
                }

                // 지능 젬스톤
                ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S).ToString());
                if (focusCategoryList.Count <= 0 && ticketCount > 0)
                {
                    focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S);
                }

                // 민첩 젬스톤
                ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C).ToString());
                if (focusCategoryList.Count <= 0 && ticketCount > 0)
                {
                    focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C);
                }

                // 운 젬스톤
                ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W).ToString());
                if (focusCategoryList.Count <= 0 && ticketCount > 0)
                {
                    focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W);
                }
            }

            // 2. 황금무료
            ticketCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY).ToString());
            if (focusCategoryList.Count <= 0 && ticketCount > 0)
            {
                focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY);
                focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE);
            }
        }

        // A reserved paid category also matches its free counterpart. For example, a relay value
        // of DIA_LUCKY still finds the ring entry when SetData added DIA_LUCKY_FREE instead.
        if (ReserveFocusIndex == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
        {
            focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE);
        }
        else if (ReserveFocusIndex == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY)
        {
            focusCategoryList.Add((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE);
        }

        // When several entries match, the last match wins because the loop keeps overwriting
        // newFocusIndex. Without a focus list the entry whose Index equals that of the top sorted
        // category wins. If nothing matches, focus stays on entry 0.
        for (int i = 0; i < BoxDataList.Count; i++)
        {
            if ((focusCategoryList.Count > 0 && focusCategoryList.Contains(BoxDataList[i].Category_Type)) ||    // 지금 데이터가 무료불러오기에서 해당하는 카테고리이면, 
                (focusCategoryList.Count <= 0 && BoxDataList[i].Index == pShopCategoryDataList[0].Index))        // 지금 데이터에서 우선순위의 카테고리가 일치하면, 
            {
                newFocusIndex = i;             // Focus인덱스를 지금 루프 인덱스로 설정한다.
            }
        }

        // Each pass shifts every item to the angle and slot of the item before it, and item 0
        // takes the last item's values, which is the same direction SelectLeft turns. It is
        // applied at once without Rotate. If item k held slot k, then after diff passes the item
        // at newFocusIndex holds slot 0. For example, with diff 2, item 2 ends up with item 0's
        // original slot.
        if (newFocusIndex != FocusIndex)   // Focus된 데이터가 다르면
        {
            int diff = newFocusIndex - FocusIndex;
            FocusIndex = newFocusIndex;

            // 보석을 돌린다.
            for (int i = 0; i < diff; i++) // 차이만큼 반복한다.
            {
                // The last item's values are saved before the loop overwrites them, because the
                // loop runs from the end toward the front and item 0 needs them at the end.
                int LastIndex = ItemList[ItemList.Count - 1].GetComponent<JewelItemRoot>().CurrentIndex;                             // 리스트 마지막 항목의 CurrentIndex
                Vector3 LastRotate = ItemList[ItemList.Count - 1].transform.localEulerAngles;                              // 리스트 마지막 항목의 LocalEulerAngles
                for (int j = ItemList.Count - 1; j >= 0; j--)
                {
                    if (j == 0)
                    {
                        ItemList[j].transform.localEulerAngles = LastRotate;                                                    // 첫 항목에 마지막 항목의 회전을 적용한다.
                        ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex = LastIndex;                                     // 마지막인덱스 저장해둔 거를 넣어준다.
                    }
                    else
                    {
                        ItemList[j].transform.localEulerAngles = ItemList[j - 1].transform.localEulerAngles;                    // 앞 항목의 회전을 대입
                        ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex = ItemList[j - 1].GetComponent<JewelItemRoot>().CurrentIndex;    // 앞 항목의 인덱스를 대입
                    }
                }
            }
        }
        // Called even when the focus did not change, so labels, buttons and timers always match
        // the rebuilt list.
        SetFocusData(); // 포커스된 Data를 설정한다.
    }

    // 우선순위정렬
    private int SortByPriority(RowDataContainer.ShopCategory.DataSegment A, RowDataContainer.ShopCategory.DataSegment B)
    {
        // Same reference means same entry. This guards Sort calls that compare an element with
        // itself.
        if (A == B)
        {
            return 0;
        }

        // 열쇠 무료
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
        {
            return -1;
        }
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
        {
            return 1;
        }

        // 황금 무료
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
        {
            return -1;
        }
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
        {
            return 1;
        }

        // Seconds each gemstone keeps its turn. (int)Time.time / 4 % 4 picks L, S, C, W in order
        // and repeats every 16 seconds. For example, Time.time 9.5 gives 9 / 4 = 2 and 2 % 4 = 2,
        // so JEWEL_LUCKY_C is the favored gemstone for that sort.
        int iRotateFocusRange = 4;

        // 젬스톤 10회 구매 가능 (원 돌아가는 중)
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
        {
            // The gemstone moves up only if CheckCurrency accepts the 10-pull price and currency,
            // and only during its own turn. Otherwise comparison falls through to the key checks.
            RowDataContainer.Goods.DataSegment sortGoodsDataA = TableManager.GetGoodsByCategory(A.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataA = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataA.Category, 10);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataA.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataA), goodsDataA.BuyID);
            if (bNew == true)
            {
                // Integer division on the truncated time, so Time.time from 8.0 up to but not
                // including 12.0 all give 2.
                int iIndexGap = (int)Time.time / iRotateFocusRange;

                switch (iIndexGap % 4)
                {
                    case 0:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L)
                        {
                            return -1;
                        }
                        break;
                    case 1:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S)
                        {
                            return -1;
                        }
                        break;
                    case 2:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C)
                        {
                            return -1;
                        }
                        break;
                    case 3:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
                        {
                            return -1;
                        }
                        break;
                }
            }
        }

        // Mirror of the block above with B as the candidate: returning 1 puts B before A under the
        // same turn and affordability rules.
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataB = TableManager.GetGoodsByCategory(B.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataB = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataB.Category, 10);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataB.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataB), goodsDataB.BuyID);
            if (bNew == true)
            {
                int iIndexGap = (int)Time.time / iRotateFocusRange;

                switch (iIndexGap % 4)
                {
                    case 0:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L)
                        {
                            return 1;
                        }
                        break;
                    case 1:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S)
                        {
                            return 1;
                        }
                        break;
                    case 2:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C)
                        {
                            return 1;
                        }
                        break;
                    case 3:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
                        {
                            return 1;
                        }
                        break;
                }
            }
        }

        // 열쇠 10회 구매 가능
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataA = TableManager.GetGoodsByCategory(A.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataA = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataA.Category, 10);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataA.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataA), goodsDataA.BuyID);
            if (bNew == true)
            {
                return -1;
            }
        }
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataB = TableManager.GetGoodsByCategory(B.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataB = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataB.Category, 10);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataB.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataB), goodsDataB.BuyID);
            if (bNew == true)
            {
                return 1;
            }
        }

        // 젬스톤 1회 구매 가능 (원 돌아가는 중)
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C ||
            A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataA = TableManager.GetGoodsByCategory(A.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataA = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataA.Category, 1);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataA.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataA), goodsDataA.BuyID);
            if (bNew == true)
            {
                int iIndexGap = (int)Time.time / iRotateFocusRange;

                switch (iIndexGap % 4)
                {
                    case 0:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L)
                        {
                            return -1;
                        }
                        break;
                    case 1:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S)
                        {
                            return -1;
                        }
                        break;
                    case 2:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C)
                        {
                            return -1;
                        }
                        break;
                    case 3:
                        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
                        {
                            return -1;
                        }
                        break;
                }
            }
        }

        // Mirror of the 1-pull gemstone test for B.
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C ||
            B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataB = TableManager.GetGoodsByCategory(B.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataB = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataB.Category, 1);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataB.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataB), goodsDataB.BuyID);
            if (bNew == true)
            {
                int iIndexGap = (int)Time.time / iRotateFocusRange;

                switch (iIndexGap % 4)
                {
                    case 0:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L)
                        {
                            return 1;
                        }
                        break;
                    case 1:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S)
                        {
                            return 1;
                        }
                        break;
                    case 2:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C)
                        {
                            return 1;
                        }
                        break;
                    case 3:
                        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
                        {
                            return 1;
                        }
                        break;
                }
            }
        }

        // 열쇠 1회 구매 가능
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataA = TableManager.GetGoodsByCategory(A.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataA = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataA.Category, 1);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataA.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataA), goodsDataA.BuyID);
            if (bNew == true)
            {
                return -1;
            }
        }
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
        {
            RowDataContainer.Goods.DataSegment sortGoodsDataB = TableManager.GetGoodsByCategory(B.Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment goodsDataB = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(sortGoodsDataB.Category, 1);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
            bool bNew = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goodsDataB.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsDataB), goodsDataB.BuyID);
            if (bNew == true)
            {
                return 1;
            }
        }

        // 황금
        if (A.Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY)
        {
            return -1;
        }
        if (B.Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY)
        {
            return 1;
        }

        // 인덱스 오름차순
        if (A.Index < B.Index)
        {
            return -1;
        }
        if (A.Index > B.Index)
        {
            return 1;
        }
        return 0;
    }

    // 데이터셋팅
    void SetData()
    {
        BoxDataList.Clear();

        // Vip가챠(컨텐츠가 있으면) GetShopGetGoods를 해줘서 채워줌
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1 && Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx() == -1)
        {
            Singleton<GameManager>.instance.NetworkManager.VipLuckyBoxGetGoodsReq();
            return;
        }

        // 황금
        if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE) > 0 &&
            Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime() <= 0.0f)
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)[0]);  // 수동 무료 가챠
        }
        else
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY)[0]);      // 수동 유료 가챠
        }

        // 열쇠
        if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE) > 0)
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)[0]);        // 수동 무료 가챠
        }
        else
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)[0]);            // 수동 유료 가챠
        }

        // VIP가챠가 있으면
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1)
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.VIP_LUCKY)[0]);
        }

        // 젬스톤 가챠 해금 스테이지
        RowDataContainer.StageInfo.DataSegment selectStageInfoData = TableManager.GetStageInfoByStageID((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);

        // 젬스톤(해금 스테이지를 클리어하면 화면에 나오는 가챠)
        if (selectStageInfoData != null && Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(selectStageInfoData.DungeonID) && Singleton<GameManager>.instance.NetdataManager.GetDungeon()[selectStageInfoData.DungeonID].stages.Count >= selectStageInfoData.StageOrder && Singleton<GameManager>.instance.NetdataManager.GetDungeon()[selectStageInfoData.DungeonID].stages[selectStageInfoData.StageOrder - 1].stars > 0)
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L)[0]);                    // 힘
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S)[0]);                    // 지능
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C)[0]);                    // 민첩
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType((int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)[0]);                    // 운
        }
    }

    // 해당 아이템 클릭시
    public void ItemOnClick(GameObject go)
    {
        int index = ItemList.IndexOf(go);   // List에서 인덱스를 찾는다.
        // Clicks on unknown objects (-1) or on the item already in front do nothing, and no sound
        // plays.
        if (index != -1 && index != FocusIndex)
        {
            int CurrentOffSet = ItemList[index].GetComponent<JewelItemRoot>().CurrentIndex; // 오프셋을 받아온다.

            // 우측으로 인덱스가 가까우면. 
            int half = ItemList.Count / 2;
            if (CurrentOffSet <= half)
            {
                for (int i = 0; i < CurrentOffSet; i++)
                {
                    // Each left step mirrors SelectLeft: focus moves one entry forward and every
                    // item moves down one slot, wrapping from 0 to the last slot.
                    FocusIndex++; // 인덱스에 따른 Focus 데이터 변경
                    if (FocusIndex >= RotateList.Count)
                    {
                        FocusIndex = 0;
                    }

                    for (int j = 0; j < ItemList.Count; j++)
                    {
                        int Index = ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex;   // 인덱스를 받아옴
                        Index--;
                        if (Index < 0)
                        {
                            Index = RotateList.Count - 1;
                        }
                        ItemList[j].GetComponent<JewelItemRoot>().Rotate(Index, RotateList[Index], -1);
                    }
                }
            }
            // 좌측으로 인덱스가 가까우면.
            else
            {
                // The loop bounds give Count - slot steps in total. With 7 items and slot 5,
                // nLeftGap is 3 - 2 = 1, and the odd-count condition runs i = 1 and i = 0, so two
                // steps. With 6 items and slot 4, nLeftGap is 2, and the even-count condition runs
                // i = 2 and i = 1, so two steps as well.
                int nLeftGap = half - (CurrentOffSet - half);

                for (int i = nLeftGap; (ItemList.Count % 2 == 0 && i > 0) || (ItemList.Count % 2 == 1 && i >= 0); i--)
                {
                    // Each right step mirrors SelectRight: focus moves one entry back and every
                    // item moves up one slot, wrapping from the last slot to 0.
                    FocusIndex--;
                    if (FocusIndex < 0)
                    {
                        FocusIndex = RotateList.Count - 1;
                    }

                    for (int j = 0; j < ItemList.Count; j++)
                    {
                        int Index = ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex;   // 인덱스를 받아옴
                        Index++;
                        if (Index >= RotateList.Count)
                        {
                            Index = 0;
                        }
                        ItemList[j].GetComponent<JewelItemRoot>().Rotate(Index, RotateList[Index], 1);
                    }
                }
            }
            // Labels are refreshed once after all steps rather than per step, and the swap sound
            // plays only if a clip is assigned.
            SetFocusData();

            if (SwapSound != null)
            {
                NGUITools.PlaySound(SwapSound);
            }
        }
    }

    // 왼쪽으로 이동
    public void SelectLeft()
    {
        FocusIndex++; // 인덱스에 따른 Focus 데이터 변경
        if (FocusIndex >= RotateList.Count)
        {
            FocusIndex = 0;
        }

        // Every item moves, not just the focused one. Rotate receives the new slot, its angle and
        // -1 as the direction.
        for (int i = 0; i < ItemList.Count; i++)
        {
            int Index = ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex;   // 인덱스를 받아옴
            Index--;
            if (Index < 0)
            {
                Index = RotateList.Count - 1;
            }
            ItemList[i].GetComponent<JewelItemRoot>().Rotate(Index, RotateList[Index], -1);
        }
        SetFocusData();
    }

    // 오른쪽으로 이동
    public void SelectRight()
    {
        FocusIndex--; // 인덱스에 따른 Focus 데이터 변경
        if (FocusIndex < 0)
        {
            FocusIndex = RotateList.Count - 1;
        }

        for (int i = 0; i < ItemList.Count; i++)
        {
            int Index = ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex;   // 인덱스를 받아옴
            Index++;
            if (Index >= RotateList.Count)
            {
                Index = 0;
            }
            ItemList[i].GetComponent<JewelItemRoot>().Rotate(Index, RotateList[Index], 1);
        }
        SetFocusData();
    }

    // 가챠종류에 따라 디스플레이
    void SetFocusData()
    {
        RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
        // The goods count taken from the category's first goods row chooses which goods the title
        // and the mileage step use.
        RowDataContainer.Goods.DataSegment goodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(freeGoodsData));         // 유료가챠 데이터를 골라와 가챠카테고리에 꽂아준다.
        // Runs after the lookups but before any widget is set, so every branch starts from a blank
        // layout.
        InitPrefab();                                                                                                                                                                            // 프리팹 초기화

        // 공통
        TitleLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Name); // 타이틀
        // Both countdowns are dropped on every refresh. Only the branch for the focused gold or
        // key category starts one again, so a timer never keeps running for a category that lost
        // focus.
        Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyGoldFreeLeftTime");
        Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyDiaFreeLeftTime");

        SetMileageData(goodsData);  // 천장 데이터 셋

        // 황금 유료/무료, 시간, 일반 구입버튼
        if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY ||
            BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "amber_gram_label");  // 타이틀 배경이미지

            SetShowCharacter(goodsData);    // 설명

            // For free gold, the time group shows the count from GetVipInfoLeftValue under the
            // Shop_UI_8 title instead of a countdown, and only the free button is shown.
            if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
            {
                FreeButton.SetActive(true);         // 무료 버튼
                FreeButtonLabel.text = TableManager.ParseUICode("Free_Lucky_Summon", true);
                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_8", true);
                TimeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(goodsData.Category).ToString();
            }
            else
            {
                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_43", true);

                // The countdown shows the refill time for free gold. While free uses still remain,
                // it shows the open wait from GetFreeGoldOpenLeftTime instead, the same value
                // SetData checks before offering free gold.
                float fLeftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE);


                if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE) > 0)
                {
                    fLeftTime = Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime();
                }

                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyGoldFreeLeftTime");

                // When the countdown ends, the "LuckyBoxReset" event is raised so the list can
                // swap in the free entry. The result panel check skips this while a purchase
                // result is on screen.
                TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
                    (System.Action<string>)((obj) =>
                    {
                        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) == null)
                        {
                            EventListener.TriggerEvent("LuckyBoxReset");
                        }
                    }),
                    "LuckyGoldFreeLeftTime",
                    fLeftTime,
                    false);

                (layer as LDLabelTimeLayer).SetLDLabelTimeLayer(TimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty, null);
                BuyButton.SetActive(true);  // 구입버튼
                MultiBuyButton.SetActive(true);  // 10회 구입버튼

                // 1회 구입 버튼
                RowDataContainer.Goods.DataSegment goodsData1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData.Category, 1);
                Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(goodsData1.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                // The label is unbound before it is bound again, because each focus change reuses
                // the same BuyCostLabel.
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, goodsData1.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData1), goodsData1.BuyID, false);
                Util.RegistCurrencyButton(goodsData1.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData1), goodsData1.BuyID, BuyButton, OneBuyClick, null);
                int goodsCount1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData1);
                // A count above 1 uses the "Lucky_Box_Button_2" text and anything else uses
                // "Lucky_Box_Button_1". Both receive the count as their argument.
                if (goodsCount1 > 1)
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2", false), new string[] { goodsCount1.ToString() });
                }
                else
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1", false), new string[] { goodsCount1.ToString() });
                }


                // 갯수 증가 이벤트를 등록했다면, BuyEventLabel에 해당 이벤트를 출력한다.
                if (!string.IsNullOrEmpty(goodsData1.Bonus_Type) && goodsData1.Bonus_Type != "0" && goodsData1.Account_Limit != 0)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData1.Bonus_Type);
                }
                // 이벤트매니저의 할인율이 0이 아니면 할인율을 출력한다.
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(goodsData1) > 0.0f)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01", false), new object[] { Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData1) });
                }
                // 갯수 증가 이벤트는 없지만, GOODS에 갯수 이벤트가 있으면 출력한다.
                else if (!string.IsNullOrEmpty(goodsData1.Bonus_Type) && goodsData1.Bonus_Type != "0")
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData1.Bonus_Type);
                }

                // 10회 구입 버튼
                RowDataContainer.Goods.DataSegment goodsData10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData.Category, 10);
                Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(goodsData10.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, goodsData10.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData10), goodsData10.BuyID, false);
                Util.RegistCurrencyButton(goodsData10.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData10), goodsData10.BuyID, MultiBuyButton, TenBuyClick, null);
                int goodsCount10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData10);
                if (goodsCount10 > 1)
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2", false), new string[] { goodsCount10.ToString() });
                }
                else
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1", false), new string[] { goodsCount10.ToString() });
                }

                // 갯수 증가 이벤트를 등록했다면, MultiBuyEventLabel에 해당 이벤트를 출력한다.
                if (!string.IsNullOrEmpty(goodsData10.Bonus_Type) && goodsData10.Bonus_Type != "0" && goodsData10.Account_Limit != 0)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData10.Bonus_Type);
                }
                // 이벤트매니저의 할인율이 0이 아니면 할인율을 출력한다.
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(goodsData10) > 0.0f)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01", false), new object[] { Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData10) });
                }
                // 갯수 증가 이벤트는 없지만, GOODS에 갯수 이벤트가 있으면 출력한다.
                else if (!string.IsNullOrEmpty(goodsData10.Bonus_Type) && goodsData10.Bonus_Type != "0")
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData10.Bonus_Type);
                }
            }
        }
        // 열쇠 유료/무료, 젬스톤, 시간, 일반 구입버튼
        else if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY ||
                 BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE ||
                 BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_L ||
                 BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_S ||
                 BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_C ||
                 BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.JEWEL_LUCKY_W)
        {
            if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY ||
                BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "apple_gram_label"); // 타이틀 배경이미지
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "sapphire_gram_label"); // 타이틀 배경이미지
            }


            SetShowCharacter(goodsData); // 설명

            // Same free layout as free gold: the remaining free count goes into the time label and
            // only the free button is shown.
            if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
            {
                FreeButton.SetActive(true);         // 무료 버튼
                FreeButtonLabel.text = TableManager.ParseUICode("Free_Lucky_Summon", true);
                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_8", true);
                TimeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(goodsData.Category).ToString();
            }
            else
            {
                // Only paid key gets a countdown. Unlike gold, it always uses GetVipInfoLeftTime,
                // with no open-wait override.
                if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY)
                {
                    TimeGroup.SetActive(true);
                    TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_43", true);
                    float fLeftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE);
                    Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyDiaFreeLeftTime");

                    // Same timer behavior as the gold countdown, stored under its own key so that
                    // the removal at the top of the method can find it.
                    TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
                        (System.Action<string>)((obj) =>
                        {
                            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) == null)
                            {
                                EventListener.TriggerEvent("LuckyBoxReset");
                            }
                        }),
                        "LuckyDiaFreeLeftTime",
                        fLeftTime,
                        false);

                    (layer as LDLabelTimeLayer).SetLDLabelTimeLayer(TimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty, null);
                }
                BuyButton.SetActive(true);      // 구입버튼
                MultiBuyButton.SetActive(true);  // 10회 구입버튼

                // 1회 구입버튼
                RowDataContainer.Goods.DataSegment goodsData1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData.Category, 1);
                Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(goodsData1.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, goodsData1.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData1), goodsData1.BuyID, false);
                Util.RegistCurrencyButton(goodsData1.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData1), goodsData1.BuyID, BuyButton, OneBuyClick, null);
                int goodsCount1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData1);
                if (goodsCount1 > 1)
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2", false), new string[] { goodsCount1.ToString() });
                }
                else
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1", false), new string[] { goodsCount1.ToString() });
                }

                // 이벤트Label
                // 갯수 증가 이벤트를 등록했다면, BuyEventLabel에 해당 이벤트를 출력한다.
                if (!string.IsNullOrEmpty(goodsData1.Bonus_Type) && goodsData1.Bonus_Type != "0" && goodsData1.Account_Limit != 0)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData1.Bonus_Type);
                }
                // 이벤트매니저의 할인율이 0이 아니면 할인율을 출력한다.
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(goodsData) > 0.0f)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01", false), new object[] { Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData) });
                }
                // 갯수 증가 이벤트는 없지만, GOODS에 갯수 이벤트가 있으면 출력한다.
                else if (!string.IsNullOrEmpty(goodsData1.Bonus_Type) && goodsData1.Bonus_Type != "0")
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData1.Bonus_Type);
                }

                // 10회 구입버튼
                RowDataContainer.Goods.DataSegment goodsData10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData.Category, 10);
                Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(goodsData10.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, goodsData10.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData10), goodsData10.BuyID, false);
                Util.RegistCurrencyButton(goodsData10.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData10), goodsData10.BuyID, MultiBuyButton, TenBuyClick, null);
                int goodsCount10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData10);
                if (goodsCount10 > 1)
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2", false), new string[] { goodsCount10.ToString() });
                }
                else
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1", false), new string[] { goodsCount10.ToString()});
                }

                // 10회 이벤트Label
                // 갯수 증가 이벤트를 등록했다면, MultiBuyEventLabel에 해당 이벤트를 출력한다.
                if (!string.IsNullOrEmpty(goodsData10.Bonus_Type) && goodsData10.Bonus_Type != "0" && goodsData10.Account_Limit != 0)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData10.Bonus_Type);
                }
                // 이벤트매니저의 할인율이 0이 아니면 할인율을 출력한다.
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(goodsData10) > 0.0f)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01", false), new object[] { Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData10) });
                }
                // 갯수 증가 이벤트는 없지만, GOODS에 갯수 이벤트가 있으면 출력한다.
                else if (!string.IsNullOrEmpty(goodsData10.Bonus_Type) && goodsData10.Bonus_Type != "0")
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(goodsData10.Bonus_Type);
                }
            }
        }
        // Vip 유료, 설명(Vip가챠), 이벤트Label, 유료구입버튼(큰것)
        else if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.VIP_LUCKY)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "magenta_gram_label");  // 타이틀 배경이미지
            DescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);  // 설명(Vip가챠)
            VipDescGroup.SetActive(true);   // Vip설명그룹활성화
            VipDescLabel.text = TableManager.ParseUICode("VIP_BOX_UI_1", true);
            SetVipCharacter();  // VIP 보상 정보

            BuyBigButton.SetActive(true);   // 구입버튼(큰것)

            // Depends on GetVipLuckyBoxGoodsIdx holding a valid index. SetData does not add a VIP
            // entry while that index is -1, so focus cannot land here before the goods reply.
            RowDataContainer.Goods.DataSegment bigData = TableManager.GetGoodsByIndex(Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx());
            Singleton<GameManager>.instance.UIManager.SetIcon(BuyBigCostImage, Util.GetCurrencyIconSpriteName(bigData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyBigCostLabel);
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyBigCostLabel, bigData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(bigData), bigData.BuyID, false);
            // Old click handlers on the large button are cleared before registering, so repeated
            // refreshes do not stack handlers on this button.
            BuyBigButton.GetComponent<UIButton>().onClick.Clear();
            Util.RegistCurrencyButton(bigData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(bigData), bigData.BuyID, BuyBigButton, OneBuyClick, null, 14);    // VIP(14)는 VIP Use이다. 구입 불가시 VIP 이용권으로 유도함.
            int bigDataCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(bigData);
            if (bigDataCount > 1)
            {
                BuyBigLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2", false), new string[] { bigDataCount.ToString() });
            }
            else
            {
                BuyBigLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1", false), new string[] { bigDataCount.ToString() });
            }

            // 이벤트Label(Vip)
            // 갯수 증가 이벤트를 등록했다면, BuyEventLabel에 해당 이벤트를 출력한다.
            if (!string.IsNullOrEmpty(bigData.Bonus_Type) && bigData.Bonus_Type != "0" && bigData.Account_Limit != 0)
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(bigData.Bonus_Type);
            }
            // 이벤트매니저의 할인율이 0이 아니면 할인율을 출력한다.
            else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(goodsData) > 0.0f)
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01", false), new object[] { Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData) });
            }
            // 갯수 증가 이벤트는 없지만, GOODS에 갯수 이벤트가 있으면 출력한다.
            else if (!string.IsNullOrEmpty(bigData.Bonus_Type) && bigData.Bonus_Type != "0")
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(bigData.Bonus_Type);
            }
        }

        // 무료가챠가 아니고 무료티켓이 있으면 무료티켓 버튼으로 표시한다.
        if (BoxDataList[FocusIndex].Category_Type != (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE && BoxDataList[FocusIndex].Category_Type != (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
        {
            int LeftCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(goodsData.Category.ToString());
            if (LeftCount > 0)
            {
                BuyButton.SetActive(false);             // 구입버튼
                BuyBigButton.SetActive(false);          // 구입버튼(Vip)
                MultiBuyButton.SetActive(false);        // 구입버튼(10개)
                FreeButton.SetActive(false);            // 무료버튼
                FreeTicketButton.SetActive(true);       // 무료버튼(티켓)
                Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(FreeTicketImage, Util.GetCurrencyIconSpriteName((int)(ExcelHeader.ShopHeader.Currency.GACHA_TICKET), 0, ICON_SPRITE_SIZE.SMALL_SPRITE), 0.65f);
                FreeTicketLabel.text = "X " + LeftCount.ToString();
            }
        }
    }

    /// <summary>
    /// Puts the parsed goods description into the full description label used by the gold, key and
    /// gemstone layouts.
    /// </summary>
    private void SetShowCharacter(RowDataContainer.Goods.DataSegment goodsData)
    {
        FullDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);  // 설명(가챠)
    }

    // 천장 데이터 셋
    void SetMileageData(RowDataContainer.Goods.DataSegment goodsData)
    {
    }

    // VIP가챠 보상 셋
    void SetVipCharacter()
    {
        Util.RemoveAllChild(RewardItemRoot, false);   // Vip이벤트 보상 아이템 Root

        List<EFShopGetGoods.Ack.Goods> goodsList = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoListByCategoryType((int)ExcelHeader.ShopHeader.Category.VIP_LUCKY);
        if (goodsList == null || goodsList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < goodsList.Count; i++)
        {
            if (goodsList[i].type != 21 && goodsList[i].type != 8001)
            {
                continue;
            }

            GameObject NewCommonItemObj = NGUITools.AddChild(RewardItemRoot, CommonItemObj);
            // Name and count are hidden so only the icon shows. A click opens the asset tooltip
            // through ComomnItemOnClick.
            NewCommonItemObj.GetComponent<Common_Item>().SetCurrency(goodsList[i].type, 0, goodsList[i].value, ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false);
            NewCommonItemObj.GetComponent<Common_Item>().itemNameGroup.SetActive(false);
            NewCommonItemObj.GetComponent<Common_Item>().itemCountGroup.SetActive(false);
            UIEventListener.Get(NewCommonItemObj).onClick = ComomnItemOnClick;
            // Set from the single shown reward's idx and value. Since the loop stops right after,
            // no later entry affects it.
            RewardInfoEventGroup.SetActive(TableManager.IsEventCharGrpByLuckyBox(goodsList[i].idx, goodsList[i].value));
            break;
        }
    }

    // 도움말
    public void SelectHelp()
    {
        if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY || BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(8, null);
        }
        else if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY || BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(9, null);
        }
        else if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.VIP_LUCKY)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, BoxDataList[FocusIndex].Category_Type)); // Vip도움말
        }
        else // 젬스톤
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(19, null);
        }
    }

    // 시간Label Click(VIP풀어보기)
    public void SelectTimeLabel()
    {
        if (BoxDataList[FocusIndex].Category_Type == (int)ExcelHeader.ShopHeader.Category.VIP_LUCKY)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, BoxDataList[FocusIndex].Category_Type)); // Vip도움말
        }
    }

    // 천장 리스트
    public void SelectMileageList()
    {
        RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
        RowDataContainer.Goods.DataSegment freeMultiGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(freeGoodsData));  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

        RowDataContainer.Goods.DataSegment tempGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeMultiGoodsData.Category, 10);
        int top_goodsDataIndex = (tempGoodsData == null ? freeMultiGoodsData.Index : tempGoodsData.Index);

        List<int> openChar = new List<int>();

        // The table returns long ids. Each is narrowed to int because the popup receives an int
        // array.
        long[] tempArray = TableManager.GetMileageCharGrpArray(top_goodsDataIndex);
        for (int i = 0; i < tempArray.Length; i++)
        {
            openChar.Add((int)tempArray[i]);
        }

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL, openChar.ToArray()));
    }

    // Press시
    public void OneBuyClick(GameObject go)
    {
        ShopBuyReqByGoodsData(Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(BoxDataList[FocusIndex].Category_Type, 1));
    }

    // Press시
    public void TenBuyClick(GameObject go)
    {
        ShopBuyReqByGoodsData(Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(BoxDataList[FocusIndex].Category_Type, 10));
    }

    // 무료가챠는 Free: 1
    public void FreeBuyClick()
    {
        RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
        RowDataContainer.Goods.DataSegment goodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(freeGoodsData));  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
        ShopBuyReqByGoodsData(goodsData);
    }

    // 무료버튼(티켓)
    public void FreeTicketClick()
    {
        RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
        RowDataContainer.Goods.DataSegment freeMultiGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, 1);  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
        RowDataContainer.Goods.DataSegment goodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeMultiGoodsData.Category, 1);              // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.
        ShopBuyReqByGoodsData(goodsData);
    }

    // 가챠요청
    public void ShopBuyReqByGoodsData(RowDataContainer.Goods.DataSegment goodsData)
    {
        if (goodsData.Category == (int)ExcelHeader.ShopHeader.Category.VIP_LUCKY &&
            Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx() == -1)
        {
            Singleton<GameManager>.instance.NetworkManager.VipLuckyBoxGetGoodsReq();    // VipLuckyBoxGetGoodsReq 초기화

            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("VIP_Store_Reset");

            return;
        }
        EFShopBuyGoods.Req req = new EFShopBuyGoods.Req();
        req.category = goodsData.Category;
        req.idx = goodsData.Index;
        // For VIP the request index is the server-assigned one, not the table row's Index, while
        // the category stays the same.
        if (goodsData.Category == (int)ExcelHeader.ShopHeader.Category.VIP_LUCKY)
        {
            req.idx = Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx();
        }
        req.SetCallBack(ShopBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    // 가챠요청 콜백
    void ShopBuyCallback(string data)
    {
        EFShopBuyGoods.Ack packet = NJson.Decode<EFShopBuyGoods.Ack>(data);
        // Purchase limits, rewards, VIP state, assets, sold goods, mileage and events are all
        // updated before any UI changes, so reloads triggered afterwards read the new values.
        Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(packet.category, packet.idx, packet.limit, false);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(packet.gains, 0, packet.category, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(packet.basic, 0, packet.category, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(packet.vip);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(packet.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(packet.category, packet.idx);
        Singleton<GameManager>.instance.NetdataManager.SetLuckyBoxMileage(packet.category, packet.specialMileage);
        Singleton<GameManager>.instance.EventManager.SetEventInfo(packet.evt);
        // For free gold the open time is stored only while daily free uses remain. SetData and
        // SetFocusData derive the open wait from it through GetFreeGoldOpenLeftTime.
        if (packet.category == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(packet.category) > 0)
            {
                // 일일 무료 횟수가 남아있다면 열린 시간을 별도로 저장
                Singleton<GameManager>.instance.NetdataManager.SetAccLimitGoldBoxOpenTime(packet.boxOpen);
            }
        }
        if (packet.category == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
        {
            LDNotiManager.SetDiaLuckyBoxPush();
        }

        // Input is blocked and every purchase button is hidden so that no second request can be
        // sent during the animation.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
        BuyButton.SetActive(false);         // 구입버튼
        BuyBigButton.SetActive(false);      // 구입버튼(큰것)
        MultiBuyButton.SetActive(false);    // 구입버튼(10개)
        FreeButton.SetActive(false);        // 무료버튼
        FreeTicketButton.SetActive(false);  // 무료버튼(티켓)

        // 연출 중 사라지는 모든 항목
        for (int i = 0; i < DirectionHideGroupList.Count; i++)
        {
            TweenAlpha.Begin(DirectionHideGroupList[i], 0.5f, 0.0f);
        }

        // 가운데 연출
        for (int i = 0; i < ItemList.Count; i++)
        {
            // 현재 선택한 보석이라면
            if (ItemList[i].GetComponent<JewelItemRoot>().RealIndex == FocusIndex)
            {
                // Counts every asset, item and jewel in both the gains and the basic rewards of
                // the packet, and passes that total and the packet to Open.
                int cnt = packet.gains.assets.Count + packet.gains.items.Count + packet.gains.jewels.Count + packet.basic.assets.Count + packet.basic.items.Count + packet.basic.jewels.Count;
                ItemList[i].GetComponent<JewelItemRoot>().Open(cnt, packet);

                // 1회차 
                if (cnt == 1)
                {
                    NPC.GetComponent<Animator>().SetTrigger("Once");
                    JewelCameraAnimator.SetBool("bOnce", true);
                    for(int j = 0; j<SingleOpenSound.Length;j++)
                    {
                        if (SingleOpenSound[j] != null)
                        {
                            NGUITools.PlaySound(SingleOpenSound[j]);
                        }
                    }
                }
                else    // 10회차
                {
                    NPC.GetComponent<Animator>().SetTrigger("Tenth");
                    JewelCameraAnimator.SetBool("bTenth", true);

                    for (int j = 0; j < MultiOpenSound.Length; j++)
                    {
                        if (MultiOpenSound[j] != null)
                        {
                            NGUITools.PlaySound(MultiOpenSound[j]);
                        }
                    }
                }
            }
            // 현재 선택한 보석이 아니라면
            else
            {
                ItemList[i].GetComponent<JewelItemRoot>().Hide(0.5f);
            }
        }
    }

    // 리셋
    public void LuckyBoxReset()
    {
        for (int i = 0; i < DirectionHideGroupList.Count; i++)
        {
            TweenAlpha.Begin(DirectionHideGroupList[i], 0.1f, 1.0f);    // 연출 중 사라졌던 모든 항목 등장
        }

        JewelCameraAnimator.SetBool("bTenth", false);
        JewelCameraAnimator.SetBool("bOnce", false);

        // SetData must run before SetFocusData, so labels are built from the new list; for
        // example, a free entry replaces a paid one after its timer ends.
        SetData();                          // 기본데이터세팅
        SetFocusData();                     // 포커스데이터세팅
        // Indexes BoxDataList and JewelInfoList by the ring's position. This relies on SetData
        // producing as many entries as SetJewel built, in the same order.
        for (int i = 0; i < ItemList.Count; i++)// 보석 데이터 재갱신
        {
            ItemList[i].GetComponent<JewelItemRoot>().Show();   // 보석이 등장.
            RowDataContainer.Goods.DataSegment freeGoodsData = TableManager.GetGoodsByCategory(BoxDataList[i].Category_Type)[0];  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 Excel의 가챠카테고리에 꽂아준다.
            RowDataContainer.Goods.DataSegment freeMultiGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(freeGoodsData));  // 무료데이터가 있는 가챠카테고리에서 데이터를 골라와 서버에 넘겨줄 데이터를 골라온다.

            // Same new-mark rule as in SetJewel: free categories always, others only with a free
            // ticket left.
            bool bNew = false;
            if (BoxDataList[i].Category_Type == (int)ExcelHeader.ShopHeader.Category.GOLD_LUCKY_FREE ||
                BoxDataList[i].Category_Type == (int)ExcelHeader.ShopHeader.Category.DIA_LUCKY_FREE)
            {
                bNew = true;
            }
            else
            {
                int LeftCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(freeMultiGoodsData.Category.ToString());
                if (LeftCount > 0)
                {
                    bNew = true;
                }
            }
            ItemList[i].GetComponent<JewelItemRoot>().SetNewLabel(bNew);

            // 가챠할 때 나오는 캐릭터 아이콘을 천장적용 1회차의 그것으로 표시한다.
            RowDataContainer.Goods.DataSegment tempGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(freeMultiGoodsData.Category, 10);
            int itemIndex = (tempGoodsData == null ? freeMultiGoodsData.Index : tempGoodsData.Index);
            JewelInfoList[i].GetComponent<JewelInfoItem>().SetNewLabel(bNew, TableManager.IsPercentEventByLuckyBox(itemIndex));
        }
    }

    // 드래그시
    void OnDrag(GameObject go, Vector2 vDelta)
    {
        if (Mathf.Abs(vDelta.x) > fDragPower)
        {
            LastDragPower = 0;

            if (vDelta.x < 0)
            {
                SelectRight();
            }
            else
            {
                SelectLeft();
            }
        }
        else
        {
            LastDragPower = vDelta.x;
        }
    }

    /// <summary>
    /// Applies one more step in the direction of the last weak delta. In the example above, the
    /// remembered 1.5 adds a second SelectLeft on release.
    /// </summary>
    void DragEnd(GameObject go)
    {
        // A remembered value of exactly 0, including the reset after a strong drag, turns
        // nothing.
        if (LastDragPower < 0)
        {
            SelectRight();
        }
        else if (LastDragPower > 0)
        {
            SelectLeft();
        }

        LastDragPower = 0;
    }

    /// <summary>
    /// Shows the tooltip of a clicked VIP reward icon. A null object or one without Common_Item is
    /// ignored.
    /// </summary>
    private void ComomnItemOnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        if (go.GetComponent<Common_Item>() == null)
        {
            return;
        }

        go.GetComponent<Common_Item>().ShowAssetInfoTooltip();
    }

    // 구매 Redirect
    private void BuyGoodsAccLimit()
    {
        LuckyBoxReset();
    }

    // 시작
    public override void Start()
    {
        base.Start();
        EventListener.RegistEvent(VipBoxGetGoodsCallback);           // vip 받은 goods Callback
        EventListener.RegistEvent(BuyGoodsAccLimit);                 // 구매
    }

    // VIP 상품 정보 수신 콜백
    private void VipBoxGetGoodsCallback()
    {
        if (BoxDataList.Count == 0)
        {
            SetData();   // 기본데이터세팅
            SetJewel(ReserveIndex);
        }
        else
        {
            SetVipCharacter();
        }
    }

    // 종료
    public override void Destroy()
    {
        base.Destroy();
        EventListener.RemoveEvent(VipBoxGetGoodsCallback);       // vip 받은 goods Callback
        EventListener.RemoveEvent(LuckyBoxReset);                 // 타임아웃 이벤트
        EventListener.RemoveEvent(BuyGoodsAccLimit);              // 구매
    }
}
