/*
 * Captures its own camera's world position, Euler rotation, field of view and vignette power in
 * Awake, removing both components when bDestroyComponent is set so the object only keeps the
 * values. ChangeValue writes them back to another camera as local position and angles.
 */
using UnityEngine;

public class LobbyCameraInfo : MonoBehaviour
{
    public Vector3 vPosition;
    public Vector3 vRotation;
    public float FOV_Value;

    public float Vignette_Value;

    public bool bDestroyComponent;

    void Awake()
    {
        Camera kCamera = GetComponent<Camera>();

        //카메라 정보 얻어오기.
        FOV_Value = kCamera.fieldOfView;
        vPosition = transform.position;
        vRotation = transform.eulerAngles;

        IPS_Vignette _IPS_Vignette = GetComponent<IPS_Vignette>();
        Vignette_Value = _IPS_Vignette.fVignettePower;

        if (bDestroyComponent == true)
        {
            Destroy(kCamera);
            Destroy(_IPS_Vignette);
        }
    }

    public void ChangeValue(Camera cam)
    {
        cam.transform.localPosition = vPosition;
        cam.transform.localEulerAngles = vRotation;
        cam.fieldOfView = FOV_Value;
        if (cam.GetComponent<IPS_Vignette>() != null)
            cam.GetComponent<IPS_Vignette>().fVignettePower = Vignette_Value;
    }
}
