/*
 * Empty gift-list row that loads its description text on Awake and opens the stage map panel when
 * tapped.
 */
using UnityEngine;

public class EmptyGiftItem : MonoBehaviour
{
    public UILabel DescLabel;
    public UILabel ButtonLabel;

    void Awake()
    {
        DescLabel.text = TableManager.ParseUICode("Mail_UI_3");
    }

    public void EmptySelectBattle()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_PANEL);
    }
}
