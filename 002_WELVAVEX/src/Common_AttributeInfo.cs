/*
 * Draws the relation chart for one attribute. The four elemental attributes use a four-icon ring,
 * while LIGHT and DARK use a two-icon pair. SetAttribute hides both groups, writes the attribute's
 * name and colour to both labels, then shows the matching group. It rotates that group's frame and
 * places the icons so the given attribute sits on top in the ring, or on the left in the pair.
 */
using UnityEngine;


public class Common_AttributeInfo : MonoBehaviour {

    /// <summary>
    /// Ring used for FIRE, WIND, EARTH and AQUA; the icons are filled top, right, bottom, left.
    /// </summary>
    public GameObject fourGroup;
    public UISprite fourTopIconSprite;
    public UISprite fourRightIconSprite;
    public UISprite fourBotIconSprite;
    public UISprite fourLeftIconSprite;
    public UISprite fourframeSprite;
    public UILabel fourAttLabel;

    /// <summary>
    /// Pair used for LIGHT and DARK.
    /// </summary>
    public GameObject twoGroup;
    public UISprite twoLeftIconSprite;
    public UISprite twoRightIconSprite;
    public UISprite twoframeSprite;
    public UILabel twoAttLabel;

   private void Init()
    {

    }

    /// <summary>
    /// Any value outside the six handled cases leaves both groups hidden, while the labels still
    /// get their text and colour.
    /// </summary>
    public void SetAttribute(int AttributeType)
    {

        fourGroup.SetActive(false);
        twoGroup.SetActive(false);

        // Both labels are filled before the switch, so whichever group ends up shown already has
        // its text.
        fourAttLabel.text = Util.GetAttriduteString((ATTRIBUTE)AttributeType, false);
        fourAttLabel.color = Util.GetAttriduteColor((ATTRIBUTE)AttributeType);
        twoAttLabel.text = Util.GetAttriduteString((ATTRIBUTE)AttributeType, false);
        twoAttLabel.color = Util.GetAttriduteColor((ATTRIBUTE)AttributeType);

        switch ((ATTRIBUTE)AttributeType)
        {
            // The ring follows the cycle FIRE, WIND, EARTH, AQUA. Each case puts its own attribute
            // on top and the following ones right, bottom and left. Its frame turns 90 degrees
            // further per step: FIRE 0, WIND 90, EARTH 180, AQUA 270.
            case ATTRIBUTE.FIRE:
                fourGroup.SetActive(true);
                fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 0);

                Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));

                break;

            // WIND is the FIRE layout shifted one step: top WIND, right EARTH, bottom AQUA, left
            // FIRE.
            case ATTRIBUTE.WIND:
                fourGroup.SetActive(true);
                fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 90);

                Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
                break;

            case ATTRIBUTE.EARTH:
                fourGroup.SetActive(true);
                fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 180);

                Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
                break;

            case ATTRIBUTE.AQUA:
                fourGroup.SetActive(true);
                fourframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 270);

                Singleton<GameManager>.instance.UIManager.SetIcon(fourTopIconSprite, Util.GetAttributeIconName(ATTRIBUTE.AQUA));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.FIRE));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourBotIconSprite, Util.GetAttributeIconName(ATTRIBUTE.WIND));
                Singleton<GameManager>.instance.UIManager.SetIcon(fourLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.EARTH));

                break;

            // LIGHT and DARK mirror each other. The shown attribute goes on the left, and the
            // frame turns 180 degrees for DARK.
            case ATTRIBUTE.LIGHT:
                twoGroup.SetActive(true);
                twoframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 0);

                Singleton<GameManager>.instance.UIManager.SetIcon(twoLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.LIGHT));
                Singleton<GameManager>.instance.UIManager.SetIcon(twoRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.DARK));
                break;

            case ATTRIBUTE.DARK:
                twoGroup.SetActive(true);
                twoframeSprite.transform.localEulerAngles = Variable.GetVector3(0, 0, 180);

                Singleton<GameManager>.instance.UIManager.SetIcon(twoLeftIconSprite, Util.GetAttributeIconName(ATTRIBUTE.DARK));
                Singleton<GameManager>.instance.UIManager.SetIcon(twoRightIconSprite, Util.GetAttributeIconName(ATTRIBUTE.LIGHT));
                break;

        }
    }
}
