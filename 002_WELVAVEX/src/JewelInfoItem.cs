/*
 * Keeps a floating UI tag (name, background, and "new" and percent-event badges) pinned above a
 * tracked world object. SetPlayer binds the target transform and sets which badges are active,
 * then places the tag at once. After that, LateUpdate calls ChangePosition every frame.
 * ChangePosition converts the target's world position into UI space through
 * PlayerInfoUI.WorldToUIPosition and offsets it according to CurPositionType. Below fMinHeight
 * every widget is made transparent; otherwise the tag is scaled between fMinSize and fMaxSize by
 * how high it sits on screen.
 */
using UnityEngine;

public class JewelInfoItem : MonoBehaviour
{
    public UILabel NameLabel;
    public UISprite BackGround;
    public GameObject Player;
    public Transform PTrans;
    public Transform CachedTrans;
    public Transform MainCameraTrans;
    /// <summary>
    /// Overwritten with the target's world position on every ChangePosition call.
    /// </summary>
    [HideInInspector] public Vector3 LastPosition;
    /// <summary>
    /// UI-space offset added to y: the full value for TYPE_TOP, half for TYPE_CENTER, and none for
    /// TYPE_BOTTOM.
    /// </summary>
    public float Height;
    public float fMaxSize = 1.0f;
    public float fMinSize = 0.7f;
    public float fMaxHeight = 200.0f;
    public float fMinHeight = 100.0f;
    [HideInInspector] public PositionType CurPositionType = PositionType.TYPE_TOP;
    #region Char New
    public GameObject PercentEventGroup;
    public UILabel PercentEventLabel;
    public UISprite PercentEventImage;
    public GameObject NewImage;
    public UISprite NewIcon;
    public UILabel NewLabel;
    #endregion
    public enum PositionType
    {
        TYPE_NONE = 0,
        TYPE_TOP = 1,
        TYPE_CENTER = 2,
        TYPE_BOTTOM = 3,
    }

    void Awake()
    {
        CachedTrans = transform;
        // Camera.main must already exist when Awake runs, or this line throws.
        MainCameraTrans = Camera.main.transform;
        #region Char New
        PercentEventLabel.text = TableManager.ParseUICode("Altar_UI_09");
        #endregion
    }

    void LateUpdate()
    {
        // Runs in LateUpdate so the target's position is read after Update-phase movement in the
        // same frame.
        ChangePosition();
    }

    public void SetPlayer(GameObject GO, string Name, bool bNew = false, bool bPercentEvent = false)
    {
        Player = GO;
        PTrans = Player.transform;
        LastPosition = PTrans.position;
        NameLabel.text = Name;
        #region Char New
        NewImage.SetActive(bNew);
        PercentEventGroup.SetActive(bPercentEvent);
        #endregion
        // Places the tag in this call instead of waiting for the next LateUpdate.
        ChangePosition();
    }
    #region Char New
    public void SetNewLabel(bool bNew, bool bPercentEvent)
    {
        NewImage.SetActive(bNew);
        PercentEventGroup.SetActive(bPercentEvent);
    }
    #endregion
    public virtual void ChangePosition()
    {
        // Until SetPlayer is called PTrans is null, so the tag stays where it is.
        if (PTrans == null)
            return;
        LastPosition = PTrans.position;
        Vector3 vScreenPos = PlayerInfoUI.WorldToUIPosition(LastPosition, transform);
        // TYPE_NONE keeps the z returned by the conversion; every other type flattens z to 0.
        switch (CurPositionType)
        {
            case PositionType.TYPE_NONE:
                break;
            case PositionType.TYPE_TOP:
                vScreenPos.y += Height;
                vScreenPos.z = 0.0f;
                break;
            case PositionType.TYPE_CENTER:
                vScreenPos.y += Height / 2;
                vScreenPos.z = 0.0f;
                break;
            case PositionType.TYPE_BOTTOM:
                vScreenPos.z = 0.0f;
                break;
            default:
                break;
        }
        CachedTrans.localPosition = vScreenPos;
        // When hidden, all six widgets get alpha 0 and the scale is left at its last value.
        if (vScreenPos.y < fMinHeight)
        {
            NameLabel.alpha = 0.0f;
            BackGround.alpha = 0.0f;
            PercentEventLabel.alpha = 0.0f;
            PercentEventImage.alpha = 0.0f;
            NewIcon.alpha = 0.0f;
            NewLabel.alpha = 0.0f;
        }
        else
        {
            NameLabel.alpha = 1.0f;
            BackGround.alpha = 1.0f;
            PercentEventLabel.alpha = 1.0f;
            PercentEventImage.alpha = 1.0f;
            NewIcon.alpha = 1.0f;
            NewLabel.alpha = 1.0f;
            // With the defaults (min height 100, max height 200), y = 150 gives t = 0.5 and a
            // scale of 0.85. At y = 250, t = 1.5, which Mathf.Lerp clamps to 1, giving a scale of
            // 1.0.
            float fTemp = (vScreenPos.y - fMinHeight);
            fTemp = fTemp / (fMaxHeight - fMinHeight);
            CachedTrans.localScale = Vector3.one * Mathf.Lerp(fMinSize, fMaxSize, fTemp);
        }
    }
}
