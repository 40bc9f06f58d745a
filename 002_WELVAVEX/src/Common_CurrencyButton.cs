/*
 * Drives a button that shows either a popup price tag or one of several numbered EnterCurrency
 * layouts under EnterCurrencyGroup. The layout is chosen by how many currencies the button
 * displays: layout 0 for a title only, 1 for one currency, N for N currencies. Awake hides every
 * layout and the popup, so each Set call only switches on the layout it fills. Each Set call first
 * styles its layout through SetShapeType, then points the UIButton tween at that layout's
 * Background, and enables the collider and button colour only when a click handler is given.
 * ChangeCurrencyIcon and ChangeCurrencyCountLabel later edit one slot of a layout using the same
 * numbering.
 */
using UnityEngine;


public class Common_CurrencyButton : MonoBehaviour
{
    /// <summary>
    /// Shape codes passed to the Set methods; each SERIF variant differs from its plain colour only
    /// in showing the SerifGroup.
    /// </summary>
    public struct Shape_Type{
        public const int BLUE = 1;
        public const int BLUE_SERIF = 2;
        public const int GREEN = 3;
        public const int GREEN_SERIF = 4;
    }
    
    public GameObject EnterCurrencyGroup;
    public GameObject PopupGroup;
    public UILabel PopupTitleLabel;
    public UISprite PopupCurrencyIcon;
    public UILabel PopupPriceLabel;
    public UISprite BackgroundSprite;
    public UILabel PopupPanelGroupLabel;
    public UILabel PopupPanelGroupPriceLabel;
    
    void Awake()
    {
        EnterCurrencyGroup.SetActive(false);
        // Layouts are looked up by the names EnterCurrency0, EnterCurrency1 and so on; the loop
        // stops at the first missing index, so a gap in the numbering leaves later layouts
        // untouched.
        for (int completeCounter = 0; completeCounter < EnterCurrencyGroup.transform.childCount; completeCounter++)
        { 
            Transform EnterObject = EnterCurrencyGroup.transform.Find("EnterCurrency" + completeCounter);

            if (EnterObject == null)
                break;

            EnterObject.gameObject.SetActive(false);
            // The serif decoration starts hidden; SetShapeType turns it on for serif shapes.
            EnterObject.Find("SerifGroup").gameObject.SetActive(false);
        }
        PopupGroup.SetActive(false);
    }

    public void SetPopup(string title, int currencyType, int price)
    {
        // The press tween acts on the popup's Background rather than on the button itself.
        gameObject.GetComponent<UIButton>().tweenTarget = PopupGroup.transform.Find("Background").gameObject;
        PopupGroup.SetActive(true);
        PopupTitleLabel.text = title;
        PopupCurrencyIcon.spriteName = Util.GetCurrencyIconSpriteName(currencyType, 0, ICON_SPRITE_SIZE.SMALL_SPRITE);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(PopupPriceLabel, currencyType, price, 0, false);
        // In popup mode the click area is given a fixed size of 200 x 85 x 1.
        GetComponent<BoxCollider>().size = Variable.GetVector3(200,85,1);
    }

    public void SetPopupColor(int buttonColor, int LabelColor)
    {
        RowDataContainer.LDColor.DataSegment LDColor = null;

        // Each colour ID is looked up in the LDColor table; when the button colour row is missing,
        // the background falls back to a fixed colour.
        LDColor = TableManager.GetLDColorByID(buttonColor);
        BackgroundSprite.color = Util.GetLDColor(LDColor);
        if (LDColor == null)
            BackgroundSprite.color = Variable.GetColor(255, 182, 129);

        LDColor = TableManager.GetLDColorByID(LabelColor);
        PopupPanelGroupLabel.color = Util.GetLDColor(LDColor);
        PopupPanelGroupPriceLabel.color = Util.GetLDColor(LDColor);
        if (LDColor == null)
            BackgroundSprite.color = Variable.GetColor(237, 149, 92);
    }

    public void SetNoCurrency(string title, UIEventListener.VoidDelegate OnClick, int shapeType = Shape_Type.BLUE_SERIF, bool FontSize = false)
    {
        // Layout 0 is the title-only form and has no currency slots.
        SetShapeType(0, shapeType);

        EnterCurrencyGroup.SetActive(true);
        GameObject EnterCurrency0 = EnterCurrencyGroup.transform.Find("EnterCurrency0").gameObject;
        EnterCurrency0.SetActive(true);
        gameObject.GetComponent<UIButton>().tweenTarget = EnterCurrency0.transform.Find("Background").gameObject;

        EnterCurrency0.transform.Find("TitleLabel").GetComponent<UILabel>().text = title;
        if (FontSize == true)
            EnterCurrency0.transform.Find("TitleLabel").GetComponent<UILabel>().fontSize -= 1;
        
        // Without a handler, the button cannot be clicked and gets its EnableColor(false) look.
        gameObject.collider.enabled = (OnClick != null);
        gameObject.GetComponent<UIButton>().EnableColor(OnClick != null);

        // Assigning here replaces any handler set earlier, and passing null clears it.
        UIEventListener.Get(gameObject).onClick = OnClick;
    }

    public void SetCurrencyOne(string title, CurrencyGroup.CurrencySet currencySet, UIEventListener.VoidDelegate OnClick, int shapeType)
    {
        SetShapeType(1, shapeType);

        EnterCurrencyGroup.SetActive(true);
        GameObject EnterCurrency1 = EnterCurrencyGroup.transform.Find("EnterCurrency1").gameObject;
        gameObject.GetComponent<UIButton>().tweenTarget = EnterCurrency1.transform.Find("Background").gameObject;
        EnterCurrency1.SetActive(true);

        EnterCurrency1.transform.Find("TitleLabel").GetComponent<UILabel>().text = title;
        // currencyValue is cast to int for the icon name but is passed to the count label
        // unconverted.
        Singleton<GameManager>.instance.UIManager.SetIcon(EnterCurrency1.transform.Find("CurrencyIcon1").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(currencySet.currencyType, (int)currencySet.currencyValue, ICON_SPRITE_SIZE.SMALL_SPRITE));
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(EnterCurrency1.transform.Find("CountLabel1").GetComponent<UILabel>(), currencySet.currencyType, currencySet.currencyCount, currencySet.currencyValue, false);

        gameObject.collider.enabled = (OnClick != null);
        gameObject.GetComponent<UIButton>().EnableColor(OnClick != null);
        
        // Unlike SetNoCurrency, the handler is not assigned directly; it is handed to
        // Util.RegistCurrencyButton together with the cost. Nothing is registered when OnClick is
        // null.
        if(OnClick != null)
            Util.RegistCurrencyButton(currencySet.currencyType, currencySet.currencyCount, currencySet.currencyValue, gameObject, OnClick);
    }

    public void SetCurrencyMulti(string title, CurrencyGroup.CurrencySet[] currencySetArr, UIEventListener.VoidDelegate OnClick, int shapeType)
    {
        // The array length picks the layout: two sets use EnterCurrency2, whose slots are
        // CurrencyIcon1/CountLabel1 and CurrencyIcon2/CountLabel2.
        SetShapeType(currencySetArr.Length, shapeType);

        EnterCurrencyGroup.SetActive(true);
        // If no layout exists for this count, the title, slots and click state are left as they
        // were.
        if (EnterCurrencyGroup.transform.Find("EnterCurrency" + currencySetArr.Length) == null)
            return;

        GameObject EnterCurrency = EnterCurrencyGroup.transform.Find("EnterCurrency" + currencySetArr.Length).gameObject;
        gameObject.GetComponent<UIButton>().tweenTarget = EnterCurrency.transform.Find("Background").gameObject;
        EnterCurrency.SetActive(true);

		EnterCurrency.transform.Find("TitleLabel").GetComponent<UILabel>().text = title;

		// Slot names are 1-based, so element i fills slot i+1.
		for(int i=0; i < currencySetArr.Length; ++i)
		{
            Singleton<GameManager>.instance.UIManager.SetIcon(EnterCurrency.transform.Find("CurrencyIcon" + (i+1)).GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(currencySetArr[i].currencyType, (int)currencySetArr[i].currencyValue, ICON_SPRITE_SIZE.SMALL_SPRITE));
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(EnterCurrency.transform.Find("CountLabel" + (i+1)).GetComponent<UILabel>(), currencySetArr[i].currencyType, currencySetArr[i].currencyCount, currencySetArr[i].currencyValue, true);
		}

        gameObject.collider.enabled = (OnClick != null);
        gameObject.GetComponent<UIButton>().EnableColor(OnClick != null);

        if(OnClick != null)
            Util.RegistCurrencyButton(currencySetArr, gameObject, OnClick);
    }

    void SetShapeType(int currencyTypeAmount ,int shapeType)
    {
        GameObject EnterCurrency = EnterCurrencyGroup.transform.Find("EnterCurrency" + currencyTypeAmount).gameObject;
        // Passing true includes labels on inactive children, so hidden labels are recoloured too.
        UILabel[] pLabels = EnterCurrency.GetComponentsInChildren<UILabel>(true);
        UISprite backgroundSprite = EnterCurrency.transform.Find("Background").GetComponent<UISprite>();
        UISprite leftSerifSprite = EnterCurrency.transform.Find("SerifGroup/SeifLeft").GetComponent<UISprite>();
        UISprite rightSerifSprite = EnterCurrency.transform.Find("SerifGroup/SeifRight").GetComponent<UISprite>();

        // A shape code outside 1 to 4 matches no case, so the label colours, serif colours and
        // background keep their earlier values, and the serif group is hidden below.
        switch (shapeType)
        {
            case Shape_Type.BLUE: 
            case Shape_Type.BLUE_SERIF: 
                {
                    foreach (UILabel label in pLabels)
                        label.color = Variable.GetColor(200, 249, 249);
                    leftSerifSprite.color = Variable.GetColor(191, 219, 246);
                    rightSerifSprite.color = Variable.GetColor(191, 219, 246);
                    Singleton<GameManager>.instance.UIManager.SetIcon(backgroundSprite, "basic_04_bt");
                    break;
                }
            case Shape_Type.GREEN:
            case Shape_Type.GREEN_SERIF: 
                {
                    foreach (UILabel label in pLabels)
                        label.color = Variable.GetColor(228, 255, 122);
                    leftSerifSprite.color = Variable.GetColor(185, 197, 143);
                    rightSerifSprite.color = Variable.GetColor(185, 197, 143);
                    Singleton<GameManager>.instance.UIManager.SetIcon(backgroundSprite, "basic_01_bt");
                    break;
                }
        }

        // For example, shapeType 4 (GREEN_SERIF) gives green-tinted labels, the basic_01_bt
        // background and a visible SerifGroup.
        if (shapeType == Shape_Type.BLUE_SERIF || shapeType == Shape_Type.GREEN_SERIF)
            EnterCurrency.transform.Find("SerifGroup").gameObject.SetActive(true);
        else
            EnterCurrency.transform.Find("SerifGroup").gameObject.SetActive(false);
    }

    /// <summary>
    /// currencyTypeAmount picks the layout in the same way as the Set methods, and currencyTypeIdx
    /// picks the 1-based slot, so (2, 2, name) changes the second icon of EnterCurrency2.
    /// </summary>
    public void ChangeCurrencyIcon(int currencyTypeAmount, int currencyTypeIdx, string IconName)
    {
        GameObject EnterCurrency = EnterCurrencyGroup.transform.Find("EnterCurrency" + currencyTypeAmount).gameObject;
        Singleton<GameManager>.instance.UIManager.SetIcon(EnterCurrency.transform.Find("CurrencyIcon" + currencyTypeIdx).GetComponent<UISprite>(), IconName);
    }

    public void ChangeCurrencyCountLabel(int currencyTypeAmount, int currencyTypeOrder, string currencyCount)
    {
        GameObject EnterCurrency = EnterCurrencyGroup.transform.Find("EnterCurrency" + currencyTypeAmount).gameObject;
        // The text is written first, and the same label is then passed to
        // UIManager.RemoveCurrencyCountLabel.
        EnterCurrency.transform.Find("CountLabel" + currencyTypeOrder).GetComponent<UILabel>().text = currencyCount;
        Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(EnterCurrency.transform.Find("CountLabel" + currencyTypeOrder).GetComponent<UILabel>());
    }
}
