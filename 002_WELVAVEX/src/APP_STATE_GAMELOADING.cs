/*
 * Entering the loading state sets the render frame rate to -1, hides all panels, clears both pools
 * and the resource cache, unloads unused assets, then shows the loading panel with the entry
 * parameters.
 */
using UnityEngine;
using WELVAVEX;

public class APP_STATE_GAMELOADING : StateBase
{
    public APP_STATE_GAMELOADING()
    {
    }

    public override void OnEnter(object[] ReserveParameters)
    {
        base.OnEnter(ReserveParameters);

        GameManager.SetRenderFramerate(-1);
       
        Singleton<GameManager>.instance.UIManager.HideAllPanel();
        Singleton<GameManager>.instance.LDPoolManager.ClearPool();
        Singleton<GameManager>.instance.LDResourcePoolManager.ClearPool();
        LDResourceManager.Clear();
        Resources.UnloadUnusedAssets();
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GAME_LOADING_PANEL, new BaseUIRelayData(UI_PANEL.GAME_LOADING_PANEL, ReserveParameters));
    }

    public override void OnExit()
    {
        base.OnExit();

        // The fixed frame rate is restored only while GameManager still has references.
        if (Singleton<GameManager>.HasReferences())
            GameManager.SetRenderFramerate(Singleton<GameManager>.instance.iFixedFrameRate);
    }
}
