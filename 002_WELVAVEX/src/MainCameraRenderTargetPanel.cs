/*
 * Freezes the main camera's view into a UI texture. Init redirects Camera.main into a new
 * RenderTexture, renders it once and shows it at panel depth 0; Hide points the camera back at the
 * screen and frees the texture.
 */
using UnityEngine;

public class MainCameraRenderTargetPanel : BasePanel {
	public UITexture texture;
	
	private Camera CustomCamera;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
    	base.Init(panel, data);

		// Without a main camera nothing is set up and CustomCamera stays null, so Hide also does
		// nothing.
		if(Camera.main == null)
		{
			return;
		}

		CustomCamera = Camera.main;

		this.gameObject.GetComponent<UIPanel>().depth = 0;

		RenderTexture pRenderTexture = new RenderTexture(Singleton<GameManager>.instance.UIManager.GetBlurRenderTextureWidth(),
															Singleton<GameManager>.instance.UIManager.GetBlurRenderTextureHight(), 24);
		CustomCamera.targetTexture = pRenderTexture;
		CustomCamera.Render();
		texture.mainTexture = CustomCamera.targetTexture;
	}
	
	public override void Hide()
	{
		base.Hide();
		
		if(CustomCamera == null)
		{
			return;
		}
		
		// Sending the camera back to the screen and releasing the RenderTexture created in Init.
		RenderTexture pRenderTexture = texture.mainTexture as RenderTexture;
		CustomCamera.targetTexture = null;
		if(pRenderTexture != null)
		{
			texture.mainTexture = null;
			pRenderTexture.Release();
			Destroy(pRenderTexture);
		}
	}
}
