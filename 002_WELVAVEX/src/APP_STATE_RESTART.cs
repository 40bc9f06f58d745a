/// <summary>
/// On entry, clears cached table contents, destroys and reinitializes game manager objects, hides
/// all panels, and shows the logo panel.
/// </summary>
public class APP_STATE_RESTART : StateBase
{
	public override void OnEnter(object[] ReserveParameters) 
	{
		base.OnEnter(ReserveParameters);

		Singleton<GameManager>.instance.LDRepository.RemoveContentsFromCache();
		Singleton<GameManager>.instance.DestroyObjects();
		Singleton<GameManager>.instance.Initialize();
		Singleton<GameManager>.instance.UIManager.HideAllPanel(false);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LOGO_PANEL);
	}
}
