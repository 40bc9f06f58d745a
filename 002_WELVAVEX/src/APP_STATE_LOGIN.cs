/// <summary>
/// Once base.Awake registers the state, shows the login panel.
/// </summary>
public class APP_STATE_LOGIN : StateBase
{
	public override void Awake()
	{
		base.Awake();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LOGIN_PANEL);
	}
}
