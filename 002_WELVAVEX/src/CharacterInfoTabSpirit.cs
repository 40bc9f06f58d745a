/*
 * Shows the spirit equipped on the current character and the action buttons that fit its state, in
 * a character-info tab. Set raises the depth of the tab's child panels above the character info
 * panel and then runs ShowSpiritSlot. ShowSpiritSlot fetches the equipped spirit into
 * equippedSpiritInfo, which SetDesc, SetSlot, UpdateBotButton and the button handlers all read.
 * The handlers open spirit admin or awaken panels with that spirit and charInfo. A registered
 * event runs the same refresh again and redraws the character info panel's left side on the spirit
 * tab.
 */
using UnityEngine;
using RowDataContainer;
using LDConstDefine;
using WELVAVEX;

public class CharacterInfoTabSpirit : CharacterInfoTabBase
{
    /// <summary>
    /// Bit flags tested against Util.GetSpiritState: SPIRIT_STATE_MAX is bit value 2 and
    /// SPIRIT_STATE_MAX_LIMIT_LV is bit value 4.
    /// </summary>
    const int SPIRIT_STATE_MAX = 2;
    const int SPIRIT_STATE_MAX_LIMIT_LV = 4;

    public GameObject spiritSlotRoot;
    public GameObject commonSpiritBigPref;
    public GameObject descRoot;
    public GameObject commonSpiritInfoPref;
    Common_SpiritDesc commonSpiritDesc;

    public UIGrid ButtonGrid;
    public GameObject commonCurrencyButtonPref;

    /// <summary>
    /// Null when the character has no spirit equipped; the desc, slot and button choices all branch
    /// on it.
    /// </summary>
    WELVAVEX.Spirit equippedSpiritInfo;

    public override void Start()
    {
        // Paired with the removal in OnDestroy, so the listener does not keep calling into a
        // destroyed tab.
        EventListener.RegistEvent(UpdateCharacterSpirit);
    }

    public override void OnDestroy()
    {
        EventListener.RemoveEvent(UpdateCharacterSpirit);
    }

    public override void Set()
    {
        base.Set();

        int depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<UIPanel>().depth;
        int order = 0;
        // The true argument includes inactive children, so hidden panels are renumbered too. Each
        // one found gets a depth one higher than the last; with a panel depth of 10 and three
        // child panels, they get 11, 12 and 13.
        foreach (UIPanel pan in transform.GetComponentsInChildren<UIPanel>(true))
        {
            ++order;
            pan.depth = depth + order;
        }

        ShowSpiritSlot();
    }

    void ShowSpiritSlot()
    {
        equippedSpiritInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterSpirit(charInfo.charGrp);
        
        SetDesc();
        SetSlot();
    }

    void SetDesc()
    {
        // The desc widget is created once and reused on later refreshes; only its data is reset
        // below.
        if (commonSpiritDesc == null)
        {
            commonSpiritDesc = NGUITools.AddChild(descRoot, commonSpiritInfoPref).GetComponent<Common_SpiritDesc>();

        }

        commonSpiritDesc.SetSpiritInfo(equippedSpiritInfo);
        commonSpiritDesc.SetDesc(Common_SpiritDesc.DescType.CHARACTER_INFO);
        commonSpiritDesc.SetShape(1);
    }

    void SetSlot()
    {
        // The slot is cleared first, so with no spirit equipped it stays empty.
        Util.RemoveAllChild(spiritSlotRoot);

        if (equippedSpiritInfo != null)
        {
            GameObject go = NGUITools.AddChild(spiritSlotRoot, commonSpiritBigPref);
            go.GetComponent<Common_SpiritBig>().SetData(equippedSpiritInfo);
        }
        UpdateBotButton();
    }

    void UpdateBotButton()
    {
        Util.RemoveAllChild(ButtonGrid.gameObject);

        if (equippedSpiritInfo == null)
        {
            GameObject go = GetBotButton("EquipButton");
            go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Spirit_UI_39"), SelectEquipButton, 2);
        }
        else
        {
            GameObject go = GetBotButton("EquipButton");
            go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton, 2);

            int spiritState = Util.GetSpiritState(equippedSpiritInfo);
            // Both bits must be set for this branch: state 6 adds no buttons beyond equip. State 2
            // goes to the evolution branch. States such as 0 or 4 fall to the reforge branch.
            if ((spiritState & (SPIRIT_STATE_MAX | SPIRIT_STATE_MAX_LIMIT_LV)) == (SPIRIT_STATE_MAX | SPIRIT_STATE_MAX_LIMIT_LV))
            {
                //승변불가
            }
            else if ((Util.GetSpiritState(equippedSpiritInfo) & SPIRIT_STATE_MAX) == SPIRIT_STATE_MAX)
            {
                go = GetBotButton("EvolutionButton");
                go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Hero_UI_7"), SelectEvolutionButton, 4);

                go = GetBotButton("AwakenButton");
                go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Spirit_UI_29"), SelectAwakenButton, 4);
            }
            else
            {
                go = GetBotButton("ReforgeButton");
                go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Hero_UI_13"), SelectReforgeButton, 4);
                
                go = GetBotButton("AwakenButton");
                go.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Spirit_UI_29"), SelectAwakenButton, 4);
            }
        }

        // Without a spirit, or in the both-bits state, only one button exists and gets the wider
        // 220 cells at 1.1 scale; the other branches make three buttons and get 170 cells.
        if (ButtonGrid.GetChildList().Count >= 3)
        {
            ButtonGrid.transform.localScale = Vector3.one;
            ButtonGrid.cellWidth = 170;
        }
        else
        {
            ButtonGrid.transform.localScale = Vector3.one * 1.1f;
            ButtonGrid.cellWidth = 220;
        }
        ButtonGrid.Reposition();
    }

    /// <summary>
    /// Reuses a grid child that already has this name, or else creates a scaled currency button
    /// with a button controller. Either way it names the object so later lookups find it.
    /// </summary>
    GameObject GetBotButton(string name)
    {
        GameObject go;
        if (ButtonGrid.transform.Find(name) == null)
        {
            go = NGUITools.AddChild(ButtonGrid.gameObject, commonCurrencyButtonPref);
            go.transform.localScale = Vector3.one * 0.95f;
            go.AddComponent<LDButtonController>();
        }
        else
            go = ButtonGrid.transform.Find(name).gameObject;

        go.name = name;
        return go;
    }

    void SelectEquipButton(GameObject go)
    {
        // With nothing equipped, the admin panel opens in equip mode with no spirit; otherwise it
        // opens in CAHNGE mode with the current spirit.
        if (equippedSpiritInfo == null)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.EQUIP, null, charInfo));
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.CAHNGE, equippedSpiritInfo, charInfo));
        }
    }

    void SelectReforgeButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.REFORGE, equippedSpiritInfo, charInfo));
    }

    void SelectEvolutionButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_ADMIN_PANEL, SpiritAdminPanel.Type.EVOLUTION, equippedSpiritInfo, charInfo));
    }


    void SelectAwakenButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_AWAKE_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_AWAKE_PANEL, SpiritAwakePanel.Type.AWAKE_EQUIP, equippedSpiritInfo, charInfo));
    }


    void UpdateCharacterSpirit()
    {
        ShowSpiritSlot();
        // The left-side redraw runs only while the character info panel exists; the slot refresh
        // above runs either way.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().SetLeft(CharacterInfoPanel.TAB.SPIRIT);
        }
    }

}
