/*
 * Fills a small character icon with the square costume icon, one colour shared by the background
 * and circle sprites, and an advance display set through LDAdvence.
 */
using UnityEngine;


public class Common_IconSimple : BaseUIObject
{
    public UISprite background;
    public UISprite circelBackground;
    public UISprite icon;
    public LDAdvence advence;

    public void Set(WELVAVEX.Character charInfo)
    {
        // The character's itemAdvance selects an equipment grade row, whose BGColor gives the
        // background colour and whose LineImageType drives the advance display; the costume is the
        // default one for the character's group.
        RowDataContainer.Equipment_Grade.DataSegment gradeInfo   = TableManager.GetEquipmentGradeByGrade(charInfo.itemAdvance);
        RowDataContainer.LDColor.DataSegment         gradeColor  = TableManager.GetLDColorByID(gradeInfo.BGColor);
        RowDataContainer.CharacterCostume.DataSegment costumeData = TableManager.GetCharacterDefaultCostumeByGroupIndex(charInfo.charGrp);

        Singleton<GameManager>.instance.UIManager.SetIcon(icon, costumeData.CharacterIcon_Sq);
        Color color = Util.GetLDColor(gradeColor);
        background.color = color;
        circelBackground.color = color;

        advence.SetAdvence(gradeInfo.LineImageType, 0);
    }

    public void Set(int groupIndex, int costumeID = 0, bool isCollection = false)
    {
        // Colour ID 1 is fixed here, and the advance display is reset to 0.
        RowDataContainer.LDColor.DataSegment colorData    = TableManager.GetLDColorByID(1);
        RowDataContainer.CharacterCostume.DataSegment costumeData = TableManager.GetCharacterCostumeByCostumeID(groupIndex, costumeID);

        Singleton<GameManager>.instance.UIManager.SetIcon(icon, costumeData.CharacterIcon_Sq);
        Color color = Util.GetLDColor(colorData);
        background.color = color;
        circelBackground.color = color;

        advence.SetAdvence(0, 0);
        // Nothing here re-enables the circle background, so once a collection call hides it, it
        // stays hidden on later calls to this object.
        if (isCollection)
        {
            circelBackground.gameObject.SetActive(false);
        }
    }
}
