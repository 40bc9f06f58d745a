/*
 * Shows one account image icon with a background colour, a selection mark and a dim overlay for
 * images not owned. Set and SetNoneHas clear the marks through Init and load the icon from
 * TableManager by index. The other methods change or report the selection, the background index
 * and the linked character group.
 */
using UnityEngine;

public class Common_AccountImage : MonoBehaviour
{
    public UISprite iconSprite;
    
    public UISprite bgSprite;

    public UISprite selectSprite;
    public UISprite alphaSprite;

    int accImgIndex;
    int accBGColorIndex;
    [UnityEngine.HideInInspector]
    public bool isSelectOn = false;
    /// <summary>
    /// Hides both marks and re-enables the collider at the start of Set and SetNoneHas.
    /// </summary>
    private void Init()
    {
        selectSprite.gameObject.SetActive(false);
        alphaSprite.gameObject.SetActive(false);

        gameObject.collider.enabled = true;
    }

    public void Set(int _accImgIndex, bool isSelectOn = false)
    {
        Init();

        accImgIndex = _accImgIndex;
        this.isSelectOn = isSelectOn;

        selectSprite.gameObject.SetActive(isSelectOn);

        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(accImgIndex));
    }
    /// <summary>
    /// Changes only the colour. Unlike SetBgColor it does not store the index, so GetBGColorIndex
    /// keeps returning the previous value.
    /// </summary>
    public void SetAccountImageBGColor(int accImagBgIndex)
    {
        bgSprite.color = TableManager.GetAccountBGColor(accImagBgIndex);
    }


    /// <summary>
    /// Shows the dim overlay. The selection mark is hidden by Init, but isSelectOn is left
    /// unchanged.
    /// </summary>
    public void SetNoneHas(int _accImgIndex)
    {
        Init();

        alphaSprite.gameObject.SetActive(true);

        accImgIndex = _accImgIndex;
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(accImgIndex));
    }

    /// <summary>
    /// Returns Value1 of the image's table row, or 0 when the index has no row.
    /// </summary>
    public int GetCharGroupIdx()
    {
        if (TableManager.GetAccountImgByIndex(accImgIndex) == null)
        {
            return 0;
        }
        return TableManager.GetAccountImgByIndex(accImgIndex).Value1;
    }

    public int GetAccImgIndex()
    {
        return accImgIndex;
    }

    public void UpdateSelectSprite(bool isSelectOn)
    {
        this.isSelectOn = isSelectOn;
        selectSprite.gameObject.SetActive(isSelectOn);
    }

    public void SetBgColor(int _accBGColorIndex)
    {
        accBGColorIndex = _accBGColorIndex;

        bgSprite.color = TableManager.GetAccountBGColor(accBGColorIndex);
    }

    public int GetBGColorIndex()
    {
        return accBGColorIndex;
    }



}
