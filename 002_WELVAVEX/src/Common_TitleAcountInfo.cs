/// <summary>
/// Sets the title text and adds a fresh account image instance under accountRoot, configured with
/// the image and background indexes and drawn at 60% scale.
/// </summary>
public class Common_TitleAcountInfo : UnityEngine.MonoBehaviour
{
   // Inspector
   public UILabel Title = null;
   public UnityEngine.GameObject accountRoot = null;
   public UnityEngine.GameObject accountPref = null;

   public void SetTitle(string msg, long accImgIndex, int accImgBgIndex)
   {
      Title.text = msg;

      // Each call adds one more child; earlier instances are not removed here.
      var newAccInfoObj = NGUITools.AddChild(accountRoot, accountPref);

      var accountImg = newAccInfoObj.GetComponent<Common_AccountImage>();
      // The long image index is narrowed to int for Set.
      accountImg.Set((int)accImgIndex, false);
      accountImg.SetAccountImageBGColor(accImgBgIndex);
      newAccInfoObj.transform.localScale = UnityEngine.Vector3.one * 0.6f;
   }

   public void SetTitleIcon(string spriteName)
   {

   }
}
