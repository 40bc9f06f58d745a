using UnityEngine;

/// <summary>
/// Starts a level change through the UI fade-out panel, or passes straight to Unity's asynchronous
/// level loading.
/// </summary>
public class SceneManager {
	public SceneManager() {}

	#region =========================== Level Load ===========================
	/// <summary>
	/// level relay
	/// </summary>
	public void LoadLevel(string name) {
		// The next scene's panel is saved before the fade-out panel is shown with the level name
		// in its relay data.
		Singleton<GameManager>.instance.UIManager.SaveNextScenePanel();
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FADE_OUT_PANEL, new BaseUIRelayData(UI_PANEL.FADE_OUT_PANEL, name));
    }
	public AsyncOperation LoadLevelAdditiveAsync(string LevelName) {
        return Application.LoadLevelAdditiveAsync(LevelName);
    }
	public AsyncOperation LoadLevelAsync(string LevelName) {
        return Application.LoadLevelAsync(LevelName);
    }
	#endregion
}
