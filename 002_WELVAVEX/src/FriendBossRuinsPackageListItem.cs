/*
 * Drives one ruins package slot through four states: empty, normal, blessed and opened. Button
 * callbacks send an open or bless request only from the states that allow it. The matching receive
 * callbacks store the returned assets and rewards, then call SetChangeState, which plays the
 * transition effect and shows exactly one of the four layer groups. enLatestStatus is the shared
 * state: the click handlers check it, and SetChangeState reads it before overwriting it, so the
 * opening effect depends on the previous state. SetBlessCurrencyType picks the currency whose icon
 * and price the bless button shows and which the bless request carries.
 */
using System.Linq;
using UnityEngine;

public class FriendBossRuinsPackageListItem : MonoBehaviour
{
    public GameObject kBaseLayerGroup;
    public GameObject kBlessedLayerGroup;
    public GameObject kResultLayerGroup;
    public GameObject kEmptyLayerGroup;
    public UILabel kBaseOpenButtonLabel;
    public UILabel kBaseBlessButtonLabel;
    public UILabel kBaseBlessButtonCountLabel;
    public UILabel kBlessedOpenButtonLabel;
    public UILabel kBlessedDescriptionLabel;
    public UILabel kEmptyLayerLabel;
    public UISprite kCurrencyIconSprite;
    public TweenColor kBlinkOverlapTween;
    public GameObject kBlinkTweenRoot;
    public GameObject kpfRewardItemObject;

    public enum BlessType
    {
        Type_Diamond = 1,
        Type_Crystal = 2,
    }

    public enum PackageStatus
    {
        Status_Empty = 0,
        Status_Normal = 1,
        Status_Blessed = 2,
        Status_Opended = 3,
    }

    /// <summary>
    /// Last state passed to SetChangeState; it stays Status_Empty until InitPropertys or a later
    /// call sets another state.
    /// </summary>
    protected PackageStatus enLatestStatus = PackageStatus.Status_Empty;

    /// <summary>
    /// Currency sent as the bless request's type; its enum values 1 and 2 are cast straight to int
    /// for that field.
    /// </summary>
    protected BlessType      enBlessCurrency     = BlessType.Type_Diamond;

    /// <summary>
    /// Treats each label's authored text as a UI code and replaces it with the parsed string, then
    /// applies the starting state so only the matching layer group is visible.
    /// </summary>
    public void InitPropertys(PackageStatus enStatus)
    {
        kBaseOpenButtonLabel.text       = TableManager.ParseUICode(kBaseOpenButtonLabel.text    , true);
        kBaseBlessButtonLabel.text      = TableManager.ParseUICode(kBaseBlessButtonLabel.text   , true);
        kBlessedOpenButtonLabel.text    = TableManager.ParseUICode(kBlessedOpenButtonLabel.text , true);
        kBlessedDescriptionLabel.text   = TableManager.ParseUICode(kBlessedDescriptionLabel.text, true);
        kEmptyLayerLabel.text           = TableManager.ParseUICode(kEmptyLayerLabel.text        , true);

        SetChangeState(enStatus);
    }

    public void SetBlessCurrencyType(BlessType _enBlessCurrency) 
    {
        enBlessCurrency = _enBlessCurrency;

        // The icon is set before the goods lookup, so it changes even when the price cannot be
        // shown below.
        Singleton<GameManager>.instance.UIManager.SetIcon(kCurrencyIconSprite.atlas, kCurrencyIconSprite,
            Util.GetCurrencyIconSpriteName((_enBlessCurrency == BlessType.Type_Diamond ? (int)NetDefine.Currency.Jewel : (int)NetDefine.Currency.Crystal),0, ICON_SPRITE_SIZE.SMALL_SPRITE));

        // The bless price comes from a goods category that must hold at least two entries: index 0
        // for diamond and index 1 for crystal. With fewer entries the count label keeps its
        // previous text.
        RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory(31);
        if (arrGoods == null || arrGoods.Length < 2) return;

        kBaseBlessButtonCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(arrGoods[(_enBlessCurrency == BlessType.Type_Diamond ? 0 : 1)]).ToString();
    }

    /// <summary>
    /// Hides the blink overlay that SetChangeState turns on when a package moves to Status_Opended.
    /// </summary>
    public void Callback_OnFinishedBlink()
    {
        kBlinkTweenRoot.SetActive(false);
    }

    /// <summary>
    /// Plays the effect for the new state, then records it. For Status_Opended the old state is
    /// still in enLatestStatus when GetCurrentState is called, so a normal package gets the
    /// normal-open colour and effect and a blessed one gets the blessing-open pair. From any other
    /// state only the overlay shows. Empty and Normal play no effect.
    /// </summary>
    public void SetChangeState(PackageStatus enStatus)
    {
        switch (enStatus)
        {
            case PackageStatus.Status_Blessed:
                UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_blessing"), Variable.GetVector3(0.0f, 40.0f, -100.0f), Vector3.zero, 1.5f);
                break;
            case PackageStatus.Status_Opended:
                kBlinkTweenRoot.SetActive(true);
                if(GetCurrentState() == PackageStatus.Status_Normal)
                {
                    kBlinkTweenRoot.GetComponent<UISprite>().color = new Color(0x9A / 255.0f, 0x83 / 255.0f, 0x00 / 255.0f, 1.0f);
                    UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_normal_open"), Variable.GetVector3(0.0f, 0.0f, -100.0f), Vector3.zero, 1.5f);
                }
                else if(GetCurrentState() == PackageStatus.Status_Blessed)
                {
                    kBlinkTweenRoot.GetComponent<UISprite>().color = new Color(0x00 / 255.0f, 0x90 / 255.0f, 0x84 / 255.0f, 1.0f);
                    UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_blessing_open"), Variable.GetVector3(0.0f, 0.0f, -100.0f), Vector3.zero, 1.5f);
                }
                // Fades the overlay from the colour chosen above to semi-transparent white (alpha
                // 0.6) over 0.25 seconds.
                TweenColor.Begin(kBlinkTweenRoot, 0.25f, new Color(1.0f, 1.0f, 1.0f, 0.6f));
                break;
        }

        // Must stay after the switch: assigning it earlier would make the opened branch compare
        // against Status_Opended and skip both effects.
        enLatestStatus = enStatus;

        // Exactly one group is active for each state, since the four comparisons are against
        // distinct enum values.
        kEmptyLayerGroup.SetActive(enStatus    == PackageStatus.Status_Empty   );
        kBaseLayerGroup.SetActive(enStatus == PackageStatus.Status_Normal);
        kBlessedLayerGroup.SetActive(enStatus  == PackageStatus.Status_Blessed );
        kResultLayerGroup.SetActive(enStatus   == PackageStatus.Status_Opended );
    }

    public PackageStatus GetCurrentState()
    {
        return enLatestStatus;
    }

    public BlessType GetCurrentBlessType()
    {
        return enBlessCurrency;
    }

    /// <summary>
    /// Only Normal and Blessed packages can be opened, and the request's currency value depends on
    /// whether the package was blessed. The state changes only when Callback_RecvOpenRuinsBox gets
    /// a usable reply.
    /// </summary>
    public void Callback_ClickOpenRuinsBox()
    {
        if (enLatestStatus == PackageStatus.Status_Empty || enLatestStatus == PackageStatus.Status_Opended) return;

        NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList[(int)NetDefine.UISOUND.UNVEIL_RUINS_BOX_NORMAL]);

        WELVAVEX.EFRelicOpen.Req reqOpenRuins = new WELVAVEX.EFRelicOpen.Req();
        if(reqOpenRuins != null)
        {
            reqOpenRuins.count      = 0;
            reqOpenRuins.currency   = (enLatestStatus == PackageStatus.Status_Blessed ? 26 : 25);
            reqOpenRuins.SetCallBack(Callback_RecvOpenRuinsBox);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqOpenRuins);
        }
    }

    /// <summary>
    /// Returns this item's position among the parent grid's children, or -1 when the parent has no
    /// UIGrid or this transform is not in the child list.
    /// </summary>
    public int GetOwnerIndexFromGrid()
    {
        UIGrid kPackageListItemGrid = transform.parent.GetComponent<UIGrid>();
        if (kPackageListItemGrid == null) return -1;

        return kPackageListItemGrid.GetChildList().FindIndex(x => x.transform == this.transform);
    }

    /// <summary>
    /// Blessing is allowed only from Status_Normal. For diamond, the owned Jewel amount is checked
    /// against the price at goods index 0. If it is short, a popup offers the Jewel shop and no
    /// request is sent. The request is built in a delegate that runs at once.
    /// </summary>
    public void Callback_ClickBlessRuinsBox()
    {
        if (enLatestStatus == PackageStatus.Status_Empty || enLatestStatus == PackageStatus.Status_Opended || enLatestStatus == PackageStatus.Status_Blessed) return;

        RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory(31);
        if (arrGoods == null || arrGoods.Length < 2) return;

        if( enBlessCurrency == BlessType.Type_Diamond && 
            Singleton<GameManager>.instance.NetdataManager.CheckCurrency((int)NetDefine.Currency.Jewel, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(arrGoods[0]), 0) == false)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName((int)NetDefine.Currency.Jewel, 0), Util.GetCurrencyName((int)NetDefine.Currency.Jewel, 0) },
                () => { Util.ShowCurrencyShop((int)NetDefine.Currency.Jewel); }, null, true);
            return;
        }

        System.Action callback = delegate ()
        {
            WELVAVEX.EFRelicBless.Req reqBlessRuins = new WELVAVEX.EFRelicBless.Req();
            if (reqBlessRuins != null)
            {
                reqBlessRuins.count = 0;
                reqBlessRuins.type  = (int)enBlessCurrency;
                reqBlessRuins.SetCallBack(Callback_RecvBlessRuinsBox);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqBlessRuins);
            }
        };
        callback();
    }

    /// <summary>
    /// Acts only when the reply has at least one relic asset and at least one reward, and only the
    /// first of each is used. Otherwise the package keeps its state and nothing is shown.
    /// </summary>
    public void Callback_RecvOpenRuinsBox(string strRecvData)
    {
        WELVAVEX.EFRelicOpen.Ack ackRelicOpen = NJson.Decode<WELVAVEX.EFRelicOpen.Ack>(strRecvData);
        if (ackRelicOpen != null)
        {
            if(ackRelicOpen.relic.Count > 0 && ackRelicOpen.rewards.Count > 0)
            {
                NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList[(int)NetDefine.UISOUND.GET_RUINS_BOX]);
                Process_OpenRuinsBox(ackRelicOpen.relic[0], ackRelicOpen.rewards[0]);
                // Raised after Process_OpenRuinsBox, so listeners refresh once the slot is already
                // in Status_Opended.
                EventListener.TriggerEvent("Callback_RefreshSlots");
            }
        }
    }

    /// <summary>
    /// Stores the reward and the relic asset, builds at most one reward icon, then switches to
    /// Status_Opended whether or not an icon was built.
    /// </summary>
    public void Process_OpenRuinsBox(WELVAVEX.Asset kAssetInfo, WELVAVEX.GameReward kGameReward)
    {
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(kGameReward);

        if(kAssetInfo != null) Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(kAssetInfo);

        WELVAVEX.GameReward.CItem kCItemInfo = null;
        WELVAVEX.Jewel kJewelInfo = null;
        WELVAVEX.Asset kAssetInfo_R = null;
        int energy = kGameReward.energy.gain;
        int sanctumTicket = kGameReward.sanctumTicket.gain;
        // Only one source is taken: the first item if any, else the first jewel, else the first
        // asset. Energy and sanctum ticket gains are read in every case.
        if (kGameReward.items.Count > 0)
        {
            kCItemInfo = kGameReward.items[0];
        }
        else if (kCItemInfo == null && kGameReward.jewels.Count > 0)
        {
            kJewelInfo = kGameReward.jewels[0];
        }
        else if (kCItemInfo == null && kJewelInfo == null && kGameReward.assets.Count > 0)
        {
            kAssetInfo_R = kGameReward.assets[0];
        }

        if (kCItemInfo != null || kJewelInfo != null || kAssetInfo_R != null || energy !=0 || sanctumTicket != 0)
        {
            GameObject kAppendGameObj = NGUITools.AddChild(gameObject, kpfRewardItemObject);

            if (kAppendGameObj != null)
            {
                kAppendGameObj.transform.localScale = Vector3.one * 0.8f;

                Common_Item kCommonItemSelf = kAppendGameObj.GetComponent<Common_Item>();
                if (kCommonItemSelf != null)
                {
                    // Display priority is item, jewel, energy, sanctum ticket, then asset. For
                    // example, a reward with no items, no jewels, one asset and energy 5 shows the
                    // energy, not the asset.
                    if      (kCItemInfo != null)    kCommonItemSelf.SetCItemInfo(kCItemInfo);
                    else if (kJewelInfo != null)    kCommonItemSelf.SetJewelInfo(kJewelInfo);
                    else if (energy != 0)           kCommonItemSelf.SetCurrency(8, energy, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
                    else if (sanctumTicket != 0)    kCommonItemSelf.SetCurrency(33, sanctumTicket, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
                    else                            kCommonItemSelf.SetAssetInfo(kAssetInfo_R, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
                }
            }
        }

        SetChangeState(PackageStatus.Status_Opended);
    }

    /// <summary>
    /// Needs a non-null cost list and at least one relic asset. Costs are applied first, then every
    /// returned relic asset, before the state becomes Blessed and the slot refresh event is raised.
    /// </summary>
    public void Callback_RecvBlessRuinsBox(string strRecvData)
    {
        WELVAVEX.EFRelicBless.Ack ackRelicBless = NJson.Decode<WELVAVEX.EFRelicBless.Ack>(strRecvData);
        if (ackRelicBless != null)
        {
            if(ackRelicBless.costs != null && ackRelicBless.relic.Count > 0)
            {
                NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList[(int)NetDefine.UISOUND.BLESSING_RUINS_BOX]);
                Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ackRelicBless.costs);
                ackRelicBless.relic.ToArray().ToList().ForEach(x => Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(x));
                SetChangeState(PackageStatus.Status_Blessed);
                EventListener.TriggerEvent("Callback_RefreshSlots");
            }
        }
    }
}
