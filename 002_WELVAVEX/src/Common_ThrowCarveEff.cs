/// <summary>
/// Plays a short carve effect. Two sprites tween apart, then a stat icon, its background and a
/// white flash appear partway through. A named timer sequences these steps, and the whole object is
/// destroyed after 0.7 s.
/// </summary>
public class Common_ThrowCarveEff : UnityEngine.MonoBehaviour
{
   // Inspector
   public UnityEngine.GameObject Panel = null;
   public UnityEngine.GameObject MoveLeftSprite = null;
   public UnityEngine.GameObject MoveRightSprite = null;
   public UnityEngine.GameObject JewelStatIcon = null;
   public UnityEngine.GameObject JewelStatBg = null;
   public UnityEngine.GameObject WhiteSquare = null;

   public void StartAni(int panelDepth, int jewelStatIndex)
   {
      Panel.GetComponent<UIPanel>().depth = panelDepth;
      UnityEngine.Object.Destroy(this.gameObject, 0.7f);

      // The stat visuals start hidden and are only switched on by the timer callback.
      JewelStatIcon.SetActive(false);
      JewelStatBg.SetActive(false);
      WhiteSquare.SetActive(false);

      // A random base time between 0.15 and 0.23 s is chosen. The move tweens run for twice that,
      // so the icon appears halfway through the move. For example, a base of 0.2 gives 0.4 s
      // tweens and the icon at 0.2 s.
      var throwingMoveDuration = UnityEngine.Random.Range(0.15f, 0.23f);
      MoveLeftSprite.GetComponent<TweenPosition>().duration = throwingMoveDuration * 2f;
      MoveRightSprite.GetComponent<TweenPosition>().duration = throwingMoveDuration * 2f;

      Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((_) =>
          {
             // The callback can fire after the 0.7 s Destroy has removed the object. Unity's null
             // comparison on the destroyed reference makes it return early.
             if (JewelStatIcon == null)
                return;
             ShowStatIcon(jewelStatIndex);
          }, "Common_ThrowCarveEff", throwingMoveDuration, false, false);
   }

   private void ShowStatIcon(int jewelStatIndex)
   {
      JewelStatIcon.SetActive(true);
      JewelStatBg.SetActive(true);
      WhiteSquare.SetActive(true);

      foreach (var item in WhiteSquare.GetComponents<UITweener>())
      {
         item.ResetToBeginning();
         item.PlayForward();
      }

      // The background is hidden again 0.2 s after the icon shows, while the icon stays visible.
      Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((_) =>
         {
            if (JewelStatIcon == null)
               return;
            JewelStatBg.SetActive(false);
         }, "HideStatBg", 0.2f, false, false);
   }
}
