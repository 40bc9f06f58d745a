/*
 * Builds one row of the spirit awakening list for a given awake grade. Set hides every soulstone
 * cell, then turns on one cell for each required soulstone found in the item table and shows owned
 * against needed counts. If any stone is short, the row is dimmed and the disabled button shown.
 * Otherwise the awake button is registered with the gold cost, and clicking it raises
 * SpiritAwakePanelSelectAwake with the stored grade.
 */
using UnityEngine;
using AssemblyCSharp;

public class Common_SpiritAwakeItem : BaseUIObject
{
    public UISprite BgSprite;
    public GameObject GradeGroup;
    public GameObject AwakeButton;
    public GameObject UnAbleButton;
    public UIGrid StoneGrid;
    
    int awakeGrade = -1;
    
    public void Set(int _awakeGrade)
    {
        awakeGrade = _awakeGrade;

        // Cells are cleared up to SPIRIT_AWAKE_GRADE.MAX, so StoneGrid needs at least that many
        // children.
        for (int i = 0; i < (int)SPIRIT_AWAKE_GRADE.MAX; i++)
        {
            StoneGrid.GetChild(i).gameObject.SetActive(false);
        }

        UISprite iconSprite = GradeGroup.transform.Find("Icon").GetComponent<UISprite>();
        UISprite bgSprite = GradeGroup.transform.Find("Bg").GetComponent<UISprite>();
        UILabel statLabel = GradeGroup.transform.Find("Label").GetComponent<UILabel>();
        GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetSpiritAwakeGradeIcon(awakeGrade, 1));

        var awakenData = TableManager.GetSpiritAwakenByAwakeGrade(awakeGrade);
        bool isAble = true;

        // i2 counts only filled cells, so an item missing from the table is skipped without
        // leaving a gap in the grid.
        int i2 = 0;
        foreach (long itemID in awakenData.Need_Soulstone.Keys)
        {
            var itemData = TableManager.GetItemListByItemID(itemID);
            if (itemData == null)
                continue;
            
            StoneGrid.GetChild(i2).gameObject.SetActive(true);
            
            UISprite iconSprite1 = StoneGrid.GetChild(i2).Find("Icon").GetComponent<UISprite>();
            UILabel statLabel1 = StoneGrid.GetChild(i2).Find("Label").GetComponent<UILabel>();
            int haveCount = GameManager.instance.NetdataManager.GetAccItemCountByItemID(itemID);
            GameManager.instance.UIManager.SetIcon(iconSprite1, itemData.Image);
            
            statLabel1.text = haveCount.ToString() + " / " + awakenData.Need_Soulstone[itemID];
            // For example, 3 owned against 5 needed shows "3 / 5" in the shortfall color and marks
            // the whole row unable.
            if (haveCount >= awakenData.Need_Soulstone[itemID])
            {
                statLabel1.color = Variable.GetColor(255, 255, 255, 255);
            }
            else
            {
                statLabel1.color = Variable.GetColor(201, 0, 0, 255);
                isAble = false;
            }
            i2++;
        }
        
        if (isAble)
        {
            BgSprite.alpha = 1.0f;
            iconSprite.alpha = 1.0f;
            bgSprite.alpha = 0.31f;
            statLabel.alpha = 1.0f;
            AwakeButton.SetActive(true);
            UnAbleButton.SetActive(false);
            
            AwakeButton.transform.Find("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Spirit_UI_29");
            // The button is wired through the currency helper with the Need_Coin gold price; its
            // handler sends only awakeGrade.
            Util.RegistCurrencyButton(CURRENCY.GOLD, awakenData.Need_Coin, 0, AwakeButton, this.AwakeClick);
            UILabel countLabel = AwakeButton.transform.Find("CountLabel").GetComponent<UILabel>();
            GameManager.instance.UIManager.SetCurrencyCountLabel(countLabel, CURRENCY.GOLD, awakenData.Need_Coin, 0);
        }
        else
        {
            BgSprite.alpha = 0.5f;
            iconSprite.alpha = 0.5f;
            bgSprite.alpha = 0.2f;
            statLabel.alpha = 0.5f;
            AwakeButton.SetActive(false);
            UnAbleButton.SetActive(true);
        }
    }
    
    void AwakeClick(GameObject go)
    {
        EventListener.TriggerEvent("SpiritAwakePanelSelectAwake", awakeGrade);
    }
}
