/*
 * Spawns effects and places them on named locators. OnFXSpawnEvent loads a pooled prefab for a
 * reserved source and calls AttachToOwner. AttachToOwner parents, positions and rotates the effect
 * from its attachment settings. It also sets a render queue when the owner is on the UI layer and
 * registers the effect with the controller's overlay camera while direction is active.
 * TextureCache preloads textures for reserved sources that have no pool key yet.
 */
using UnityEngine;

public class LDEFXLocaleChunk : EFXLocaleChunk
{
	//*********************************************************************************//
	// functions...
	//*********************************************************************************//
	public virtual LDEFXLocator FindLocator(LDEFXAttachSlot enAttachSlot)
	{
		// Looks up by enum name; returns null if there is no such locator or it is not an
		// LDEFXLocator.
		return base.FindLocator(EnumUtility.GetEnumNameByType<LDEFXAttachSlot>(enAttachSlot)) as LDEFXLocator;
	}
	
	public virtual void OnFXSpawnEvent(int iInfoIndex)
	{
		ReserveSource kReserveSource = GetReserveSource(iInfoIndex);
		
		// Skips a missing source, an empty path or the path "0".
		if(kReserveSource != null && string.IsNullOrEmpty(kReserveSource.strAssetPath) == false && kReserveSource.strAssetPath != "0")
		{
			// The spawn pose is kept only if AttachToOwner returns before placing the object.
			GameObject kGameObject = LDResourceManager.LoadBundlePrefabUsingPool(kReserveSource.strAssetPath, Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
			
			if(kGameObject != null)
			{
				AttachToOwner(kGameObject);
				
				// 로비일 경우...
				if(GameManager.instance != null && GameManager.instance.AppStateManager != null)
				{
					if(GameManager.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY)
					{
						// Only in the lobby state are spawned effects tagged.
						kGameObject.tag = "SPAWNED_FX";
					}
				}
			}
		}
	}
	
	public override void AttachToOwner(GameObject kGameObject)
	{
		EFXAttachment kAttachment = kGameObject.GetComponent<EFXAttachment>();
		// Without an EFXAttachment, or without a locator (next check), the object is left where it
		// spawned.
		if(kAttachment == null)
		{
			return;
		}
		
		EFXLocator kLocator = FindLocator(kAttachment.strSpotName);
		
		if(kLocator == null)
		{
			return;
		}
		
		if(kAttachment.bAttach == true)
		{
			// The local reset puts the object on the locator before the world position is
			// recomputed below.
			kGameObject.transform.parent = kLocator.transform;
			
			kGameObject.transform.localPosition = Vector3.zero;
			kGameObject.transform.localRotation = Quaternion.identity;
		}
		
		// When parented, this scale is relative to the locator.
		kGameObject.transform.localScale = Vector3.one;
		
		// 파티클이 계속해서 확장하도록 EFXScaler를 붙인 오브젝트에 대해서는 특수처리...
		EFXScaler kEFXScaler = kGameObject.GetComponent<EFXScaler>();
		if(kEFXScaler != null)
		{
			// An unattached scaler effect is placed on the locator and given the locator plus an
			// offset rotated by this chunk; an attached one only gets the offset.
			if(kAttachment.bAttach == false)
			{
				// Position and rotation offsets use the locator's axes for Axis_Parent and this
				// chunk's axes otherwise.
				kGameObject.transform.position = kLocator.transform.position;
				kEFXScaler.SetScale(kLocator.transform, transform.rotation * kAttachment.vDeltaPosition);
			}
			else
			{
				kEFXScaler.SetScale(transform.rotation * kAttachment.vDeltaPosition);
			}
		}
		else
		{
			// 위치 보정...
			kGameObject.transform.position = (kAttachment.enPositionAxis == LDEFXAttachment.AxisPivot.Axis_Parent)? kLocator.transform.position + kLocator.transform.rotation * kAttachment.vDeltaPosition : kLocator.transform.position + transform.rotation * kAttachment.vDeltaPosition;
		}
		
		// 회전 보정...
		kGameObject.transform.rotation = (kAttachment.enRotationAxis == LDEFXAttachment.AxisPivot.Axis_Parent)? kLocator.transform.rotation * Quaternion.Euler(kAttachment.vDeltaRotation) : transform.rotation * Quaternion.Euler(kAttachment.vDeltaRotation);
		
		// 정면바라보기 보정...
		if(kAttachment.bFaceToView)
		{
			// Face-to-view moves the final position through CalcStepSideView based on this chunk's
			// transform.
			kGameObject.transform.position = CalcStepSideView(transform, kGameObject.transform.position);
		}
		
		// UI 일 경우 ReserverUI가 false인경우 계속 스폰을....
		if(gameObject.layer == LayerMask.NameToLayer("UI"))
		{
			// reserved ui...
			if(kAttachment.bUseUI == false)
			{
				// On a UI owner, effects not meant for UI are destroyed right away.
				Destroy(kGameObject);
				return;
			}
			
			UIPanel kUIPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			
			if(kUIPanel != null)
			{
				if(kGameObject.GetComponent<EFXUIRenderQueue>() == null)
				{
					EFXUIRenderQueue kUIRenderQueue = kGameObject.AddComponent<EFXUIRenderQueue>();
					// startingRenderQueue 3100 gives 105; 3000 gives 5.
					kUIRenderQueue.iRenderQueue = (kUIPanel.startingRenderQueue - 3000) + 5;
				}
				else
				{
					kGameObject.GetComponent<EFXUIRenderQueue>().iRenderQueue = (kUIPanel.startingRenderQueue - 3000) + 5;
				}
			}
		}
		
		LDPawn kLDPawn = gameObject.GetComponent<LDPawn>();
		// Registers only when the owner has an LDPawn whose controller reports direction status
		// true.
		if(kLDPawn != null && kLDPawn.kLDPlayerController != null && kLDPawn.kLDPlayerController.GetDirectionStatus() == true)
		{
			FXSpotOverlayCamera kControllerOverlayEffect = kLDPawn.kLDPlayerController.GetOverlayEffect();
			
			if(kControllerOverlayEffect != null)
			{
				kControllerOverlayEffect.AddSubject(kGameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
			}
		}
	}

	// 텍스쳐 캐싱...
	public virtual void TextureCache()
	{
		for(int i = 0; i < ltReserveSources.Count; ++i)
		{
			// Sources already keyed in the pool are skipped, so each path is cached at most once.
			if(GameManager.instance.LDResourcePoolManager.HasPoolKey(ltReserveSources[i].strAssetPath) == true)
			{
				continue;
			}
			
			GameObject kGameObject = LDResourceManager.LoadBundlePrefabUsingPool(ltReserveSources[i].strAssetPath);
			ResourceManager.TextureCache(kGameObject);
			
			// A loaded object the pool will not take back is destroyed.
			if(GameManager.instance.LDResourcePoolManager.ReturnPoolObject(kGameObject) == false)
			{
				Destroy(kGameObject);
			}
		}
	}
}
