using UnityEngine;

/// <summary>
/// Choices of a projection shadow.
/// </summary>
public class ProjectionShadowProp
{
	// The values are the shadow texture's edge in pixels (CharacterGenerator halves them).
	public enum TextureSize
	{
		Tex_128 = 128,
		Tex_256 = 256,
		Tex_512 = 512,
	}

	// Where the projector sits: at the light, or behind the target along the light's facing.
	public enum OrientType
	{
		Orient_CastPosition,
		Orient_CastRotation,
	}

	public enum ProjectionType
	{
		Projection_Planer,
		Projection_Perspective,
	}

	// Realtime shadows are re-aimed every frame; static ones only once, when created.
	public enum RenderType
	{
		Render_Static,
		Render_RealTime,
	}
}

/// <summary>
/// Casts the shadow of kShadowSource (this object unless set) with a projector object that looks
/// from kLightSource at the source's render bounds. The projector object carries the camera that
/// renders the source into kShadowTexture and the Projector that lays the texture on the ground.
/// </summary>
public class ProjectionShadow : MonoBehaviour
{
	public Transform kShadowSource;
	public Transform kLightSource;
	public GameObject kProjectionObj;
	public Texture kShadowTexture;

	public ProjectionShadowProp.ProjectionType enProjectionType = ProjectionShadowProp.ProjectionType.Projection_Planer;
	public ProjectionShadowProp.OrientType enOrientType = ProjectionShadowProp.OrientType.Orient_CastRotation;
	public ProjectionShadowProp.RenderType enRenderType = ProjectionShadowProp.RenderType.Render_Static;
	public ProjectionShadowProp.TextureSize enTextureSize = ProjectionShadowProp.TextureSize.Tex_256;

	public bool bUseShadowProp = true;
	public bool bUseAntiAliasing;
	public bool bBlockRealtimeRender;
	public int iSourceLayer;
	// Layers the shadow camera leaves out.
	public int tIgnoreLayers;
	// 0 is a black shadow, 1 none.
	public float fLightness = 0.5f;

	public ProjectionShadow()
	{
	}

	protected virtual void Start()
	{
		if (kShadowSource == null)
			kShadowSource = transform;

		if (kLightSource == null)
		{
			// Without a given light the shadow falls straight down from above the source.
			GameObject kLight = new GameObject("ShadowLight");
			kLight.transform.parent = transform;
			kLight.transform.position = kShadowSource.position + Vector3.up * 10f;
			kLight.transform.LookAt(kShadowSource.position);
			kLightSource = kLight.transform;
		}

		if (kProjectionObj == null)
		{
			kProjectionObj = new GameObject("ProjectionShadow");
			kProjectionObj.transform.parent = transform;
			Camera kCamera = kProjectionObj.AddComponent<Camera>();
			kCamera.cullingMask = ~tIgnoreLayers;
			Projector kProjector = kProjectionObj.AddComponent<Projector>();
			kProjector.material = new Material(Shader.Find("Projector/Multiply"));
		}

		if (kShadowTexture == null)
			kShadowTexture = new RenderTexture((int)enTextureSize, (int)enTextureSize, 0);

		UpdateProjector();
	}

	protected virtual void LateUpdate()
	{
		if (enRenderType == ProjectionShadowProp.RenderType.Render_RealTime)
			UpdateProjector();
	}

	protected virtual void OnDestroy()
	{
		if (kProjectionObj != null)
			Destroy(kProjectionObj);
	}

	/// <summary>
	/// Bounds of the source's renderer, grown by its direct children's when bEncapsulate is set;
	/// with bCheckLayer only objects on iSourceLayer count.
	/// </summary>
	public virtual Bounds CalcRenderBounds(Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer)
	{
		Bounds kBounds = new Bounds(kSourceTrans.position, Vector3.zero);
		bool bFound = false;
		if (kSourceTrans.renderer != null && (!bCheckLayer || kSourceTrans.gameObject.layer == iSourceLayer))
		{
			kBounds = kSourceTrans.renderer.bounds;
			bFound = true;
		}
		if (!bEncapsulate)
			return kBounds;

		for (int i = 0; i < kSourceTrans.childCount; ++i)
		{
			Transform kChild = kSourceTrans.GetChild(i);
			if (kChild == null || kChild.renderer == null || (bCheckLayer && kChild.gameObject.layer != iSourceLayer))
				continue;
			if (bFound)
				kBounds.Encapsulate(kChild.renderer.bounds);
			else
				kBounds = kChild.renderer.bounds;
			bFound = true;
		}
		return kBounds;
	}

	/// <summary>
	/// Aims the projector object at the centre of the source's bounds and sizes it to hold them.
	/// </summary>
	protected virtual void UpdateProjector()
	{
		if (bBlockRealtimeRender || kShadowSource == null || kLightSource == null || kProjectionObj == null)
			return;

		Bounds kBounds = CalcRenderBounds(kShadowSource, true, false, iSourceLayer);
		float fRadius = Mathf.Max(0.1f, kBounds.extents.magnitude);
		kProjectionObj.transform.position = kLightSource.position;
		kProjectionObj.transform.LookAt(kBounds.center);
		float fDistance = (kBounds.center - kLightSource.position).magnitude;

		Projector kProjector = kProjectionObj.GetComponent<Projector>();
		if (kProjector != null)
		{
			kProjector.orthographic = enProjectionType == ProjectionShadowProp.ProjectionType.Projection_Planer;
			kProjector.orthographicSize = fRadius;
			kProjector.nearClipPlane = 0.1f;
			kProjector.farClipPlane = fDistance * 2f;
			if (kProjector.material != null)
				kProjector.material.SetTexture("_ShadowTex", kShadowTexture);
		}
	}
}
