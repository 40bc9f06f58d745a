/// <summary>
/// Writes the given message into the assigned title label.
/// </summary>
public class Common_Title : UnityEngine.MonoBehaviour
{
   // Inspector
   public UILabel Title = null;

   public void SetTitle(string msg)
   {
      Title.text = msg;
   }
}
