/*
 * A reusable NGUI cell that shows one reward, currency, item, spirit, character or jewel. Each
 * public setter usually starts with Init to reset every widget, then turns on the groups for its
 * kind of entry and stores a currency type, value and count. A long press reads those stored
 * values to pick a tooltip: the static AssetInfoOnPress handler records when the press started,
 * Update polls every 0.1 seconds, and the tooltip opens once the press has lasted 0.6 seconds. The
 * class also plays a flip animation that hides and then reveals a reward, and it can show accent
 * effects and a first-reward banner.
 */
using UnityEngine;
using System.Collections.Generic;

// 캐릭터 슬롯 UI 등에서 개별 아이템으로 사용되는 프리팹에 이 스크립트를 첨부합니다.
// LD.Item 정보를 들고 있게하며, 해당 정보를 이용해 이미지 갱신 및 info popup 출력 등을 구현합니다.
public class Common_Item : MonoBehaviour
{
    /// <summary>
    /// These widget references are wired in the inspector. Init resets their visibility, colors and
    /// sizes before most setters fill them.
    /// </summary>
    public UISprite itemBackgroundSprite;
	public UISprite itemIconBGSprite;
	public UISprite itemIconSprite;
	public UISprite meterialIconSprite;

	public GameObject itemCountGroup;
	public UILabel itemCountLabel;

	public GameObject itemNameGroup;
	public UILabel SoulStoneItemNameLabel;
	public UISprite itemTypeIcon;
	public UILabel itemNameLabel;

	public GameObject itemBigNameGroup;
	public UILabel itemBigNameLabel;

	/// <summary>
	/// Init hides this group. Only SetJewelGrade and SetJewelInfo show it again.
	/// </summary>
	public LDGrade gradeGroup;
	public GameObject gradeRewardGroup;

	public GameObject soulStoneGroup;
	public UILabel soulStoneCountLabel;

	public GameObject MaterialGroup;
	public UISprite SelectSprite;
	public UILabel MaterialCount;
	public UILabel MaterialNameLabel;

	// attribute
	public GameObject attributeGroup;
	public UISprite attributeBgSprite;
	public UISprite attributeIconSprite;
	public UISprite spiritGrade;

	// accent
	private bool isAccent;
	public GameObject accentEff;
	public GameObject accentEff2;

	// first reward
	public GameObject FirstRewardGroup;

	/// <summary>
	/// HideItem, AppearItem and ShowItem rotate itemRoot and hideBackGroup about Y. A widget turned
	/// 90 degrees is edge-on to the camera, so that rotation is how one face is hidden while the
	/// other shows.
	/// </summary>
	public GameObject itemRoot;
	public GameObject hideBackGroup;

	/// <summary>
	/// Only SetItemDataNoNameAndColorBG assigns this, and Init does not clear it, so it can keep
	/// the row from an earlier setter.
	/// </summary>
	[HideInInspector]
	public RowDataContainer.ItemList.DataSegment itemListData;

	/// <summary>
	/// HideItem stores this and AppearItem passes it to CheckShowGetDirection.
	/// </summary>
	[HideInInspector]
	public WELVAVEX.Asset appearAsset;

    /// <summary>
    /// A value of -1 means there is nothing to show in a tooltip. AssetInfoOnPress returns early on
    /// it, and AssetInfoCheckDelayPress skips the tooltip.
    /// </summary>
    [HideInInspector]
    public int storeCurrencyType = -1;

    [HideInInspector]
    public int storeCurrencyValue = -1;

    [HideInInspector]
    public int storeCurrencyCount = -1;

    /// <summary>
    /// When this is not null, the tooltip uses the jewel type ahead of every currency branch.
    /// </summary>
    [HideInInspector]
    public WELVAVEX.Jewel jewelInfo;

    /// <summary>
    /// This is cached in Awake and used as the tooltip anchor, so tooltips need Awake to have run.
    /// </summary>
    private Transform CachedTrans;

    [HideInInspector]
    public bool isHide = false;

    /// <summary>
    /// Update uses this to run the press check at most once every 0.1 seconds.
    /// </summary>
    private float LastUpdateTime;


    // press information
    private bool AssetInfoPress;
    private float AssetInfoStartTime;

	void Awake()
	{
		this.CachedTrans = this.transform;
	}
	/// <summary>
	/// Init resets the store fields to -1 and jewelInfo to null. It does not reset the active state
	/// of SoulStoneItemNameLabel, MaterialCount or MaterialNameLabel, so a setter that hides them
	/// leaves them hidden for later setters.
	/// </summary>
	void Init()
	{
		itemBackgroundSprite.gameObject.SetActive(true);
		SelectSprite.gameObject.SetActive(false);
				
		itemNameGroup.SetActive(false);
		itemNameLabel.gameObject.SetActive(true);
		itemBigNameGroup.SetActive(false);
		
		gradeGroup.gameObject.SetActive(false);
		gradeRewardGroup.SetActive(false);
		itemCountGroup.SetActive(false);
		MaterialGroup.SetActive(false);
		soulStoneGroup.SetActive(false);

		itemIconBGSprite.gameObject.SetActive(false);
		itemTypeIcon.gameObject.SetActive(false);
		meterialIconSprite.gameObject.SetActive(false);

		FirstRewardGroup.SetActive(false);

		soulStoneCountLabel.text = string.Empty;

		itemBackgroundSprite.color = Color.white;
		itemIconBGSprite.color = Color.white;
		SoulStoneItemNameLabel.color = Color.white;
		itemNameLabel.color = Color.white;
		itemIconSprite.isGray = false;
		attributeIconSprite.isGray = false;

		// Sets the icon back to 100 by 100 so a size left by an earlier setter does not carry
		// over.
		itemIconSprite.width = 100;
		itemIconSprite.height = 100;

		isAccent = false;
		accentEff.SetActive(false);
		accentEff2.SetActive(false);

		attributeGroup.SetActive(false);
		spiritGrade.gameObject.SetActive(false);

        // Clearing these stops a reused cell from raising a tooltip for what it showed before.
        storeCurrencyType = -1;
        storeCurrencyValue = -1;
        storeCurrencyCount = -1;
        jewelInfo = null;
	}

    void OnDestroy()
    {
    }

	// 골드
	public void SetGold(long gold)
	{
		// Only the type is stored. Value and count stay -1 from Init, so the ITEM tooltip receives
		// value -1. The "###,###" format turns 1500000 into "1,500,000" under comma-grouping
		// cultures, and turns 0 into an empty string.
		Init();

		Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite, "icon_gold_02", 1.3f);
        itemNameGroup.SetActive(true);
        itemNameLabel.text = gold.ToString("###,###");
        storeCurrencyType = 1;
	}

	// 경험치
	public void SetExp(long exp)
	{
		// The store type stays -1 after Init, so a long press on an experience cell shows no
		// tooltip.
		Init();

		Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite, "icon_XP", 1.3f);

		itemNameGroup.SetActive (true);
		itemNameLabel.text = exp.ToString ("###,###");
	}

    // 정령 (보상, 미리보기)
    public void SetRewardSpirtGrade(int min, int max)
    {
        // The min and max grades go to the GradeGroup on gradeRewardGroup. No store type is set,
        // so this cell opens no tooltip.
        Init();

        gradeRewardGroup.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite, "icon_spirit_card", 1.0f);

        gradeRewardGroup.GetComponent<GradeGroup>().SetRewardGrade(min, max);
        itemBackgroundSprite.gameObject.SetActive(false);
    }

	/// <summary>
	/// The name and icon are looked up as currency type 21 with CharGrp. The attribute icon comes
	/// from the character property of the same group. The store fields stay -1, so only the accent
	/// is enabled and no tooltip opens.
	/// </summary>
	public void SetCharIcon(int CharGrp, bool bName = true)
	{
		Init();
		SoulStoneItemNameLabel.gameObject.SetActive (false);

		if (bName)
		{
			itemNameGroup.SetActive(true);
			itemNameLabel.text = Util.GetCurrencyName (21, CharGrp);
		}

		Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(21, CharGrp, ICON_SPRITE_SIZE.SMALL_SPRITE));

		attributeGroup.SetActive(true);
		LDCharacterProperty ldCharacterProperty = new LDCharacterProperty(CharGrp);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)ldCharacterProperty.Attribute));

		isAccent = true;
	}

    /// <summary>
    /// The store fields are written before branching. The type 5 and 13 branches call SetItemData,
    /// which runs Init again and overwrites them with its own values. For example, SetCurrency(5,
    /// 3, id) ends with type 5, the row's ID and count 3.
    /// </summary>
    public void SetCurrency(int currencyType, int count, int value, ICON_SPRITE_SIZE iconSpriteSize = ICON_SPRITE_SIZE.SMALL_SPRITE, bool noneCount = false, bool noneName = false, bool isGray = false)
    {
		Init();

        storeCurrencyType = currencyType;
        storeCurrencyValue = value;
        storeCurrencyCount = count;

        // For type 9 the name goes into SoulStoneItemNameLabel next to the type icon, and
        // itemNameLabel is hidden. A count of 0 keeps the count group hidden.
        if (currencyType == 9)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(currencyType, value, iconSpriteSize));
            this.itemTypeIcon.gameObject.SetActive(true);
            this.itemNameGroup.SetActive(true);
            SoulStoneItemNameLabel.text = Util.GetCurrencyName(currencyType, value);
            itemNameLabel.gameObject.SetActive(false);
            if (count == 0)
            {
                this.itemCountGroup.SetActive(false);
            }
            else
            {
                this.itemCountGroup.SetActive(true);
                // noneCount drops the "x" prefix, so a count of 2500 shows "2,500" instead of
                // "x2,500".
                if (noneCount)
                    itemCountLabel.text = count.ToString("###,###");
                else
                    itemCountLabel.text = "x" + count.ToString("###,###");
            }

            attributeGroup.SetActive(true);
            // The value is read as a character group to find the attribute icon.
            LDCharacterProperty ldCharacterProperty = new LDCharacterProperty(value);
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)ldCharacterProperty.Attribute));
            
            isAccent = true;

            if (isGray)
            {
                itemIconSprite.GetComponent<UISprite>().isGray = true;
                attributeIconSprite.GetComponent<UISprite>().isGray = true;
            }
        }
        else if (currencyType == 21 || currencyType == 8001)
        {
			SoulStoneItemNameLabel.gameObject.SetActive (false);

            if (currencyType == 21)
            {
                this.itemNameGroup.SetActive(true);
                itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
            }
			else if (currencyType == 8001)
			{
				itemNameGroup.SetActive (true);
				itemNameLabel.text = Util.GetCurrencyName (currencyType, value);
				itemNameLabel.color = Color.white;

				itemCountGroup.SetActive (true);
				if (noneCount)
					itemCountLabel.text = count.ToString ("###,###");
				else
					itemCountLabel.text = "x" + count.ToString ("###,###");
			}

			Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(currencyType, value, iconSpriteSize));

            attributeGroup.SetActive(true);
            LDCharacterProperty ldCharacterProperty = new LDCharacterProperty(value);
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)ldCharacterProperty.Attribute));
            
            isAccent = true;

            if (isGray)
            {
                itemIconSprite.GetComponent<UISprite>().isGray = true;
                attributeIconSprite.GetComponent<UISprite>().isGray = true;
            }
        }
        else if (currencyType == 5)
        {
            // If the item ID is not in the table, the cell stays blank after Init. The store
            // fields written above are kept, so a tooltip can still open.
            RowDataContainer.ItemList.DataSegment _itemData = TableManager.GetItemListByItemID(value);

            if (null != _itemData)
            {
                SetItemData(_itemData, count);

                // A bag drop of item type 6 with a count of 1 hides the count, unless noneCount
                // asks for it.
                if (_itemData.ItemType == 6 && count == 1)
                {
                    //가방 아이템 드랍 시, 아이템 카운트가 1일 경우 표시되지 않도록
                    if(noneCount == false)
                        this.itemCountGroup.SetActive(false);
                }
                
                // This rewrites the "x" count that SetItemData wrote, without the prefix.
                if(noneCount)
                    itemCountLabel.text = count.ToString("###,###");

                if (isGray)
                {
                    itemIconSprite.GetComponent<UISprite>().isGray = true;
                }
            }

            
        }
        else if (currencyType == 12)
        {
            // The icon lookup passes 0 instead of the value. The count is shown without an "x".
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(currencyType, 0, iconSpriteSize));
            this.itemCountGroup.SetActive(true);
            itemCountLabel.text = count.ToString("###,###");
            this.itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);

            if (isGray)
            {
                itemIconSprite.GetComponent<UISprite>().isGray = true;
            }
        }
        else if (currencyType == 13)
        {
            // The spirit row is looked up by index, and the spirit overload of SetItemData draws
            // it.
            RowDataContainer.Spirit.DataSegment _spiritData = TableManager.GetSpiritByIndex(value);
            if (null != _spiritData)
                SetItemData(_spiritData, count);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(currencyType, 0, iconSpriteSize));
            this.itemCountGroup.SetActive(true);
            itemCountLabel.text = count.ToString("###,###");
            this.itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);

            if (isGray)
            {

                itemIconSprite.GetComponent<UISprite>().isGray = true;
            }
        }

        // This check runs after every branch, so noneName hides the name whatever the type.
        if (noneName)
        {
            this.itemNameGroup.SetActive(false);
        }
    }

    /// <summary>
    /// After SetCurrency, this hides the soul stone group. For types 9, 21 and 8001 it also sets
    /// itemNameLabel and the type icon.
    /// </summary>
    public void SetBoxListCurrency(int currencyType, int count, int value)
    {
        SetCurrency(currencyType, count, value, ICON_SPRITE_SIZE.SMALL_SPRITE);

        soulStoneGroup.SetActive(false);

        if (currencyType == 9)
        {
            this.itemTypeIcon.gameObject.SetActive(true);
            this.itemNameGroup.SetActive(true);

            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
        }
        else if (currencyType == 21 || currencyType == 8001)
        {
            this.itemTypeIcon.gameObject.SetActive(false);
            this.itemNameGroup.SetActive(true);

			itemNameLabel.text = Util.GetCurrencyName(currencyType, value);

		}
    }

    /// <summary>
    /// This does not call Init, so it adds to what an earlier setter drew, such as SetJewelInfo.
    /// </summary>
    public void SetJewelGrade(int grade)
    {
        gradeGroup.gameObject.SetActive(true);
        gradeGroup.SetGradeStartDepth(grade, 0.8f, 65);
    }

    /// <summary>
    /// BIG_SPRITE icons are used, and noneCount is true, so counts have no "x". The material labels
    /// are then cleared and the name group is hidden even though noneName was not passed.
    /// </summary>
    public void SetVIPBoxListCurrency(int currencyType, int count, int value)
    {
        SetCurrency(currencyType, count, value, ICON_SPRITE_SIZE.BIG_SPRITE, true);

        if (count == 0)
        {
            this.MaterialCount.gameObject.SetActive(false);
        }
        else
        {
            MaterialCount.text = string.Empty;
        }

        MaterialNameLabel.text = string.Empty;
        itemNameGroup.SetActive(false);
    }
    
	/// <summary>
	/// The store count is always 1, whatever ItemCount is. Only the color background, icon,
	/// material labels and optional count are shown.
	/// </summary>
	public void SetItemDataNoNameAndColorBG(RowDataContainer.ItemList.DataSegment itemData, string CountLabelValue, bool isScrolOne = false, int ItemCount = 0)
	{
		Init();

        storeCurrencyType = 5;
        storeCurrencyValue = (int)itemData.ID;
        storeCurrencyCount = 1;

        itemListData = itemData;

		MaterialGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, itemData.Image);
        itemBackgroundSprite.spriteName = "square_edge_plw";

        RowDataContainer.LDColor.DataSegment color = TableManager.GetLDColorByID(itemData.ItemSubType);
		itemIconBGSprite.gameObject.SetActive (true);
		itemIconBGSprite.color = Util.GetLDColor (color);
		// 안열린 항목은 잘못 들어가면 안되니
		if (isScrolOne == false)
		{
			// When isScrolOne is false, the cell's UIDragScrollView is switched off so dragging it
			// does not move the surrounding scroll view.
			UIDragScrollView DragScrollview = this.gameObject.GetComponent<UIDragScrollView>();
			if (null != DragScrollview)
				DragScrollview.enabled = false;
		}

		// An empty CountLabelValue hides MaterialCount. Any other string is shown exactly as
		// passed.
		if(CountLabelValue == string.Empty)
			this.MaterialCount.gameObject.SetActive(false);
		else { MaterialCount.gameObject.SetActive(true); MaterialCount.text = CountLabelValue; }

		MaterialNameLabel.text = string.Empty;

		// 없을 경우 0으로 들어옴.
		if (ItemCount != 0)
		{
			this.itemCountGroup.SetActive(true);
			itemCountLabel.text = ItemCount.ToString();
		}

		// The Piece flag on the item row toggles the material marker icon.
		meterialIconSprite.gameObject.SetActive (itemData.Piece);
	}

    public void SetItemDataNameAndColorBG(RowDataContainer.ItemList.DataSegment itemData, string CountLabelValue)
    {
		// This reuses the no-name layout and then writes the item name into MaterialNameLabel.
		SetItemDataNoNameAndColorBG(itemData, CountLabelValue);

        RowDataContainer.LDColor.DataSegment color = TableManager.GetLDColorByID(itemData.ItemSubType);
		
        MaterialNameLabel.text = itemData.Name;
    }

    public void SetSoulStoneData(LDCharacterProperty charData)
    {
        Init();

        // The tooltip is routed to the character branch with the evolution group index as its
        // value.
        this.storeCurrencyType = 9;
        this.storeCurrencyValue = charData.Evolution_Group_Index;
        this.storeCurrencyCount = 1;

        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, charData.CharacterIcon_Sq);
        soulStoneGroup.SetActive(false);
        itemTypeIcon.gameObject.SetActive(true);
        itemNameGroup.SetActive(true);
        itemNameLabel.gameObject.SetActive(false);
        SoulStoneItemNameLabel.text = charData.ClassName;
    }

    /// <summary>
    /// This is shared by SetCurrency type 5, SetItemInfo, SetCItemInfo and SetJewelInfo. The
    /// background color comes from the item sub type. isBigName chooses which name label is used.
    /// </summary>
    public void SetItemData(RowDataContainer.ItemList.DataSegment itemData, int count = 0, bool isBigName = false)
    {
        Init();

        storeCurrencyType = 5;
        storeCurrencyValue = (int)itemData.ID;
        // A count of 0 is stored as 1, so SetItemData(row) gives the tooltip count 1.
        storeCurrencyCount = count == 0 ? 1 : count;

        itemBackgroundSprite.spriteName = "square_edge_plw";
        SoulStoneItemNameLabel.gameObject.SetActive(false);

        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, itemData.Image);

        RowDataContainer.LDColor.DataSegment color = TableManager.GetLDColorByID(itemData.ItemSubType);
        // If no color row is found, the icon background stays hidden from Init.
        if (null != color)
        {
            itemIconBGSprite.gameObject.SetActive(true);
            itemIconBGSprite.color = Util.GetLDColor(color);    
        }

        // A count of 0 leaves the count hidden. The diamond icon never shows a count, and 4 of any
        // other item shows "x4".
        if (count != 0 && itemData.Image != "icon_diamond")
        {
            this.itemCountGroup.SetActive(true);
            itemCountLabel.text = "x" + count.ToString("###,###");
        }
        else if (count != 0 && itemData.Image == "icon_diamond") {   // 비금남은 재화
            this.itemCountGroup.SetActive(false);
        }

        if (isBigName)
        {
            this.itemBigNameGroup.SetActive(true);
            itemBigNameLabel.text = itemData.Name;
        }
        else
        {
            this.itemNameGroup.SetActive(true);
            itemNameLabel.text = itemData.Name;
        }

        meterialIconSprite.gameObject.SetActive(itemData.Piece);
    }

    /// <summary>
    /// Unlike the item overload, the stored count is kept even when it is 0. The grade picks the
    /// name color, the background color and the grade icon.
    /// </summary>
    public void SetItemData(RowDataContainer.Spirit.DataSegment spiritData, int count = 0, bool isBigName = false)
    {
        Init();

        this.storeCurrencyType = 13;
        this.storeCurrencyValue = (int)spiritData.Spirit_ID;
        this.storeCurrencyCount = count;

        if (count != 0)
        {
            this.itemCountGroup.SetActive(true);
            itemCountLabel.text = "x" + count.ToString("###,###");
        }

        this.itemNameGroup.SetActive(true);
        SoulStoneItemNameLabel.gameObject.SetActive(false);
        itemNameLabel.text = spiritData.Name;
        itemNameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);

        itemBackgroundSprite.spriteName = "square_edge_plw";
        itemBackgroundSprite.color = Util.GetSpiritBackColor(spiritData.Grade);
        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, spiritData.Spirit_Icon);

		spiritGrade.gameObject.SetActive(true);
		Singleton<GameManager>.instance.UIManager.SetIcon(spiritGrade, Util.GetSpiritGradeIconSpriteName(spiritData.Grade));
    }

    public void SetAssetInfo(WELVAVEX.Asset assetInfo, ICON_SPRITE_SIZE iconSpriteSize = ICON_SPRITE_SIZE.SMALL_SPRITE)
    {
        // The asset's currency, count and value map straight onto SetCurrency's arguments.
        this.SetCurrency(assetInfo.currency, assetInfo.count, assetInfo.value, iconSpriteSize);
    }

    public void SetItemInfo(WELVAVEX.Item itemInfo)
    {
        // SetItemData calls Init itself. Afterwards the name color is forced to white.
        this.Init();

        RowDataContainer.ItemList.DataSegment item = TableManager.GetItemListByItemID(itemInfo.idx);
        this.SetItemData(item, itemInfo.count);
        itemNameLabel.color = Color.white;
    }

    public void SetCItemInfo(WELVAVEX.GameReward.CItem itemInfo)
    {
        this.Init();

        RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(itemInfo.idx);
        // The reward's gain is used as the count.
        this.SetItemData(itemData, itemInfo.gain);
    }

    public void SetJewelInfo(WELVAVEX.Jewel _jewelInfo)
    {
        Init();

        // Init clears jewelInfo, so it is set after SetItemData, which calls Init again.
        RowDataContainer.ItemList.DataSegment item = TableManager.GetItemListByItemID(_jewelInfo.idx);
        this.SetItemData(item);
        jewelInfo = _jewelInfo;
        // The grade group is shown here, but its grade is set separately through SetJewelGrade.
        this.gradeGroup.gameObject.SetActive(true);
    }

    public void SelectOnOff(bool IsOn)
    {
        SelectSprite.gameObject.SetActive(IsOn);
    }

	public void HideItem(WELVAVEX.Asset _appearAsset)
	{
		// Turning itemRoot 90 degrees makes it edge-on while the back faces the camera. The asset
		// is kept so AppearItem can report it.
		isHide = true;
		appearAsset = _appearAsset;

		itemRoot.transform.eulerAngles = Variable.GetVector3(0f, 90f, 0f);
		hideBackGroup.transform.eulerAngles = Variable.GetVector3(0f, 0f, 0f);
		hideBackGroup.SetActive(true);
	}

	public void AppearItem()
	{
		isHide = false;
		// The click handler is cleared so a second click cannot start the reveal again.
		UIEventListener.Get (this.gameObject).onClick = null;

		// Leftover TweenRotation components are destroyed right away so the new Begin calls start
		// from a clean state.
		if (itemRoot.GetComponent<TweenRotation> () != null)
			DestroyImmediate (itemRoot.GetComponent<TweenRotation>());

		if (hideBackGroup.GetComponent<TweenRotation>() != null)
			DestroyImmediate (hideBackGroup.GetComponent<TweenRotation>());
		
		List<WELVAVEX.Asset> list = new List<WELVAVEX.Asset> ();
		list.Add (appearAsset);

		// The asset is wrapped in a one-element list because CheckShowGetDirection takes a list.
		Singleton<GameManager>.instance.UIManager.CheckShowGetDirection (list);
		hideBackGroup.SetActive(true);
		hideBackGroup.transform.eulerAngles = Variable.GetVector3(0f, 0f, 0f);
		// The back turns from 0 to 90 degrees between 1 and 1.75 seconds. Then the item turns from
		// 90 to 0 degrees between 1.75 and 2.5 seconds, so the faces swap without overlapping.
		TweenRotation tweenRotation = TweenRotation.Begin (hideBackGroup, 0.75f, Quaternion.Euler(0f, 90f, 0f));
		tweenRotation.delay = 1f;
		tweenRotation.from = Variable.GetVector3 (0f, 0f, 0f);

		itemRoot.transform.eulerAngles = Variable.GetVector3(0f, 90f, 0f);
		TweenRotation tweenRotation2 = TweenRotation.Begin (itemRoot, 0.75f, Quaternion.Euler(0f, 0f, 0f));
		tweenRotation2.delay = 1.75f;
		tweenRotation2.from = Variable.GetVector3 (0f, 90f, 0f);
	}

	public void UnShowItem()
	{
		itemRoot.SetActive (false);
	}

	/// <summary>
	/// The item flips in from edge-on over 0.35 seconds, with no delay.
	/// </summary>
	public void ShowItem()
	{
		itemRoot.SetActive (true);
		itemRoot.transform.eulerAngles = Variable.GetVector3(0f, 90f, 0f);
		TweenRotation tweenRotation2 = TweenRotation.Begin (itemRoot, 0.35f, Quaternion.Euler(0f, 0f, 0f));
		tweenRotation2.from = Variable.GetVector3 (0f, 90f, 0f);;
	}

    void Update()
    {
        // Because of this throttle, the tooltip fires between 0.6 and about 0.7 seconds after
        // press-down.
        if (Time.time - LastUpdateTime > 0.1f)
        {
            LastUpdateTime = Time.time;
            AssetInfoCheckDelayPress();
        }
    }

    private void AssetInfoCheckDelayPress()
    {
        // With a press at 10.0 and a check at 10.65, 10.6 is less than 10.65, so the tooltip
        // fires.
        if (AssetInfoPress && (AssetInfoStartTime + 0.6f) < Time.time)
        {
            if (storeCurrencyType != -1)
            {
                ShowAssetInfoTooltip();
            }

            // The flag is cleared even when no tooltip is shown, so each press fires at most once.
            AssetInfoPress = false;
        }
    }

    public void ShowAssetInfoTooltip()
    {
        // The offset is the background size times the cell scale, plus 10. A width of 100 at scale
        // 0.8 gives 90.
        float _posX = ( itemBackgroundSprite.localSize.x * CachedTrans.localScale.x) + 10f;
        float _posY = ( itemBackgroundSprite.localSize.y * CachedTrans.localScale.y) + 10f;

        // The branches are checked in order: jewel, then type 13, which shows nothing, then
        // character types, then the table's ItemTooltip flag.
        if (jewelInfo != null)
        {
            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Jewel, CachedTrans, Variable.GetVector3(_posX, _posY, 1f), new object[] { jewelInfo });
        }
        else if (storeCurrencyType == 13)
        {
        }
        else if (storeCurrencyType == 21 || storeCurrencyType == 8001 || storeCurrencyType == 9)
        {
            WELVAVEX.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(storeCurrencyValue);
            // A character that is not owned falls back to grade 0 and level 1.
            int Grade = charInfo != null ? charInfo.grade : 0;
            int Level = charInfo != null ? charInfo.level : 1;

            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, Variable.GetVector3(_posX, _posY, 1f), new object[] { false, storeCurrencyValue, Grade, Level });
        }
        else if (TableManager.GetCurrencyInfo(storeCurrencyType) != null)
        {
            // Other currencies show the ITEM tooltip only when their table row has ItemTooltip set
            // to 1.
            if (TableManager.GetCurrencyInfo(storeCurrencyType).ItemTooltip == 1)
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.ITEM, CachedTrans, Variable.GetVector3(_posX, _posY, 1f), new object[] { storeCurrencyType, storeCurrencyValue });
        }
    }

    /// <summary>
    /// This is static so it can be assigned as a press delegate for any cell. The pressed object
    /// must carry a Common_Item.
    /// </summary>
    public static void AssetInfoOnPress(GameObject go, bool State)
    {
        Common_Item CI = go.GetComponent<Common_Item>();

        if (CI.storeCurrencyType == -1)
            return;

        // Releasing always hides the tooltip. If the hold passed 0.6 seconds, the click is
        // cancelled so the long press does not also count as a tap.
        if (State == false)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            CI.AssetInfoPress = false;

            // 꾹 누르고 있다가 떼었을 때 Click 이벤트가 활성화 되지 않도록 처리.
            if (CI.AssetInfoStartTime + 0.6f < Time.time)
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

        }
        else if (CI.AssetInfoPress == false)
        {
            if (State)
            {
                CI.AssetInfoStartTime = Time.time;
                CI.AssetInfoPress = true;
            }
        }
    }

	/// <summary>
	/// The second effect gets a render queue offset 3 higher, so the default of 5 gives 5 and 8.
	/// </summary>
	public void OnAccentEff(int PanelOverRenderQueue = 5)
	{
		if (isAccent)
		{
			accentEff.GetComponent<EFXUIRenderQueue> ().PanelOverRenderQueue = PanelOverRenderQueue;
			accentEff.SetActive (true);
			accentEff2.GetComponent<EFXUIRenderQueue> ().PanelOverRenderQueue = PanelOverRenderQueue + 3;
			accentEff2.SetActive (true);
		}
	}

	public void HideAccentEff()
	{
		accentEff.SetActive (false);
		accentEff2.SetActive (false);
	}

	// 일반 리워드가 아닌 First 전용 리워드 받을 때 호출.
	public void OnFirstReward()
	{
		// 그룹 On
		FirstRewardGroup.SetActive(true);
		// 번역 표시
		UILabel[] labelList = FirstRewardGroup.GetComponentsInChildren<UILabel> (true);
		// Each child label, including inactive ones, holds a UI code that is replaced by its
		// parsed text.
		for (int i = 0, iMax = labelList.Length; i < iMax; i++)
		{
			labelList [i].text = TableManager.ParseUICode (labelList[i].text);
		}
		// 애니 재생
		UITweener[] tweenList = FirstRewardGroup.GetComponents<UITweener> ();
		// Every tween on the group object is reset first so the banner animation always starts
		// from the beginning.
		for (int i = 0, iMax = tweenList.Length; i < iMax; i++)
		{
			tweenList [i].ResetToBeginning ();
			tweenList [i].PlayForward ();
		}
	}

	public void HideMaterialNameLabelAndCount()
	{
		MaterialCount.gameObject.SetActive (false);
		MaterialNameLabel.gameObject.SetActive (false);
	}

	public void AllItemSpriteColorTurningGray()
	{
		// Init clears the gray flag on the icon and attribute sprites, but not on
		// itemIconBGSprite.
		itemIconSprite.isGray = true;
		itemIconBGSprite.isGray = true;
		attributeIconSprite.isGray = true;
	}
}
