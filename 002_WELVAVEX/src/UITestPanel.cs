/// <summary>
/// Developer page opened by the "uitest" cheat; it only holds widgets to look at.
/// </summary>
public class UITestPanel : BasePanel
{
	public override void OnEscape()
	{
		CloseClick();
	}
}
