/*
 * Empty mail-list row: Awake fills both labels from UI text codes, and its button opens the user
 * search panel switched to mail mode.
 */
using UnityEngine;

public class EmptyMailItem : MonoBehaviour
{
    public UILabel DescLabel;
    public UILabel ButtonLabel;

    void Awake()
    {
        DescLabel.text = TableManager.ParseUICode("Mail_UI_8");
        ButtonLabel.text = TableManager.ParseUICode("Mail_UI_23");
    }

    public void SelectWriteMail()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FIND_USER_PANEL).GetComponent<FindUserPanel>().SetType(FindUserPanel.FIND_TYPE.TYPE_MAIL);
    }
}
