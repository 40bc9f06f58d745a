/// <summary>
/// On entry, runs the base entry handling, then shows the Google logo panel.
/// </summary>
public class APP_STATE_START : StateBase
{
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOOGLE_LOGO_PANEL);
	}
}
