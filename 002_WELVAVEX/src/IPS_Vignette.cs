/*
 * Full-screen vignette effect that also runs in edit mode. Awake looks up the shader, and
 * OnRenderImage blits the camera image through a lazily built material carrying the current power.
 * Update clamps that power to 0–6 and can tween it between two values. SetTweenAnimation,
 * PlayTweenAnimation and StopTweenAnimation drive the tween state that Update reads. When focus
 * returns during play, the material is destroyed and the component is disabled for one frame so
 * that a fresh material gets built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class IPS_Vignette : MonoBehaviour
{
	public float fVignettePower = 0.45f;
	public bool bTweenAnimation = false;
	public TweenStyle enTweenStyle = TweenStyle.Style_Once;

	public float fTweenFrom = 0.45f;
	public float fTweenTo = 0.60f;
	public float fTweenDuration = 1.0f;
	
	public enum TweenStyle
	{
		Style_Once = 0,
		Style_Loop = 1,
		Style_PingPong = 2
	};

	/// <summary>
	/// Tween progress from 0 to 1; stopping keeps it, so PlayTweenAnimation resumes from wherever
	/// StopTweenAnimation paused.
	/// </summary>
	protected float fAccumFactor = 0.0f;


    [HideInInspector]
    public Shader kVignetteShader = null;

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    //Private Members ////////////////////////////////////////////////////////////////////////////////////

    private Material kVignetteMaterial = null;

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    //Public Functions ///////////////////////////////////////////////////////////////////////////////////

    private Material RenderMaterial
    {
        get
        {
            // Built on first use and rebuilt after OnDisable destroys it; HideAndDontSave keeps
            // the instance hidden and out of saved scenes.
            if (kVignetteMaterial == null)
            {
                kVignetteMaterial = new Material(kVignetteShader);
                kVignetteMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return kVignetteMaterial;
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    //Events /////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        kVignetteShader = Shader.Find("Heart Of Dragon/PostProcess/IPS_Vignette");


        if (kVignetteShader == null)
        {
            Debug.Log("IPS_Vignette::Start - Shader.Find is Failed...");
        }

        // Without image-effect support the component disables itself, so no blits run.
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
        }
    }

    private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (enabled && RenderMaterial != null)
        {
            RenderMaterial.SetFloat("_VignettePower", fVignettePower);

            Graphics.Blit(sourceTexture, destTexture, RenderMaterial);
        }
        else
        {
            // A plain copy keeps the image flowing to the destination when no material is
            // available.
            Graphics.Blit(sourceTexture, destTexture);
        }
    }
	
	private void Update()
	{
		//Tween.///////////////////////////////////////////////////////////////////////////////////
		fVignettePower = Mathf.Clamp(fVignettePower , 0.0f , 6.0f);
		if (bTweenAnimation)
		{     	
			// Progress grows by deltaTime / duration; tweening 0.45 to 0.60 over 1 s, after 0.5 s
			// the factor is 0.5 and the power is 0.525.
			fAccumFactor = Mathf.Clamp01(fAccumFactor + (1.0f/fTweenDuration)*Time.deltaTime);
			fVignettePower = fTweenFrom + ((fTweenTo - fTweenFrom) * fAccumFactor);
			if (fAccumFactor >= 1.0f)
			{
				// At completion, Loop restarts from the same start, PingPong swaps the two ends,
				// and Once stops and resets progress so a later play starts over.
				if(enTweenStyle == TweenStyle.Style_Loop)
				{
					SetTweenAnimation(fTweenFrom, fTweenTo, fTweenDuration, enTweenStyle);
				}else if (enTweenStyle == TweenStyle.Style_PingPong){
					SetTweenAnimation(fTweenTo, fTweenFrom, fTweenDuration, enTweenStyle);
				}else{
					bTweenAnimation = false;
					fAccumFactor = 0.0f;
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////////////////////
	}

	public virtual void SetTweenAnimation(float fFromValue , float fToValue , float fDuration , TweenStyle enStyle = TweenStyle.Style_Once)
	{
		// A negative start means begin from the current power; only the start value is clamped to
		// 0–6 here.
		fTweenFrom = Mathf.Clamp(((fFromValue < 0.0f) ? fVignettePower : fFromValue) , 0.0f , 6.0f);
		fTweenTo = fToValue;
		fTweenDuration = fDuration;
		enTweenStyle = enStyle;
		
		bTweenAnimation = true;
		fAccumFactor = 0.0f;
		
		fVignettePower = fTweenFrom;
	}
	
	public virtual void PlayTweenAnimation(TweenStyle enStyle = TweenStyle.Style_Once)
	{
		// Progress is not reset here, so a paused tween resumes; after a Once tween finishes,
		// progress is 0 and it replays from fTweenFrom.
		enTweenStyle = enStyle;
		bTweenAnimation = true;
	}
	
	public virtual void StopTweenAnimation()
	{
		bTweenAnimation = false;
	}

    IEnumerator WaitForInitFrame()
    {
        // Disabling calls OnDisable again, but the coroutine keeps running on the disabled
        // component and re-enables it after the frame ends.
        this.enabled = false;

        yield return new WaitForEndOfFrame();

        this.enabled = true;
    }

    private void OnDisable()
    {
        if (kVignetteMaterial)
        {
            DestroyImmediate(kVignetteMaterial);
        }

        kVignetteMaterial = null;
    }

    private void OnApplicationFocus(bool bFocusStatus)
    {
        // Acts only in play mode while a material exists; the first OnRenderImage after
        // re-enabling builds a new material.
        if (bFocusStatus && kVignetteMaterial != null && Application.isPlaying)
        {
            OnDisable();
            StartCoroutine(WaitForInitFrame());
        }
    }
}
