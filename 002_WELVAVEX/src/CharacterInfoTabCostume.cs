/*
 * Costume tab that lists the character group's costumes, one row per table entry, with each row
 * named by its costume ID. Selecting a row, by GameObject or by costume ID, switches the panel's
 * 3D model to that costume, then calls Set on every row. Layout is redone by coroutines after two
 * end-of-frame waits. Init places the scroll view's panel 10 depth above the character info panel.
 */
using WELVAVEX;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfoTabCostume : CharacterInfoTabBase
{
    public UIScrollView scrollView;
    public UITable table;
    public GameObject listItemPrefab;
    

    public override void Init()
    {
        base.Init();
        // The scroll view is drawn above the main panel because its depth is set 10 higher.
        scrollView.panel.depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<UIPanel>().depth + 10;
    }

    public override void Set()
    {
        base.Set();

        // Rows are rebuilt from scratch on every Set.
        NGUITools.RemoveAllChild(table.gameObject);

        RowDataContainer.CharacterCostume.DataSegment[] costumes = TableManager.GetCharacterCostumeByGroupIndex(charInfo.charGrp);
        for (int i = 0; i < costumes.Length; i++)
        {
            CharacterInfoCostumeListItem item = NGUITools.AddChild(table.gameObject, listItemPrefab).GetComponent<CharacterInfoCostumeListItem>();
            item.name = costumes[i].CostumeID.ToString();
            item.SetData(costumes[i]);
        }

        UpdateListItem();
        // The coroutines are started by name string, so renaming UpdateUIScrollView or
        // UpdateUITable breaks these calls without a compile error.
        StartCoroutine("UpdateUIScrollView");
    }

    /// <summary>
    /// Table layout and scroll reset run only after two end-of-frame waits following the row
    /// updates.
    /// </summary>
    IEnumerator UpdateUIScrollView()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        table.Reposition();
        scrollView.ResetPosition();
    }

    IEnumerator UpdateUITable()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        table.Reposition();
    }

    /// <summary>
    /// Every child of the table is expected to carry a CharacterInfoCostumeListItem.
    /// </summary>
    public void UpdateListItem()
    {
        for (int i = 0; i < table.transform.childCount; i++)
        {
            table.transform.GetChild(i).GetComponent<CharacterInfoCostumeListItem>().Set();
        }
    }

    /// <summary>
    /// If no row matches go, the 3D model is left as it is, but the rows are still refreshed.
    /// </summary>
    public void SelectListItem(GameObject go)
    {
        for (int i = 0; i < table.transform.childCount; i++)
        {
            CharacterInfoCostumeListItem costume = table.transform.GetChild(i).GetComponent<CharacterInfoCostumeListItem>();
            if (costume.gameObject == go)
            {
                characterInfoPanel.Set3DCharacter(costume.costume.CostumeID);
                break;
            }
        }
        UpdateListItem();
        StartCoroutine("UpdateUITable");
    }

    /// <summary>
    /// Same flow as the GameObject overload, matching on costume ID instead.
    /// </summary>
    public void SelectListItem(int costuemID)
    {
        for (int i = 0; i < table.transform.childCount; i++)
        {
            CharacterInfoCostumeListItem costume = table.transform.GetChild(i).GetComponent<CharacterInfoCostumeListItem>();
            if (costume.costume.CostumeID == costuemID)
            {
                characterInfoPanel.Set3DCharacter(costume.costume.CostumeID);
                break;
            }
        }
        UpdateListItem();
        StartCoroutine("UpdateUITable");
    }
}
