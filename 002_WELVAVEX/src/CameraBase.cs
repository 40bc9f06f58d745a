using UnityEngine;

/// <summary>
/// CameraBase.
/// </summary>
public abstract class CameraBase : MonoBehaviour
{
	/// <summary> 특수연출 카메라 흔들기의 종류. </summary>
	public enum CameraShakeType : int
	{
		/// <summary> 정해진 시간만큼만 흔들림. </summary>
		DURATION = 0,
				
		/// <summary> 특정 이벤트가 끝나기 전까지 계속흔들림. </summary>
		PERSISTENT = 1,
	}
	
	/// <summary> 카메라 움직임 속도. </summary>
	public float				CameraPosSpeed					= 1f;
	/// <summary> 카메라 회전 속도. </summary>
	public float				CameraRotSpeed					= 1f;
	
	/// <summary> 카메라의 기본 거리. </summary>
	public float				Distance						= 8f;
	/// <summary>
	/// Target FOV in degrees; UpdateFOV eases toward it while IsUpdateFOV is set.
	/// </summary>
	protected float				ToFOV							= 45f;
	protected float				SmoothFOVSpeed					= 1f;
	protected bool				IsUpdateFOV;
	protected bool				IsShakeCamera;
	protected CameraShakeType	ShakeType;

	protected float				ShakeDuration					= 1f;
	protected float				ShakeIntensity					= 1f;
	protected float				ShakeDurationElapsed;
	protected bool				IsRestoreShakePos				= true;
	protected Vector3			SavedShakePosition				= Vector3.zero;
	protected Quaternion		SavedShakeRotation				= Quaternion.identity;

	//======================================================================
	/// <summary> 카메라가 바라봐야 할 타겟. </summary>
	public Transform			ViewTarget;
	/// <summary> 타겟의 위치 보정치. </summary>
	public Vector3				ViewTargetPosOffset;

	public bool IsBlockUpdate;
		
	//----------------------------------------------------------------------
	/// <summary>
	/// 카메라가 초기화가 될 때 호출되어지는 함수.
	/// </summary>
	protected virtual void Awake()
	{
	}
	
	
	/// <summary>
	/// 카메라 초기화.
	/// </summary>
	protected virtual void Init()
	{
		if (null == ViewTarget)
		{
			ViewTarget			= this.transform;
		}
	}

	
	/// <summary>
	/// 카메라의 첫 Update후 1번만 불리어지는 함수.
	/// </summary>
	protected virtual void Start()
	{
	}
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	/// <summary>
	/// 카메라의 처음 Update. .
	/// </summary>
	protected virtual void Update()
	{		
	}
	
	
	/// <summary>
	/// 카메라의 마지막 Update.
	/// </summary>
	protected virtual void LateUpdate()
	{
		UpdateFOV();
		UpdateShake();
	}	
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	/// <summary>
	/// 카메라 실행.
	/// </summary>
	/// <param name="target">카메라가 바라볼 타겟. .</param>
	public virtual void Open(Transform target)
	{
		ViewTarget				= target;
		
		Init();
	}

	
	/// <summary>
	/// 카메라 종료.
	/// </summary>
	public virtual void Close()
	{

	}
	//----------------------------------------------------------------------
	
	//----------------------------------------------------------------------
	/// <summary>
	/// .. FLoat Lerp 즉시변환 .. .
	/// </summary>
	/// <returns>The lerp.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="t">The thickness.</param>
	public static float FloatLerp(float from, float to, float t)
	{
		// Compares absolute values, so from -45 and to 45 count as equal and snap to to.
		float OffsetFromTo						= Mathf.Abs(from) - Mathf.Abs(to);
		// Snaps within 0.01 so the ease ends exactly on the target and the equality check in
		// UpdateFOV can stop it.
		if (0.01f > OffsetFromTo && -0.01f < OffsetFromTo)
		{
			return to;
		}
		return Mathf.Lerp(from, to, t);
	}

	/// <summary>
	/// .. Vector3 Lerp 즉시변환 .. .
	/// </summary>
	/// <returns>The lerp.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="t">The thickness.</param>
	public static Vector3 Vector3Lerp(Vector3 from, Vector3 to, float t)
	{
		Vector3 OffsetFromTo					= new Vector3(
			Mathf.Abs(from.x) - Mathf.Abs(to.x), Mathf.Abs(from.y) - Mathf.Abs(to.y), Mathf.Abs(from.z) - Mathf.Abs(to.z));
		if (0.001f > OffsetFromTo.x && -0.001f < OffsetFromTo.x &&
			0.001f > OffsetFromTo.y && -0.001f < OffsetFromTo.y &&
			0.001f > OffsetFromTo.z && -0.001f < OffsetFromTo.z)
		{
			return to;
		}
		return Vector3.Lerp(from, to, t);
	}

	/// <summary>
	/// .. Quaternion Lerp 즉시변환 .. .
	/// </summary>
	/// <returns>The lerp.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="t">The thickness.</param>
	public static Quaternion QuaternionLerp(Quaternion from, Quaternion to, float t)
	{
		Quaternion OffsetFromTo						= new Quaternion(
			Mathf.Abs(from.x) - Mathf.Abs(to.x), Mathf.Abs(from.y) - Mathf.Abs(to.y), Mathf.Abs(from.z) - Mathf.Abs(to.z), Mathf.Abs(from.w) - Mathf.Abs(to.w));
		if (0.0001f > OffsetFromTo.x && -0.0001f < OffsetFromTo.x &&
			0.0001f > OffsetFromTo.y && -0.0001f < OffsetFromTo.y &&
			0.0001f > OffsetFromTo.z && -0.0001f < OffsetFromTo.z &&
			0.0001f > OffsetFromTo.w && -0.0001f < OffsetFromTo.w)
		{
			return to;
		}
		return Quaternion.Lerp(from, to, t);
	}

	/// <summary>
	///  각위치를 제어 .. .
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="value">Value.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static float ClampAngle(float value, float min, float max)
	{
		// Unwraps the range, e.g. min 300 and max 60 become max 420.
		while(max < min)
		{
			max									+= 360.0f;
		}
		
		while(value > max)
		{
			value								-= 360.0f;
		}

		while(value < min)
		{
			value								+= 360.0f;
		}

		if(value > max)
		{
			// For an out-of-range value, clamps to whichever bound is nearer, measured from the
			// range midpoint.
			if(value - ((max + min) * 0.5f) < 180.0f)
			{
				return max;
			}
			else
			{
				return min;
			}
		}

		return value;
	}
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	/// <summary>
	/// 카메라 바라보는 타겟 위치 .. .
	/// </summary>
	/// <returns>The view target position.</returns>
	public Vector3 GetViewTargetPosition()
	{
		// The offset is in the target's local space, so it turns with the target.
		return (ViewTarget.position + ViewTarget.TransformDirection(ViewTargetPosOffset));
	}
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	public float GetCurrentFOV()
	{
		return this.camera.fieldOfView;
	}

	public void SetFOV(float FOV)
	{
		SetFOV(FOV, SmoothFOVSpeed);
	}
		
	/// <summary>
	/// Speed is a lerp factor per second, not degrees per second; the easing slows as it nears the
	/// target.
	/// </summary>
	public virtual void SetFOV(float FOV, float speed)
	{
		ToFOV									= FOV;
		SmoothFOVSpeed							= speed;
		IsUpdateFOV								= true;
	}

	/// <summary>
	/// .. UPDATE .. .
	/// </summary>
	public virtual void UpdateFOV()
	{
		if (IsUpdateFOV)
		{
			if(this.camera.fieldOfView == ToFOV)
			{
				IsUpdateFOV							= false;
			}
			else
			{
				// The t value above 1 at low frame rates is clamped by Mathf.Lerp, which snaps
				// straight to the target.
				this.camera.fieldOfView		= FloatLerp	(this.camera.fieldOfView, ToFOV, (SmoothFOVSpeed * Time.deltaTime));
			}
		}
	}
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	/// <summary>
	/// 연출기능 카메라 흔들기 .. .
	/// </summary>
	/// <param name="durationType">Duration type.</param>
	/// <param name="intensity">Intensity.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="isRestore">If set to <c>true</c> is restore.</param>
	public virtual void ActiveShake(CameraShakeType durationType = CameraShakeType.DURATION, float intensity = 0.1f, float duration = 1f, bool isRestore = true)
	{
		// A zero or negative intensity is ignored and leaves any current shake running.
		if (intensity > 0f)
		{			
			ShakeDuration						= duration;
			ShakeIntensity						= intensity;
			ShakeType							= durationType;
			IsShakeCamera						= true;
			IsRestoreShakePos					= isRestore;
			ShakeDurationElapsed				= 0f;
		}
	}

	public virtual void DeActiveShake()
	{
		if (IsShakeCamera)
		{
			IsShakeCamera						= false;

			if (IsRestoreShakePos)
			{
			}
		}
	}

	/// <summary>
	/// .. UPDATE .. .
	/// </summary>
	public virtual void UpdateShake()
	{
		// Paused time (timeScale 0) freezes the shake without ending it.
		if (IsShakeCamera && Time.timeScale > 0f)
		{
			// DURATION fades linearly, e.g. intensity 0.1 at half of 1s gives 0.05; PERSISTENT
			// stays at full strength.
			float intensity						= ShakeIntensity * ((ShakeType != CameraShakeType.PERSISTENT) ? (1f - (ShakeDurationElapsed / ShakeDuration)) : 1f);
			
			// The position offset uses the unfaded ShakeIntensity and adds up over frames, so the
			// camera drifts.
			transform.position					+= Random.insideUnitSphere * ShakeIntensity;
			// Writes the quaternion components directly, so the result is not normalized.
			transform.rotation					= new Quaternion	(transform.rotation.x + Random.Range(-intensity, intensity) * .15f, 
																	transform.rotation.y + Random.Range(-intensity, intensity) * .15f,
																	transform.rotation.z + Random.Range(-intensity, intensity) * .15f,
																	transform.rotation.w + Random.Range(-intensity, intensity) * .15f);

			if(CameraShakeType.DURATION == ShakeType)
			{
				ShakeDurationElapsed		+= Time.deltaTime;
				// PERSISTENT shakes end only through an explicit DeActiveShake.
				if (ShakeDuration < ShakeDurationElapsed)
				{
					DeActiveShake();
				}
			}
			else if (ShakeType == CameraShakeType.PERSISTENT)
			{

			}
		}
	}
	//----------------------------------------------------------------------

	//----------------------------------------------------------------------
	/// <summary>
	/// 카메라 종료.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
}
