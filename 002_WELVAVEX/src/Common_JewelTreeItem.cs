/*
 * Shows one jewel-tree slot in a forest panel. It loads the tree's model and effect prefabs, runs
 * a countdown label, and picks one bottom control: buy, harvest, pay to harvest early, or show the
 * unlock requirement. SetJewelTreeItem is the single entry point, and it is called again after
 * every server reply and when the countdown ends. Each refresh therefore rebuilds the whole view
 * from the table row and the server state held by NetdataManager. Clicks send buy or harvest
 * requests, and their callbacks copy the reply into the tree state, redraw, and pass rewards to
 * the owning panel for animation. Timers are named per tree index so OnDestroy can remove them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TextInterpretor;

public class Common_JewelTreeItem : MonoBehaviour
{
    /// <summary>
    /// Lays out the bottom controls; SetBotButton repositions it after toggling them and then
    /// centers each child on x.
    /// </summary>
    public UITable BotGroupTable;

    public GameObject LeftTimeLabelGroup;
    public GameObject OpenNeedLabelGroup;
    public GameObject Button;
    public GameObject CurrencyButton;
    public GameObject RareEffGroup;
    public GameObject RareLabelGroup;
    public GameObject JewelRoot;

    /// <summary>
    /// Static table row for the tree (type, price, index); JewelTreeInfo is the player's server
    /// state for that index and may be null when the player has no record, which GetResourceName
    /// and JewelTreeBuyCallback both handle.
    /// </summary>
    RowDataContainer.JewelTree.DataSegment JewelTreeData;
    WELVAVEX.JewelTree JewelTreeInfo;

    JewelForestPanel jewelForestPanel;

    /// <summary>
    /// Real time of the last buy or harvest reply; FastGainClick ignores clicks until buyDelayTime
    /// seconds (3) have passed since it.
    /// </summary>
    float buyDelayStartTime = 0f;
    float buyDelayTime = 3f;

    /// <summary>
    /// Reused buffer for GetSortedJewelInfoArr, cleared on each call so jewels from an earlier
    /// reply do not carry over.
    /// </summary>
    List<WELVAVEX.Jewel> JewelInfoList = new List<WELVAVEX.Jewel>();
	
    /// <summary>
    /// Resets the view before each refresh: it hides the groups and buttons, clears both labels and
    /// drops the old data. It then passes every non-empty label, inactive ones included, through
    /// TableManager.ParseUICode so UI codes become display text.
    /// </summary>
    void Init()
    {
        LeftTimeLabelGroup.SetActive(false);
        OpenNeedLabelGroup.SetActive(false);

        LeftTimeLabelGroup.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
        OpenNeedLabelGroup.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;

        Button.gameObject.SetActive(false);
        CurrencyButton.gameObject.SetActive(false);
        RareLabelGroup.SetActive(false);

        JewelTreeData = null;
        JewelTreeInfo = null;

        UILabel[] uiLabels = transform.GetComponentsInChildren<UILabel>(true);

        foreach (UILabel label in uiLabels)
        {
            if (!string.IsNullOrEmpty(label.text))
                label.text = TableManager.ParseUICode(label.text, true);
        }
    }

    /// <summary>
    /// Rebuilds the item for one tree index. Init must run first to clear state. The data must be
    /// loaded before SetJewelResource, SetLeftTime and SetBotButton read it. The root click handler
    /// is assigned last and replaces any earlier one.
    /// </summary>
    public void SetJewelTreeItem(int jewelTreeIndex, JewelForestPanel panel)
    {
        Init();

        jewelForestPanel = panel;

        JewelTreeData = TableManager.GetJewelTreeByIndex(jewelTreeIndex);
        // Both sources are read fresh on every call, so a refresh shows whatever NetdataManager
        // holds at that moment.
        JewelTreeInfo = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeInfo(jewelTreeIndex);

        SetJewelResource(JewelRoot, JewelTreeData, JewelTreeInfo);
        SetLeftTime();
        SetBotButton();
        
        UIEventListener.Get(gameObject).onClick = JewelItemClick;
    }

    /// <summary>
    /// Builds the model prefab path from the tree type and level. For example, type 1, enabled,
    /// level 3 gives "UI/Common/jewel_mine_vip_lv3". A null info, a disabled tree or level 6 gives
    /// the bare "UI/Common/jewel_mine_vip", or "_normal" for any type other than 1.
    /// </summary>
    public static string GetResourceName(RowDataContainer.JewelTree.DataSegment jewelTreeData, WELVAVEX.JewelTree jewelTreeInfo)
    {
        string ResourceName = "UI/Common/jewel_mine_";

        ResourceName += jewelTreeData.JewelTreeType == 1 ? "vip" : "normal";

        if (jewelTreeInfo != null &&
            jewelTreeInfo.enable == 1 && 
            jewelTreeInfo.level <= 5)
        {
            ResourceName = ResourceName + "_lv" + jewelTreeInfo.level.ToString();
        }

        return ResourceName;
    }

    /// <summary>
    /// Picks the effect path: "finished" when NetdataManager reports the tree as obtainable,
    /// "working" when it is enabled, and otherwise an empty string. The level is padded to two
    /// digits, so level 3 gives "UI/jewelforest/eff_jewel_03_working".
    /// </summary>
    public static string GetEffName(RowDataContainer.JewelTree.DataSegment jewelTreeData, WELVAVEX.JewelTree jewelTreeInfo)
    {
        if (Singleton<GameManager>.instance.NetdataManager.IsObtainAbleJewelTree((int)jewelTreeData.Index))
            return "UI/jewelforest/eff_jewel_" + jewelTreeInfo.level.ToString("00") + "_finished";
        else if (jewelTreeInfo.enable != 0)
            return "UI/jewelforest/eff_jewel_" + jewelTreeInfo.level.ToString("00") + "_working";
        else
            return string.Empty;
    }

    /// <summary>
    /// Replaces everything under jewelRoot with the tree model and, for enabled trees only, an
    /// effect placed 2 units forward on z. It then applies a hand-set pose for the model and
    /// effect, chosen by tree index.
    /// </summary>
    public static void SetJewelResource(GameObject jewelRoot, RowDataContainer.JewelTree.DataSegment jewelTreeData, WELVAVEX.JewelTree jewelTreeInfo)
    {
        Util.RemoveAllChild(jewelRoot, false);

        GameObject jewelObj = ResourceManager.LoadPrefap(GetResourceName(jewelTreeData, jewelTreeInfo));

        jewelObj.transform.parent = jewelRoot.transform;
        jewelObj.transform.localPosition = Vector3.zero;
        jewelObj.transform.localScale = Vector3.one;
        Util.SetLayer(jewelObj, jewelRoot.layer);

        GameObject jewelEffObj = null;

        if (Singleton<GameManager>.instance.NetdataManager.IsEnableJewelTree((int)jewelTreeData.Index))
        {
            jewelEffObj = ResourceManager.LoadPrefap(GetEffName(jewelTreeData, jewelTreeInfo));

            jewelEffObj.transform.parent = jewelRoot.transform;
            jewelEffObj.transform.localPosition = Vector3.zero + Variable.GetVector3( 0f, 0f, -2f );
            jewelEffObj.transform.localScale = Vector3.one;

            // The render-queue component is added only when the prefab lacks one, and it is then
            // set with bAttachUI and a PanelOverRenderQueue of 5; an existing component keeps its
            // own settings.
            if (jewelEffObj.GetComponent<EFXUIRenderQueue>() == null)
            {
                jewelEffObj.AddComponent<EFXUIRenderQueue>();
                jewelEffObj.GetComponent<EFXUIRenderQueue>().bAttachUI = true;
                jewelEffObj.GetComponent<EFXUIRenderQueue>().PanelOverRenderQueue = 5;
            }

            Util.SetLayer(jewelEffObj, jewelRoot.layer);
        }



        /* 아래부터는 보석 파일 돌리고 이펙트 위치 보정하기 */
        long lCount = (long)jewelTreeData.Index - 1L;

        // Slots are keyed by Index minus one, so only indexes 1 to 9 get a pose. Index 1 takes
        // case 0, while index 0 or 10 falls outside and keeps the default transform set above.
        if (0 <= lCount && lCount <= 8)
        {
            switch (lCount)
            {
                // The effect pose depends on whether the effect object's name contains the
                // "finished" token that GetEffName puts in paths for obtainable trees. The model
                // is rotated with world eulerAngles, while the effect uses localEulerAngles.
                case 0:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.12f, 0.13f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, 11.74f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-37.6f, -164.33f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 1:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.09f, 0.21f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-10f, 0f, 13f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-53.5f, -151f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 2:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.14f, 0.18f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 10.94f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-51.6f, -151.6f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 3:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0f, -0.35f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 5f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.03f, 0.28f, -2f);
                            jewelEffObj.transform.localEulerAngles = Vector3.zero;
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-60.3f, -169.1f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 4:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.09f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -10f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.05f, 0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -5f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-66.3f, 161.3f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 5:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.08f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -13f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.07f, 0.15f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-10f, 0f, -6f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-57.2f, 159.5f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 6:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.06f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -17.34f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0.04f, 0.13f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, -8f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-46.3f, 157.4f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

                    break;
                case 7:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(0f, -0.29f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 8f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.1f, 0.35f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-9f, 0f, 3f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-53.3f, -167.5f, -180);
                    // Slots 8 and 9 (cases 7 and 8) are the only ones that also scale the model
                    // unevenly.
                    jewelObj.transform.localScale = Variable.GetVector3(1.3f, 1.01f, 1.32f);

                    break;
                case 8:

                    if (jewelEffObj != null)
                    {
                        if (jewelEffObj.name.Contains("finished"))
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.03f, -0.35f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -5f);
                        }
                        else
                        {
                            jewelEffObj.transform.localPosition = Variable.GetVector3(-0.02f, 0.22f, -2f);
                            jewelEffObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, 0f);
                        }
                    }

                    jewelObj.transform.eulerAngles = Variable.GetVector3(-51.1f, 174.5f, -180);
                    jewelObj.transform.localScale = Variable.GetVector3(1.3f, 1.01f, 1.32f);

                    break;
            }
        }
    }

    /// <summary>
    /// Shows the countdown only for an enabled tree that has time left and a stored yield count
    /// below the table value JEWEL_TREE_CREATION_MAX; every other case hides the group.
    /// </summary>
    void SetLeftTime()
    {
        LeftTimeLabelGroup.SetActive(true);

        if (Singleton<GameManager>.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index))
        {
            // 남은시간
            float leftTime = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainLeftSecond((int)JewelTreeData.Index);

            // 생산 제한 갯수 넘을 경우 시간 표시 숨김
            if (Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainCount((int)JewelTreeData.Index) >= (int)TableManager.GetFixCByParameter("JEWEL_TREE_CREATION_MAX").Value)
            {
                LeftTimeLabelGroup.SetActive(false);
            }
            else if (leftTime > 0f)
            {
                LeftTimeLabelGroup.SetActive(true);

                // Removing any timer under this tree's name first leaves one countdown per tree
                // when the item is refreshed.
                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "JewelTreeItem" + JewelTreeData.Index.ToString());

                // When the countdown ends, the whole item is rebuilt, which redraws the model,
                // effect and buttons for the new state. The layer is then bound to the countdown
                // label with an hour-minute-second format.
                TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((string obj) =>
                    {
                        SetJewelTreeItem((int)JewelTreeData.Index, jewelForestPanel);
                    },
                    "JewelTreeItem" + JewelTreeData.Index.ToString(), leftTime, false, false);

                (layer as LDLabelTimeLayer).SetLDLabelTimeLayer(LeftTimeLabelGroup.transform.Find("Label").GetComponent<UILabel>(),
                    TimerLayer.FormatType.Format_HourMinuteSec);
            }
            else
            {
                LeftTimeLabelGroup.SetActive(false);
            }
        }
        else
        {
            LeftTimeLabelGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses one bottom control. An enabled tree with no stored yield gets the currency button
    /// for early harvest, and an enabled tree with yield gets the harvest button showing the count.
    /// A locked but buyable tree gets the buy button; any other tree gets the unlock text. Rare
    /// trees (type 1) also show the rare effect and label.
    /// </summary>
    void SetBotButton()
    {
        Button.SetActive(false);
        RareEffGroup.SetActive(JewelTreeData.JewelTreeType == 1);
        RareLabelGroup.SetActive(JewelTreeData.JewelTreeType == 1);

        OpenNeedLabelGroup.SetActive(false);
        CurrencyButton.SetActive(false);

        // 버튼의 애니메이션을 없앤다.
        Singleton<GameManager>.instance.UIManager.RemoveNewObj(Button);

        // 잠금해제 되어 있을 경우
        if (Singleton<GameManager>.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index))
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainCount((int)JewelTreeData.Index) <= 0)
            {
                CurrencyButton.SetActive(true);

                CurrencyButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Forest_UI_07", true);

                SetFastGainCurrencyPrice();

                // Refreshes the early-harvest price every second, because the price follows the
                // remaining time. The null check stops the work once the button object has been
                // destroyed.
                Singleton<GameManager>.instance.timeModulator.CreateTimer<TimerLayer>((string obj) =>
                {
                    if (CurrencyButton == null)		// 지금 현재 화면에서 없어졌을 경우 pass
                        return;

                    SetFastGainCurrencyPrice();
                }, "SetFastGainCurrencyPrice" + JewelTreeData.Index.ToString(), 1f, true, false);
            }
            else
            {
                Button.SetActive(true);

                // Fills the Jewel_Forest_UI_23 format with the current stored yield count.
                Button.transform.FindChild("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_23", false), Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainCount((int)JewelTreeData.Index).ToString());

                UIEventListener.Get(Button).onClick = GainClick;
                Singleton<GameManager>.instance.UIManager.SetIcon(Button.transform.FindChild("Background").GetComponent<UISprite>(), "button_shine_blue");

                // Adds back the animation removed at the top of the method, so it plays only while
                // there is yield to harvest.
                if (Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainCount((int)JewelTreeData.Index) > 0)
                    Singleton<GameManager>.instance.UIManager.AddNewObj(Button, 0.8f, -70f, 5f);
            }

        }
        else
        {
            if (Singleton<GameManager>.instance.NetdataManager.IsBuyAbleJewelTree((int)JewelTreeData.Index))
            {
                Button.SetActive(true);

                Button.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Forest_UI_06", true);
                UIEventListener.Get(Button).onClick = BuyClick;
                Singleton<GameManager>.instance.UIManager.SetIcon(Button.transform.FindChild("Background").GetComponent<UISprite>(), "button_shine_green");
            }
            else
            {
                // Locked trees that cannot be bought show text that
                // Util.GetJewelTreeOpenNeedString builds from the table row.
                OpenNeedLabelGroup.transform.Find("Label").GetComponent<UILabel>().text = Util.GetJewelTreeOpenNeedString(JewelTreeData);
                OpenNeedLabelGroup.SetActive(true);
            }
        }

        // 버튼 위치 정렬
        BotGroupTable.RepositionInitFrame();
        // After the table repositions, each child's x is set to zero so the controls stack on the
        // item's center line, keeping their y and z.
        foreach (Transform child in BotGroupTable.GetChildList())
        {
            child.localPosition = Variable.GetVector3(0, child.localPosition.y, child.localPosition.z);
        }
    }

    /// <summary>
    /// Redraws the currency icon and price on the early-harvest button and registers FastGainClick
    /// again with the current price. It returns at once while the button is hidden, so the
    /// repeating timer changes nothing when another control is shown.
    /// </summary>
    void SetFastGainCurrencyPrice()
    {
        if (CurrencyButton.activeSelf == false)
            return;

        RowDataContainer.Goods.DataSegment goodsData = TableManager.GetJewelTreeFastGainGoodsData(JewelTreeData.JewelTreeType);

        Singleton<GameManager>.instance.UIManager.SetIcon(CurrencyButton.transform.FindChild("CurrencyIcon").GetComponent<UISprite>(), 
            Util.GetCurrencyIconSpriteName(goodsData.Currency));

        int currentPrice = GetJewelFastGainPrice();
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(CurrencyButton.transform.FindChild("CountLabel").GetComponent<UILabel>(),
            goodsData.Currency, currentPrice);

        Util.RegistCurrencyButton(goodsData.Currency, currentPrice, 0, CurrencyButton, FastGainClick);
    }

    /// <summary>
    /// Rounds the remaining seconds to the nearest whole number (125.6 becomes 126) to look up a
    /// price row. It takes the normal price for type 0 and the rare price for type 1; a missing row
    /// or any other type gives 0.
    /// </summary>
    int GetJewelFastGainPrice()
    {
        float second = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeObtainLeftSecond((int)JewelTreeData.Index);
        int leftPrice = 0;

        RowDataContainer.JewelTreePrice.DataSegment fastGainData =
            TableManager.GetJewelTreePriceByLeftSecond(Mathf.RoundToInt(second));

        if (fastGainData != null && JewelTreeData.JewelTreeType == 0)
        {
            leftPrice = fastGainData.TimePrice_Normal;
        }
        else if (fastGainData != null && JewelTreeData.JewelTreeType == 1)
        {
            leftPrice = fastGainData.TimePrice_Rare;
        }

        return leftPrice;
    }

    /// <summary>
    /// The price timer and the countdown timer are removed here. The same per-index names are used
    /// when the timers are created.
    /// </summary>
    void OnDestroy()
    {
        // Skips removal when the manager or its time modulator no longer exists.
        if (Singleton<GameManager>.instance != null &&
            Singleton<GameManager>.instance.timeModulator != null)
        {
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetFastGainCurrencyPrice" + JewelTreeData.Index.ToString());
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "JewelTreeItem" + JewelTreeData.Index.ToString());
        }
    }

    /// <summary>
    /// Asks for confirmation with the table's currency and price, then sends the buy request. Types
    /// 0 and 1 differ only in the message code, and any other type does nothing.
    /// </summary>
    void BuyClick(GameObject go)
    {
        int currencyIcon = JewelTreeData.Price_Curency;
        int price = JewelTreeData.Price_Value;

        if (JewelTreeData.JewelTreeType == 0)
        {
            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Slot_Buy", currencyIcon, price, null, () =>
                {
                    WELVAVEX.EFJewelTreeBuy.Req request = new WELVAVEX.EFJewelTreeBuy.Req();

                    request.idx = (int)JewelTreeData.Index;

                    request.SetCallBack(JewelTreeBuyCallback);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
                },
                null, true);
        }
        else if (JewelTreeData.JewelTreeType == 1)
        {
            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Rare_Slot_Buy", currencyIcon, price, null, () =>
                {
                    WELVAVEX.EFJewelTreeBuy.Req request = new WELVAVEX.EFJewelTreeBuy.Req();

                    request.idx = (int)JewelTreeData.Index;

                    request.SetCallBack(JewelTreeBuyCallback);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
                },
                null, true);
        }
    }

    /// <summary>
    /// Sends a harvest request for this tree unless Util.CheckJewelEnoughStash returns false.
    /// </summary>
    void GainClick(GameObject go)
    {
        // 보석이 가득 찾을 경우 못하게 막는다.
        if (Util.CheckJewelEnoughStash() == false)
            return;

        WELVAVEX.EFJewelTreeHarvest.Req request = new WELVAVEX.EFJewelTreeHarvest.Req();

        request.idx = (int)JewelTreeData.Index;

        request.SetCallBack(JewelTreeGainCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
    }

    /// <summary>
    /// Drops clicks made within buyDelayTime of the last reply: a reply at 100.0 and a click at
    /// 102.5 gives 2.5 &lt; 3, so nothing is sent. It then checks stash room and sends the paid
    /// early-harvest request.
    /// </summary>
    void FastGainClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - buyDelayStartTime < buyDelayTime)
            return;

        // 보석이 가득 찾을 경우 못하게 막는다.
        if (Util.CheckJewelEnoughStash() == false)
            return;

        WELVAVEX.EFJewelTreeHarvestFast.Req request = new WELVAVEX.EFJewelTreeHarvestFast.Req();

        request.idx = (int)JewelTreeData.Index;

        request.SetCallBack(JewelTreeFastGainCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
    }

    /// <summary>
    /// Applies a buy reply. It plays the sound, updates assets, and creates the tree state if the
    /// player had none. It copies every field including enable, stores the state in NetdataManager,
    /// rebuilds the item and reschedules the local push. The timestamp set at the end starts the
    /// fast-gain click delay.
    /// </summary>
    void JewelTreeBuyCallback(string data)
    {
        WELVAVEX.EFJewelTreeBuy.Ack ack = NJson.Decode<WELVAVEX.EFJewelTreeBuy.Ack>(data);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);

        // 재화 정보 세팅
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

        // 해당 보석 생산기 정보 세팅
        if (JewelTreeInfo == null)
            JewelTreeInfo = new WELVAVEX.JewelTree();
        JewelTreeInfo.idx = ack.idx;
        JewelTreeInfo.type = ack.type;
        JewelTreeInfo.level = ack.level;
        JewelTreeInfo.count = ack.count;
        JewelTreeInfo.enable = ack.enable;
        JewelTreeInfo.date = ack.date;
        Singleton<GameManager>.instance.NetdataManager.SetJewelTreeInfo(JewelTreeInfo);

        SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);

        LDNotiManager.SetLocalPushJewelTree();

        this.buyDelayStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Unlike the buy reply, this does not copy enable or call SetJewelTreeInfo; it updates the
    /// held JewelTreeInfo fields in place, rebuilds, and passes the rewarded jewels to the panel
    /// for the gain animation. JewelTreeInfo must be non-null here.
    /// </summary>
    void JewelTreeGainCallback(string data)
    {
        WELVAVEX.EFJewelTreeHarvest.Ack ack = NJson.Decode<WELVAVEX.EFJewelTreeHarvest.Ack>(data);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        // 보석 정보 세팅
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);

        // 해당 보석 생산기 정보 세팅
        JewelTreeInfo.idx = ack.idx;
        JewelTreeInfo.type = ack.type;
        JewelTreeInfo.level = ack.level;
        JewelTreeInfo.count = ack.count;
        JewelTreeInfo.date = ack.date;

        SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);

        // 보석 효과 보여주기
        jewelForestPanel.StartGainAnimation(ack.idx, ack.rewards.jewels.ToArray());

        LDNotiManager.SetLocalPushJewelTree();

        this.buyDelayStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Follows the normal harvest flow and also applies the spent assets and the mileage value from
    /// the reply. The jewels pass through GetSortedJewelInfoArr before the animation.
    /// </summary>
    void JewelTreeFastGainCallback(string data)
    {
        WELVAVEX.EFJewelTreeHarvestFast.Ack ack = NJson.Decode<WELVAVEX.EFJewelTreeHarvestFast.Ack>(data);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        // 보석 정보 세팅
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);

        // 재화 정보 세팅
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
        
        // 해당 보석 생산기 정보 세팅
        JewelTreeInfo.idx = ack.idx;
        JewelTreeInfo.type = ack.type;
        JewelTreeInfo.level = ack.level;
        JewelTreeInfo.count = ack.count;
        JewelTreeInfo.date = ack.date;

        SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);

        // 보석 효과 보여주기
        jewelForestPanel.StartGainAnimation(ack.idx, GetSortedJewelInfoArr(ack.rewards.jewels.ToArray()));
        
        LDNotiManager.SetLocalPushJewelTree();

        Singleton<GameManager>.instance.NetdataManager.SetJewelTreeMileage(ack.mileage);

        this.buyDelayStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Copies the array into the shared buffer, sorts it with the given comparison and returns a
    /// new array, so the caller never holds the buffer itself.
    /// </summary>
    WELVAVEX.Jewel[] GetSortedJewelInfoArr(WELVAVEX.Jewel[] JewelInfoArr)
    {
        JewelInfoList.Clear();
        JewelInfoList.AddRange(JewelInfoArr);

        JewelInfoList.Sort(delegate(WELVAVEX.Jewel x, WELVAVEX.Jewel y)
        {
            int result1 = 0;
            int result2 = 0;

            return result1.CompareTo(result2);
        });

        return JewelInfoList.ToArray();
    }

    /// <summary>
    /// Opens the info panel for this tree index; clicks on locked trees are ignored.
    /// </summary>
    void JewelItemClick(GameObject go)
    {
        if (Singleton<GameManager>.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index) == false)
            return;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWELTREE_INFO_PANEL, new BaseUIRelayData(UI_PANEL.JEWELTREE_INFO_PANEL, (int)JewelTreeData.Index));
    }

    /// <summary>
    /// Pressing F5 runs the bottom table layout again without the x centering that SetBotButton
    /// applies.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            BotGroupTable.Reposition();
        }
    }

}
