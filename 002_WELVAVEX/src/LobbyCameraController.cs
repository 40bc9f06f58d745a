/*
 * Animates the lobby camera from its current position, rotation, field of view and vignette power
 * to those of a LobbyCameraInfo over a set time. Each SetChange method records the start values
 * and start time; Update then eases every value until the time is up, writes the exact targets and
 * calls the end callback. When a target Transform is given, a LookAtTarget component takes over
 * rotation instead of the slerp.
 */
using UnityEngine;

public class LobbyCameraController : MonoBehaviour
{
    private Vector3 OldPosition;
    private Vector3 OldRotation;
    private float OldFOV;
    private float OldVignette;


    private LobbyCameraInfo NewCameraInfo;


    public float AnimationTime = 1.0f;
    private float StartTime;
    private bool bAnimation;
    /// <summary>
    /// Called once when the animation finishes; a new SetChange call replaces it.
    /// </summary>
    private System.Action EndAction;

    private bool bRotation = true;

    private Transform TargetTrans;

    //카메라 타겟 세팅하기.
    public void SetChangeCameraInfo(LobbyCameraInfo NewInfo, float fAnimationTime = 1.0f, Transform kTargetTrans = null, System.Action kEndAction = null)
    {
        // Any existing LookAtTarget is disabled first, so it does not turn the camera when no
        // target is given.
        if (GetComponent<LookAtTarget>() != null)
            GetComponent<LookAtTarget>().enabled = false;

        //시작할 때의 카메라 설정정보 기억하기.
        EndAction = kEndAction;
        NewCameraInfo = NewInfo;
        TargetTrans = kTargetTrans;

        //오브젝트 갱신.
        OldVignette = GetComponent<IPS_Vignette>().fVignettePower;
        OldPosition = transform.position;
        OldRotation = transform.eulerAngles;
        bRotation = true; // 회전값을 다시 true로 설정해줌.(CharGuildInfo에서 false 되었다가 다시 돌아올때 명시적으로 추가)
        OldFOV = GetComponent<Camera>().fieldOfView;

        //시간 설정해주기.
        bAnimation = true;
        AnimationTime = fAnimationTime;
        StartTime = Time.time;

        // With a target, LookAtTarget is added or re-enabled and aimed at it with speed 8 during
        // the move; Update lowers its speed to 2 at the end.
        if (TargetTrans != null)
        {
            bRotation = false;
            if (GetComponent<LookAtTarget>() != null)
                GetComponent<LookAtTarget>().enabled = true;
            else
                gameObject.AddComponent<LookAtTarget>();

            GetComponent<LookAtTarget>().target = TargetTrans;// 정보 카메라 설정 후 움직이는 카메라로 바꾸면서 목표 대상 저장할때 이용.
            GetComponent<LookAtTarget>().speed = 8;
            GetComponent<LookAtTarget>().vOffset = Variable.GetVector3(-0.3f, -0.2f, 0);
        }
    }

    //대기실에서 캐릭터 정보 볼 때, 카메라까지 조금 다른 시점으로 바라보도록.
    public void SetChangeCharGetDirCameraInfo(LobbyCameraInfo NewInfo, float fAnimationTime = 1, Transform kTargetTrans = null, System.Action kEndAction = null)
    {
        // Same as SetChangeCameraInfo except for a look offset X of -0.7 instead of -0.3.
        if (GetComponent<LookAtTarget>() != null)
            GetComponent<LookAtTarget>().enabled = false;

        //시작할 때의 카메라 설정정보 기억하기.
        EndAction = kEndAction;
        NewCameraInfo = NewInfo;
        TargetTrans = kTargetTrans;

        //오브젝트 갱신.
        OldVignette = GetComponent<IPS_Vignette>().fVignettePower;
        OldPosition = transform.position;
        OldRotation = transform.eulerAngles;
        bRotation = true; // 회전값을 다시 true로 설정해줌.(CharGuildInfo에서 false 되었다가 다시 돌아올때 명시적으로 추가)
        OldFOV = GetComponent<Camera>().fieldOfView;

        //시간 설정해주기.
        bAnimation = true;
        AnimationTime = fAnimationTime;
        StartTime = Time.time;

        if (TargetTrans != null)
        {
            bRotation = false;
            if (GetComponent<LookAtTarget>() != null)
                GetComponent<LookAtTarget>().enabled = true;
            else
                gameObject.AddComponent<LookAtTarget>();
            
            GetComponent<LookAtTarget>().target = TargetTrans;// 정보 카메라 설정 후 움직이는 카메라로 바꾸면서 목표 대상 저장할때 이용.
            GetComponent<LookAtTarget>().speed = 8;
            GetComponent<LookAtTarget>().vOffset = Variable.GetVector3(-0.7f, -0.2f, 0);
        }
    }


    void Start()
    {
    }

    void Update()
    {
        if (bAnimation == false)
            return;

        if (Time.time - StartTime < AnimationTime)
        {
            // Eases out: with u = 1 - sin(t·π/2), t becomes 1 - u². At half time, 0.5 gives sin
            // 0.707, u 0.293 and about 0.914, so most of the move happens early; 0 and 1 map to
            // themselves.
            float t = (Time.time - StartTime) / AnimationTime;

            //부드러운 카메라 설정을 위한 수학 및 함수 사용.
            t = Mathf.Sin(t * Mathf.PI / 2.0f);
            t = 1.0f - t;
            t = 1.0f - t * t;

            // Vector3.Slerp treats the positions as directions from the world origin,
            // interpolating angle and length, so the path arcs around the origin rather than
            // running straight.
            transform.position = Vector3.Slerp(OldPosition, NewCameraInfo.vPosition, t);
            if (bRotation == true)
            {
                transform.rotation = Quaternion.Slerp(Quaternion.Euler(OldRotation), Quaternion.Euler(NewCameraInfo.vRotation), t);
            }
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(OldFOV, NewCameraInfo.FOV_Value, t);
            GetComponent<IPS_Vignette>().fVignettePower = Mathf.Lerp(OldVignette, NewCameraInfo.Vignette_Value, t);
        }
        else
        {
            transform.position = NewCameraInfo.vPosition;
            if (bRotation == true)
            {
                transform.rotation = Quaternion.Euler(NewCameraInfo.vRotation);
            }
            GetComponent<Camera>().fieldOfView = NewCameraInfo.FOV_Value;
            GetComponent<IPS_Vignette>().fVignettePower = NewCameraInfo.Vignette_Value;

            bAnimation = false;
            if (GetComponent<LookAtTarget>() != null)
                GetComponent<LookAtTarget>().speed = 2;
            if (EndAction != null)
            {
                EndAction();
            }
        }
    }
}
