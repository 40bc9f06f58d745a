/*
 * Full-screen viewer for a 3D character model that the player can rotate and zoom. Init requires
 * the relay value to be an LDCharacterProperty and closes the panel otherwise; SetCharacter then
 * spawns the model and measures a pivot height from its capsule collider. Each Update turns mouse
 * input in the editor, or one- and two-finger touches on a device, into a horizontal model
 * rotation, a vertical camera angle and a camera distance. It clamps them and eases the model and
 * camera toward them. Hide stops skill effects and raises an event so listeners know the viewer
 * closed.
 */
using UnityEngine;

public class CharacterBigPanel : BasePanel
{
    public GameObject BackCollider = null;

    public GameObject charRoot = null;
    public Transform charRootTrans = null;

    public GameObject common_3dCharObj = null;
    public Camera kViewCamera = null;

    /// <summary>
    /// Target camera distance from the pivot, clamped each frame to
    /// fDistanceMinLimit..fDistanceMaxLimit.
    /// </summary>
    protected float fDistance = 1.8f;
    /// <summary>
    /// fRotH turns the model around its vertical axis; fRotV tilts the camera and is clamped to
    /// fVMinLimit..fVMaxLimit.
    /// </summary>
    protected float fRotH;
    protected float fRotV;

    protected float fSensitivityH = 1.0f;
    protected float fSensitivityV = 1.0f;
    protected float fSensitivityD = 1.0f;

    /// <summary>
    /// Smoothed distance actually used to place the camera; it starts at 0 and is lerped toward
    /// fDistance every frame.
    /// </summary>
    protected float fDeltaDist;
    /// <summary>
    /// Height above the model's position that the camera orbits; stays 1.0 unless the model has a
    /// CapsuleCollider.
    /// </summary>
    protected float fPivotHeight = 1.0f;

    protected Touch tFirstTouched;
    protected Touch tSecondTouched;

    protected Vector2 vTouchedVec;
    protected Vector2 vPrevTouchedVec;

    public float fDamp_Rotation = 4.0f;
    public float fDamp_Position = 4.0f;
    public float fVMinLimit = 5f;
    public float fVMaxLimit = 55f;
    public float fDistanceMinLimit = 1f;
    public float fDistanceMaxLimit = 3f;

    Common_3dCharacter com;
    Transform modelTrans;

    private LDCharacterProperty charData = null;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        OnShowAnimationEnd += OnAnimationEnd;

        base.Init(panel, data);

        if ((data != null) && (data.relayValue is LDCharacterProperty))
        {
            charData = data.relayValue as LDCharacterProperty;
            SetCharacter();
        }
        else
        {
            CloseClick();
        }
    }

    void OnAnimationEnd()
    {
        EventListener.TriggerEvent("ShowBigCharacterPanel");
    }

    private void SetCharacter()
    {
        // Clears any model left from an earlier call before adding a new one.
        Util.RemoveAllChild(charRoot, false);
        GameObject obj = NGUITools.AddChild(charRoot, common_3dCharObj);

        com = obj.GetComponent<Common_3dCharacter>();
        com.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, charData.Evolution_Grade, charData.CostumeID, 1, null, () =>
        {
            com.attributeCircleSprite.gameObject.SetActive(false);
            com.charTypeSprite.gameObject.SetActive(false);
            com.shadowSprite.gameObject.SetActive(true);
        });
        com.SetPosition(new Vector3(0, 0, 0.6f));
        // The wrapper's collider is turned off; taps on BackCollider are forwarded to the model's
        // click handler instead.
        obj.collider.enabled = false;

        CapsuleCollider collider = com.modelGameObject.GetComponent<CapsuleCollider>();
        if (collider != null)
            fPivotHeight = collider.height * EFXScaler.GetNormalizeScale(com.modelGameObject.transform.lossyScale) * 0.6f;

        UIEventListener.Get(BackCollider).onClick = com.UIOnClick;
    }

    void Update()
    {
        if (Application.isEditor)
        {
            fRotH -= Input.GetAxis("Mouse X") * fSensitivityH;
            fRotV -= Input.GetAxis("Mouse Y") * fSensitivityV;
            fDistance -= Input.GetAxis("Mouse ScrollWheel") * fSensitivityD;
        }
        else
        {
            if (Input.touchCount == 2)
            {
                tFirstTouched = Input.GetTouch(0);
                tSecondTouched = Input.GetTouch(1);

                vTouchedVec = tFirstTouched.position - tSecondTouched.position;
                // Finger separation before this frame's movement, rebuilt by subtracting each
                // touch's delta from its position.
                vPrevTouchedVec = (tFirstTouched.position - tFirstTouched.deltaPosition) - (tSecondTouched.position - tSecondTouched.deltaPosition);

                // Spreading the fingers lowers fDistance, bringing the camera closer. The change
                // is in pixels times fSensitivityD, so spreading by 20 pixels from 1.8 gives
                // -18.2, which is clamped below to 1.
                fDistance -= (vTouchedVec.magnitude - vPrevTouchedVec.magnitude) * fSensitivityD;
            }
            else if (Input.touchCount == 1)
            {
                Touch singleTouched = Input.GetTouch(0);
                if (singleTouched.phase == TouchPhase.Moved)
                {
                    Vector2 singleTouchedPos = Input.GetTouch(0).deltaPosition;

                    fRotH -= singleTouchedPos.x * fSensitivityH;
                    fRotV -= singleTouchedPos.y * fSensitivityV;
                }
            }
        }

        fRotV = ClampAngle(fRotV, fVMinLimit, fVMaxLimit);
        fDistance = Mathf.Clamp(fDistance, fDistanceMinLimit, fDistanceMaxLimit);
        // Lerp and Slerp both use deltaTime times a damping factor, so the model and camera
        // approach their targets over several frames instead of jumping.
        fDeltaDist = Mathf.Lerp(fDeltaDist, fDistance, fDamp_Position * Time.deltaTime);

        com.SetEulerAngles(Quaternion.Slerp(com.kCachedTrans.localRotation, Quaternion.Euler(0, fRotH, 0), Time.deltaTime * fDamp_Rotation).eulerAngles);
        kViewCamera.transform.rotation = Quaternion.Slerp(kViewCamera.transform.rotation, Quaternion.Euler(fRotV, 0, 0), Time.deltaTime * fDamp_Rotation);
        // Places the camera fDeltaDist behind the pivot along its current rotation, so it orbits
        // the point fPivotHeight above the model.
        kViewCamera.transform.position = kViewCamera.transform.rotation * new Vector3(0, 0, -fDeltaDist) + (com.kCachedTrans.position + new Vector3(0, fPivotHeight, 0));
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public override void CloseClick()
    {
        base.CloseClick();
    }

    public override void Hide()
    {
        base.Hide();

        Common_3dCharacter.HideSkillEff();

        EventListener.TriggerEvent("HideBigCharacterPanel");
    }

    System.Collections.IEnumerator CloseEnd()
    {
        foreach (UITweener UT in charRoot.GetComponentsInChildren<UITweener>(true))
        {
            UT.duration = 0.3f;
            UT.PlayReverse();
        }

        yield return new WaitForSeconds(0.3f);

        base.CloseClick();
    }

    /// <summary>
    /// Wraps fValue by 360 into the range and, if it still lies outside, returns the nearer limit.
    /// With limits 5 and 55: 400 wraps to 40 and is kept; 100 wraps back to 100, lies 70 past the
    /// middle 30 and returns 55; 300 lies 270 past the middle and returns 5.
    /// </summary>
    public float ClampAngle(float fValue, float fMin, float fMax)
    {
        while (fMax < fMin)
            fMax += 360f;

        while (fValue > fMax)
            fValue -= 360f;

        while (fValue < fMin)
            fValue += 360f;

        if (fValue > fMax)
        {
            if (fValue - ((fMax + fMin) * 0.5f) < 180f)
                return (fMax);
            else
                return (fMin);
        }

        return (fValue);
    }
}
