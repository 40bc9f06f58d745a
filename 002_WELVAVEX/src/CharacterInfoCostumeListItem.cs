/*
 * One row of the costume tab for the character shown in CharacterInfoPanel. SetData stores the
 * costume table row and finds that panel. Set then draws the icon, names and stats, plus one
 * state-dependent group: price and buy button, equip button, or a status text. Buying asks for
 * confirmation, sends the purchase, refreshes the costume list and then equips. The equip reply
 * updates the owned costumes, the character's stored costume and the info panel. Clicks on the row
 * go to CharacterInfoTabCostume through SelectCostume.
 */
using UnityEngine;
using WELVAVEX;

public class CharacterInfoCostumeListItem : BaseUIObject
{
    /// <summary>
    /// 의상아이곤 부모
    /// </summary>
    public GameObject iconRoot;
    /// <summary>
    /// 의상아이콘 프리팹
    /// </summary>
    public GameObject iconPrefab;
    /// <summary>
    /// 의상 등급 이미지
    /// </summary>
    public UISprite costumeLabelSprite;
    /// <summary>
    /// 의상 등급 라벨
    /// </summary>
    public UILabel costumeLabel;
    /// <summary>
    /// 선택 정보
    /// </summary>
    public UISprite selectSprite;

    /// <summary>
    /// 기본 그룹
    /// </summary>
    public GameObject defaultGroup;
    /// <summary>
    /// 기본 이름 라벨
    /// </summary>
    public UILabel defalutNameLabel;

    /// <summary>
    /// 이름 그룹
    /// </summary>
    public GameObject otherGroup;
    /// <summary>
    /// 이름 라벨
    /// </summary>
    public UILabel nameLabel;
    /// <summary>
    /// 스텟 라벨
    /// </summary>
    public UILabel statLabel;

    /// <summary>
    /// 구매 그룹
    /// </summary>
    public GameObject buyGroup;
    /// <summary>
    /// 구매 버튼
    /// </summary>
    public UIButton buyButton;
    /// <summary>
    /// 가격 이미지
    /// </summary>
    public UISprite priceIcon;
    /// <summary>
    /// 가격 라벨
    /// </summary>
    public UILabel priceLabel;

    /// <summary>
    /// 장착 그룹
    /// </summary>
    public GameObject equipGroup;
    /// <summary>
    /// 장착 버튼
    /// </summary>
    public UIButton equipButton;

    /// <summary>
    /// 상태 그룹
    /// </summary>
    public GameObject stateGroup;
    /// <summary>
    /// 상태 라벨
    /// </summary>
    public UILabel stateLabel;

    /// <summary>
    /// 인포 그룹
    /// </summary>
    public GameObject infoGroup;
    /// <summary>
    /// 스토리 라벨
    /// </summary>
    public UILabel storyLabel;
    /// <summary>
    /// 인포 라벨
    /// </summary>
    public UILabel infoLabel;

    /// <summary>
    /// The icon is created once in Awake and reused by every Set call.
    /// </summary>
    private Common_IconSimple iconSimple;

    [HideInInspector]
    /// <summary>
    /// 의상 정보 데이터
    /// </summary>
    public RowDataContainer.CharacterCostume.DataSegment costume;

    /// <summary>
    /// 캐릭터 인포 판넬
    /// </summary>
    private CharacterInfoPanel characterInfoPanel;

    public void Awake()
    {
        // The icon is shrunk to 0.7 scale, and its collider is switched off so touches reach the
        // row's own click listener.
        iconSimple = NGUITools.AddChild(iconRoot, iconPrefab).GetComponent<Common_IconSimple>();
        iconSimple.transform.localScale = Vector3.one * 0.7f;
        iconSimple.gameObject.GetComponent<BoxCollider>().enabled = false;

        UIEventListener.Get(gameObject).onClick = SelectCostume;
        UIEventListener.Get(equipButton.gameObject).onClick = SelectEquip;
        UIEventListener.Get(buyButton.gameObject).onClick = SelectBuy;
    }


    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    public void SetData(RowDataContainer.CharacterCostume.DataSegment costume)
    {
        this.costume = costume;
        // SetData must run before Set and the click handlers, all of which read
        // characterInfoPanel.
        characterInfoPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Set()
    {
        // The selection frame marks the costume that the 3D preview currently wears.
        selectSprite.gameObject.SetActive(characterInfoPanel.common3dChar.charData.CostumeID == costume.CostumeID);

        iconSimple.Set(costume.Evolution_Group_Index, costume.CostumeID,false);

        CostumeShopItem.SetCostueLabel(costumeLabelSprite, costumeLabel, costume);

        // The group's default costume shows only defaultGroup; any other costume shows otherGroup
        // with the stat line.
        defaultGroup.SetActive(costume.CostumeID == TableManager.GetCharacterDefaultCostumeByGroupIndex(costume.Evolution_Group_Index).CostumeID);
        otherGroup.SetActive(!(costume.CostumeID == TableManager.GetCharacterDefaultCostumeByGroupIndex(costume.Evolution_Group_Index).CostumeID));

        defalutNameLabel.text = costume.Costume_Name;
        nameLabel.text = costume.Costume_Name;
        statLabel.text = CostumeInfoPanel.GetCostumeStatString(costume);


        CharacterInfoPanel infoPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();

        int state = Singleton<GameManager>.instance.NetdataManager.GetCostumeState(infoPanel.charProperty.Evolution_Group_Index, costume.CostumeID);

        // The price is filled only for buyable costumes. Price_Min is formatted with "###,##0", so
        // 12000 shows as 12,000 and 0 shows as 0.
        if (state == (int)CostumeInfoPanel.BuyState.CanBuy)
        {
            RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByIndex(costume.Costume_Price_GoodsID);

            Singleton<GameManager>.instance.UIManager.SetIcon(priceIcon, Util.GetCurrencyIconSpriteName(goods.Currency));
            priceLabel.text = goods.Price_Min.ToString("###,##0");
        }


        // All three groups are hidden first so that at most one is shown; a state value not listed
        // in the switch leaves all three hidden.
        buyGroup.SetActive(false);
        equipGroup.SetActive(false);
        stateGroup.SetActive(false);

        switch ((CostumeInfoPanel.BuyState)state)
        {
            case CostumeInfoPanel.BuyState.NoCondition:
                stateGroup.SetActive(true);
                stateLabel.text = TableManager.ParseUICode("Costume_UI_12");
                break;
            case CostumeInfoPanel.BuyState.NoGrade:
                stateGroup.SetActive(true);
                stateLabel.text = TableManager.ParseUICode("Costume_UI_18");
                break;
            case CostumeInfoPanel.BuyState.NoGradeBuy:
                stateGroup.SetActive(true);
                stateLabel.text = TableManager.ParseUICode("Costume_UI_19");
                break;
            case CostumeInfoPanel.BuyState.HasCostume:
                equipGroup.SetActive(true);
                break;
            // NoNotshow shares the Costume_UI_19 text with NoGradeBuy.
            case CostumeInfoPanel.BuyState.NoNotshow:
                stateGroup.SetActive(true);
                stateLabel.text = TableManager.ParseUICode("Costume_UI_19");
                break;
            case CostumeInfoPanel.BuyState.CanBuy:
                buyGroup.SetActive(true);
                break;
            case CostumeInfoPanel.BuyState.None:
                stateGroup.SetActive(true);
                stateLabel.text = TableManager.ParseUICode("Costume_UI_09");
                break;
        }

        // If the player lacks the character, both the equip and buy buttons are disabled, even
        // when their group is shown.
        if (!Singleton<GameManager>.instance.NetdataManager.IsHasCharacter(costume.Evolution_Group_Index))
        {
            equipButton.isEnabled = false;
            buyButton.isEnabled = false;
        }

        // infoGroup needs a non-default costume that the preview wears and an infoGroup that is
        // currently hidden. Trace: the first Set under those conditions shows it, and a second Set
        // on the same row finds activeSelf true, takes the else branch and hides it.
        if(TableManager.GetCharacterDefaultCostumeByGroupIndex(costume.Evolution_Group_Index).CostumeID != costume.CostumeID && characterInfoPanel.common3dChar.charData.CostumeID == costume.CostumeID && !infoGroup.activeSelf)
        {
            infoGroup.SetActive(true);

            storyLabel.text = costume.Costume_StoryString;
            infoLabel.text = CostumeInfoPanel.GetCostumeStateString(costume.Evolution_Group_Index, costume.CostumeID, state);
        }
        else
        {
            infoGroup.SetActive(false);
        }

    }

    /// <summary>
    /// 의상 선택
    /// </summary>
    public void SelectCostume(GameObject go)
    {
        // Selection is handled by the costume tab, which receives this row's GameObject.
        characterInfoPanel.GetTabItem(CharacterInfoPanel.TAB.COSTUME).GetComponent<CharacterInfoTabCostume>().SelectListItem(gameObject);
    }

    /// <summary>
    /// 자세히 보기
    /// </summary>
    public void SelectDetail(GameObject go)
    {
        // Opens the costume info panel with this row's costume as the relay data.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COSTUME_INFO_PANEL, new BaseUIRelayData(UI_PANEL.COSTUME_INFO_PANEL,costume));
    }
    /// <summary>
    /// 장착 하기
    /// </summary>
    public void SelectEquip(GameObject go)
    {
        EFCostumeOn.Req req = new EFCostumeOn.Req();
        req.id = costume.CostumeID;

        req.SetCallBack(EFCostumeOnAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }
    /// <summary>
    /// 구매하기
    /// </summary>
    public void SelectBuy(GameObject go)
    {
        // Purchase conditions are checked locally before any popup opens.
        if(!CostumeInfoPanel.CheckShopCostumeCondtion(costume))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__invalid_costume_cond");
        }
        else
        {
            RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByIndex(costume.Costume_Price_GoodsID);
            // The price comes from NetdataManager.GetGoodsPrice and is shown with thousands
            // separators, next to the currency name and costume name. The purchase request is sent
            // only from the confirm callback.
            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Costume_Buy", goods.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods), new object[] { Util.GetCurrencyName(goods.Currency,0), Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods).ToString("###,##0"), costume.Costume_Name }
            , () =>
            {
                EFCostumeBuy.Req req = new EFCostumeBuy.Req();
                req.id = costume.CostumeID;
                req.SetCallBack(EFCostumeBuyAck);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
            }, null, true);          
        }
    }

    public void EFCostumeBuyAck(string data)
    {
        EFShopBuyGoods.Ack ack = NJson.Decode<EFShopBuyGoods.Ack>(data);
        // The costume is added locally before the shop callback processes the reply.
        Singleton<GameManager>.instance.NetdataManager.AddCostume(costume.CostumeID);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.COSTUME_INFO_PANEL);
        Singleton<GameManager>.instance.NetworkManager.ShopBuyCallback(ack);

        CharacterInfoPanel characterInfoPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();
        characterInfoPanel.GetTabItem(CharacterInfoPanel.TAB.COSTUME).GetComponent<CharacterInfoTabCostume>().UpdateListItem();
        // A purchase is immediately followed by an equip request for the same costume.
        SelectEquip(gameObject);
    }

    private void EFCostumeOnAck(string data)
    {
        EFCostumeOn.Ack ack = NJson.Decode<EFCostumeOn.Ack>(data);
        // The costume taken off (preCostume) is passed to AddCostume, so it remains in the local
        // costume list.
        Singleton<GameManager>.instance.NetdataManager.AddCostume(ack.preCostume.id);
        CharacterInfoPanel characterInfoPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();

        WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterInfoPanel.charProperty.Evolution_Group_Index);

        // The character may be missing locally; the panel's property is updated either way.
        if (character != null)
        {
            character.costume = ack.nextCostume;
        }

        // The id is narrowed to int to fit CostumeID, and SetData then redraws the info panel with
        // the new costume.
        characterInfoPanel.charProperty.CostumeID = (int)ack.nextCostume.id;
        characterInfoPanel.SetData(characterInfoPanel.charProperty);
    }

    /// <summary>
    /// 의상 등급 설정
    /// </summary>
    public static void SetCostumeGradeSprite(UISprite sprite, int grade)
    {
        // Grade 0 hides the sprite and grades 1 to 4 pick an icon. Any other value, such as 5,
        // leaves the sprite visible with its previous image.
        sprite.gameObject.SetActive(grade != 0);
        switch (grade)
        {
            case 1: Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_costumerank_01"); break;
            case 2: Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_costumerank_02"); break;
            case 3: Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_costumerank_03"); break;
            case 4: Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_costumerank_04"); break;
        }

    }
}
