/*
 * Shows a character position as an icon and a text, both looked up through Util after casting
 * posType to CHARACTER_POSITION.
 */
using UnityEngine;

public class Common_PosTypeInfo : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel label;

    void Init()
    {

    }

    public void SetPosType(int posType)
    {
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)posType));
        label.text = Util.GetPositionString((CHARACTER_POSITION)posType);
    }
}
