/*
 * Shows a captured still of the UI behind it. On Init the UI camera is rendered once into a new
 * render texture, which is shown on this panel's texture, and that camera's input is switched off.
 * Hide undoes both and frees the texture, and both methods return early when the UI camera or its
 * Camera is missing.
 */
using UnityEngine;

public class BlurPanel : BasePanel
{
	public UITexture texture;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
        base.Init(panel, data);	

		if(Singleton<GameManager>.instance.UIManager.uiCamera == null || Singleton<GameManager>.instance.UIManager.uiCamera.camera == null)
		{
			return;
		}

		RenderTexture renderTexture = new RenderTexture((int)Singleton<GameManager>.instance.UIManager.GetBlurRenderTextureWidth(), (int)Singleton<GameManager>.instance.UIManager.GetBlurRenderTextureHight(), 24);
		Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture = renderTexture;

		Singleton<GameManager>.instance.UIManager.uiCamera.camera.Render();

		texture.mainTexture = Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture;


		// A mask of 0 makes the UI camera ignore events until Hide sets it back to -1.
		Singleton<GameManager>.instance.UIManager.uiCamera.eventReceiverMask = 0;
	}

	public override void Hide()
	{
		base.Hide();

		if(Singleton<GameManager>.instance.UIManager.uiCamera == null || Singleton<GameManager>.instance.UIManager.uiCamera.camera == null)
		{
			return;
		}

		// Clearing the target first sends the camera back to the screen before the texture it
		// wrote to is released.
		Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture = null;
		Singleton<GameManager>.instance.UIManager.uiCamera.eventReceiverMask = -1;

		RenderTexture renderTexture = texture.mainTexture as RenderTexture;
		if(renderTexture != null)
		{
			texture.mainTexture = null;
			renderTexture.Release();
			UnityEngine.Object.Destroy(renderTexture);
		}
	}
}
