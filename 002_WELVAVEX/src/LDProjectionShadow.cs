/*
 * Fits a projector shadow to its source each update. CalcRenderBounds measures the source's
 * renderer bounds and can merge in the bounds of its direct children. UpdateProjector turns those
 * bounds into a position, facing and size for kProjectionObj relative to kLightSource, and sets
 * the clip planes and shadow texture on its camera and Projector. Release destroys the projection
 * object.
 */
using UnityEngine;

public class LDProjectionShadow : ProjectionShadow
{
	// The root move position to target...
	public Transform kRootMotionPivot;

	public LDProjectionShadow() : base()
	{ }

	/// <summary>
	/// Only direct children are searched, not deeper descendants. The first SkinnedMeshRenderer
	/// found returns true.
	/// </summary>
	public virtual bool CheckSkinnedMesh(Transform kSourceTrans)
	{
		for(int i = 0; i < kSourceTrans.childCount; ++i) {
			Transform kChildTrans;
			kChildTrans = kSourceTrans.GetChild(i);
			if (kChildTrans == null)
				continue;
			if(kChildTrans.GetComponent<SkinnedMeshRenderer>() != null) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The result starts from the source's own bounds, or from zero-size bounds at the origin when
	/// the source has no renderer or fails the layer test. With bEncapsulate, if any direct child
	/// has a SkinnedMeshRenderer, only skinned children are merged; otherwise every child with an
	/// enabled renderer is merged.
	/// </summary>
	public override Bounds CalcRenderBounds(Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer)
	{
		Bounds _kRenderBounds;
		if((kSourceTrans.renderer == null) || (bCheckLayer == true && (bCheckLayer == true && kSourceTrans.gameObject.layer != iSourceLayer)))
			_kRenderBounds = new Bounds(Vector3.zero, Vector3.zero);
		else _kRenderBounds = kSourceTrans.renderer.bounds;
		if (bEncapsulate == true) {
			if(CheckSkinnedMesh(kSourceTrans) == true) {
				for (int i = 0; i < kSourceTrans.childCount; ++i) {
					Transform kChildTrans;
					kChildTrans = kSourceTrans.GetChild(i);
					if (kChildTrans == null)
						continue;
					
					SkinnedMeshRenderer kSkinnedMeshRender = kChildTrans.GetComponent<SkinnedMeshRenderer>();
					if (kSkinnedMeshRender != null && kChildTrans.gameObject.renderer != null && kChildTrans.gameObject.renderer.enabled == true) {
						// The layer test reads kSourceTrans's layer, not the child's, so with
						// bCheckLayer all children pass or fail together.
						if(bCheckLayer == false || (bCheckLayer == true && kSourceTrans.gameObject.layer == iSourceLayer)) {
							// Encapsulating into zero-size bounds at the origin would stretch the
							// result to include the origin, so the first child's bounds replace it
							// instead.
							if(_kRenderBounds.extents.magnitude <= 0.0f) {
								_kRenderBounds = kSkinnedMeshRender.bounds;
							}
							else _kRenderBounds.Encapsulate(kSkinnedMeshRender.bounds);
						}
					}
				}
			}
			else {
				for (int i = 0; i < kSourceTrans.childCount; ++i) {
					Transform kChildTrans;
					kChildTrans = kSourceTrans.GetChild(i);
					if (kChildTrans == null)
						continue;
					
					if (kChildTrans.gameObject.renderer != null && kChildTrans.gameObject.renderer.enabled == true) {
						if(bCheckLayer == false || (bCheckLayer == true && kSourceTrans.gameObject.layer == iSourceLayer)) {
							if(_kRenderBounds.extents.magnitude <= 0.0f) {
								_kRenderBounds = kChildTrans.gameObject.renderer.bounds;
							}
							else _kRenderBounds.Encapsulate(kChildTrans.gameObject.renderer.bounds);
						}
					}
				}
			}
		}
		return _kRenderBounds;
	}
	
	/// <summary>
	/// Nothing moves while realtime rendering is blocked or there is no shadow source.
	/// </summary>
	protected override void UpdateProjector()
	{
		if(bBlockRealtimeRender == true || kShadowSource == null)
			return;

		Bounds kOriginRenderBounds;
		kOriginRenderBounds = CalcRenderBounds(kShadowSource, true, true, iSourceLayer);
		
		Vector3 vScenePoint;
		vScenePoint = kOriginRenderBounds.center;
		// The radius is 0.7 of the half-diagonal. For example, extents (1,1,1) have a magnitude of
		// about 1.732, which gives a radius of about 1.21.
		float fRadius = kOriginRenderBounds.extents.magnitude * 0.7f;
		
		Vector3 vRenderDist;
		vRenderDist = vScenePoint - kLightSource.position;
		float fMaximumDist;
		fMaximumDist = vRenderDist.magnitude;

		switch(enOrientType) {
		// In this mode the projector sits at the light, and fMaximumDist keeps the light-to-centre
		// distance.
		case ProjectionShadowProp.OrientType.Orient_CastPosition:
			kProjectionObj.transform.position = kLightSource.position;
			break;
		case ProjectionShadowProp.OrientType.Orient_CastRotation:
			if(kRootMotionPivot != null) {
				vScenePoint = kRootMotionPivot.position;
			}
			// The projector backs off from the aim point against the light's facing by the extents
			// magnitude. fMaximumDist then equals that magnitude: extents magnitude 2 gives a
			// distance of 2.
			kProjectionObj.transform.position = vScenePoint + kLightSource.rotation * Vector3.back * kOriginRenderBounds.extents.magnitude;
			// Adjust call distance by rotation...
			fMaximumDist = (vScenePoint - kProjectionObj.transform.position).magnitude;
			break;
		}
		// LookAt runs after positioning so that the projector faces the aim point from its new
		// place.
		kProjectionObj.transform.LookAt(vScenePoint);
		
		// Setting projector component...
		kProjectionObj.camera.orthographicSize = fRadius;
		// The camera far plane is 1.5 times the distance and the projector far plane is 2 times. A
		// distance of 4 gives planes of 6 and 8.
		kProjectionObj.camera.farClipPlane = fMaximumDist + fMaximumDist * 0.5f;
		Projector kProjectorComp;
		// A Projector component must be on kProjectionObj, because the result is used without a
		// null check.
		kProjectorComp = kProjectionObj.GetComponent(typeof(Projector)) as Projector;
		kProjectorComp.orthographicSize = fRadius;
		kProjectorComp.nearClipPlane = 0.1f;
		kProjectorComp.farClipPlane = fMaximumDist * 2.0f;
		kProjectorComp.material.SetTexture("_ShadowTex", kShadowTexture);
		// Only Projection_Planer gives an orthographic projection; every other type is
		// perspective.
		kProjectorComp.orthographic = (enProjectionType == ProjectionShadowProp.ProjectionType.Projection_Planer) ? true : false;
	}

	public void Release()
	{
		if(kProjectionObj != null)
			Destroy(kProjectionObj);
		// Clearing the field means a second Release finds null and skips Destroy.
		kProjectionObj = null;
	}
}
