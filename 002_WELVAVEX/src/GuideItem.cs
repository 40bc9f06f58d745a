/// <summary>
/// A guide step: the panel to wait for and the child path to highlight, where an empty path means
/// none.
/// </summary>
public class GuideItem
{
    public UI_PANEL panel;
    public string ObjName;

    public GuideItem()
    {
    }

    public GuideItem(UI_PANEL newPanel, string newObjName)
    {
        panel = newPanel;
        ObjName = newObjName;
    }
}
