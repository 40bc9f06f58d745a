/// <summary>
/// Plays a one-shot label effect. StartAni applies the color, vertical scale and panel depth, then
/// either replays the label's position tweens from their start point or snaps the label to the
/// origin and fades it at once through MoveEnd. The object destroys itself once the move and fade
/// times have passed.
/// </summary>
public class Common_ThrowAccentLabel : UnityEngine.MonoBehaviour
{
   // Inspector
   public UnityEngine.GameObject Panel = null;
   public UnityEngine.GameObject BasicLabel = null;

   public void StartAni(int panelDepth, UnityEngine.Color spriteColor, float yScale = 1f, float moveTime = 0.5f)
   {
      if (moveTime > 0)
      {
         BasicLabel.GetComponent<TweenPosition>().duration = moveTime;
         BasicLabel.transform.localPosition = BasicLabel.GetComponent<TweenPosition>().from;
         foreach (var item in BasicLabel.GetComponents<TweenPosition>())
         {
            item.ResetToBeginning();
            item.PlayForward();
         }
      }
      else
      {
         BasicLabel.transform.localPosition = UnityEngine.Vector3.zero;
         MoveEnd();
      }

      BasicLabel.GetComponent<UISprite>().color = spriteColor;
      BasicLabel.transform.localScale = Variable.GetVector3(1, yScale, 1);

      Panel.GetComponent<UIPanel>().depth = panelDepth;

      // The lifetime is moveTime plus the fade length. For example, 0.5 + 0.3 gives 0.8 s; with
      // moveTime 0 only the fade time remains.
      UnityEngine.Object.Destroy(this.gameObject, moveTime + BasicLabel.GetComponent<TweenAlpha>().duration);
   }

   public void MoveEnd()
   {
      // Re-centres the label before restarting every alpha tween, so the fade always starts from
      // the origin.
      BasicLabel.transform.localPosition = UnityEngine.Vector3.zero;
      foreach (var item in BasicLabel.GetComponents<TweenAlpha>())
      {
         item.ResetToBeginning();
         item.PlayForward();
      }
   }
}
